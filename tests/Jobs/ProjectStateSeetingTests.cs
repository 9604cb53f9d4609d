using Xunit;

namespace Libraries.Tests
{
    public class ProjectStateSeetingTests
    {
        [Fact]
        public void SaveInsertsANewStateWithTheRequestValues()
        {
            string[] sql;
            string answer = Site.Call("Class=ProjectStateSeeting&Command=Save&ID=&TypeName=待审&ParentID=p1&Sort=2", out sql);
            Assert.Equal("{\"result\":false,\"errType\":0,\"msg\":null,\"data\":null}", answer); // the stand-in affects no rows
            string line = Assert.Single(sql);
            Assert.StartsWith("BATCH INSERT INTO Tb_HSPR_ProjectStateSeeting([ID],[ParentID],[TypeName],[Sort],[AddUserCode],[AddTime]) VALUES(", line);
            Assert.Contains(",N'p1',N'待审',2,N'admin',", line);
        }
    }
}
