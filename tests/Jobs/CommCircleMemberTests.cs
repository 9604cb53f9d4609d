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
            Assert.Contains("AND CircleID=''C9''", line);
            Assert.Contains("AND CustName like ''%Li%''", line);
        }
    }
}
