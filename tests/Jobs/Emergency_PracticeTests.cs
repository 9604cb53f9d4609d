using Xunit;

namespace Libraries.Tests
{
    public class Emergency_PracticeTests
    {
        [Fact]
        public void GetListByCommunityShowsTheSavedPractice()
        {
            Assert.Contains("\"result\":true", Site.Call("Class=Emergency_Practice&Command=Save&OpType=Add&CommID=9231&EmergencyTypeID=PrT1&DutyUserName=PrDuty&BeginTime=2024-05-01"));
            string list = Site.Call("Class=Emergency_Practice&Command=GetList&CommID=9231&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", list);
            Assert.Contains("\"DutyUserName\":\"PrDuty\"", list);
            Assert.Contains("\"EmergencyTypeID\":\"PrT1\"", list);
        }
    }
}
