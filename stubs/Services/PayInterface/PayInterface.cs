// Stands in for the online-payment interface (UnionPay, Alipay, WeChat Pay orders) that BankAgentSet calls at
// appSettings PayInterfaceBaseUrl + /TWInterface/Service/Service.ashx (web/stubs/TWInterface/Service/Service.ashx here):
// a GET with Class, Command, Attribute (<attributes>...</attributes>) and Mac = MD5(Attribute + yyyyMMdd + the Class's
// key). It checks the MAC as the interface does and refuses every order operation: nothing is paid, posted or cancelled.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Services
{
    public class PayInterface : StandIn<PayInterface>
    {
        static readonly Dictionary<string, string> MacKeys = new Dictionary<string, string>
        {
            { "UnionPay", "UNIONPAY_MAC_KEY" }, { "Alipay", "ALIPAY_MAC_KEY" }, { "AlipayPrec", "ALIPAY_PREC_MAC_KEY" }, { "WeiXinPay", "WEIXINPAY_MAC_KEY" }
        };

        public override string ContentType { get { return "text/plain; charset=utf-8"; } }

        protected override string Answer(Received request, ref int status)
        {
            string cls = request.Query["Class"] ?? "", att = request.Query["Attribute"] ?? "", mac = request.Query["Mac"] ?? "";
            string key;
            if (!MacKeys.TryGetValue(cls, out key) || string.IsNullOrEmpty(request.Query["Command"]))
                return "false|unknown Class or Command";
            bool macOk = new[] { DateTime.Now, DateTime.Now.AddDays(-1) }.Any(d => Md5(att + d.ToString("yyyyMMdd") + key).Equals(mac, StringComparison.OrdinalIgnoreCase));
            return macOk ? "false|refused (payment interface stand-in)" : "false|MAC mismatch";
        }

        static string Md5(string s)
        {
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
        }
    }
}
