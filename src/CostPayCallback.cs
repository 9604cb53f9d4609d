/*
 * Applies OA workflow callbacks to a payment approval record and, on completion, carries the
 * payment into related contract and budget figures. Start, Reject and CheckNoPass each set the
 * record's Statue. Complete first marks the record approved and then runs two stored procedures
 * keyed by the payment Id, in a fixed order. CheckPass throws NotSupportedException.
 */
using System;
using System.Data.SqlClient;
using System.Data;

namespace Libraries
{
    public class CostPayCallback : OACallBack
    {
        #region 利用公共方法来回调，调用OACallBack抽象类，统一定义简历OA信息可调用节点
        BasePage Bp = new BasePage();
        HM.BLL.Cost.Bll_Tb_CM_PayApproval B_PayApproval
               = new HM.BLL.Cost.Bll_Tb_CM_PayApproval();
        HM.Model.Cost.Tb_CM_PayApproval M_PayApproval
            = new HM.Model.Cost.Tb_CM_PayApproval();
        /// <summary>
        /// OA驳回时调用方法
        /// </summary>
        /// <param name="Id">主键</param>
        /// <returns></returns>
        public override string CheckNoPass(string Id)
        {
           
            M_PayApproval = B_PayApproval.GetModel(Id.ToString());
            // Only a failed check records the login user as Transactor. The other callbacks leave
            // Transactor as loaded.
            M_PayApproval.Transactor = Bp.LoginUserCode;
            // This status text differs from the one Reject writes, so a failed check and a
            // rejection remain distinguishable on the record.
            M_PayApproval.Statue = "审核不通过";
          
            B_PayApproval.Update(M_PayApproval);
            return "true";
        }
        /// <summary>
        /// OA驳回的时候不应该调用这个方法，应该是值调用Reject这个方法
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public override string CheckPass(string Id)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// OA审核完成时调用方法
        /// </summary>
        /// <param name="Id">主键</param>
        /// <returns></returns>
        public override string Complete(string Id)
        {
            M_PayApproval = B_PayApproval.GetModel(Id.ToString());
            M_PayApproval.Statue = "已审核";
            // The status is saved before both procedures run, so the record is already marked
            // approved when they start.
            B_PayApproval.Update(M_PayApproval);
            #region 1 合同付款信息回写合同和收费标准
            // Sets the shared static connection to the login database, while both procedures run
            // through DbHelperSQLP on PrivateConnectionString.
            HM.DBUtility.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr;
            SqlParameter[] myPars1 = {
					new SqlParameter("@PayId", SqlDbType.VarChar, 100)};
            myPars1[0].Value = Id.ToString();

            // Runs first. If it throws, the second procedure is skipped and the exception leaves
            // Complete.
            new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString).RunProcedure("Proc_CM_UpdateContractAndCharge", myPars1, "RetDataSet");
            #endregion

            #region 2决算费用标准改变已付金额
            // Builds a fresh array, because a SqlParameter can belong to only one
            // SqlParameterCollection at a time.
            SqlParameter[] myPars = {
					new SqlParameter("@PayId", SqlDbType.VarChar, 100)};
            myPars[0].Value = Id.ToString();

            new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString).RunProcedure("Proc_CM_UpdatePlanPayedMoney", myPars, "RetDataSet");
            #endregion
            return "true";
        }
        /// <summary>
        /// OA业务系统状态更改，驳回情况下调用方法
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public override string Reject(string Id)
        {
            M_PayApproval = B_PayApproval.GetModel(Id.ToString());
            M_PayApproval.Statue = "已驳回";
            B_PayApproval.Update(M_PayApproval);
            return "true";
        }
        /// <summary>
        /// OA状态改变，开始调用方法
        /// </summary>
        /// <param name="Id">主键</param>
        /// <returns></returns>
        public override string Start(string Id)
        {
            M_PayApproval = B_PayApproval.GetModel(Id.ToString());
            // Only Start tolerates an Id that returns no record: it skips the update and still
            // returns "true".
            if (M_PayApproval != null)
            {
                M_PayApproval.Statue = "审核中";
                B_PayApproval.Update(M_PayApproval);
            }
            return "true";
        }
        #endregion
    }
}
