using System.Configuration;

namespace Common
{
    /// <summary>
    /// 站点设置 (Web.config)
    /// </summary>
    public static class Global_Fun
    {
        /// <summary>
        /// appSettings 中的值; 没有时取同名的 connectionStrings; 都没有时为空串
        /// </summary>
        public static string AppWebSettings(string key)
        {
            string value = ConfigurationManager.AppSettings[key];
            if (value == null)
            {
                ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings[key];
                value = cs != null ? cs.ConnectionString : "";
            }
            return value;
        }
    }

    /// <summary>
    /// 全局的登录值。LoginCorpID 与 LoginRoles 取当前请求的登录用户 (BasePage);
    /// LoginUserCode 与 LoginUserName 由调用方设置, 所有请求共用。
    /// </summary>
    public static class Global_Var
    {
        public static string LoginCorpID
        {
            get { return new Libraries.BasePage().LoginCorpID; }
        }

        public static string LoginRoles
        {
            get { return new Libraries.BasePage().LoginRoles; }
        }

        public static string LoginUserCode { get; set; }

        public static string LoginUserName { get; set; }
    }
}
