using Xunit;

namespace Libraries.Tests
{
    public class ChooseTests
    {
        [Fact]
        public void SelCustPagesTheCustomersOfTheChosenCommunity()
        {
            string[] sql;
            string answer = Site.Call("Class=Choose&Command=SelCust&CommID=5&CustName=Wang&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_Customer_LiveFilter WHERE"));
            Assert.Contains("and CommID = 5", line);
            Assert.Contains("and IsDelete = 0", line);
            Assert.Contains("And CustName like ''%Wang%''", line);
        }
    }
}
