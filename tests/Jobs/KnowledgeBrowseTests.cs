using Xunit;

namespace Libraries.Tests
{
    public class KnowledgeBrowseTests
    {
        [Fact]
        public void SearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=KnowledgeBrowse&Command=search&KnowName=kn&KnowTypeCode=0101&TypeCode=4&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Sys_Knowledge_Filter"));
            Assert.Contains("KnowName like ''%kn%''", line);
            Assert.Contains("KnowTypeCode like ''0101%''", line);
            Assert.Contains("Isnull(TypeCode,0)= 4", line);
        }
    }
}
