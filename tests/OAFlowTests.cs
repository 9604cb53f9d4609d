/*
 * Drives each approval flow class through the OAEngine handler one stage at a time, with the class
 * and the stage named in the query. The helpers cover the shared patterns: a Start that reads the
 * record by its key, then either answers true without an update or fails with
 * NullReferenceException, and a CheckPass that leaves the state untouched. Other tests seed
 * records through the BLL classes and read them back to see what Complete or CheckNoPass wrote.
 * The last test checks that names which are not flow stages are refused.
 */
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// The approval flows, called stage by stage through the workflow engine's stand-in (web/OAEngine.ashx). SQL Server's
    /// stand-in starts without these records: a stage that reads its record finds none, which is what these tests see it make of that.
    /// </summary>
    public class OAFlowTests
    {
        /// <summary>
        /// Every stage goes through a newly created OAEngine.Handler under the OAEngine.ashx path,
        /// so no handler instance is shared between calls.
        /// </summary>
        static string Stage(string query, out string[] sql)
        {
            return Site.Call(new OAEngine.Handler(), "OAEngine.ashx", query, out sql);
        }

        /// <summary>Start reads the record by its key; with no such row it changes nothing and answers "true".</summary>
        static void StartReads(string cls, string select)
        {
            string[] sql;
            Assert.Equal("true", Stage("Class=" + cls + "&Stage=Start&Id=R-1", out sql));
            // R-1 must appear in the single statement that reads the record, which shows that the
            // key reaches the query.
            Assert.Contains("'R-1'", Assert.Single(sql, l => l.Contains(select)));
            Assert.DoesNotContain(sql, l => l.Contains("UPDATE"));
        }

        /// <summary>A CheckPass (an approver's "agree" before the last one) leaves the record as it is.</summary>
        static void CheckPassKeepsState(string cls)
        {
            string[] sql;
            // The answer is an empty string and no SQL is logged at all, so this stage does not
            // even read the record.
            Assert.Equal("", Stage("Class=" + cls + "&Stage=CheckPass&Id=R-1", out sql));
            Assert.Empty(sql);
        }

        /// <summary>Start of a flow that doesn't expect a missing record: it reads, then fails on the missing row.</summary>
        static void StartFailsWithoutRecord(string cls, string select)
        {
            string[] sql;
            // The answer text begins with the exception name, so the failure comes back as the
            // response rather than being thrown out of the call.
            Assert.StartsWith("NullReferenceException", Stage("Class=" + cls + "&Stage=Start&Id=R-1", out sql));
            Assert.Contains("'R-1'", Assert.Single(sql, l => l.Contains(select)));
        }

        [Fact]
        public void BudgetChangeCallBack()
        {
            StartReads("BudgetChangeCallBack", "SELECT TOP 1 * FROM Tb_Budget_Change WHERE ChangeID=@Key");
            CheckPassKeepsState("BudgetChangeCallBack");
        }

        [Fact]
        public void BudgetImplementCallBack()
        {
            StartReads("BudgetImplementCallBack", "SELECT TOP 1 * FROM Tb_Budget_Implement WHERE ImplementID=@Key");
            CheckPassKeepsState("BudgetImplementCallBack");
        }

        [Fact]
        public void BudgetPlanCallBack()
        {
            StartReads("BudgetPlanCallBack", "SELECT TOP 1 * FROM Tb_Budget_Plan WHERE PlanID=@Key");
            CheckPassKeepsState("BudgetPlanCallBack");
        }

        [Fact]
        public void ContractChangeCallBack()
        {
            // Unlike the budget flows, this Start fails when no row has the given ChangeId.
            StartFailsWithoutRecord("ContractChangeCallBack", "SELECT TOP 1 * FROM Tb_CM_ContractChange WHERE ChangeId=@Key");
        }

        [Fact]
        public void ContractReviewCallback()
        {
            StartFailsWithoutRecord("ContractReviewCallback", "SELECT TOP 1 * FROM Tb_CM_Contract WHERE CId=@Key");
        }

        [Fact]
        public void ContractStopCallBack()
        {
            StartFailsWithoutRecord("ContractStopCallBack", "SELECT TOP 1 * FROM Tb_CM_ContractStop WHERE CStopId=@Key");
        }

        [Fact]
        public void CostPayCallback()
        {
            // Only the Start stage is checked for this flow.
            StartReads("CostPayCallback", "SELECT TOP 1 * FROM Tb_CM_PayApproval WHERE PayId=@Key");
        }

        [Fact]
        public void CostPlanCallback()
        {
            StartReads("CostPlanCallback", "SELECT TOP 1 * FROM Tb_CM_Plan WHERE PlanId=@Key");
        }

        [Fact]
        public void CsCostBorrowCellBack()
        {
            StartReads("CsCostBorrowCellBack", "SELECT TOP 1 * FROM Tb_CM_BorrowManager WHERE ID=@Key");
        }

        [Fact]
        public void PlanAdjustmentCallBack()
        {
            string[] sql;
            // Complete on an adjustment makes two procedure calls keyed by ADJ-1: the audit of the
            // adjustment, and a budget change built from its detail.
            Assert.Equal("true", Stage("Class=PlanAdjustmentCallBack&Stage=Complete&Id=ADJ-1", out sql));
            Assert.Contains(sql, l => l == "RPC Proc_Plan_AuditPlanAdjustment @AdjustmentID=N'ADJ-1'");
            string budget = Assert.Single(sql, l => l.Contains("Proc_Budget_ChangeByPlanChangeDetail"));
            // The budget call also carries a user code, admin in this call.
            Assert.Contains("@AdjustmentID=N'ADJ-1', @UserCode=N'admin'", budget);
        }

        [Fact]
        public void PlanAdjustmentCallBackMarksTheAdjustmentFailedOnlyWhenItDoesNotPass()
        {
            string[] sql;
            CheckPassKeepsState("PlanAdjustmentCallBack");
            Assert.Equal("true", Stage("Class=PlanAdjustmentCallBack&Stage=CheckNoPass&Id=ADJ-2", out sql));
            // CheckNoPass sends the adjustment back through the submit procedure with the
            // failed-state text, while CheckPass, checked just above, touches nothing.
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_Plan_SubmittedForReview @AdjustmentID=N'ADJ-2'") && l.Contains("审核不通过"));
        }

        [Fact]
        public void PlanCallBack()
        {
            StartReads("PlanCallBack", "SELECT TOP 1 * FROM Tb_Plan_Change WHERE ChangeId=@Key");
        }

        [Fact]
        public void PlanCallBackMarksTheChangeFailedOnlyWhenItDoesNotPass()
        {
            string[] sql;
            // The seeded change starts in a state other than the failed one, so the test can see
            // CheckNoPass replace it.
            Site.Sql(() => new HM.BLL.Plan.Bll_Tb_Plan_Change().Add(new HM.Model.Plan.Tb_Plan_Change { ChangeId = "PC-11", AuditingState = "审核中" }));
            // CheckPass answers an empty string and changes nothing. Only CheckNoPass writes the
            // failed state that is read back below.
            Assert.Equal("", Stage("Class=PlanCallBack&Stage=CheckPass&Id=PC-11", out sql));
            Assert.Equal("true", Stage("Class=PlanCallBack&Stage=CheckNoPass&Id=PC-11", out sql));
            HM.Model.Plan.Tb_Plan_Change change = null;
            Site.Sql(() => change = new HM.BLL.Plan.Bll_Tb_Plan_Change().GetModel("PC-11"));
            Assert.Equal("审核不通过", change.AuditingState);
        }

        [Fact]
        public void PlanEvaluationCallBack()
        {
            StartReads("PlanEvaluationCallBack", "SELECT TOP 1 * FROM Tb_Plan_Evaluation WHERE EvaId=@Key");
            CheckPassKeepsState("PlanEvaluationCallBack");
        }

        [Fact]
        public void PlanPlaningCallBack()
        {
            StartReads("PlanPlaningCallBack", "SELECT TOP 1 * FROM Tb_Plan_PlanList WHERE PlanId=@Key");
            CheckPassKeepsState("PlanPlaningCallBack");
        }

        [Fact]
        public void PlanPlaningListAudit()
        {
            // This flow puts the key into the SQL text as a literal instead of using the @Key
            // parameter, so the expected select already contains R-1.
            StartReads("PlanPlaningListAudit", "select * from Tb_Plan_PlanJhbzspApplication where ApplicationCode='R-1'");
            CheckPassKeepsState("PlanPlaningListAudit");
        }

        [Fact]
        public void PmChange()
        {
            string[] sql;
            // With no rows the Select stage answers an empty page. The Pid filter goes into the
            // paging procedure's condition, with its quotes doubled.
            Assert.Equal("{\"total\":0,\"rows\":[]}", Stage("Class=PmChange&Stage=Select&Pid=P-7&page=1&rows=10", out sql));
            string page = Assert.Single(sql, l => l.Contains("Proc_System_TurnPage"));
            Assert.Contains("@StrCondition=N'SELECT * FROM View_Tb_Pm_Change_Filter WHERE 1=1  AND Pid=''P-7'''", page);

            // Saving needs operation 1001 among the user's roles; with no such right it writes nothing.
            Assert.Equal("false", Stage("Class=PmChange&Stage=Save&BussId=C-1&Pid=P-7", out sql));
            Assert.Contains("@FunCode=N'1001'", Assert.Single(sql, l => l.Contains("Tb_Sys_FunctionPope")));
        }

        [Fact]
        public void PmChangeCompleteUpdatesThePerson()
        {
            string[] sql;
            // LoginRoles=R26 signs the call in with role R26, which the next line grants operation
            // 1001, so this time Save is allowed.
            string roles = Site.SignIn + ";LoginRoles=R26";
            Site.Call("Class=Empower_Operate&Command=Save&ListRoleData=R26,1001,1", out sql);
            Site.Sql(() => new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList().Add(new ELBELIA.Model.Pm.Tb_Pm_PersonList { Id = "P-77", Name = "H26", SysAccount = "", PersonState = "已入职未转正" }));
            // Save records the change along with its type and dates, and Complete then applies it
            // to the person P-77.
            Assert.Equal("true", Site.Call(new OAEngine.Handler(), "OAEngine.ashx", "Class=PmChange&Stage=Save&BussId=PC-77&Pid=P-77&BussType=转正审批&FormalDate=2024-06-01&StartDate=2024-06-01", out sql, roles));
            Assert.Equal("true", Stage("Class=PmChange&Stage=Complete&Id=PC-77", out sql));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
            ELBELIA.Model.Pm.Tb_Pm_PersonList person = null;
            Site.Sql(() => person = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList().GetModel("P-77"));
            // After Complete the person has the new state, and FormalDate is the date sent with
            // Save, 2024-06-01.
            Assert.Equal("已转正未离职", person.PersonState);
            Assert.Equal(new System.DateTime(2024, 6, 1), person.FormalDate);
        }

        [Fact]
        public void ydsp()
        {
            string[] sql;
            // The View stage answers the relative path of this flow's form page.
            Assert.Equal("../EquipmentNew/FormView/ydsp.htm", Stage("Class=ydsp&Stage=View", out sql));
            Assert.Equal("true", Stage("Class=ydsp&Stage=Save&Id=E-1", out sql));
            // Save for ydsp answers true without writing any SQL.
            Assert.Empty(sql);
        }

        [Fact]
        public void TheEngineCallsOnlyFlowStages()
        {
            string[] sql;
            // These calls name, in turn, a class that is not a flow, a method that is not a stage,
            // and an inherited object method. Each is refused with an answer beginning with
            // "unknown", and no SQL is logged.
            Assert.StartsWith("unknown", Stage("Class=CustType&Stage=Operate&Id=1", out sql));
            Assert.StartsWith("unknown", Stage("Class=ydsp&Stage=DelEqChange&Id=1", out sql));
            Assert.StartsWith("unknown", Stage("Class=PlanCallBack&Stage=ToString", out sql));
            Assert.Empty(sql);
        }
    }
}
