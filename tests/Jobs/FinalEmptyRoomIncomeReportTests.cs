/*
 * Checks that StartTask registers a Tb_Task row with the report's title and queues one
 * Proc_Job_Begin call that runs Proc_Statistics_EmptyRoomFeesIncome.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FinalEmptyRoomIncomeReportTests
    {
        [Fact]
        public void StartTaskRegistersTheTaskAndQueuesTheReportForTheMonth()
        {
            string[] sql;
            string answer = Site.Call("Class=FinalEmptyRoomIncomeReport&Command=StartTask&StartDate=2024-03&CorpCostIDs=5&CommIDs=8&hCommID=", out sql);
            Assert.Equal("true", answer);
            Assert.Contains(sql, l => l.StartsWith("EXEC INSERT INTO [Tb_Task]") && l.Contains("@TaskName=N'空置房物业服务费收入情况表'"));
            string job = Assert.Single(sql, l => l.StartsWith("RPC Proc_Job_Begin"));
            Assert.Contains("Proc_Statistics_EmptyRoomFeesIncome", job);
            // StartDate is split at the dash into @Year and @Month, and the month keeps its
            // leading zero.
            Assert.Contains("@Year=''2024'',@Month=''03''", job);
            // The CommIDs value 8 reaches the procedure as @RoleCode.
            Assert.Contains("@RoleCode=''8''", job);
            Assert.Contains("@CorpCostIDs=''5''", job);
        }
    }
}
