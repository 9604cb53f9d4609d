using Xunit;

namespace Libraries.Tests
{
    public class CustVacantRoomPropertyServiceWaiversTests
    {
        [Fact]
        public void StartTaskRegistersTheTaskAndQueuesTheDetailReportForTheMonth()
        {
            string[] sql;
            string answer = Site.Call("Class=CustVacantRoomPropertyServiceWaivers&Command=StartTask&StartDate=2024-03&CostID=5&hCommID=&CommIDs=8", out sql);
            Assert.Equal("true", answer);
            Assert.Contains(sql, l => l.StartsWith("EXEC INSERT INTO [Tb_Task]") && l.Contains("@TaskName=N'业主空置房物业服务费减收明细表'"));
            string job = Assert.Single(sql, l => l.StartsWith("RPC Proc_Job_Begin"));
            Assert.Contains("Proc_StatisReport_CustVacantRoomPropertyServiceWaiversDetails", job);
            Assert.Contains("@FeesDueStartDate=''2024-03-01 00:00:00''", job);
            Assert.Contains("@CommID=''8'',@CostID=''5'',@StartYear=''2024'',@StartMonth=''03''", job);
        }
    }
}
