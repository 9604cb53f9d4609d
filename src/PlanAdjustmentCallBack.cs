/*
 * Workflow callback for plan-adjustment reviews. Each override receives the adjustment record Id
 * for one review stage and returns a status string. Start, Reject and CheckNoPass only write a
 * review-state label through the shared CsPlan instance, and CheckPass does nothing. Complete
 * first records the approval, then runs a stored procedure that applies the adjustment to the
 * budget under the current login user.
 */
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BusinessRule;
namespace Libraries
{
	public class PlanAdjustmentCallBack : OACallBack
	{      //属性
	    private BasePage Bp = new BasePage();
        /// <summary>
        /// One CsPlan instance is created with the callback object and shared by every method on
        /// it, so all state writes go through this field.
        /// </summary>
        CsPlan clplan = new CsPlan();
        //方法
        /// <summary>
        /// 检查通过
        /// </summary>
        /// <param name="Id">流程Id</param>
        /// <returns>空字符串</returns>
        public override string CheckPass(string Id)
        {
            return "";
        }
        /// <summary>
        /// 驳回
        /// </summary> 
        ///  <param name="Id">流程Id</param>
        /// <returns>true</returns>
        public override string CheckNoPass(string Id)
        {
            // Writes the "not passed" label for the adjustment Id. Reject and Start use the same
            // call with other labels.
            clplan.SubmittedForReview(Id, "审核不通过");
            return "true";
        }
        /// <summary>
        /// 审核完成
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Complete(string Id)
        {
            string contText = "true";
 
             // The approval is written before the stored procedure runs, so this method does not
             // undo it if the procedure call fails.
             clplan.AuditPlanAdjustment(Id);
           //回调修改 预算
             contText = "true";
            // All three parameters are VarChar(100). The Id is passed as given, with the login
            // user code and name from Bp.
            SqlParameter[] param = new SqlParameter[]{new SqlParameter("@AdjustmentID",SqlDbType.VarChar,100),
                                                       new SqlParameter("@UserCode",SqlDbType.VarChar,100),
                                                        new SqlParameter("@UserName",SqlDbType.VarChar,100)
                                                       };
             param[0].Value = Id;
             param[1].Value = Bp.LoginUserCode;
             param[2].Value = Bp.LoginUserName;     
     
             HM.DBUtility.DbHelperSQLP  dbHelperSQLP = new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString);
             string proname = "Proc_Budget_ChangeByPlanChangeDetail";

              // The procedure is keyed by @AdjustmentID. Complete returns "true" whatever the
              // procedure yields.
              DataSet ds= dbHelperSQLP.RunProcedure(proname, param, "RetDataSet");
            return contText;
        }
        /// <summary>
        /// 未通过
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Reject(string Id)
        {
            // Reject resets the label to "not yet audited" rather than to a failed state.
            clplan.SubmittedForReview(Id, "未审核");
            return "true";
        }
        /// <summary>
        /// 审核中
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Start(string Id)
        {
            // Start marks the adjustment as under review.
            clplan.SubmittedForReview(Id, "审核中");
            return "true";
        }
}
}
