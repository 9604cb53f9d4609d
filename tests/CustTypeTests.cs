/*
 * Checks the CustType List command, which pages the customer-type filter view using CommID and a
 * name LIKE taken from the request.
 */
using System.Linq;
using Xunit;

namespace Libraries.Tests
{
    public class CustTypeTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CustType&Command=List&CommID=3&CustTypeName=VIP&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // Other lines are logged too, so the paged call is picked out by its view name.
            string page = Assert.Single(sql, l => l.Contains("view_HSPR_CustType_Filter"));
            Assert.Contains("isnull(CommID,0) = 3", page);
            Assert.Contains("CustTypeName like ''%VIP%''", page); // the log doubles quotes inside N'...'

            Site.Call("Class=CustType&Command=List&CommID=3&CustTypeName=&page=1&rows=10", out sql);
            // An empty name leaves the LIKE condition out entirely.
            Assert.DoesNotContain("like", Assert.Single(sql, l => l.Contains("view_HSPR_CustType_Filter")));
        }

        [Fact]
        public void ListFindsANameWithAQuote()
        {
            string[] sql;
            // A quote in the name must still yield a statement that runs; no logged line may be
            // marked NOT RUN.
            string answer = Site.Call("Class=CustType&Command=List&CommID=3&CustTypeName=O'Brien&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            Assert.DoesNotContain(sql, l => l.Contains("NOT RUN"));
        }
    }
}
