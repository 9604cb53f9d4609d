/*
 * Checks that GetList pages the signed-in user's bank bindings, skipping rows flagged deleted, and
 * passes page 2 of 5 through to the pager.
 */
using Xunit;

namespace Libraries.Tests
{
    public class AccountedBankBindManageTests
    {
        [Fact]
        public void GetListPagesTheSignedInUsersBindings()
        {
            string[] sql;
            string answer = Site.Call("Class=AccountedBankBindManage&Command=GetList&page=2&rows=5", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_AccountedBankBind_Filter WHERE"));
            Assert.Contains("@PageSize=5, @PageIndex=2", line);
            Assert.Contains("ISNULL(IsDelete,0)!=1 AND UserCode = ''admin''", line);
        }
    }
}
