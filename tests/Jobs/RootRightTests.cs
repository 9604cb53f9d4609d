/*
 * RootList takes SelRoleCode items made of a code, a URL-encoded tab (%09) and a name. Only the
 * codes reach the tree procedure, joined as R07,R08, and with no function rows the answer is an
 * empty array.
 */
using Xunit;

namespace Libraries.Tests
{
    public class RootRightTests
    {
        [Fact]
        public void RootListBuildsTheFunctionTreeForTheChosenRoles()
        {
            string[] sql;
            string answer = Site.Call("Class=RootRight&Command=RootList&SelRoleCode=R07%09Seven,R08%09Eight", out sql);
            Assert.Equal("[]", answer);
            string line = Assert.Single(sql, l => l.Contains("Proc_Tb_Sys_Function_BuildRoleView"));
            Assert.Contains("@RoleCode=N'R07,R08'", line);
        }
    }
}
