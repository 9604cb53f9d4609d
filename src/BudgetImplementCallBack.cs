/*
 * Workflow callback for annual budget implementation records. Each event loads the
 * Tb_Budget_Implement row by Id, sets AuditingState, saves it and returns "true"; CheckPass
 * returns an empty string and writes nothing. Completion also runs the stored procedure
 * Proc_Budget_ImplementCompleteUpdatePlan for the record's ImplementID, after the audited state
 * has been saved.
 */
using ELBELIA.Model.Budget;

namespace Libraries
{
    //年度预算实施通知
    public class BudgetImplementCallBack:OACallBack
    {
        BasePage Bp = new BasePage();
        ELBELIA.BLL.Budget.Bll_Tb_Budget_Implement B_Budget = new ELBELIA.BLL.Budget.Bll_Tb_Budget_Implement();
        ELBELIA.Model.Budget.Tb_Budget_Implement M_Budget = new Tb_Budget_Implement();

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
            B_Budget.Update(M_Budget);

            //计划转结
            BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr;
            // A single VarChar(50) parameter carries the implementation's ImplementID into the
            // procedure.
            System.Data.SqlClient.SqlParameter[] sqlParam = new System.Data.SqlClient.SqlParameter[1];
            sqlParam[0] = new System.Data.SqlClient.SqlParameter("@ImplementID", System.Data.SqlDbType.VarChar, 50);
            sqlParam[0].Value = M_Budget.ImplementID;
            // The procedure runs on a new helper built from PubConstant.PrivateConnectionString;
            // the data set it returns under the name RetDataSet is not read, so only the
            // procedure's side effects matter.
            ELBELIA.DBUtility.DbHelperSQLP DB = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            DB.RunProcedure("Proc_Budget_ImplementCompleteUpdatePlan", sqlParam, "RetDataSet");

            return "true";
        }

        public override string Reject(string Id)
        {
            M_Budget=B_Budget.GetModel(Id.ToString());
            M_Budget.AuditingState="已驳回";
            B_Budget.Update(M_Budget);
            return "true";
        }

        public override string Start(string Id)
        {
            // A missing record is tolerated here: when GetModel returns null nothing is written,
            // and "true" is still returned.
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
