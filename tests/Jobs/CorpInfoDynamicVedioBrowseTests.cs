using Xunit;

namespace Libraries.Tests
{
    public class CorpInfoDynamicVedioBrowseTests
    {
        [Fact]
        public void SearchPagesTheCorpsVideosByHeading()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpInfoDynamicVedioBrowse&Command=search&CorpID=1&Heading=Clip&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_Corp_InfoDynamicVedio WHERE"));
            Assert.Contains("AND CorpID = 1", line);
            Assert.Contains("AND Heading like ''%Clip%''", line);
        }
    }
}
