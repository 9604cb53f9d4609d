/*
 * Checks that the task-level browser passes a condition built from SeaTaskType to its paging
 * procedure. It also runs one usual-info row through its full life: add, list, edit by UsualCode,
 * delete. The list query is reused to observe each step.
 */
using System.Text.RegularExpressions;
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
            // StartsWith picks the RPC line of the paging procedure, whose parameters follow the
            // condition in index-then-size order.
            string line = Assert.Single(sql, l => l.StartsWith("RPC Proc_Incident_TaskLevel_CutPage"));
            Assert.Contains("@StrCondition=N' and TaskType=''Urgent''', @PageIndex=1, @PageSize=10", line);
        }

        // the edit and the delete name the row by its UsualCode (Proc_Incident_UsualUpdate, _UsualDelete)
        [Fact]
        public void SaveUsualInfoDataEditsTheRowItAddedAndDeleteUsualInfoDataRemovesIt()
        {
            const string list = "Class=IncidentLevelSet&Command=GetUsualInfoData&SeaInfoType=Reply&SeaInfoContent=Thanks&page=1&rows=10";
            // An empty UsualCode takes the add path, which has its own success message.
            Assert.Equal("true|新增成功", Site.Call("Class=IncidentLevelSet&Command=SaveUsualInfoData&UsualCode=&InfoType=Reply&InfoSort=1&InfoContent=Thanks"));
            // The code is taken from the list JSON as a 36-character hex-and-dash value. If
            // nothing matches, it stays empty and the edit below would take the add path and fail
            // its assertion.
            string code = Regex.Match(Site.Call(list), "\"UsualCode\":\"([0-9a-f-]{36})\"").Groups[1].Value;
            Assert.Equal("true|编辑成功", Site.Call("Class=IncidentLevelSet&Command=SaveUsualInfoData&UsualCode=" + code + "&InfoType=Reply&InfoSort=1&InfoContent=ThanksAgain"));
            string edited = Site.Call(list);
            // A total of 1 shows the edit changed the existing row rather than adding a second
            // one.
            Assert.StartsWith("{\"total\":1,", edited);
            Assert.Contains("\"InfoContent\":\"ThanksAgain\"", edited);
            Assert.Equal("true|删除成功", Site.Call("Class=IncidentLevelSet&Command=DeleteUsualInfoData&UsualCode=" + code));
            // After the delete the filtered list is empty again.
            Assert.StartsWith("{\"total\":0,", Site.Call(list));
        }
    }
}
