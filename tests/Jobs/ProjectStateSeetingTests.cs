/*
 * Checks that Save with an empty ID inserts a new state in one batch statement, records admin as
 * the adding user and answers a result object. It then checks that GetList returns the saved
 * values.
 */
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
            Assert.Equal("{\"result\":true,\"errType\":0,\"msg\":null,\"data\":null}", answer);
            string line = Assert.Single(sql);
            Assert.StartsWith("BATCH INSERT INTO Tb_HSPR_ProjectStateSeeting([ID],[ParentID],[TypeName],[Sort],[AddUserCode],[AddTime]) VALUES(", line);
            // Sort is written as the number 2, while the text fields are N-prefixed literals.
            Assert.Contains(",N'p1',N'待审',2,N'admin',", line);
            Assert.Contains("\"ParentID\":\"p1\",\"Sort\":2,\"TypeName\":\"待审\"", Site.Call("Class=ProjectStateSeeting&Command=GetList"));
        }
    }
}
