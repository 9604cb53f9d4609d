using System.Linq;
using Xunit;

namespace Libraries.Tests
{
    public class ModuleRightTests
    {
        [Fact]
        public void DepMenuListBuildsTheMenuTreeForTheChosenRoles()
        {
            string[] sql;
            // %09 is a tab. Each role entry is a code, a tab and a name, and only the codes reach
            // @RoleCode, joined as "R01,R02".
            string answer = Site.Call("Class=ModuleRight&Command=DepMenuList&SelRoleCode=R01%09Clerk,R02%09Cashier", out sql);
            Assert.Equal("[]", answer);
            string line = Assert.Single(sql, l => l.Contains("Proc_Tb_Sys_PowerNodeRole_BuildRoleView"));
            Assert.Contains("@RoleCode=N'R01,R02'", line);
            Assert.Contains("PNodeCode like ''0109%''", line);
        }

        [Fact]
        public void SaveRightKeepsEveryCheckedNodeOfTheRole()
        {
            string[] sql;
            // Two comma-separated entries give two insert calls, one per checked node.
            Assert.Equal("true", Site.Call("Class=ModuleRight&Command=SaveRight&SelRoleMenuList=h25R_0109_1,h25R_0110_1", out sql));
            Assert.Equal(2, sql.Count(l => l.Contains("Proc_Sys_RolePope_Base_Insert")));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }
    }
}
