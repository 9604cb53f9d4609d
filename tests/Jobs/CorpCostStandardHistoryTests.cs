/*
 * Checks that the edit-history list pages its filter view, skips soft-deleted rows and matches the
 * cost sign with a LIKE.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpCostStandardHistoryTests
    {
        [Fact]
        public void ListPagesTheEditHistoryWithTheRequestFilters()
        {
            string[] sql;
            // CostCode and StanName are sent empty, and the test asserts nothing about them.
            string answer = Site.Call("Class=CorpCostStandardHistory&Command=List&SysCostSign=S01&CostCode=&StanName=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_CorpCostStandardEditHis_Filter WHERE"));
            // isnull treats a row with no IsDelete value as not deleted.
            Assert.Contains("and isnull(IsDelete,0) = 0", line);
            Assert.Contains("AND [SysCostSign] LIKE ''%S01%''", line);
        }
    }
}
