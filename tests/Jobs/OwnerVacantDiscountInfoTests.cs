/*
 * Checks GetList's filters on Tb_HSPR_OwnerVacantDiscountInfo, then that an inserted row can be
 * found again. CommIds filters by exact community, while CollectProportion, though a number, is
 * matched as text with LIKE.
 */
using Xunit;

namespace Libraries.Tests
{
    public class OwnerVacantDiscountInfoTests
    {
        [Fact]
        public void GetListPagesTheTableWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=OwnerVacantDiscountInfo&Command=GetList&CommIds=12&CollectProportion=50&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_HSPR_OwnerVacantDiscountInfo"));
            Assert.Contains("O.CommID = 12", line);
            Assert.Contains("O.CollectProportion like ''%50%''", line);
        }

        [Fact]
        public void InsertedDiscountIsFoundByItsProportion()
        {
            // Insert takes no community field, yet the row is found under CommIds=3, the signed-in
            // community. The uncommon value 23.0917 is what the LIKE filter picks it out by.
            Assert.Equal("true", Site.Call("Class=OwnerVacantDiscountInfo&Command=Insert&CollectProportion=23.0917"));
            Assert.Contains("\"total\":1", Site.Call("Class=OwnerVacantDiscountInfo&Command=GetList&CommIds=3&CollectProportion=23.0917&page=1&rows=10"));
        }
    }
}
