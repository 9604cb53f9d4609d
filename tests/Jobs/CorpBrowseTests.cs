/*
 * Checks that adding a company answers "true" and passes the request's values to the insert
 * procedure, with text as N'' strings and numbers bare.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpBrowseTests
    {
        [Fact]
        public void AddInsertsTheCorp()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpBrowse&Command=add&LoginCode=acme&MobileSnum=2", out sql);
            Assert.Equal("true", answer);
            // StartsWith requires the logged line to be the procedure call itself, not a query
            // that names it.
            string line = Assert.Single(sql, l => l.StartsWith("RPC Proc_System_Corp_Base_Insert"));
            Assert.Contains("@LoginCode=N'acme'", line);
            Assert.Contains("@MobileSnum=2", line);
        }
    }
}
