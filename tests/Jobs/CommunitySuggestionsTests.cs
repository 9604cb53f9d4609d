/*
 * Checks that the suggestion list reads the table for the caller's project, with the customer ID
 * and reply state from the request.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommunitySuggestionsTests
    {
        [Fact]
        public void GetCommunitySuggestionsListPagesTheSuggestionsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CommunitySuggestions&Command=getCommunitySuggestionsList&CustID=77&ReplyStats=1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_HSPR_CommunitySuggestions WHERE"));
            Assert.Contains("and CommID = 3", line);
            // CustID is compared unquoted, while ReplyStats is compared as the quoted string '1'.
            Assert.Contains("and CustID  =77", line);
            Assert.Contains("and ReplyStats=''1''", line);
        }
    }
}
