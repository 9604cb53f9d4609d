/*
 * Covers the pickers: the customer search in an explicitly chosen project, and the cost-item
 * search narrowed by a cost ID.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ChooseTests
    {
        [Fact]
        public void SelCustPagesTheCustomersOfTheChosenCommunity()
        {
            string[] sql;
            // CommID 5 comes from the request here, not from the signed-in project, and the
            // conditions below show that it is used.
            string answer = Site.Call("Class=Choose&Command=SelCust&CommID=5&CustName=Wang&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_Customer_LiveFilter WHERE"));
            Assert.Contains("and CommID = 5", line);
            // Only live customers: IsDelete must be 0.
            Assert.Contains("and IsDelete = 0", line);
            Assert.Contains("And CustName like ''%Wang%''", line);
        }

        // with a CostID: the items whose corp item has a commission on a standard of that item (the standard's CorpStanID)
        [Fact]
        public void SearchCostItemWithACostIDRuns()
        {
            string[] sql;
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Choose&Command=SearchCostItem&CostID=5&page=1&rows=10", out sql));
            // The cost ID narrows the items through a subquery that joins cost items to cost
            // standards.
            Assert.Contains(sql, l => l.Contains("CorpStanID in (select CorpStanID from Tb_HSPR_CostItem as a inner join Tb_HSPR_CostStandard as b"));
            // The subquery must actually execute, so no captured line may be marked "NOT RUN".
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }
    }
}
