using Xunit;

namespace Libraries.Tests
{
    public class DistributionTests
    {
        [Fact]
        public void WaitTaskPagesTheUnassignedTasksByNumber()
        {
            string[] sql;
            string answer = Site.Call("Class=Distribution&Command=WaitTask&CommID=5&CommName=&TaskNum=T01&RoomSign=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0, \"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_Incident_Task_CutPageEx"));
            Assert.Contains("FROM View_Incident_Task_Filter WHERE", line);
            Assert.Contains("AND CommID = ''5'' AND TaskNum LIKE ''%T01%''", line);
            Assert.Contains("UserCode=''admin''", line);
        }
    }
}
