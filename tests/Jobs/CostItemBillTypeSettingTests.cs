/*
 * Checks that the bill setting search limits rows to the session's community and turns the
 * request's cost list, bill type and report into conditions.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CostItemBillTypeSettingTests
    {
        [Fact]
        public void SearchPagesTheCommunitysSettingsByCostBillTypeAndReport()
        {
            string[] sql;
            // CostID carries a comma list, which lands in an IN clause unquoted.
            string answer = Site.Call("Class=CostItemBillTypeSetting&Command=search&CostID=5,6&BillType=2&UseRepID=9&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_CostItemBillSetting_Filter WHERE"));
            // The CommID of 3 is the default session's community; the request does not send it.
            Assert.Contains("and CommID = 3", line);
            Assert.Contains("CostID in( 5,6)", line);
            Assert.Contains("BillTypeID  = 2", line);
            Assert.Contains("UseRepID  = 9", line);
        }
    }
}
