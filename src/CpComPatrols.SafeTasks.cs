/*
 * Serves safety-management patrol tasks. Each public method reads request fields from a DataRow
 * and builds either SQL text or stored-procedure parameters from them. It runs that work on one of
 * three connections: a per-community connection from GetBurstConnection with "SAFE" and "Read" or
 * "Main", the login connection string, or PubConstant.PrivateConnectionString. It returns JSON or
 * a short status string. Generation is a chain: StartTask_Safe creates or resets a Tb_Task
 * progress row and then calls ExecuteStat_Safe, which queues the generation procedure through
 * Proc_Job_Begin; TakeProgress_Safe polls that row and calls Proc_Job_End when Curr reaches 100.
 * The other methods page, edit, close or delete generated tasks and audit, enable or soft-delete
 * plan templates through B_Plan_Safe and the shared M_Plan_Safe member.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.Script.Serialization;
using Dapper;
using ELBELIA.BLL.Task;
using ELBELIA.DBUtility;
using ELBELIA.Model.Task;
using ELBELIA.Tools;
using Model;
using System.Data.Common;
using Newtonsoft.Json.Linq;
using ELBELIA.Model.RedPack;
using BLL.Common;
using DapperExtensions;
using ELBELIA.Model.ResponseModel.RedPackModel;
using ELBELIA.Model.ResponseModel.CpModel;

#region 安管
namespace Libraries
{
    /// <summary>巡更</summary>
    public partial class CpComPatrols : PubInfo
    {
        #region 安全管理任务

        #region 未执行任务路线(移动)
        /// <summary>
        /// 未执行任务路线(移动)
        /// </summary>
        public string GetTaskRoute_Safe(DataRow Row)
        {
            // The community id picks the read connection, and the result is stored in the
            // SQLConnStr member that both queries below reuse.
            SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "SAFE", "Read");
            //表尾坐标点表
            string SqlTail = "SELECT TaskPointId,DidTime,DidUserName,PointName FROM dbo.View_Tb_CP_TaskPointList_Safe WHERE TaskId='"+Row["TaskId"].ToString().Replace("'", "''")+ "' AND ISNULL(IsMustCheck,0)=1 ORDER BY Sort";
            // The first result holds every must-check point of the task in configured Sort order,
            // with who checked it and when; a NULL IsMustCheck counts as 0 and so excludes the
            // point.
            DataTable TailTable =new DbHelperSQLP(SQLConnStr).Query(SqlTail).Tables[0];
            string JSONStr = JSONHelper.FromDataTable(TailTable);
            //表头坐标点表
            SqlTail = "SELECT TaskPointId FROM dbo.View_Tb_CP_TaskPointList_Safe WHERE TaskId='" + Row["TaskId"].ToString().Replace("'", "''") + "' AND ISNULL(IsMustCheck,0)=1 ORDER BY ISNULL(DidTime,'2099-12-31'),Sort";
            // The second result holds only point ids. Checked points come first by DidTime, and
            // unchecked points trail in Sort order because their NULL DidTime becomes 2099-12-31.
            // For example, A (Sort 1, unchecked) and B (Sort 2, checked) come back as B then A.
            TailTable = new DbHelperSQLP(SQLConnStr).Query(SqlTail).Tables[0];
            // The two JSON arrays are joined by a single "|", so a caller splits on it: the left
            // side is full rows in Sort order and the right side is ids in visit order.
            JSONStr = JSONStr + "|" + JSONHelper.FromDataTable(TailTable);
            return JSONStr;
        }
        #endregion
        #region 生成安管任务（启动）
        /// <summary>
        /// Each user has one Tb_Task row per task name. This method inserts it when none exists;
        /// otherwise it resets Curr and IsComplete to 0 and the message. Only then does it queue
        /// generation. It returns "true" in both branches and ignores the result of
        /// ExecuteStat_Safe.
        /// </summary>
        private string StartTask_Safe(DataRow Row)
        {
            // A new BasePage instance supplies the user code and connection string for the lookup,
            // insert and update in this method.
            BasePage Bp = new BasePage();
            // Amount 100 sets the scale for Curr, and TakeProgress_Safe treats Curr equal to 100
            // as finished.
            var TaskM = new Tb_Task
            {
                Id = Guid.NewGuid().ToString(),
                UserCode = Bp.LoginUserCode.ToString(),
                StartDate = DateTime.Now,
                TaskName = "安全管理任务生成",
                MessageInfo = "初始化生成",
                SqlEx = "",
                Amount = 100,
                Curr = 0
            };
            IDbConnection ConnDB = new SqlConnection(Bp.LoginSQLConnStr);
            string Result = "true";
            // The lookup matches on user code plus the fixed task name, so repeated starts by the
            // same user reuse a single progress row instead of adding more.
            DataTable Dtb1 = new DbHelperSQLP(Bp.LoginSQLConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + TaskM.UserCode.ToString() + "' AND TaskName='" + TaskM.TaskName.ToString() + "'").Tables[0];
            if (Dtb1.Rows.Count <= 0)
            {
                ConnDB.Insert(TaskM);
                Result = "true";
            }
            else
            {
                var Sql = @"SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                // Only the first matching row's Id is used, and it is re-read as a typed Tb_Task
                // so that the DapperExtensions Update can write the reset fields back.
                Tb_Task ModelTask = ConnDB.Query<Tb_Task>(Sql, new { Id = Dtb1.Rows[0]["Id"].ToString() }).SingleOrDefault();
                ModelTask.Curr = 0;
                ModelTask.IsComplete = 0;
                ModelTask.MessageInfo = "初始化生成";
                // The existing row keeps its own Id and StartDate; the values built in TaskM are
                // applied only when a new row is inserted.
                ConnDB.Update(ModelTask);
            } 
            // The progress row is in place before generation is queued, so a poll through
            // TakeProgress_Safe sees Curr at 0 rather than the value from an earlier run.
            ExecuteStat_Safe(Row);
            return Result;
        }
        #endregion 生成安管任务（启动）
        #region 完善任务
        /// <summary>
        /// 完善任务采集
        /// </summary>
        public string ExecuteStat_Safe(DataRow Row)
        {
            // Every argument of the generation call is optional. A missing column or a blank value
            // leaves it as an empty string, and the procedure receives it that way.
            string Result = "false";
            string PlanId = "";
            string BeginTime = "";
            string EndTime = "";
            string PlanIdIndex = "";
            string TaskSource = "";
            /*模板编号*/
            if (Row.Table.Columns.Contains("PlanId") && Row["PlanId"].ToString().Trim() != "")
            {
                // PlanId is trimmed, so whitespace alone counts as empty; BeginTime below is
                // checked and passed without trimming.
                PlanId = Row["PlanId"].ToString().Trim();
            }
            /*生成开始时间*/
            if (Row.Table.Columns.Contains("BeginTime") && Row["BeginTime"].ToString() != "")
            {
                BeginTime = Row["BeginTime"].ToString();
            }
            /*生成截至时间*/
            if (Row.Table.Columns.Contains("EndTime") && Row["EndTime"].ToString() != "")
            {
                // DateTime.Parse uses the current culture and throws on text it cannot read. The
                // added day makes the range cover the whole last day: an end of day D at midnight
                // becomes D+1 at midnight.
                DateTime EndDate = DateTime.Parse(Row["EndTime"].ToString());
                //截至日期加上1天，解决时间区间为同一天时生成不了数据的问题
                EndDate = EndDate.AddDays(1);
                // This culture-formatted text is embedded in the SQL string below, so the database
                // must accept the server's date format.
                EndTime = EndDate.ToString();
            }
           /*生成条件*/
            PlanIdIndex = PlanId;
            //执行开始
            using (IDbConnection ConnVice = new SqlConnection(Bp.LoginSQLConnStr))
            {
                var param = new DynamicParameters();
                // The procedure call is built as finished text, with single quotes doubled,
                // because Proc_Job_Begin receives it in @ExecuteSQL rather than as bound
                // parameters. @TaskSource is fixed to the manual-generation label.
                string TempSQL = @"exec Proc_Tb_CP_PatrolPlanGeneration_Safe @PlanIds='" + PlanIdIndex.Replace("'", "''") + "',@BeginTime='" + BeginTime.Replace("'", "''") + "',@EndTime='" + EndTime.Replace("'", "''") + "',@AddPId='" + bp.LoginUserCode + "',@TaskSource='手动生成'";
                param = new DynamicParameters();
                param.Add("@CorpID", Bp.LoginCorpID);                                                   //公司名称
                param.Add("@UserCode", Bp.LoginUserCode);                                               //操作人编号
                param.Add("@ReportName", "安全管理任务生成");
                param.Add("@ExecuteSQL", TempSQL);
                // The corp's database name from AppGlobal.GetDBName travels with the statement,
                // next to the corp id, user code and report name.
                param.Add("@DbName", AppGlobal.GetDBName(Bp.LoginCorpID));
                // Proc_Job_Begin runs as a stored procedure with no transaction and a 120-second
                // command timeout, and the using block closes the connection afterwards.
                ConnVice.Execute("Proc_Job_Begin", param, null, 120, CommandType.StoredProcedure);
            }
            return Result;
        }
        #endregion
        #region 生成任务实时查询
        /// <summary>
        /// 生成任务实时查询
        /// </summary>
        public string GeneratingTaskProduceCount_Safe(DataRow Row)
        {
            // Returns "true" when the current user has no Tb_Cp_TaskTempProblem_Safe rows whose
            // ProblemType is anything other than 正常, and "false" otherwise.
            string SqlTemp1 = "";
            string Result = "true";
            IDbConnection ConnBase = new SqlConnection(bp.LoginSQLConnStr);
            SqlTemp1 = "SELECT count(1) FROM Tb_Cp_TaskTempProblem_Safe where UserCode='" + bp.LoginUserCode + "' AND ProblemType<>'正常'";
            IDataReader DataReader1 = ConnBase.ExecuteReader(SqlTemp1);
            // ToDataSet reads the reader into a table before the reader is disposed. COUNT(1)
            // without GROUP BY always gives one row, so Rows[0][0] exists even when nothing
            // matches.
            DataTable Temp1 = DataReader1.ToDataSet().Tables[0];
            DataReader1.Dispose();
            DataReader1.Close();
            // The count is compared as text: "0" keeps "true", and any other value, such as "3",
            // gives "false".
            if (Temp1.Rows[0][0].ToString() != "0")
            { Result = "false"; }
            return Result;
        }
        #endregion
        #region 进度
        /// <summary>
        /// Returns the user's progress row as JSON for polling. The Tb_Task built here only carries
        /// the user code and task name for the lookup and is never saved. When Curr equals 100 the
        /// job is ended first, using a name of corp id, user code and task name joined by
        /// underscores; corp C1 and user U7 give "C1_U7_安全管理任务生成".
        /// </summary>
        private string TakeProgress_Safe(DataRow Row)
        {
            var Task = new Tb_Task
            {
                Id = Guid.NewGuid().ToString(),
                UserCode = Bp.LoginUserCode.ToString(),
                StartDate = DateTime.Now,
                TaskName = "安全管理任务生成"
            };
            DataTable Dtb1 = new DbHelperSQLP(Bp.LoginSQLConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + Task.UserCode.ToString() + "' AND TaskName='" + Task.TaskName.ToString() + "'").Tables[0];
            if (Dtb1.Rows.Count > 0)
            {
                // Only exactly 100 ends the job; every other Curr value leaves it running and just
                // returns the row.
                if (AppGlobal.StrToInt(Dtb1.Rows[0]["Curr"].ToString()) == 100)
                {

                    using (IDbConnection ConnVice = new SqlConnection(Bp.LoginSQLConnStr))
                    {
                        string JobName = Bp.LoginCorpID + "_" + Bp.LoginUserCode + "_安全管理任务生成";
                        var param = new DynamicParameters();
                        param.Add("@UserCode", Bp.LoginUserCode);
                        param.Add("@JobName", JobName);
                        ConnVice.Execute("Proc_Job_End", param, null, 120, CommandType.StoredProcedure);
                    }

                }
            }
            // The table is returned whether or not the job was ended, and also when it has no
            // rows.
            return JSONHelper.FromDataTable(Dtb1);

        }
        #endregion
        #endregion
        #region 巡更生成任务
        /// <summary>
        /// 巡更生成任务
        /// </summary>
        public string GetTaskProduceList_Safe(DataRow Row)
        {
            // Pages generation batches that are not deleted. Each optional filter appends its own
            // " AND ..." clause to that base condition. The page and rows columns are required,
            // and Convert.ToInt32 throws when they are not numbers.
            int PageCount, Counts;
            string where = " AND ISNULL(IsDelete,0)=0 ";
            System.DateTime begintime = System.DateTime.Now;
            System.DateTime endtime = System.DateTime.Now;
            //对SQL参数赋值
            if (Row.Table.Columns.Contains("BeginTime") && Row["BeginTime"].ToString() != "")
            {
                where += " AND  BeginTime  >= '" + Row["BeginTime"].ToString().Replace("'", "''") + "'";
            }
            // With the BeginTime bound, a batch matches only when its whole span lies inside the
            // range. Unlike ExecuteStat_Safe no day is added here, so a bare end date stops at
            // that day's midnight.
            if (Row.Table.Columns.Contains("EndTime") && Row["EndTime"].ToString() != "")
            {
                where += " AND  EndTime  <= '" + Row["EndTime"].ToString().Replace("'", "''") + "'";
            }
            // AddUserName is matched as a substring with LIKE, so "Li" matches any adder name that
            // contains it.
            if (Row.Table.Columns.Contains("AddUserName") && !string.IsNullOrEmpty(Row["AddUserName"].ToString()))
            {
                where += " AND AddUserName like '%" + Row["AddUserName"].ToString().Replace("'", "''") + "%'";
            }
            // Results are sorted by AddTimeBegin with order flag 1 and keyed by TaskProduceId,
            // then shaped by ToEasyUiGrid into grid JSON.
            DataSet DataSource = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out PageCount, out Counts, where.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTimeBegin", 1, "View_Tb_Cp_TaskProduce_Safe", "TaskProduceId");
            string JSONField = JSONHelper.ToEasyUiGrid(DataSource);
            return JSONField;
        }

        /// <summary>
        /// 巡更生成任务公司列表
        /// </summary>
        public string GetTaskProduceCommList_Safe(DataRow Row)
        {
            // Lists the per-community rows of one batch. Without a TaskProduceId the condition is
            // empty and every row is paged; rows are ordered and keyed by CommId.
            int PageCount, Counts;
            string where = "";
            if (Row.Table.Columns.Contains("TaskProduceId") && Row["TaskProduceId"].ToString() != "")
            {
                where += " AND TaskProduceId = '" + Row["TaskProduceId"].ToString().Replace("'", "''") + "'";
            }

            DataSet DataSource = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out PageCount, out Counts, where.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CommId", 1, "View_Tb_CP_TaskProduce_Comm_Safe", "CommId");
            string JSONField = JSONHelper.ToEasyUiGrid(DataSource);
            return JSONField;
        }

        #endregion

        #region 查看问题
        /// <summary>
        /// 查看问题
        /// </summary>
        public string GetTaskTempProblem_Safe(DataRow Row)
        {
            int PageCount, Counts;
            // Lists the same rows that GeneratingTaskProduceCount_Safe counts, limited to the
            // current user, but here rows marked 正常 are included too. They are ordered by
            // ProblemType.
            string where = " AND UserCode='" + bp.LoginUserCode + "'";
            DataSet DataSource = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out PageCount, out Counts, where.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "ProblemType", 1, "Tb_Cp_TaskTempProblem_Safe", "ID");
            string JSONField = JSONHelper.ToEasyUiGrid(DataSource);
            return JSONField;
        }
        #endregion
        #region 检测是否临时生成任务已被执行
        /// <summary>
        /// 检测是否临时生成任务已被执行
        /// </summary>
        public string IsTaskProduceImplement_Safe(DataRow Row)
        {
            // Sends the trimmed batch id as a VarChar(36) parameter on the private connection and
            // returns the first cell of the first result table as text; the procedure decides what
            // that cell holds.
            SqlParameter Parameter0 = new SqlParameter("@TaskProduceId", SqlDbType.VarChar, 36) { Value = Row["TaskProduceId"].ToString().Trim() };
            SqlParameter[] Parameter = new SqlParameter[]{Parameter0
               };
            DataTable BaseData = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_CP_IsTaskProduceImplement_Safe", Parameter, "ds").Tables[0];
            return BaseData.Rows[0][0].ToString();
        }
        #endregion
        #region 删除已选任务
        /// <summary>
        /// 删除已选任务
        /// </summary>
        public string DelTaskProduce_Safe(DataRow Row)
        {
            // Deletion is left to the procedure, which gets the batch id and the current user
            // code. The empty return string only means no exception was raised.
            SqlParameter Parameter0 = new SqlParameter("@TaskProduceId", SqlDbType.VarChar, 36) { Value = Row["TaskProduceId"].ToString().Trim() };
            SqlParameter Parameter1 = new SqlParameter("@UserCode", SqlDbType.VarChar, 36) { Value = bp.LoginUserCode };
            SqlParameter[] Parameter = new SqlParameter[]{Parameter0,
                 Parameter1
                };
            new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_CP_DeleteTaskProduce_Safe", Parameter, "ds");
            return "";
        }
        #endregion
        #region 巡检维护功能
        /// <summary>
        /// 获取任务列表
        /// </summary>
        public string GetPatrolPlanDetailsList_Safe(DataRow Row)
        {

            // Reads from the community's read connection. Each SearchConditions pair names a Row
            // column and the match kind that BaseFun.ConvertSearchSql turns into SQL; it is
            // appended after the non-deleted base condition.
            int PageCount, Counts;
            string ConditionStr = " AND ISNULL(IsDelete,0)=0 ";
            string ConnStrTemp = "";
            ConnStrTemp = bp.GetBurstConnection(Row["CommId"].ToString(), "SAFE", "Read");
            string[,] SearchConditions = {
                          { "TaskProduceId", "string=" },
                          { "CommId", "string=" },
                          { "TPCId", "string=" },
                          { "LevelId", "string=" },
                          { "TaskRoleName", "string" },
                          { "TaskUserName", "string" },
                          { "PlanName", "string" },  
                          {"FrequencyTitle", "string="}, 
                          { "BeginTimeStart", "mindate" },
                          { "BeginTimeEnd", "maxdate" },
                          { "EndTimeStart", "mindate" },
                          { "EndTimeEnd", "maxdate" }
                          
                  };
            ConditionStr += BaseFun.ConvertSearchSql(Row, SearchConditions);

            // Results are ordered by level name, role code, frequency and begin time with order
            // flag 0, paged, and keyed by TaskId.
            DataSet DataSource = BaseGetData.GetList(ConnStrTemp, out PageCount, out Counts, ConditionStr.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "TaskLevelName,TaskRoleCode,FrequencyTitle,BeginTime", 0, "View_Tb_Cp_Task_Safe", "TaskId");
            string JSONField = JSONHelper.ToEasyUiGrid(DataSource);
            return JSONField;
        }
        /// <summary>
        /// 验证是否执行中的
        /// </summary>
        public string IsPlanImplement_Safe(DataRow Row)
        {
            // Returns the TaskNO values of the given tasks that have started, comma-joined, or ""
            // when none have. TaskId may hold several ids, and CHARINDEX matches every row whose
            // id occurs in that text, so "a1,b2" matches a1 and b2. DidBeginTime > '' excludes
            // empty and NULL start times.
            string SqlTemp = "";
            string ResultStr = "";
            string ConnStrTemp = "";
            //连接数据库
            ConnStrTemp = bp.GetBurstConnection(Row["CommId"].ToString(), "SAFE", "Read");
            IDbConnection ConnBase = new SqlConnection(ConnStrTemp);

            //查询所有已执行的任务
            SqlTemp = "SELECT TaskNO FROM Tb_Cp_Task_Safe WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0 and DidBeginTime>''";
            IDataReader DataReader = ConnBase.ExecuteReader(SqlTemp);
            DataTable Tmp1 = DataReader.ToDataSet().Tables[0];
            DataReader.Dispose();
            DataReader.Close();
            if (Tmp1.Rows.Count > 0)
            {
                for (int i = 0; i < Tmp1.Rows.Count; i++)
                {
                    // Each number gets a leading comma, and a NULL TaskNO becomes empty text
                    // because DBNull.ToString returns "".
                    ResultStr += "," + Tmp1.Rows[i]["TaskNO"]?.ToString() ;
                }
                // Drops the first comma, so ",T1,T2" becomes "T1,T2". This runs only when at least
                // one row was found.
                ResultStr = ResultStr.Substring(1, ResultStr.Length - 1);
            }

            return ResultStr;
        }
        /// <summary>
        /// 删除安全管理任务
        /// </summary>
        public string DelTask_Safe(DataRow Row)
        {
            // The ids are split on commas only to count them: "a1,b2,c3" gives CTaskNum 3, which
            // is later subtracted from both TaskNum counters. The count comes from the supplied
            // ids, not from the number of rows the delete removes.
            string[] TaskList = AppGlobal.ChkStr(Row["TaskId"].ToString()).Split(',');
            string SqlTemp = "";
            string ConnStrTemp = "";
            int CTaskNum = 0;

            ConnStrTemp = bp.GetBurstConnection(Row["CommId"].ToString(), "SAFE", "Main");
            CTaskNum = TaskList.Length;

            // Standard rows and point rows are deleted before the task rows, in one batch of three
            // statements on the community Main connection. Each statement matches tasks with the
            // same CHARINDEX test.
            SqlTemp = "DELETE FROM dbo.Tb_CP_TaskStandard_Safe WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0;DELETE FROM dbo.Tb_CP_TaskPoint_Safe WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0; DELETE FROM dbo.Tb_CP_Task_Safe WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0";

            //连接数据库
            DbHelperSQLP ConnBase = new DbHelperSQLP(ConnStrTemp);
            ConnBase.Query(SqlTemp);


            SqlTemp = "";
            // Lowers TaskNum on both the batch row and its community row by the same count, on the
            // login connection. This runs separately from the deletes above.
            SqlTemp = string.Format(@"UPDATE dbo.Tb_CP_TaskProduce_Safe SET TaskNum=TaskNum-{0} WHERE TaskProduceId='{1}';UPDATE dbo.Tb_CP_TaskProduce_Comm_Safe SET TaskNum=TaskNum-{2} WHERE ID='{3}'", CTaskNum, Row["TaskProduceId"].ToString().Replace("'", "''"), CTaskNum, Row["TPCId"].ToString().Replace("'", "''"));
            //连接数据库
            DbHelperSQLP ConnBase2 = new DbHelperSQLP(bp.LoginSQLConnStr);
            ConnBase2.Query(SqlTemp);
            return "";
        }
        #endregion


        #region 巡检任务维护
        /// <summary>
        /// 巡检任务维护
        /// </summary>
        public string GetInspectionPlanMaintenance_Safe(DataRow Row)
        {
            // Pages maintenance rows from the community read connection. The SearchConditions
            // filters, the overdue choice, the upper end-date bounds and the level restriction are
            // all appended to the non-deleted base condition.
            string ConnStrTemp = "";
            ConnStrTemp = bp.GetBurstConnection(Row["CommId"].ToString(), "SAFE", "Read");

            string where = " AND ISNULL(IsDelete,0)=0";
            string[,] SearchConditions = {
                { "CommId", "string=" },
                { "TaskSource", "string=" },
                { "TaskLevelId", "string=" },
                { "TaskRoleName", "string" },
                { "TaskUserName", "string" },
                { "StartBeginTime", "mindate" },
                { "EndBeginTime", "maxdate" },
                { "StartEndTime", "mindate" },
                { "StartDidBeginTime", "mindate" },
                { "EndDidBeginTime", "maxdate" },
                { "StartDidEndTime", "mindate" },
                { "PlanState", "int" },
                { "PlanName", "string" },
                { "FrequencyTitle", "string=" },
                { "IsClose", "int" },
                { "CloseReason", "string=" }

            };
            where += BaseFun.ConvertSearchSql(Row, SearchConditions);

            if (Row.Table.Columns.Contains("IsOverDue") && !string.IsNullOrEmpty(Row["IsOverDue"].ToString()))
            {
                // "1" selects unfinished tasks whose EndTime has passed; any other non-empty value
                // selects unfinished tasks not yet due. NULL and empty DidEndTime both count as
                // unfinished.
                if (Row["IsOverDue"].ToString()=="1") where += " and EndTime < getdate() and isnull(DidEndTime,'')=''"; else where += " and EndTime >= getdate() and isnull(DidEndTime,'')=''";
            }
            //添加根据计划计划完成截止时间查询
            if (Row.Table.Columns.Contains("EndEndTime") && !string.IsNullOrEmpty(Row["EndEndTime"].ToString()))
            {
                where += " and EndTime <= '" + Row["EndEndTime"].ToString().Replace("'", "''") + "'";
            }
            // This is the upper bound on the actual finish time, the counterpart of
            // StartDidEndTime in SearchConditions; like EndEndTime it has no extra day added.
            if (Row.Table.Columns.Contains("EndDidEndTime") && !string.IsNullOrEmpty(Row["EndDidEndTime"].ToString()))
            {
                where += " and DidEndTime <= '" + Row["EndDidEndTime"].ToString().Replace("'", "''") + "'";
            }

            //​限制任务级别权限
            string CanSeeTaskLevels = CanSeeTaskLevel();
            where += " and CHARINDEX(TaskLevelId,'" + CanSeeTaskLevels + "')>0";

            // Before this, rows are limited to task levels whose id occurs in the text from
            // CanSeeTaskLevel, tested with CHARINDEX.
            string view = "View_Tb_CP_TaskPlanMaintenance_Safe";
            DataSet DataSource = new DataSet();
            // When no community connection string is found, an empty grid with total 0 is returned
            // and no query is run.
            if (!string.IsNullOrEmpty(ConnStrTemp))
                 DataSource = BaseGetData.GetList(ConnStrTemp, out PageCount, out Counts, where.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "TaskNO", 1, view, "TaskId");
            else return "{\"total\":0,\"rows\":[]}";
            string JSONField = JSONHelper.ToEasyUiGrid(DataSource);
            return JSONField;
        }

        #region 生成临时任务
        /// <summary>
        /// 生成临时任务
        /// </summary>
        public string BuildTaskTemp_Safe(DataRow Row)
        {
            // Generates temporary tasks for one plan and community through a procedure on the Main
            // connection. It passes schedule fields (WorkTime, WorkWeek, WorkMonth,
            // FrequencyTitle) and assignee fields, and returns the first cell of the first result
            // table.
            string DBConn = "";
            string Result = "";
            DBConn = bp.GetBurstConnection(Row["CommId"].ToString(), "SAFE", "Main");
            string endtime = "";

            if (Row.Table.Columns.Contains("EndTime") && Row["EndTime"].ToString() != "")
            {
                // The end date gets the same one-day extension as ExecuteStat_Safe. Without an
                // EndTime column, @ProduceEndTime is sent as an empty string.
                DateTime EndDate = DateTime.Parse(Row["EndTime"].ToString());
                //截至日期加上1天，解决时间区间为同一天时生成不了数据的问题
                EndDate = EndDate.AddDays(1);
                endtime = EndDate.ToString();
            }

            // Every column named here must exist in Row, because indexing a missing column throws.
            // RoleCode, UserCode, RoleName and UserName fill the @Task... assignee parameters,
            // while @AddPId carries the login user code.
            SqlParameter[] Parameter = new SqlParameter[]{
                new SqlParameter("@PlanId", Row["PlanId"].ToString()),
                new SqlParameter("@CommId", Row["CommId"].ToString()),
                new SqlParameter("@ProduceBeginTime", Row["BeginTime"].ToString()),
                new SqlParameter("@ProduceEndTime",endtime),
                new SqlParameter("@AddPId", Bp.LoginUserCode),
                new SqlParameter("@WorkTime", Row["WorkTime"].ToString()),
                new SqlParameter("@WorkWeek", Row["WorkWeek"].ToString()),
                new SqlParameter("@WorkMonth",Row["WorkMonth"].ToString()),
                new SqlParameter("@FrequencyTitle", Row["FrequencyTitle"].ToString()),
                new SqlParameter("@TaskRoleCode", Row["RoleCode"].ToString()),
                new SqlParameter("@TaskUserCode",Row["UserCode"].ToString()),
                new SqlParameter("@TaskRoleName", Row["RoleName"].ToString()),
                new SqlParameter("@TaskUserName", Row["UserName"].ToString())

            };
            /*成功*/
            Result = new DbHelperSQLP(DBConn).RunProcedure("Proc_Tb_CP_StartPatrolPlanGeneration_Temp_Safe", Parameter, "ds").Tables[0].Rows[0][0].ToString();

            return Result;
        }
        #endregion

        #region 巡检维护进度监控
        /// <summary>
        /// 巡检维护进度监控
        /// </summary>
        public string SelInspectionPlanMaintenance_Safe(DataRow Row)
        {
            string ConnStrTemp = "";
            ConnStrTemp = bp.GetBurstConnection(Row["CommId"].ToString(), "SAFE", "Read");

            // Fetches one task by exact TaskId from the same view as the maintenance list. The
            // deletion and level filters of that list are not applied here.
            string SqlTemp1 = "select * from View_Tb_CP_TaskPlanMaintenance_Safe where TaskId='" + Row["TaskId"].ToString().Replace("'", "''") + "'";

            DataTable Temp1 = new DbHelperSQLP(ConnStrTemp).Query(SqlTemp1).Tables[0];

            string ResultVerify2 = JSONHelper.FromDataTable(Temp1);
            return ResultVerify2;
        }
        #endregion
        #region 执行中的巡检任务
        #region 编辑保存
        /// <summary>
        /// 编辑保存
        /// </summary>
        public string SaveInspectionPlanMaintenanceEdit_Safe(DataRow Row)
        {
            string ConnStrTemp = "";
            ConnStrTemp = bp.GetBurstConnection(Row["CommId"].ToString(), "SAFE", "Main");

            // The new times and assignee are sent as strings, together with the editing user's
            // code, so any conversion and history recording is up to Proc_Tb_CP_SaveTaskEdit_Safe.
            SqlParameter[] Parameter = new SqlParameter[] {
            new SqlParameter("@TaskId",Row["TaskId"].ToString()),
            new  SqlParameter("@NewBeginTime",Row["NewBeginTime"].ToString()),
            new  SqlParameter("@NewEndTime",Row["NewEndTime"].ToString()),
            new SqlParameter("@NewTaskRoleCode",Row["NewTaskRoleCode"].ToString()),
            new  SqlParameter("@NewTaskUserCode",Row["NewTaskUserCode"].ToString()),
            new SqlParameter("@NewTaskRoleName",Row["NewTaskRoleName"].ToString()),
            new  SqlParameter("@NewTaskUserName",Row["NewTaskUserName"].ToString()),
            new  SqlParameter("@UserCode",bp.LoginUserCode)
            };

            new DbHelperSQLP(ConnStrTemp).RunProcedure("Proc_Tb_CP_SaveTaskEdit_Safe", Parameter, "ds");

            return "";
        }
        #endregion
        #region 查看历史记录
        /// <summary>
        /// 查看历史记录
        /// </summary>
        public string SeeHistory_Safe(DataRow Row)
        {
            string ConnStrTemp = "";
            string SqlTemp1 = "";
            string where = "";
            // The WHERE clause below consists only of this TaskId condition, so a TaskId value is
            // needed for a valid statement.
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                where += " TaskId = '" + Row["TaskId"].ToString().Replace("'", "''") + "'";
            }
            SqlTemp1 = "select * from View_Tb_CP_TaskMaintenanceHistory_Safe where " + where;

            ConnStrTemp = bp.GetBurstConnection(Row["CommId"].ToString(), "SAFE", "Read");
            DataTable Temp1 = new DbHelperSQLP(ConnStrTemp).Query(SqlTemp1).Tables[0];

            string ResultVerify2 = JSONHelper.FromDataTable(Temp1);
            return ResultVerify2;

        }
        #endregion
        #region 停止计划
        #region 删除
        /// <summary>
        /// 删除
        /// </summary>
        public string DelInspectionPlanMaintenance_Safe(DataRow Row)
        {
            string SqlTemp = "";
            string ConnStrTemp = "";

            // Uses the same three deletes as DelTask_Safe, children first, but leaves the batch
            // TaskNum counters unchanged.
            ConnStrTemp = bp.GetBurstConnection(Row["CommId"].ToString(), "SAFE", "Main");

            SqlTemp = "DELETE FROM dbo.Tb_CP_TaskStandard_Safe WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0;DELETE FROM dbo.Tb_CP_TaskPoint_Safe WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0; DELETE FROM dbo.Tb_CP_Task_Safe WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0";

            //连接数据库
            DbHelperSQLP ConnBase = new DbHelperSQLP(ConnStrTemp);
            ConnBase.Query(SqlTemp);
            return "";
        }
        #endregion
        #region 提交
        /// <summary>
        /// 提交
        /// </summary>
        public string SaveInspectionPlanMaintenanceColse_Safe(DataRow Row)
        {

            string ConnStrTemp = "";
            ConnStrTemp = bp.GetBurstConnection(Row["CommId"].ToString(), "SAFE", "Main");
            string TaskId = Row["TaskId"].ToString();

            #region 设置本次任务终止
            // Closes every task whose id occurs in the TaskId text by setting IsClose to 1 with
            // the closing user, time, reason and remark. The rows are kept, so the maintenance
            // list can still filter on IsClose and CloseReason.
            string SqlTemp1 = "update Tb_CP_Task_Safe set CloseUserCode='" + Row["CloseUserCode"].ToString().Replace("'", "''") + "',CloseTime='" + Row["CloseTime"].ToString().Replace("'", "''") + "',CloseReason='" + Row["CloseReason"].ToString().Replace("'", "''") + "',CloseRemark='" + Row["CloseRemark"].ToString().Replace("'", "''") + "',IsClose=1 where CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0";

            //连接数据库
            DbHelperSQLP ConnBase = new DbHelperSQLP(ConnStrTemp);
            ConnBase.Query(SqlTemp1);
            #endregion

            return "";
        }
        #endregion
        #endregion
        #endregion

        #region 巡检任务按级别统计

        /// <summary>
        /// 巡检任务按级别统计
        /// </summary>
        public string SafeTaskStatistics_TaskLevel(DataRow Row)
        {
            // Both bounds default to the current time when absent. A given end date gets one day
            // added, so day D is sent as D+1 at midnight. Unlike ExecuteStat_Safe, the dates go as
            // typed DateTime parameters.
            DateTime BeginTime = DateTime.Now;
            DateTime EndTime = DateTime.Now;
            //对SQL参数赋值
            #region
            if (Row.Table.Columns.Contains("BeginTime") && !string.IsNullOrEmpty(Row["BeginTime"].ToString()))
            {
                BeginTime = DateTime.Parse(Row["BeginTime"].ToString());
            }
            if (Row.Table.Columns.Contains("EndTime") && !string.IsNullOrEmpty(Row["EndTime"].ToString()))
            {
                EndTime = DateTime.Parse(Row["EndTime"].ToString()).AddDays(1);
            }
            #endregion
            //调用存储过程
            SqlParameter[] Parameter = new SqlParameter[]{
               new SqlParameter("@CommId", Row["CommId"].ToString().Trim()),
               new SqlParameter("@TypeId", Row["TypeId"].ToString().Trim()),
               new SqlParameter("@LevelId", Row["LevelId"].ToString().Trim()),
               new SqlParameter("@BeginTime",  BeginTime),
               new SqlParameter("@EndTime",EndTime),
               new SqlParameter("@PageIndex", Convert.ToInt32(Row["page"].ToString())),
               new SqlParameter("@PageSize", Convert.ToInt32(Row["rows"].ToString()))
           };
            // Paging is done by the procedure through @PageIndex and @PageSize. RunProcedureEQ
            // runs it on the private connection, and its data set is shaped into grid JSON.
            DataSet DataSource = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Cp_SafeTaskStatistics_TaskLevel", Parameter, "RetDataSet");
            string JSONField = JSONHelper.ToEasyUiGrid(DataSource);
            return JSONField;
        }
        #endregion
        #endregion
        #region 审核
        /// <summary>
        ///审核
        /// </summary>
        public string ExaminePlanTemplateById_Safe(DataRow Row)
        {
            M_Plan_Safe = B_Plan_Safe.GetModel(Row["PlanId"].ToString());
            // Auditing needs at least one point: a PointNum of 0 or null returns the 未添加点位，无法审核！
            // message and changes nothing. Otherwise IsAuditing is set to 1 with the remark, and
            // "" signals success.
            if (M_Plan_Safe.PointNum == 0 || M_Plan_Safe.PointNum == null)
            {
                return "未添加点位，无法审核！";
            }
            else
            {
                M_Plan_Safe.IsAuditing = 1;
                M_Plan_Safe.AuditingRemark = Row["AuditingRemark"].ToString();
                B_Plan_Safe.Update(M_Plan_Safe);
                return "";
            }
        }
        /// <summary>
        /// 反审核
        /// </summary>
        public string ExaminePlanTemplateByIdBack_Safe(DataRow Row)
        {
            M_Plan_Safe = B_Plan_Safe.GetModel(Row["PlanId"].ToString());
            // Reverse audit sets IsAuditing to 2 with the remark and performs no point check, so
            // it can run on any plan that GetModel returns.
            M_Plan_Safe.IsAuditing = 2;
            M_Plan_Safe.AuditingRemark = Row["AuditingRemark"].ToString();
            B_Plan_Safe.Update(M_Plan_Safe);
            return "";
        }
        #endregion

        #region 删除
        public string DelPlanTemplateList_Safe(DataRow Row)
        {
            // Soft delete: the plan row stays and is marked IsDelete 1 with the current time and
            // user. The id passes through AppGlobal.ChkStr first.
            M_Plan_Safe = B_Plan_Safe.GetModel(AppGlobal.ChkStr(Row["Id"].ToString()));
            M_Plan_Safe.IsDelete = 1;
            M_Plan_Safe.DelTime = DateTime.Now;
            M_Plan_Safe.DelUserCode = bp.LoginUserCode;
            B_Plan_Safe.Update(M_Plan_Safe);
            return "";
        }

        #endregion

        #region 禁用启用状态
        public string EnablePlanTemplateById_Safe(DataRow Row)
        {
            M_Plan_Safe = B_Plan_Safe.GetModel(Row["PlanId"].ToString());
            // Toggles by subtraction, so 1 becomes 0 and 0 becomes 1. This relies on the stored
            // value being 0 or 1; a stored 2 would become -1.
            M_Plan_Safe.IsEnable = 1 - (M_Plan_Safe.IsEnable);
            B_Plan_Safe.Update(M_Plan_Safe);
            return "";
        }
        #endregion
    }
}
#endregion
