/*
 * Checks that SelectPersonList pages the community-service view with an exact InfoTypeName and a
 * contains-match on Title.
 */
using Xunit;

namespace Libraries.Tests
{
    public class InternalInformationTests
    {
        [Fact]
        public void SelectPersonListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=InternalInformation&Command=SelectPersonList&InfoTypeName=T1&Title=hello&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Common_CommunityService_Filter"));
            Assert.Contains("InfoTypeName = ''T1''", line);
            Assert.Contains("Title LIKE ''%hello%''", line);
        }
    }
}
