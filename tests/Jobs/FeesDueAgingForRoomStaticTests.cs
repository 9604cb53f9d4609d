/*
 * Checks that StartTask stores each request value as a parameter row and registers one Tb_Task row
 * that runs Proc_Statistics_FeesDueAgingForRoomStatic.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FeesDueAgingForRoomStaticTests
    {
        [Fact]
        public void StartTaskKeepsTheParametersAndRegistersTheAgingJob()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesDueAgingForRoomStatic&Command=StartTask&CommIDs=5&CorpCostIDs=7&FeesEndDate=2024-06-30&hCommID=", out sql);
            Assert.Equal("true", answer);
            Assert.Contains(sql, l => l.Contains("insert into Tb_Sys_LineUpParameter") && l.EndsWith("@KeyName=N'FeesEndDate', @ValueStr=N'2024-06-30'"));
            string task = Assert.Single(sql, l => l.StartsWith("EXEC INSERT INTO [Tb_Task]"));
            // The signed-in user is added as @UserCode between the community and cost arguments,
            // and each value is wrapped in *9* markers.
            Assert.Contains("exec Proc_Statistics_FeesDueAgingForRoomStatic @CommIDs=*9*5*9*,@UserCode=*9*admin*9*,@CorpCostIDs=*9*7*9*,@FeesEndDate=*9*2024-06-30*9*", task);
        }
    }
}
