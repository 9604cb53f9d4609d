/*
 * Checks that NewKnowledgeBrowse's SearchList limits view_Sys_Knowledge_Filter to new entries and
 * turns the type code and title fields into contains-matches.
 */
using Xunit;

namespace Libraries.Tests
{
    public class NewKnowledgeBrowseTests
    {
        [Fact]
        public void SearchListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=NewKnowledgeBrowse&Command=SearchList&hidKnowTypeCode=0102&txtTitle=pump&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Sys_Knowledge_Filter"));
            Assert.Contains("IsNew = 1", line);
            // The type code 0102 is matched anywhere in KnowTypeCode, not only as a prefix.
            Assert.Contains("KnowTypeCode like ''%0102%''", line);
            Assert.Contains("KnowName like ''%pump%''", line);
        }
    }
}
