/*
 * Checks the contract and fee-contract list queries built from request filters, and that the
 * change audit's fee delete keeps a charged fee.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ContractTests
    {
        [Fact]
        public void ContractListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Contract&Command=ContractList&CommID=3&ContName=lift&IsClose=0&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // CommID is matched with an in list, and IsClose goes through isnull, so rows with a
            // null IsClose count as 0.
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_Contract_Filter"));
            Assert.Contains("CommID in (3)", line);
            Assert.Contains("ContName like ''%lift%''", line);
            Assert.Contains("isnull(IsClose,0)  = 0", line);
        }

        [Fact]
        public void FeesContListFiltersOnTheChosenCostItems()
        {
            string[] sql;
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Contract&Command=FeesContList&CommID=3&CorpCostIDs=5&page=1&rows=10", out sql));
            // The cost-item id is quoted inside the in list, and no logged line may contain NOT
            // RUN.
            Assert.Contains("CorpCostIDs  in (''5'')", Assert.Single(sql, l => l.Contains("view_HSPR_FeesCont_Filter")));
            Assert.DoesNotContain(sql, l => l.Contains("NOT RUN"));
        }

        // a charged fee (neither frozen nor with the bank) of the contract is kept by the change audit's fee delete
        [Fact]
        public void AuditionChangeDelFeesKeepsAChargedFee()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_ContractFeesWhereabouts (ContID, FeesID, CommID) VALUES ('93771', 93771, 3)"));
            // The fee is seeded with IsCharge 1 and IsBank 0 and is linked to contract 93771
            // through the whereabouts row.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_Fees (CommID, FeesID, ContID, IsCharge, IsBank, DueAmount, DebtsAmount) VALUES (3, 93771, 93771, 1, 0, 100, 100)"));
            string[] sql;
            // The command answers true with a message after the bar, and the temporary fee table
            // is never deleted from, which shows the fee was kept.
            Assert.Equal("true|有费用已被收取或部分收取等未删除成功！", Site.Call("Class=Contract&Command=AuditionChangeDelFees&ContID=93771&IDList=93771", out sql));
            Assert.DoesNotContain(sql, l => l.Contains("delete Tb_HSPR_ContractFeesTemp"));
        }
    }
}
