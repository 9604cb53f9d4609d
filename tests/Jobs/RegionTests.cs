/*
 * Checks that Region's search hands its filter to Proc_HSPR_Region_Base_Filter: the signed-in
 * community, a contains-match on RegionName, and SearchIsLock=1 passed as IsLock = 1. It also
 * checks that the answer is an empty page.
 */
using Xunit;

namespace Libraries.Tests
{
    public class RegionTests
    {
        [Fact]
        public void SearchFiltersTheCommunitysRegions()
        {
            string[] sql;
            string answer = Site.Call("Class=Region&Command=search&RegionName=North&SearchIsLock=1", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Proc_HSPR_Region_Base_Filter"));
            Assert.Contains("and CommID = 3", line);
            Assert.Contains("RegionName like ''%North%''", line);
            Assert.Contains("IsLock = 1", line);
        }
    }
}
