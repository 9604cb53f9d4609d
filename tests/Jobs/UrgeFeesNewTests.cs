using Xunit;

namespace Libraries.Tests
{
    public class UrgeFeesNewTests
    {
        [Fact]
        public void ArrearsReasonBrowsePagesTheCommunityPlansInTheMonthRange()
        {
            string[] sql;
            string answer = Site.Call("Class=UrgeFeesNew&Command=ArrearsReasonBrowse&nYear1=2024&nMonth1=3&nYear2=2024&nMonth2=6&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string call = Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_ArrearsReason_CutPage "));
            Assert.Contains("and ISUrgeFees=1  and CommID = 3", call);
            Assert.Contains("FeesStartDate >= ''2024-03-01 00:00:00''", call);
            Assert.Contains("FeesEndDate <= ''2024-06-30 23:59:59''", call);
        }
    }
}
