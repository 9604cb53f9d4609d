using System;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Libraries.Tests
{
    public class CsCostTests
    {
        static string Page(string[] sql, string view)
        {
            return Assert.Single(sql, l => l.StartsWith("RPC Proc_System_TurnPage") && l.Contains("FROM " + view + " WHERE"));
        }

        [Fact]
        public void BindDictionaryListsTheRequestTypeInSortOrder()
        {
            string[] sql;
            Assert.Equal("[]", Site.Call("Class=CsCost&Command=BindDictionary&DcTypeName=PayMode", out sql));
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_CM_Dictionary"));
            Assert.Contains("ISNULL(IsDelete,0)=0 and DType='PayMode'", line);
            Assert.Contains("ORDER BY CONVERT(INT,Sort)", line);
        }

        // the list filters: Like (quote doubled), Eq, Start/End range from the request row, page and rows
        [Fact]
        public void ContractListFiltersByTheRequestRow()
        {
            string[] sql;
            string answer = Site.Call("Class=CsCost&Command=GetContractList&ContractName=O'Brien&Statue=已审核&StartSignDate=2024-01-01&EndSignDate=2024-12-31&SupplierName=&page=2&rows=20", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Page(sql, "view_CM_Contract_Filter");
            Assert.Contains("@PageSize=20, @PageIndex=2", line);
            Assert.Contains("ISNULL(IsDelete,0)=0 AND ContractName LIKE ''%O''''Brien%'' AND Statue=''已审核''", line);
            Assert.Contains("SignDate>=''2024-01-01'' AND SignDate<=''2024-12-31''", line);
            Assert.DoesNotContain("SupplierName", line); // an empty field adds no condition
        }

        // the department power: lists keep the departments the signed-in user's roles may see
        [Fact]
        public void ListsKeepTheDepartmentsOfTheUsersRoles()
        {
            string[] sql;
            Site.Call("Class=CsCost&Command=GetPayList&page=1&rows=10", out sql, Site.SignIn + ";LoginRoles=R1,R2");
            string line = Page(sql, "view_CM_PayApproval_Filter");
            Assert.Contains("DepCode IN (SELECT DepCode FROM Tb_Sys_DepartmentRolePope WHERE CHARINDEX(RoleCode,''R1,R2'')>0) OR ISNULL(DepCode,'''')=''''", line);
        }

        // a contract's own records (List1): the request CId, quotes doubled
        [Fact]
        public void ContractRecordListsTakeTheRequestContract()
        {
            string[] sql;
            Site.Call("Class=CsCost&Command=GetContractChangeList1&CId=C'1&page=1&rows=10", out sql);
            Assert.EndsWith("AND ISNULL(IsDelete,0)=0 AND CId=''C''''1''', @Id=N'ChangeId', @PageCount=NULL OUTPUT, @Counts=NULL OUTPUT", Page(sql, "view_CM_ContractChange_Filter"));
            Site.Call("Class=CsCost&Command=GetPlanList_Contract&CId=C1&page=1&rows=10", out sql);
            Assert.Contains("Statue=''已审核'' AND PlanId IN (SELECT PlanId FROM Tb_Plan_Relation WHERE RelationId=''C1'')", Page(sql, "view_CM_Plan_Filter"));
        }

        // a contract's perform: saved, the perform check finds it (answers null) and the perform list shows it under the
        // contract's name; the stop check looks for the contract's stops
        [Fact]
        public void SavedPerformIsFoundByTheContractsChecksAndList()
        {
            string[] sql;
            string cid = Site.Call("Class=CsCost&Command=SaveContractInformation&OpType=insert&IsContractNo=0&ContractNo=PF-1&ContractName=Perform pump&WorkPlanId=");
            Site.Call("Class=CsCost&Command=SaveContractPerform&OpType=insert&CpId=&CId=" + cid + "&PerformTime=2024-05-01");
            Assert.Equal("null", Site.Call("Class=CsCost&Command=GetContractPerformDetailModel&CId=" + cid));
            Assert.Contains("\"ContractName\":\"Perform pump\"", Site.Call("Class=CsCost&Command=GetContractPerformList&ContractName=Perform pump&StartPerformTime=2024-05-01&page=1&rows=10"));
            Assert.Equal("true", Site.Call("Class=CsCost&Command=GetContractModel&CId=" + cid, out sql));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        // the stop and pay-charge lists run with each condition they name
        [Fact]
        public void StopAndPayChargeListsRunWithTheirConditions()
        {
            string[] stops, charges;
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=CsCost&Command=GetContractStopList&ContractNo=S-1&ContractName=Pump&StopReason=Late&DepName=Dep&StartStopTime=2024-01-01&EndStopTime=2024-12-31&page=1&rows=10", out stops));
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=CsCost&Command=GetPayChargeList&PayId=P1&CId=C1&page=1&rows=10", out charges));
            Assert.DoesNotContain(stops.Concat(charges), l => l.StartsWith("NOT RUN"));
        }

        // model saves: OpType insert adds a row under a new key, else updates the request's key; the answer is the key
        [Fact]
        public void SaveInsertsOrUpdatesByOpType()
        {
            string[] sql;
            string id = Site.Call("Class=CsCost&Command=SaveContractChargeDetail&OpType=insert&CId=C1&PayMoney=100.5", out sql);
            Assert.Contains("INSERT INTO Tb_CM_ContractCharge (ChId,IsDelete,CId,PayMoney) VALUES (@ChId,@IsDelete,@CId,@PayMoney) | @ChId=N'" + id + "', @IsDelete=0, @CId=N'C1', @PayMoney=100.5", Assert.Single(sql));
            Assert.Equal("H1", Site.Call("Class=CsCost&Command=SaveContractChargeDetail&OpType=edit&ChId=H1&CId=C1&PayMoney=7", out sql));
            string update = Assert.Single(sql);
            Assert.StartsWith("EXEC UPDATE Tb_CM_ContractCharge SET ", update);
            Assert.Contains("WHERE ChId=@ChId | @IsDelete=0, @CId=N'C1'", update);
            Assert.EndsWith("@PayMoney=7, @ChId=N'H1'", update);
        }

        // the company save: its columns from the request as parameters, a new CostId on insert
        [Fact]
        public void SaveCompanyWritesTheRequestColumns()
        {
            string[] sql;
            string id = Site.Call("Class=CsCost&Command=SaveCompany&OpType=insert&CostCode=C01&CostName=Acme", out sql);
            Assert.Equal("EXEC INSERT INTO Tb_CM_CostUnit (CostId,CostCode,CostName,ParentId,Sort,Remark) VALUES (@CostId,@CostCode,@CostName,@ParentId,@Sort,@Remark) | @CostId=N'" + id + "', @CostCode=N'C01', @CostName=N'Acme', @ParentId=N'', @Sort=N'', @Remark=N''", Assert.Single(sql));
            Assert.Equal("U1", Site.Call("Class=CsCost&Command=SaveCompany&OpType=edit&CostId=U1&CostName=Acme", out sql));
            Assert.Contains("WHERE CostId=@CostId | @CostId=N'U1', @CostCode=N'', @CostName=N'Acme'", Assert.Single(sql));
        }

        // the dictionary save refuses a name its type already has (edit: other than itself)
        [Fact]
        public void SaveDictionaryChecksTheNameWithinItsType()
        {
            string[] sql;
            Assert.Equal("", Site.Call("Class=CsCost&Command=SaveDictionary&OpType=insert&Name=O'K&DType=T1", out sql));
            Assert.Equal("BATCH SELECT * FROM Tb_CM_Dictionary WHERE ISNULL(IsDelete,0)=0 AND Name='O''K' AND DType='T1'", sql[0]);
            Assert.StartsWith("EXEC INSERT INTO Tb_CM_Dictionary (Id,Name,DType)", sql[1]);
            Site.Call("Class=CsCost&Command=SaveDictionary&OpType=edit&Id=D1&Name=Fee&DType=T1", out sql);
            Assert.EndsWith("AND Name='Fee' AND DType='T1' AND Id<>'D1'", sql[0]);
            Assert.StartsWith("EXEC UPDATE Tb_CM_Dictionary SET", sql[1]);
        }

        // one row per department code, only where the company has none yet
        [Fact]
        public void SaveCompanyToDepAddsEachDepartmentOnce()
        {
            string[] sql;
            Assert.Equal("true", Site.Call("Class=CsCost&Command=SaveCompanyToDep&CostId=U1&DepCode=01,02", out sql));
            Assert.Equal(2, sql.Length);
            Assert.All(sql, l => Assert.StartsWith("EXEC IF NOT EXISTS (SELECT 1 FROM Tb_CM_CostUnitToDep WHERE ISNULL(IsDelete,0)=0 AND CostId=@CostId AND DepCode=@DepCode) INSERT", l));
            Assert.EndsWith("@CostId=N'U1', @DepCode=N'01'", sql[0]);
            Assert.EndsWith("@CostId=N'U1', @DepCode=N'02'", sql[1]);
        }

        // deletes that the approval status guards: only records not under or through approval, by the request id
        [Fact]
        public void ApprovedRecordsAreNotDeleted()
        {
            string[] sql;
            Assert.Equal("false", Site.Call("Class=CsCost&Command=DelPaymenApproval&PayId=P1", out sql));
            Assert.Equal("EXEC UPDATE Tb_CM_PayApproval SET IsDelete=1 WHERE PayId=@PayId AND ISNULL(Statue,'') NOT IN ('审核中','已审核') | @PayId=N'P1'", Assert.Single(sql));
            Assert.Equal("false", Site.Call("Class=CsCost&Command=DelCostSubject&CsId=S1", out sql));
            Assert.Contains("(SELECT COUNT(1) FROM Tb_CM_CostSubject WHERE ISNULL(IsDelete,0)=0 AND ParentId=@CsId)", sql[0]);
            Assert.EndsWith("| @CsId=N'S1'", sql[0]);
        }

        [Theory]
        [InlineData("1005.3", "壹仟零伍元叁角")]
        [InlineData("100000000", "壹亿元整")]
        [InlineData("10010.01", "壹万零壹拾元零壹分")]
        [InlineData("0", "零元整")]
        [InlineData("-20.5", "负贰拾元伍角")]
        public void CmycurDWritesTheAmountInCapitalNumerals(string num, string words)
        {
            Assert.Equal(words, Site.Call("Class=CsCost&Command=CmycurD&num=" + num));
        }

        // budget control: checks once the (single) control model row is on file, here with no lines to check;
        // quarterly/yearly budgets sum January to the month
        [Fact]
        public void BudgetIsCheckedAgainstTheMonthsToDate()
        {
            string[] sql;
            Assert.Equal("true", Site.Call("Class=CsCost&Command=SaveCostControlSettings&BudgetState=0&PeriodState=2&ProjectState=1"));
            Assert.Equal("D", Site.Call("Class=CsCost&Command=CheckBudgetSubjectMoney&selected=[]", out sql));
            Assert.Equal(new[] { "BATCH SELECT * FROM Tb_Budget_ControlModel" }, sql);
            Type cost = typeof(Service).Assembly.GetType("Libraries.CsCost", true); // GetMonth is private; a line reaches it only after the subject procedure, the database's own logic
            MethodInfo getMonth = cost.GetMethod("GetMonth", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.Equal("(ISNULL(C.January,0)+ISNULL(C.February,0)+ISNULL(C.March,0))", getMonth.Invoke(Activator.CreateInstance(cost), new object[] { "03" }));
            Assert.EndsWith("+ISNULL(C.November,0)+ISNULL(C.December,0))", (string)getMonth.Invoke(Activator.CreateInstance(cost), new object[] { "12" }));
        }

        // limits: the paid (or declared) amount less this record's own, plus this amount, within the contract (or plan)
        [Fact]
        public void PaymentsAndDeclarationsStayWithinTheirLimit()
        {
            string[] sql;
            Assert.Equal("true", Site.Call("Class=CsCost&Command=CheckActualPayment&CId=LimitC&ChId=LimitH&PayMoney=0", out sql));
            Assert.Equal("EXEC SELECT ISNULL(SUM(PayMoney),0) FROM Tb_CM_ContractCharge WHERE ISNULL(IsDelete,0)=0 AND CId=@CId AND ChId<>@ChId | @CId=N'LimitC', @ChId=N'LimitH'", sql[1]);
            Assert.Equal("false", Site.Call("Class=CsCost&Command=CheckActualPayment&CId=LimitC&ChId=LimitH&PayMoney=5"));
            Assert.Equal("false", Site.Call("Class=CsCost&Command=InspectDeclareMoney&PlanId=LimitP&PcId=LimitC&DeclareMoney=0.01", out sql));
            Assert.Equal("EXEC SELECT ISNULL(PlanMoney,0) FROM Tb_CM_Plan WHERE PlanId=@PlanId | @PlanId=N'LimitP'", sql[0]);
            Assert.EndsWith("AND PlanId=@PlanId AND PcId<>@PcId | @PlanId=N'LimitP', @PcId=N'LimitC'", sql[1]);
        }

        [Fact]
        public void SaveCostControlSettingsKeepsOneControlRow()
        {
            string[] sql;
            Assert.Equal("true", Site.Call("Class=CsCost&Command=SaveCostControlSettings&BudgetState=1&PeriodState=2&ProjectState=3", out sql));
            Assert.Equal("EXEC DELETE FROM Tb_Budget_ControlModel; INSERT INTO Tb_Budget_ControlModel (BudgetState,PeriodState,ProjectState) VALUES (@BudgetState,@PeriodState,@ProjectState) | @BudgetState=1, @PeriodState=2, @ProjectState=3", Assert.Single(sql));
        }

        // statistics: the report's procedure with the request's conditions, answered as a grid
        [Fact]
        public void StatisticsCallTheReportProcedureWithTheRequestConditions()
        {
            string[] sql;
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=CsCost&Command=GetCostUnitSummaryTable&StartDate=2024-01-01&EndDate=2024-12-31&CostId=U1&CsId=S1", out sql));
            Assert.Equal("RPC Proc_CM_CostUnitSummary @StartDate=N'2024-01-01', @EndDate=N'2024-12-31', @CostId=N'U1', @DepCode=N'', @CsId=N'S1'", Assert.Single(sql));
        }
    }
}
