/*
 * Connection settings for the HM code. The private connection is read from ELBELIA's static, the
 * public one from Web.config, and a cross-database name from appSettings with a built-in default.
 * Each property is evaluated on every read.
 */
using System.Configuration;

namespace HM.DBUtility
{
    /// <summary>
    /// 连接字符串与站点设置（Web.config）。私有库连接同 ELBELIA.DBUtility.PubConstant.PrivateConnectionString。
    /// </summary>
    public static class PubConstant
    {
        /// <summary>当前请求的私有库（登录用户所在库）连接。</summary>
        public static string PrivateConnectionString
        {
            get { return ELBELIA.DBUtility.PubConstant.PrivateConnectionString; }
        }

        /// <summary>公共库连接：connectionStrings（或 appSettings）"PublicConnectionString"。</summary>
        public static string PublicConnectionString
        {
            get
            {
                // A connectionStrings entry wins over an appSettings key of the same name; when
                // neither exists, the result is the null that AppWebSettings gives for a missing
                // key.
                ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings["PublicConnectionString"];
                return cs != null ? cs.ConnectionString : AppWebSettings("PublicConnectionString");
            }
        }

        /// <summary>跨库查询用的物业库名：appSettings "DbName_Hm_wygl_new_1853"，未设时即库名 Hm_wygl_new_1853。</summary>
        public static string DbName_Hm_wygl_new_1853
        {
            // The default name applies only when AppWebSettings returns null.
            get { return AppWebSettings("DbName_Hm_wygl_new_1853") ?? "Hm_wygl_new_1853"; }
        }

        /// <summary>Web.config appSettings 中的值（无则 null）。</summary>
        public static string AppWebSettings(string key)
        {
            return ELBELIA.DBUtility.PubConstant.AppWebSettings(key);
        }
    }
}
