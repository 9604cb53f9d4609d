using Xunit;

namespace Libraries.Tests
{
    public class HouseKeeperTests
    {
        [Fact]
        public void HouseKeeperListPagesTheKeepersEvaluationsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=HouseKeeper&Command=HouseKeeperList&KeeperName=Li&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_Tb_HSPR_KeeperEvaluation tk"));
            Assert.Contains("RPC Proc_System_TurnPage", line);
            Assert.Contains("KeeperName like ''%Li%''", line);
            Assert.Contains("AND CommId =3 GROUP BY KeeperCode", line);
        }
    }
}
