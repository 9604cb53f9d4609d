/*
 * Issues one receipt for the refunds listed in strRefundIDS by passing the public fields to
 * Proc_HSPR_RefundReceipts_Insert and reading the new receipt number back from an output
 * parameter. The caller fills the fields, calls dowork once, then reads State, iiReceID and
 * HitResult. Only a SqlException is caught and turned into State 3.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace Libraries
{
    /// <summary>
    /// 退款开收据: 存储过程 Proc_HSPR_RefundReceipts_Insert 为所选退款 (strRefundIDS) 开一张收据。
    /// State: 2 成功 (iiReceID 为收据编号), 3 失败 (HitResult 为原因)
    /// </summary>
    public class workRefundReceipts
    {
        public string SQLConnStr;
        public int iCommID;
        public string strRefundIDS;
        public string strRefundMode;
        public long iBillTypeID;
        public string strUserCode;
        public string strBillsSign;
        public string strDrawMoneyMan;
        public string strDrawIdentityCard;
        public string strHandleMan;
        public string strAcceptMan;
        public string strMemo;
        /// <summary>
        /// 1 退款, 2 预交款退款
        /// </summary>
        public int iBusinessType;

        /// <summary>
        /// Stays 0 until dowork ends. An exception other than SqlException escapes dowork and
        /// leaves it at 0.
        /// </summary>
        public int State = 0;
        public long iiReceID = 0;
        public string HitResult = "";

        public void dowork()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(SQLConnStr))
                using (SqlCommand cmd = new SqlCommand("Proc_HSPR_RefundReceipts_Insert", conn) { CommandType = CommandType.StoredProcedure })
                {
                    cmd.Parameters.AddWithValue("@CommID", iCommID);
                    // Each string field is sent as an empty string when it is null.
                    cmd.Parameters.AddWithValue("@RefundIDs", strRefundIDS ?? "");
                    cmd.Parameters.AddWithValue("@RefundMode", strRefundMode ?? "");
                    cmd.Parameters.AddWithValue("@BillTypeID", iBillTypeID);
                    cmd.Parameters.AddWithValue("@UserCode", strUserCode ?? "");
                    cmd.Parameters.AddWithValue("@BillsSign", strBillsSign ?? "");
                    cmd.Parameters.AddWithValue("@DrawMoneyMan", strDrawMoneyMan ?? "");
                    cmd.Parameters.AddWithValue("@DrawIdentityCard", strDrawIdentityCard ?? "");
                    cmd.Parameters.AddWithValue("@HandleMan", strHandleMan ?? "");
                    cmd.Parameters.AddWithValue("@AcceptMan", strAcceptMan ?? "");
                    cmd.Parameters.AddWithValue("@Memo", strMemo ?? "");
                    cmd.Parameters.AddWithValue("@BusinessType", iBusinessType);
                    // Output parameter that receives the new receipt number as a BIGINT.
                    SqlParameter rece = cmd.Parameters.Add("@ReceID", SqlDbType.BigInt);
                    rece.Direction = ParameterDirection.Output;
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    // A null or DBNull output, meaning the procedure set no number, is read as 0.
                    iiReceID = rece.Value == null || rece.Value == DBNull.Value ? 0 : Convert.ToInt64(rece.Value);
                }
                // Success is judged only by the number: a result of 0 or below counts as failure
                // even when the procedure raised no error.
                if (iiReceID > 0)
                    State = 2;
                else
                {
                    State = 3;
                    HitResult = "没有开出收据";
                }
            }
            catch (SqlException ex)
            {
                // HitResult takes the database error text.
                State = 3;
                HitResult = ex.Message;
            }
        }
    }
}
