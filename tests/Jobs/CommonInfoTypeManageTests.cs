/*
 * Covers the info-type management: the search by kind, and adding a type as a user with no organ
 * code, after which search still finds it.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommonInfoTypeManageTests
    {
        [Fact]
        public void SearchPagesTheTypesOfTheRequestedKind()
        {
            string[] sql;
            string answer = Site.Call("Class=CommonInfoTypeManage&Command=search&Type=3&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Common_CommonInfoType_Filter"));
            // The organ code '01' is not in the request, so it comes from outside it.
            Assert.Contains("OrganCode = ''01''", line);
            Assert.Contains("Type = ''3''", line);
        }

        // a user signed in without an organ code adds a type: it is stored under the group's code, which search uses
        [Fact]
        public void TypeAddedWithoutOrganCodeShowsInSearch()
        {
            string[] sql;
            // The sign-in carries the user, project and corp but no organ code, so add has to fall
            // back on a code that search also uses.
            const string user = "LoginUserCode=admin;LoginCommID=3;LoginCorpID=1";
            Assert.Equal("true", Site.Call("Class=CommonInfoTypeManage&Command=add&TypeCode=r2T1&TypeName=r2Kind&Type=7", out sql, user));
            // Type 7 is not used by the other test, so a match here can only be the type just
            // added.
            Assert.Contains("\"TypeName\":\"r2Kind\"", Site.Call("Class=CommonInfoTypeManage&Command=search&Type=7&page=1&rows=10", out sql, user));
        }
    }
}
