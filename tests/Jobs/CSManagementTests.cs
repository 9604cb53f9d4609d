using Xunit;

namespace Libraries.Tests
{
    public class CSManagementTests
    {
        [Fact]
        public void GetSupplierListPagesTheSuppliersWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CSManagement&Command=GetSupplierList&OrganName=&CommName=&BussName=clean&ContactPhone=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_Management_Supplier_Filter"));
            Assert.Contains("BussName like ''%clean%''", line);
            Assert.Contains("WHERE UserCode=''admin''", line);
        }
    }
}
