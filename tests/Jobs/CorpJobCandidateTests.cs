/*
 * Checks that the candidate search filters by company and by the post in zwgw, and answers an
 * empty grid.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpJobCandidateTests
    {
        [Fact]
        public void SearchPagesTheCandidatesByPost()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpJobCandidate&Command=search&CorpID=1&zwgw=Clerk&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_Corp_JobCandidate WHERE"));
            Assert.Contains("AND CorpID = 1", line);
            // zwgw is matched with a LIKE, so any part of the post name finds the row.
            Assert.Contains("AND zwgw like ''%Clerk%''", line);
        }
    }
}
