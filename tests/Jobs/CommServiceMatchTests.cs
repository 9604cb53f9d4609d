using Xunit;

namespace Libraries.Tests
{
    public class CommServiceMatchTests
    {
        [Fact]
        public void ListPagesTheServicesWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CommServiceMatch&Command=List&CommID=3&ScType=2&ScTyCode=-1&ScName=Clean&ScLinkMan=&ScLinkPhone=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_CommunityServiceMatching_Filter WHERE"));
            Assert.Contains("AND CommID=3", line);
            Assert.Contains("AND ScType=2", line);
            Assert.Contains("AND ScName like ''%Clean%''", line);
        }
    }
}
