/*
 * The add command inserts through the insert procedure and answers true. The xxgg value becomes
 * @Content as a Unicode string, and iid becomes @IID as a bare number.
 */
using Xunit;

namespace Libraries.Tests
{
    public class TrustTaskBrowseTests
    {
        [Fact]
        public void SaveInsertsTheTaskWithItsContent()
        {
            string[] sql;
            Assert.Equal("true", Site.Call("Class=TrustTaskBrowse&Command=add&iid=5&xxgg=Hello", out sql));
            string call = Assert.Single(sql, l => l.StartsWith("RPC Proc_Common_TrustTask_Base_Insert "));
            Assert.Contains("@Content=N'Hello'", call);
            Assert.Contains("@IID=5", call);
        }
    }
}
