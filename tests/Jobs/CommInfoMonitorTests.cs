/*
 * Checks that the message-monitor list pages its view with the message type and a user-name
 * substring taken from the request.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommInfoMonitorTests
    {
        [Fact]
        public void ListPagesTheMessagesWithTheRequestFilters()
        {
            string[] sql;
            // The other filters are sent empty and IsDelete is -1; the test asserts only on
            // MsgType and UserName.
            string answer = Site.Call("Class=CommInfoMonitor&Command=List&MsgType=2&UserName=Zhang&MsgContent=&StartDate=&EndDate=&IsDelete=-1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_HSPR_CommActivitiesMessage_Filter_New WHERE"));
            Assert.Contains("AND MsgType=''2''", line);
            Assert.Contains("AND UserName like ''%Zhang%''", line);
        }
    }
}
