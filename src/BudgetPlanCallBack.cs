/*
 * Workflow callback for annual budget plan records. Each event loads Tb_Budget_Plan by Id, sets
 * AuditingState, saves it and returns "true", except CheckPass, which returns an empty string and
 * writes nothing.
 */
using ELBELIA.Model.Budget;

namespace Libraries
{
    //对接 年度预算审批通知
    public class BudgetPlanCallBack:OACallBack
    {
        BasePage Bp = new BasePage();
        ELBELIA.BLL.Budget.Bll_Tb_Budget_Plan B_Budget = new ELBELIA.BLL.Budget.Bll_Tb_Budget_Plan();
        ELBELIA.Model.Budget.Tb_Budget_Plan M_Budget = new Tb_Budget_Plan();

        public override string CheckNoPass(string Id)
        {
            M_Budget = B_Budget.GetModel(Id.ToString());
            M_Budget.AuditingState = "审批不通过";
            B_Budget.Update(M_Budget);
            return "true";
        }

        public override string CheckPass(string Id)
        {
            return "";
        }

        public override string Complete(string Id)
        {
            M_Budget = B_Budget.GetModel(Id.ToString());
            M_Budget.AuditingState = "已审核";
            // The audited state is saved first. Budget_UpdateImplementData is then called with the
            // plan's BudgetCompany and BudgetYear, not with its Id.
            B_Budget.Update(M_Budget);

            //计划转实施 更新
            new Budget().Budget_UpdateImplementData(M_Budget.BudgetCompany, M_Budget.BudgetYear);
            return "true";
        }

        public override string Reject(string Id)
        {
            M_Budget = B_Budget.GetModel(Id.ToString());
            M_Budget.AuditingState = "已驳回";
            B_Budget.Update(M_Budget);
            return "true";
        }

        public override string Start(string Id)
        {
            // When no plan matches the Id, nothing is written and "true" is still returned.
            M_Budget = B_Budget.GetModel(Id.ToString());
            if (M_Budget != null)
            {
                M_Budget.AuditingState = "审核中";
                B_Budget.Update(M_Budget);
            }
            return "true";
        }
    }
}
