/*
 * Checks search and delete of desktop notices. Search reads the notice view within the signed-in
 * corporation 1 and matches the Title parameter against InfoContent. Delete is scoped to the
 * corporation: a seeded notice survives a delete sent from corporation 2 and goes only when
 * corporation 1 deletes it.
 */
using Xunit;

namespace Libraries.Tests
{
    public class SystemMsgBrowseTests
    {
        [Fact]
        public void SearchPagesTheCorpNoticesByTitle()
        {
            string[] sql;
            string answer = Site.Call("Class=SystemMsgBrowse&Command=search&Title=Notice&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_Sys_InfoDesktop_Filter WHERE"));
            Assert.Contains("and CorpID=1", page);
            Assert.Contains("InfoContent like ''%Notice%''", page);
        }

        // a notice is deleted only by its own corporation
        [Fact]
        public void DeleteRemovesOnlyTheCorpsOwnNotice()
        {
            // Seeds notice 93721 under corporation 1 with unique content, so the search totals
            // below count only this row.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Sys_InfoDesktop (InfoID, CorpID, InfoContent, InfoType) VALUES (93721, 1, 'Rk93721', 'xtgg')"));
            // The same sign-in with only the corporation switched to 2; the delete answers false
            // and the row stays, as the next search shows with a total of 1.
            Assert.Equal("false", Site.Call("Class=SystemMsgBrowse&Command=delete&InfoID=93721", Site.SignIn.Replace("LoginCorpID=1", "LoginCorpID=2")));
            Assert.StartsWith("{\"total\":1,", Site.Call("Class=SystemMsgBrowse&Command=search&Title=Rk93721&page=1&rows=10"));
            Assert.Equal("true", Site.Call("Class=SystemMsgBrowse&Command=delete&InfoID=93721"));
            Assert.StartsWith("{\"total\":0,", Site.Call("Class=SystemMsgBrowse&Command=search&Title=Rk93721&page=1&rows=10"));
        }
    }
}
