/*
 * Checks that PersonalWork lists and deletes outings for the signed-in admin user. The search
 * filters view_OAPublicWork_PeopleOutWork_Filter by that user, widens EditBeginDate to midnight,
 * and matches OutNote against OutThing.
 */
using Xunit;

namespace Libraries.Tests
{
    public class PersonalWorkTests
    {
        [Fact]
        public void SelectPersonalWorkSeachPagesTheUsersOutings()
        {
            string[] sql;
            string answer = Site.Call("Class=PersonalWork&Command=SelectPersonalWorkSeach&EditBeginDate=2021-05-01&OutNote=bank&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_OAPublicWork_PeopleOutWork_Filter"));
            Assert.Contains("UserCode=''admin''", line);
            Assert.Contains("OutDate >= ''2021-05-01 00:00:00''", line);
            Assert.Contains("OutThing like ''%bank%''", line);
        }

        [Fact]
        public void DelWorkLeaveBrowseDeletesOnlyTheUsersOwnOuting()
        {
            string[] sql;
            // Two outings with the same text, one owned by another user and one by admin, let the
            // test compare the two answers.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO view_OAPublicWork_PeopleOutWork_Filter (InfoID, UserCode, OutThing) VALUES (93621, 'r6Other', 'bank'), (93622, 'admin', 'bank')"));
            // For another user's outing, the call answers false and does not reach the delete
            // procedure.
            Assert.Equal("false", Site.Call("Class=PersonalWork&Command=DelWorkLeaveBrowse&Id=93621", out sql));
            Assert.DoesNotContain(sql, l => l.Contains("Proc_OAPublicWork_PeopleOutWork_Delete"));
            // Admin's own outing is deleted through Proc_OAPublicWork_PeopleOutWork_Delete with
            // its id.
            Assert.Equal("true", Site.Call("Class=PersonalWork&Command=DelWorkLeaveBrowse&Id=93622", out sql));
            Assert.Contains(sql, l => l.Contains("Proc_OAPublicWork_PeopleOutWork_Delete") && l.Contains("93622"));
        }
    }
}
