/*
 * Checks that the reason browser pages the reason view with a length-4 sort-code condition, a
 * contains-match on content and an exact Scope.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncidentReasonSetTests
    {
        [Fact]
        public void GetReasonGeneralBrowerDataPagesTheTopReasonsByContentAndScope()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentReasonSet&Command=GetReasonGeneralBrowerData&SeaInfoContent=Leak&SeaScope=Home&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_Incident_Reason_Filter WHERE"));
            // The test name ties the four-character ReasonSortCode length to top-level reasons.
            Assert.Contains("and Len(ReasonSortCode)=4", line);
            Assert.Contains("and InfoContent like ''%Leak%''", line);
            Assert.Contains("and Scope=''Home''", line);
        }
    }
}
