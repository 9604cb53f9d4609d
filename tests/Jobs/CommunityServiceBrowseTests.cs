using Xunit;

namespace Libraries.Tests
{
    public class CommunityServiceBrowseTests
    {
        [Fact]
        public void SearchPagesTheServicesWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CommunityServiceBrowse&Command=search&InfoTypeName=Laundry&Title=Wash&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_Common_CommunityService_Filter WHERE"));
            Assert.Contains("And InfoTypeName = ''Laundry''", line);
            Assert.Contains("And Title like ''%Wash%''", line);
        }
    }
}
