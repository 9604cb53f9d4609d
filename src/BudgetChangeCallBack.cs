/*
 * Workflow callback for budget change records. Each event loads the Tb_Budget_Change row named by
 * Id, writes a new AuditingState and saves it through the business-layer object, returning the
 * text "true". CheckPass is the exception: it changes nothing and returns an empty string. The
 * model field is reassigned on every call, so an instance only ever holds the record it loaded
 * last.
 */
using ELBELIA.Model.Budget;

namespace Libraries
{
    //预算调整通知类
    public class BudgetChangeCallBack:OACallBack
    {
        ELBELIA.Model.Budget.Tb_Budget_Change M_Change = new Tb_Budget_Change();
        ELBELIA.BLL.Budget.Bll_Tb_Budget_Change B_Change = new ELBELIA.BLL.Budget.Bll_Tb_Budget_Change();

        ELBELIA.Model.Budget.Tb_Budget_ChangeDetail M_ChangeDetail = new ELBELIA.Model.Budget.Tb_Budget_ChangeDetail();
        ELBELIA.BLL.Budget.Bll_Tb_Budget_ChangeDetail B_ChangeDetail = new ELBELIA.BLL.Budget.Bll_Tb_Budget_ChangeDetail();

        public override string CheckNoPass(string Id)
        {
            M_Change = B_Change.GetModel(Id.ToString());
            M_Change.AuditingState = "审批不通过";
            B_Change.Update(M_Change);
            return "true";
        }

        public override string CheckPass(string Id)
        {
            return "";
        }

        public override string Complete(string Id)
        {
            M_Change = B_Change.GetModel(Id.ToString());
            M_Change.AuditingState = "已审核";
            // Completion applies the approved change to the budget, keyed by the record's
            // ChangeID, before the audited state is written back by the Update that follows.
            new Budget().BudgetChangeUpdate(M_Change.ChangeID);
            B_Change.Update(M_Change);
            return "true";
        }

        public override string Reject(string Id)
        {
            M_Change = B_Change.GetModel(Id.ToString());
            M_Change.AuditingState = "已驳回";
            B_Change.Update(M_Change);
            return "true";
        }

        public override string Start(string Id)
        {
            M_Change = B_Change.GetModel(Id.ToString());
            if (M_Change != null)
            {
                M_Change.AuditingState = "审核中";
                B_Change.Update(M_Change);
            }
            return "true";
        }
    }
}
