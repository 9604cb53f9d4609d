/*
 * Checks that the partner search filters by the company and the name and answers an empty grid.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpCooperateTests
    {
        [Fact]
        public void SearchPagesTheCorpsPartnersByName()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpCooperate&Command=search&CorpID=1&CooperateName=Bank&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_Corp_Cooperate WHERE"));
            // Here the CorpID comes from the request, and it matches the session's company.
            Assert.Contains("AND CorpID = 1", line);
            Assert.Contains("AND CooperateName like ''%Bank%''", line);
        }
    }
}
