/*
 * Six public entry points each fix a status text and pass it to Send, which does all the work;
 * only the returned-reply case also passes an extra user. Send reads the incident's CommID,
 * IncidentNum and DealManCode from the private database and looks up the login company's push
 * credentials through the public connection string. It then builds one PushModel and hands it to
 * TWTools.Push. No state is kept between calls, so the entry points can be called in any order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using TWTools.Push;
using PrivateDb = ELBELIA.DBUtility.DbHelperSQLP;
using PushApi = TWTools.Push.Push;
using PushSetting = Common.Push;
using Settings = HM.DBUtility.PubConstant;

namespace DBComTables.HSPR
{
    /// <summary>
    /// 报事 (Tb_HSPR_IncidentAccept) 分派、催办、关闭、退单后推送给物业 APP: 登录公司开通了推送 (Common.Push) 时,
    /// 以报事处理人 (及给出的用户) 为别名经 TWTools.Push 发出, 没有处理人时发给报事所在小区的标签。
    /// 查不到报事、未开通推送时不推; 推送出错只记日志, 不影响业务。
    /// </summary>
    public static class IncidentAcceptPush_JH
    {
        public static void SynchPushAfterAssign(string incidentId) { Send(incidentId, "已分派, 请及时处理", null); }

        public static void SynchPushUrgingAfterAssigned(string incidentId) { Send(incidentId, "被催办, 请尽快处理", null); }

        public static void SynchPushUrgingWhenNotAssign(string incidentId) { Send(incidentId, "被催办, 请尽快分派", null); }

        public static void SynchPushWhenClosed(string incidentId) { Send(incidentId, "已关闭", null); }

        public static void SynchPushWhenReplyButReturn(string incidentId, string closeUser) { Send(incidentId, "关闭后被退回", closeUser); }

        public static void SyschPushWhenCloseButReturn(string incidentId) { Send(incidentId, "完成后被退回", null); }

        private static void Send(string incidentId, string what, string user)
        {
            try
            {
                long id;
                // A non-numeric id such as "abc" returns before any database query runs.
                if (!long.TryParse(incidentId, out id))
                    return;
                DataTable t = new PrivateDb(Settings.PrivateConnectionString).Query(
                    "SELECT TOP 1 CommID, IncidentNum, DealManCode FROM Tb_HSPR_IncidentAccept WHERE IncidentID = @IncidentID",
                    new SqlParameter("@IncidentID", id)).Tables[0];
                string appId, appKey, secret;
                // The row check comes first, so with || the credentials lookup runs only when the
                // incident exists.
                if (t.Rows.Count == 0 || !PushSetting.GetAppKeyAndAppSecret(Settings.PublicConnectionString,
                        global::Common.Global_Var.LoginCorpID, out appId, out appKey, out secret, false))
                    return;
                DataRow r = t.Rows[0];
                PushModel m = new PushModel(appKey, secret, PushChannel.ALL, 3);
                m.AppIdentifier = appId;
                m.Title = "报事提醒";
                // For IncidentNum BS01 and SynchPushWhenClosed, the message reads 报事【BS01】已关闭.
                m.Message = string.Format("报事【{0}】{1}", r["IncidentNum"], what);
                m.Extras.Add("IncidentID", incidentId);
                m.Extras.Add("CommID", r["CommID"].ToString());
                // DealManCode comes first, then the extra user. A DBNull DealManCode becomes an
                // empty string and is skipped, and a user equal to it is added once.
                foreach (string u in new[] { r["DealManCode"].ToString(), user })
                {
                    if (!string.IsNullOrEmpty(u) && !m.Audience.Objects.Contains(u))
                        m.Audience.Objects.Add(u);
                }
                // The category is chosen before the CommID fallback is added; with these two steps
                // swapped the count would never be 0 and the category would always be Alias.
                m.Audience.Category = m.Audience.Objects.Count > 0 ? PushAudienceCategory.Alias : PushAudienceCategory.Tag;
                if (m.Audience.Objects.Count == 0)
                    m.Audience.Objects.Add(r["CommID"].ToString());
                PushApi.SendAsync(m);
            }
            catch (Exception ex)
            {
                Libraries.AppGlobal.LogError(ex, "IncidentAcceptPush_JH");
            }
        }
    }
}
