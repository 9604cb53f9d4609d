/*
 * Checks that the service-info list pages the shared community-info view with the project, an
 * exact info type and a heading substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommPropertyTests
    {
        [Fact]
        public void ListPagesTheServiceInfoWithTheRequestFilters()
        {
            string[] sql;
            // IsAudit is -1 and the dates are empty; only the project, type and heading conditions
            // are asserted.
            string answer = Site.Call("Class=CommProperty&Command=List&CommID=3&InfoType=fwzn&Heading=Guide&InfoSource=&IssueDate=&ShowEndDate=&IsAudit=-1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_Tb_HSPR_CommunityInfo_filter WHERE"));
            Assert.Contains("AND CommID=3", line);
            Assert.Contains("AND InfoType=''fwzn''", line);
            Assert.Contains("AND Heading like ''%Guide%''", line);
        }
    }
}
