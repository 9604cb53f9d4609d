namespace KernelDev
{
    /// <summary>
    /// 站点设置
    /// </summary>
    public static class AppKDev
    {
        /// <summary>
        /// 同 Common.Global_Fun.AppWebSettings: appSettings, 其次 connectionStrings, 没有时为空串
        /// </summary>
        public static string AppWebSettings(string key)
        {
            return Common.Global_Fun.AppWebSettings(key);
        }
    }
}
