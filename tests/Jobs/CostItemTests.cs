/*
 * Checks that deleting a cost item calls the use check and then the delete procedure, each with
 * the request's id.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CostItemTests
    {
        [Fact]
        public void DelChecksTheItemIsUnusedThenDeletesIt()
        {
            string[] sql;
            string answer = Site.Call("Class=CostItem&Command=Del&CorpCostID=42", out sql);
            Assert.Equal("true", answer);
            // Each call must match a whole logged line; their order is not asserted.
            Assert.Contains("RPC Proc_HSPR_CorpCostItem_CheckUse @CorpCostID=42", sql);
            Assert.Contains("RPC Proc_HSPR_CorpCostItem_Base_Delete @CorpCostID=42", sql);
        }
    }
}
