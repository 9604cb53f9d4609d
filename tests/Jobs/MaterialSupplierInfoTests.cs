using Xunit;

namespace Libraries.Tests
{
    public class MaterialSupplierInfoTests
    {
        [Fact]
        public void SelSupplierInfoPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=MaterialSupplierInfo&Command=SelSupplierInfo&OrganCode=0102&SupplierName=Acme&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_SupplierInfoList"));
            Assert.Contains("OrganCode like ''%0102%''", line);
            Assert.Contains("SupplierName like ''%Acme%''", line);
        }
    }
}
