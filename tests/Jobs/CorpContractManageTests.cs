/*
 * Checks that the contract type list, filtered by name, answers an empty grid and queries the type
 * table with a soft-delete filter and a LIKE.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpContractManageTests
    {
        [Fact]
        public void ListPagesTheContractTypesByName()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpContractManage&Command=List&ContTypeName=Lease&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_HSPR_ContractType WHERE"));
            // The IsDelete condition is present even though the request does not ask for it.
            Assert.Contains("AND IsDelete =0", line);
            Assert.Contains("AND [ContTypeName] LIKE ''%Lease%''", line);
        }
    }
}
