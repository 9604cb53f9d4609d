/*
 * Drives the reception and incident task commands through Site.Call and checks the SQL each one
 * logs. Searches build their filter text inside a quoted procedure argument. Task and reception
 * state changes each run as one parameterized UPDATE, whose WHERE clause holds the allowed
 * starting states, so a refusal follows from zero rows changed. Notice, negotiation and litigation
 * commands are checked by the message procedure calls they make per recipient, which Recipients
 * pulls out in sending order.
 */
using System.Linq;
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
            // The filter is a single line naming the view with alias A. CommID 3 becomes an IN
            // list, the customer name a substring match, and the start date a lower bound on
            // ReceDate.
            string line = Assert.Single(sql, l => l.Contains("View_Incident_Reception_Filter AS A"));
            Assert.Contains("CommID in(3)", line);
            Assert.Contains("CustName LIKE ''%Sun%''", line);
            Assert.Contains("ReceDate>=''2020-01-01''", line);
        }

        // The state changes below are one guarded UPDATE each; no such task or reception is on file, so each answers its refusal.
        [Fact]
        public void TaskSubmitMovesOnlyARegisteredTaskToSubmittedAndRefusesOtherwise()
        {
            string[] sql;
            string answer = Site.Call("Class=Reception&Command=TaskSubmit&TaskCode=T-1", out sql);
            // With no task T-1 on file, the UPDATE changes no row. SELECT @@ROWCOUNT then gives 0,
            // and the command answers its error text instead of success.
            Assert.Equal("error:任务不是已登记未提交状态，无法提交", answer);
            // The state check lives in the UPDATE's WHERE clause, not in an earlier read, so
            // testing and changing the state happen in one statement. The allowed states are bound
            // as numbered parameters, one each.
            Assert.Contains("EXEC UPDATE Tb_Incident_Task SET TaskState=@To WHERE TaskCode=@TaskCode AND TaskState IN (@From0);SELECT @@ROWCOUNT"
                + " | @To=N'已提交未分派', @TaskCode=N'T-1', @From0=N'已登记未提交'", sql);
        }

        [Fact]
        public void TaskCancelCancelsOnlyAnUnassignedTaskAndRefusesOtherwise()
        {
            string[] sql;
            string answer = Site.Call("Class=Reception&Command=TaskCancel&TaskCode=T-2", out sql);
            Assert.Equal("error:任务已分派或已完成，无法作废", answer);
            // Cancel accepts both the registered and the submitted state. Assert.Single shows no
            // separate read comes before the update.
            Assert.Contains("EXEC UPDATE Tb_Incident_Task SET TaskState=@To WHERE TaskCode=@TaskCode AND TaskState IN (@From0,@From1);SELECT @@ROWCOUNT"
                + " | @To=N'已撤销', @TaskCode=N'T-2', @From0=N'已登记未提交', @From1=N'已提交未分派'", Assert.Single(sql));
        }

        [Fact]
        public void CancelReceptionCancelsTheReceptionAndItsTasksOnlyWhenNoTaskWentFurther()
        {
            string[] sql;
            string answer = Site.Call("Class=Reception&Command=CancelReception&ReceCode=R-9", out sql);
            Assert.Equal("error:无法撤销", answer);
            string line = Assert.Single(sql);
            // The reception is changed only if none of its tasks is in a state other than
            // registered or cancelled. NOT EXISTS keeps that check and the update in one
            // statement.
            Assert.Contains("UPDATE Tb_Incident_Reception SET ReceState=@ReceState WHERE ReceCode=@ReceCode AND NOT EXISTS"
                + " (SELECT 1 FROM Tb_Incident_Task WHERE ReceCode=@ReceCode AND TaskState NOT IN (@Registered,@Cancelled))", line);
            // The task update runs in the same batch, gated on @n being above zero. With no
            // reception R-9 on file, nothing changes.
            Assert.Contains("IF @n>0 UPDATE Tb_Incident_Task SET TaskState=@Cancelled WHERE ReceCode=@ReceCode", line);
            // The value bound to @ReceState equals @Cancelled, so the reception and its tasks take
            // the same state text.
            Assert.EndsWith("| @ReceState=N'已撤销', @ReceCode=N'R-9', @Registered=N'已登记未提交', @Cancelled=N'已撤销'", line);
        }

        [Fact]
        public void GetUsualInfoList_1AnswersAPageSortedByCommunityThenInfoSort()
        {
            string[] sql;
            // The second data set carries the total row count, 0 here for the unknown UsualType
            // Rk24.
            Assert.EndsWith(",\"RetDataSet1\":[{\"TotalSize\":0}]}", Site.Call("Class=Reception&Command=GetUsualInfoList_1&UsualType=Rk24", out sql));
            // Rows with no community sort as CommID 0, ahead of every positive community id, and
            // then by InfoSort.
            Assert.Contains("@FldSort=N'ISNULL(CommID,0) ASC,InfoSort'", Assert.Single(sql));
        }

        [Fact]
        public void OralNoticeMarksEachSelectedTaskNotifiedAndOralCompleteFinishesItWithTheLiableUser()
        {
            string[] notice, complete;
            Assert.Equal("", Site.Call("Class=Reception&Command=OralNotice&SelTaskCode=T-1,T-2&DealSituation=told&LiableUserCode=u9", out notice));
            // Each code in SelTaskCode T-1,T-2 gets its own UPDATE, in the order given. An empty
            // answer means success. The code is cut from after the last @TaskCode=N' (12
            // characters) of each line.
            Assert.Equal(new[] { "T-1", "T-2" }, notice.Select(l => l.Substring(l.LastIndexOf("@TaskCode=N'") + 12).TrimEnd('\'')));
            Assert.All(notice, l => Assert.StartsWith("EXEC UPDATE Tb_Incident_Task SET IsNotice=@State,DealSituation=@DealSituation,DealDate=GETDATE() WHERE", l));
            Assert.All(notice, l => Assert.Contains("@State=N'已通知'", l));

            Assert.Equal("", Site.Call("Class=Reception&Command=OralComplete&SelTaskCode=T-3&DealSituation=fixed&LiableUserCode=u9", out complete));
            string line = Assert.Single(complete);
            // OralComplete also answers an empty string. It writes the same value to IsComplete
            // and TaskState and records the liable user u9.
            Assert.StartsWith("EXEC UPDATE Tb_Incident_Task SET IsComplete=@State,LiableUser=@LiableUser,TaskState=@Done,CompleteDate=GETDATE(),", line);
            Assert.EndsWith("| @State=N'已完结', @LiableUser=N'u9', @Done=N'已完结', @DealSituation=N'fixed', @TaskCode=N'T-3'", line);
        }

        [Fact]
        public void SaveNegotiationRaisesTheTaskLevelAndNotifiesNegotiatorsAndCopiesSeparately()
        {
            string[] sql;
            Site.Call("Class=Reception&Command=SaveNegotiation&Type=insert&TaskCode=T-5&TaskLevelCode=L2&NegotiationContent=c&Negotiation=n&CC=cc"
                + "&NegotiationDocs=&NegotiationScope=&NegotiationNoticeUser=&ProcessCode=&NegotiationNoticeSys=1&NegotiationNoticeMsg=1"
                + "&NegotiationCode=u1,u2&NegotiationNoticeUserCode=u4&CCCode=u3", out sql);
            Assert.Contains("EXEC UPDATE Tb_Incident_Task SET TaskLevelCode=@TaskLevelCode WHERE TaskCode=@TaskCode | @TaskLevelCode=N'L2', @TaskCode=N'T-5'", sql);
            // negotiators and notified users get the message as type 1, the copied user as type 0
            Assert.Equal(new[] { "u1", "u2", "u4" }, Recipients(sql, "发出协商升级信息", "@MsgType=1,"));
            Assert.Equal(new[] { "u3" }, Recipients(sql, "抄送协商升级信息", "@MsgType=0,"));
            // a text message looks up each recipient's mobile; none has one here, so none is queued
            Assert.Equal(new[] { "u1", "u2", "u4", "u3" }, sql.Where(l => l.StartsWith("RPC Proc_Sys_User_Base_Filter ")).Select(l => l.Split('\'')[1]));
            Assert.DoesNotContain(sql, l => l.Contains("Sms_Send"));
        }

        [Fact]
        public void SaveLitigationSendsTheLitigationNoticeToEachNoticeUserAndNoTextWhenNotAsked()
        {
            string[] sql;
            Site.Call("Class=Reception&Command=SaveLitigation&Type=insert&TaskCode=T-6&LitigationMemo=m&LitigationStartDate=2020-01-01&NetAddr=&LitigationDocs="
                + "&LitigationNoticeUser=&LitigationNoticeUserCode=u7,u8&NegotiationNoticeSys=1&NegotiationNoticeMsg=0&LitigationStartUser=x", out sql);
            // The litigation notice goes as a type 1 message to each code in
            // LitigationNoticeUserCode, u7 and u8, in order.
            Assert.Equal(new[] { "u7", "u8" }, Recipients(sql, "【Admin】发出诉讼通知信息(", "@MsgType=1,"));
            // Every message sent for this task links to the processing page for T-6.
            Assert.All(sql.Where(l => l.Contains("Proc_Sys_Message_Base_Insert")), l => Assert.Contains("ProcessingManage.aspx?TaskCode=T-6", l));
            // With NegotiationNoticeMsg 0, no mobile lookup or text send is made at all, unlike
            // the negotiation above, which had it set to 1.
            Assert.DoesNotContain(sql, l => l.Contains("Proc_Sys_User_Base_Filter") || l.Contains("Sms_Send"));
        }

        [Fact]
        public void SaveLitigationEditsTheNoticeItIsGiven()
        {
            object memo = null;
            // The process row is seeded first so the edit, keyed by ProcessCode r25Proc, has a row
            // to change.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Incident_TaskProcess (ProcessCode, TaskCode, LitigationMemo) VALUES ('r25Proc', 'T-25', 'old')"));
            Site.Call("Class=Reception&Command=SaveLitigation&Type=edit&ProcessCode=r25Proc&TaskCode=T-25&LitigationMemo=new&LitigationStartDate=2020-01-01&NetAddr=&LitigationDocs="
                + "&LitigationNoticeUser=&LitigationNoticeUserCode=&NegotiationNoticeSys=0&NegotiationNoticeMsg=0&LitigationStartUser=x");
            Site.Sql(() => memo = Site.Db().GetSingle("SELECT LitigationMemo FROM Tb_Incident_TaskProcess WHERE ProcessCode='r25Proc'"));
            Assert.Equal("new", memo);
        }

        [Fact]
        public void IncidentStat15ReadsTheStat15Figures()
        {
            string[] sql;
            Site.Call("Class=Reception&Command=IncidentStat15&hiIsSQLData=&StartDate=2024-01-01&EndDate=2024-01-31&PayStateName=", out sql);
            // The statistics procedure is the only call logged for this command.
            Assert.StartsWith("RPC Proc_Incident_Stat15 ", Assert.Single(sql));
        }

        [Fact]
        public void GetAssignUserListTakesTheAfterDeliveryRolesOnlyForADeliveredRoom()
        {
            string[] delivered, undelivered;
            // RoomState 已交付 maps to TypeCode bf and 未交付 to af. Both use the same single query on
            // Tb_Incident_ReasonRole.
            Assert.Equal("[]", Site.Call("Class=Reception&Command=GetAssignUserList&ReasonCodeList=01,02&RoomState=已交付&CommID=3", out delivered));
            Site.Call("Class=Reception&Command=GetAssignUserList&ReasonCodeList=01&RoomState=未交付&CommID=3", out undelivered);
            Assert.Contains("FROM Tb_Incident_ReasonRole WHERE TypeCode=@TypeCode", Assert.Single(delivered));
            // ReasonCodeList is bound whole as one string, 01,02, and CommID as a number.
            Assert.EndsWith("| @TypeCode=N'bf', @ReasonCodeList=N'01,02', @CommID=3", delivered[0]);
            Assert.EndsWith("| @TypeCode=N'af', @ReasonCodeList=N'01', @CommID=3", Assert.Single(undelivered));
        }

        [Fact]
        public void GetControlListFiltersByTheLiableUserItIsGiven()
        {
            string[] sql;
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Reception&Command=GetControlList&LiableUser=Li&CommID=&BuildSNum=&TaskNum=&TaskLevelCode=&IsProduct=&IsDesign="
                + "&BigReasonCode=&SmallReasonCode=&LiableCompanyCode=&PostItUser=&RegUser=&AssignUser=&TaskType=&loginDepType=&page=1&rows=10", out sql));
            // Only LiableUser is set, and the empty parameters add no condition. The view is
            // already narrowed to the TaskState value OralComplete writes.
            Assert.Contains("View_Incident_Task_Filter WHERE 1=1  and TaskState=''已完结'' and LiableUserName like ''%Li%''',", Assert.Single(sql));
        }

        // the users a system message went to whose line holds both marks, in sending order
        static string[] Recipients(string[] sql, string title, string type)
        {
            // Lines are matched by the message procedure name plus both marks. The user code is
            // cut from after the last @UserCode=N' (12 characters) to the end, less the closing
            // quote, so this holds only while @UserCode is the line's last parameter.
            return sql.Where(l => l.StartsWith("RPC Proc_Sys_Message_Base_Insert ") && l.Contains(title) && l.Contains(type))
                .Select(l => l.Substring(l.LastIndexOf("@UserCode=N'") + 12).TrimEnd('\'')).ToArray();
        }
    }
}
