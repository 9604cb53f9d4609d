/*
 * Checks that the IncrementDuty list quotes the CommIDs value as an equality and turns CorpCostIDs
 * into a quoted in-list.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncrementDutyTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=IncrementDuty&Command=List&CommIDs=7&CorpCostIDs=55&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_HSPR_IncrementDuty_Filter"));
            Assert.Contains("CommID = ''7''", line);
            // A single id gives a one-element list: 55 becomes in(''55'').
            Assert.Contains("CorpCostID in(''55'')", line);
        }
    }
}
