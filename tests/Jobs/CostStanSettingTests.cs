/*
 * Checks the cost standard search and that a standard added through addone can then be found again
 * by its cost item.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CostStanSettingTests
    {
        [Fact]
        public void SearchPagesTheCommunitysStandardsByCostAndCustomer()
        {
            string[] sql;
            // Community 3 comes from the session, while CostID and CustName come from the request.
            string answer = Site.Call("Class=CostStanSetting&Command=search&CostID=12&CustName=Wang&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_CostStanSetting_Filter WHERE"));
            Assert.Contains("and CommID = 3", line);
            // The cost id is compared exactly, while the customer name is matched with a LIKE.
            Assert.Contains("And CostID = 12", line);
            Assert.Contains("And CustName like ''%Wang%''", line);
        }

        [Fact]
        public void AddedStandardIsFoundByItsCostItem()
        {
            // High ids used only here keep this row apart from the data of other tests.
            Assert.Equal("true", Site.Call("Class=CostStanSetting&Command=addone&CustID=92312&RoomID=92311&CostID=92313&StanID=5"));
            string answer = Site.Call("Class=CostStanSetting&Command=search&CostID=92313&page=1&rows=10");
            // Searching by that cost id alone must find exactly one standard.
            Assert.StartsWith("{\"total\":1,", answer);
            // CustID is written as a bare JSON number.
            Assert.Contains("\"CustID\":92312", answer);
        }
    }
}
