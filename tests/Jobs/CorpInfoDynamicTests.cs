using Xunit;

namespace Libraries.Tests
{
    public class CorpInfoDynamicTests
    {
        [Fact]
        public void SearchPagesTheCorpsNewsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpInfoDynamic&Command=search&CorpID=1&TypeCode=news&Heading=Award&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_Corp_InfoDynamic_Filter WHERE"));
            Assert.Contains("AND CorpID = 1", line);
            Assert.Contains("AND TypeCode = ''news''", line);
            Assert.Contains("AND Heading like ''%Award%''", line);
        }
    }
}
