using Xunit;

namespace Libraries.Tests
{
    public class ReceiptRevokeTests
    {
        [Fact]
        public void ReceiptRevokeListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=ReceiptRevoke&Command=ReceiptRevokeList&WareHouseName=Main&UserName=&ReceiptSign=RK01&ReceiptStartDate=2021-01-01&ReceiptEndDate=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_Tb_Mt_ReceiptRevoke_Filter"));
            Assert.Contains("WareHouseName  LIKE ''%Main%''", line);
            Assert.Contains("ReceiptSign  LIKE ''%RK01%''", line);
            Assert.Contains("ReceiptDate>=''2021-01-01''", line);
        }
    }
}
