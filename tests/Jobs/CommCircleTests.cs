/*
 * Checks that the circle list pages its view with the project from the request and the circle name
 * as a substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommCircleTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CommCircle&Command=List&CommID=3&CircleName=Chess&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_Tb_HSPR_CommunityCircle_Filter WHERE"));
            Assert.Contains("AND CommID=3", line);
            Assert.Contains("AND CircleName like ''%Chess%''", line);
        }
    }
}
