/*
 * Checks that deleting a type calls the delete procedure with the requested TypeCode and answers
 * "true".
 */
using Xunit;

namespace Libraries.Tests
{
    public class ManageTypeManageTests
    {
        [Fact]
        public void DeleteRemovesTheRequestedType()
        {
            string[] sql;
            string answer = Site.Call("Class=ManageTypeManage&Command=delete&TypeCode=0005", out sql);
            Assert.Equal("true", answer);
            string line = Assert.Single(sql, l => l.Contains("Proc_Common_ManageSystemType_Base_Delete"));
            Assert.Contains("@TypeCode=N'0005'", line);
        }
    }
}
