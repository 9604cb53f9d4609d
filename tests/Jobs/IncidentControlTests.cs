/*
 * Checks that the IncidentControl search pages the processing view with a fixed state condition
 * (DealState=1, DrClass=1, IsClose=0) plus number and source contains-patterns.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncidentControlTests
    {
        [Fact]
        public void SearchPagesTheOpenRepairsByNumberAndSource()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentControl&Command=search&IncidentNum=BX02&InfoSource=Phone&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_IncidentProcessing_Filter WHERE"));
            Assert.Contains("And CommID = 3 AND DealState=1 AND DrClass=1 AND IsClose=0", line);
            Assert.Contains("AND IncidentNum like ''%BX02%''", line);
            // Only this fragment is pinned for InfoSource; the conjunction before it is left
            // unchecked.
            Assert.Contains("InfoSource like ''%Phone%''", line);
        }
    }
}
