/*
 * Checks that the ManageSystemBrowse search pages its view with an exact TypeCode and a
 * contains-match on Title.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ManageSystemBrowseTests
    {
        [Fact]
        public void SearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=ManageSystemBrowse&Command=search&TypeCode=T7&Title=rule&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Common_ManageSystem_Filter"));
            Assert.Contains("TypeCode = ''T7''", line);
            Assert.Contains("Title like ''%rule%''", line);
        }
    }
}
