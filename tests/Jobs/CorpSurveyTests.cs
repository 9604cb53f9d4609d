/*
 * Checks that the survey search filters the session's company and the heading, and answers an
 * empty grid.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpSurveyTests
    {
        [Fact]
        public void SearchPagesTheCorpsSurveysByHeading()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpSurvey&Command=search&SurveyHeading=Service&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_Corp_Survey WHERE"));
            // No CorpID is in the request, so the company filter comes from the session.
            Assert.Contains("AND CorpID = 1", line);
            Assert.Contains("AND SurveyHeading like ''%Service%''", line);
        }
    }
}
