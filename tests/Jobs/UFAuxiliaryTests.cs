/*
 * List has no name filter here, so the check is on scope and paging. The query stays within
 * community 3 and organisation 0102 from LoginOrganCorp, and page 2 with 5 rows reaches the
 * procedure as @PageSize=5 and @PageIndex=2.
 */
using Xunit;

namespace Libraries.Tests
{
    public class UFAuxiliaryTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=UFAuxiliary&Command=List&page=2&rows=5", out sql, Site.SignIn + ";LoginOrganCorp=0102");
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_UFVoucher_Auxiliary_Filter WHERE"));
            Assert.Contains("isnull(CommID,0) = 3 and isnull(OrganCode,'''') = ''0102''", page);
            Assert.Contains("@PageSize=5, @PageIndex=2", page);
        }
    }
}
