/*
 * Resolves configuration values, chiefly a private connection string. Callers can override it for
 * one web request or, outside a request, for one thread, and it falls back to Web.config when
 * unset.
 */
using System.Configuration;
using System.Web;

namespace ELBELIA.DBUtility
{
    /// <summary>
    /// 连接字符串与站点设置（Web.config）。
    /// PrivateConnectionString 是当前请求的私有库（登录用户所在库）连接：调用方设置后在本请求内有效，
    /// 未设置时取 Web.config 的 connectionStrings/appSettings "PrivateConnectionString"。
    /// </summary>
    public static class PubConstant
    {
        private const string PrivateKey = "ELBELIA.PrivateConnectionString";

        /// <summary>
        /// ThreadStatic keeps an override made outside a web request visible only to that thread,
        /// and it stays for later work on a reused thread until reset.
        /// </summary>
        [System.ThreadStatic]
        private static string threadPrivate;

        public static string PrivateConnectionString
        {
            get
            {
                HttpContext ctx = HttpContext.Current;
                // Inside a request only HttpContext.Items is read, so a thread value set earlier
                // is ignored.
                string value = ctx != null ? ctx.Items[PrivateKey] as string : threadPrivate;
                // Null and empty both fall back to configuration, so assigning "" clears the
                // override.
                return string.IsNullOrEmpty(value) ? Setting("PrivateConnectionString") : value;
            }
            set
            {
                HttpContext ctx = HttpContext.Current;
                if (ctx != null)
                    ctx.Items[PrivateKey] = value;
                else
                    threadPrivate = value;
            }
        }

        /// <summary>Web.config appSettings 中的值（无则 null）。</summary>
        public static string AppWebSettings(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        /// <summary>跨库引用用的数据库名，如 GetDbServerName("Rts")：appSettings "DbServerName_Rts"。</summary>
        public static string GetDbServerName(string key)
        {
            return AppWebSettings("DbServerName_" + key);
        }

        /// <summary>connectionStrings 中的 name，没有时取 appSettings 中的 name。</summary>
        private static string Setting(string name)
        {
            ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings[name];
            // connectionStrings wins over appSettings for the same name; if both are missing, the
            // result is null.
            return cs != null ? cs.ConnectionString : AppWebSettings(name);
        }
    }
}
