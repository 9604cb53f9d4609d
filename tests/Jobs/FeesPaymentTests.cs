using Xunit;

namespace Libraries.Tests
{
    public class FeesPaymentTests
    {
        [Fact]
        public void FeesPaymentSearchPagesTheSubmittedPaymentsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesPayment&Command=FeesPaymentSearch&EditBeginDate=2020-01-01&EditEndDate=2020-01-31&IsAccount=1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_FeesPayment_Filter"));
            Assert.Contains("isnull(IsRefer,0) = 1", line);
            Assert.Contains("isnull(IsAccount,0) = 1", line);
            Assert.Contains("PayDate BETWEEN ''2020-01-01'' AND ''2020-01-31''", line);
        }
    }
}
