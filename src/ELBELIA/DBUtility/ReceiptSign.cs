/*
 * Fetches the next document number for a prefix by running a stored procedure on the given
 * connection and reading TempID from its first row.
 */
using System.Data;
using System.Data.SqlClient;

namespace ELBELIA.DBUtility
{
    /// <summary>单据编号</summary>
    public static class ReceiptSign
    {
        /// <summary>以 receiptHead 开头的下一个合同/单据号（存储过程 Proc_CM_GetReceiptSign 的 TempID）</summary>
        public static string GetReceiptCMSign(string connectionString, string receiptHead)
        {
            var para = new SqlParameter("@ReceiptHead", SqlDbType.VarChar, 36) { Value = receiptHead };
            DataTable dt = new DbHelperSQLP(connectionString).RunProcedure("Proc_CM_GetReceiptSign", new IDataParameter[] { para }, "RetDataSet").Tables[0];
            // Returns an empty string when there is no row; Tables[0] exists even without a result
            // set, because the fill adds an empty table.
            return dt.Rows.Count == 0 ? "" : dt.Rows[0]["TempID"].ToString();
        }
    }
}
