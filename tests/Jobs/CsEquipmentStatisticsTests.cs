/*
 * Checks that a search on equipment statistics answers an empty string without sending any SQL.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CsEquipmentStatisticsTests
    {
        [Fact]
        public void OperateAnswersNothingAndQueriesNothing()
        {
            string[] sql;
            string answer = Site.Call("Class=CsEquipmentStatistics&Command=search&page=1&rows=10", out sql);
            Assert.Equal("", answer);
            Assert.Empty(sql);
        }
    }
}
