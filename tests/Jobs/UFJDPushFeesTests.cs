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
    }
}
