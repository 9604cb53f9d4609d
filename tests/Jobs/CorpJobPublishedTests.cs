/*
 * Checks that the published job search filters by company and a job name LIKE, and answers an
 * empty grid.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpJobPublishedTests
    {
        [Fact]
        public void SearchPagesThePublishedJobsByName()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpJobPublished&Command=search&CorpID=1&JobsName=Guard&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_Corp_JobPublished WHERE"));
            Assert.Contains("AND CorpID = 1", line);
            // The name is matched anywhere inside JobsName.
            Assert.Contains("AND JobsName like ''%Guard%''", line);
        }
    }
}
