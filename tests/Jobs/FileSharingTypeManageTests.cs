/*
 * Checks that InsUpdate reads changeRows as a URL-escaped JSON array. For the one changed row it
 * must make exactly one Proc_Common_FileSharingType_Base_ call, the Update, passing the code and
 * name as N'' strings.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FileSharingTypeManageTests
    {
        [Fact]
        public void InsUpdateUpdatesTheChangedTypes()
        {
            string[] sql;
            string answer = Site.Call("Class=FileSharingTypeManage&Command=InsUpdate&changeRows=" + System.Uri.EscapeDataString("[{\"TypeCode\":\"0003\",\"TypeName\":\"Manuals\"}]"), out sql);
            Assert.Equal("true", answer);
            string line = Assert.Single(sql, l => l.StartsWith("RPC Proc_Common_FileSharingType_Base_"));
            Assert.Equal("RPC Proc_Common_FileSharingType_Base_Update @TypeCode=N'0003', @TypeName=N'Manuals'", line);
        }
    }
}
