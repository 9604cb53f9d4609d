/*
 * Signs in as zhou instead of admin and checks that OACalendar's Search reads Tb_Sys_UserCalendar
 * for that user, answering a bare JSON array rather than a paged object.
 */
using Xunit;

namespace Libraries.Tests
{
    public class OACalendarTests
    {
        [Fact]
        public void SearchReadsTheSignedInUsersCalendar()
        {
            string[] sql;
            string answer = Site.Call("Class=OACalendar&Command=Search", out sql, Site.SignIn.Replace("LoginUserCode=admin", "LoginUserCode=zhou"));
            Assert.Equal("[]", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_Sys_UserCalendar"));
            Assert.Contains("UserCode=''zhou''", line);
        }
    }
}
