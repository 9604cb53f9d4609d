/*
 * Calls RoleList with a department code and a role name. The single query on the role view must
 * match SortDepCode by prefix, so 0103 matches any code that begins with it, and must match
 * RoleName by substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class RoleTests
    {
        [Fact]
        public void RoleListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Role&Command=RoleList&DepCode=0103&IsLevel=1&RoleName=clerk&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Sys_Role_Filter"));
            Assert.Contains("SortDepCode like ''0103%''", line);
            Assert.Contains("RoleName like ''%clerk%''", line);
        }
    }
}
