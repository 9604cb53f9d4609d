/*
 * Checks that the link search filters the session's company and the web name, and answers an empty
 * grid.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpRelationConnetTests
    {
        [Fact]
        public void SearchPagesTheCorpsLinksByWebName()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpRelationConnet&Command=search&WebName=Bank&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // The table name is spelled Connect, unlike the class.
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_Corp_RelationConnect WHERE"));
            Assert.Contains("AND CorpID = 1", line);
            Assert.Contains("AND WebName like ''%Bank%''", line);
        }
    }
}
