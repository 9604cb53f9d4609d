/*
 * Checks that the knowledge search builds contains, prefix and Isnull conditions from the request.
 * A second test adds an entry, renames it by KnowID, and confirms that the search finds it under
 * the new name with the same ID and finds nothing under the old one.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    public class KnowledgeBrowseTests
    {
        [Fact]
        public void SearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=KnowledgeBrowse&Command=search&KnowName=kn&KnowTypeCode=0101&TypeCode=4&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Sys_Knowledge_Filter"));
            Assert.Contains("KnowName like ''%kn%''", line);
            // KnowTypeCode is a prefix match, so child codes under 0101 also match.
            Assert.Contains("KnowTypeCode like ''0101%''", line);
            // Isnull treats a missing TypeCode as 0 before comparing it with the requested 4.
            Assert.Contains("Isnull(TypeCode,0)= 4", line);
        }

        [Fact]
        public void UpdateRenamesTheAddedKnowledge()
        {
            Assert.Equal("true", Site.Call("Class=KnowledgeBrowse&Command=add&KnowName=RkKnowOld&OrganCode=01&KnowDate=2024-01-02&CommID=3&xxgg=text"));
            string found = Site.Call("Class=KnowledgeBrowse&Command=search&KnowName=RkKnowOld&page=1&rows=10");
            // The KnowID is numeric in the answer JSON, so the pattern takes digits without
            // quotes.
            string id = Regex.Match(found, "\"KnowID\":(\\d+)").Groups[1].Value;
            Assert.Equal("true", Site.Call("Class=KnowledgeBrowse&Command=update&KnowID=" + id + "&KnowName=RkKnowNew&OrganCode=01&KnowDate=2024-01-02&CommID=3&xxgg=text"));
            // The trailing comma keeps an ID such as 12 from matching a longer one such as 123.
            Assert.Contains("\"KnowID\":" + id + ",", Site.Call("Class=KnowledgeBrowse&Command=search&KnowName=RkKnowNew&page=1&rows=10"));
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=KnowledgeBrowse&Command=search&KnowName=RkKnowOld&page=1&rows=10"));
        }
    }
}
