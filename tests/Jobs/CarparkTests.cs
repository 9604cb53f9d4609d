/*
 * Checks that the carpark search calls its filter procedure with the name both as its own
 * parameter and inside the extra-SQL text.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CarparkTests
    {
        [Fact]
        public void SearchFiltersTheCarparksByName()
        {
            string[] sql;
            string answer = Site.Call("Class=Carpark&Command=search&CarparkName=East", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_HSPR_Carpark_Base_Filter"));
            Assert.Contains("@CarparkName=N'East'", line);
            // CommID 3 is not in the request, so it comes from outside it; the name filter is a
            // substring LIKE with escaped quotes.
            Assert.Contains("@SQLEx=N'  and CommID = 3  And CarparkName like ''%East%'''", line);
        }
    }
}
