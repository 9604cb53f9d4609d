/*
 * Checks GetList on the bank account table: the session's CommID 3 is added, and CommpanyName and
 * BankName from the request are matched with LIKE.
 */
using Xunit;

namespace Libraries.Tests
{
    public class BankAccountInfoSetTests
    {
        [Fact]
        public void GetListPagesTheAccountsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=BankAccountInfoSet&Command=GetList&CommpanyName=Acme&BankName=BOC&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_HSPR_BankAccountInfoSet WHERE"));
            Assert.Contains("and CommID = 3", line);
            Assert.Contains("and CommpanyName like ''%Acme%''", line);
            Assert.Contains("and BankName like ''%BOC%''", line);
        }
    }
}
