using Xunit;

namespace Libraries.Tests
{
    public class RenovationTests
    {
        [Fact]
        public void GetListRenovationPagesTheRenovationsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Renovation&Command=GetListRenovation&CustName=Zhou&RenovationState=施工&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_Tb_Reno_Renovation"));
            Assert.Contains("[CustName] LIKE ''%Zhou%''", line);
            Assert.Contains("[RenovationState] = ''施工''", line);
            Assert.Contains("ISNULL(CommID,0)=3", line);
        }
    }
}
