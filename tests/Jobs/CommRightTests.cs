/*
 * Checks that SaveRight grants or revokes project data rights for each role, and that the keeper
 * picker then reflects what was granted and revoked.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommRightTests
    {
        [Fact]
        public void SaveRightGrantsAndRevokesTheListedRights()
        {
            string[] sql;
            // Each entry reads role_project_datatype_flag: R1_M1_2_1 ends in 1 and grants, while
            // R2_M2_3_0 ends in 0 and revokes.
            string answer = Site.Call("Class=CommRight&Command=SaveRight&SelRoleMenuList=R1_M1_2_1,R2_M2_3_0", out sql);
            Assert.Equal("true", answer);
            Assert.Contains("@RoleCode=N'R1', @CommID=N'M1', @DataType=2", Assert.Single(sql, l => l.StartsWith("RPC Proc_Sys_RoleData_Insert")));
            Assert.Contains("@RoleCode=N'R2', @CommID=N'M2', @DataType=3", Assert.Single(sql, l => l.StartsWith("RPC Proc_Sys_RoleData_Delete")));
            // the project's keepers (Choose HouseKeeper) show the roles granted the project and not the revoked one
            Site.Call("Class=CommRight&Command=SaveRight&SelRoleMenuList=r1KeepA_3_1_1,r1KeepB_3_1_1");
            // Revokes only r1KeepA on project 3, so r1KeepB keeps its grant.
            Site.Call("Class=CommRight&Command=SaveRight&SelRoleMenuList=r1KeepA_3_1_0");
            // A large page size keeps every keeper on one page, so that the checks for presence
            // and absence both hold.
            string keepers = Site.Call("Class=Choose&Command=HouseKeeper&page=1&rows=1000");
            Assert.Contains("\"RoleCode\":\"r1KeepB\"", keepers);
            Assert.DoesNotContain("r1KeepA", keepers);
        }
    }
}
