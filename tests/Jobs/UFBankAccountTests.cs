/*
 * List pages the bank-account view, scoped to community 3 from the sign-in and to organisation
 * 0102 from the appended LoginOrganCorp value. A null CommID never matches, and BankAccountName is
 * matched by substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class UFBankAccountTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=UFBankAccount&Command=List&BankAccountName=Main&page=1&rows=10", out sql, Site.SignIn + ";LoginOrganCorp=0102");
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_UFVoucher_BankAccount_Filter WHERE"));
            Assert.Contains("isnull(CommID,0) = 3 and isnull(OrganCode,'''') = ''0102''", page);
            Assert.Contains("BankAccountName like ''%Main%''", page);
        }
    }
}
