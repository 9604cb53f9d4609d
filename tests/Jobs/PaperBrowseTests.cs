/*
 * Checks that PaperBrowse's search pages view_Common_Paper_Filter with TypeCode as an exact match
 * and Title as a contains-match, both quoted inside the statement text and so shown with doubled
 * quotes.
 */
using Xunit;

namespace Libraries.Tests
{
    public class PaperBrowseTests
    {
        [Fact]
        public void SearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=PaperBrowse&Command=search&TypeCode=N1&Title=fire&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Common_Paper_Filter"));
            Assert.Contains("TypeCode = ''N1''", line);
            Assert.Contains("Title like ''%fire%''", line);
        }
    }
}
