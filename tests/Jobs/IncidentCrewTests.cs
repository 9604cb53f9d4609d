/*
 * Checks the incident crew handler through Site.Call. A search builds one paged filter over the
 * crew table, limited to the request's community and skipping deleted rows. A member added with a
 * crew type comes back from search with that type.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncidentCrewTests
    {
        [Fact]
        public void SearchPagesTheCommunitysCrewByName()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentCrew&Command=search&CrewName=Sun&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // The filter text sits inside a quoted procedure argument, so its quotes show doubled.
            // Community 3 comes from the request context, since the query string names none.
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_HSPR_IncidentCrew WHERE"));
            Assert.Contains("and IsDelete = 0 And CommID = 3", line);
            Assert.Contains("and CrewName like ''%Sun%''", line);
        }

        // a crew member added with a crew type is listed with that type
        [Fact]
        public void AddedCrewMemberKeepsItsCrewType()
        {
            Assert.Equal("true", Site.Call("Class=IncidentCrew&Command=add&TypeID=7&CrewSNum=1&Departments=Repair&CrewName=Zhao&CrewPhone=1&CrewMemo="));
            // TypeID shows unquoted in the JSON row, so it is kept as a number.
            Assert.Contains("\"TypeID\":7", Site.Call("Class=IncidentCrew&Command=search&CrewName=Zhao&page=1&rows=10"));
        }
    }
}
