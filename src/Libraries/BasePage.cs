/*
 * Gives request code the logged-in user's details and the database connection strings. Connection
 * strings and the report URL are read from configuration once per instance, and each is left empty
 * when not configured. User values are read from the current request's cookies on every access.
 * The class also keeps each user's export query in memory across requests, picks a per-system
 * connection string, and writes an operation log row.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace Libraries
{
    /// <summary>
    /// 登录用户的信息与连接串: 用户的值来自登录程序留在请求上的 Cookie(与属性同名),
    /// 连接串与地址来自 Web.config (connectionStrings / appSettings, 与属性同名)。
    /// </summary>
    public class BasePage
    {
        // 导出用的 SQL: 按用户保留到下一次请求
        private static readonly ConcurrentDictionary<string, string> ExcelSQL = new ConcurrentDictionary<string, string>();

        public BasePage()
        {
            LoginSQLConnStr = ConnStr("LoginSQLConnStr");
            LoginSQLRpConnStr = ConnStr("LoginSQLRpConnStr");
            LoginSQLConnStr_Read = ConnStr("LoginSQLConnStr_Read");
            LoginSQLBussConnStr = ConnStr("LoginSQLBussConnStr");
            ContionString_Main = ConnStr("ContionString_Main");
            ContionString_Burst_Charge_Main = ConnStr("ContionString_Burst_Charge_Main");
            ContionString_Burst_Charge_Read = ConnStr("ContionString_Burst_Charge_Read");
            LoginReportWebServiceUrl = ConfigurationManager.AppSettings["LoginReportWebServiceUrl"] ?? "";
        }

        public string LoginSQLConnStr { get; set; }
        public string LoginSQLRpConnStr { get; set; }
        public string LoginSQLConnStr_Read { get; set; }
        public string LoginSQLBussConnStr { get; set; }
        public string ContionString_Main { get; set; }
        public string ContionString_Burst_Charge_Main { get; set; }
        public string ContionString_Burst_Charge_Read { get; set; }
        public string LoginReportWebServiceUrl { get; set; }

        public string LoginCommID { get { return Cookie("LoginCommID"); } }
        public string LoginUserCode { get { return Cookie("LoginUserCode"); } }
        public string LoginUserName { get { return Cookie("LoginUserName"); } }
        public string LoginCorpID { get { return Cookie("LoginCorpID"); } }
        public string LoginOrganCode { get { return Cookie("LoginOrganCode"); } }
        public string LoginOrganCorp { get { return Cookie("LoginOrganCorp"); } }
        public string LoginRoles { get { return Cookie("LoginRoles"); } }
        public string LoginDepCode { get { return Cookie("LoginDepCode"); } }
        public string LoginCorpRegionCode { get { return Cookie("LoginCorpRegionCode"); } }
        public string LoginFunType { get { return Cookie("LoginFunType"); } }
        public string LoginImgLogo1 { get { return Cookie("LoginImgLogo1"); } }
        public string LoginProjectID { get { return Cookie("LoginProjectID"); } }
        public string LoginRegMode { get { return Cookie("LoginRegMode"); } }
        public string LoginSignCode { get { return Cookie("LoginSignCode"); } }
        public string LoginSysCode { get { return Cookie("LoginSysCode"); } }
        public string LoginSysTitle { get { return Cookie("LoginSysTitle"); } }
        public string OptCommName { get { return Cookie("OptCommName"); } }
        public string SystemVerion { get { return Cookie("SystemVerion"); } }

        /// <summary>
        /// 导出 Excel 用的查询语句
        /// </summary>
        public string LoginExcelSQL
        {
            // The store is static and keyed by LoginUserCode, so every request in the application
            // domain shares it and it is lost on restart. Requests without the cookie all use the
            // empty key. A user with nothing stored reads an empty string, and setting null stores
            // an empty string.
            get { string s; return ExcelSQL.TryGetValue(LoginUserCode, out s) ? s : ""; }
            set { ExcelSQL[LoginUserCode] = value ?? ""; }
        }

        /// <summary>
        /// 导出 Excel 的查询语句 (只给名称时清空)
        /// </summary>
        public void SetLoginExcelSQL(string Name, string Sql = "")
        {
            // Only Sql is stored, so calling with just a name empties the user's export query.
            LoginExcelSQL = Sql;
        }

        /// <summary>
        /// 分库连接串: connectionStrings 中的 "系统_类型" (如 SAFE_Read), 没有时用收费库的主库或只读库
        /// </summary>
        public string GetBurstConnection(string CommID, string SysType, string ConnType)
        {
            // For SysType SAFE and ConnType Read the entry SAFE_Read is used. When that entry is
            // missing, a ConnType of exactly "Read" gives the charge read string, and any other
            // value, including "read", gives the charge main string.
            string s = ConnStr(SysType + "_" + ConnType);
            if (s != "")
                return s;
            return ConnType == "Read" ? ContionString_Burst_Charge_Read : ContionString_Burst_Charge_Main;
        }

        /// <summary>
        /// 操作日志
        /// </summary>
        public void WriteLog(string PNodeName, string OperateContent, string Memo)
        {
            using (SqlConnection conn = new SqlConnection(LoginSQLConnStr))
            using (SqlCommand cmd = new SqlCommand("INSERT INTO Tb_Sys_Log(LogDate, UserCode, UserName, PNodeName, OperateContent, Memo, IPAddress) VALUES(GETDATE(), @UserCode, @UserName, @PNodeName, @OperateContent, @Memo, @IPAddress)", conn))
            {
                // User code and name come from cookies, so a log written without them records
                // empty strings.
                cmd.Parameters.AddWithValue("@UserCode", LoginUserCode);
                cmd.Parameters.AddWithValue("@UserName", LoginUserName);
                cmd.Parameters.AddWithValue("@PNodeName", PNodeName ?? "");
                cmd.Parameters.AddWithValue("@OperateContent", OperateContent ?? "");
                cmd.Parameters.AddWithValue("@Memo", Memo ?? "");
                // With no current HTTP context, the address is stored as empty.
                cmd.Parameters.AddWithValue("@IPAddress", HttpContext.Current == null ? "" : HttpContext.Current.Request.UserHostAddress ?? "");
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        private static string ConnStr(string name)
        {
            ConnectionStringSettings s = ConfigurationManager.ConnectionStrings[name];
            return s == null ? "" : s.ConnectionString;
        }

        private static string Cookie(string name)
        {
            HttpContext ctx = HttpContext.Current;
            HttpCookie c = ctx == null ? null : ctx.Request.Cookies[name];
            // Values are URL-decoded before use. With no HTTP context or no such cookie the
            // property reads as empty, so every Login property is empty outside a logged-in
            // request.
            return c == null ? "" : HttpUtility.UrlDecode(c.Value ?? "");
        }
    }
}
