/*
 * Checks that OAWorkRecord's SearchUser reads records for the user named in the request, not the
 * signed-in one: both the work-record table and the people-out-work view are filtered by UserCode
 * zhang.
 */
using Xunit;

namespace Libraries.Tests
{
    public class OAWorkRecordTests
    {
        [Fact]
        public void SearchUserReadsTheRequestedUsersRecords()
        {
            string[] sql;
            string answer = Site.Call("Class=OAWorkRecord&Command=SearchUser&UserCode=zhang", out sql);
            Assert.Equal("[]", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_OAPublicWork_WorkRecord "));
            Assert.Contains("UserCode=''zhang''", line);
            Assert.Contains(sql, l => l.Contains("view_OAPublicWork_PeopleOutWork_Filter") && l.Contains("UserCode=''zhang''"));
        }
    }
}
