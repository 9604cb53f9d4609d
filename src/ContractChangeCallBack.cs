/*
 * Moves a contract change record between Statue values when the OA workflow calls back. Start,
 * Complete, Reject and CheckNoPass each load the record by Id, set its Statue and write it back,
 * then return "true". CheckPass throws instead. The model field is shared between calls and holds
 * whichever record the last callback loaded.
 */
using System;

namespace Libraries
{
    public class ContractChangeCallBack : OACallBack
    {
        #region 利用公共方法来回调，调用OACallBack抽象类，统一定义简历OA信息可调用节点
        BasePage Bp = new BasePage();
        HM.BLL.Cost.Bll_Tb_CM_ContractChange B_ContractChange
               = new HM.BLL.Cost.Bll_Tb_CM_ContractChange();
        HM.Model.Cost.Tb_CM_ContractChange M_ContractChange
            = new HM.Model.Cost.Tb_CM_ContractChange();
        /// <summary>
        /// OA驳回时调用方法
        /// </summary>
        /// <param name="Id">主键</param>
        /// <returns></returns>
        public override string CheckNoPass(string Id)
        {
           
            M_ContractChange = B_ContractChange.GetModel(Id.ToString());
            // Sets the same status text as Reject, so a failed check and a rejection leave the
            // record in the same state.
            M_ContractChange.Statue = "未审核";
          
            B_ContractChange.Update(M_ContractChange);
            return "true";
        }
        /// <summary>
        /// OA驳回的时候不应该调用这个方法，应该是值调用Reject这个方法
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public override string CheckPass(string Id)
        {
            // Any caller that reaches this method gets NotSupportedException rather than a result
            // string.
            throw new NotSupportedException();
        }
        /// <summary>
        /// OA审核完成时调用方法
        /// </summary>
        /// <param name="Id">主键</param>
        /// <returns></returns>
        public override string Complete(string Id)
        {
            // Only Statue changes here. The record's other fields are written back as they were
            // loaded.
            M_ContractChange = B_ContractChange.GetModel(Id.ToString());
            M_ContractChange.Statue = "已审核";
            B_ContractChange.Update(M_ContractChange);
            return "true";
        }
        /// <summary>
        /// OA业务系统状态更改，驳回情况下调用方法
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public override string Reject(string Id)
        {
            M_ContractChange = B_ContractChange.GetModel(Id.ToString());
            M_ContractChange.Statue = "未审核";
            B_ContractChange.Update(M_ContractChange);
            return "true";
        }
        /// <summary>
        /// OA状态改变，开始调用方法
        /// </summary>
        /// <param name="Id">主键</param>
        /// <returns></returns>
        public override string Start(string Id)
        {
            M_ContractChange = B_ContractChange.GetModel(Id.ToString());
                // Start sets the in-review status before any later callback changes it again.
                M_ContractChange.Statue = "审核中";
                B_ContractChange.Update(M_ContractChange);
            return "true";
        }
        #endregion
    }
}
