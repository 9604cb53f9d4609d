/*
 * Checks that List pages Tb_HSPR_FeesArrearsType with the requested name as a contains-match. The
 * quotes in the condition are doubled because the query is passed inside a quoted string.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FeesArrearsTypeTests
    {
        [Fact]
        public void ListPagesTheArrearsTypesByName()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesArrearsType&Command=List&ArrearsTypeName=Long&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_HSPR_FeesArrearsType WHERE"));
            Assert.Contains("[ArrearsTypeName] LIKE ''%Long%''", line);
        }
    }
}
