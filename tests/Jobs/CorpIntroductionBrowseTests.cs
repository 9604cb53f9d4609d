/*
 * Checks that the introduction search reads the common info view, fixed to organ code '01', and
 * adds the request's type and title filters.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpIntroductionBrowseTests
    {
        [Fact]
        public void SearchPagesTheIntroductionsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpIntroductionBrowse&Command=search&TypeCode=T1&Title=About&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_Common_CommonInfo_Filter WHERE"));
            // The organ code is not in the request, so the handler supplies it itself.
            Assert.Contains("and OrganCode = ''01''", line);
            Assert.Contains("And TypeCode = ''T1''", line);
            Assert.Contains("And Title like ''%About%''", line);
        }
    }
}
