/*
 * Checks that the info browse search reads its view filtered by the caller's organ code, an exact
 * type code and a title substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommonInfoBrowseTests
    {
        [Fact]
        public void SearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CommonInfoBrowse&Command=search&TypeCode=T1&Type=2&Title=water&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Common_CommonInfo_Filter"));
            // isnull maps a missing OrganCode to an empty string before it is compared with '01'.
            Assert.Contains("isnull(OrganCode,'''') = ''01''", line);
            Assert.Contains("TypeCode = ''T1''", line);
            Assert.Contains("Title like ''%water%''", line);
        }
    }
}
