/*
 * Checks the vacant-room fee waiver report jobs: starting a task records it in Tb_Task and begins
 * a job that runs the detail procedure, and asking for head-office progress ends the job once the
 * task is complete.
 */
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
            // The community is 8 from CommIDs, with hCommID left empty; StartDate 2024-03 splits
            // into year 2024 and month 03, just as it became the first of the month above.
            Assert.Contains("@CommID=''8'',@CostID=''5'',@StartYear=''2024'',@StartMonth=''03''", job);
        }

        [Fact]
        public void TakeProgressCorpSumEndsTheHeadOfficeJobWhenDone()
        {
            // A seeded task whose Curr equals its Amount (100 of 100) stands for a finished job.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Task (Id, UserCode, TaskName, Curr, Amount) VALUES ('rv-1', 'admin', '总公司业主空置房物业服务费减收汇总表', 100, 100)"));
            string[] sql;
            Site.Call("Class=CustVacantRoomPropertyServiceWaivers&Command=TakeProgressCorpSum&StartDate=2024", out sql);
            Assert.Contains("@JobName=N'2024总公司业主空置房物业服务费减收汇总表'", Assert.Single(sql, l => l.StartsWith("RPC Proc_Job_End")));
        }
    }
}
