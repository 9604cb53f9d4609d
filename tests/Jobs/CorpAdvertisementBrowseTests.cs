/*
 * Checks that the advertisement search, given only a name and a page, answers an empty grid and
 * logs one paged query filtered by the session's company and the name.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpAdvertisementBrowseTests
    {
        [Fact]
        public void SearchPagesTheCorpsAdvertisementsByName()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpAdvertisementBrowse&Command=search&AdvsName=Top&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_Corp_Advertisement WHERE"));
            // The request carries no CorpID, so the 1 comes from the default signed-in session.
            Assert.Contains("AND CorpID = 1", line);
            Assert.Contains("And AdvsName like ''%Top%''", line);
        }
    }
}
