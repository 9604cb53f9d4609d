/*
 * Workflow callback that keeps a plan evaluation's AuditingState in step with its approval flow.
 * Each override loads the Tb_Plan_Evaluation model by Id through Bll_Tb_Plan_Evaluation, sets a
 * state and saves it. CheckNoPass, Complete and Reject also pass an outcome to EvaluationUpdate,
 * keyed by the model's EvaId. M_Evaluation is overwritten at the start of each call.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BusinessRule;
using HM.Model.Plan;
using HM.BLL.Plan;

namespace Libraries
{
    public class PlanEvaluationCallBack : OACallBack
    {
        //属性
        private BasePage Bp = new BasePage();
        private HM.Model.Plan.Tb_Plan_Evaluation M_Evaluation = new Tb_Plan_Evaluation();
        private HM.BLL.Plan.Bll_Tb_Plan_Evaluation B_Evaluation = new Bll_Tb_Plan_Evaluation();
        //方法
        /// <summary>
        /// 驳回
        /// </summary> 
        ///  <param name="Id">流程Id</param>
        /// <returns>true</returns>
        public override string CheckNoPass(string Id)
        {
            // GetModel's result is used without a null check, so an unknown Id throws here.
            M_Evaluation = B_Evaluation.GetModel(Id.ToString());
            M_Evaluation.AuditingState = "审批不通过";
            B_Evaluation.Update(M_Evaluation);
            // The outcome sent to EvaluationUpdate is "不通过", while AuditingState is set to
            // "审批不通过".
            B_Evaluation.EvaluationUpdate(M_Evaluation.EvaId, "不通过");
            return "true";
        }

        /// <summary>
        /// Returns an empty string instead of "true" and changes no data.
        /// </summary>
        public override string CheckPass(string Id)
        {
            return "";
        }
        /// <summary>
        /// 审核完成
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Complete(string Id)
        {
            M_Evaluation = B_Evaluation.GetModel(Id.ToString());
            M_Evaluation.AuditingState = "已审核";
            B_Evaluation.Update(M_Evaluation);
            B_Evaluation.EvaluationUpdate(M_Evaluation.EvaId, "已审核");
            return "true";
        }
        /// <summary>
        /// 未通过
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Reject(string Id)
        {
            M_Evaluation = B_Evaluation.GetModel(Id.ToString());
            M_Evaluation.AuditingState = "已驳回";
            B_Evaluation.Update(M_Evaluation);
            B_Evaluation.EvaluationUpdate(M_Evaluation.EvaId, "已驳回");
            return "true";
        }
        /// <summary>
        /// 审核中
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Start(string Id)
        {
            M_Evaluation = B_Evaluation.GetModel(Id.ToString());
            // Start alone allows a missing record: nothing is saved and "true" is still returned.
            if (M_Evaluation != null)
            {
                M_Evaluation.AuditingState = "审核中";
                B_Evaluation.Update(M_Evaluation);
            }
            return "true";
        }
    }
}
