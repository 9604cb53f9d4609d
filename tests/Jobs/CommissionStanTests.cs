/*
 * Checks that the commission-standard list pages its view with the project list, the extraction
 * way and a name substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommissionStanTests
    {
        [Fact]
        public void ListPagesTheStandardsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CommissionStan&Command=List&CommIDs=3,4&ExtractWay=2&BeginDate=&EndDate=&StanName=Std&CostName=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_CommissionStan_Filter WHERE"));
            // The comma-separated CommIDs become an IN list: 3,4 gives CommID in (3,4).
            Assert.Contains("AND CommID in (3,4)", line);
            Assert.Contains("AND ExtractWay = 2", line);
            Assert.Contains("AND StanName LIKE ''%Std%''", line);
        }
    }
}
