/*
 * Checks that PaperTypeManage's delete passes TypeCode 0009 as an N-prefixed string, which keeps
 * its leading zeros, to Proc_Common_PaperType_Base_Delete, and answers true.
 */
using Xunit;

namespace Libraries.Tests
{
    public class PaperTypeManageTests
    {
        [Fact]
        public void DeleteRemovesTheRequestedType()
        {
            string[] sql;
            string answer = Site.Call("Class=PaperTypeManage&Command=delete&TypeCode=0009", out sql);
            Assert.Equal("true", answer);
            string line = Assert.Single(sql, l => l.Contains("Proc_Common_PaperType_Base_Delete"));
            Assert.Contains("@TypeCode=N'0009'", line);
        }
    }
}
