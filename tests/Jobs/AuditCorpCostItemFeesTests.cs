/*
 * Checks that List on the fees audit view matches AuditType exactly and RoleName with LIKE,
 * picking the paged line out by its FROM clause.
 */
using Xunit;

namespace Libraries.Tests
{
    public class AuditCorpCostItemFeesTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=AuditCorpCostItemFees&Command=List&RoleName=Boss&AuditType=1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_AuditCorpCostItemFees_Filter WHERE"));
            Assert.Contains("And AuditType = ''1''", line);
            Assert.Contains("And RoleName like ''%Boss%''", line);
        }
    }
}
