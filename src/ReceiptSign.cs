/*
 * Looks up a receipt's status by calling a stored procedure with the receipt key and returning the
 * TempID column of its first result row. Operate is the dispatch entry: it reads ReceiptHead from
 * the first row of the supplied table and, for "PurchaseList", calls the string-based
 * GetReceiptSign. The string-based lookups share the same steps and differ only in the procedure
 * name. Each writes the static DbHelperSQL.ConnectionString first, so that setting is shared by
 * all callers, while the Dapper overload runs on a connection and transaction owned by the caller.
 */
using System.Text;
using System.Data;
using HM.DBUtility;
using System.Data.SqlClient;
using KernelDev;
using Dapper;

namespace Libraries
{
    public class ReceiptSign:PubInfo
    {
        /// <summary>
        /// Supplies the login connection string passed to GetReceiptSign; created once per
        /// instance.
        /// </summary>
        private BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {

            string retMsg = "";
            EasyUiTree et = new EasyUiTree();
            DataSet er = new DataSet();
            // Row 0 is read before the switch, so an empty Data table throws for every OpType, not
            // only "PurchaseList".
            DataRow dr = Data.Rows[0];
            StringBuilder sb = new StringBuilder();
            switch (OpType)
            {
                // The only handled operation; any other OpType returns an empty string.
                case "PurchaseList":
                    retMsg = GetReceiptSign(this.Bp.LoginSQLConnStr, dr["ReceiptHead"].ToString());
                    break;

            }
            return retMsg;
        }



        /// <summary>
        /// 根据单据主键，获取单据状态
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="ReceiptHead"></param>
        /// <returns></returns>
        public static string GetReceiptSign(string LoginSQLConnStr,string ReceiptHead)
        {
            // Assigns a static property, so the last caller's string stays in effect for all later
            // DbHelperSQL users.
            DbHelperSQL.ConnectionString = LoginSQLConnStr.ToString();
            SqlParameter[] para = new SqlParameter[] { 
                new SqlParameter("@ReceiptHead",SqlDbType.VarChar,36)};
            para[0].Value = ReceiptHead;
            // The procedure is executed through a helper built from
            // PubConstant.PrivateConnectionString, with the key bound as a VarChar(36) parameter.
            DbHelperSQLP p = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            DataTable dt = p.RunProcedure("Proc_Mt_GetReceiptSign", para, "RetDataSet").Tables[0];
            // Throws if the procedure returns no rows; a DBNull TempID becomes an empty string.
            return dt.Rows[0]["TempID"].ToString();
        }
        /// <summary>
        /// 根据单据主键，获取单据状态
        /// </summary>
        /// <param name="LoginSQLConnStr">连接服符串</param>
        /// <param name="ReceiptHead">单据主键</param>
        /// <returns></returns>
        public static string GetReceiptSign(SqlConnection LoginSQLConnStr, string ReceiptHead,IDbTransaction transaction)
        {
            var param = new Dapper.DynamicParameters();
            param.Add("@ReceiptHead", ReceiptHead);
            // ExecuteScalar returns the first column of the first row, so the column name is not
            // checked here; with no rows it returns null and ToString throws. Passing the
            // transaction runs the procedure inside the caller's open transaction, which SqlClient
            // requires when one is active on the connection.
            return LoginSQLConnStr.ExecuteScalar("Proc_Mt_GetReceiptSign", param, transaction: transaction, commandType: CommandType.StoredProcedure).ToString();
        }
        /// <summary>
        /// 根据单据主键，获取单据状态(预算审批流)
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="ReceiptHead"></param>
        /// <returns></returns>
        public static string GetReceiptBudgetSign(string LoginSQLConnStr, string ReceiptHead)
        {
            DbHelperSQL.ConnectionString = LoginSQLConnStr.ToString();
            SqlParameter[] para = new SqlParameter[] { 
                new SqlParameter("@ReceiptHead",SqlDbType.VarChar,36)};
            para[0].Value = ReceiptHead;
            DbHelperSQLP p = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            // Same steps as GetReceiptSign, against the budget approval procedure.
            DataTable dt = p.RunProcedure("Proc_Budget_GetReceiptSign", para, "RetDataSet").Tables[0];
            return dt.Rows[0]["TempID"].ToString();
        }
        /// <summary>
        /// 根据资金审批流单据主键，获取单据状态(资金审批流)
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="ReceiptHead"></param>
        /// <returns></returns> 
        public static string GetReceiptFundSign(string LoginSQLConnStr, string ReceiptHead)
        {
            DbHelperSQL.ConnectionString = LoginSQLConnStr.ToString();
            SqlParameter[] para = new SqlParameter[] { 
                new SqlParameter("@ReceiptHead",SqlDbType.VarChar,36)};
            para[0].Value = ReceiptHead;
            DbHelperSQLP p = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            // Same steps, against Proc_CM_FundManagement.
            DataTable dt = p.RunProcedure("Proc_CM_FundManagement", para, "RetDataSet").Tables[0];
            return dt.Rows[0]["TempID"].ToString();
        }
        /// <summary>
        /// Same lookup via Proc_Plan_GetReceiptSign; the key and TempID rules are identical.
        /// </summary>
        public static string GetReceiptPlanSign(string LoginSQLConnStr, string ReceiptHead)
        {
            DbHelperSQL.ConnectionString = LoginSQLConnStr.ToString();
            SqlParameter[] para = new SqlParameter[] { 
                new SqlParameter("@ReceiptHead",SqlDbType.VarChar,36)};
            para[0].Value = ReceiptHead;
            DbHelperSQLP p = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            DataTable dt = p.RunProcedure("Proc_Plan_GetReceiptSign", para, "RetDataSet").Tables[0];
            return dt.Rows[0]["TempID"].ToString();
        }
        /// <summary>
        /// Same lookup via Proc_CM_GetReceiptSign.
        /// </summary>
        public static string GetReceiptCMSign(string LoginSQLConnStr, string ReceiptHead)
        {
            DbHelperSQL.ConnectionString = LoginSQLConnStr.ToString();
            SqlParameter[] para = new SqlParameter[] { 
                new SqlParameter("@ReceiptHead",SqlDbType.VarChar,36)};
            para[0].Value = ReceiptHead;
            DbHelperSQLP p = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            DataTable dt = p.RunProcedure("Proc_CM_GetReceiptSign", para, "RetDataSet").Tables[0];
            return dt.Rows[0]["TempID"].ToString();
        }
    }
}
