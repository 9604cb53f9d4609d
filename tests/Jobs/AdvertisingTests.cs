/*
 * Checks SearchAdvertisingBase: CommID 3 comes from the session because the request sends none,
 * RegionalID is matched exactly, and AdvertisingSign with LIKE.
 */
using Xunit;

namespace Libraries.Tests
{
    public class AdvertisingTests
    {
        [Fact]
        public void SearchAdvertisingBasePagesTheBoardsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Advertising&Command=SearchAdvertisingBase&RegionalID=7&AdvertisingSign=AB&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_Advertising_Filter WHERE"));
            Assert.Contains("and CommID = 3", line);
            Assert.Contains("And RegionalID = ''7''", line);
            Assert.Contains("And AdvertisingSign LIKE ''%AB%''", line);
        }
    }
}
