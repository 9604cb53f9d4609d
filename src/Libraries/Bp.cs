namespace Libraries
{
    /// <summary>
    /// 当前登录用户的值 (静态用法), 取自 BasePage
    /// </summary>
    public static class Bp
    {
        public static string LoginUserCode { get { return new BasePage().LoginUserCode; } }
        public static string LoginSQLConnStr { get { return new BasePage().LoginSQLConnStr; } }
    }
}
