namespace Libraries
{
    /// <summary>
    /// 当前登录用户的值 (静态用法), 取自 BasePage
    /// </summary>
    public static class Bp
    {
        public static string LoginCommID { get { return new BasePage().LoginCommID; } }
        public static string LoginCorpID { get { return new BasePage().LoginCorpID; } }
        public static string LoginOrganCode { get { return new BasePage().LoginOrganCode; } }
        public static string LoginUserCode { get { return new BasePage().LoginUserCode; } }
        public static string LoginSQLConnStr { get { return new BasePage().LoginSQLConnStr; } }
        public static string ContionString_Burst_Charge_Main { get { return new BasePage().ContionString_Burst_Charge_Main; } }

        public static string LoginExcelSQL
        {
            get { return new BasePage().LoginExcelSQL; }
            set { new BasePage().LoginExcelSQL = value; }
        }

        /// <summary>
        /// 导出用的 SQL; name 是导出的名称
        /// </summary>
        public static void SetLoginExcelSQL(string sql)
        {
            LoginExcelSQL = sql;
        }

        public static void SetLoginExcelSQL(string name, string sql)
        {
            LoginExcelSQL = sql;
        }
    }
}
