/*
 * Checks that the IncidentObject search pages the object view aliased E, filtering by location and
 * by a place prefix.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncidentObjectTests
    {
        [Fact]
        public void SearchPagesTheLocationsObjectsByPlace()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentObject&Command=search&RegionalID=12&RegionalPlace=Tower&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_IncidentObject_Filter AS E"));
            // The RegionalID request value becomes a quoted LocationID condition.
            Assert.Contains("And LocationID=''12''", line);
            // The pattern has only a trailing wildcard, a prefix match unlike the contains-matches
            // elsewhere.
            Assert.Contains("and RegionalPlace like ''Tower%''", line);
        }
    }
}
