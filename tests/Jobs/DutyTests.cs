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

        // a project template added is listed, its edit shows, and its delete takes it out of the list
        [Fact]
        public void ProjectTemplateAddEditAndDeleteShowInTheList()
        {
            string added = Site.Call("Class=Duty&Command=SaveProjectTemplateSet&OpType=add&ID=&Sort=1&CommID=9321&SysRoleCode=&RoleCode=01&DutyPoint=Gate&IsNormalHandoverPhotograph=1&IsAbnormalHandoverPhotograph=0&ChangeShiftsSendRoleCode=&AbnormalAduditRoleCode=&Remark=r");
            Assert.StartsWith("{\"result\":true,", added);
            string id = added.Split('"')[9];
            Assert.Contains("\"DutyPoint\":\"Gate\"", Site.Call("Class=Duty&Command=SearchProjectTemplateSet&CommId=9321&page=1&rows=10"));
            Assert.StartsWith("{\"result\":true,", Site.Call("Class=Duty&Command=SaveProjectTemplateSet&OpType=edit&ID=" + id + "&Sort=1&CommID=9321&RoleCode=01&DutyPoint=Door&Remark=r"));
            Assert.Contains("\"DutyPoint\":\"Door\"", Site.Call("Class=Duty&Command=SearchProjectTemplateSet&CommId=9321&page=1&rows=10"));
            Assert.StartsWith("{\"result\":true,", Site.Call("Class=Duty&Command=DelProjectTemplate&ID=" + id));
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Duty&Command=SearchProjectTemplateSet&CommId=9321&page=1&rows=10"));
        }

        // a duty record registered (taking over from the last shift) is listed, and its delete takes it out of the list
        [Fact]
        public void DutyRegistrationAddIsListedAndItsDeleteTakesItOut()
        {
            Assert.StartsWith("{\"result\":true,", Site.Call("Class=Duty&Command=SaveDutyInformationRegistration&OpType=add&ID=&TaskSource=1&LastRecordID=&ProjectTemplateID=&CommID=9322&RoleCode=01&DutyPoint=Gate&DutyDate=2024-05-01&BeginTime=2024-05-01 08:00&DutyUserCode=admin&DutyShifts=Day&CheckRegister=0&CheckMaterial=0&TakeoverAbnormalReport="));
            string list = Site.Call("Class=Duty&Command=GetDutyInformationRegistrationList&CommId=9322&page=1&rows=10");
            Assert.Contains("\"DutyShifts\":\"Day\"", list);
            string id = list.Split(new[] { "\"ID\":\"" }, System.StringSplitOptions.None)[1].Split('"')[0];
            Assert.StartsWith("{\"result\":true,", Site.Call("Class=Duty&Command=DelDutyInformationRegistration&ID=" + id));
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Duty&Command=GetDutyInformationRegistrationList&CommId=9322&page=1&rows=10"));
        }

        // a duty register entry whose text holds a comma is not stored against the wrong record
        [Fact]
        public void DutyRegisterContentWithACommaIsNotStoredAgainstOtherEntries()
        {
            string[] sql;
            Assert.StartsWith("{\"result\":false", Site.Call("Class=Duty&Command=SaveDutyRecordRegistration&ID=R1,R2&Content=Gate,locked,ok", out sql));
            Assert.DoesNotContain(sql, l => l.Contains("Pro_Duty_RecordDutyRegister_Update"));
        }

        // a handover register entry whose text holds a comma is not stored against the wrong record
        [Fact]
        public void HandoverRegisterContentWithACommaIsNotStoredAgainstOtherEntries()
        {
            string[] sql;
            Assert.StartsWith("{\"result\":false", Site.Call("Class=Duty&Command=SaveDutyRecordHandoverRegister&ID=R1,R2&Content=Keys,cards,ok", out sql));
            Assert.DoesNotContain(sql, l => l.Contains("Pro_Duty_RecordHandoverRegister_Update"));
        }
    }
}
