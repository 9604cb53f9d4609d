using Xunit;

namespace Libraries.Tests
{
    public class BankSurrTLAuditTests
    {
        // the pager's total is the count of all the batch's records, not of the page shown
        [Fact]
        public void DetailSearchTotalCountsAllPages()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_BankRecordBatch (SurrID, Amount, CommID) VALUES ('93531', 1, 9353), ('93531', 2, 9353), ('93531', 3, 9353), ('93531', 4, 9353), ('93531', 5, 9353)"));
            Assert.StartsWith("{\"total\":5,", Site.Call("Class=BankSurrTLAudit&Command=DetailSearch&CommID=9353&SurrID=93531&page=1&rows=2"));
        }
    }
}
