/*
 * Describes one push message and sends it as JSON to the endpoint set in the appSettings key
 * PushApiUrl. A caller fills a PushModel with keys, platform, message type, audience and extras,
 * then calls Push.SendAsync, which builds the body through Payload, adds Basic credentials and
 * posts it. SendAsync waits for the answer and returns the response text, and WebException
 * failures also come back as text rather than exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace TWTools.Push
{
    /// <summary>推送的平台</summary>
    public enum PushChannel { ALL, Android, IOS }

    /// <summary>推送对象的种类: 标签或别名</summary>
    public enum PushAudienceCategory { Tag, Alias }

    /// <summary>推送的命令 (APP 按它打开页面)</summary>
    public static class PushCommand
    {
        /// <summary>
        /// Sent in extras under "command"; CommandNameDict maps it to a display name a caller can
        /// put in CommandName.
        /// </summary>
        public const string NEWS_COMMUNITY = "NEWS_COMMUNITY";

        public static readonly Dictionary<string, string> CommandNameDict = new Dictionary<string, string>
        {
            { NEWS_COMMUNITY, "社区公告" }
        };
    }

    /// <summary>推送对象</summary>
    public class PushAudience
    {
        public PushAudienceCategory Category { get; set; }

        /// <summary>
        /// Tags or aliases depending on Category; the list becomes the audience array as it is.
        /// </summary>
        public List<string> Objects { get; } = new List<string>();
    }

    /// <summary>
    /// 一条推送
    /// </summary>
    public class PushModel
    {
        /// <summary>
        /// messageType: 1 通知, 2 自定义消息 (透传), 3 两者
        /// </summary>
        public PushModel(string appKey, string masterSecret, PushChannel channel, int messageType)
        {
            AppKey = appKey;
            MasterSecret = masterSecret;
            Channel = channel;
            // MessageType is a bit mask: 1 adds a notification, 2 a pass-through message, 3 both.
            // 0 sends neither.
            MessageType = messageType;
        }

        public string AppKey { get; }
        public string MasterSecret { get; }
        public PushChannel Channel { get; }
        public int MessageType { get; }

        /// <summary>
        /// A null AppIdentifier, Command or CommandName is left out of extras.
        /// </summary>
        public string AppIdentifier { get; set; }
        public bool APNSIsProduction { get; set; }
        public int Badge { get; set; }
        public string Command { get; set; }
        public string CommandName { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public PushAudience Audience { get; } = new PushAudience();
        public Dictionary<string, string> Extras { get; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// 推送服务 (JPush v3 REST 格式): 地址为 appSettings "PushApiUrl", Basic 认证 AppKey:MasterSecret
    /// </summary>
    public static class Push
    {
        /// <summary>
        /// 发送, 返回服务的应答正文 (失败时为错误说明)
        /// </summary>
        public static string SendAsync(PushModel model)
        {
            string url = Common.Global_Fun.AppWebSettings("PushApiUrl");
            // Without a configured URL nothing is sent, and a fixed text takes the place of a
            // response.
            if (url == "")
                return "PushApiUrl not set";
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                // Credentials are AppKey:MasterSecret, encoded in UTF-8 and then Base64.
                request.Headers[HttpRequestHeader.Authorization] = "Basic "
                    + Convert.ToBase64String(Encoding.UTF8.GetBytes(model.AppKey + ":" + model.MasterSecret));
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(Payload(model)));
                using (Stream s = request.GetRequestStream())
                    s.Write(body, 0, body.Length);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch (WebException e)
            {
                // A connection failure has no response, so its message is returned. An HTTP error
                // status carries a body, which is returned like a normal answer, so the caller
                // must read the text to tell success from failure.
                if (e.Response == null)
                    return e.Message;
                using (StreamReader reader = new StreamReader(e.Response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
        }

        private static Dictionary<string, object> Payload(PushModel m)
        {
            // Copied so the model's own Extras stay unchanged; the three fixed keys overwrite
            // same-named caller entries.
            Dictionary<string, string> extras = new Dictionary<string, string>(m.Extras);
            if (m.Command != null) extras["command"] = m.Command;
            if (m.CommandName != null) extras["commandName"] = m.CommandName;
            if (m.AppIdentifier != null) extras["appIdentifier"] = m.AppIdentifier;

            // platform is the string "all" or a one-element array, and any channel other than ALL
            // and IOS maps to android.
            Dictionary<string, object> payload = new Dictionary<string, object>
            {
                { "platform", m.Channel == PushChannel.ALL ? (object)"all" : new[] { m.Channel == PushChannel.IOS ? "ios" : "android" } },
                { "audience", new Dictionary<string, object> { { m.Audience.Category == PushAudienceCategory.Tag ? "tag" : "alias", m.Audience.Objects } } },
                { "options", new { apns_production = m.APNSIsProduction } }
            };
            // Both the android and the ios blocks carry the same extras and alert text.
            if ((m.MessageType & 1) != 0)
                payload["notification"] = new
                {
                    alert = m.Message,
                    android = new { title = m.Title, alert = m.Message, extras },
                    ios = new { alert = m.Message, badge = m.Badge, extras }
                };
            if ((m.MessageType & 2) != 0)
                payload["message"] = new { msg_content = m.Message, title = m.Title, extras };
            return payload;
        }
    }
}
