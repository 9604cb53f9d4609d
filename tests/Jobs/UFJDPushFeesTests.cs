using System.Linq;
using Xunit;

namespace Libraries.Tests
{
    public class UFJDPushFeesTests
    {
        [Fact]
        public void LoadPushHeadPagesTheSubmittedVouchersWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=UFJDPushFees&Command=LoadPushHead&PushSetType=2&ResultCode=E01&EditBeginDate=2024-01-01&EditEndDate=2024-01-31&page=1&rows=10", out sql, Site.SignIn + ";LoginOrganCorp=0102");
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_UFJDVoucher_Head_Filter WHERE"));
            Assert.Contains("isnull(CommID,0) = 3 and isnull(OrganCode,'''') = ''0102''", page);
            Assert.Contains("and PushSetType = 2  and ResultCode = ''E01''", page);
            Assert.Contains("PushDate BETWEEN ''2024-01-01'' AND ''2024-01-31''", page);
        }

        // submits find their voucher head by VID, and a customer push first looks for pushes still running (SynchCode)
        [Fact]
        public void SubmitsFindTheirRecordsByTheirKeys()
        {
            string[] sub, cust;
            Assert.Equal("false|无数据，请先生成", Site.Call("Class=UFJDPushFees&Command=PushSub&VID=7&BillDate=2024-01-02", out sub));
            Assert.Equal("false|查无记录", Site.Call("Class=UFJDPushFees&Command=CustCre&UFCustName=Acme&CustTypeName=&UFCorpName=", out cust));
            Assert.Contains(sub, l => l.StartsWith("RPC Proc_UFJDVoucher_Head_Filter @WhereVid=N' and VID = 7 '"));
            Assert.DoesNotContain(sub.Concat(cust), l => l.StartsWith("NOT RUN"));
        }
    }
}
