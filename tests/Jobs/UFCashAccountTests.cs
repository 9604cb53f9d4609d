/*
 * List pages the cash-account view, scoped to community 3 from the sign-in and to organisation
 * 0102 from the appended LoginOrganCorp value. A null CommID never matches, and CashAccountName is
 * matched by substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class UFCashAccountTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=UFCashAccount&Command=List&CashAccountName=Petty&page=1&rows=10", out sql, Site.SignIn + ";LoginOrganCorp=0102");
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_UFVoucher_CashAccount_Filter WHERE"));
            Assert.Contains("isnull(CommID,0) = 3 and isnull(OrganCode,'''') = ''0102''", page);
            Assert.Contains("CashAccountName like ''%Petty%''", page);
        }
    }
}
