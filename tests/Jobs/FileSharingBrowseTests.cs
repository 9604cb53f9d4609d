/*
 * Checks that search pages view_Common_FileSharing_Filter with the requested title as a
 * contains-match. The doubled quotes show that the condition is embedded in a quoted query string.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FileSharingBrowseTests
    {
        [Fact]
        public void SearchPagesTheSharedFilesByTitle()
        {
            string[] sql;
            string answer = Site.Call("Class=FileSharingBrowse&Command=search&Title=Manual&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_Common_FileSharing_Filter WHERE"));
            Assert.Contains("And Title like ''%Manual%''", line);
        }
    }
}
