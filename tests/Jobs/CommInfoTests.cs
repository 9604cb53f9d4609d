/*
 * Covers the community notices: the list's filter clause, and a service guide that is saved and
 * then found for its own project.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommInfoTests
    {
        [Fact]
        public void ListPagesTheNoticesWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CommInfo&Command=List&InfoType=qqts&Heading=Notice&InfoSource=&IsAudit=1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_Tb_HSPR_CommunityInfo_filter WHERE"));
            // The project appears as an OR term, so this clause adds rows instead of narrowing
            // them.
            Assert.Contains("OR CommID=''3''", line);
            Assert.Contains("AND InfoType=''qqts''", line);
            Assert.Contains("AND Heading like ''%Notice%''", line);
            // IsAudit 1 is compared unquoted, unlike the other filters.
            Assert.Contains("And IsAudit=1", line);
        }

        [Fact]
        public void InsertedGuideIsListedForItsCommunity()
        {
            // An unusual CommID keeps this inserted guide apart from other data.
            Assert.Equal("true", Site.Call("Class=CommInfo&Command=Save&OpType=insert&CommID=92331&InfoType=fwzn&Heading=H23cGuide"));
            // IsAudit -1 together with empty dates is expected to leave the new guide visible.
            string answer = Site.Call("Class=CommInfo&Command=fwzn_list&CommID=92331&InfoType=fwzn&Heading=&IssueDate=&ShowEndDate=&IsAudit=-1&page=1&rows=10");
            Assert.Contains("\"Heading\":\"H23cGuide\"", answer);
        }
    }
}
