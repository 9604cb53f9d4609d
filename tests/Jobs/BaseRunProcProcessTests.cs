/*
 * Checks SetProcess called directly through Site.Run. It deletes the user's progress-count rows,
 * inserts a fresh one with NowCount 0 and TotalCount 99, and adds a static progress row carrying
 * CommID 3, CorpID 1 and the user code.
 */
using Xunit;

namespace Libraries.Tests
{
    public class BaseRunProcProcessTests
    {
        [Fact]
        public void SetProcessRestartsTheUsersProgressRows()
        {
            string[] sql;
            Site.Run(() => { BaseRunProcProcess.Current.SetProcess("admin", 0, 99, 1, 3); return ""; }, out sql);
            Assert.Contains("EXEC DELETE FROM Tb_Pm_BuildProgressCount WHERE PersonId=@Key | @Key=N'admin'", sql);
            Assert.Contains("@PersonId=N'admin', @NowCount=0, @TotalCount=99", Assert.Single(sql, l => l.StartsWith("EXEC INSERT INTO Tb_Pm_BuildProgressCount ")));
            string progress = Assert.Single(sql, l => l.StartsWith("EXEC INSERT INTO Tb_Sys_StaticProgress "));
            Assert.Contains("@CommID=3, @CorpID=1", progress);
            Assert.Contains("@UserCode=N'admin'", progress);
        }
    }
}
