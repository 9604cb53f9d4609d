/*
 * Updates a contract stop record's Statue in response to OA workflow callbacks. Each supported
 * callback loads the record by Id through the business object, changes only Statue, saves it with
 * Update and returns "true". CheckPass throws NotSupportedException. The model field keeps the
 * record loaded by the most recent callback.
 */
using System;

namespace Libraries
{
    public class ContractStopCallBack : OACallBack
    {
        #region 利用公共方法来回调，调用OACallBack抽象类，统一定义简历OA信息可调用节点
        BasePage Bp = new BasePage();
        HM.BLL.Cost.Bll_Tb_CM_ContractStop B_ContractStop
               = new HM.BLL.Cost.Bll_Tb_CM_ContractStop();
        HM.Model.Cost.Tb_CM_ContractStop M_ContractStop
            = new HM.Model.Cost.Tb_CM_ContractStop();
        /// <summary>
        /// OA驳回时调用方法
        /// </summary>
        /// <param name="Id">主键</param>
        /// <returns></returns>
        public override string CheckNoPass(string Id)
        {
           
            M_ContractStop = B_ContractStop.GetModel(Id.ToString());
            // Uses the same status text as Reject, so a failed check and a rejection cannot be
            // told apart on the record.
            M_ContractStop.Statue = "未审核";
          
            B_ContractStop.Update(M_ContractStop);
            return "true";
        }
        /// <summary>
        /// OA驳回的时候不应该调用这个方法，应该是值调用Reject这个方法
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public override string CheckPass(string Id)
        {
            // Always throws, so the workflow has to use one of the other callbacks for this record
            // type.
            throw new NotSupportedException();
        }
        /// <summary>
        /// OA审核完成时调用方法
        /// </summary>
        /// <param name="Id">主键</param>
        /// <returns></returns>
        public override string Complete(string Id)
        {
            M_ContractStop = B_ContractStop.GetModel(Id.ToString());
            // Complete writes the final approved status, and no other field changes.
            M_ContractStop.Statue = "已审核";
            B_ContractStop.Update(M_ContractStop);
            return "true";
        }
        /// <summary>
        /// OA业务系统状态更改，驳回情况下调用方法
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public override string Reject(string Id)
        {
            M_ContractStop = B_ContractStop.GetModel(Id.ToString());
            M_ContractStop.Statue = "未审核";
            B_ContractStop.Update(M_ContractStop);
            return "true";
        }
        /// <summary>
        /// OA状态改变，开始调用方法
        /// </summary>
        /// <param name="Id">主键</param>
        /// <returns></returns>
        public override string Start(string Id)
        {
            M_ContractStop = B_ContractStop.GetModel(Id.ToString());
                // The in-review status set here is what Complete, Reject or CheckNoPass later
                // replace.
                M_ContractStop.Statue = "审核中";
                B_ContractStop.Update(M_ContractStop);
            return "true";
        }
        #endregion
    }
}
