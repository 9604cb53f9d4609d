/*
 * Checks that StartTask queues the charge statistics as a background job, covering the months up
 * to the chosen one.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ChargeAmontStaticTests
    {
        [Fact]
        public void StartTaskQueuesTheStatisticsForTheChosenMonth()
        {
            string[] sql;
            string answer = Site.Call("Class=ChargeAmontStatic&Command=StartTask&ChargeYear=2024&ChargeMode=Cash&ChargeMonth=2&CommIDs=3,4&FlagKeyAll=1", out sql);
            // The answer is only "true"; the work itself is queued through Proc_Job_Begin.
            Assert.Equal("true", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_Job_Begin"));
            Assert.Contains("Proc_HSPR_ChargeAmontStatic_Static", line);
            // Year 2024 and month 2 give a range from 2024-1-1 to 2024-02-29 23:59:59; 2024 is a
            // leap year, so February ends on the 29th.
            Assert.Contains("@StartDate=''2024-1-1 0:00:00'',@EndDate=''2024-02-29 23:59:59''", line);
            Assert.Contains("@CommIDs=''3,4''", line);
            Assert.Contains("@ChargeMode=''Cash''", line);
        }
    }
}
