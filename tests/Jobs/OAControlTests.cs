using Xunit;

namespace Libraries.Tests
{
    public class OAControlTests
    {
        [Fact]
        public void OfficeDocumentSearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=OAControl&Command=OfficeDocumentSearch&UserName=wang&WorkFlowTypeId=&CheckStartDate=&CheckEndDate=&FileTitle=budget&FileCode=&Writer=&SWorkDays=&EWorkDays=&CompleteName=&OrganName=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_OAPublicWork_OfficialDocument_Filter"));
            Assert.Contains("LoginName LIKE ''%wang%''", line);
            Assert.Contains("FileTitle LIKE ''%budget%''", line);
        }
    }
}
