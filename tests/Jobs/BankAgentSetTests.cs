using Xunit;

namespace Libraries.Tests
{
    public class BankAgentSetTests
    {
        [Fact]
        public void InsertedKFTSettingIsFoundByItsMerchant()
        {
            Assert.Equal("true", Site.Call("Class=BankAgentSet&Command=BankKFTAgentSetInsert&IID=&MerchantID=H23aMerchant&CommID=3"));
            Assert.Contains("\"total\":1", Site.Call("Class=BankAgentSet&Command=BankKFTAgentSetBrowse&MerchantID=H23aMerchant&page=1&rows=10"));
        }
    }
}
