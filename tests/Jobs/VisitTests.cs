/*
 * Drives the Visit commands through Site.Call: the plan list's paged filter, save-then-read round
 * trips for dictionaries and plan questionnaires, and deletes by the GUID that a save writes. It
 * also covers the time-stamp check on edits. Later steps in a test read rows that earlier steps
 * saved, so each test's steps must run in order.
 */
using Xunit;

namespace Libraries.Tests
{
    public class VisitTests
    {
        [Fact]
        public void GetVisitPlanListPagesThePlansWithTheRequestFilters()
        {
            string[] sql;
            // PlanState 1,2 becomes an IN list of quoted values, and CommID is compared as a
            // quoted string.
            string answer = Site.Call("Class=Visit&Command=GetVisitPlanList&CommID=3&PlanName=Spring&PlanState=1,2&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string page = Assert.Single(sql, l => l.Contains("FROM View_Tb_Visit_PlanFilter WHERE"));
            Assert.Contains("[CommID] = ''3''", page);
            Assert.Contains("[PlanName] LIKE ''%Spring%''", page);
            Assert.Contains("[PlanState] IN (''1'',''2'')", page);
        }

        [Fact]
        public void SavedRowsAreFoundByTheirListColumnsAndDeletedByID()
        {
            Assert.Contains("\"result\":true", Site.Call("Class=Visit&Command=SaveDictionary&OpType=Add&DType=RkType&Name=RkDictName&Sort=2"));
            // The partial name RkDict still finds the saved RkDictName; a total of 1 holds only
            // while no other RkType row matches.
            string list = Site.Call("Class=Visit&Command=GetListDictionary&DType=RkType&Name=RkDict&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", list);
            Assert.Contains("\"Name\":\"RkDictName\"", list);

            Assert.Equal("true", Site.Call("Class=Visit&Command=SaveVisitPlanQuestionnaire&OpType=insert&ID=RkPQ1&PlanID=RkPlan&Sort=3"));
            Assert.Contains("\"ID\":\"RkPQ1\",\"Sort\":3", Site.Call("Class=Visit&Command=GetVisitPlanQuestionnaireByID&ID=RkPQ1"));
            // The delete's answer isn't checked; the empty array read back afterwards is what
            // shows the row is gone.
            Site.Call("Class=Visit&Command=DelVisitPlanQuestionnaireByID&ID=RkPQ1&PlanID=RkPlan");
            Assert.Equal("[]", Site.Call("Class=Visit&Command=GetVisitPlanQuestionnaireByID&ID=RkPQ1"));
        }

        // each Del* counts the rows that use it (a variable script) before deleting
        [Fact]
        public void DelJobsDeleteARowNothingUses()
        {
            string[] sql;
            foreach (string job in new[] { "VisitWay&VisitWay=Rk24Way", "Dictionary&DType=R2Type&Name=R2Dict", "VisitCategory&VisitCategory=R2Cat", "QuestionnaireCategory&QuestionnaireCategory=R2QCat" })
            {
                Site.Call("Class=Visit&Command=Save" + job + "&OpType=Add", out sql);
                // The new row's ID is taken as the first 36-character GUID literal in the first
                // SQL line the save logged.
                string id = System.Text.RegularExpressions.Regex.Match(sql[0], @"N'([0-9a-f-]{36})'").Groups[1].Value;
                // The Del command's name is the job string's part before its first '&', e.g.
                // VisitWay from VisitWay&VisitWay=Rk24Way, and the saved ID goes in idList.
                Assert.Contains("\"result\":true", Site.Call("Class=Visit&Command=Del" + job.Split('&')[0] + "&idList=" + id, out sql));
                Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
            }
        }

        // rows picked together come as one comma list
        [Fact]
        public void DelDictionaryDeletesSeveralRowsAtOnce()
        {
            string[] a, b;
            Site.Call("Class=Visit&Command=SaveDictionary&OpType=Add&DType=R3Type&Name=R3DictA", out a);
            Site.Call("Class=Visit&Command=SaveDictionary&OpType=Add&DType=R3Type&Name=R3DictB", out b);
            string ids = System.Text.RegularExpressions.Regex.Match(a[0], @"N'([0-9a-f-]{36})'").Groups[1].Value + "," + System.Text.RegularExpressions.Regex.Match(b[0], @"N'([0-9a-f-]{36})'").Groups[1].Value;
            Assert.Contains("\"result\":true", Site.Call("Class=Visit&Command=DelDictionary&idList=" + ids));
            // A total of 0 for R3Type afterwards shows both rows went in the one call.
            Assert.StartsWith("{\"total\":0,", Site.Call("Class=Visit&Command=GetListDictionary&DType=R3Type&Name=R3Dict&page=1&rows=10"));
        }

        [Fact]
        public void EditsCheckTheTimeStamp()
        {
            // The stamps sent don't match what is stored for these IDs, so each save answers the
            // modified-by-another-user message instead of writing.
            Assert.Contains("当前数据已被其他用户修改!", Site.Call("Class=Visit&Command=SaveVisitIssueSet&OpType=Edit&ID=RkIssue&LongTimeStamp=740001"));
            Assert.Contains("当前数据已被其他用户修改!", Site.Call("Class=Visit&Command=SaveVisitingCustomersDetail&ID=RkDetail&LongTimeStamp=740002&listVCQ="));
        }
    }
}
