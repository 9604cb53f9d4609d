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
            Assert.Equal("RPC Proc_OAWorkFlow_FlowSort_Base_SQLFilter @LoadPid=N'12'", Assert.Single(sql));
        }
    }
}
