using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using Services;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// What reaches the outside services' stand-ins (stubs/Services/) when a job calls them. The site isn't running
    /// here: a listener on 127.0.0.1:18080 (where tests/app.config points them) serves web/stubs/ as the site does,
    /// each path by the class its .ashx names. Where a job calls out only after reading a configured row (none on file:
    /// SQL Server's stand-in starts with only the sign-in rows), the test runs the job to where it stops, then makes the call the job makes.
    /// </summary>
    public class OutsideServicesTests
    {
        static readonly object Lock = new object();
        static HttpListener listener;

        public OutsideServicesTests()
        {
            lock (Lock)
            {
                if (listener != null)
                    return;
                listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:18080/");
                listener.Start();
                new Thread(Listen) { IsBackground = true }.Start();
            }
        }

        static void Listen()
        {
            string web = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(web, "web", "Service.ashx")))
                web = Path.GetDirectoryName(web.TrimEnd('/', '\\'));
            while (true)
            {
                HttpListenerContext c = listener.GetContext();
                HttpListenerRequest req = c.Request;
                string page = Path.Combine(web, "web", req.Url.AbsolutePath.TrimStart('/'));
                Match cls = Regex.Match(File.Exists(page) ? File.ReadAllText(page) : "", "Class=\"([^\"]+)\"");
                Type t = cls.Success ? typeof(StandIn).Assembly.GetType(cls.Groups[1].Value) : null;
                int status = 404;
                string text = "no stand-in at " + req.Url.AbsolutePath;
                if (t != null)
                {
                    StandIn s = (StandIn)Activator.CreateInstance(t);
                    string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
                    text = s.Serve(new Received(req.HttpMethod, req.Url.AbsolutePath, req.QueryString, req.Headers, body), out status);
                    c.Response.ContentType = s.ContentType;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                c.Response.StatusCode = status;
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                c.Response.Close();
            }
        }

        static string Setting(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }

        static string Md5Hex(string s)
        {
            using (MD5 md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(s)).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// Each of BankAgentSet's nine order operations sends its order and community in Attribute, with the MAC of it,
        /// to the payment interface; its stand-in checks the MAC and refuses, and the job answers that.
        /// </summary>
        [Theory]
        [InlineData("CancelOrder", "", "UnionPay", "CancelOrder", "UNIONPAY_MAC_KEY", "")]
        [InlineData("RefreshOrder", "", "UnionPay", "RefreshOrder", "UNIONPAY_MAC_KEY", "")]
        [InlineData("UnderAccount", "", "UnionPay", "ReceProperyOrder", "UNIONPAY_MAC_KEY", "")]
        [InlineData("AliCancelOrder", "", "Alipay", "CancelOrder", "ALIPAY_MAC_KEY", "")]
        [InlineData("AliRefreshOrder", "&trade_status=TRADE_SUCCESS&trade_msg=ok", "Alipay", "UpdateProperyOrder", "ALIPAY_MAC_KEY", "<respCode>TRADE_SUCCESS</respCode><respMsg>ok</respMsg>")]
        [InlineData("AliUnderAccount", "&operationType=receipts", "Alipay", "ReceProperyOrder", "ALIPAY_MAC_KEY", "")]
        [InlineData("AliUnderAccount", "&operationType=prestore", "AlipayPrec", "ReceProperyOrder", "ALIPAY_PREC_MAC_KEY", "")]
        [InlineData("WeiXinCancelOrder", "", "WeiXinPay", "CancelOrder", "WEIXINPAY_MAC_KEY", "")]
        [InlineData("WeiXinRefreshOrder", "&respCode=SUCCESS&respMsg=ok", "WeiXinPay", "UpdateProperyOrder", "WEIXINPAY_MAC_KEY", "<respCode>SUCCESS</respCode><respMsg>ok</respMsg>")]
        [InlineData("WeiXinUnderAccount", "", "WeiXinPay", "ReceProperyOrder", "WEIXINPAY_MAC_KEY", "")]
        public void BankAgentSetOrderReachesPaymentInterface(string command, string fields, string cls, string remote, string key, string extra)
        {
            string[] sql;
            string answer = Site.Call("Class=BankAgentSet&Command=" + command + "&Id=20240501001&Comid=3" + fields, out sql);

            Assert.Equal("false|refused (payment interface stand-in)", answer);
            Received r = PayInterface.Last;
            Assert.Equal("GET", r.Method);
            Assert.Equal("/stubs/TWInterface/Service/Service.ashx", r.Path);
            Assert.Equal(cls, r.Query["Class"]);
            Assert.Equal(remote, r.Query["Command"]);
            string att = "<attributes><CommunityId>3</CommunityId><OrderId>20240501001</OrderId>" + extra + "</attributes>";
            Assert.Equal(att, r.Query["Attribute"]);
            Assert.Equal(Md5Hex(att + DateTime.Now.ToString("yyyyMMdd") + key), r.Query["Mac"]);
            Assert.Empty(sql);
        }

        /// <summary>The payment stand-in answers otherwise only when a test sets it; the job answers what it says.</summary>
        [Fact]
        public void PaymentInterfaceAnswersWhatATestSets()
        {
            PayInterface.Reply = "true";
            try
            {
                Assert.Equal("true", Site.Call("Class=BankAgentSet&Command=WeiXinUnderAccount&Id=7&Comid=3"));
            }
            finally
            {
                PayInterface.Reply = null;
            }
            Assert.Equal("false|refused (payment interface stand-in)", Site.Call("Class=BankAgentSet&Command=WeiXinUnderAccount&Id=7&Comid=3"));
        }

        /// <summary>
        /// ArrearageNotice's generation hands the customers it finds to workNewArrearage, which calls the report service
        /// (ReceiveService, SOAP) once for each. The job finds none here; its worker, given one, sends this call.
        /// </summary>
        [Fact]
        public void ArrearageNoticeCallsReportService()
        {
            string[] sql;
            Received before = ReportService.Last;
            Assert.Equal("true|生成成功", Site.Call("Class=ArrearageNotice&Command=ArrearagetOne&RoomID=9&CustID=7&FeesStateDate=2024-05-01&PrintContent=P&CorpCostIDs=1,2&InscribeName=Mgmt&DrIsProperty=1", out sql));
            Assert.Same(before, ReportService.Last);

            DataTable rooms = new DataTable();
            rooms.Columns.Add("CustID");
            rooms.Columns.Add("RoomID");
            rooms.Rows.Add("7", "9");
            DataSet set = new DataSet();
            set.Tables.Add(rooms);
            string conn = ConfigurationManager.ConnectionStrings["LoginSQLConnStr"].ConnectionString;
            workNewArrearage work = new workNewArrearage
            {
                myDataSet = set, SQLConnStr_Base = conn, SQLConnStr_Main = conn, iCommID = 3, iCorpID = 1, iCreat = 1,
                dFeesStateDate = "2024-05-01", PrintContent = "P", strCostIDs = "1,2", InscribeName = "Mgmt", iIsProperty = 1,
                CorpName = "Corp", CommName = "Comm", UserCode = "admin", strImage = "logo.png",
                LoginReportWebServiceUrl = Setting("LoginReportWebServiceUrl")
            };
            work.dowork();

            Assert.Equal(2, work.State);
            Received r = ReportService.Last;
            Assert.Equal("POST", r.Method);
            Assert.Equal("/stubs/ReportService.ashx", r.Path);
            Assert.Equal("\"http://tempuri.org/ALLSetArrearageRepName\"", r.Headers["SOAPAction"]);
            XElement op = ReportService.Operation(r);
            Assert.Equal(XName.Get("ALLSetArrearageRepName", "http://tempuri.org/"), op.Name);
            Assert.Equal(new[] { "1", conn, "7", "9", "3", "1", "2024-05-01", "P", "1", "1,2", "Corp", "Comm", "admin", "logo.png", "Mgmt" },
                op.Elements().Select(e => e.Value).ToArray());
        }

        /// <summary>
        /// BankSurrTLAudit's audit of an online-debit order posts the batch to the bank gateway once the community's
        /// agent settings are read; with none, the job records why and answers false. The gateway's stand-in refuses.
        /// </summary>
        [Fact]
        public void BankSurrAuditPostsToBankGateway()
        {
            string[] sql;
            Received before = BankTL.Last;
            Assert.Equal("false", Site.Call("Class=BankSurrTLAudit&Command=SaveAuditDetail&CommID=3&SurrID=11&TrxID=0&OrderNo=5&BankName=银结通在线支付", out sql));
            Assert.Contains(sql, l => l.Contains("Tb_HSPR_BankYJTAgentSet") && l.Contains("'3'"));
            Assert.Contains(sql, l => l.Contains("CommitContextYJT") && l.Contains("未配置银行信息"));
            Assert.Same(before, BankTL.Last);

            string post = "{\"clearing\":\"cfbs\",\"callback\":\"" + Setting("callbackurl") + "\"}";
            string md5 = BusinessRule.CallTL.MessageDigestUtil.Base64AndMD5(Encoding.UTF8.GetBytes(post));
            Dictionary<string, string> headers = new Dictionary<string, string>
            {
                { "Content-Type", "application/json; charset=utf-8" }, { "Accept", "application/json; charset=utf-8" },
                { "Content-MD5", md5 }, { "X-Proxy-BRATAREN-CorpId", "1853" }
            };
            using (HttpWebResponse response = BusinessRule.CallTL.HttpUtilYJT.HttpPost(Setting("yjthost"), "/transaction", Setting("yjtAppStage"),
                Setting("yjtappKey"), Setting("yjtappSecret"), 30000, headers, new Dictionary<string, string>(),
                new Dictionary<string, string> { { "", post } }, new List<string> { "X-Proxy-BRATAREN-CorpId" }))
                Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);

            Received r = BankTL.Last;
            Assert.Equal("POST", r.Method);
            Assert.Equal("/transaction", r.Query["path"]);
            Assert.Equal(post, r.Body);
            Assert.Equal(md5, r.Headers["Content-MD5"]);
            Assert.Equal("stand-in-key", r.Headers["X-Ca-Key"]);
            Assert.Equal("TEST", r.Headers["X-Ca-Stage"]);
            Assert.False(string.IsNullOrEmpty(r.Headers["X-Ca-Signature"]));
        }

        /// <summary>
        /// ComprehensiveAuditing: DownAgreement answers the object storage's address of the agreement's file. SealAgreement,
        /// once the community's seal code is read (none here), fetches the file into BRATARENFilesPath, posts it to the
        /// seal service, and stores the stamped copy: the same calls, made here, reach the stand-ins so.
        /// </summary>
        [Fact]
        public void AgreementsGoToObjectStorageAndSealService()
        {
            string expected = new Uri(Path.GetFullPath(Path.Combine(Setting("OssLocalFolder"), OssManager.BucketName, "a1.pdf"))).AbsoluteUri;
            Assert.Equal("{ \"result\":true,\"msg\":\"\",\"data\":\"" + expected + "\" }",
                Site.Call("Class=ComprehensiveAuditing&Command=DownAgreement&Url=agreements/a1.pdf"));
            Received before = Seal.Last;
            Assert.Contains("未绑定钥匙托管承诺书模版的印章编码", Site.Call("Class=ComprehensiveAuditing&Command=SealAgreement&TemplateName=钥匙托管承诺书&Url=x.pdf&ID=1"));
            Assert.Same(before, Seal.Last);

            byte[] pdf = Encoding.ASCII.GetBytes("%PDF-1.4 agreement");
            string name = CommonHelp.OssFileUpload(pdf, "");
            string local = CommonHelp.DownLoad(CommonHelp.OssGetUrl(name));
            Assert.StartsWith(Setting("BRATARENFilesPath"), local);
            Assert.Equal(pdf, File.ReadAllBytes(local));
            NameValueCollection form = new NameValueCollection
            {
                { "esealId", "SEAL-1" }, { "pdfBase64", Convert.ToBase64String(pdf) }, { "xIncrement", Setting("BRATARENSealxIncrement") },
                { "yIncrement", Setting("BRATARENSealyIncrement") }, { "text", Setting("BRATARENSealText") }
            };
            string answer = Encoding.UTF8.GetString(CommonHelp.SendUploadValues(Setting("BRATARENSealHttp"), form));

            Assert.Equal("{\"code\":200,\"msg\":\"" + Convert.ToBase64String(pdf) + "\"}", answer);
            Received r = Seal.Last;
            Assert.Equal("POST", r.Method);
            Assert.Equal("/stubs/Seal.ashx", r.Path);
            Assert.Equal(new[] { "SEAL-1", Convert.ToBase64String(pdf), "0", "0", "stand-in" },
                new[] { "esealId", "pdfBase64", "xIncrement", "yIncrement", "text" }.Select(k => r.Form[k]).ToArray());
        }

        /// <summary>
        /// EInvoiceManage's count-left query posts the community's taxpayer numbers to EInvoice_Query once its invoicing
        /// settings are read (none here: the job says so); the e-invoice stand-in refuses.
        /// </summary>
        [Fact]
        public void EInvoiceQueryReachesEInvoiceService()
        {
            string[] sql;
            Received before = EInvoice.Last;
            Assert.Equal("{\"Result\":\"false\",\"Message\":\"项目未配置开票信息\"}", Site.Call("Class=EInvoiceManage&Command=LeftNumQuery", out sql));
            Assert.Contains(sql, l => l.Contains("Tb_HSPR_BillsInfo"));
            Assert.Same(before, EInvoice.Last);

            string answer = Common.HttpUtil.HttpPost(Setting("EInvoice_Query"), "{\"taxpayx\":[\"91350200MA0001\"]}");

            Assert.Contains("\"code\":\"-1\"", answer);
            Received r = EInvoice.Last;
            Assert.Equal("POST", r.Method);
            Assert.Equal("query", r.Query["op"]);
            Assert.StartsWith("application/json", r.Headers["Content-Type"]);
            Assert.Equal("{\"taxpayx\":[\"91350200MA0001\"]}", r.Body);
        }

        /// <summary>
        /// CommInfo's saving of a notice with IsPush=1 pushes it to the community's app users once the corporation's push
        /// keys are read (none here); the push it sends then reaches the push stand-in so.
        /// </summary>
        [Fact]
        public void NoticePushReachesPushService()
        {
            string[] sql;
            Received before = Push.Last;
            Assert.Equal("true", Site.Call("Class=CommInfo&Command=Save&OpType=insert&IsPush=1&Heading=Water&InfoType=qqts", out sql));
            Assert.Contains(sql, l => l.Contains("Tb_System_CorpAppPushSet"));
            Assert.Same(before, Push.Last);

            TWTools.Push.PushModel push = new TWTools.Push.PushModel("app-key", "master-secret", TWTools.Push.PushChannel.ALL, 3);
            push.Message = "【Comm】Water";
            push.Extras.Add("InfoID", "5");
            push.Audience.Category = TWTools.Push.PushAudienceCategory.Tag;
            push.Audience.Objects.Add("3");
            string answer = TWTools.Push.Push.SendAsync(push);

            Assert.StartsWith("{\"sendno\":\"0\"", answer);
            Received r = Push.Last;
            Assert.Equal("/stubs/Push.ashx", r.Path);
            Assert.Equal("Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("app-key:master-secret")), r.Headers["Authorization"]);
            Assert.Contains("\"audience\":{\"tag\":[\"3\"]}", r.Body);
            Assert.Contains("\"InfoID\":\"5\"", r.Body);
        }

        /// <summary>
        /// CustomerSYLABEX's SendCardInfo posts the card's fields, 3DES-encrypted with FHHKEY/FHHIV, to the ID-card info
        /// service; its stand-in decrypts them, refuses, and the job answers the refusal's decrypted Package (or, when a
        /// test sets the reply, that one's).
        /// </summary>
        [Fact]
        public void CardInfoReachesIdCardService()
        {
            string[] sql;
            string query = "Class=CustomerSYLABEX&Command=SendCardInfo&CardNo=110101199001010011&Name=张三&Sex=男&Nation=汉"
                + "&Address=Room 1&Police=PSB&BirthDay=19900101&EffectedDate=20200101&ExpiredDate=20400101&Photo=ab%2Fc%2Bd%3D";
            long now = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            Assert.Equal("{\"Result\":\"-1\",\"RetMsg\":\"refused (ID-card info service stand-in)\"}", Site.Call(query, out sql));

            Assert.Empty(sql);
            Received r = IdCard.Last;
            Assert.Equal("POST", r.Method);
            Assert.Equal("/stubs/IdCard.ashx", r.Path);
            Assert.Equal("TPI_SaveIdCardInfo", r.Query["op"]);
            Assert.StartsWith("application/json", r.Headers["Content-Type"]);
            Assert.Equal(new[] { "TEST-COMPANY", "TEST-CHANNEL" }, new[] { IdCard.Field(r, "CompanyID"), IdCard.Field(r, "ChannelID") });
            Assert.Equal("{\"CardNo\":\"110101199001010011\",\"Name\":\"张三\",\"Sex\":\"男\",\"Nation\":\"汉\",\"Address\":\"Room 1\",\"Police\":\"PSB\","
                + "\"Born\":\"19900101\",\"Effect\":\"20200101-20400101\",\"Photo\":\"ab_slash_c_plus_d_equal_\"}", IdCard.Package(r));
            Assert.InRange(long.Parse(IdCard.Decrypt(IdCard.Field(r, "TimeStamp"))), now - 60, now + 60);

            IdCard.Reply = "{\"Result\":\"0\",\"Package\":\"" + IdCard.Encrypt("{\"Result\":\"0\"}") + "\"}";
            try
            {
                Assert.Equal("{\"Result\":\"0\"}", Site.Call(query));
            }
            finally
            {
                IdCard.Reply = null;
            }
        }
    }
}
