/*
 * Checks that the organisation list's paged query on its filter view holds the sign-in's community
 * and organisation plus a contains-match on OrganizationName, answering an empty page when nothing
 * matches.
 */
using Xunit;

namespace Libraries.Tests
{
    public class UFOrganizationTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=UFOrganization&Command=List&OrganizationName=East&page=1&rows=10", out sql, Site.SignIn + ";LoginOrganCorp=0102");
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_UFVoucher_Organization_Filter WHERE"));
            Assert.Contains("isnull(CommID,0) = 3 and isnull(OrganCode,'''') = ''0102''", page);
            Assert.Contains("OrganizationName like ''%East%''", page);
        }
    }
}
