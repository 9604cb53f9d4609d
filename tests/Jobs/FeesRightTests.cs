/*
 * Checks that RootList passes the role code to Proc_view_Sys_Role_Fees_Filter as an extra SQL
 * condition, with the role value quoted.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FeesRightTests
    {
        [Fact]
        public void RootListFiltersTheRolesFeesByRole()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesRight&Command=RootList&RoleCode=R01", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            Assert.Contains("RPC Proc_view_Sys_Role_Fees_Filter @SQLEx=N'   and  RoleCode =''R01'''", sql);
        }
    }
}
