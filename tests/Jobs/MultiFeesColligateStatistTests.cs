using Xunit;

namespace Libraries.Tests
{
    public class MultiFeesColligateStatistTests
    {
        [Fact]
        public void MultiFeesColligateDetailPagesTheRequestedDetailOfTheStatistic()
        {
            // The detail list of a statistic; a run of MultiFeesColligate itself stops at its first progress
            // update (the stand-in keeps no progress row to read back).
            string[] sql;
            string answer = Site.Call("Class=MultiFeesColligateStatist&Command=MultiFeesColligateDetail&hiIsSQLData=0&hiStatID=42&hiDetailType=Fa_PaidAmount&EditBeginDate=2020-01-01&EditEndDate=2020-01-31&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_FeesCommissColligateStatistDetail_MergeFilter"));
            Assert.Contains("CommID = 3 and UserCode = ''admin''", line);
            Assert.Contains("StatID = 42", line);
            Assert.Contains("DetailType = ''Fa_PaidAmount''", line);
        }
    }
}
