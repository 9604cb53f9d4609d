/*
 * Static shortcuts that build a new DbHelperSQLP on each call with the current private connection
 * string, so whatever was set for this request or thread is used.
 */
using System.Data;
using System.Data.SqlClient;

namespace ELBELIA.DBUtility
{
    /// <summary>
    /// 静态数据访问：在当前连接字符串（PubConstant.PrivateConnectionString）上经 DbHelperSQLP 执行。
    /// </summary>
    public static class DbHelperSQL
    {
        /// <summary>
        /// Shares storage with PubConstant.PrivateConnectionString and
        /// DbHelperSQLP.ConnectionString; a set here changes what all three read for the rest of
        /// the request or thread.
        /// </summary>
        public static string ConnectionString
        {
            get { return PubConstant.PrivateConnectionString; }
            set { PubConstant.PrivateConnectionString = value; }
        }

        public static DataSet Query(string sql)
        {
            return new DbHelperSQLP(ConnectionString).Query(sql);
        }

        public static object GetSingle(string sql)
        {
            return new DbHelperSQLP(ConnectionString).GetSingle(sql);
        }

        public static int RunProcedure(string storedProcName, IDataParameter[] parameters, out int rowsAffected)
        {
            return new DbHelperSQLP(ConnectionString).RunProcedure(storedProcName, parameters, out rowsAffected);
        }
    }
}
