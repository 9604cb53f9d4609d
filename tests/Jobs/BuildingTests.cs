using Xunit;

namespace Libraries.Tests
{
    public class BuildingTests
    {
        [Fact]
        public void SearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Building&Command=search&BuildName=Tower&RegionSNum=R1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_Building_Filter WHERE"));
            Assert.Contains("and CommID = 3 and IsDelete = 0", line);
            Assert.Contains("And BuildName like ''%Tower%''", line);
            Assert.Contains("And RegionSNum  =  ''R1''", line);
        }
    }
}
