/*
 * Checks search and delete of handover types, both scoped to the community of the sign-in. Search
 * calls the filter procedure with CommID 3 and a substring match on HandTypeName. A type seeded in
 * community 5 cannot be deleted from community 3, can be found from community 5, and is gone once
 * community 5 deletes it.
 */
using Xunit;

namespace Libraries.Tests
{
    public class TransTypeTests
    {
        [Fact]
        public void SearchFiltersTheCommunityHandoverTypesByName()
        {
            string[] sql;
            string answer = Site.Call("Class=TransType&Command=search&HandTypeName=Keys", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string call = Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_HandoverType_Base_Filter "));
            Assert.Contains("and CommID = 3", call);
            Assert.Contains("HandTypeName like ''%Keys%''", call);
        }

        // a handover type is deleted only within its own community
        [Fact]
        public void DeleteRemovesOnlyTheCommunitysOwnType()
        {
            // Seeds type Rk9373 in community 5, not in the default community 3.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_HandoverType (CommID, HandTypeCode, HandTypeName) VALUES (5, 'Rk9373', 'Rk9373Keys')"));
            // This uses the default sign-in, so the delete answers false and must leave the row.
            Assert.Equal("false", Site.Call("Class=TransType&Command=delete&HandTypeCode=Rk9373"));
            // Switching only LoginCommID to 5 makes the row visible, which shows the failed delete
            // left it in place.
            Assert.Contains("Rk9373Keys", Site.Call("Class=TransType&Command=search&HandTypeName=Rk9373", Site.SignIn.Replace("LoginCommID=3", "LoginCommID=5")));
            Assert.Equal("true", Site.Call("Class=TransType&Command=delete&HandTypeCode=Rk9373", Site.SignIn.Replace("LoginCommID=3", "LoginCommID=5")));
            Assert.DoesNotContain("Rk9373Keys", Site.Call("Class=TransType&Command=search&HandTypeName=Rk9373", Site.SignIn.Replace("LoginCommID=3", "LoginCommID=5")));
        }
    }
}
