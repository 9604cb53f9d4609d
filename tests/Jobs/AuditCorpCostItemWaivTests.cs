/*
 * Checks List on the waiver audit view: RoleName is matched with LIKE and WaiverCategory exactly,
 * both taken from the request.
 */
using Xunit;

namespace Libraries.Tests
{
    public class AuditCorpCostItemWaivTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=AuditCorpCostItemWaiv&Command=List&RoleName=Boss&WaiverCategory=W1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_AuditCorpCostItemWaiv_Filter WHERE"));
            Assert.Contains("And RoleName like ''%Boss%''", line);
            Assert.Contains("And WaiverCategory = ''W1''", line);
        }
    }
}
