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
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_HSPR_IncidentCrew WHERE"));
            // Deleted crew rows are excluded before the community filter. The match covers the
            // exact text, including spacing and keyword case.
            Assert.Contains("and IsDelete = 0 And CommID = 3", line);
            Assert.Contains("and CrewName like ''%Sun%''", line);
        }
    }
}
