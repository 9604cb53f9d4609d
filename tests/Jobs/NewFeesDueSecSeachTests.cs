/*
 * Checks that SelectFeesDueSeach pages view_HSPR_FeesDueSecCutSearch_Filter for the signed-in user
 * and community. The sign-in is switched from community 3 to 9, and the request's page=2 and
 * rows=15 have to reach the query as @PageIndex and @PageSize.
 */
using Xunit;

namespace Libraries.Tests
{
    public class NewFeesDueSecSeachTests
    {
        [Fact]
        public void SelectFeesDueSeachPagesTheUsersRowsOfTheCommunity()
        {
            string[] sql;
            string answer = Site.Call("Class=NewFeesDueSecSeach&Command=SelectFeesDueSeach&hiIsSQLData=0&CostIDs=&StanIDs=&RoomIDs=&ParkIDs=&RegionSNums=&RoomID=&CustID=&CarparkIDs=&page=2&rows=15", out sql, Site.SignIn.Replace("LoginCommID=3", "LoginCommID=9"));
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_FeesDueSecCutSearch_Filter"));
            Assert.Contains("CommID = 9 ", line);
            // StatType = 0 appears even though no request field sets it.
            Assert.Contains("UserCode = ''admin'' and StatType = 0", line);
            Assert.Contains("@PageSize=15, @PageIndex=2", line);
        }
    }
}
