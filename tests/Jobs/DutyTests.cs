using Xunit;

namespace Libraries.Tests
{
    public class DutyTests
    {
        [Fact]
        public void DutyRegistrationListPagesTheRecordsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Duty&Command=GetDutyInformationRegistrationList&DutyPoint=gate&StartDutyDate=2020-01-01&IsTakeover=1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_Duty_Record"));
            Assert.Contains("[DutyPoint] LIKE ''%gate%''", line);
            Assert.Contains("[DutyDate] >= ''2020-01-01 00:00:00''", line);
            Assert.Contains("[IsTakeover] = ''1''", line);
            Assert.Contains("ISNULL(IsDelete,0)=0", line);
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        // a duty item saved for a headquarters template is found by that template
        [Fact]
        public void SavedDutyItemIsFoundByItsTemplate()
        {
            Assert.Contains("true", Site.Call("Class=Duty&Command=SaveHeadquartersDutyRegistration&OpType=add&HeadquartersTemplateID=H23aTpl&DutyRegister=Gate&Sort=1"));
            string list = Site.Call("Class=Duty&Command=SearchHeadquartersDutyRegistration&HeadquartersTemplateID=H23aTpl&page=1&rows=10");
            Assert.Contains("\"total\":1", list);
            Assert.Contains("\"DutyRegister\":\"Gate\"", list);
        }

        // each tab of a record's registration (duty items, handover items, handover materials) is listed by the record
        [Fact]
        public void RegistrationTabsListTheRecordsItems()
        {
            foreach (string tab in new[] { "1", "2", "3" })
            {
                string[] sql;
                Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Duty&Command=SearchDutyRegistrationInfo&TabNum=" + tab + "&MustRecordID=R1&page=1&rows=10", out sql));
                Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
            }
        }
    }
}
