/*
 * Checks that the borrow-slip list pages only rows not marked deleted whose number contains the
 * request's BorrowNum, and answers an empty grid.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CsCostBorrowTests
    {
        [Fact]
        public void GetCMBorrowListPagesTheLiveSlipsByNumber()
        {
            string[] sql;
            string answer = Site.Call("Class=CsCostBorrow&Command=GetCMBorrowList&BorrowNum=LK01&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM VIEW_TB_CM_BORROWMANAGER_FILTER WHERE"));
            Assert.Contains("ISNULL(IsDelete,0) = 0", line);
            // The quotes appear doubled because the filter travels inside a quoted string.
            Assert.Contains("[BorrowNum] LIKE ''%LK01%''", line);
        }
    }
}
