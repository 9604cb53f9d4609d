using Xunit;

namespace Libraries.Tests
{
    public class FeesNoticesTests
    {
        [Fact]
        public void DailyCommiss1BuildsTheDailyReportForTheDatesThenPagesIt()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesNotices&Command=DailyCommiss1&hiIsSQLData=1&EditBeginDate=2020-01-01&EditEndDate=2020-01-31&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string build = Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_FeesDailyCommiss_CreItem "));
            Assert.Contains("@CommID=3, @SearchUserCode=N'admin'", build);
            Assert.Contains("@StartDate=N'2020-01-01', @EndDate=N'2020-01-31'", build);
            string page = Assert.Single(sql, l => l.Contains("view_HSPR_FeesDailyCommiss_Filter"));
            Assert.Contains("SearchUserCode = ''admin''", page);
        }
    }
}
