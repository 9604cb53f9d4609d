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
    }
}
