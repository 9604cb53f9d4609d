/*
 * Checks ReceiptRevoke's list filters and that a bill saved through SaveBill shows up in
 * GetBillList. The list turns the warehouse name and receipt sign into contains-matches and the
 * start date into a lower bound on ReceiptDate.
 */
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

        [Fact]
        public void SavedBillIsFoundByItsSupplier()
        {
            // HidOpType=add makes this save an insert. The bill is then found by supplier name
            // alone, with every other list field left empty.
            Assert.Equal("true", Site.Call("Class=ReceiptRevoke&Command=SaveBill&HidOpType=add&StorageId=H23aRK&BillNum=9023&BillDate=2024-02-01&SupplierName=H23a Supplier&BillPrice=12.5"));
            string list = Site.Call("Class=ReceiptRevoke&Command=GetBillList&BillNum=&BillDate=&SupplierName=H23a Supplier&StorageId=&BillPrice=&IsPayment=&page=1&rows=10");
            Assert.Contains("\"total\":1", list);
            // The price comes back as the JSON number 12.5, not as a string.
            Assert.Contains("\"BillPrice\":12.5", list);
        }
    }
}
