/*
 * Checks the fee searches of the FeesDueSeach handler through their captured SQL. With
 * hiIsSQLData=0 a search only pages rows that were already stored, so no fill procedure runs. The
 * stored rows are selected by the signed-in community and user.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FeesDueSeachTests
    {
        [Fact]
        public void SelectFeesDueSeachPagesTheUsersGeneratedFeesByPhone()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesDueSeach&Command=SelectFeesDueSeach&hiIsSQLData=0&EditBeginDate=2024-01-01&EditEndDate=2024-01-31&CostIDs=&StanIDs=&RoomIDs=&ParkIDs=&MobilePhone=139&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_FeesDueCutSearch_Filter WHERE"));
            Assert.Contains("AND CommID = 3  AND UserCode = ''admin'' and StatType = 0", line);
            Assert.Contains("AND MobilePhone like ''%139%''", line);
            // hiIsSQLData=0 means Proc_HSPR_FeesDueCutSearch_InsInitFees is never called, so only
            // the stored rows are paged.
            Assert.DoesNotContain(sql, l => l.Contains("Proc_HSPR_FeesDueCutSearch_InsInitFees"));
        }

        // a paging request keeps the community, and blank dates add no date range
        [Fact]
        public void AdjustedAndDeletedFeesSearchesStayInTheCommunityAndSkipBlankDates()
        {
            foreach (string search in new[] { "FeesEditSeach", "FeesDelSearch" })
            {
                string[] page, blank;
                Site.Call("Class=FeesDueSeach&Command=" + search + "&hiIsSQLData=0&page=2&rows=10", out page);
                // Assert.Single also requires this paging request to produce exactly one SQL line.
                Assert.Contains("@StrCondition=N'SELECT * FROM view_HSPR_Fees", Assert.Single(page));
                // Page 2 still carries CommID = 3 at the end of the quoted query.
                Assert.Contains(" WHERE 1=1   and CommID = 3 '", Assert.Single(page));
                // This call uses hiIsSQLData=1 and sends every filter field empty.
                Site.Call("Class=FeesDueSeach&Command=" + search + "&hiIsSQLData=1&RegionSNums=&RoomID=&CustID=&BuildSNums=&CostIDs=&StanIDs=&SetBeginDate=&SetEndDate=&EditBeginDate=&EditEndDate=&UserName=&page=1&rows=10", out blank);
                Assert.DoesNotContain(" between ", Assert.Single(blank));
            }
        }
    }
}
