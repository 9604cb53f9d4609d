/*
 * Checks that the Intra_Contacts search pages the phone-list view. CompanyName is passed to LIKE
 * without wildcards, and KeyWord becomes a contains-match on TelNum.
 */
using Xunit;

namespace Libraries.Tests
{
    public class Intra_ContactsTests
    {
        [Fact]
        public void SearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Intra_Contacts&Command=search&KeyWord=abc&CompanyName=CoX&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Common_TelList_Filter"));
            Assert.Contains("CompanyName LIKE ''CoX''", line);
            Assert.Contains("TelNum like ''%abc%''", line);
        }
    }
}
