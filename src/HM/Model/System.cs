/*
 * Row class for a company's app push settings. CorpID is an int, unlike the string keys of the
 * other models, and there are separate key and secret pairs for the property app and the customer
 * app.
 */
namespace HM.Model.System
{
    /// <summary>表 Tb_System_CorpAppPushSet 的行（公司 APP 消息推送设置）</summary>
    public class Tb_System_CorpAppPushSet
    {
        public string IID { get; set; }
        public int? CorpID { get; set; }
        public int? IsAppPushMsg { get; set; }
        public string PropertyAppKey { get; set; }
        public string PropertyAppSecret { get; set; }
        public string CustAppKey { get; set; }
        public string CustAppSecret { get; set; }
    }
}
