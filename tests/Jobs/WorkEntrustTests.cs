/*
 * Checks that the entrust list is limited to the signed-in user's own entrusts and filtered by
 * delegate name. It also checks that a save made as another user then lists under that user.
 */
using Xunit;

namespace Libraries.Tests
{
    public class WorkEntrustTests
    {
        [Fact]
        public void ListPagesTheUsersEntrustsByDelegate()
        {
            string[] sql;
            string answer = Site.Call("Class=WorkEntrust&Command=List&ToUserName=Lee&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM View_Tb_Sys_WorkEntrust_Filter WHERE"));
            // admin is the default sign-in's user code, since the request names no user.
            Assert.Contains("UserCode=''admin'' AND ToUserName LIKE ''%Lee%''", page);
        }

        [Fact]
        public void SaveThenListShowsTheEntrustByTheDelegatesName()
        {
            const string h25 = "LoginUserCode=h25entruster;LoginUserName=H25;LoginCommID=3;LoginCorpID=1;LoginOrganCode=01";
            Assert.Equal("true", Site.Call("Class=WorkEntrust&Command=Save&EntrustCode=&ToUserCode=admin", h25));
            string list = Site.Call("Class=WorkEntrust&Command=List&ToUserName=Adm&page=1&rows=10", h25);
            Assert.StartsWith("{\"total\":1,", list);
            // The row shows the delegate's name Admin for ToUserCode admin, which the partial name
            // Adm matches.
            Assert.Contains("\"ToUserName\":\"Admin\"", list);
        }
    }
}
