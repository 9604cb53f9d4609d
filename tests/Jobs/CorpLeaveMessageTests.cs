/*
 * Checks that the message search pages by the request and restricts the rows to the signed-in
 * company.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpLeaveMessageTests
    {
        [Fact]
        public void SearchPagesTheSignedInCorpsMessages()
        {
            string[] sql;
            // No CorpID is sent; the company filter must come from the session.
            string answer = Site.Call("Class=CorpLeaveMessage&Command=search&page=2&rows=5", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_Corp_LeaveMessage WHERE"));
            // page=2, rows=5 become PageSize 5 and PageIndex 2, with the size listed first.
            Assert.Contains("@PageSize=5, @PageIndex=2", line);
            Assert.Contains("AND CorpID = 1", line);
        }
    }
}
