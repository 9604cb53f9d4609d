/*
 * Checks task distribution: the waiting and negotiation lists page their views by community and
 * number through their own procedures, and saving a process with SMS on sends a message to the
 * reminded user's phone.
 */
using Xunit;

namespace Libraries.Tests
{
    public class DistributionTests
    {
        [Fact]
        public void WaitTaskPagesTheUnassignedTasksByNumber()
        {
            string[] sql;
            string answer = Site.Call("Class=Distribution&Command=WaitTask&CommID=5&CommName=&TaskNum=T01&RoomSign=&page=1&rows=10", out sql);
            // This answer has a space after the comma, unlike the other grids here, so it is
            // matched exactly as written.
            Assert.Equal("{\"total\":0, \"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_Incident_Task_CutPageEx"));
            Assert.Contains("FROM View_Incident_Task_Filter WHERE", line);
            Assert.Contains("AND CommID = ''5'' AND TaskNum LIKE ''%T01%''", line);
            // The user code admin is not in the request, so it comes from the call's context.
            Assert.Contains("UserCode=''admin''", line);
        }

        [Fact]
        public void ConsultTaskPagesTheTasksOfTheChosenCommunity()
        {
            string[] sql;
            Site.Call("Class=Distribution&Command=ConsultTask&CommID=5&CommName=&TaskNum=&RoomSign=&page=1&rows=10", out sql);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_Incident_TaskNegotiation_CutPageEx"));
            Assert.Contains("FROM View_Incident_TaskNegotiation_Filter WHERE 1=1  AND CommID = ''5''", line);
        }

        [Fact]
        public void SaveProcessSendsTheSmsToTheRecipientsPhone()
        {
            // The seeded user rs7 supplies the phone number that the SMS must carry, found through
            // RemindersNoticeUserCode.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Sys_User (UserCode, UserName, MobileTel, IsDelete) VALUES ('rs7', 'R7', '13800000007', 0)"));
            string[] sql;
            Assert.Equal("true", Site.Call("Class=Distribution&Command=SaveProcess&TaskCode=T-7&TaskDing=true&ProcessContent=done&ShortMessage=on&RemindersNoticeUserCode=rs7", out sql));
            Assert.Contains("@MobileTel=N'13800000007'", Assert.Single(sql, l => l.Contains("RPC Proc_Sms_Send_Insert")));
        }
    }
}
