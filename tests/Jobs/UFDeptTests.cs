using Xunit;

namespace Libraries.Tests
{
    public class UFDeptTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=UFDept&Command=List&DepName=Sales&page=1&rows=10", out sql, Site.SignIn + ";LoginOrganCorp=0102");
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_UFVoucher_Dept_Filter WHERE"));
            Assert.Contains("isnull(CommID,0) = 3 and isnull(OrganCode,'''') = ''0102''", page);
            // The request field is DepName, not DeptName; the view column keeps that spelling in
            // the contains filter.
            Assert.Contains("DepName like ''%Sales%''", page);
        }
    }
}
