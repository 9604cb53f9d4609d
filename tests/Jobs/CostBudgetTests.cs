using Xunit;

namespace Libraries.Tests
{
    public class CostBudgetTests
    {
        [Fact]
        public void SelChangeTypePagesTheChangeTypesByName()
        {
            string[] sql;
            string answer = Site.Call("Class=CostBudget&Command=SelChangeType&CostChangeTypeName=design&CostChangeTypeCode=&List_1_CurrPage=1&List_1_PageSize=10", out sql);
            Assert.Equal("{\"RetDataSet\":[],\"RetDataSet1\":[{\"TotalSize\":0}]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_CostBudget_CostChangeType"));
            Assert.Contains("RPC Proc_System_TurnPage", line);
            Assert.Contains("CostChangeTypeName LIKE ''%design%''", line);
            Assert.DoesNotContain("CostChangeTypeCode LIKE", line);
        }
    }
}
