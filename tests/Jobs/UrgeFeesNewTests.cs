/*
 * Checks the UrgeFeesNew commands by calling them with query strings and then reading the JSON
 * answer and the SQL the call logged. The LoadCorpData tests first seed rows into the detail view
 * and then count the rows that match.
 */
using Xunit;

namespace Libraries.Tests
{
    public class UrgeFeesNewTests
    {
        [Fact]
        public void ArrearsReasonBrowsePagesTheCommunityPlansInTheMonthRange()
        {
            string[] sql;
            // The months 3 to 6 of 2024 become a span of whole days. The start is the first of
            // March at midnight, and the end is 30 June at 23:59:59, the last second of the last
            // month.
            string answer = Site.Call("Class=UrgeFeesNew&Command=ArrearsReasonBrowse&nYear1=2024&nMonth1=3&nYear2=2024&nMonth2=6&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string call = Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_ArrearsReason_CutPage "));
            Assert.Contains("and ISUrgeFees=1  and CommID = 3", call);
            // The filter travels inside a string argument of the paging procedure, so its quotes
            // show up doubled.
            Assert.Contains("FeesStartDate >= ''2024-03-01 00:00:00''", call);
            Assert.Contains("FeesEndDate <= ''2024-06-30 23:59:59''", call);
        }

        // several cost items come as one comma list
        [Fact]
        public void LoadCorpDataFindsEachPickedCostItem()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO view_HSPR_UrgeFeesGenerateDetail (IID, CommID, ISUrgeFees, CostID) VALUES (93711, 3, '是', 93711), (93712, 3, '是', 93712)"));
            Assert.StartsWith("{\"total\":2,", Site.Call("Class=UrgeFeesNew&Command=LoadCorpData&CostIDs=93711,93712&page=1&rows=10"));
        }

        // urge cut-off date range, regions and room states picked on the page
        [Fact]
        public void LoadCorpDataKeepsOnlyTheRowsOfTheCutDateRangeRegionsAndRoomStates()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO view_HSPR_UrgeFeesGenerateDetail (IID, CommID, ISUrgeFees, CutEndDate, RegionSNum, RoomState) VALUES " +
                "(93721, 3, '是', '2024-05-10 23:59:59', 7, 2), (93722, 3, '是', '2024-06-10 23:59:59', 7, 2), (93723, 3, '是', '2024-05-10 23:59:59', 9, 2), (93724, 3, '是', '2024-05-10 23:59:59', 8, 4)"));
            // Only 93721 of the four seeded rows passes the filters. 93722 falls in June, 93723
            // has region 9, and 93724 has room state 4.
            Assert.StartsWith("{\"total\":1,", Site.Call("Class=UrgeFeesNew&Command=LoadCorpData&CutDueDate1=2024-05-01&CutDueDate2=2024-05-31&RegionSNums=7,8&RoomStates=2,3&page=1&rows=10"));
        }
    }
}
