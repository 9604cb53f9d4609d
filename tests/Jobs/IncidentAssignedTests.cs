/*
 * Checks that the IncidentAssigned search reads the same view as IncidentAssignedNew, scoped to
 * community 3, with IncidentNum and CustName as contains-patterns.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncidentAssignedTests
    {
        [Fact]
        public void SearchPagesTheCommunitysUnassignedIncidentsByNumberAndCustomer()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentAssigned&Command=search&CustName=Zhao&IncidentNum=BX01&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_IncidentAssigned_Filter WHERE"));
            Assert.Contains("And CommID = 3", line);
            Assert.Contains("and IncidentNum like ''%BX01%''", line);
            Assert.Contains("and CustName like ''%Zhao%''", line);
        }
    }
}
