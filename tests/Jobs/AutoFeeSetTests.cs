/*
 * Checks that the lower-case search command pages the auto-fee settings of the session's
 * community, CommID 3, with page 2 of 5 passed to the pager.
 */
using Xunit;

namespace Libraries.Tests
{
    public class AutoFeeSetTests
    {
        [Fact]
        public void SearchPagesTheSignedInCommunitysSettings()
        {
            string[] sql;
            string answer = Site.Call("Class=AutoFeeSet&Command=search&page=2&rows=5", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_AutoFeeSet_Filter WHERE"));
            Assert.Contains("@PageSize=5, @PageIndex=2", line);
            Assert.Contains("and CommID = 3", line);
        }
    }
}
