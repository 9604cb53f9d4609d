/*
 * Covers the check-in register and its templates: the list filters, edits that create records
 * which then appear in their lists, and editing and deleting an existing template.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    public class CheckInRegisterTests
    {
        [Fact]
        public void GetListCheckInRegisterPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            // OwnerName is sent empty; the test asserts only on the house-name and project
            // conditions.
            string answer = Site.Call("Class=CheckInRegister&Command=GetListCheckInRegister&HouseName=A-101&OwnerName=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_Tb_CheckIn_Register_Filter WHERE"));
            Assert.Contains("AND [HouseName] LIKE ''%A-101%''", line);
            Assert.Contains("AND CommID=3", line);
        }

        [Fact]
        public void EditedTemplateAndRegisterShowInTheirLists()
        {
            // An empty ID makes the edit create a new template.
            Assert.Contains("true", Site.Call("Class=CheckInRegister&Command=EditTemplate&ID=&Type=CiType1&TemplateName=CiTpl1&Template=CiBody"));
            string list = Site.Call("Class=CheckInRegister&Command=GetListTemplate&Type=CiType1&page=1&rows=10");
            Assert.Contains("\"TemplateName\":\"CiTpl1\"", list);
            Assert.Contains("\"Template\":\"CiBody\"", list);

            // A new register entry with an empty ID; the list below expects exactly one match for
            // its house name.
            Assert.Contains("true", Site.Call("Class=CheckInRegister&Command=EditCheckInRegister&ID=&CommID=3&HouseName=CiHouse1&OwnerName=CiOwner&KeyCount=2"));
            list = Site.Call("Class=CheckInRegister&Command=GetListCheckInRegister&HouseName=CiHouse1&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", list);
            Assert.Contains("\"OwnerName\":\"CiOwner\"", list);
        }

        [Fact]
        public void EditTemplateOnAnExistingIdThenDelTemplateAnswerTrue()
        {
            // Creates a template of type h25type so that the lookup below has one to find.
            Site.Call("Class=CheckInRegister&Command=EditTemplate&ID=&Type=h25type");
            // Takes the first 36-character, GUID-shaped ID from the list answer; if nothing
            // matches, the ID is an empty string.
            string id = Regex.Match(Site.Call("Class=CheckInRegister&Command=GetListTemplateWhere&Type=h25type"), "\"ID\":\"([0-9a-f-]{36})\"").Groups[1].Value;
            string[] edited, deleted;
            Assert.Contains("\"result\":true", Site.Call("Class=CheckInRegister&Command=EditTemplate&ID=" + id + "&Type=h25type", out edited));
            Assert.Contains("\"result\":true", Site.Call("Class=CheckInRegister&Command=DelTemplate&ID=" + id, out deleted));
            // No captured statement in either call may be marked "NOT RUN".
            Assert.DoesNotContain(edited.Concat(deleted), l => l.StartsWith("NOT RUN"));
        }
    }
}
