using Xunit;

namespace Libraries.Tests
{
    public class CorpMagazineTypeBrowseTests
    {
        [Fact]
        public void SearchPagesTheMagazineTypesByName()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpMagazineTypeBrowse&Command=search&TypeName=Weekly&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_Corp_MagazineType WHERE"));
            Assert.Contains("And TypeName like ''%Weekly%''", line);
        }
    }
}
