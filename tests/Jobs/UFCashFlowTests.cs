/*
 * List pages the cash-flow view with the default sign-in and no organisation appended. Only the
 * substring match on CashFlowName is checked in the single query, and the answer is an empty page.
 */
using Xunit;

namespace Libraries.Tests
{
    public class UFCashFlowTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=UFCashFlow&Command=List&CashFlowName=Ops&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_UFVoucher_CashFlow_Filter WHERE"));
            Assert.Contains("CashFlowName like ''%Ops%''", page);
        }
    }
}
