using Xunit;

namespace Libraries.Tests
{
    public class UFCustTypeTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            // Called without the sign-in cookie, so only the name filter, not the session scope,
            // is asserted.
            string answer = Site.Call("Class=UFCustType&Command=List&CustTypeName=VIP&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_UFVoucher_CustType_Filter WHERE"));
            Assert.Contains("CustTypeName like ''%VIP%''", page);
        }
    }
}
