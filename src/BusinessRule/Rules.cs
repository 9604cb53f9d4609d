/*
 * Declares the ProcRule subclasses, which differ only in the Area prefix added to their procedure
 * names and in where the connection string comes from. TWOAWorkFlow keeps the empty Area, so its
 * procedure names are "Proc_" followed directly by the method name. CsPlan is the only one here
 * that defines its own calling methods.
 */
namespace BusinessRule
{
    /// <summary>报事处理规则：存储过程 "Proc_Incident_" + 方法名（方法名已以 "Incident_" 开头时不重复）</summary>
    public partial class TWIncident : ProcRule
    {
        public TWIncident(string connStr) : base(connStr)
        {
        }

        protected override string Area
        {
            get { return "Incident_"; }
        }
    }

    /// <summary>成本预算规则：存储过程 "Proc_CostBudget_" + 方法名</summary>
    public partial class TWCostBudget : ProcRule
    {
        public TWCostBudget(string connStr) : base(connStr)
        {
        }

        protected override string Area
        {
            get { return "CostBudget_"; }
        }
    }

    /// <summary>OA 公文与工作流规则：存储过程 "Proc_" + 方法名（方法名已带 OAPublicWork_、OAWorkFlow_、WorkPlan_）</summary>
    public partial class TWOAWorkFlow : ProcRule
    {
        public TWOAWorkFlow(string connStr) : base(connStr)
        {
        }
    }

    /// <summary>
    /// 计划调整的审批回调用：存储过程 "Proc_Plan_" + 方法名，连接为当前登录用户的库。
    /// </summary>
    public class CsPlan : ProcRule
    {
        /// <summary>
        /// The connection string is read once, at construction, from a new BasePage, so a later
        /// change of login does not affect an existing instance.
        /// </summary>
        public CsPlan() : base(new Libraries.BasePage().LoginSQLConnStr)
        {
        }

        protected override string Area
        {
            get { return "Plan_"; }
        }

        /// <summary>记下调整单的审批状态（审核中、未审核、审核不通过）</summary>
        public void SubmittedForReview(string AdjustmentID, string AuditState)
        {
            // This resolves to Proc_Plan_SubmittedForReview with @AdjustmentID and @AuditState,
            // and nameof keeps the procedure name in step with the method name.
            Exec(nameof(SubmittedForReview), AdjustmentID, AuditState);
        }

        /// <summary>审批通过：调整单生效</summary>
        public void AuditPlanAdjustment(string AdjustmentID)
        {
            // There is no row object, so Exec writes nothing back. The procedure's only effect is
            // in the database.
            Exec(nameof(AuditPlanAdjustment), AdjustmentID);
        }
    }
}
