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
    }
}
