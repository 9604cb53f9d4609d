/*
 * Drives the IncidentAcceptNew_Search handler through Site.Call with a query string and checks two
 * things: the JSON answer and the SQL lines the call recorded. Calls without a login argument run
 * as community 3 and user admin, as the assertions show. Each test picks the recorded line that
 * names the expected view or table and matches pieces of the paging call against it: page size and
 * index, sort column, and the condition text. Quotes inside that condition appear doubled because
 * the condition is itself carried in an N'' literal.
 */
using System.Collections.Generic;
using Xunit;

namespace Libraries.Tests
{
    public class IncidentAcceptNew_SearchTests
    {
        [Fact]
        public void IncidentPoolSearchPagesTheUndealtIncidentsWithTheRequestFilters()
        {
            string[] sql;
            // IsMore=0 takes the short filter set, and the answer is the empty page the database
            // gives for this community.
            string answer = Site.Call("Class=IncidentAcceptNew_Search&Command=IncidentPoolSearch&IsMore=0&IncidentSource=电话&Duty=物业&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // Assert.Single with a predicate demands exactly one line naming the view, so a second
            // query against it would fail the test.
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_IncidentNewJH_Search_Filter"));
            // The match is exact, so the double space after "and" has to stay as the handler
            // writes it.
            Assert.Contains("CommID = 3 and  isnull(DealState,0) = 0", line);
            Assert.Contains("IncidentSource = ''电话''", line);
            Assert.Contains("Duty = ''物业''", line);
        }

        /// <summary>
        /// This is the prefix every search kind shares. WHERE 1=1 lets each later condition start
        /// with " and". The literal is left open so each kind's own condition, and then the closing
        /// quote, can follow it.
        /// </summary>
        const string Common = "@StrCondition=N'SELECT * FROM view_HSPR_IncidentNewJH_Search_Filter WHERE 1=1  and isnull(IsDelete,0) = 0 and CommID = 3";

        [Fact]
        public void EachSearchKindAddsItsStateConditionAndSortToTheCommonFilter()
        {
            // This suffix goes after the state condition of the two "New" cancel variants. It
            // drops incidents that have a row in the unusual-close table with that audit state.
            const string NotInAudit = " and IncidentID not in (select IncidentID from Tb_HSPR_IncidentUnnormalClose where AuditState = ''审核中'') ";
            // The key is the Command. Value[0] is the state condition appended to Common (empty
            // for IncidentSearch), and value[1] is the column expected in @FldSort.
            var kinds = new Dictionary<string, string[]>
            {
                { "IncidentSearch", new[] { "", "IncidentDate" } },
                { "IncidentVerbalSearch", new[] { " and DispType = 3 and isnull(DealState,0) = 0", "DispDate" } },
                { "IncidentVerbalPushSearch", new[] { " and DispType = 3 and isnull(DealState,0) = 0 and ReceivingDate is null", "DispDate" } },
                { "IncidentSupplementarySearch", new[] { " and DispType = 3 and DealState = 1 and isnull(IsClose,0) = 0", "MainEndDate" } },
                { "IncidentWrittenSearch", new[] { " and DispType in (1,2) and isnull(DealState,0) = 0", "DispDate" } },
                { "IncidentCloseSearch", new[] { " and IsClose = 1", "CloseTime" } },
                { "IncidentFees", new[] { " and isnull(DueAmount,0) > 0", "IncidentDate" } },
                { "IncidentReminderList", new[] { " and isnull(IsClose,0) = 0 and IncidentID in (select IncidentID from Tb_HSPR_IncidentRemindersInfo where isnull(IsDelete,0) = 0)", "IncidentDate" } },
                { "IncidentTransmitSearch", new[] { " and IncidentID in (select IncidentID from Tb_HSPR_IncidentTransmit)", "IncidentDate" } },
                { "IncidentCancelFinish", new[] { " and DealState = 1 and isnull(IsClose,0) = 0", "MainEndDate" } },
                { "IncidentCancelFinishNew", new[] { " and DealState = 1 and isnull(IsClose,0) = 0" + NotInAudit, "MainEndDate" } },
                { "IncidentCancelColsed", new[] { " and IsClose = 1 and ReplyDate is null", "CloseTime" } },
                { "IncidentCancelColsedNew", new[] { " and IsClose = 1 and ReplyDate is null" + NotInAudit, "CloseTime" } },
                { "IncidentPrintBlankList", new[] { " and isnull(DispType,0) > 0 and isnull(DealState,0) = 0", "IncidentNum" } },
            };
            foreach (var kind in kinds)
            {
                string[] sql;
                // page=2 and rows=5 are chosen so the assertion can show that @PageIndex and
                // @PageSize come from the request and not from defaults.
                Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=IncidentAcceptNew_Search&Command=" + kind.Key + "&page=2&rows=5", out sql));
                // Assert.Single without a predicate: each search kind must issue exactly one
                // statement.
                string line = Assert.Single(sql);
                // Example: for IncidentCloseSearch the expected text is "@PageSize=5,
                // @PageIndex=2, @FldSort=N'CloseTime', @Sort=1, " followed by Common, " and
                // IsClose = 1', @Id=N'IncidentID'".
                Assert.Contains("@PageSize=5, @PageIndex=2, @FldSort=N'" + kind.Value[1] + "', @Sort=1, " + Common + kind.Value[0] + "', @Id=N'IncidentID'", line);
            }
        }

        [Fact]
        public void TheFilterBuilderDoublesQuotesOfRequestValues()
        {
            string[] sql;
            // The request gives CustName before Duty, yet the expected condition orders Duty,
            // CustName, IncidentDate, so the builder's own order decides. The trailing '-- in the
            // date must stay inside the literal.
            Site.Call("Class=IncidentAcceptNew_Search&Command=IncidentSearch&CustName=O'Neil&Duty=a'b&IncidentDate1=2020-01-01'--&page=1&rows=10", out sql);
            // in the log each quote of the SQL text is doubled once more
            Assert.Contains(Common + " and Duty = ''a''''b'' and CustName like ''%O''''Neil%'' and IncidentDate >= ''2020-01-01''''--''',", Assert.Single(sql));
        }

        [Fact]
        public void TheFilterBuilderPrefersTheMoreConditionsColumnsAndSkipsPlaceholders()
        {
            string[] sql;
            // IsMore=1 makes Duty1 win over Duty. The IncidentSource and IncidentPlace values add
            // no condition. BigCorpTypeID keeps the numeric 3 and turns the non-numeric x into
            // NULL.
            Site.Call("Class=IncidentAcceptNew_Search&Command=IncidentSearch&IsMore=1&Duty=物业&Duty1=客服&IncidentSource=全部&IncidentPlace=报事位置"
                + "&BigCorpTypeID=[3,x]&IncidentDate1=2020-01-01&IncidentDate2=2020-02-01&page=1&rows=10", out sql);
            // The match is one contiguous piece, so nothing may appear between the Duty and
            // BigCorpTypeID conditions. The end date is compared with a strict "<".
            Assert.Contains(Common + " and Duty = ''客服'' and BigCorpTypeID in (3,NULL)"
                + " and IncidentDate >= ''2020-01-01'' and IncidentDate < ''2020-02-01''',", Assert.Single(sql));
        }

        [Fact]
        public void RecordListsOfOneIncidentNeedItsIdWhileCommunityListsFilterByDate()
        {
            string[] one, community;
            // Without an IncidentID in the request, the reply list's condition becomes "IncidentID
            // = NULL", which in SQL matches no row.
            Site.Call("Class=IncidentAcceptNew_Search&Command=SelectReplyList&page=1&rows=10", out one);
            Assert.Contains("@FldSort=N'ReplyDate', @Sort=1, @StrCondition=N'SELECT * FROM Tb_HSPR_IncidentReply WHERE 1=1  and isnull(IsDelete,0) = 0 and CommID = 3 and IncidentID = NULL', @Id=N'IID'", Assert.Single(one));
            // The community-wide forward list has no IsDelete condition, unlike the reply list. It
            // bounds ForwardDate by the two request dates and pages by ForwardID.
            Site.Call("Class=IncidentAcceptNew_Search&Command=SelectForwardListNew&ForwardDate1=2020-01-01&ForwardDate2=2020-02-01&page=1&rows=10", out community);
            Assert.Contains("@StrCondition=N'SELECT * FROM Tb_HSPR_IncidentForward WHERE 1=1  and CommID = 3 and ForwardDate >= ''2020-01-01'' and ForwardDate < ''2020-02-01''', @Id=N'ForwardID'", Assert.Single(community));
        }

        [Fact]
        public void JudeAssignedPostCountsTheUsersPostsLimitedToTheIncidentsTypesWhenGiven()
        {
            string[] any, typed;
            // With no matching post rows, the answer is the text "false".
            Assert.Equal("false", Site.Call("Class=IncidentAcceptNew_Search&Command=JudeAssignedPost", out any));
            // The query is parameterized. A missing IncidentID is sent as 0, and the statement
            // ends at the UserCode condition with no type limit.
            Assert.EndsWith("WHERE CommID = @CommID AND UserCode = @UserCode | @CommID=3, @UserCode=N'admin', @IncidentID=0", Assert.Single(any));
            Assert.Equal("false", Site.Call("Class=IncidentAcceptNew_Search&Command=JudeAssignedPost&IncidentID=77", out typed));
            // Given an IncidentID, the query adds a subquery that keeps only posts whose
            // CorpTypeID is one of that incident's accepted types.
            Assert.EndsWith("AND CorpTypeID IN (SELECT CorpTypeID FROM Tb_HSPR_IncidentAcceptType WHERE IncidentID = @IncidentID) | @CommID=3, @UserCode=N'admin', @IncidentID=77", Assert.Single(typed));
        }

        [Fact]
        public void IncidentReplySearchOfTheUnrepliedRuns()
        {
            string[] sql;
            // SearchType=1 is sent together with the overdue filters. The assertion below only
            // pins the unreplied condition.
            string answer = Site.Call("Class=IncidentAcceptNew_Search&Command=IncidentReplySearch&SearchType=1&IsBeoverdue=1&OverdueReason=h25&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            Assert.Contains(sql, l => l.Contains("ReplyResult = 0 AND ReplyWay =''继续回访''"));
            // The test's name ties the absence of any line starting with "NOT RUN" to the search
            // actually running.
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        [Fact]
        public void IncidentReplySearchNewOfTheShortFiltersListsOnlyInHomeIncidents()
        {
            string[] sql;
            // The short filter set (IsMore=0) of the new reply search must still produce exactly
            // one statement.
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=IncidentAcceptNew_Search&Command=IncidentReplySearchNew&SearchType=1&IsMore=0&page=1&rows=10", out sql));
            Assert.Contains(" and IncidentPlace = ''户内''", Assert.Single(sql));
        }
    }
}
