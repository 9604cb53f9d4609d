/*
 * Checks that PropertyReside's List pages view_HSPR_PropertyRightTaxSet_Filter. Even the numeric
 * CommID and ResideType fields are matched with LIKE, so CommID 3 would also match 13 or 30.
 */
using Xunit;

namespace Libraries.Tests
{
    public class PropertyResideTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=PropertyReside&Command=List&CommID=3&ResideType=2&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_PropertyRightTaxSet_Filter"));
            Assert.Contains("[CommID] LIKE ''%3%''", line);
            Assert.Contains("[ResideType] LIKE ''%2%''", line);
        }
    }
}
