/*
 * Checks that StartTask records a task for the signed-in admin and starts a job whose command runs
 * Proc_Statistics_WriteOff with the request's communities, cost IDs and dates; the doubled quotes
 * show the command travels as a string.
 */
using Xunit;

namespace Libraries.Tests
{
    public class WriteOffOrganReportTests
    {
        [Fact]
        public void StartTaskRecordsTheTaskAndStartsTheJobWithTheRequestRange()
        {
            string[] sql;
            string answer = Site.Call("Class=WriteOffOrganReport&Command=StartTask&CommIDs=3,5&CorpCostIDs=11&StartDate=2024-01-01&EndDate=2024-06-30&hCommID=", out sql);
            Assert.Equal("true", answer);
            Assert.Single(sql, l => l.StartsWith("EXEC INSERT INTO [Tb_Task] ") && l.Contains("@UserCode=N'admin'"));
            string job = Assert.Single(sql, l => l.StartsWith("RPC Proc_Job_Begin "));
            Assert.Contains("exec Proc_Statistics_WriteOff @CommIDs=''3,5'',@UserCode=''admin'',@CorpCostIDs=''11'',@StartDate=''2024-01-01'',@EndDate=''2024-06-30''", job);
        }
    }
}
