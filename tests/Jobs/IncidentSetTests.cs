/*
 * Checks that the IncidentSet search pages the regional list view, adding a contains-match for a
 * filled RegionalPlace and nothing for an empty RegionalName.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncidentSetTests
    {
        [Fact]
        public void SearchPagesTheRegionsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentSet&Command=search&RegionalPlace=lobby&RegionalName=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_Tb_HSPR_IncidentRegional_List"));
            Assert.Contains("IsDelete = 0 And CommID = 3", line);
            Assert.Contains("RegionalPlace like ''%lobby%''", line);
            // The empty RegionalName value must add no condition at all.
            Assert.DoesNotContain("RegionalName like", line);
        }
    }
}
