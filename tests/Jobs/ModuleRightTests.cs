using Xunit;

namespace Libraries.Tests
{
    public class ModuleRightTests
    {
        [Fact]
        public void DepMenuListBuildsTheMenuTreeForTheChosenRoles()
        {
            string[] sql;
            string answer = Site.Call("Class=ModuleRight&Command=DepMenuList&SelRoleCode=R01%09Clerk,R02%09Cashier", out sql);
            Assert.Equal("[]", answer);
            string line = Assert.Single(sql, l => l.Contains("Proc_Tb_Sys_PowerNodeRole_BuildRoleView"));
            Assert.Contains("@RoleCode=N'R01,R02'", line);
            Assert.Contains("PNodeCode like ''0109%''", line);
        }
    }
}
