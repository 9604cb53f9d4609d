using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    public class CpComPatrolsTests
    {
        const string Empty = "{\"total\":0,\"rows\":[]}";

        static string Page(string[] sql, string view)
        {
            return Assert.Single(sql, l => l.StartsWith("RPC Proc_System_TurnPage") && l.Contains("FROM " + view + " WHERE"));
        }

        [Fact]
        public void RiskLevelListPagesTheTableWithTheRequestFilter()
        {
            string[] sql;
            Assert.Equal(Empty, Site.Call("Class=CpComPatrols&Command=GetListRiskLevel&Level=High&page=1&rows=10", out sql));
            string line = Page(sql, "Tb_CP_RiskLevel");
            Assert.Contains("[Level] LIKE ''%High%''", line);
            Assert.Contains("@FldSort=N'Sort'", line);
        }

        // the kind suffix names the view; the kind's filters and page come from the request; no project, no query
        [Fact]
        public void PlanTemplateListPagesTheKindsView()
        {
            string[] sql;
            Assert.Equal(Empty, Site.Call("Class=CpComPatrols&Command=GetPlanTemplateList_Safe&CommId=3&PlanName=Night&RoleName=Guard&IsEnable=1&page=2&rows=5", out sql));
            string line = Page(sql, "View_Tb_CP_Plan_Safe_Filter");
            Assert.Contains("@PageSize=5, @PageIndex=2, @FldSort=N'IsEnable desc,AddTime', @Sort=1", line);
            Assert.Contains("AND ISNULL(IsDelete,0)=0 AND [PlanName] LIKE ''%Night%'' AND [IsEnable] = ''1'' AND [CommId] = ''3'' AND TaskRoleName LIKE ''%Guard%''", line);
            Site.Call("Class=CpComPatrols&Command=GetPlanTemplateList&CommId=3&page=1&rows=10", out sql);
            Assert.Contains("[CommId] = ''3''", Page(sql, "View_Tb_CP_Plan_Filter"));
            Assert.Equal(Empty, Site.Call("Class=CpComPatrols&Command=GetPlanTemplateList_Safe&PlanName=Night&page=1&rows=10", out sql));
            Assert.Empty(sql);
        }

        // where-clauses built from request values double their quotes
        [Fact]
        public void QuotesInRequestValuesArriveDoubled()
        {
            string[] sql;
            Site.Call("Class=CpComPatrols&Command=GetPlanTemplateList_Safe&CommId=3&PlanName=O'Neil&RoleName=D'Arc&page=1&rows=10", out sql);
            string line = Page(sql, "View_Tb_CP_Plan_Safe_Filter");
            Assert.Contains("[PlanName] LIKE ''%O''''Neil%''", line); // doubled in SQL, doubled again by the log's N'...'
            Assert.Contains("TaskRoleName LIKE ''%D''''Arc%''", line);
            Site.Call("Class=CpComPatrols&Command=GeneralStandardSearch_Project&CommIDs=3,O'K&page=1&rows=10", out sql);
            Assert.Contains("AND CommID IN (''3'',''O''''K'')", Page(sql, "View_Tb_CP_GeneralStandardsP_Filter"));
        }

        // the kind's save: insert into Tb_CP_Plan{kind} with the request's values, then rearrange its points
        [Fact]
        public void SavePlanTemplateWritesTheKindsTable()
        {
            string[] sql;
            Assert.Equal("[]", Site.Call("Class=CpComPatrols&Command=SavePlanTemplate_Safe&CpOpType=add&PlanName=Night round&CommId=3", out sql));
            Assert.StartsWith("EXEC INSERT INTO Tb_CP_Plan_Safe (PlanId,PlanName,CommId,IsAuditing,IsEnable,IsDelete,AddUserCode,AddTime)", sql[0]);
            Assert.Contains("@PlanName=N'Night round', @CommId=N'3', @IsAuditing=0, @IsEnable=1, @IsDelete=0, @AddUserCode=N'admin'", sql[0]);
            string planId = sql[0].Split(new[] { "@PlanId=N'" }, 2, System.StringSplitOptions.None)[1].Substring(0, 36);
            Assert.Equal("RPC Proc_Cp_SavePlanPoint_Safe @PlanId=N'" + planId + "', @UserCode=N'admin'", sql[1]);
            Assert.Equal("", Site.Call("Class=CpComPatrols&Command=SavePlanTemplate&PlanId=P9&PlanName=Day", out sql));
            Assert.Equal(new[] { "EXEC SELECT TOP 1 * FROM Tb_CP_Plan WHERE PlanId=@Key | @Key=N'P9'" }, sql); // an unknown plan is not updated
        }

        // audit, enable, delete of a kind's plans read each requested plan from Tb_CP_Plan{kind}
        [Fact]
        public void PlanAuditAndDeleteReadTheRequestedPlansOfTheKind()
        {
            string[] sql;
            Assert.Equal("方案不存在！", Site.Call("Class=CpComPatrols&Command=ExaminePlanTemplateById_Patrol&PlanId=P1&AuditingRemark=ok", out sql));
            Assert.Equal(new[] { "EXEC SELECT TOP 1 * FROM Tb_CP_Plan_Patrol WHERE PlanId=@Key | @Key=N'P1'" }, sql);
            Assert.Equal("", Site.Call("Class=CpComPatrols&Command=DelPlanTemplateList_Patrol&Id=P1,P2", out sql));
            Assert.Equal(new[] { "EXEC SELECT TOP 1 * FROM Tb_CP_Plan_Patrol WHERE PlanId=@Key | @Key=N'P1'", "EXEC SELECT TOP 1 * FROM Tb_CP_Plan_Patrol WHERE PlanId=@Key | @Key=N'P2'" }, sql);
        }

        // procedure deletes: Proc_..{kind} with the request ids as parameters
        [Fact]
        public void KindDeletesPassTheRequestIdsToTheKindsProcedure()
        {
            string[] sql;
            Site.Call("Class=CpComPatrols&Command=DelTaskProduce_Patrol&TaskProduceId=TP1", out sql);
            Assert.Equal("RPC Proc_Tb_CP_DeleteTaskProduce_Patrol @TaskProduceId=N'TP1', @UserCode=N'admin'", Assert.Single(sql));
            Site.Call("Class=CpComPatrols&Command=DelPlanPoint_Safe&Ids=a,b&PlanId=P1", out sql);
            Assert.Equal("RPC Proc_Tb_CP_PlanDeletePoint_Safe @Ids=N'a,b', @PlanId=N'P1', @UserCode=N'admin'", Assert.Single(sql));
        }

        // deleting a kind's tasks: its task, point and standard rows, and the batch counts less the number of tasks
        [Fact]
        public void DelTaskDeletesTheKindsTaskRowsAndLowersTheCounts()
        {
            string[] sql;
            Site.Call("Class=CpComPatrols&Command=DelTask_Patrol&TaskId=T1,T2&CommId=3&TaskProduceId=TP1&TPCId=C1", out sql);
            Assert.Equal(2, sql.Length);
            Assert.Equal("EXEC DELETE FROM dbo.Tb_CP_TaskStandard_Patrol WHERE CHARINDEX(TaskId,@TaskId)>0;DELETE FROM dbo.Tb_CP_TaskPoint_Patrol WHERE CHARINDEX(TaskId,@TaskId)>0;DELETE FROM dbo.Tb_CP_Task_Patrol WHERE CHARINDEX(TaskId,@TaskId)>0 | @TaskId=N'T1,T2'", sql[0]);
            Assert.StartsWith("EXEC UPDATE dbo.Tb_CP_TaskProduce_Patrol SET TaskNum=TaskNum-@Num WHERE TaskProduceId=@TaskProduceId;UPDATE dbo.Tb_CP_TaskProduce_Comm_Patrol", sql[1]);
            Assert.EndsWith("| @Num=2, @TaskProduceId=N'TP1', @TPCId=N'C1'", sql[1]);
        }

        // rule deletes: one parameter per requested id
        [Fact]
        public void DelStandardRuleMarksEachRequestedRule()
        {
            string[] sql;
            Assert.Equal("", Site.Call("Class=CpComPatrols&Command=DelStandardRule&Id=R1,R2", out sql));
            Assert.Equal("EXEC UPDATE Tb_CP_SysStandardRule SET IsDelete=1 WHERE Id IN (@Ids1,@Ids2) | @Ids1=N'R1', @Ids2=N'R2'", Assert.Single(sql));
        }

        // task generation: the user's progress row for the kind's job, and the kind's generation procedure queued with the end day included
        [Fact]
        public void StartTaskQueuesTheKindsGeneration()
        {
            string[] sql;
            Assert.Equal("true", Site.Call("Class=CpComPatrols&Command=StartTask_Patrol&PlanId=P1,P2&BeginTime=2024-01-01&EndTime=2024-01-31", out sql));
            Assert.Contains("@UserCode=N'admin', @TaskName=N'巡更任务生成', @MessageInfo=N'初始化生成'", Assert.Single(sql, l => l.StartsWith("EXEC IF EXISTS(SELECT 1 FROM Tb_Task")));
            string job = Assert.Single(sql, l => l.StartsWith("RPC Proc_Job_Begin"));
            Assert.Contains("@ExecuteSQL=N'exec Proc_Tb_CP_PatrolPlanGeneration_Patrol @PlanIds=''P1,P2'',@BeginTime=''2024-01-01'',@EndTime=''2024-02-01 00:00:00''", job);
            Site.Call("Class=CpComPatrols&Command=TakeProgress_Patrol", out sql);
            Assert.Equal("EXEC SELECT * FROM Tb_Task WHERE UserCode=@UserCode AND TaskName=@TaskName | @UserCode=N'admin', @TaskName=N'巡更任务生成'", Assert.Single(sql));
        }

        // a temporary task: the kind's procedure with the request's plan, project, period (end day included) and executor
        [Fact]
        public void BuildTaskTempCallsTheKindsProcedure()
        {
            string[] sql;
            Site.Call("Class=CpComPatrols&Command=BuildTaskTemp_Patrol&CommId=3&PlanId=P1&BeginTime=2024-01-01&EndTime=2024-01-31&RoleCode=R1", out sql);
            string line = Assert.Single(sql);
            Assert.StartsWith("RPC Proc_Tb_CP_StartPatrolPlanGeneration_Temp_Patrol @PlanId=N'P1', @CommId=N'3', @ProduceBeginTime=N'2024-01-01', @ProduceEndTime=N'2024-02-01 00:00:00', @AddPId=N'admin'", line);
            Assert.Contains("@TaskRoleCode=N'R1'", line);
        }

        // the tasks of a batch: the kind's view, with typed filters (text equals, dates from)
        [Fact]
        public void TaskDetailsPageTheKindsTaskView()
        {
            string[] sql;
            Assert.Equal(Empty, Site.Call("Class=CpComPatrols&Command=GetPatrolPlanDetailsList_Patrol&CommId=3&TaskProduceId=TP1&BeginTimeStart=2024-01-01&page=1&rows=10", out sql));
            Assert.Contains("AND ISNULL(IsDelete,0)=0 AND [TaskProduceId] = ''TP1'' AND [CommId] = ''3'' AND [BeginTime] >= ''2024-01-01 00:00:00''", Page(sql, "View_Tb_Cp_Task_Patrol"));
        }

        // closing tasks: the kind's task table, the request's reason and ids as parameters
        [Fact]
        public void CloseTasksUpdatesTheKindsTasks()
        {
            string[] sql;
            Site.Call("Class=CpComPatrols&Command=SaveInspectionPlanMaintenanceColse_Patrol&CommId=3&TaskId=T1,T2&CloseReason=rain&CloseUserCode=u1", out sql);
            string line = Assert.Single(sql);
            Assert.StartsWith("EXEC UPDATE Tb_CP_Task_Patrol SET CloseUserCode=@CloseUserCode,CloseTime=@CloseTime,CloseReason=@CloseReason,CloseRemark=@CloseRemark,IsClose=1 WHERE CHARINDEX(TaskId,@TaskId)>0", line);
            Assert.EndsWith("| @CloseUserCode=N'u1', @CloseTime=NULL, @CloseReason=N'rain', @CloseRemark=N'', @TaskId=N'T1,T2'", line);
        }

        // sort orders and percentages: the request Json as the table parameter @dt of the kind's procedure
        [Fact]
        public void SetSortGoPassesTheJsonAsATable()
        {
            string[] sql;
            Site.Call("Class=CpComPatrols&Command=SetSortGo_Safe&PlanId=P1&Json=[{\"PointId\":\"a\",\"Sort\":\"1\"},{\"PointId\":\"b\",\"Sort\":\"2\"}]", out sql);
            Assert.StartsWith("RPC Proc_CP_SetSortGo_Safe @dt=TABLE (N'a', N'1')", Assert.Single(sql));
            Assert.EndsWith("@PlanId=N'P1', @UserCode=N'admin'", sql[0]);
        }

        // statistics: Proc_Cp_{name} with project, type, level and the period (end day included), paged
        [Fact]
        public void StatisticsCallTheNamedProcedureWithThePeriod()
        {
            string[] sql;
            Assert.Equal(Empty, Site.Call("Class=CpComPatrols&Command=PatrolsProblemStatistics_SysPoint&CommId=3&TypeId=T1&LevelId=L1&BeginTime=2024-01-01&EndTime=2024-01-31&page=2&rows=20", out sql));
            Assert.Equal("RPC Proc_Cp_PatrolsProblemStatistics_SysPoint @CommId=N'3', @TypeId=N'T1', @LevelId=N'L1', @BeginTime=2024-01-01T00:00:00, @EndTime=2024-02-01T00:00:00, @PageIndex=2, @PageSize=20", Assert.Single(sql));
        }

        // a task's route: the kind's point view, must-check points in order | in the order they were done
        [Fact]
        public void TaskRouteReadsTheKindsPointsTwice()
        {
            string[] sql;
            Assert.Equal("[]|[]", Site.Call("Class=CpComPatrols&Command=GetTaskRoute_PublicArea&CommId=3&TaskId=T1", out sql));
            Assert.Equal(2, sql.Count(l => l.Contains("FROM dbo.View_Tb_CP_TaskPointList_Patrol WHERE TaskId=@TaskId AND ISNULL(IsMustCheck,0)=1") && l.EndsWith("| @TaskId=N'T1'")));
            Assert.Contains("ORDER BY ISNULL(DidTime,'2099-12-31'),Sort", sql[1]);
        }

        // the point import reads the uploaded sheet: other than the template's 7 columns is refused before any SQL;
        // a right one naming a system point and a report region on file is bulk copied into Tb_CP_Point
        [Fact]
        public void PointImportChecksTheSheetAgainstTheTemplate()
        {
            string[] sql;
            string wrong = Workbook.Write("points.xls", new[] { "点位编号", "点位名称" }, new object[] { "P1", "Gate" });
            Assert.Equal("模版错误,请重新下载模版!", Site.Call("Class=CpComPatrols&Command=SavePointObjectImport&CommID=3&TableName=Sheet1$&FilePath=" + wrong, out sql));
            Assert.Empty(sql);
            Assert.Equal("1", Site.Call("Class=CpComPatrols&Command=SaveSysPoint&SysPointId=&PointName=ImportGate&Sort=7301&TaskType=Patrol", out sql));
            Assert.Equal("true", Site.Call("Class=IncidentSet&Command=add&RegionalPlace=ImportHall&RegionalName=Hall&RegionalNum=1", out sql));
            string right = Workbook.Write("points.xls", new[] { "点位编号", "点位名称", "点位地址", "通用点位", "报事公区", "设备空间", "备注" },
                new object[] { "P1", "Gate", "North", "ImportGate", "ImportHall", "", "" });
            // the handler's "true" is lost on Mono: after the scope's Complete, disposing its SqlConnection reads the
            // completed scope's TransactionInformation, which throws, and its catch answers "程序错误!"; the rows are committed
            Site.Call("Class=CpComPatrols&Command=SavePointObjectImport&CommID=3&TableName=Sheet1$&FilePath=" + right, out sql);
            Assert.Equal("TRAN COMMIT", sql[sql.Length - 1]);
            string bulk = Assert.Single(sql, l => l.StartsWith("BULK Tb_CP_Point ("));
            Assert.Contains(") 1 rows | (", bulk);
            Assert.Contains("N'P1', N'North'", bulk);
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
            string sort = Regex.Match(bulk, @"(\d+), N'Patrol'\)$").Groups[1].Value;   // the point's sort, before its task type
            Assert.Contains("序号重复!", Site.Call("Class=CpComPatrols&Command=GetIsSortRepeatProjectPoint&CommId=3&ID=&Sort=" + sort, out sql));
            Assert.Contains("\"PointName\":\"Gate\"", Site.Call("Class=CpComPatrols&Command=GetListProjectPoint&CommID=3&PointCode=P1&page=1&rows=10"));
        }

        // a project point saved (Proc_Tb_CP_Point_ADD) shows in the project's point list
        [Fact]
        public void SavedProjectPointShowsInTheList()
        {
            string[] sql;
            Assert.Contains("true", Site.Call("Class=CpComPatrols&Command=SaveProjectPoint&ID=&CommId=3&PointCode=r1P1&PointName=r1Gate&Sort=8371&TaskType=Patrol&EqSpaceId=", out sql));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
            Assert.Contains("\"PointName\":\"r1Gate\"", Site.Call("Class=CpComPatrols&Command=GetListProjectPoint&CommID=3&PointCode=r1P1&page=1&rows=10"));
        }

        // a task as its plan's generation (the database's own procedure) leaves it shows in each kind's maintenance
        // list and task list, with its plan's name and its level's name
        [Fact]
        public void GeneratedTaskShowsInEachKindsTaskLists()
        {
            string[] sql;
            const string user = "LoginUserCode=t29user;LoginCommID=3";
            Site.Call("Class=CpComPatrols&Command=SavePatrolLevel&ID=&TaskLevelName=t29Level&Sort=9029", out sql);
            string level = Regex.Match(Assert.Single(sql, l => l.Contains("INSERT INTO Tb_CP_TaskLevel")), "[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}").Value;
            Site.Sql(() => Site.Db().ExecuteSql(
                "INSERT INTO Tb_Sys_Role (RoleCode, SysRoleCode) VALUES ('t29role', 't29sys'); INSERT INTO Tb_Sys_UserRole (UserRoleCode, UserCode, RoleCode) VALUES ('t29ur', 't29user', 't29role')"));
            foreach (string kind in new[] { "", "_Patrol", "_Safe", "_Ambient" })
            {
                Site.Call("Class=CpComPatrols&Command=SavePlanTemplate" + kind + "&CpOpType=add&PlanName=t29Plan" + kind + "&CommId=3&TypeName=&NeedClear=", out sql);
                string plan = Regex.Match(string.Join("\n", sql), "@PlanId=N'([^']+)'").Groups[1].Value;
                Site.Sql(() => Site.Db().ExecuteSql(
                    "INSERT INTO Tb_CP_Task" + kind + " (TaskId, TaskNO, PlanId, CommId, TaskLevelId, BeginTime, EndTime) VALUES (@t, 'N29', @p, 3, @l, '2024-01-01', '2099-01-01')",
                    new System.Data.SqlClient.SqlParameter("@t", "t29" + kind), new System.Data.SqlClient.SqlParameter("@p", plan), new System.Data.SqlClient.SqlParameter("@l", level)));
                string tasks = Site.Call("Class=CpComPatrols&Command=GetInspectionPlanMaintenance" + kind + "&CommId=3&PlanName=t29Plan&page=1&rows=10", out sql, user);
                Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
                Assert.StartsWith("{\"total\":1,", tasks);
                Assert.Contains("\"PlanName\":\"t29Plan" + kind + "\"", tasks);
                Assert.Contains("\"TaskLevelName\":\"t29Level\"", tasks);
                Assert.StartsWith("{\"total\":1,", Site.Call("Class=CpComPatrols&Command=GetCpPlanTaskList" + kind + "&CommId=3&Flag=未完成&PlanName=t29Plan&page=1&rows=10", out sql, user));
                Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
            }
        }

        // a risk level saved with its name and sort is found by that name
        [Fact]
        public void SavedRiskLevelIsFoundByItsLevel()
        {
            Assert.Contains("true", Site.Call("Class=CpComPatrols&Command=SaveRiskLevel&ID=&Level=H23aSevere&Sort=9023"));
            Assert.Contains("\"total\":1", Site.Call("Class=CpComPatrols&Command=GetListRiskLevel&Level=H23aSevere&page=1&rows=10"));
        }

        // a task's user list grants the right to the users it names, not to one whose code is part of a named code
        [Fact]
        public void TaskRightGoesToTheNamedUsersOnly()
        {
            string[] sql;
            Assert.Equal("true", Site.Call("Class=CpComPatrols&Command=CheckIsJurisdiction&TaskUserCode=r2u,admin", out sql));
            Assert.Equal("false", Site.Call("Class=CpComPatrols&Command=CheckIsJurisdiction&TaskUserCode=r2u,admin2", out sql));
        }

        // renaming a dictionary entry to the name of another entry of its type is refused
        [Fact]
        public void DictionaryRenameToAnotherEntrysNameIsRefused()
        {
            string[] sql;
            Assert.Equal("", Site.Call("Class=CpComPatrols&Command=SaveDictionary&OpType=insert&Id=&Name=r2A&DType=r2Type", out sql));
            Assert.Equal("", Site.Call("Class=CpComPatrols&Command=SaveDictionary&OpType=insert&Id=&Name=r2B&DType=r2Type", out sql));
            string id = Regex.Match(Assert.Single(sql, l => l.Contains("INSERT INTO Tb_CP_Dictionary")), "[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}").Value;
            Assert.Equal("同类型的字典名称不能重复！", Site.Call("Class=CpComPatrols&Command=SaveDictionary&OpType=update&Id=" + id + "&Name=r2A&DType=r2Type", out sql));
        }
    }
}
