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
            // A single CommID still becomes an IN list.
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_Contract_Filter"));
            Assert.Contains("CommID in (3)", line);
            Assert.Contains("ContName like ''%lift%''", line);
            // A null IsClose counts as open (0).
            Assert.Contains("isnull(IsClose,0)  = 0", line);
        }

        [Fact]
        public void FeesContListFiltersOnTheChosenCostItems()
        {
            string[] sql;
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Contract&Command=FeesContList&CommID=3&CorpCostIDs=5&page=1&rows=10", out sql));
            // Cost IDs go into the IN list quoted.
            Assert.Contains("CorpCostIDs  in (''5'')", Assert.Single(sql, l => l.Contains("view_HSPR_FeesCont_Filter")));
            Assert.DoesNotContain(sql, l => l.Contains("NOT RUN"));
        }
    }
}
