using Xunit;

namespace Libraries.Tests
{
    public class CheckInRegisterTests
    {
        [Fact]
        public void GetListCheckInRegisterPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CheckInRegister&Command=GetListCheckInRegister&HouseName=A-101&OwnerName=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_Tb_CheckIn_Register_Filter WHERE"));
            Assert.Contains("AND [HouseName] LIKE ''%A-101%''", line);
            Assert.Contains("AND CommID=3", line);
        }
    }
}
