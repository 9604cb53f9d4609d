using Xunit;

namespace Libraries.Tests
{
    public class OnLineMessageTests
    {
        [Fact]
        public void SearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=OnLineMessage&Command=search&StartSendTime=&EndSendTime=&SendManName=li&UserName=&MsgState=&MsgTitle=meet&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Sys_Message_Filter"));
            Assert.Contains("[SendManName] LIKE ''%li%''", line);
            Assert.Contains("[MsgTitle] LIKE ''%meet%''", line);
        }
    }
}
