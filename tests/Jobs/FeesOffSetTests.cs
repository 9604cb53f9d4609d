using Xunit;

namespace Libraries.Tests
{
    public class FeesOffSetTests
    {
        [Fact]
        public void ListPagesTheOrgansOffsetsByCommunity()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesOffSet&Command=List&CommID=5&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_FeesOffSet_Filter WHERE"));
            Assert.Contains("isnull(OrganCode,'''') like ''01%''", line);
            Assert.Contains("[CommID] = ''5''", line);
        }

        [Fact]
        public void SaveKeepsTheOrganSoTheListShowsTheOffset()
        {
            Assert.Equal("true", Site.Call("Class=FeesOffSet&Command=Save&OpType=insert&CommID=92301&OrganCode=01"));
            Assert.Contains("\"OrganCode\":\"01\"", Site.Call("Class=FeesOffSet&Command=List&CommID=92301&page=1&rows=10"));
        }
    }
}
