/*
 * Checks that the activity list pages its view, limited to the caller's non-deleted activities,
 * with an exact category and a theme substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommActivityNewTests
    {
        [Fact]
        public void CommActivityListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CommActivityNew&Command=CommActivityList&ActivityCategory=Party&ActivityTheme=Spring&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_HSPR_CommActivities_New_Filete WHERE"));
            Assert.Contains("AND CommId=3 AND IsDelete=0", line);
            // The category must match exactly; only the theme is matched as a substring.
            Assert.Contains("AND ActivitiesCategory=''Party''", line);
            Assert.Contains("AND ActivitiesTheme LIKE ''%Spring%''", line);
        }
    }
}
