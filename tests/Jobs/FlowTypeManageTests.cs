/*
 * Checks that InsUpdate takes the one changed flow type from the escaped changeRows JSON. It must
 * make exactly one Proc_Common_FlowType_Base_ call, the Update, passing the code and name as N''
 * strings.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FlowTypeManageTests
    {
        [Fact]
        public void InsUpdateUpdatesTheChangedTypes()
        {
            string[] sql;
            string answer = Site.Call("Class=FlowTypeManage&Command=InsUpdate&changeRows=" + System.Uri.EscapeDataString("[{\"TypeCode\":\"0004\",\"TypeName\":\"Approvals\"}]"), out sql);
            Assert.Equal("true", answer);
            string line = Assert.Single(sql, l => l.StartsWith("RPC Proc_Common_FlowType_Base_"));
            Assert.Equal("RPC Proc_Common_FlowType_Base_Update @TypeCode=N'0004', @TypeName=N'Approvals'", line);
        }
    }
}
