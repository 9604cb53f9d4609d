/*
 * Checks that the IncidentProcessing search pages the processing view limited to dispatched
 * incidents of community 3, with number and customer contains-patterns.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncidentProcessingTests
    {
        [Fact]
        public void SearchPagesTheDispatchedIncidentsByNumberAndCustomer()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentProcessing&Command=search&CustName=Qian&IncidentNum=BX03&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_IncidentProcessing_Filter WHERE"));
            // The double space before "And" is part of the exact match.
            Assert.Contains("DispType is not null  And CommID = 3", line);
            Assert.Contains("and IncidentNum like ''%BX03%''", line);
            Assert.Contains("and CustName like ''%Qian%''", line);
        }
    }
}
