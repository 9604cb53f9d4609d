using Xunit;

namespace Libraries.Tests
{
    public class CustBankTests
    {
        [Fact]
        public void BankNoPayListPagesTheCommunitysNoPayEntriesByCostAndCustomer()
        {
            string[] sql;
            string answer = Site.Call("Class=CustBank&Command=BankNoPayList&CostID=9&CustID=11&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_BankNoPay_Filter WHERE"));
            // CommID 3 comes from the login, since the request carries none.
            Assert.Contains("and CommID = 3", line);
            Assert.Contains("And CostID = 9", line);
            Assert.Contains("And CustID = 11", line);
        }

        [Fact]
        public void UpdateAllIsPayChangesNoFeeWhenTheListShowedNone()
        {
            string[] sql;
            // hiIsSelectSQL = -1 means the list showed nothing. The update then gets " and 1<0 ",
            // which matches no row.
            Assert.Equal("true", Site.Call("Class=CustBank&Command=UpdateAllIsPay&hiIsSelectSQL=-1&IsPay=0&IsNoPay=1", out sql));
            Assert.Contains(" and 1<0 ", Assert.Single(sql, l => l.Contains("RPC Proc_HSPR_BankFeesSearch_UpdateAllIsPay")));
        }
    }
}
