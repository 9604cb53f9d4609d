using Xunit;

namespace Libraries.Tests
{
    public class CommonInfoTypeManageTests
    {
        [Fact]
        public void SearchPagesTheTypesOfTheRequestedKind()
        {
            string[] sql;
            string answer = Site.Call("Class=CommonInfoTypeManage&Command=search&Type=3&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Common_CommonInfoType_Filter"));
            Assert.Contains("OrganCode = ''01''", line);
            Assert.Contains("Type = ''3''", line);
        }
    }
}
