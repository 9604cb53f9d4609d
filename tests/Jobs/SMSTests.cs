/*
 * HasSendSearch filters sent messages. The single query on the sent view must hold the requested
 * CommID as a bare number, and CustName and Mobile as substring matches, so a partial number such
 * as 139 matches.
 */
using Xunit;

namespace Libraries.Tests
{
    public class SMSTests
    {
        [Fact]
        public void HasSendSearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=SMS&Command=HasSendSearch&CommID=9&Mobile=139&CustName=Wu&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Sms_HasSend_Filter"));
            Assert.Contains("CommID = 9", line);
            Assert.Contains("CustName like ''%Wu%''", line);
            Assert.Contains("Mobile like ''%139%''", line);
        }
    }
}
