using Xunit;

namespace Libraries.Tests
{
    public class WorkEntrustTests
    {
        [Fact]
        public void ListPagesTheUsersEntrustsByDelegate()
        {
            string[] sql;
            string answer = Site.Call("Class=WorkEntrust&Command=List&ToUserName=Lee&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM View_Tb_Sys_WorkEntrust_Filter WHERE"));
            Assert.Contains("UserCode=''admin'' AND ToUserName LIKE ''%Lee%''", page);
        }
    }
}
