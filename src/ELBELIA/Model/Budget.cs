/*
 * Row classes for five budget tables, each holding only the columns listed and no behaviour.
 */
namespace ELBELIA.Model.Budget
{
    /// <summary>表 Tb_Budget_Change 的行</summary>
    public class Tb_Budget_Change
    {
        public string AuditingState { get; set; }
        public string ChangeID { get; set; }
    }

    /// <summary>表 Tb_Budget_ChangeDetail 的行</summary>
    public class Tb_Budget_ChangeDetail
    {
        public string ChangeDetailID { get; set; }
    }

    /// <summary>表 Tb_Budget_ControlModel 的行</summary>
    public class Tb_Budget_ControlModel
    {
        /// <summary>
        /// Three int states, unlike the string AuditingState on the change, implement and plan
        /// rows.
        /// </summary>
        public int BudgetState { get; set; }
        public int PeriodState { get; set; }
        public int ProjectState { get; set; }
    }

    /// <summary>表 Tb_Budget_Implement 的行</summary>
    public class Tb_Budget_Implement
    {
        public string AuditingState { get; set; }
        public string ImplementID { get; set; }
    }

    /// <summary>表 Tb_Budget_Plan 的行</summary>
    public class Tb_Budget_Plan
    {
        public string AuditingState { get; set; }
        /// <summary>
        /// Strings, matching the parameter types of Budget.Budget_UpdateImplementData.
        /// </summary>
        public string BudgetCompany { get; set; }
        public string BudgetYear { get; set; }
        public string PlanID { get; set; }
    }
}
