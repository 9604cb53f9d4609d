/*
 * Static pass-through to Libraries.Bp: each property read fetches the value again, so nothing is
 * cached and the result is whatever Libraries.Bp holds at that moment.
 */
namespace HM.DBUtility
{
    /// <summary>
    /// 登录用户的连接串与用户编码（静态取用）：即 Libraries.Bp（当前请求的 Libraries.BasePage 的值）。
    /// </summary>
    public static class Bp
    {
        public static string LoginSQLConnStr
        {
            get { return Libraries.Bp.LoginSQLConnStr; }
        }

        public static string LoginUserCode
        {
            get { return Libraries.Bp.LoginUserCode; }
        }
    }
}
