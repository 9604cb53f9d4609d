/*
 * Workflow callback that writes the approval state onto a Tb_Plan_PlanList row. Each override
 * loads the plan by Id through Bll_Tb_Plan_PlanList, sets AuditingState and saves it. M_Plan is
 * overwritten on each call.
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
    public class PlanPlaningCallBack : OACallBack
    {
        //属性
        private BasePage Bp = new BasePage();
        private HM.Model.Plan.Tb_Plan_PlanList M_Plan = new Tb_Plan_PlanList();
        private HM.BLL.Plan.Bll_Tb_Plan_PlanList B_Plan = new Bll_Tb_Plan_PlanList();
        //方法
        /// <summary>
        /// 驳回
        /// </summary> 
        ///  <param name="Id">流程Id</param>
        /// <returns>true</returns>
        public override string CheckNoPass(string Id)
        {
            // GetModel's result is dereferenced without a check, so an unknown Id throws.
            M_Plan = B_Plan.GetModel(Id.ToString());
            M_Plan.AuditingState = "审批不通过";
            B_Plan.Update(M_Plan);
            return "true";
        }

        /// <summary>
        /// Returns an empty string and touches no data.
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
            // Sets the finished state "已审核".
            M_Plan = B_Plan.GetModel(Id.ToString());
            M_Plan.AuditingState = "已审核";
            B_Plan.Update(M_Plan);
            return "true";
        }
        /// <summary>
        /// 未通过
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Reject(string Id)
        {
            // Sets "已驳回".
            M_Plan = B_Plan.GetModel(Id.ToString());
            M_Plan.AuditingState = "已驳回";
            B_Plan.Update(M_Plan);
            return "true";
        }
        /// <summary>
        /// 审核中
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Start(string Id)
        {
            M_Plan = B_Plan.GetModel(Id.ToString());
            // A missing plan is skipped here, yet "true" is still returned.
            if (M_Plan != null)
            {
                M_Plan.AuditingState = "审核中";
                B_Plan.Update(M_Plan);
            }
            return "true";
        }
    }
}
