/*
 * Checks the bank no-pay list query and how UpdateAllIsPay builds its fee condition from the
 * list's filters.
 */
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
            // Cost and customer come from the request, and CommID 3 comes from the default
            // sign-in.
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_BankNoPay_Filter WHERE"));
            Assert.Contains("and CommID = 3", line);
            Assert.Contains("And CostID = 9", line);
            Assert.Contains("And CustID = 11", line);
        }

        [Fact]
        public void UpdateAllIsPayChangesNoFeeWhenTheListShowedNone()
        {
            string[] sql;
            // hiIsSelectSQL=-1 adds "and 1<0", a condition that is never true, so the update
            // changes no fee.
            Assert.Equal("true", Site.Call("Class=CustBank&Command=UpdateAllIsPay&hiIsSelectSQL=-1&IsPay=0&IsNoPay=1", out sql));
            Assert.Contains(" and 1<0 ", Assert.Single(sql, l => l.Contains("RPC Proc_HSPR_BankFeesSearch_UpdateAllIsPay")));
        }

        [Fact]
        public void UpdateAllIsPayKeepsToTheListsDueDateParkingAndLockedAccounts()
        {
            string[] sql;
            // Parking ids go into an in list and due dates into a between range, while IsNoPay=1
            // limits the update to accounts with IsLockBank 1.
            Assert.Equal("true", Site.Call("Class=CustBank&Command=UpdateAllIsPay&ParkIDs=7,8&FeesDueDateStart=2024-01-01&FeesDueDateEnd=2024-01-31&IsNoPay=1", out sql));
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_HSPR_BankFeesSearch_UpdateAllIsPay"));
            Assert.Contains(" and a.ParkID in(7,8) ", line);
            Assert.Contains(" and m.FeesDueDate between ''2024-01-01'' and ''2024-01-31''", line);
            Assert.Contains(" and IsLockBank= 1", line);
        }
    }
}
