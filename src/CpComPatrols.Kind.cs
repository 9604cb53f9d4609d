/*
 * Shared helpers that every patrol kind calls with its own suffix and shard type. Request fields
 * are read through CpVal and CpInt, and queries go to three places: the login database
 * (Bp.LoginSQLConnStr), the private database (CpPrivateDb) and a project's shard, chosen by
 * bp.GetBurstConnection with CommId, burst and "Read" or "Main". Grids go through CpGrid and come
 * back as EasyUI JSON. Plan helpers work through a generic BllTable and a plan field of the
 * calling kind. Generation resets a Tb_Task progress row before it starts a background job, and
 * task deletion clears child tables before the task table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ELBELIA.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 巡查各类共用的方案、任务生成、任务维护与巡查记录操作。
    /// kind 为表、视图、存储过程名的后缀 (通用 ""、巡更 "_Patrol"、安防 "_Safe"),
    /// burst 为任务所在分库的系统类型 (CP、PATROL、SAFE)。
    /// </summary>
    public partial class CpComPatrols
    {
        /// <summary>
        /// The EasyUI grid shape returned when a query cannot run, for example with no connection
        /// string, CommId or PlanId.
        /// </summary>
        private const string EmptyGrid = "{\"total\":0,\"rows\":[]}";

        #region 取值
        /// <summary>请求行中一列的文字 (去两端空白); 没有该列时为空串</summary>
        private static string CpVal(DataRow row, string name)
        {
            // A missing column and a blank value both give "", so callers treat them alike. A
            // DBNull cell also prints as "".
            return row.Table.Columns.Contains(name) ? row[name].ToString().Trim() : "";
        }

        private static int CpInt(DataRow row, string name, int def)
        {
            int n;
            // Zero, negative or non-numeric text falls back to def: "0", "-3" and "abc" all give
            // def.
            return int.TryParse(CpVal(row, name), out n) && n > 0 ? n : def;
        }

        private static SqlParameter CpPar(string name, object value)
        {
            // ADO.NET treats a parameter whose Value is null as not supplied, while DBNull.Value
            // sends SQL NULL, so a missing value reaches the procedure as NULL.
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>答案的第一张表; 没有时为空表</summary>
        private static DataTable CpTable(DataSet ds)
        {
            // Never returns null, so callers can read Rows.Count directly.
            return ds != null && ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>答案第一行的第一个值; 没有时为 def</summary>
        private static string CpFirst(DataSet ds, string def = "")
        {
            DataTable dt = CpTable(ds);
            // A DBNull first cell gives "", not def; def is used only when there is no row or no
            // column.
            return dt.Rows.Count > 0 && dt.Columns.Count > 0 ? dt.Rows[0][0].ToString() : def;
        }

        /// <summary>视图中满足条件的一页 (row 为 null 时全部) 的 EasyUI 表格; 没有连接串时为空表格</summary>
        private string CpGrid(string conn, DataRow row, string where, string sort, int dir, string view, string key)
        {
            // A null or empty connection string returns the empty grid without calling GetList.
            if (string.IsNullOrEmpty(conn))
                return EmptyGrid;
            int pageCount, counts;
            // A null row means page 1 with a page size of int.MaxValue, i.e. every matching row.
            // Otherwise page and rows come from the request, defaulting to 1 and 10.
            DataSet ds = BaseGetData.GetList(conn, out pageCount, out counts, where, row == null ? 1 : CpInt(row, "page", 1),
                row == null ? int.MaxValue : CpInt(row, "rows", 10), sort, dir, view, key);
            return JSONHelper.ToEasyUiGrid(ds);
        }

        private static DbHelperSQLP CpPrivateDb
        {
            // Builds a new helper on every access; no instance is shared between calls.
            get { return new DbHelperSQLP(PubConstant.PrivateConnectionString); }
        }

        /// <summary>日期加一天 (截止日当天也生成); 不是日期时为空串</summary>
        private static string CpEndDay(DataRow row, string name)
        {
            DateTime d;
            // An end day D at midnight becomes D+1 00:00:00, so the whole of day D lies before the
            // end. A time part is kept and also moves one day forward. Text that is not a date
            // becomes "".
            return DateTime.TryParse(CpVal(row, name), out d) ? d.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss") : "";
        }
        #endregion

        #region 方案模板
        /// <summary>方案模板列表 (视图 View_Tb_CP_Plan{kind}_Filter), 须有项目 CommId</summary>
        private string PlanTemplateGrid(DataRow Row, string kind)
        {
            // A project is required, so the list is always limited to one CommId.
            if (CpVal(Row, "CommId") == "")
                return EmptyGrid;
            string where = " AND ISNULL(IsDelete,0)=0" + Help.GetSqlParamSplicing(Row, new string[,] { { "PlanName", "like" }, { "LevelId", "=" },
                { "FrequencyTitle", "like" }, { "PlanId", "=" }, { "IsEnable", "=" }, { "IsAuditing", "=" }, { "CommId", "=" } });
            if (CpVal(Row, "RoleName") != "")
                where += " AND TaskRoleName LIKE '%" + AppGlobal.ChkStr(CpVal(Row, "RoleName")) + "%'";
            return CpGrid(Bp.LoginSQLConnStr, Row, where, "IsEnable desc,AddTime", 1, "View_Tb_CP_Plan" + kind + "_Filter", "PlanId");
        }

        /// <summary>审核 (state 1, 须有检查点) 或退回 (state 2) 方案; plan 为该类的方案字段</summary>
        private string PlanAudit<T>(DataRow Row, ELBELIA.BLL.BllTable<T> bll, ref T plan, int state) where T : ELBELIA.Model.Cp.CpPlanColumns, new()
        {
            // The plan is loaded into the caller's field through ref, so that field holds it after
            // the call.
            plan = bll.GetModel(CpVal(Row, "PlanId"));
            if (plan == null)
                return "方案不存在！";
            // PointNum of 0 or null blocks an audit. State 2 (sending back) goes through
            // regardless.
            if (state == 1 && (plan.PointNum == 0 || plan.PointNum == null))
                return "未添加点位，无法审核！";
            // The remark is overwritten even when the request does not carry one, in which case it
            // becomes "".
            plan.IsAuditing = state;
            plan.AuditingRemark = CpVal(Row, "AuditingRemark");
            bll.Update(plan);
            return "";
        }

        /// <summary>删除方案 (Id 逗号列表): 标记删除</summary>
        private string PlanDelete<T>(DataRow Row, ELBELIA.BLL.BllTable<T> bll, ref T plan) where T : ELBELIA.Model.Cp.CpPlanColumns, new()
        {
            // Ids are split on commas and trimmed, so "a, b" gives "a" and "b". Ids that do not
            // load are skipped without a message.
            foreach (string id in CpVal(Row, "Id").Split(','))
            {
                plan = bll.GetModel(id.Trim());
                if (plan == null)
                    continue;
                plan.IsDelete = 1;
                plan.DelTime = DateTime.Now;
                plan.DelUserCode = bp.LoginUserCode;
                bll.Update(plan);
            }
            return "";
        }

        /// <summary>启用、禁用方案</summary>
        private string PlanEnable<T>(DataRow Row, ELBELIA.BLL.BllTable<T> bll, ref T plan) where T : ELBELIA.Model.Cp.CpPlanColumns, new()
        {
            plan = bll.GetModel(CpVal(Row, "PlanId"));
            if (plan == null)
                return "方案不存在！";
            plan.IsEnable = 1 - plan.IsEnable;
            bll.Update(plan);
            return "";
        }

        /// <summary>保存方案 (CpOpType 为 add 时新增); 新增或要求重排 (NeedClear=1) 时重排方案检查点</summary>
        private string PlanSave<T>(DataRow Row, ELBELIA.BLL.BllTable<T> bll, T plan, string kind) where T : ELBELIA.Model.Cp.CpPlanColumns, new()
        {
            // FillModel writes the request into the passed-in plan object, which is the calling
            // kind's plan field.
            AppGlobal.FillModel(Row, plan);
            if (CpVal(Row, "CpOpType") == "add")
            {
                plan.PlanId = Guid.NewGuid().ToString();
                plan.IsAuditing = 0;
                plan.IsEnable = 1;
                plan.AddUserCode = bp.LoginUserCode;
                plan.AddTime = DateTime.Now;
                bll.Add(plan);
            }
            else
            {
                // An edit whose PlanId no longer exists returns "" and saves nothing.
                T old = bll.GetModel(plan.PlanId);
                if (old == null)
                    return "";
                // Every edit resets the audit state, so an edited plan has to be audited again.
                // The point counts, the percentage and the creator are copied from the stored plan
                // because the point procedures maintain them, not the form.
                plan.IsAuditing = 0;
                plan.MustCheckPointNum = old.MustCheckPointNum;
                plan.OtherPointPercentage = old.OtherPointPercentage;
                plan.PointNum = old.PointNum;
                plan.AddUserCode = old.AddUserCode;
                plan.AddTime = old.AddTime;
                bll.Update(plan);
            }
            // Points are rearranged only for a new plan or when NeedClear is "1"; the result is
            // then the procedure's table as JSON instead of "".
            if (CpVal(Row, "CpOpType") == "add" || CpVal(Row, "NeedClear") == "1")
                return PlanRefreshPoint(plan.PlanId, kind);
            return "";
        }

        /// <summary>按方案的点位设置重排方案检查点 (Proc_Cp_SavePlanPoint{kind}), 答案为过程的表</summary>
        private string PlanRefreshPoint(string planId, string kind)
        {
            DataSet ds = CpPrivateDb.RunProcedureEQ("Proc_Cp_SavePlanPoint" + kind, new[] { CpPar("@PlanId", planId), CpPar("@UserCode", bp.LoginUserCode) }, "RetDataSet");
            return JSONHelper.FromDataTable(CpTable(ds));
        }

        /// <summary>方案的检查点 (视图 View_Tb_CP_PlanPoint{kind}_Filter)</summary>
        private string PlanPointGrid(DataRow Row, string kind)
        {
            if (CpVal(Row, "PlanId") == "")
                return EmptyGrid;
            string where = " AND ISNULL(IsDelete,0)=0" + Help.GetSqlParamSplicing(Row, new string[,] { { "PlanId", "=" }, { "PointCode", "like" }, { "PointName", "like" }, { "TaskType", "=" } });
            // The row's SysPointId must occur inside the requested text, so the request can carry
            // several ids in one string.
            if (CpVal(Row, "SysPointId") != "")
                where += " AND CHARINDEX(SysPointId,'" + AppGlobal.ChkStr(CpVal(Row, "SysPointId")) + "')>0";
            foreach (string col in new[] { "Professional", "DType" })
                if (CpVal(Row, col) != "")
                    where += " AND SysPointId IN (SELECT SysPointId FROM dbo.Tb_CP_SysPointObject WHERE SysObjId IN (SELECT SysObjId FROM dbo.Tb_CP_SysStandard WHERE CHARINDEX(" + col + ",'" + AppGlobal.ChkStr(CpVal(Row, col)) + "')>0))";
            // Must-check points come first, then the points in Sort order.
            return CpGrid(Bp.LoginSQLConnStr, Row, where, "IsMustCheck desc,Sort asc,addtime", 1, "View_Tb_CP_PlanPoint" + kind + "_Filter", "PlanPointId");
        }

        /// <summary>对方案中选中的检查点 (Ids) 执行存储过程 (删除、设为必检)</summary>
        private string PlanPointProc(DataRow Row, string proc)
        {
            CpPrivateDb.RunProcedure(proc, new[] { CpPar("@Ids", CpVal(Row, "Ids")), CpPar("@PlanId", CpVal(Row, "PlanId")), CpPar("@UserCode", bp.LoginUserCode) }, "ds");
            return "";
        }

        /// <summary>请求的 Json (检查点顺序、抽检比例) 作表参数 @dt 交给存储过程; 答案为过程的第一个值</summary>
        private string PlanJsonProc(DataRow Row, string proc)
        {
            // The Json text is parsed into a DataTable, which ADO.NET sends as a table-valued
            // parameter.
            DataTable dt = JSONHelper.JsonToDataTable(CpVal(Row, "Json"));
            return CpFirst(CpPrivateDb.RunProcedure(proc, new[] { CpPar("@dt", dt), CpPar("@PlanId", CpVal(Row, "PlanId")), CpPar("@UserCode", bp.LoginUserCode) }, "ds"));
        }

        /// <summary>方案 (表 Tb_CP_Plan{kind}) 的其他检查点抽检比例</summary>
        private string PlanOtherPercentage(DataRow Row, string kind)
        {
            // Gives "" when the plan is missing or its percentage is NULL.
            return CpFirst(CpPrivateDb.Query("SELECT TOP 1 OtherPointPercentage FROM dbo.Tb_CP_Plan" + kind + " WHERE PlanId=@PlanId", CpPar("@PlanId", CpVal(Row, "PlanId"))));
        }

        /// <summary>生成任务时可选的方案 (Proc_Cp_GetPlanTemplateList_GenerationTask{kind})</summary>
        private string PlanGenerationGrid(DataRow Row, string kind)
        {
            // Paging is done inside the procedure, with page and rows defaulting to 1 and 10.
            DataSet ds = CpPrivateDb.RunProcedureEQ("Proc_Cp_GetPlanTemplateList_GenerationTask" + kind, new[] {
                CpPar("@CommId", CpVal(Row, "CommId")), CpPar("@PlanName", CpVal(Row, "PlanName")), CpPar("@TaskRoleCode", CpVal(Row, "TaskRoleCode")),
                CpPar("@LevelId", CpVal(Row, "LevelId")), CpPar("@UserCode", bp.LoginUserCode), CpPar("@PageIndex", CpInt(Row, "page", 1)), CpPar("@PageSize", CpInt(Row, "rows", 10)) }, "RetDataSet");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>方案的巡查路线: 必检点按顺序 (视图 View_Tb_CP_PlanPoint{kind}_Filter)</summary>
        private string PlanRoute(DataRow Row, string kind)
        {
            // Only the names of must-check points are returned, in Sort order, as a JSON list.
            DataSet ds = CpPrivateDb.Query("SELECT PointName FROM dbo.View_Tb_CP_PlanPoint" + kind + "_Filter WHERE PlanId=@PlanId AND ISNULL(IsMustCheck,0)=1 ORDER BY Sort", CpPar("@PlanId", CpVal(Row, "PlanId")));
            return JSONHelper.FromDataTable(CpTable(ds));
        }
        #endregion

        #region 任务生成
        /// <summary>
        /// 开始生成任务: 本人名为 jobName 的进度行 (Tb_Task) 归零或新建,
        /// 再由后台作业 (Proc_Job_Begin) 执行 Proc_Tb_CP_PatrolPlanGeneration{kind}
        /// </summary>
        private string TaskStart(DataRow Row, string kind, string jobName)
        {
            DbHelperSQLP db = new DbHelperSQLP(Bp.LoginSQLConnStr);
            // The progress row must be reset before the job starts: TaskProgress ends the job once
            // Curr reads 100, so a leftover 100 from an earlier run would end the new one. A new
            // row starts with Amount 100 and Curr 0.
            db.ExecuteSql("IF EXISTS(SELECT 1 FROM Tb_Task WHERE UserCode=@UserCode AND TaskName=@TaskName) UPDATE Tb_Task SET Curr=0,IsComplete=0,MessageInfo=@MessageInfo WHERE UserCode=@UserCode AND TaskName=@TaskName"
                + " ELSE INSERT INTO Tb_Task(Id,UserCode,StartDate,TaskName,MessageInfo,SqlEx,Amount,Curr) VALUES(@Id,@UserCode,GETDATE(),@TaskName,@MessageInfo,'',100,0)",
                CpPar("@Id", Guid.NewGuid().ToString()), CpPar("@UserCode", Bp.LoginUserCode), CpPar("@TaskName", jobName), CpPar("@MessageInfo", "初始化生成"));
            // The job receives only a SQL string, so the procedure call is built as text with the
            // values inside it. The end time comes from CpEndDay, which yields either a formatted
            // date or "".
            string sql = "exec Proc_Tb_CP_PatrolPlanGeneration" + kind + " @PlanIds='" + AppGlobal.ChkStr(CpVal(Row, "PlanId")) + "',@BeginTime='" + AppGlobal.ChkStr(CpVal(Row, "BeginTime"))
                + "',@EndTime='" + CpEndDay(Row, "EndTime") + "',@AddPId='" + AppGlobal.ChkStr(bp.LoginUserCode) + "',@TaskSource='手动生成'";
            // The job runs against the database named by GetDBName for the login corporation.
            db.RunProcedure("Proc_Job_Begin", new[] { CpPar("@CorpID", Bp.LoginCorpID), CpPar("@UserCode", Bp.LoginUserCode), CpPar("@ReportName", jobName),
                CpPar("@ExecuteSQL", sql), CpPar("@DbName", AppGlobal.GetDBName(Bp.LoginCorpID)) }, "ds");
            return "true";
        }

        /// <summary>生成任务的进度 (本人名为 jobName 的 Tb_Task 行); 到 100 时结束后台作业</summary>
        private string TaskProgress(string jobName)
        {
            DbHelperSQLP db = new DbHelperSQLP(Bp.LoginSQLConnStr);
            DataTable dt = CpTable(db.Query("SELECT * FROM Tb_Task WHERE UserCode=@UserCode AND TaskName=@TaskName", CpPar("@UserCode", Bp.LoginUserCode), CpPar("@TaskName", jobName)));
            // When Curr reads 100, the job named CorpID_UserCode_jobName is ended. This happens on
            // every poll after 100, and the table is returned either way so the page can show Curr
            // and MessageInfo.
            if (dt.Rows.Count > 0 && dt.Columns.Contains("Curr") && AppGlobal.StrToInt(dt.Rows[0]["Curr"].ToString()) == 100)
                db.RunProcedure("Proc_Job_End", new[] { CpPar("@UserCode", Bp.LoginUserCode), CpPar("@JobName", Bp.LoginCorpID + "_" + Bp.LoginUserCode + "_" + jobName) }, "ds");
            return JSONHelper.FromDataTable(dt);
        }

        /// <summary>生成中记下的问题点 (Tb_Cp_TaskTempProblem{kind}): 有非正常的为 "false"</summary>
        private string TaskProblemCount(string kind)
        {
            // Counts the login user's problems of any type other than 正常 in the login database;
            // "0" also covers an empty result.
            string n = CpFirst(new DbHelperSQLP(bp.LoginSQLConnStr).Query("SELECT COUNT(1) FROM Tb_Cp_TaskTempProblem" + kind + " WHERE UserCode=@UserCode AND ProblemType<>'正常'", CpPar("@UserCode", bp.LoginUserCode)), "0");
            return n == "0" ? "true" : "false";
        }

        /// <summary>任务生成批次 (视图 View_Tb_Cp_TaskProduce{kind})</summary>
        private string TaskProduceGrid(DataRow Row, string kind)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Help.GetSqlParamSplicing(Row, new string[,] { { "BeginTime", "datetime>=" }, { "EndTime", "datetime<=" }, { "AddUserName", "like" } });
            // Deleted batches are hidden; rows are sorted by AddTimeBegin.
            return CpGrid(Bp.LoginSQLConnStr, Row, where, "AddTimeBegin", 1, "View_Tb_Cp_TaskProduce" + kind, "TaskProduceId");
        }

        /// <summary>批次的项目 (视图 View_Tb_CP_TaskProduce_Comm{kind})</summary>
        private string TaskProduceCommGrid(DataRow Row, string kind)
        {
            return CpGrid(Bp.LoginSQLConnStr, Row, Help.GetSqlParamSplicing(Row, new string[,] { { "TaskProduceId", "=" } }), "CommId", 1, "View_Tb_CP_TaskProduce_Comm" + kind, "CommId");
        }

        /// <summary>本人生成任务时记下的问题点</summary>
        private string TaskProblemGrid(DataRow Row, string kind)
        {
            // Restricted to the problems recorded for the login user.
            return CpGrid(Bp.LoginSQLConnStr, Row, " AND UserCode='" + AppGlobal.ChkStr(bp.LoginUserCode) + "'", "ProblemType", 1, "Tb_Cp_TaskTempProblem" + kind, "ID");
        }

        /// <summary>批次 TaskProduceId 的任务是否已有执行 (Proc_Tb_CP_IsTaskProduceImplement{kind})</summary>
        private string TaskProduceImplement(DataRow Row, string kind)
        {
            // Returns the procedure's first value, or "" if it returns no rows.
            return CpFirst(CpPrivateDb.RunProcedure("Proc_Tb_CP_IsTaskProduceImplement" + kind, new[] { CpPar("@TaskProduceId", CpVal(Row, "TaskProduceId")) }, "ds"));
        }

        /// <summary>删除生成批次 (Proc_Tb_CP_DeleteTaskProduce{kind})</summary>
        private string TaskProduceDelete(DataRow Row, string kind)
        {
            // Whatever the procedure returns, the page receives "".
            CpPrivateDb.RunProcedure("Proc_Tb_CP_DeleteTaskProduce" + kind, new[] { CpPar("@TaskProduceId", CpVal(Row, "TaskProduceId")), CpPar("@UserCode", bp.LoginUserCode) }, "ds");
            return "";
        }
        #endregion

        #region 任务总览与维护
        /// <summary>批次中的任务 (分库视图 View_Tb_Cp_Task{kind})</summary>
        private string TaskDetailGrid(DataRow Row, string kind, string burst)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Help.GetSqlParamSplicing(Row, new string[,] { { "TaskProduceId", "string=" }, { "CommId", "string=" },
                { "TPCId", "string=" }, { "LevelId", "string=" }, { "TaskRoleName", "string" }, { "TaskUserName", "string" }, { "PlanName", "string" }, { "FrequencyTitle", "string=" },
                { "BeginTimeStart", "mindate" }, { "BeginTimeEnd", "maxdate" }, { "EndTimeStart", "mindate" }, { "EndTimeEnd", "maxdate" } });
            // The project's CommId picks the shard, and its Read connection is used for this list.
            return CpGrid(bp.GetBurstConnection(CpVal(Row, "CommId"), burst, "Read"), Row, where, "TaskLevelName,TaskRoleCode,FrequencyTitle,BeginTime", 0, "View_Tb_Cp_Task" + kind, "TaskId");
        }

        /// <summary>选中任务 (TaskId 逗号列表) 中已开始执行的任务编号, 逗号分隔</summary>
        private string TaskImplemented(DataRow Row, string kind, string burst)
        {
            // Two text tests: CHARINDEX matches a row whose TaskId occurs inside the requested
            // list, and DidBeginTime > '' keeps tasks with a non-empty start time, i.e. started
            // ones.
            DataTable dt = CpTable(new DbHelperSQLP(bp.GetBurstConnection(CpVal(Row, "CommId"), burst, "Read"))
                .Query("SELECT TaskNO FROM Tb_Cp_Task" + kind + " WHERE CHARINDEX(TaskId,@TaskId)>0 AND DidBeginTime>''", CpPar("@TaskId", CpVal(Row, "TaskId"))));
            // Gives "" when none of the tasks has started.
            return string.Join(",", dt.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
        }

        /// <summary>删除选中任务 (TaskId 逗号列表) 及其检查点、检查标准; 答案为任务数</summary>
        private int TaskRowsDelete(DataRow Row, string kind, string burst)
        {
            string taskIds = CpVal(Row, "TaskId");
            // In one batch, standards and points are deleted before the tasks that own them.
            new DbHelperSQLP(bp.GetBurstConnection(CpVal(Row, "CommId"), burst, "Main")).ExecuteSql(
                "DELETE FROM dbo.Tb_CP_TaskStandard" + kind + " WHERE CHARINDEX(TaskId,@TaskId)>0;DELETE FROM dbo.Tb_CP_TaskPoint" + kind + " WHERE CHARINDEX(TaskId,@TaskId)>0;DELETE FROM dbo.Tb_CP_Task" + kind + " WHERE CHARINDEX(TaskId,@TaskId)>0",
                CpPar("@TaskId", taskIds));
            // The count is the number of requested ids, not the rows deleted: "a,b,c" gives 3.
            return taskIds.Split(',').Length;
        }

        /// <summary>删除批次中的任务, 批次与批次项目的任务数随之减少</summary>
        private string TaskDelete(DataRow Row, string kind, string burst)
        {
            int num = TaskRowsDelete(Row, kind, burst);
            // The batch counters live in the login database, while the tasks were deleted from the
            // shard's Main connection.
            new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql("UPDATE dbo.Tb_CP_TaskProduce" + kind + " SET TaskNum=TaskNum-@Num WHERE TaskProduceId=@TaskProduceId;UPDATE dbo.Tb_CP_TaskProduce_Comm" + kind + " SET TaskNum=TaskNum-@Num WHERE ID=@TPCId",
                CpPar("@Num", num), CpPar("@TaskProduceId", CpVal(Row, "TaskProduceId")), CpPar("@TPCId", CpVal(Row, "TPCId")));
            return "";
        }

        /// <summary>任务维护列表 (分库视图 View_Tb_CP_TaskPlanMaintenance{kind}), 限本人可见的任务级别; extra 为另加的条件</summary>
        private string TaskMaintenanceGrid(DataRow Row, string kind, string burst, string extra)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Help.GetSqlParamSplicing(Row, new string[,] { { "CommId", "string=" }, { "TaskSource", "string=" },
                { "TaskLevelId", "string=" }, { "TaskRoleName", "string" }, { "TaskUserName", "string" }, { "StartBeginTime", "mindate" }, { "EndBeginTime", "maxdate" },
                { "StartEndTime", "mindate" }, { "EndEndTime", "datetime<=" }, { "StartDidBeginTime", "mindate" }, { "EndDidBeginTime", "maxdate" }, { "StartDidEndTime", "mindate" },
                { "EndDidEndTime", "datetime<=" }, { "PlanState", "int" }, { "PlanName", "string" }, { "FrequencyTitle", "string=" }, { "IsClose", "int" }, { "CloseReason", "string=" } });
            // IsOverDue "1" keeps unfinished tasks whose EndTime has passed; any other non-empty
            // value keeps unfinished tasks still within their EndTime.
            if (CpVal(Row, "IsOverDue") != "")
                where += CpVal(Row, "IsOverDue") == "1" ? " AND EndTime < GETDATE() AND ISNULL(DidEndTime,'')=''" : " AND EndTime >= GETDATE() AND ISNULL(DidEndTime,'')=''";
            where += " AND CHARINDEX(TaskLevelId,'" + AppGlobal.ChkStr(CanSeeTaskLevel()) + "')>0" + extra;
            return CpGrid(bp.GetBurstConnection(CpVal(Row, "CommId"), burst, "Read"), Row, where, "TaskNO", 1, "View_Tb_CP_TaskPlanMaintenance" + kind, "TaskId");
        }

        /// <summary>按维护页的设置为一个方案生成临时任务 (Proc_Tb_CP_StartPatrolPlanGeneration_Temp{kind})</summary>
        private string TaskBuildTemp(DataRow Row, string kind, string burst)
        {
            // Writes through the shard's Main connection. The end day goes through CpEndDay, and
            // the result is the procedure's first value.
            DataSet ds = new DbHelperSQLP(bp.GetBurstConnection(CpVal(Row, "CommId"), burst, "Main")).RunProcedure("Proc_Tb_CP_StartPatrolPlanGeneration_Temp" + kind, new[] {
                CpPar("@PlanId", CpVal(Row, "PlanId")), CpPar("@CommId", CpVal(Row, "CommId")), CpPar("@ProduceBeginTime", CpVal(Row, "BeginTime")),
                CpPar("@ProduceEndTime", CpEndDay(Row, "EndTime")), CpPar("@AddPId", Bp.LoginUserCode), CpPar("@WorkTime", CpVal(Row, "WorkTime")),
                CpPar("@WorkWeek", CpVal(Row, "WorkWeek")), CpPar("@WorkMonth", CpVal(Row, "WorkMonth")), CpPar("@FrequencyTitle", CpVal(Row, "FrequencyTitle")),
                CpPar("@TaskRoleCode", CpVal(Row, "RoleCode")), CpPar("@TaskUserCode", CpVal(Row, "UserCode")), CpPar("@TaskRoleName", CpVal(Row, "RoleName")),
                CpPar("@TaskUserName", CpVal(Row, "UserName")) }, "ds");
            return CpFirst(ds);
        }

        /// <summary>分库视图中任务 TaskId 的行 (任务维护、维护历史)</summary>
        private string TaskRows(DataRow Row, string view, string burst)
        {
            // The view name comes from the caller, which decides between the maintenance and
            // history rows.
            DataSet ds = new DbHelperSQLP(bp.GetBurstConnection(CpVal(Row, "CommId"), burst, "Read")).Query("SELECT * FROM " + view + " WHERE TaskId=@TaskId", CpPar("@TaskId", CpVal(Row, "TaskId")));
            return JSONHelper.FromDataTable(CpTable(ds));
        }

        /// <summary>改任务的时间与执行人 (Proc_Tb_CP_SaveTaskEdit{kind})</summary>
        private string TaskSaveEdit(DataRow Row, string kind, string burst)
        {
            // Writes through the shard's Main connection; whatever the procedure returns, the page
            // receives "".
            new DbHelperSQLP(bp.GetBurstConnection(CpVal(Row, "CommId"), burst, "Main")).RunProcedure("Proc_Tb_CP_SaveTaskEdit" + kind, new[] {
                CpPar("@TaskId", CpVal(Row, "TaskId")), CpPar("@NewBeginTime", CpVal(Row, "NewBeginTime")), CpPar("@NewEndTime", CpVal(Row, "NewEndTime")),
                CpPar("@NewTaskRoleCode", CpVal(Row, "NewTaskRoleCode")), CpPar("@NewTaskUserCode", CpVal(Row, "NewTaskUserCode")),
                CpPar("@NewTaskRoleName", CpVal(Row, "NewTaskRoleName")), CpPar("@NewTaskUserName", CpVal(Row, "NewTaskUserName")), CpPar("@UserCode", bp.LoginUserCode) }, "ds");
            return "";
        }

        /// <summary>终止选中任务 (TaskId 逗号列表): 记下终止人、时间、原因</summary>
        private string TaskClose(DataRow Row, string kind, string burst)
        {
            new DbHelperSQLP(bp.GetBurstConnection(CpVal(Row, "CommId"), burst, "Main")).ExecuteSql("UPDATE Tb_CP_Task" + kind
                + " SET CloseUserCode=@CloseUserCode,CloseTime=@CloseTime,CloseReason=@CloseReason,CloseRemark=@CloseRemark,IsClose=1 WHERE CHARINDEX(TaskId,@TaskId)>0",
                CpPar("@CloseUserCode", CpVal(Row, "CloseUserCode")), CpPar("@CloseTime", CpVal(Row, "CloseTime") == "" ? null : CpVal(Row, "CloseTime")),
                CpPar("@CloseReason", CpVal(Row, "CloseReason")), CpPar("@CloseRemark", CpVal(Row, "CloseRemark")), CpPar("@TaskId", CpVal(Row, "TaskId")));
            return "";
        }
        #endregion

        #region 巡查记录
        /// <summary>项目 CommId 的分库中一页巡查记录; 没有 CommId 时为空表格</summary>
        private string TaskRecordGrid(DataRow Row, string burst, string where, string[,] filter, string sort, int dir, string view, string key)
        {
            // The shard is chosen by CommId, so without a project there is nothing to query.
            // Records use the Main connection, not Read.
            if (CpVal(Row, "CommId") == "")
                return EmptyGrid;
            return CpGrid(bp.GetBurstConnection(CpVal(Row, "CommId"), burst, "Main"), Row, where + Help.GetSqlParamSplicing(Row, filter), sort, dir, view, key);
        }

        /// <summary>巡查任务 (未完成、已过期、已完成), 限本人可见的任务级别</summary>
        private string TaskListGrid(DataRow Row, string kind, string burst)
        {
            string where = " AND ISNULL(ISDELETE,0)=0 AND CHARINDEX(TaskLevelId,'" + AppGlobal.ChkStr(CanSeeTaskLevel()) + "')>0";
            string view = "View_Tb_CP_TaskPlanMaintenance" + kind;
            // 未完成 means not finished, not closed and with EndTime in the future or empty. 已过期
            // means not finished, not closed and with EndTime passed. 已完成 also switches to the
            // audited-execution view. Any other Flag adds no status condition.
            switch (CpVal(Row, "Flag"))
            {
                case "未完成":
                    where += " AND ISNULL(PlanState,0) <> 2 AND (EndTime > GETDATE() OR ISNULL(EndTime,'')='') AND ISNULL(IsClose,0) <> 1";
                    break;
                case "已过期":
                    where += " AND ISNULL(PlanState,0) <> 2 AND EndTime < GETDATE() AND ISNULL(IsClose,0) <> 1";
                    break;
                case "已完成":
                    where += " AND ISNULL(PlanState,0) = 2";
                    view = "View_Tb_CP_TaskExecutionIsAudit" + kind;
                    break;
            }
            return TaskRecordGrid(Row, burst, where, new string[,] { { "CommId", "=" }, { "TaskSource", "=" }, { "TaskNO", "like" }, { "TaskLevelId", "=" },
                { "TaskRoleName", "like" }, { "TaskUserName", "like" }, { "StartBeginTime", "datetime>=" }, { "EndBeginTime", "datetime<=" }, { "StartEndTime", "datetime>=" },
                { "EndEndTime", "datetime<=" }, { "StartDidBeginTime", "datetime>=" }, { "EndDidBeginTime", "datetime<=" }, { "StartDidEndTime", "datetime>=" },
                { "EndDidEndTime", "datetime<=" }, { "PlanState", "num=" }, { "PlanName", "like" }, { "FrequencyTitle", "=" }, { "IsClose", "num=" }, { "CloseReason", "=" } },
                "BeginTime", 1, view, "TaskId");
        }

        /// <summary>
        /// One filter set shared by the point, photo, standard and incident grids, so each can be
        /// narrowed by task, task point or project.
        /// </summary>
        private static readonly string[,] TaskPointFilter = { { "TaskId", "=" }, { "TaskPointId", "=" }, { "CommId", "=" } };

        /// <summary>任务的检查点</summary>
        private string TaskPointGrid(DataRow Row, string kind, string burst)
        {
            return TaskRecordGrid(Row, burst, "", TaskPointFilter, "DidTime desc,IsMustCheck desc,sort", 0, "View_Tb_CP_TaskPointList" + kind, "TaskPointId");
        }

        /// <summary>任务的照片</summary>
        private string TaskFileGrid(DataRow Row, string kind, string burst)
        {
            // Deleted photos are hidden; photos are sorted by PhotoTime.
            return TaskRecordGrid(Row, burst, " AND ISNULL(IsDelete,0)=0", TaskPointFilter, "PhotoTime", 1, "Tb_CP_TaskFiles" + kind, "FileID");
        }

        /// <summary>任务检查点的检查标准</summary>
        private string TaskStandardGrid(DataRow Row, string kind, string burst)
        {
            return TaskRecordGrid(Row, burst, "", TaskPointFilter, "PointId", 1, "View_Tb_CP_TaskStandardList" + kind, "TsId");
        }

        /// <summary>任务检查点上报的问题</summary>
        private string TaskIncidentGrid(DataRow Row, string kind, string burst)
        {
            return TaskRecordGrid(Row, burst, "", TaskPointFilter, "CommID,IncidentDate", 1, "View_Tb_CP_TaskPointIncident" + kind, "TaskIncidentId");
        }

        /// <summary>作废任务照片 FileId (Proc_Tb_CP_TaskFiles_Delete{kind})</summary>
        private string TaskFileDelete(DataRow Row, string kind, string burst)
        {
            // Without a CommId no shard can be chosen and nothing is deleted; the page still
            // receives "".
            if (CpVal(Row, "CommId") != "")
                new DbHelperSQLP(bp.GetBurstConnection(CpVal(Row, "CommId"), burst, "Main")).RunProcedure("Proc_Tb_CP_TaskFiles_Delete" + kind, new[] { CpPar("@FileId", CpVal(Row, "FileId")) }, "ds");
            return "";
        }

        /// <summary>任务的巡查路线: 必检点按顺序 | 按执行先后的点</summary>
        private string TaskRoute(DataRow Row, string kind, string burst)
        {
            DbHelperSQLP db = new DbHelperSQLP(bp.GetBurstConnection(CpVal(Row, "CommId"), burst, "Read"));
            // The shared text ends with "ORDER BY " so that each of the two queries can append its
            // own ordering.
            string sql = "FROM dbo.View_Tb_CP_TaskPointList" + kind + " WHERE TaskId=@TaskId AND ISNULL(IsMustCheck,0)=1 ORDER BY ";
            // The answer is two JSON lists joined by "|": first the planned order by Sort, then
            // the actual order by DidTime. Points not yet done get a far-future substitute for
            // DidTime so they come last, ordered by Sort among themselves.
            return JSONHelper.FromDataTable(CpTable(db.Query("SELECT TaskPointId,DidTime,DidUserName,PointName " + sql + "Sort", CpPar("@TaskId", CpVal(Row, "TaskId")))))
                + "|" + JSONHelper.FromDataTable(CpTable(db.Query("SELECT TaskPointId " + sql + "ISNULL(DidTime,'2099-12-31'),Sort", CpPar("@TaskId", CpVal(Row, "TaskId")))));
        }
        #endregion
    }
}
