/*
 * Checks that the charge-type search pages its filter view, limited to the caller's project, with
 * the type name matched as a substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ChargeTypeTests
    {
        [Fact]
        public void SearchChargeTypePagesTheViewWithTheRequestFilter()
        {
            string[] sql;
            string answer = Site.Call("Class=ChargeType&Command=searchchargetype&ChargeTypeName=Shop&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_ChargeType_Filter WHERE"));
            // CommID 3 is not in the request, so the project comes from outside it.
            Assert.Contains("and CommID = 3", line);
            Assert.Contains("And ChargeTypeName like ''%Shop%''", line);
        }
    }
}
