using Xunit;

namespace Libraries.Tests
{
    public class TransTypeTests
    {
        [Fact]
        public void SearchFiltersTheCommunityHandoverTypesByName()
        {
            string[] sql;
            string answer = Site.Call("Class=TransType&Command=search&HandTypeName=Keys", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string call = Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_HandoverType_Base_Filter "));
            Assert.Contains("and CommID = 3", call);
            Assert.Contains("HandTypeName like ''%Keys%''", call);
        }
    }
}
