using Xunit;

namespace Libraries.Tests
{
    public class SystemMsgBrowseTests
    {
        [Fact]
        public void SearchPagesTheCorpNoticesByTitle()
        {
            string[] sql;
            string answer = Site.Call("Class=SystemMsgBrowse&Command=search&Title=Notice&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_Sys_InfoDesktop_Filter WHERE"));
            Assert.Contains("and CorpID=1", page);
            Assert.Contains("InfoContent like ''%Notice%''", page);
        }
    }
}
