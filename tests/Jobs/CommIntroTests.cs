/*
 * Checks that an Edit on the sqgk command updates the introduction through the update procedure,
 * with the info type fixed to sqgk.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommIntroTests
    {
        [Fact]
        public void SqgkEditUpdatesTheCommunityIntroduction()
        {
            string[] sql;
            string answer = Site.Call("Class=CommIntro&Command=sqgk&OpType=Edit&InfoID=8&Heading=Intro", out sql);
            Assert.Equal("true", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_HSPR_CommunityInfo_Update"));
            Assert.Contains("@Heading=N'Intro'", line);
            Assert.Contains("@InfoID=8", line);
            // The info type comes from the command name sqgk, not from a request field.
            Assert.Contains("@InfoType=N'sqgk'", line);
        }
    }
}
