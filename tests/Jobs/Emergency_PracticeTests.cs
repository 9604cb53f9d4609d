/*
 * Creates an emergency type and reads its generated key from the captured insert, then saves a
 * practice that references that key. GetList, filtered by community and type name, must then
 * return that single practice with both its duty user and the joined type name.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    public class Emergency_PracticeTests
    {
        [Fact]
        public void GetListByCommunityShowsTheSavedPractice()
        {
            string[] sql;
            Site.Call("Class=Emergency&Command=SaveEmergencyType&OpType=insert&EmergencyTypeName=PrFire", out sql);
            // The first 36-character hex-and-dash value quoted as N'...' in the first statement is
            // taken as the new type's key.
            string type = Regex.Match(sql[0], @"N'([0-9a-f-]{36})'").Groups[1].Value;
            Assert.Contains("\"result\":true", Site.Call("Class=Emergency_Practice&Command=Save&OpType=Add&CommID=9231&EmergencyTypeID=" + type + "&DutyUserName=PrDuty&BeginTime=2024-05-01"));
            string list = Site.Call("Class=Emergency_Practice&Command=GetList&CommID=9231&EmergencyTypeName=PrFire&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", list);
            Assert.Contains("\"DutyUserName\":\"PrDuty\"", list);
            Assert.Contains("\"EmergencyTypeName\":\"PrFire\"", list);
        }
    }
}
