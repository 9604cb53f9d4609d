/*
 * Checks OnLineMessage's search filters and, in the second test, that a sent message comes back
 * from MySendSearch carrying the sender's display name.
 */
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
            // Column names are bracketed, and each text field becomes a contains-match.
            Assert.Contains("[SendManName] LIKE ''%li%''", line);
            Assert.Contains("[MsgTitle] LIKE ''%meet%''", line);
        }

        // the sender's and the receiver's names come from the user table by their codes
        [Fact]
        public void MySendSearchShowsTheSenderNameOfASentMessage()
        {
            // Sending as admin lets the listing below filter on Adm for both the sender and
            // receiver names and on the title R4Meet.
            Assert.Equal("true", Site.Call("Class=OnLineMessage&Command=Send&MsgTitle=R4Meet&SendContent=Hi&SendManCode=admin"));
            string list = Site.Call("Class=OnLineMessage&Command=MySendSearch&StartSendTime=&EndSendTime=&SendManName=Adm&UserName=Adm&MsgState=&MsgTitle=R4Meet&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", list);
            // The request never sent the name Admin, only the code admin, so the name in the
            // answer had to be looked up.
            Assert.Contains("\"SendManName\":\"Admin\"", list);
        }
    }
}
