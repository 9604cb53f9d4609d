/*
 * Exercises three OAControl searches and one delete. Each search reads a filter view and turns
 * request fields into LIKE matches. The leave and asset-loss searches share one block of common
 * fields. The last test inserts a leave row straight into the view, finds it by its login name,
 * deletes it by InfoId, and checks that the same search then answers an empty page.
 */
using Xunit;

namespace Libraries.Tests
{
    public class OAControlTests
    {
        [Fact]
        public void OfficeDocumentSearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=OAControl&Command=OfficeDocumentSearch&UserName=wang&WorkFlowTypeId=&CheckStartDate=&CheckEndDate=&FileTitle=budget&FileCode=&Writer=&SWorkDays=&EWorkDays=&CompleteName=&OrganName=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_OAPublicWork_OfficialDocument_Filter"));
            // The UserName field filters on LoginName.
            Assert.Contains("LoginName LIKE ''%wang%''", line);
            Assert.Contains("FileTitle LIKE ''%budget%''", line);
        }

        [Fact]
        public void LeaveAndAssetLossSearchesFindTheTitleLikeTheWord()
        {
            string[] sql;
            // Fields both searches take, appended after each command's own fields.
            string common = "&UserName=&WorkFlowTypeId=&CheckStartDate=&CheckEndDate=&SWorkDays=&EWorkDays=&CompleteName=&page=1&rows=10";
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=OAControl&Command=AskForLeaveSearch&WhatThing=sick&Title=sick&UseDepart=&AskForLeaveUser=&SDays=&EDays=" + common, out sql));
            // For leave, the request sets WhatThing and Title to the same word, so either of them
            // could be what feeds this grouped Title condition.
            Assert.Contains("( Title LIKE ''%sick%'')", Assert.Single(sql, l => l.Contains("view_OAPublicWork_AskForLeave_Filter")));
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=OAControl&Command=FixedAssetsLossTableSearch&LossAssets=desk&LossDepart=&SLossDate=&ELossDate=&SLossMoney=&ELossMoney=" + common, out sql));
            // For asset losses, the LossAssets word becomes the Title match.
            Assert.Contains("( Title LIKE ''%desk%'')", Assert.Single(sql, l => l.Contains("View_OAPublicWork_FixedAssetsLossTable_Filter")));
        }

        [Fact]
        public void AskForLeaveDeleteTakesTheRowOutOfTheSearch()
        {
            // The search below filters on this login, so its total of 1 before the delete and 0
            // after show the delete's effect.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO view_OAPublicWork_AskForLeave_Filter (InfoID, LoginName, Title, IsComplete) VALUES (93205, 'oaufLeaver', 'Rest', 0)"));
            string search = "Class=OAControl&Command=AskForLeaveSearch&UserName=oaufLeaver&WorkFlowTypeId=&CheckStartDate=&CheckEndDate=&WhatThing=&Title=&UseDepart=&AskForLeaveUser=&SDays=&EDays=&SWorkDays=&EWorkDays=&CompleteName=&page=1&rows=10";
            Assert.StartsWith("{\"total\":1,", Site.Call(search));
            // The delete takes the key as InfoId and answers the text true.
            Assert.Equal("true", Site.Call("Class=OAControl&Command=AskForLeaveDelete&InfoId=93205"));
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call(search));
        }
    }
}
