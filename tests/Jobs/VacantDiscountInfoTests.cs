/*
 * Checks that GetList pages the vacant-discount table under alias V, narrowing it to the community
 * given in CommIds and to standards containing the request's VacantDiscountStandard text.
 */
using Xunit;

namespace Libraries.Tests
{
    public class VacantDiscountInfoTests
    {
        [Fact]
        public void GetListPagesTheCommunityDiscountsByStandard()
        {
            string[] sql;
            string answer = Site.Call("Class=VacantDiscountInfo&Command=GetList&CommIds=3&VacantDiscountStandard=Half&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM Tb_HSPR_VacantDiscountInfo V WHERE"));
            Assert.Contains("and V.CommID = 3", page);
            Assert.Contains("V.VacantDiscountStandard like ''%Half%''", page);
        }
    }
}
