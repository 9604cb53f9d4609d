/*
 * Checks that the advertisement search pages the table, limited to the caller's corp, with the
 * name matched as a substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommonAdvertisementBrowseTests
    {
        [Fact]
        public void SearchPagesTheCorpsAdvertisementsByName()
        {
            string[] sql;
            string answer = Site.Call("Class=CommonAdvertisementBrowse&Command=search&AdvsName=Banner&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_Common_Advertisement WHERE"));
            // CorpID 1 is not in the request, so it comes from outside it.
            Assert.Contains("AND CorpID = 1", line);
            Assert.Contains("And AdvsName like ''%Banner%''", line);
        }
    }
}
