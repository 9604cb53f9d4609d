/*
 * Checks that saving desktop icons looks up the user's row with UserKey as its Id, finds none, and
 * inserts the row with the icon list, answering an empty string.
 */
using Xunit;

namespace Libraries.Tests
{
    public class DesktopIcoTests
    {
        [Fact]
        public void SaveIcoInsertsTheUsersIconsWhenTheyHaveNone()
        {
            string[] sql;
            string answer = Site.Call("Class=DesktopIco&Command=SaveIco&UserKey=admin-desk&UserValue=ico1,ico2", out sql);
            Assert.Equal("", answer);
            Assert.Contains(sql, l => l.Contains("FROM Tb_User_DeskIco") && l.EndsWith("@Id=N'admin-desk'"));
            string line = Assert.Single(sql, l => l.Contains("INSERT INTO [Tb_User_DeskIco]"));
            Assert.Contains("@Id=N'admin-desk', @UserValue=N'ico1,ico2'", line);
        }
    }
}
