/*
 * Tests the WorkFlowManage commands for flow sorts. Search loads the children of a sort or filters
 * sorts by name, Save adds a sort and answers it as a tree node, and Delete removes it. The checks
 * read the JSON answers and the procedure calls that were logged.
 */
using Xunit;

namespace Libraries.Tests
{
    public class WorkFlowManageTests
    {
        [Fact]
        public void SearchLoadsTheChildrenOfTheRequestedSort()
        {
            string[] sql;
            Assert.Equal("[]", Site.Call("Class=WorkFlowManage&Command=Search&LoadPid=12", out sql));
            // LoadPid is passed as an N-prefixed string argument, and this one procedure call is
            // the only SQL the search makes.
            Assert.Equal("RPC Proc_OAWorkFlow_FlowSort_Base_SQLFilter @LoadPid=N'12'", Assert.Single(sql));
        }

        [Fact]
        public void SaveAddsTheSortThatSearchShowsAndDeleteRemovesIt()
        {
            string saved = Site.Call("Class=WorkFlowManage&Command=Save&OpType=add&InfoId=0&Pid=0&FlowSortName=Rk24Leave&Sort=1&DocumentUrl=x");
            Assert.Contains("\"text\":\"Rk24Leave\"", saved);
            // The new sort's numeric id is read from the node that Save returned, and the delete
            // below uses it.
            string id = System.Text.RegularExpressions.Regex.Match(saved, "\"id\":\"(\\d+)\"").Groups[1].Value;
            Assert.Contains("\"text\":\"Rk24Leave\"", Site.Call("Class=WorkFlowManage&Command=Search&LoadPid=0"));
            Assert.Contains("\"text\":\"Rk24Leave\"", Site.Call("Class=WorkFlowManage&Command=Search&FlowSortName=Rk24Leave"));
            string[] sql;
            Assert.Equal("true", Site.Call("Class=WorkFlowManage&Command=Delete&InfoId=" + id, out sql));
            Assert.Contains("RPC Proc_OAWorkFlow_FlowSort_Base_Delete @InfoId=" + id, sql);
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        [Fact]
        public void DeleteRemovesTheSortsFlowsOnlyAfterTheSortIsGone()
        {
            string[] sql;
            Assert.Equal("true", Site.Call("Class=WorkFlowManage&Command=Delete&InfoId=9024", out sql));
            int sort = System.Array.FindIndex(sql, l => l.StartsWith("RPC Proc_OAWorkFlow_FlowSort_Base_Delete @InfoId=9024"));
            int flows = System.Array.FindIndex(sql, l => l.StartsWith("RPC Proc_OAWorkFlow_OAWorkFlow_DeleteWorkFlow @InfoId=9024"));
            // Both procedures must run, and the flow delete must be logged after the sort delete.
            Assert.True(sort >= 0 && flows > sort);
        }
    }
}
