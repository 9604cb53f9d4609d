/*
 * Gives static access to one shared private connection string, stored in
 * PubConstant.PrivateConnectionString, and runs stored procedures on it through DbHelperSQLP.
 * ConfigHelper reads appSettings. Setting ConnectionString changes what every later reader of that
 * PubConstant property sees.
 */
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;

namespace BusinessRule
{
    /// <summary>
    /// 当前请求的私有库连接与存储过程执行；连接即 ELBELIA.DBUtility.PubConstant.PrivateConnectionString
    /// （调用方设置后，本请求内的 DbHelperSQLP 等也用它）。
    /// </summary>
    public static class DbHelperSQL
    {
        public static string ConnectionString
        {
            get { return PubConstant.PrivateConnectionString; }
            set { PubConstant.PrivateConnectionString = value; }
        }

        /// <summary>执行存储过程，返回 DataSet（结果表名 tableName）；输出参数的值留在 parameters 中</summary>
        public static DataSet RunProcedure(string storedProcName, SqlParameter[] parameters, string tableName)
        {
            // A new DbHelperSQLP reads ConnectionString at call time, so a value set just before
            // this call takes effect.
            return new DbHelperSQLP(ConnectionString).RunProcedure(storedProcName, parameters, tableName);
        }
    }

    /// <summary>站点设置（Web.config appSettings）</summary>
    public class ConfigHelper
    {
        public static readonly ConfigHelper Current = new ConfigHelper();

        /// <summary>appSettings 中 key 的值，没有时为空串</summary>
        public string GetAppSetting(string key)
        {
            // A missing key yields "" instead of null, so callers can compare the result without
            // checking for null.
            return System.Configuration.ConfigurationManager.AppSettings[key] ?? "";
        }
    }
}
