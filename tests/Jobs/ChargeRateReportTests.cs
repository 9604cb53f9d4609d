/*
 * Checks that StartTask queues the charge-rate report job with the projects, the cutoff month and
 * the regions taken from the request.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ChargeRateReportTests
    {
        [Fact]
        public void StartTaskQueuesTheReportWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=ChargeRateReport&Command=StartTask&CommIDs=,3,4,&CutYearMonth=2024-02&RegionSNums=1,2", out sql);
            Assert.Equal("true", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_Job_Begin"));
            // The leading and trailing commas of ",3,4," are dropped, which leaves 3,4.
            Assert.Contains("Proc_ChargeRateReport_Gather_New @CommIds = N''3,4''", line);
            // CutYearMonth 2024-02 becomes the last day of that month, 2024-02-29.
            Assert.Contains("@FeesDueEndDate = N''2024-02-29''", line);
            Assert.Contains("AND RegionSNum IN (1,2)", line);
        }
    }
}
