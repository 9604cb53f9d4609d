/*
 * Checks that the cost-item list pages its view, with the project and a cost-name substring in the
 * WHERE clause.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommCostItemTests
    {
        [Fact]
        public void ListPagesTheCommunitysCostItems()
        {
            string[] sql;
            string answer = Site.Call("Class=CommCostItem&Command=List&CommID=3&CostName=Water&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_CostItem_Filter WHERE"));
            // Here CommID is compared as a quoted string, '3', not as a number.
            Assert.Contains("and CommID = ''3''", line);
            Assert.Contains("And CostName like ''%Water%''", line);
        }
    }
}
