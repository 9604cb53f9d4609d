/*
 * Checks that OffsetPreCosts' StartTask queues a job rather than running the offset.
 * Proc_Job_Begin carries the offset procedure call as text, with the signed-in community and the
 * requested period, and a row is also inserted into Tb_Task.
 */
using Xunit;

namespace Libraries.Tests
{
    public class OffsetPreCostsTests
    {
        [Fact]
        public void StartTaskQueuesTheOffsetJobWithTheRequestPeriod()
        {
            string[] sql;
            string answer = Site.Call("Class=OffsetPreCosts&Command=StartTask&CreYear1=2021&CreMonth1=1&CreYear2=2021&CreMonth2=3&RoomID=88&CostIDs=5,6", out sql);
            Assert.Equal("true", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_Job_Begin"));
            Assert.Contains("Proc_HSPR_Fees_OffsetPrec @CommID=3", line);
            // Year 2021 month 1 to year 2021 month 3 becomes the first day of January through the
            // last day of March.
            Assert.Contains("@StartDate=''2021-01-01'',@EndDate=''2021-03-31''", line);
            Assert.Contains("@CostIDs=''5,6''", line);
            Assert.Contains("@RoomID = 88", line);
            Assert.Contains(sql, l => l.StartsWith("EXEC INSERT INTO [Tb_Task]") && l.Contains("@TaskName=N'费用预交冲抵处理'"));
        }
    }
}
