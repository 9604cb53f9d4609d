/*
 * Looks up a company's push key and secret in Tb_System_CorpAppPushSet, choosing the owner-app or
 * staff-app columns according to a flag.
 */
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;

namespace Common
{
    /// <summary>
    /// APP 消息推送的设置 (Tb_System_CorpAppPushSet, 见 AppPushSetup)
    /// </summary>
    public static class Push
    {
        /// <summary>
        /// 公司开通了推送 (IsAppPushMsg > 0) 且设了 Key 与 Secret 时为 true。
        /// isCustApp: 业主 APP (CustAppKey/CustAppSecret), 否则物业 APP; appIdentifier 为公司编号。
        /// </summary>
        public static bool GetAppKeyAndAppSecret(string connStr, string corpId, out string appIdentifier, out string appKey, out string masterSecret, bool isCustApp)
        {
            appIdentifier = corpId;
            // Both outputs stay null when no row matches.
            appKey = masterSecret = null;
            string sql = isCustApp
                ? "SELECT TOP 1 CustAppKey AS AppKey, CustAppSecret AS AppSecret FROM Tb_System_CorpAppPushSet WHERE CorpID = @CorpID AND IsAppPushMsg > 0"
                : "SELECT TOP 1 PropertyAppKey AS AppKey, PropertyAppSecret AS AppSecret FROM Tb_System_CorpAppPushSet WHERE CorpID = @CorpID AND IsAppPushMsg > 0";
            // CorpID is converted with StrToInt before binding, so the parameter value is an int.
            DataTable dt = new DbHelperSQLP(connStr).Query(sql, new SqlParameter("@CorpID", Libraries.AppGlobal.StrToInt(corpId))).Tables[0];
            if (dt.Rows.Count == 0)
                return false;
            appKey = dt.Rows[0]["AppKey"].ToString();
            // A NULL column reads as DBNull, whose ToString is empty, so such a row fails the
            // check below and returns false.
            masterSecret = dt.Rows[0]["AppSecret"].ToString();
            return appKey != "" && masterSecret != "";
        }
    }
}
