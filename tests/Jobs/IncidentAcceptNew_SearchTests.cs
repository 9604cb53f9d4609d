using Xunit;

namespace Libraries.Tests
{
    public class IncidentAcceptNew_SearchTests
    {
        [Fact]
        public void IncidentPoolSearchPagesTheUndealtIncidentsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentAcceptNew_Search&Command=IncidentPoolSearch&IsMore=0&IncidentSource=电话&Duty=物业&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_IncidentNewJH_Search_Filter"));
            Assert.Contains("CommID = 3 and  isnull(DealState,0) = 0", line);
            Assert.Contains("IncidentSource = ''电话''", line);
            Assert.Contains("Duty = ''物业''", line);
        }
    }
}
