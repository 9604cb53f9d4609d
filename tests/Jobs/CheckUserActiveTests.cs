/*
 * Checks that CheckActive records the signed-in user as active through the online-update
 * procedure.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CheckUserActiveTests
    {
        [Fact]
        public void CheckActiveMarksTheSignedInUserOnline()
        {
            string[] sql;
            string answer = Site.Call("Class=CheckUserActive&Command=CheckActive", out sql);
            // The answer is "false" even though the update ran.
            Assert.Equal("false", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_Tb_Sys_UserOnLine_Update"));
            // The user code admin is not in the request, so it comes from the signed-in context.
            Assert.Contains("@UserCode=N'admin'", line);
            Assert.Contains("@IsActive=N'1'", line);
        }
    }
}
