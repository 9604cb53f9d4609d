using Xunit;

namespace Libraries.Tests
{
    public class CorpBrowseTests
    {
        [Fact]
        public void AddInsertsTheCorp()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpBrowse&Command=add&CorpName=Acme", out sql);
            Assert.Equal("true", answer);
            // TbSystemCorp has no column properties yet, so no request field reaches the procedure.
            Assert.Single(sql, l => l.StartsWith("RPC Proc_System_Corp_Base_Insert"));
        }
    }
}
