/*
 * Checks that the subject-type list pages its filter view with a contains-match on
 * SubjectTypeName; the call adds no sign-in values, and only the name filter is checked.
 */
using Xunit;

namespace Libraries.Tests
{
    public class UFSubjectTypeTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=UFSubjectType&Command=List&SubjectTypeName=Asset&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_UFVoucher_SubjectType_Filter WHERE"));
            Assert.Contains("SubjectTypeName like ''%Asset%''", page);
        }
    }
}
