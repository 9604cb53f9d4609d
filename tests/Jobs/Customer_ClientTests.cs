/*
 * Checks that the client customer search pages the non-sub customers of community 3, which the
 * request does not name, whose name contains the request's CustName.
 */
using Xunit;

namespace Libraries.Tests
{
    public class Customer_ClientTests
    {
        [Fact]
        public void SearchPagesTheCommunitysCustomersByName()
        {
            string[] sql;
            string answer = Site.Call("Class=Customer_Client&Command=search&CustName=Li&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_HSPR_Customter_Tmp_Filter WHERE"));
            Assert.Contains("and IsSub=0 and CommID =3", line);
            Assert.Contains("and CustName like ''%Li%''", line);
        }
    }
}
