using Xunit;

namespace Libraries.Tests
{
    public class ReceptionTests
    {
        [Fact]
        public void IncidentSearchReceptionPagesTheReceptionsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Reception&Command=IncidentSearchReception&CommID=3&CustName=Sun&ReceStartDate=2020-01-01&page=1&rows=10"
                + "&OrganCode=&RegionName=&BuildName=&RoomSign=&LinkmanTel=&ReceState=&InfoFrom=&ReceNum=&RegUser=&JSR=&ReceEndDate=&ReasonSortCode="
                + "&PayStateName=&RoomTypeList=&JGStartDate=&JGZGStartDate=&JGZGEndDate=&JGEndDate=&TaskType=&IsOralAssign=", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_Incident_Reception_Filter AS A"));
            Assert.Contains("CommID in(3)", line);
            Assert.Contains("CustName LIKE ''%Sun%''", line);
            Assert.Contains("ReceDate>=''2020-01-01''", line);
        }
    }
}
