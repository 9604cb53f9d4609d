using Xunit;

namespace Libraries.Tests
{
    public class VisitTests
    {
        [Fact]
        public void GetVisitPlanListPagesThePlansWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Visit&Command=GetVisitPlanList&CommID=3&PlanName=Spring&PlanState=1,2&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM View_Tb_Visit_PlanFilter WHERE"));
            Assert.Contains("[CommID] = ''3''", page);
            Assert.Contains("[PlanName] LIKE ''%Spring%''", page);
            Assert.Contains("[PlanState] IN (''1'',''2'')", page);
        }
    }
}
