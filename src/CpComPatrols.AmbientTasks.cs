/*
 * These request handlers belong to the environmental-management patrol module. Each one reads its
 * parameters from a DataRow, builds SQL or procedure parameters, and returns JSON, an empty string
 * or a flag string. List methods append filters to a WHERE fragment and pick a connection with
 * bp.GetBurstConnection, keyed by CommId. They page the view through BaseGetData.GetList, which
 * also writes the shared PageCount and Counts fields or locals, and serialize the result with
 * JSONHelper. Task generation is a sequence: StartTask_Ambient creates or resets a Tb_Task
 * progress row and queues the generation procedure through ExecuteStat_Ambient.
 * TakeProgress_Ambient is then polled and ends the background job once Curr reaches 100.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using DapperExtensions;

namespace Libraries
{
    /// <summary>
    /// 日常工作(日常巡检)
    /// </summary>
    public partial class CpComPatrols : PubInfo
    {

        /// <summary> 
        /// 根据计划获得巡检列表 环境管理
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param> 
        /// <returns></returns>
        string GetCpPlanTaskList_Ambient(DataRow Row)
        {
            //读取正常状态的
            string sWhere = " AND ISNULL(ISDELETE,0)=0";
            // Each pair names a Row column and the operator Help.GetSqlParamSplicing uses to turn
            // that column's value into a condition.
            string[,] filter = new string[,]{ 
                                        {"CommId","="},  {"TaskSource","="},  {"TaskNO","like"},   {"TaskLevelId","="},  {"TaskRoleName","like"},
                                        {"TaskUserName","like"},  {"StartBeginTime","datetime>="},  {"EndBeginTime", "datetime<="},  {"StartEndTime", "datetime>="},
                                        {"EndEndTime","datetime<="},  {"StartDidBeginTime", "datetime>="},  {"EndDidBeginTime","datetime<="},  {"StartDidEndTime", "datetime>="}, 
                                        {"EndDidEndTime","datetime<="}, {"PlanState","num="},  {"PlanName","like"},  {"FrequencyTitle","="}, {"IsClose","num="}, {"CloseReason","="}  };

            // Extra conditions are appended after the base ISDELETE filter, so deleted rows stay
            // excluded whatever the caller passes.
            sWhere += Help.GetSqlParamSplicing(Row, filter);

            // This is the default source view; the completed flag below swaps it for the audit
            // view.
            string TableName = "View_Tb_CP_TaskPlanMaintenance_Ambient";
            //读取已超期
            if (Row.Table.Columns.Contains("Flag") && !string.IsNullOrEmpty(Row["Flag"].ToString()))
            {
                // Flag is compared as an exact string, so only the three known values (unfinished,
                // expired, completed) add a condition and any other value adds none.
                if (Row["Flag"].ToString() == "未完成")
                {
                    // Unfinished means the plan is not in state 2, not closed, and its EndTime is
                    // later than the current server time or empty. The time is embedded as
                    // yyyy-MM-dd HH:mm:ss so SQL Server style 120 parses it back.
                    sWhere += " AND ISNULL(PlanState,0) <> 2 AND (EndTime > CONVERT(DATETIME,'" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',120) OR ISNULL(EndTime,'')='') AND ISNULL(IsClose,0) <> 1";
                }
                if (Row["Flag"].ToString() == "已过期")
                {
                    // Expired uses the same state and close tests but requires an EndTime earlier
                    // than now. A row with an empty EndTime therefore counts as unfinished, never
                    // expired.
                    sWhere += " AND ISNULL(PlanState,0) <> 2 AND EndTime < CONVERT(DATETIME,'" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',120) AND ISNULL(IsClose,0) <> 1 ";
                }
                if (Row["Flag"].ToString() == "已完成")
                {
                    // State 2 is the value both other flags exclude and the completed flag
                    // requires.
                    sWhere += " AND ISNULL(PlanState,0) = 2";
                    // Completed tasks are read from the audit view instead of the plan maintenance
                    // view, still paged by TaskId.
                    TableName = "View_Tb_CP_TaskExecutionIsAudit_Ambient";
                }
            }

            // CanSeeTaskLevel returns a string of visible level ids. It is embedded as a literal,
            // and CHARINDEX keeps a row when its TaskLevelId occurs anywhere in that string; for
            // example, a level id B inside "A,B" is found at position 3, so the row stays.
            string canSeeTaskLevel = CanSeeTaskLevel();

            sWhere += " and CHARINDEX(TaskLevelId,'" + canSeeTaskLevel + "')>0";

            DataSet ds = new DataSet();

            // CommId both narrows the rows and picks the per-community connection. Without it,
            // SQLConnStr keeps whatever value the shared field already held.
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                sWhere += " AND CommId = '" + Row["CommId"].ToString().Replace("'", "''") + "'";
                SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Main");
            }
            // When no connection string is available, ds stays an empty DataSet and an empty grid
            // JSON is built from it.
            if (!string.IsNullOrEmpty(SQLConnStr))
            {
                // The page and rows columns must exist in Row. The DataRow indexer throws on a
                // missing column, and Convert.ToInt32 throws on non-numeric text.
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, sWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "BeginTime", 1, TableName, "TaskId");
            }
            // The grid JSON is built from the DataSet together with the paging results
            // BaseGetData.GetList wrote.
            string rt = JSONHelper.ToEasyUiGrid(ds);
            return rt;
        }

        /// <summary> 
        /// 读取任务点列表,环境管理
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID 【如果用户是某个角色的唯一成员，可以只用这个角色Id查】, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param> 
        /// <returns></returns>
        string GetCpPlanTaskPointList_Ambient(DataRow Row)
        {
            // The filter starts empty because this view is read without a delete-flag condition.
            string sWhere = "";
            // Without a TaskId, the points of every task in the selected community are paged.
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                sWhere += " And TaskId = '" + Row["TaskId"].ToString().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                sWhere += " AND CommId = '" + Row["CommId"].ToString().Replace("'", "''") + "'";
                // This follows the same shared SQLConnStr rule as the plan list: the community's
                // Main connection is used only when CommId is given.
                SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Main");
            }
            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
            {
                // The sort string orders by DidTime descending, then must-check points first, then
                // Sort, and the same string is passed to GetList.
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, sWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "DidTime desc,IsMustCheck desc,sort", 0, "View_Tb_CP_TaskPointList_Ambient", "TaskPointId");
            }

            string rt = JSONHelper.ToEasyUiGrid(ds);
            return rt;
        }

        /// <summary> 
        /// 读取照片列表,环境管理
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID 【如果用户是某个角色的唯一成员，可以只用这个角色Id查】, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param> 
        /// <returns></returns>
        string GetCpPlanTaskFilesList_Ambient(DataRow Row)
        {
            // Photos flagged IsDelete are always excluded, so files removed through
            // DelCpFile_Ambient may drop out here, depending on what its procedure changes.
            string sWhere = " AND ISNULL(IsDelete,0)=0 ";
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                sWhere += " And TaskId = '" + Row["TaskId"].ToString().Replace("'", "''") + "'";
            }
            // TaskId and TaskPointId are independent filters. Giving only TaskPointId returns that
            // point's photos across tasks in the community.
            if (Row.Table.Columns.Contains("TaskPointId") && !string.IsNullOrEmpty(Row["TaskPointId"].ToString()))
            {
                sWhere += " And TaskPointId = '" + Row["TaskPointId"].ToString().Replace("'", "''") + "'";
            }
            DataSet ds = new DataSet();
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                sWhere += " AND CommId = '" + Row["CommId"].ToString().Replace("'", "''") + "'";
                SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Main");
            }
            if (!string.IsNullOrEmpty(SQLConnStr))
            {
                // Photos are paged straight from the Tb_CP_TaskFiles_Ambient table, keyed by
                // FileID and sorted by PhotoTime.
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, sWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "PhotoTime", 1, "Tb_CP_TaskFiles_Ambient", "FileID");
            }
            string rt = JSONHelper.ToEasyUiGrid(ds);
            return rt;
        }

        /// <summary>
        /// 读取点检标准【设备设施，安防消防，保洁，绿化，公共秩序】
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID 【如果用户是某个角色的唯一成员，可以只用这个角色Id查】, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param> 
        /// <returns></returns>
        string GetPlanTaskStandard_Ambient(DataRow Row)
        {
            // Standards get no delete-flag condition; only the optional task, point and community
            // filters apply.
            string sWhere = "";
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                sWhere += " And TaskId = '" + Row["TaskId"].ToString().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("TaskPointId") && !string.IsNullOrEmpty(Row["TaskPointId"].ToString()))
            {
                sWhere += " And TaskPointId = '" + Row["TaskPointId"].ToString().Replace("'", "''") + "'";
            }
            DataSet ds = new DataSet();
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                sWhere += " AND CommId = '" + Row["CommId"].ToString().Replace("'", "''") + "'";
                SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Main");
            }
            if (!string.IsNullOrEmpty(SQLConnStr))
            {
                // Standards are ordered by PointId and keyed by TsId, so one point can contribute
                // several standard rows.
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, sWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "PointId", 1, "View_Tb_CP_TaskStandardList_Ambient", "TsId");
            }

            string rt = JSONHelper.ToEasyUiGrid(ds);
            return rt;
        }

        /// <summary> 
        /// 删除图片,环境管理
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID 【如果用户是某个角色的唯一成员，可以只用这个角色Id查】, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param> 
        /// <returns></returns>
        string DelCpFile_Ambient(DataRow Row)
        {
            // A single typed parameter carries the file id. Values longer than the declared 50
            // characters are not checked here.
            SqlParameter[] parameters = { 
                new SqlParameter("@FileId", SqlDbType.VarChar ,50),                                  
                };
            // FileId is read without a Contains check, so a Row lacking that column throws before
            // any database work.
            parameters[0].Value = Row["FileId"].ToString();
            int rows;
            DataSet ds = new DataSet();
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Main");
            }
            // The delete runs only when a connection string is available. The affected-row count
            // is not inspected, and the method returns an empty string on completion either way.
            if (!string.IsNullOrEmpty(SQLConnStr))
            {
                HM.DBUtility.DbHelperSQLP db = new HM.DBUtility.DbHelperSQLP(SQLConnStr);
                db.RunProcedure("Proc_Tb_CP_TaskFiles_Delete_Ambient", parameters, out rows);
            }
            return "";
        }

        /// <summary> 
        /// 任务点问题,环境管理
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID 【如果用户是某个角色的唯一成员，可以只用这个角色Id查】, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param> 
        /// <returns></returns>
        string TaskPointIncident_Ambient(DataRow Row)
        {
            // The paging outputs go to locals here, so the shared PageCount and Counts fields are
            // left untouched by this list.
            int rows, count;
            string sWhere = string.Empty;
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                sWhere += " AND CommId = '" + Row["CommId"].ToString().Replace("'", "''") + "'";
                // CommId is appended to the filter before TaskId and TaskPointId; only the order
                // of the WHERE fragment differs from the other lists.
                SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Main");
            }
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                sWhere += " AND TaskId = '" + Row["TaskId"].ToString().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("TaskPointId") && !string.IsNullOrEmpty(Row["TaskPointId"].ToString()))
            {
                sWhere += " AND TaskPointId = '" + Row["TaskPointId"].ToString().Replace("'", "''") + "'";
            }
            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
            {
                // Incidents are sorted by CommID and then IncidentDate and paged by
                // TaskIncidentId.
                ds = BaseGetData.GetList(SQLConnStr, out rows, out count, sWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CommID,IncidentDate", 1, "View_Tb_CP_TaskPointIncident_Ambient", "TaskIncidentId");
            }
            string rt = JSONHelper.ToEasyUiGrid(ds);
            return rt;
        }

        /// <summary>
        /// 获取巡检路线，环境管理
        /// </summary>
        public string GetTaskRoute_Ambient(DataRow Row)
        {
            // CommId and TaskId are required columns here; this route query uses the community's
            // Read connection and overwrites the shared SQLConnStr.
            SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Read");

            // The first result lists only must-check points of the task, with who visited them and
            // when, in their planned Sort order.
            string SQLPoint = "SELECT TaskPointId,DidTime,DidUserName,PointName FROM dbo.View_Tb_CP_TaskPointList_Ambient WHERE TaskId='" + Row["TaskId"].ToString().Replace("'", "''") + "' AND ISNULL(IsMustCheck,0)=1 ORDER BY Sort";
            DataTable dt = new HM.DBUtility.DbHelperSQLP(SQLConnStr).Query(SQLPoint).Tables[0];
            string rt = JSONHelper.FromDataTable(dt);

            // The second result holds only point ids ordered by actual visit time. A null DidTime
            // is replaced by a far-future value so unvisited points sort after visited ones, and
            // ties fall back to Sort.
            SQLPoint = "SELECT TaskPointId FROM dbo.View_Tb_CP_TaskPointList_Ambient WHERE TaskId='" + Row["TaskId"].ToString().Replace("'", "''") + "' AND ISNULL(IsMustCheck,0)=1 ORDER BY ISNULL(DidTime,'2099-12-31'),Sort";
            dt = new HM.DBUtility.DbHelperSQLP(SQLConnStr).Query(SQLPoint).Tables[0];

            // The two JSON arrays are joined with a single pipe, planned order first and visited
            // order second; a caller splits on that pipe.
            rt += "|" + JSONHelper.FromDataTable(dt);

            return rt;
        }

        /// <summary> 
        /// 生成巡检计划任务,环境管理
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID 【如果用户是某个角色的唯一成员，可以只用这个角色Id查】, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param> 
        /// <returns></returns>
        string StartTask_Ambient(DataRow Row)
        {
            // A fresh BasePage is created in a local named bp, shadowing the field of that name
            // for the rest of this method.
            Libraries.BasePage bp = new Libraries.BasePage();
            // Amount 100 with Curr 0 sets the progress scale that TakeProgress_Ambient later
            // compares against 100.
            HM.Model.Task.Tb_Task task = new HM.Model.Task.Tb_Task();
            task.Id = System.Guid.NewGuid().ToString();
            task.UserCode = bp.LoginUserCode.ToString();
            task.StartDate = System.DateTime.Now;
            task.TaskName = "环境管理任务生成";
            task.MessageInfo = "初始化生成";
            task.SqlEx = "";
            task.Amount = 100;
            task.Curr = 0;

            // This connection is used by the Dapper and DapperExtensions calls below and is not
            // opened or disposed explicitly in this method.
            IDbConnection conn = new SqlConnection(bp.LoginSQLConnStr);
            string result = "true";
            //插入一条任务记录进度为0
            DataTable dt = new HM.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + task.UserCode.ToString() + "' AND TaskName='" + task.TaskName.ToString() + "'").Tables[0];
            // At most one progress row is kept per user and task name. The first run inserts one,
            // and later runs reuse the first match found.
            if (!(dt.Rows.Count > 0))
            {
                conn.Insert<HM.Model.Task.Tb_Task>(task);
                result = "true";
            }
            else
            {
                // The existing row is reloaded by Id so DapperExtensions can update it as a typed
                // model.
                string strSql = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                var model = conn.Query<HM.Model.Task.Tb_Task>(strSql, new { Id = dt.Rows[0]["Id"].ToString() }).SingleOrDefault();
                // Curr is reset to 0 and IsComplete to 0 so a poll does not see the previous run's
                // finished state and end the new job straight away.
                model.Curr = 0;
                model.IsComplete = 0;
                model.MessageInfo = "初始化生成";
                conn.Update<HM.Model.Task.Tb_Task>(model);
            }

            //执行存储过程生成巡检任务
            ExecuteStat_Ambient(Row);
            // "true" is returned in both branches, after the job has been queued.
            return result;
        }

        /// <summary>
        /// 环卫环境生成任务处理方法
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string ExecuteStat_Ambient(DataRow Row)
        {
            string rt = "false";
            string PlanId = "",
                BeginTime = "",
                EndTime = "",
                PlanIds = "";
            // PlanId is trimmed, and an empty or missing value leaves it empty, which is passed on
            // as an empty @PlanIds.
            if (Row.Table.Columns.Contains("PlanId") && Row["PlanId"].ToString().Trim() != "")
            {
                PlanId = Row["PlanId"].ToString().Trim();
            }
            // BeginTime is passed on as text exactly as received.
            if (Row.Table.Columns.Contains("BeginTime") && Row["BeginTime"].ToString() != "")
            {
                BeginTime = Row["BeginTime"].ToString();
            }

            // EndTime is moved one day forward so the range covers the whole chosen end day. An
            // end on the 10th becomes midnight at the start of the 11th. Text that DateTime.Parse
            // cannot read throws here.
            if (Row.Table.Columns.Contains("EndTime") && Row["EndTime"].ToString() != "")
            {
                DateTime dt = DateTime.Parse(Row["EndTime"].ToString());
                dt = dt.AddDays(1);
                EndTime = dt.ToString();
            }

            // PlanIds carries the single trimmed PlanId value under the name the procedure call
            // uses.
            PlanIds = PlanId;


            // Bp and bp are separate members. Bp supplies the login connection and corporation,
            // while bp supplies AddPId in the SQL text.
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
            {
                //任务生成计划
                var dynParams = new DynamicParameters();
                // The generation procedure is not executed here. It is written as SQL text, with
                // task source fixed as manual generation, for the job procedure to run.
                string strSql = "exec Proc_Tb_CP_PatrolPlanGeneration_Ambient @PlanIds='" + PlanIds.Replace("'", "''") + "',@BeginTime='" + BeginTime.Replace("'", "''") + "',@EndTime='" + EndTime + "',@AddPId='" + bp.LoginUserCode + "',@TaskSource='手动生成'";

                dynParams = new DynamicParameters();
                // The report name must stay equal to the TaskName used by StartTask_Ambient and
                // TakeProgress_Ambient, because the progress row and job name are matched by that
                // text.
                dynParams.Add("@CorpID", Bp.LoginCorpID);
                dynParams.Add("@UserCode", Bp.LoginUserCode);
                dynParams.Add("@ReportName", "环境管理任务生成");
                dynParams.Add("@ExecuteSQL", strSql);
                // The target database name for the job is looked up from the login corporation.
                dynParams.Add("@DbName", AppGlobal.GetDBName(Bp.LoginCorpID));

                // Proc_Job_Begin is run as a stored procedure with a 120-second command timeout,
                // and its return value is not used.
                var ret = conn.Execute("Proc_Job_Begin", dynParams
                            , null, 120, commandType: CommandType.StoredProcedure);
            }

            // rt is never changed from its initial value, so this method always returns "false".
            return rt;
        }

        /// <summary>
        /// 查询任务生成过程中是否有未生成的巡检点，环境管理
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID 【如果用户是某个角色的唯一成员，可以只用这个角色Id查】, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param> 
        /// <returns></returns>
        public string GeneratingTaskProduceCount_Ambient(DataRow Row)
        {
            string sql = "", result = "true";
            IDbConnection conn = new SqlConnection(bp.LoginSQLConnStr);
            // The method counts rows in the login user's temporary problem table whose ProblemType
            // is anything other than the normal value.
            sql = "SELECT count(1) FROM Tb_Cp_TaskTempProblem_Ambient where UserCode='" + bp.LoginUserCode + "' AND ProblemType<>'正常'";
            IDataReader dr = conn.ExecuteReader(sql);
            DataTable dt = dr.ToDataSet().Tables[0];
            dr.Dispose();
            dr.Close();
            // The first cell of the count query is compared as text: "0" keeps "true", and any
            // other count returns "false".
            if (dt.Rows[0][0].ToString() != "0")
            {
                result = "false";
            }
            return result;
        }

        /// <summary>
        /// 读取生成任务进度，环境管理
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID 【如果用户是某个角色的唯一成员，可以只用这个角色Id查】, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param> 
        /// <returns></returns>
        string TakeProgress_Ambient(DataRow Row)
        {
            HM.Model.Task.Tb_Task task = new HM.Model.Task.Tb_Task();
            task.Id = System.Guid.NewGuid().ToString();
            task.UserCode = Bp.LoginUserCode.ToString();
            task.StartDate = System.DateTime.Now;
            task.TaskName = "环境管理任务生成";

            // The Tb_Task lookup uses the same user code and task name that StartTask_Ambient
            // wrote.
            DataTable dt = new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + task.UserCode.ToString() + "' AND TaskName='" + task.TaskName.ToString() + "'").Tables[0];
            if (dt.Rows.Count > 0)
            {
                // The job is ended only when the first matching row reports Curr equal to 100.
                // Earlier polls just return the row.
                if (AppGlobal.StrToInt(dt.Rows[0]["Curr"].ToString()) == 100)
                {
                    using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
                    {
                        // The job name is built as corporation id, underscore, user code,
                        // underscore, and the task name text.
                        string jobName = Bp.LoginCorpID + "_" + Bp.LoginUserCode + "_环境管理任务生成";

                        //终止后台任务
                        var dynParams = new DynamicParameters();
                        dynParams.Add("@UserCode", Bp.LoginUserCode);
                        dynParams.Add("@JobName", jobName);
                        // Proc_Job_End is given the user code and job name, with a 120-second
                        // timeout.
                        var retJob = conn.Execute("Proc_Job_End", dynParams
                                    , null, 120, commandType: CommandType.StoredProcedure);
                    }
                }
            }

            // The Tb_Task rows are returned as JSON whether or not the job was ended. An empty
            // table gives an empty result and no job call.
            return JSONHelper.FromDataTable(dt);
        }

        /// <summary>
        /// 读取任务列表，环境管理
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID 【如果用户是某个角色的唯一成员，可以只用这个角色Id查】, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param> 
        /// <returns></returns>
        public string GetTaskProduceList_Ambient(DataRow Row)
        {
            int rows, count;
            string sWhere = " AND ISNULL(IsDelete,0)=0 ";
            DateTime TimeNow = System.DateTime.Now;
            DateTime tom = System.DateTime.Now;

            // The begin and end filters compare the raw text against the columns, so the format
            // the caller sends decides how SQL Server converts it.
            if (Row.Table.Columns.Contains("BeginTime") && Row["BeginTime"].ToString() != "")
            {
                sWhere += " AND  BeginTime  >= '" + Row["BeginTime"].ToString().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("EndTime") && Row["EndTime"].ToString() != "")
            {
                sWhere += " AND  EndTime  <= '" + Row["EndTime"].ToString().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("AddUserName") && !string.IsNullOrEmpty(Row["AddUserName"].ToString()))
            {
                // AddUserName matches as a substring on both sides. For example, "li" matches any
                // name containing "li".
                sWhere += " AND AddUserName like '%" + Row["AddUserName"].ToString().Replace("'", "''") + "%'";
            }

            // Batches come from the login database, not a community connection, and are ordered by
            // AddTimeBegin.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out rows, out count, sWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTimeBegin", 1, "View_Tb_Cp_TaskProduce_Ambient", "TaskProduceId");

            string rt = JSONHelper.ToEasyUiGrid(ds);
            return rt;
        }

        /// <summary>
        /// 读取任务范围列表，环境管理
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID 【如果用户是某个角色的唯一成员，可以只用这个角色Id查】, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param> 
        /// <returns></returns>
        public string GetTaskProduceCommList_Ambient(DataRow Row)
        {
            int rows, count;
            string sWhere = "";
            // Without a TaskProduceId, the community rows of every batch are paged.
            if (Row.Table.Columns.Contains("TaskProduceId") && Row["TaskProduceId"].ToString() != "")
            {
                sWhere += " AND TaskProduceId = '" + Row["TaskProduceId"].ToString().Replace("'", "''") + "'";
            }

            // The CommId column serves as both sort and page key for this view.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out rows, out count, sWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CommId", 1, "View_Tb_CP_TaskProduce_Comm_Ambient", "CommId");
            string rt = JSONHelper.ToEasyUiGrid(ds);
            return rt;
        }

        /// <summary>
        /// 读取临时表中的点检问题数据，环境管理
        /// </summary>
        /// <param name="Row"> 参数行 </param> 
        /// <returns></returns>
        public string GetTaskTempProblem_Ambient(DataRow Row)
        {
            int rows, count;
            // Problems are limited to the login user, matching the count used by
            // GeneratingTaskProduceCount_Ambient.
            string sWhere = " AND UserCode='" + bp.LoginUserCode + "'";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out rows, out count, sWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "ProblemType", 1, "Tb_Cp_TaskTempProblem_Ambient", "ID");
            string rt = JSONHelper.ToEasyUiGrid(ds);
            return rt;
        }

        /// <summary>
        /// 查询该任务的派发是否已经被执行过，环境管理
        /// </summary>
        /// <param name="Row"> 参数行 </param> 
        /// <returns></returns>
        public string IsTaskProduceImplement_Ambient(DataRow Row)
        {
            SqlParameter[] parameters = { 
                new SqlParameter("@TaskProduceId", SqlDbType.VarChar, 36)                                 
                };
            // TaskProduceId must be present, and it is trimmed before being sent as a 36-character
            // varchar.
            parameters[0].Value = Row["TaskProduceId"].ToString().Trim();
            HM.DBUtility.DbHelperSQLP db = new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString);
            DataTable dt = db.RunProcedure("Proc_Tb_CP_IsTaskProduceImplement_Ambient", parameters, "ds").Tables[0];
            // The first cell of the first result table is returned as text. A procedure that
            // returned no rows would make this indexer throw.
            return dt.Rows[0][0].ToString();
        }

        /// <summary>
        /// 删除任务派发批次，环境管理
        /// </summary>
        /// <param name="Row"> 参数行 </param> 
        /// <returns></returns>
        public string DelTaskProduce_Ambient(DataRow Row)
        {
            SqlParameter[] parameters = { 
                new SqlParameter("@TaskProduceId", SqlDbType.VarChar, 36),
                new SqlParameter("@UserCode", SqlDbType.VarChar, 36)
                };
            parameters[0].Value = Row["TaskProduceId"].ToString().Trim();
            // The login user code is sent with the batch id to the delete procedure, whose result
            // set is not read.
            parameters[1].Value = bp.LoginUserCode;
            HM.DBUtility.DbHelperSQLP db = new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString);
            DataSet ds = db.RunProcedure("Proc_Tb_CP_DeleteTaskProduce_Ambient", parameters, "ds");
            return "";
        }

        /// <summary>
        /// 读取巡检计划明细列表，环境管理
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID 【如果用户是某个角色的唯一成员，可以只用这个角色Id查】, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param>         
        /// <returns></returns>
        public string GetPatrolPlanDetailsList_Ambient(DataRow Row)
        {
            int rows, count;
            string sWhere = " AND ISNULL(IsDelete,0)=0 ";
            string DBConnStr = "";
            // CommId is required here and selects the community's Read connection.
            DBConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Read");

            // This filter uses a different operator vocabulary, such as string=, mindate and
            // maxdate, which BaseFun.ConvertSearchSql interprets instead of
            // Help.GetSqlParamSplicing.
            string[,] filter = new string[,] { { "TaskProduceId", "string=" }, { "CommId", "string=" },
            { "TPCId", "string=" }, { "LevelId", "string=" }, { "TaskRoleName", "string" },
            { "TaskUserName", "string" }, { "PlanName", "string" }, { "FrequencyTitle", "string=" }, 
            { "BeginTimeStart", "mindate" }, { "BeginTimeEnd", "maxdate" }, { "EndTimeStart", "mindate" }, { "EndTimeEnd", "maxdate" } };
            sWhere += BaseFun.ConvertSearchSql(Row, filter);

            // Rows are grouped for display by level, role, frequency and then begin time.
            DataSet ds = BaseGetData.GetList(DBConnStr, out rows, out count, sWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "TaskLevelName,TaskRoleCode,FrequencyTitle,BeginTime", 0, "View_Tb_Cp_Task_Ambient", "TaskId");

            string rt = JSONHelper.ToEasyUiGrid(ds);
            return rt;
        }

        /// <summary>
        /// 查询巡检计划是否已被点检，环境管理
        /// </summary>
        /// <param name="Row"> 参数行 </param> 
        /// <returns></returns>
        public string IsPlanImplement_Ambient(DataRow Row)
        {
            string execSql = "";
            String result = "";
            string strConnectionString = "";

            strConnectionString = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Read");

            IDbConnection conn = new SqlConnection(strConnectionString);

            // TaskId may hold several ids in one string. CHARINDEX keeps each task whose id occurs
            // within it, and DidBeginTime > '' excludes null start times.
            execSql = "SELECT TaskNO FROM Tb_Cp_Task_Ambient WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0 and DidBeginTime>''";
            IDataReader dr = conn.ExecuteReader(execSql);
            DataTable dt = dr.ToDataSet().Tables[0];
            dr.Dispose();
            dr.Close();
            if (dt.Rows.Count > 0)
            {
                // Every matching task number is prefixed with a comma as it is added.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    result = result + "," + dt.Rows[i]["TaskNO"] ;
                }
                // The leading comma is dropped. Rows T1 and T2 give ",T1,T2", which becomes
                // "T1,T2", and no rows give an empty string.
                result = result.Substring(1, result.Length - 1);
            }
            return result;
        }

        /// <summary>
        /// 删除任务，环境管理
        /// </summary>
        /// <param name="Row"> 参数行 </param> 
        /// <returns></returns>
        public string DelTask_Ambient(DataRow Row)
        {
            // The split counts the comma-separated ids after AppGlobal.ChkStr. That count is
            // subtracted from batch totals, while the deletes below use the raw TaskId text.
            string[] sArray = AppGlobal.ChkStr(Row["TaskId"].ToString()).Split(',');
            string execSql = "";
            string sql = "";
            string strConnectionString = "";
            int count;

            count = sArray.Length;
            strConnectionString = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Main");
            // Standards and points are deleted before their tasks, child tables first, within one
            // batch on the community's Main connection.
            sql = "DELETE FROM dbo.Tb_CP_TaskStandard_Ambient WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0;" +
            "DELETE FROM dbo.Tb_CP_TaskPoint_Ambient WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0; " +
            "DELETE FROM dbo.Tb_CP_Task_Ambient WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0";
            new HM.DBUtility.DbHelperSQLP(strConnectionString).Query(sql);


            // "a,b,c" gives a count of 3, so TaskNum drops by 3 on both the batch row and the
            // batch-community row named by TPCId.
            execSql = string.Format("UPDATE dbo.Tb_CP_TaskProduce_Ambient SET TaskNum=TaskNum-{0} WHERE TaskProduceId='{1}';" +
                "UPDATE dbo.Tb_CP_TaskProduce_Comm_Ambient SET TaskNum=TaskNum-{2} WHERE ID='{3}'", count, Row["TaskProduceId"].ToString().Replace("'", "''"), count, Row["TPCId"].ToString().Replace("'", "''"));
            // The counter updates run on the login database, a separate connection from the
            // deletes, so the two steps are not in one transaction here.
            new HM.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).Query(execSql);

            return "";
        }

        /// <summary>
        /// 计划维护列表，环境管理
        /// </summary>
        /// <param name="Row"> 参数行  Key ProjCode 楼栋代码, UserCode 用户编码, RoleId 角色ID 【如果用户是某个角色的唯一成员，可以只用这个角色Id查】, KeyCode 关键词, TypeId 分类id, page 页码, rows 行数 </param> 
        /// <returns></returns>
        public string GetInspectionPlanMaintenance_Ambient(DataRow Row)
        {
            string DBConnStr = "";
            // CommId is required and selects the Read connection; an empty result triggers the
            // early empty-grid return below.
            DBConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Read");
            //读取正常状态的
            string sWhere = " AND ISNULL(IsDelete,0)=0";
            string[,] filter = new string[,]{ 
                                        {"CommId","string="},  {"TaskSource","string="},   {"TaskLevelId","string="},  {"TaskRoleName","string"},
                                        {"TaskUserName","string"},  {"StartBeginTime","mindate"},  {"EndBeginTime", "maxdate"},  {"StartEndTime", "mindate"},
                                        {"StartDidBeginTime", "mindate"},  {"EndDidBeginTime","maxdate"},  {"StartDidEndTime", "mindate"}, 
                                        {"PlanState","int"},  {"PlanName","string"},  {"FrequencyTitle","string="}, {"IsClose","int"}, {"CloseReason","string="}  };
            sWhere += BaseFun.ConvertSearchSql(Row, filter);

            // IsOverDue "1" keeps unfinished plans whose EndTime has passed. Any other non-empty
            // value keeps unfinished plans still within their EndTime.
            if (Row.Table.Columns.Contains("IsOverDue") && !string.IsNullOrEmpty(Row["IsOverDue"].ToString()))
            {
                if(Row["IsOverDue"].ToString()=="1")
                    sWhere += " and EndTime < getdate() and isnull(DidEndTime,'')=''";
                else
                    sWhere += " and EndTime >= getdate() and isnull(DidEndTime,'')=''";
            }

            // The two upper bounds are appended by hand as text comparisons instead of through the
            // filter table.
            if (Row.Table.Columns.Contains("EndEndTime") && !string.IsNullOrEmpty(Row["EndEndTime"].ToString()))
            {
                sWhere += " and EndTime <= '" + Row["EndEndTime"].ToString().Replace("'", "''") + "'";
            }

            if (Row.Table.Columns.Contains("EndDidEndTime") && !string.IsNullOrEmpty(Row["EndDidEndTime"].ToString()))
            {
                sWhere += " and DidEndTime <= '" + Row["EndDidEndTime"].ToString().Replace("'", "''") + "'";
            }


            string canSeeTaskLevel = CanSeeTaskLevel();

            // Plan visibility is limited by the same task-level CHARINDEX test as the plan task
            // list.
            sWhere += " and CHARINDEX(TaskLevelId,'" + canSeeTaskLevel + "')>0";

            string TableName = "View_Tb_CP_TaskPlanMaintenance_Ambient";
            DataSet ds = new DataSet();
            // Without a connection, the method returns a literal empty EasyUI grid instead of
            // serializing an empty DataSet.
            if (!string.IsNullOrEmpty(DBConnStr))
                ds = BaseGetData.GetList(DBConnStr, out PageCount, out Counts, sWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "TaskNO", 1, TableName, "TaskId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string rt = JSONHelper.ToEasyUiGrid(ds);
            return rt;
        }

        /// <summary>
        /// web端解析巡检路线，环境管理
        /// </summary>
        public string BuildTaskTemp_Ambient(DataRow Row)
        {
            string result = "";
            string DBConnStr = "";
            // CommId is required and selects the community's Main connection for the generation
            // procedure.
            DBConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Main");
            string EndTime = "";
            SqlParameter[] parameters;

            // As in ExecuteStat_Ambient, the end date is advanced one day so the whole end day is
            // covered, and a missing EndTime sends an empty string.
            if (Row.Table.Columns.Contains("EndTime") && Row["EndTime"].ToString() != "")
            {
                DateTime dt = DateTime.Parse(Row["EndTime"].ToString());
                dt = dt.AddDays(1);
                EndTime = dt.ToString();
            }

            // PlanId, CommId, BeginTime, WorkTime, WorkWeek, WorkMonth, FrequencyTitle, RoleCode,
            // UserCode, RoleName and UserName must all be columns of Row. The role and user
            // columns feed the Task-prefixed procedure parameters.
            parameters = new SqlParameter[]{        
                  new SqlParameter("@PlanId",Row["PlanId"].ToString()),
                  new SqlParameter("@CommId",Row["CommId"].ToString()),
                  new SqlParameter("@ProduceBeginTime",Row["BeginTime"].ToString()),
                  new SqlParameter("@ProduceEndTime",EndTime),
                  new SqlParameter("@AddPId",Bp.LoginUserCode),
                  new SqlParameter("@WorkTime",Row["WorkTime"].ToString()),
                  new SqlParameter("@WorkWeek",Row["WorkWeek"].ToString()),
                  new SqlParameter("@WorkMonth",Row["WorkMonth"].ToString()),
                  new SqlParameter("@FrequencyTitle",Row["FrequencyTitle"].ToString()),
                  new SqlParameter("@TaskRoleCode",Row["RoleCode"].ToString()),
                  new SqlParameter("@TaskUserCode",Row["UserCode"].ToString()),
                  new SqlParameter("@TaskRoleName",Row["RoleName"].ToString()),
                  new SqlParameter("@TaskUserName",Row["UserName"].ToString())
                };

            HM.DBUtility.DbHelperSQLP db = new HM.DBUtility.DbHelperSQLP(DBConnStr);
            // Only the first cell of the first returned table is used as the result text.
            result = db.RunProcedure("Proc_Tb_CP_StartPatrolPlanGeneration_Temp_Ambient", parameters, "ds").Tables[0].Rows[0][0].ToString();

            return result;
        }

        /// <summary> 
        /// 查看巡检计划
        /// </summary>
        /// <param name="Row"> 参数行 </param> 
        /// <returns></returns>
        public string SelInspectionPlanMaintenance_Ambient(DataRow Row)
        {
            string result = "";
            string DBConnStr = "";
            DBConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Read");

            // The single TaskId is matched exactly, unlike the CHARINDEX lookups elsewhere, and
            // every view column is returned as JSON.
            string execSql = "select * from View_Tb_CP_TaskPlanMaintenance_Ambient where TaskId='" + Row["TaskId"].ToString().Replace("'", "''") + "'";
            DataTable dt = new HM.DBUtility.DbHelperSQLP(DBConnStr).Query(execSql).Tables[0];

            result = JSONHelper.FromDataTable(dt);

            return result;
        }
    }
}
