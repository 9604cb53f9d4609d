/*
 * Checks that search pages view_Common_Flow_Filter with TypeCode as an exact match and Title as a
 * contains-match. Both values appear with doubled quotes because the query is itself a quoted
 * string.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FlowBrowseTests
    {
        [Fact]
        public void SearchPagesTheFlowDocumentsByTypeAndTitle()
        {
            string[] sql;
            string answer = Site.Call("Class=FlowBrowse&Command=search&TypeCode=T1&Title=Leave&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_Common_Flow_Filter WHERE"));
            Assert.Contains("And TypeCode = ''T1''", line);
            Assert.Contains("And Title like ''%Leave%''", line);
        }
    }
}
