using Xunit;

namespace Libraries.Tests
{
    public class IncidentLevelSetTests
    {
        [Fact]
        public void GetTaskLevelBrowerDataPagesTheLevelsOfTheTaskType()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentLevelSet&Command=GetTaskLevelBrowerData&SeaTaskType=Urgent&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.StartsWith("RPC Proc_Incident_TaskLevel_CutPage"));
            Assert.Contains("@StrCondition=N' and TaskType=''Urgent''', @PageIndex=1, @PageSize=10", line);
        }
    }
}
