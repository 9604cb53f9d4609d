/*
 * Checks that RateStatist limits view_HSPR_FeesClearRate_Filter to the signed-in community 3 and
 * the user admin. It also checks that the comma list CostIDs=5,6 becomes CostID in ('5','6').
 */
using Xunit;

namespace Libraries.Tests
{
    public class FeesClearRateStatistTests
    {
        [Fact]
        public void RateStatistPagesTheUsersStoredRatesOfTheRequestedCosts()
        {
            // hiIsSQLData=0 pages what the last run stored.
            string[] sql;
            string answer = Site.Call("Class=FeesClearRateStatist&Command=RateStatist&hiIsSQLData=0&CostIDs=5,6&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_FeesClearRate_Filter"));
            Assert.Contains("CommID = 3 and UserCode = ''admin''", line);
            Assert.Contains("CostID in (''5'',''6'')", line);
        }
    }
}
