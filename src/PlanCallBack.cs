/*
 * Workflow callback for plan-change reviews. Each override receives a change record Id, loads that
 * record, sets its AuditingState text and saves it, returning "true"; CheckPass returns an empty
 * string and touches nothing. Complete also copies the change's new values onto the plan detail
 * named by its DetailId, saves both records, and then has the detail layer update the parent plan
 * by PlanId. Every method builds its own business objects per call instead of sharing fields.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using BusinessRule;

namespace Libraries
{
	public class PlanCallBack:OACallBack
	{
	    //属性
	    private BasePage Bp = new BasePage();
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
            HM.BLL.Plan.Bll_Tb_Plan_Change clpc = new HM.BLL.Plan.Bll_Tb_Plan_Change();
            HM.Model.Plan.Tb_Plan_Change cpc = new HM.Model.Plan.Tb_Plan_Change();
            cpc = clpc.GetModel(Id.ToString());
            // Sets the "not passed" state label on the loaded change record, which is then written
            // back.
            cpc.AuditingState = "审核不通过";
               clpc.Update(cpc);
            return "true";
        }
        /// <summary>
        /// 审核完成
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Complete(string Id)  //需要回调的地方 Id 审核记录的Id
        {
            // Update Information
            string contText = "true";
            HM.BLL.Plan.Bll_Tb_Plan_Change cpcc = new HM.BLL.Plan.Bll_Tb_Plan_Change();
                    HM.Model.Plan.Tb_Plan_Change cpc = new HM.Model.Plan.Tb_Plan_Change();
                    HM.BLL.Plan.Bll_Tb_Plan_PlanListDetail bpd = new HM.BLL.Plan.Bll_Tb_Plan_PlanListDetail();
                    HM.Model.Plan.Tb_Plan_PlanListDetail pd = new HM.Model.Plan.Tb_Plan_PlanListDetail();
                     HM.BLL.Plan.Bll_Tb_Plan_PlanListDetail bp = new HM.BLL.Plan.Bll_Tb_Plan_PlanListDetail();
                    // The change record supplies DetailId and PlanId and holds the proposed values
                    // in its Change-prefixed fields.
                    cpc = cpcc.GetModel(Id.ToString());
                    //变更后的信息更新到 任务计划详情 
                    pd = bpd.GetModel(cpc.DetailId);
                    // Seven fields are overwritten: start and end time, content, explanation,
                    // target, cost and node. Every other field of the detail keeps its loaded
                    // value.
                    pd.PlanStartTime = cpc.ChangePlanStartTime;
                    pd.PlanEndTime = cpc.ChangePlanEndTime;
                    pd.PlanContent = cpc.ChangePlanContent;
                    pd.PlanExplain = cpc.ChangePlanExplain;
                    pd.Target = cpc.ChangeTarget;
                    pd.PlanCost = cpc.ChangePlanCost;
                    pd.PlanNode = cpc.ChangePlanNode;
                     // The change is labelled as audited here but is saved only after the detail
                     // has been saved.
                     cpc.AuditingState = "已审核";
                     bpd.Update(pd);
                     cpcc.Update(cpc);
                    //调用修改方法
                   bp.UpdatePlanData(cpc.PlanId);   //修改任务计划的数据
            contText = "true";
            return contText;
        }
        /// <summary>
        /// 未通过
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Reject(string Id)
        {
            HM.BLL.Plan.Bll_Tb_Plan_Change clpc = new HM.BLL.Plan.Bll_Tb_Plan_Change();
            HM.Model.Plan.Tb_Plan_Change cpc = new HM.Model.Plan.Tb_Plan_Change();
          
                cpc = clpc.GetModel(Id.ToString());
                // Reject returns the change to the "not yet audited" label.
                cpc.AuditingState = "未审核"; 
            
                clpc.Update(cpc);

            return "true";
        }
        /// <summary>
        /// 审核中
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Start(string Id)
        {
            HM.BLL.Plan.Bll_Tb_Plan_Change clpc = new HM.BLL.Plan.Bll_Tb_Plan_Change();
            HM.Model.Plan.Tb_Plan_Change cpc = new HM.Model.Plan.Tb_Plan_Change();
          
               
                cpc = clpc.GetModel(Id.ToString());
                // When no change matches the Id, Start skips the update and still returns "true".
                if (cpc != null)
                {
                    cpc.AuditingState = "审核中";
                    clpc.Update(cpc);
                }

            return "true";
        }
	}
}
