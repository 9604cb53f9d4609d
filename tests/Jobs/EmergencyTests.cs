using Xunit;

namespace Libraries.Tests
{
    public class EmergencyTests
    {
        [Fact]
        public void GetEmergencyReservePlanListPagesTheLivePlansByTypeAndCommunity()
        {
            string[] sql;
            string answer = Site.Call("Class=Emergency&Command=GetEmergencyReservePlanList&EmergencyTypeName=Fire&CommID=5&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_Tb_Emergency_ReservePlanFilter WHERE"));
            Assert.Contains("[EmergencyTypeName] LIKE ''%Fire%''", line);
            Assert.Contains("[CommID] = ''5''", line);
            Assert.Contains("ISNULL(IsDelete,0)=0", line);
        }
    }
}
