/*
 * Checks that the survey list pages its view with the project, compared as a quoted string, and a
 * heading substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommSurveyTests
    {
        [Fact]
        public void ListPagesTheSurveysWithTheRequestFilters()
        {
            string[] sql;
            // IsShow -1 and an empty issue date are sent; the test asserts only on the project and
            // heading conditions.
            string answer = Site.Call("Class=CommSurvey&Command=List&CommID=3&SurveyHeading=Happy&IssueDate=&IsShow=-1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_Survey_Filter WHERE"));
            Assert.Contains("AND CommID=''3''", line);
            Assert.Contains("AND SurveyHeading like ''%Happy%''", line);
        }
    }
}
