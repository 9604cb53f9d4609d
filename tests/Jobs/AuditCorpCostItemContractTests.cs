/*
 * Checks List on the contract audit items: RoleName and ContractType are matched with LIKE, the
 * latter against ContractTypeName, and AuditType exactly.
 */
using Xunit;

namespace Libraries.Tests
{
    public class AuditCorpCostItemContractTests
    {
        [Fact]
        public void ListPagesTheContractItemsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=AuditCorpCostItemContract&Command=List&RoleName=Boss&ContractType=Lease&AuditType=1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // The query selects from a derived table aliased aa and applies the filters outside
            // it.
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_HSPR_AuditCorpCostItemContract) aa  WHERE"));
            Assert.Contains("And RoleName like ''%Boss%''", line);
            Assert.Contains("And ContractTypeName like ''%Lease%''", line);
            Assert.Contains("And AuditType =''1''", line);
        }
    }
}
