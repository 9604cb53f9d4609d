using Xunit;

namespace Libraries.Tests
{
    public class CommActivityTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            // The empty dates, CustName and isRun=-1 add no filter that the test checks.
            string answer = Site.Call("Class=CommActivity&Command=List&CommID=3&ActivitiesType=Sport&ActivitiesTheme=Run&CustName=&ActivitiesStartDate=&ActivitiesEndDate=&IsDelete=0&isRun=-1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM VIEW_HSPR_CommActivities_Filter WHERE"));
            Assert.Contains("AND CommID=3", line);
            Assert.Contains("AND ActivitiesType=''Sport''", line);
            Assert.Contains("AND ActivitiesTheme like ''%Run%''", line);
            // IsDelete=0 also keeps rows whose IsDelete is null.
            Assert.Contains("AND (IsDelete=0 or IsDelete is null)", line);
        }
    }
}
