/*
 * WaitWork answers with a count, 0 here. It makes one RPC call to the wait-work procedure, passing
 * the signed-in user admin and the Type and Key values as Unicode strings.
 */
using Xunit;

namespace Libraries.Tests
{
    public class StatDesktopTests
    {
        [Fact]
        public void WaitWorkCountsTheUsersWaitingWorkOfTheRequestedType()
        {
            string[] sql;
            string answer = Site.Call("Class=StatDesktop&Command=WaitWork&Type=1&Key=abc", out sql);
            Assert.Equal("0", answer);
            string line = Assert.Single(sql, l => l.StartsWith("RPC Proc_OAPublicWork_GetWaitWorkListNew_Filter "));
            Assert.Contains("@UserCode=N'admin', @Type=N'1', @Key=N'abc'", line);
        }
    }
}
