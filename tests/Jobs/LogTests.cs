/*
 * Checks that LogList pages the log view, padding the start date with a midnight time and matching
 * user and role names as contains-patterns.
 */
using Xunit;

namespace Libraries.Tests
{
    public class LogTests
    {
        [Fact]
        public void LogListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Log&Command=LogList&StartLogTime=2020-01-01&EndLogTime=2020-02-01&LocationIP=&CommName=&OperateName=&Memo=&DepName=&UserName=bob&RoleName=mgr&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Sys_Log_Filter"));
            // The date-only StartLogTime gets " 00:00:00" appended.
            Assert.Contains("[LogTime] >= ''2020-01-01 00:00:00''", line);
            Assert.Contains("[UserName] LIKE ''%bob%''", line);
            Assert.Contains("RoleName LIKE ''%mgr%''", line);
        }
    }
}
