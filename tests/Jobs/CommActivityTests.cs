/*
 * Checks the community activity list query and that changes to an activity are limited to the
 * signed-in community.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommActivityTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CommActivity&Command=List&CommID=3&ActivitiesType=Sport&ActivitiesTheme=Run&CustName=&ActivitiesStartDate=&ActivitiesEndDate=&IsDelete=0&isRun=-1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // Exactly one statement reads the filter view, and quoted values appear doubled, as
            // inside a T-SQL string literal.
            string line = Assert.Single(sql, l => l.Contains("FROM VIEW_HSPR_CommActivities_Filter WHERE"));
            Assert.Contains("AND CommID=3", line);
            Assert.Contains("AND ActivitiesType=''Sport''", line);
            Assert.Contains("AND ActivitiesTheme like ''%Run%''", line);
            Assert.Contains("AND (IsDelete=0 or IsDelete is null)", line);
        }

        // an activity of another community is not edited, deleted, shielded or ended
        [Fact]
        public void EditDelShieldAndIsRunLeaveAnotherCommunitysActivity()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_CommActivities (ActivitiesID, CommID) VALUES ('act9402', 9402)"));
            string[] sql;
            // Each command runs under the default sign-in of community 3 against an activity of
            // community 9402, and each must answer false and call no CommActivities procedure.
            foreach (string command in new[] { "Save&OpType=edit", "Del", "Shield", "IsRun" })
            {
                Assert.StartsWith("false", Site.Call("Class=CommActivity&Command=" + command + "&ActivitiesID=act9402", out sql));
                Assert.DoesNotContain(sql, l => l.Contains("Proc_HSPR_CommActivities_"));
            }
            // Signed in as community 9402 itself, the same delete answers true, so the refusals
            // above come from the community check and not from a missing row.
            Assert.Equal("true", Site.Call("Class=CommActivity&Command=Del&ActivitiesID=act9402", Site.SignIn.Replace("LoginCommID=3", "LoginCommID=9402")));
        }
    }
}
