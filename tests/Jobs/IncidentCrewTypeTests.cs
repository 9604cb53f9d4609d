/*
 * Exercises the IncidentCrewType handler. The search calls a filter procedure whose condition is
 * bound to the caller's community, and a delete sent from one community leaves another community's
 * row in place.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncidentCrewTypeTests
    {
        [Fact]
        public void SearchFiltersTheCommunitysCrewTypesByName()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentCrewType&Command=search&CrewType=Plumber", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_HSPR_IncidentCrewType_Filter"));
            Assert.Contains("and IsDelete = 0 And CommID = 3 and CrewType like ''%Plumber%''", line);
        }

        // a crew type of another community is not deleted
        [Fact]
        public void DeleteLeavesAnotherCommunitysCrewType()
        {
            // The second argument sets the login, so this crew type belongs to community 9402 and
            // not to the default 3.
            Assert.Equal("true", Site.Call("Class=IncidentCrewType&Command=add&CrewType=Welder", "LoginUserCode=admin;LoginCommID=9402"));
            string id = null;
            // The TypeID is read straight from the table, because the delete below needs it.
            Site.Sql(() => id = Site.Db().GetSingle("SELECT TypeID FROM Tb_HSPR_IncidentCrewType WHERE CommID=9402").ToString());
            // The delete runs under the default community 3 and answers "false" for the other
            // community's row.
            Assert.Equal("false", Site.Call("Class=IncidentCrewType&Command=delete&TypeID=" + id));
            // The search under 9402 still finds the row, which proves it was not deleted.
            Assert.Contains("Welder", Site.Call("Class=IncidentCrewType&Command=search&CrewType=Welder", "LoginUserCode=admin;LoginCommID=9402"));
        }
    }
}
