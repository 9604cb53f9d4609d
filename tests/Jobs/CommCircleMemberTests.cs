/*
 * Covers the circle-member list filters, and checks that deleting by ScopeCode removes only the
 * named member.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommCircleMemberTests
    {
        [Fact]
        public void ListPagesTheCirclesMembers()
        {
            string[] sql;
            string answer = Site.Call("Class=CommCircleMember&Command=List&CircleID=C9&CustName=Li&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_HSPR_CommSocialScope_Filter WHERE"));
            // The circle ID is compared as a quoted string.
            Assert.Contains("AND CircleID=''C9''", line);
            Assert.Contains("AND CustName like ''%Li%''", line);
        }

        // Del takes the one member named by its ScopeCode out of the circle; the circle's other members stay
        [Fact]
        public void DelRemovesOnlyTheChosenMember()
        {
            // Two members of circle C35 are seeded straight into the view that List reads.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO View_HSPR_CommSocialScope_Filter (IsDelete, CircleID, CustName, ScopeCode) VALUES (0, 'C35', 'Li', 'S35a'), (0, 'C35', 'Wu', 'S35b')"));
            // Only ScopeCode S35a is removed; S35b in the same circle must remain.
            Assert.Equal("true", Site.Call("Class=CommCircleMember&Command=Del&CircleID=C35&ScopeCode=S35a"));
            string left = Site.Call("Class=CommCircleMember&Command=List&CircleID=C35&CustName=&page=1&rows=10");
            // A total of 1 confirms that exactly one of the two members is left.
            Assert.StartsWith("{\"total\":1,", left);
            Assert.Contains("\"ScopeCode\":\"S35b\"", left);
        }
    }
}
