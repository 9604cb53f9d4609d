/*
 * Checks the magazine type search by name and that a company's types are kept apart from another
 * company's.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpMagazineTypeBrowseTests
    {
        [Fact]
        public void SearchPagesTheMagazineTypesByName()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpMagazineTypeBrowse&Command=search&TypeName=Weekly&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_Corp_MagazineType WHERE"));
            // The first test checks only the name filter in the logged query.
            Assert.Contains("And TypeName like ''%Weekly%''", line);
        }

        // a company's search lists its own categories, not another company's
        [Fact]
        public void SearchListsTheCompanysOwnTypes()
        {
            string[] sql;
            // Company 2 adds a type with a name used only here.
            Assert.Equal("true", Site.Call("Class=CorpMagazineTypeBrowse&Command=add&TypeName=r2Mag", out sql, "LoginUserCode=admin;LoginCommID=3;LoginCorpID=2"));
            // The same company finds exactly that one type.
            Assert.StartsWith("{\"total\":1,", Site.Call("Class=CorpMagazineTypeBrowse&Command=search&TypeName=r2Mag&page=1&rows=10", out sql, "LoginUserCode=admin;LoginCommID=3;LoginCorpID=2"));
            // The default session's company 1 finds none, so search is limited to the session's
            // company.
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=CorpMagazineTypeBrowse&Command=search&TypeName=r2Mag&page=1&rows=10", out sql));
        }
    }
}
