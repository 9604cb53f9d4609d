/*
 * Checks that FeesConSignListCust pages view_HSPR_FeesConSign_Filter within the signed-in
 * community 3, which comes from the sign-in rather than the request. CustID is matched as a bare
 * number and BillsSign as a contains-match.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FeesConSignTests
    {
        [Fact]
        public void FeesConSignListCustPagesTheCommunitysSignOffsByCustomerAndBill()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesConSign&Command=FeesConSignListCust&CustID=11&BillsSign=B7&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_FeesConSign_Filter WHERE"));
            Assert.Contains("and CommID = 3", line);
            Assert.Contains("and CustID = 11", line);
            Assert.Contains("and BillsSign like ''%B7%''", line);
        }
    }
}
