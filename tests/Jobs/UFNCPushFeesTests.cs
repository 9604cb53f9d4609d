/*
 * Drives the UFNCPushFees commands through Site.Call and checks both the answer and the SQL text
 * each call logged. The head list's paged query must carry the sign-in's community and
 * organisation along with the request's filters. The submit reads its head back by PushID and
 * builds its answer from that row.
 */
using Xunit;

namespace Libraries.Tests
{
    public class UFNCPushFeesTests
    {
        [Fact]
        public void LoadPushHeadPagesTheSubmittedVouchersWithTheRequestFilters()
        {
            string[] sql;
            // The organisation code 0102 comes from the LoginOrganCorp value added to the sign-in,
            // not from the request.
            string answer = Site.Call("Class=UFNCPushFees&Command=LoadPushHead&PushSetType=2&ResultCode=E01&page=1&rows=10", out sql, Site.SignIn + ";LoginOrganCorp=0102");
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_UFVoucher_PushHead_Filter WHERE"));
            Assert.Contains("isnull(CommID,0) = 3 and isnull(OrganCode,'''') = ''0102''", page);
            Assert.Contains("and PushSetType = 2  and ResultCode = ''E01''", page);
        }

        // the submit reads its voucher head back by PushID
        [Fact]
        public void PushSubReadsTheHeadBackByPushID()
        {
            string[] sql;
            Assert.Equal("false|提交失败", Site.Call("Class=UFNCPushFees&Command=PushSub&PushID=7&BillDate=2024-01-02", out sql));
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_UFVoucher_PushHead_Filter @WhereSql=N' and PushID = 7 and IsRefer = 1 '"));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        // the submit answers from the head it reads back: sent, with the push's result and message
        [Fact]
        public void PushSubAnswersTheHeadsPushResult()
        {
            // Seeds a head with IsRefer 1 and IsSend 1 but ResultCode '0', which the expected
            // answer reports as submitted with a failed push carrying ResultMessage E9201.
            Site.Sql(() => Site.Db().ExecuteSql(
                "INSERT INTO view_UFVoucher_PushHead_Filter (PushID, CommID, IsRefer, IsSend, ResultCode, ResultMessage) VALUES (9201, 9201, 1, 1, '0', 'E9201')"));
            string[] sql;
            Assert.Equal("true|提交成功，推送失败:E9201", Site.Call("Class=UFNCPushFees&Command=PushSub&PushID=9201&BillDate=2024-01-02", out sql));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }
    }
}
