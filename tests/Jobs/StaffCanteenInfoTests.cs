/*
 * GetList takes its community from the sign-in rather than the query, so P.CommID is 3. PayName is
 * a substring match and IsBusiness a bare numeric comparison, both on the table aliased P.
 */
using Xunit;

namespace Libraries.Tests
{
    public class StaffCanteenInfoTests
    {
        [Fact]
        public void GetListPagesTheTableWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=StaffCanteenInfo&Command=GetList&PayName=Lunch&IsBusiness=1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_HSPR_StaffCanteen"));
            Assert.Contains("P.CommID = 3", line);
            Assert.Contains("P.PayName like  ''%Lunch%''", line);
            Assert.Contains("P.IsBusiness =1", line);
        }
    }
}
