/*
 * Checks that the watch search pages its filter view for the signed-in community 3, turns TypeID
 * 7,9 into an OR group of equalities and keeps watches dated on or after WatchDate.
 */
using Xunit;

namespace Libraries.Tests
{
    public class WatchArrangementTests
    {
        [Fact]
        public void SearchPagesTheCommunityWatchesByTypeAndDate()
        {
            string[] sql;
            string answer = Site.Call("Class=WatchArrangement&Command=search&TypeID=7,9&WatchDate=2024-05-01&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_HSPR_WatchArrangements_Filter WHERE"));
            Assert.Contains("And CommID = 3", page);
            Assert.Contains("OR TypeID = 7 OR TypeID = 9 )", page);
            Assert.Contains("WatchDate >= ''2024-05-01''", page);
        }
    }
}
