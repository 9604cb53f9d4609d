/*
 * Checks that the IncidentReply search with SearchType=2 and TouSu=1 adds a replied-but-unreached
 * condition and a complaint flag, scoped to community 3.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncidentReplyTests
    {
        [Fact]
        public void SearchPagesTheUnreachedRepliesOfComplaints()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentReply&Command=search&SearchType=2&TouSu=1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_IncidentProcessing_Filter WHERE"));
            // SearchType=2 yields replied rows whose ReplyResult is 0.
            Assert.Contains("AND (ReplyDate IS NOT NULL ) AND ReplyResult = 0", line);
            Assert.Contains("and IsTouSu =1", line);
            Assert.Contains("And CommID = 3", line);
        }
    }
}
