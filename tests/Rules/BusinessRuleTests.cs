/*
 * Checks the business rule classes by the procedure calls they log. Each method runs Proc_ plus an
 * area prefix and its own name, and its scalar arguments become named parameters. Ref and out
 * arguments become OUTPUT parameters whose answers flow back to the caller. Row-object methods
 * send the row's properties except SQLEx, while a Filter method sends only the SQLEx text. The
 * last two tests cover the HTTP gateway client: a local listener captures one signed POST, and the
 * test rebuilds the HMAC-SHA256 signature from the captured headers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using BusinessRule;
using BusinessRule.CallTL;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// The conventions of the business rule classes (ProcRule: a method runs the procedure of its name), as the SQL
    /// Server stand-in's log shows them, and the bank gateway's request signing.
    /// </summary>
    public class BusinessRuleTests
    {
        static string Conn { get { return new BasePage().LoginSQLConnStr; } }   // read inside Site.Sql, where the tests' configuration is in place

        [Fact]
        public void MethodRunsProcPlusItsNameWithItsScalarArgumentsAsParameters()
        {
            // Both null and default(DateTime) are sent as NULL, while the int flag is sent as its
            // value.
            string[] sql = Site.Sql(() => new TWBusinRule(Conn).HSPR_LeaseContractNew_Audit(12, 1, null, default(DateTime)));
            Assert.Equal("RPC Proc_HSPR_LeaseContractNew_Audit @ContID=12, @IsAudit=1, @UserCode=NULL, @AuditDate=NULL", Assert.Single(sql));
        }

        [Fact]
        public void EachRuleClassPrefixesItsArea()
        {
            // The prefix belongs to the class, not the method. TWIncident adds Incident_ but does
            // not add it again to a name that already starts with it, TWOAWorkFlow adds nothing,
            // and CsPlan is built without a connection string.
            string[] sql = Site.Sql(() =>
            {
                new TWIncident(Conn).ContractDelete("C1");
                new TWIncident(Conn).Incident_Delete("C1");
                new TWCostBudget(Conn).CostChangeTypeDelete("X");
                new CsPlan().AuditPlanAdjustment("A1");
                new TWOAWorkFlow(Conn).OAPublicWork_AskForLeave_Delete(4);
                new DBComTables.Management.TWManagement(Conn).SupplierDelete("S1");
            });
            Assert.Equal(new[] { "RPC Proc_Incident_ContractDelete @ContractCode=N'C1'", "RPC Proc_Incident_Delete @ContractCode=N'C1'",
                "RPC Proc_CostBudget_CostChangeTypeDelete @Code=N'X'", "RPC Proc_Plan_AuditPlanAdjustment @AdjustmentID=N'A1'",
                "RPC Proc_OAPublicWork_AskForLeave_Delete @InfoId=4", "RPC Proc_Management_SupplierDelete @SupplierCode=N'S1'" }, sql);
        }

        [Fact]
        public void FilterTakesTheRowsSetPropertiesThroughAJob()
        {
            string[] sql;
            // The list T1,T'2 is embedded in a quoted SQL literal inside the @SQLEx text, so its
            // quote is doubled twice: once for the literal and once for the parameter's own
            // quoting. An empty result answers [].
            Assert.Equal("[]", Site.Call("Class=Reception&Command=PayTaskList&SelTaskCode=T1,T'2", out sql));
            Assert.Equal("RPC Proc_Incident_TaskFilter @SQLEx=N' AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_Task WHERE CHARINDEX(TaskCode,''T1,T''''2'')>0) '", Assert.Single(sql));
        }

        [Fact]
        public void OtherProceduresTakeEveryColumnButSQLExAndASharedNameOnce()
        {
            int commID = 5;
            // SQLEx is set here only to show that it is left out. The commID out argument starts
            // at 5, but the procedure's parameters come from the row, so CommID is sent once, from
            // the row's 9, as OUTPUT.
            var row = new DBComTables.Sys.TbHSPRCommunity { CommID = 9, CommName = "A", SQLEx = " AND 1=1" };
            string[] sql = Site.Sql(() => new TWBusinRule(Conn).HSPR_Community_Base_Insert(ref row, out commID));
            // Parameters are listed in name order, with unset strings sent as NULL and unset
            // numbers as 0.
            Assert.Equal("RPC Proc_HSPR_Community_Base_Insert @Borough=NULL, @City=NULL, @CommID=9 OUTPUT, @CommName=N'A', @CommSpell=NULL, @CommSynchCode=NULL, @CorpID=0, @CRMCode=NULL, @IsDelete=0, @Num=0, @OrganCode=NULL, @Province=NULL", Assert.Single(sql));
        }

        [Fact]
        public void RefArgumentGoesOutAndComesBackFromTheProcedure()
        {
            string err = "left from before";
            int answer = 0;
            // The ref string's current value is sent as the OUTPUT parameter's input, so whatever
            // text the caller left in it reaches the procedure.
            string call = Assert.Single(Site.Sql(() => answer = new TWBusinRule(Conn).HSPR_Fees_CheckIsDel(5, ref err)));
            Assert.Equal("RPC Proc_HSPR_Fees_CheckIsDel @FeesID=5, @ErrMsg=N'left from before' OUTPUT", call);
            Assert.Equal("", err);     // the stand-in hands back NULL
            Assert.Equal(1, answer);
        }

        [Fact]
        public void AnswersGiveResultsOfEachShape()
        {
            var row = new DBComTables.Charges.TbHSPRAuditingFees { CommID = 3 };
            long key = 0;
            int pageCount = 9, counts = 9;
            DataTable page = null;
            string[] sql = Site.Sql(() =>
            {
                var rule = new TWBusinRule(Conn);
                // The two checks read the same empty answers in opposite ways: CheckSNum gives
                // false and CheckDel gives true.
                Assert.Equal("", rule.GetConnStr("3"));
                key = rule.HSPR_AuditingFees_Base_Insert(ref row);
                Assert.False(rule.HSPR_Building_CheckSNum(3, 1, "B1"));
                Assert.True(rule.HSPR_Building_CheckDel(1));
                // The paged call sends its out arguments first, as OUTPUT parameters with value 0,
                // and hands back an empty table with both counts 0.
                page = rule.HSPR_ArrearsReason_CutPage(out pageCount, out counts, " AND CommID=3", 1, 10);
            });
            Assert.True(key > 0);
            Assert.Equal(key, row.AuditID);     // the new row's key, answered first, is written back to the row object
            Assert.Equal(new[] { 0, 0, 0 }, new[] { page.Rows.Count, pageCount, counts });
            Assert.Equal("RPC Proc_HSPR_ArrearsReason_CutPage @PageCount=0 OUTPUT, @Counts=0 OUTPUT, @StrCondition=N' AND CommID=3', @PageIndex=1, @PageSize=10", sql.Last());
        }

        [Fact]
        public void GatewayRequestIsSignedWithTheAppSecretAndAnErrorStatusIsHandedBack()
        {
            // Starting and stopping a TcpListener on port 0 borrows a free port number for the
            // HttpListener, which cannot pick one itself.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            try
            {
                // The server side runs on its own task because GetContext blocks until the request
                // arrives. It reads the whole body and then answers 500.
                Task<Tuple<HttpListenerRequest, string>> served = Task.Run(() =>
                {
                    HttpListenerContext c = listener.GetContext();
                    string sent = new StreamReader(c.Request.InputStream).ReadToEnd();
                    c.Response.StatusCode = 500;
                    c.Response.Close();
                    return Tuple.Create(c.Request, sent);
                });
                string body = "{\"clearing\":\"cfbs\"}";
                // The caller computes Content-MD5 over the exact UTF-8 body. The value is part of
                // the signed text, so it must match the body that is sent.
                var headers = new Dictionary<string, string> { { "Content-Type", "application/json; charset=utf-8" }, { "Accept", "application/json" },
                    { "Content-MD5", MessageDigestUtil.Base64AndMD5(Encoding.UTF8.GetBytes(body)) }, { "X-Proxy-CorpId", "1853" } };
                // The body goes in the form dictionary under an empty key. X-Proxy-CorpId is named
                // in the last list and is sent, but it is not among the signed headers asserted
                // below. A 500 comes back as a response and is not thrown.
                using (HttpWebResponse r = HttpUtilYJT.HttpPost("127.0.0.1:" + port, "/transaction", "TEST", "key", "secret", 10000, headers,
                    new Dictionary<string, string>(), new Dictionary<string, string> { { "", body } }, new List<string> { "X-Proxy-CorpId" }))
                    Assert.Equal(HttpStatusCode.InternalServerError, r.StatusCode);

                // Waiting at most ten seconds on the server task means a lost request fails the
                // test instead of hanging it.
                Assert.True(served.Wait(10000));
                Assert.Equal(body, served.Result.Item2);
                var h = served.Result.Item1.Headers;
                Assert.Equal("X-Ca-Key,X-Ca-Nonce,X-Ca-Stage,X-Ca-Timestamp", h["X-Ca-Signature-Headers"]);
                Assert.Equal("1853", h["X-Proxy-CorpId"]);
                // The signed text is, one per line: method, Accept, Content-MD5, Content-Type, an
                // empty line, then the X-Ca headers in name order as name:value, and last the
                // path.
                string toSign = "POST\napplication/json\n" + h["Content-MD5"] + "\napplication/json; charset=utf-8\n\nX-Ca-Key:key\nX-Ca-Nonce:" + h["X-Ca-Nonce"]
                    + "\nX-Ca-Stage:TEST\nX-Ca-Timestamp:" + h["X-Ca-Timestamp"] + "\n/transaction";
                // Stage TEST and the key come from the HttpPost arguments. The nonce and timestamp
                // change on every call, so they are read from the captured request.
                using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("secret")))
                    Assert.Equal(Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(toSign))), h["X-Ca-Signature"]);
            }
            finally
            {
                listener.Close();
            }
        }

        [Fact]
        public void ContentMd5IsTheBase64OfTheMd5Digest()
        {
            // Null input still yields a digest instead of throwing.
            Assert.Equal("kAFQmDzST7DWlj99KOF/cg==", MessageDigestUtil.Base64AndMD5(Encoding.UTF8.GetBytes("abc")));
            Assert.Equal("1B2M2Y8AsgTpgAmY7PhCfg==", MessageDigestUtil.Base64AndMD5(null));
        }
    }
}
