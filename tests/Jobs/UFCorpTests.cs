/*
 * Checks the UF corporation list and an add, list and delete round trip. The list is scoped to
 * community 3 and to the LoginOrganCorp organisation, and filters UFCorpName by substring. The
 * round trip adds a corporation under organisation 01, finds it by name, reads its IID out of the
 * JSON and deletes it by that id.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    public class UFCorpTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=UFCorp&Command=List&UFCorpName=Acme&page=1&rows=10", out sql, Site.SignIn + ";LoginOrganCorp=0102");
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_UFVoucher_Corp_Filter WHERE"));
            Assert.Contains("isnull(CommID,0) = 3 and isnull(OrganCode,'''') = ''0102''", page);
            Assert.Contains("UFCorpName like ''%Acme%''", page);
        }

        [Fact]
        public void AddedCorpListsAndDeleteWithItsIdRemovesIt()
        {
            string signIn = Site.SignIn + ";LoginOrganCorp=01";   // add writes LoginOrganCode, the list reads LoginOrganCorp
            string list = "Class=UFCorp&Command=List&UFCorpName=oaufCorp&page=1&rows=10";
            // IID is left empty on add, so the database assigns the id that the list then reports.
            Assert.Equal("true", Site.Call("Class=UFCorp&Command=add&IID=&UFCorpID=C93&UFCorpCode=93&UFCorpName=oaufCorp&UFCorpPID=", signIn));
            string listed = Site.Call(list, signIn);
            Assert.StartsWith("{\"total\":1,", listed);
            // Takes the digits after the first "IID": in the list answer; a single match is
            // certain because the total was 1.
            string id = Regex.Match(listed, "\"IID\":(\\d+)").Groups[1].Value;
            // Delete answers true followed by a message after the bar, and the same list must then
            // return an empty page.
            Assert.Equal("true|删除成功", Site.Call("Class=UFCorp&Command=delete&IID=" + id, signIn));
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call(list, signIn));
        }
    }
}
