/*
 * Checks that OrganizationBrowse's add command inserts the text through
 * Proc_Common_Organization_Base_Insert, with xxgg URL-decoded into @Content (%20 becomes a space)
 * and iid passed as @IID.
 */
using Xunit;

namespace Libraries.Tests
{
    public class OrganizationBrowseTests
    {
        [Fact]
        public void SaveInsertsTheOrganisationText()
        {
            string[] sql;
            string answer = Site.Call("Class=OrganizationBrowse&Command=add&iid=5&xxgg=About%20us", out sql);
            Assert.Equal("true", answer);
            string line = Assert.Single(sql, l => l.Contains("Proc_Common_Organization_Base_Insert"));
            Assert.Contains("@Content=N'About us'", line);
            Assert.Contains("@IID=5", line);
        }
    }
}
