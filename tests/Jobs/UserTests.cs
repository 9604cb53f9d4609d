using Xunit;

namespace Libraries.Tests
{
    public class UserTests
    {
        [Fact]
        public void UserListPagesTheUsersOfTheDepartmentByName()
        {
            string[] sql;
            string answer = Site.Call("Class=User&Command=UserList&DepCode=0102&UserName=Lee&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM view_Sys_User_Filter WHERE"));
            Assert.Contains("ISNULL(SortDepCode,'''') like ''0102%''", page);
            Assert.Contains("UserName like ''%Lee%''", page);
        }
    }
}
