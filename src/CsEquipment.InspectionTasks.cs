/*
 * Builds SQL text and stored-procedure calls for inspection tasks and for maintenance plan
 * templates, and returns either JSON for grid views or a short result string. Most methods take a
 * DataRow of request values and pick a connection. Task methods use bp.GetBurstConnection for the
 * row's CommId, with "Main" for writes and "Read" for queries. Template methods use
 * Bp.LoginSQLConnStr, and two procedure calls use PubConstant.PrivateConnectionString. Request
 * text placed inside quoted SQL literals mostly goes through EscapeSqlValue, and date filters are
 * reformatted through DateTime first. The private list methods write the shared SQLConnStr,
 * PageCount and Counts members, and SavePlan_Maintenance fills the shared M_Plan_Maintenance model
 * before saving it.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using HM.DBUtility;

//机房巡检
namespace Libraries
{
    public partial class CsEquipment : PubInfo
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, so it's
        /// becomes it''s; a null value becomes an empty string instead of throwing.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        #region 删除生成任务
        /// <summary>
        /// Calls Proc_Eq_DeleteTaskProduce_Inspection on PubConstant.PrivateConnectionString rather
        /// than a per-CommId connection, passing the trimmed TaskProduceId and the login user code.
        /// The returned data set is discarded, and the method returns an empty string once the call
        /// completes without throwing. The row must contain a TaskProduceId column, or the indexer
        /// throws.
        /// </summary>
        public string DelTaskProduce_Inspection(DataRow Row)
        {
            SqlParameter[] parm = 
            {
                new SqlParameter("@TaskProduceId", SqlDbType.VarChar,36),
                new SqlParameter("@UserCode", SqlDbType.VarChar,36)
            };
            parm[0].Value = Row["TaskProduceId"].ToString().Trim();
            parm[1].Value = bp.LoginUserCode;
            DbHelperSQLP MyData = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            MyData.RunProcedure("Proc_Eq_DeleteTaskProduce_Inspection", parm, "ds");
            return "";
        }
        #endregion

        #region 导入生成临时计划
        /// <summary>
        /// Asks Proc_Eq_TemporaryPlanGeneration_Inspection to generate tasks for one plan over a
        /// begin/end window, on the main connection of the row's CommId. It returns the first cell
        /// of the first result table, so the procedure must return at least one row. Every column
        /// read without a Contains check must exist in the row: PlanId, CommId, BeginTime,
        /// WorkTime, WorkWeek, WorkMonth, FrequencyTitle, RoleCode, UserCode, RoleName and
        /// UserName.
        /// </summary>
        public string TemporaryPlanGeneration_Inspection(DataRow Row)
        {
            string MyResult = "";
            string MyConnStr = "";
            MyConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Main");
            //计划执行结束时间
            string _EndTime = "";
            // EndTime is optional: when the column is missing or empty, an empty string is sent as
            // @ProduceEndTime. Otherwise it is parsed with the current culture and moved one day
            // forward, so an end of day 10 at midnight is sent as day 11 at midnight. BeginTime is
            // sent unchanged.
            if (Row.Table.Columns.Contains("EndTime") && Row["EndTime"].ToString() != "")
            {
                DateTime ymd = DateTime.Parse(Row["EndTime"].ToString());
                ymd = ymd.AddDays(1);
                // ToString without a format uses the current culture's date pattern, so the
                // procedure receives the text in that pattern rather than in ISO form.
                _EndTime = ymd.ToString();
            }
            SqlParameter[] Param =
            {
                new SqlParameter("@PlanId", Row["PlanId"].ToString()),
                new SqlParameter("@CommId", Row["CommId"].ToString()),
                new SqlParameter("@ProduceBeginTime", Row["BeginTime"].ToString()), 
                new SqlParameter("@ProduceEndTime", _EndTime),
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
            DbHelperSQLP MyData = new DbHelperSQLP(MyConnStr);
            MyResult = MyData.RunProcedure("Proc_Eq_TemporaryPlanGeneration_Inspection", Param, "ds").Tables[0].Rows[0][0].ToString();
            return MyResult;
        }
        #endregion

        #region 任务维护查看和修改
        /// <summary>
        /// Reads the rows for one TaskId from View_Tb_Eq_Task_Inspection on the read connection and
        /// serialises the whole DataTable to JSON with JSONHelper.FromDataTable.
        /// </summary>
        public string SelTaskMaintenanceEdit_Inspection(DataRow Row)
        {
            string MyResult = "";
            string MyConnStr = "";
            MyConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Read");
            string sql = "select * from View_Tb_Eq_Task_Inspection where TaskId='" + EscapeSqlValue(Row["TaskId"].ToString()) + "'";
            DataTable dt = new DbHelperSQLP(MyConnStr).Query(sql).Tables[0];
            MyResult = JSONHelper.FromDataTable(dt);
            return MyResult;
        }
        #endregion
       
        #region 保存编辑的计划开始和完成时间
        /// <summary>
        /// Passes the edited begin/end times and the new role and user assignment for one task,
        /// plus the login user code, to Proc_Eq_SaveTaskMaintenanceEdit_Inspection on the main
        /// connection. TaskId and the six New* columns must all be present. The method returns an
        /// empty string when the call does not throw.
        /// </summary>
        public string SaveTaskMaintenanceEdit_Inspection(DataRow Row)
        {
            string MyConnStr = "";
            MyConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Main");
            SqlParameter[] Param =
            {
                new SqlParameter("@TaskId",Row["TaskId"].ToString()),
                new SqlParameter("@NewBeginTime",Row["NewBeginTime"].ToString()),
                new SqlParameter("@NewEndTime",Row["NewEndTime"].ToString()),
                new SqlParameter("@NewTaskRoleCode", Row["NewTaskRoleCode"].ToString()), 
                new SqlParameter("@NewTaskUserCode", Row["NewTaskUserCode"].ToString()),
                new SqlParameter("@NewTaskRoleName", Row["NewTaskRoleName"].ToString()), 
                new SqlParameter("@NewTaskUserName", Row["NewTaskUserName"].ToString()),
                new SqlParameter("@UserCode",bp.LoginUserCode),
            };
            DbHelperSQLP MyData = new DbHelperSQLP(MyConnStr);
            MyData.RunProcedure("Proc_Eq_SaveTaskMaintenanceEdit_Inspection", Param, "ds");
            return "";
        }
        #endregion

        #region 调整计划执行维护历史
        /// <summary>
        /// Lists the edit-history rows of one task from View_Tb_Eq_TaskEditHistory_Inspection as
        /// JSON. The TaskId condition is the only text placed after where.
        /// </summary>
        public string GetTaskMaintenanceEditHistory_Inspection(DataRow Row)
        {
            string sql = "";
            string MyResult = "";
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                sql += " TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString()) + "'";
            }
            sql = "select * from View_Tb_Eq_TaskEditHistory_Inspection where " + sql;
            //连接串
            string ConnStr = "";
            ConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Read");
            DataTable dt = new DbHelperSQLP(ConnStr).Query(sql).Tables[0];
            MyResult = JSONHelper.FromDataTable(dt);
            return MyResult;
        }
        #endregion

        #region 删除计划任务
        /// <summary>
        /// Deletes tasks and their dependent rows in three statements sent as one batch: equipment
        /// lines first, then task equipment, then the tasks themselves. This removes detail rows
        /// before the task rows they belong to.
        /// </summary>
        public string DelTaskMaintenance_Inspection(DataRow Row)
        {
            string sql = "";
            string MyConnStr = "";
            MyConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Main");
            // CHARINDEX(TaskId, list)>0 matches each row whose TaskId occurs inside the supplied
            // string, so a comma-joined list of ids removes several tasks at once. An empty string
            // matches nothing, because CHARINDEX returns 0 when the searched text is empty.
            sql = "DELETE FROM dbo.Tb_Eq_TaskEquipmentLine_Inspection WHERE CHARINDEX(TaskId,'" + EscapeSqlValue(Row["TaskId"].ToString()) + "')>0;" +
                "DELETE FROM dbo.Tb_Eq_TaskEquipment_Inspection WHERE CHARINDEX(TaskId,'" + EscapeSqlValue(Row["TaskId"].ToString()) + "')>0; " +
                "DELETE FROM dbo.Tb_Eq_Task_Inspection WHERE CHARINDEX(TaskId,'" + EscapeSqlValue(Row["TaskId"].ToString()) + "')>0";
            new DbHelperSQLP(MyConnStr).Query(sql);
            return "";
        }
        #endregion

        #region 手工关闭任务
        /// <summary>
        /// Closes tasks by hand, using the same CHARINDEX matching against the supplied TaskId
        /// string as the delete above. Each matched task gets IsClose=1 plus the closing user,
        /// time, reason and remark from the row.
        /// </summary>
        public string SaveTaskMaintenanceClose_Inspection(DataRow Row)
        {
            string sql = "";
            string MyConnStr = "";
            MyConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Main");
            string TaskId = Row["TaskId"].ToString();


            // The row's CloseUserCode column is stored in CloseUserId. CloseTime is written as the
            // row's raw text and left for SQL Server to convert.
            sql = "update Tb_Eq_Task_Inspection set " +
                "CloseUserId='" + EscapeSqlValue(Row["CloseUserCode"].ToString()) + "'," +
                "CloseTime='" + EscapeSqlValue(Row["CloseTime"].ToString()) + "'," +
                "CloseReason='" + EscapeSqlValue(Row["CloseReason"].ToString()) + "'," +
                "CloseRemark='" + EscapeSqlValue(Row["CloseRemark"].ToString()) + "'," +
                "IsClose=1 " +
                "where CHARINDEX(TaskId,'" + EscapeSqlValue(Row["TaskId"].ToString()) + "')>0";
            new DbHelperSQLP(MyConnStr).Query(sql);
            return "";
        }
        #endregion

        #region 任务追踪
        /// <summary>
        /// Returns one page of tracked inspection tasks as EasyUI grid JSON from
        /// View_Tb_Eq_Task_Inspection, keyed by TaskId. The filter combines the column/operator
        /// pairs handled by Help.GetSqlParamSplicing with date-range, fire-control, deletion and
        /// status conditions built here. Results are sorted by role, frequency and begin time.
        /// </summary>
        private string GetTaskFollowUpList_Inspection(DataRow Row)
        {
            // Stores the read connection in the shared SQLConnStr member. The emptiness check
            // before GetList then decides between querying and returning an empty grid.
            SQLConnStr = this.bp.GetBurstConnection(Row["CommID"].ToString(), "EQ","Read");

            // Each pair names a request column and how it is compared: equality, like, CharIndex,
            // or a date bound. The two ExecuteBeginTime entries give the start and end of one
            // range. The exact SQL produced is left to Help.GetSqlParamSplicing.
            string strWhere= Help.GetSqlParamSplicing(Row, new string[,] 
            {      
                   { "CommID","="},
                    { "TaskNO","like"},
                    { "SystemId","CharIndex"},
                    { "SpaceId","="},
                    { "PlanName","like"},
                    { "InspectionContent","like"},
                    { "TaskRoleName","like"},
                    { "TaskUserName","like"},
                    { "TaskSource","="},
                    { "CloseUserId","="},
                    { "ExecuteUserId","="},
                    { "ExecuteBeginTimeStart","date>="},
                    { "ExecuteBeginTimeEnd","date<="}
            });
            // These date filters compare CONVERT(...,23) text, which is yyyy-mm-dd, against the
            // request value reformatted to yyyy-MM-dd. Both sides are zero-padded ISO strings, so
            // text order equals date order and the time of day is ignored; a bound on day 10
            // includes every time on day 10. Convert.ToDateTime throws on input it cannot parse.
            if (Row.Table.Columns.Contains("TaskBeginTime") && !string.IsNullOrEmpty(Row["TaskBeginTime"].ToString()))
            {
                strWhere = strWhere + " AND CONVERT(VARCHAR(100),TaskBeginTime,23) >='" + Convert.ToDateTime(Row["TaskBeginTime"].ToString().Trim()).ToString("yyyy-MM-dd") + "'";
            }
            if (Row.Table.Columns.Contains("TaskBeginTimeEnd") && !string.IsNullOrEmpty(Row["TaskBeginTimeEnd"].ToString()))
            {
                strWhere = strWhere + " AND CONVERT(VARCHAR(100),TaskBeginTime,23) <='" + Convert.ToDateTime(Row["TaskBeginTimeEnd"]).ToString("yyyy-MM-dd") + "'";
            }
            if (Row.Table.Columns.Contains("TaskEndTime") && !string.IsNullOrEmpty(Row["TaskEndTime"].ToString()))
            {
                strWhere = strWhere + " AND CONVERT(VARCHAR(100),TaskEndTime,23) >='" + Convert.ToDateTime(Row["TaskEndTime"].ToString()).ToString("yyyy-MM-dd") + "'";
            }
            if (Row.Table.Columns.Contains("TaskEndTimeEnd") && !string.IsNullOrEmpty(Row["TaskEndTimeEnd"].ToString()))
            {
                strWhere = strWhere + " AND CONVERT(VARCHAR(100),TaskEndTime,23) <='" + Convert.ToDateTime(Row["TaskEndTimeEnd"]).ToString("yyyy-MM-dd") + "'";
            }
            if (Row.Table.Columns.Contains("CloseTime") && !string.IsNullOrEmpty(Row["CloseTime"].ToString()))
            {
                // ISNULL turns a NULL CloseTime into '', which SQL Server converts to its base
                // date in 1900. Tasks with no close time therefore fail any later lower bound from
                // CloseTime but pass any upper bound from CloseTimeEnd.
                strWhere = strWhere + " AND CONVERT(VARCHAR(100),ISNULL(CloseTime,''),23) >='" + Convert.ToDateTime(Row["CloseTime"].ToString()).ToString("yyyy-MM-dd") + "'";
            }
            if (Row.Table.Columns.Contains("CloseTimeEnd") && !string.IsNullOrEmpty(Row["CloseTimeEnd"].ToString()))
            {
                strWhere = strWhere + " AND CONVERT(VARCHAR(100),ISNULL(CloseTime,''),23) <='" + Convert.ToDateTime(Row["CloseTimeEnd"]).ToString("yyyy-MM-dd") + "'";
            }
            //是否消防任务
            if (Row.Table.Columns.Contains("IsFireControl") && !string.IsNullOrEmpty(Row["IsFireControl"].ToString()))
            {
                // IsFireControl is compared as a quoted literal with whatever text the request
                // carries. After this, deleted rows are always excluded.
                strWhere = strWhere + " AND IsFireControl = '" + EscapeSqlValue(Row["IsFireControl"].ToString()) + "'";
            }
            //删除标志位
            strWhere = strWhere + " AND ISNULL(IsDelete,0)=0";
            // Flag selects a status bucket, and any other value adds no condition. NoComplete and
            // Overdue both require TaskStatue other than 2 and the task not closed; they differ
            // only on IsOverDueName, where NULL counts as '否' (no) and '是' is yes. Complete needs
            // only TaskStatue 2, so a closed or overdue task with status 2 still counts as
            // complete.
            if (Row.Table.Columns.Contains("Flag") && !string.IsNullOrEmpty(Row["Flag"].ToString()))
            {
                switch (Row["Flag"].ToString())
                {
                    case "NoComplete":
                        strWhere = strWhere + " AND ISNULL(TaskStatue,0)<>2 AND ISNULL(IsOverDueName,'否')='否' AND ISNULL(IsCloseName,'否')='否'";
                        break;
                    case "Overdue":
                        strWhere = strWhere + " AND ISNULL(TaskStatue,0)<>2 AND ISNULL(IsOverDueName,'否')='是' AND ISNULL(IsCloseName,'否')='否'";
                        break;
                    case "Complete":
                        strWhere = strWhere + " AND ISNULL(TaskStatue,0) = 2";
                        break;
                }
            }

            //连接表
            string ConnTable = "View_Tb_Eq_Task_Inspection";
            //返回数据集
            DataSet ds = new DataSet();
            // Convert.ToInt32 requires page and rows columns holding integers. BaseGetData.GetList
            // also fills the shared PageCount and Counts members through out parameters. With no
            // connection string, an empty EasyUI grid literal is returned instead.
            if (!string.IsNullOrEmpty(SQLConnStr))
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "TaskRoleCode,FrequencyTitle,TaskBeginTime", 0, ConnTable, "TaskId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string MyResult = JSONHelper.ToEasyUiGrid(ds);
            return MyResult;
        }
        #endregion

        #region 执行_设备列表
        /// <summary>
        /// Pages the equipment rows of a task from View_Tb_Eq_TaskEquipment_Inspection, skipping
        /// deleted rows and sorting by AddTime. Without a TaskId only the deletion filter applies,
        /// so equipment of every task behind that connection is paged.
        /// </summary>
        private string GetTaskFollowUpEquipmentList_Inspection(DataRow Row)
        {
            string strWhere = " AND ISNULL(IsDelete,0)=0";
            SQLConnStr = this.bp.GetBurstConnection(Row["CommID"].ToString(), "EQ", "Read");
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                strWhere = strWhere + " AND TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString().Trim()) + "'";
            }
            //连接表
            string ConnTable = "View_Tb_Eq_TaskEquipment_Inspection";
            //返回数据集
            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime", 0, ConnTable, "TaskEquipmentId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string MyResult = JSONHelper.ToEasyUiGrid(ds);
            return MyResult;
        }
        #endregion

        #region 执行_设备巡检项列表
        /// <summary>
        /// Uses the same paging pattern for equipment inspection items, keyed by
        /// TaskEquipmentLineId. TaskId and EquipmentId are each added only when their column exists
        /// and is non-empty, so supplying both narrows by both with AND.
        /// </summary>
        private string GetTaskEquipmentLine_Inspection(DataRow Row)
        {
            string strWhere = " AND ISNULL(IsDelete,0)=0";
            SQLConnStr = this.bp.GetBurstConnection(Row["CommID"].ToString(), "EQ","Read");
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                strWhere = strWhere + " AND TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString().Trim()) + "'";
            }
            if (Row.Table.Columns.Contains("EquipmentId") && !string.IsNullOrEmpty(Row["EquipmentId"].ToString()))
            {
                strWhere = strWhere + " AND EquipmentId = '" + EscapeSqlValue(Row["EquipmentId"].ToString().Trim()) + "'";
            }
            //连接表
            string ConnTable = "View_Tb_Eq_TaskEquipmentLine_Inspection";
            //返回数据集
            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime", 0, ConnTable, "TaskEquipmentLineId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string MyResult = JSONHelper.ToEasyUiGrid(ds);
            return MyResult;
        }
        #endregion

        #region 问题列表
        /// <summary>
        /// Pages recorded problems from View_Tb_Eq_TaskEquipmentIncident, sorted by CheckTime.
        /// Unlike the sibling lists it starts with an empty filter and adds no IsDelete condition,
        /// so only the optional TaskId and TaskEquipmentId conditions apply.
        /// </summary>
        private string TaskEquipmentIncidentList_Inspection(DataRow Row)
        {
            string strWhere = "";
            SQLConnStr = this.bp.GetBurstConnection(Row["CommID"].ToString(), "EQ","Read");
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                strWhere = strWhere + " AND TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString().Trim()) + "'";
            }
            if (Row.Table.Columns.Contains("TaskEquipmentId") && !string.IsNullOrEmpty(Row["TaskEquipmentId"].ToString()))
            {
                strWhere = strWhere + " AND TaskEquipmentId = '" + EscapeSqlValue(Row["TaskEquipmentId"].ToString().Trim()) + "'";
            }
            //连接表
            string ConnTable = "View_Tb_Eq_TaskEquipmentIncident";
            //返回数据集
            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CheckTime", 0, ConnTable, "TaskIncidentId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string MyResult = JSONHelper.ToEasyUiGrid(ds);
            return MyResult;
        }
        #endregion

        #region 执行_机房列表
        /// <summary>
        /// Pages the machine-room rows of a task from View_Tb_Eq_TaskSpace_Inspection, keyed by
        /// TaskSpaceId, sorted by AddTime and skipping deleted rows.
        /// </summary>
        private string GetTaskFollowUpSpaceList_Inspection(DataRow Row)
        {
            string strWhere = " AND ISNULL(IsDelete,0)=0";
            SQLConnStr = this.bp.GetBurstConnection(Row["CommID"].ToString(), "EQ","Read");
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                strWhere = strWhere + " AND TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString().Trim()) + "'";
            }
            //连接表
            string ConnTable = "View_Tb_Eq_TaskSpace_Inspection";
            //返回数据集
            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime", 0, ConnTable, "TaskSpaceId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string MyResult = JSONHelper.ToEasyUiGrid(ds);
            return MyResult;
        }
        #endregion

        #region 执行_机房巡检项列表
        /// <summary>
        /// Pages room inspection items, optionally narrowed by TaskId and SpaceId and keyed by
        /// TaskSpaceLineId. It shares SQLConnStr, PageCount and Counts with the other list methods,
        /// so after any call those members hold the values of the last list fetched.
        /// </summary>
        private string GetTaskSpaceLine_Inspection(DataRow Row)
        {
            string strWhere = " AND ISNULL(IsDelete,0)=0";
            SQLConnStr = this.bp.GetBurstConnection(Row["CommID"].ToString(), "EQ","Read");
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                strWhere = strWhere + " AND TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString().Trim()) + "'";
            }
            if (Row.Table.Columns.Contains("SpaceId") && !string.IsNullOrEmpty(Row["SpaceId"].ToString()))
            {
                strWhere = strWhere + " AND SpaceId = '" + EscapeSqlValue(Row["SpaceId"].ToString().Trim()) + "'";
            }
            //连接表
            string ConnTable = "View_Tb_Eq_TaskSpaceLine_Inspection";
            //返回数据集
            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime", 0, ConnTable, "TaskSpaceLineId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string MyResult = JSONHelper.ToEasyUiGrid(ds);
            return MyResult;
        }
        #endregion

        #region 巡检计划模板
        #region 巡检_机房巡检模板 新增参数

        /// <summary>
        /// Proposes the next Sort number for a new template in one CommId: the highest Sort among
        /// non-deleted templates plus one, or 1 when there are none. For Sorts 3 and 7 it returns
        /// 8. The query runs on Bp.LoginSQLConnStr, not on a per-CommId connection.
        /// </summary>
        public string GetPlanMaxSort_Maintenance(DataRow Row)
        {
            string MyResult = "";
            string sql = "SELECT ISNULL(MAX(Sort),0)+1 Sort FROM Tb_Eq_Plan_Maintenance WHERE ISNULL(IsDelete,0)=0 AND CommId='" + EscapeSqlValue(Row["CommId"].ToString()) + "'";
            MyResult = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0].Rows[0][0].ToString();
            return MyResult;
        }
        /// <summary>
        /// Copies the row into the shared M_Plan_Maintenance model, then saves it through
        /// B_Plan_Maintenance. The row must contain OpType and NeedClear columns.
        /// </summary>
        public string SavePlan_Maintenance(DataRow Row)
        {
            AppGlobal.FillModel(Row, M_Plan_Maintenance);
            // Only "add" creates a record, with a new GUID id, IsAuditing 0, IsEnable 1 and the
            // creator stamp. Any other OpType updates the record named by the Id copied from the
            // row.
            if (Row["OpType"].ToString() == "add")
            {
                M_Plan_Maintenance.Id = Guid.NewGuid().ToString();
                M_Plan_Maintenance.IsAuditing = 0;
                M_Plan_Maintenance.IsEnable = 1;
                M_Plan_Maintenance.AddUserId = bp.LoginUserCode;
                M_Plan_Maintenance.AddTime = DateTime.Now;
                B_Plan_Maintenance.Add(M_Plan_Maintenance);
            }
            else
            {
                // The stored record is loaded so AddUserId and AddTime keep their original values
                // instead of whatever FillModel copied from the row; the Id must name an existing
                // record for this to work. Any edit resets IsAuditing to 0 and stamps the operator
                // and time.
                ELBELIA.Model.Eq.Tb_Eq_Plan_Maintenance where = new ELBELIA.Model.Eq.Tb_Eq_Plan_Maintenance();
                where = B_Plan_Maintenance.GetModel(M_Plan_Maintenance.Id);
                M_Plan_Maintenance.AddUserId = where.AddUserId;
                M_Plan_Maintenance.AddTime = where.AddTime;
                M_Plan_Maintenance.IsAuditing = 0;      //任何修改都应该是未送审
                M_Plan_Maintenance.OperationUserId = bp.LoginUserCode;
                M_Plan_Maintenance.OperationTime = DateTime.Now;

                B_Plan_Maintenance.Update(M_Plan_Maintenance);
            }
            //只有修改系统时才能清空路线
            if (Row["NeedClear"].ToString()=="1")
            {
                 //默认清除路线
                string sqlDelPlanDetail = "DELETE FROM dbo.Tb_Eq_PlanDetail_Maintenance WHERE PlanId='" + EscapeSqlValue(M_Plan_Maintenance.Id) + "'";
                // When NeedClear is "1", every route detail row of this template in
                // Tb_Eq_PlanDetail_Maintenance is physically deleted after the save, whether the
                // template was just added or updated.
                new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sqlDelPlanDetail);           
            }
            return "";
        }
        /// <summary>
        /// Returns true when no other non-deleted template (Id different from PlanId) already uses
        /// this Sort. The query has no CommId condition, so Sorts are compared across all templates
        /// in the database, whereas GetPlanMaxSort_Maintenance counts within one CommId.
        /// </summary>
        public bool CheckPollingPlanSort_Maintenance(string PlanId, string Sort)
        {
            bool MyResult = true;
            string sql = "";
            sql = "SELECT COUNT(1) FROM dbo.Tb_Eq_Plan_Maintenance WHERE ISNULL(IsDelete,0)=0 AND Id<>'" + EscapeSqlValue(PlanId) + "' AND Sort='" + EscapeSqlValue(Sort) + "'";
            int sum = 0;
            sum = int.Parse(new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0].Rows[0][0].ToString());
            if (sum > 0)
                MyResult = false;
            return MyResult;
        }
        /// <summary>
        /// Pages templates from View_Tb_Eq_Plan_Maintenance_Filter as EasyUI JSON, and a missing or
        /// empty CommId returns an empty grid before any query. PlanName, Content and TaskRoleName
        /// use LIKE with wildcards on both sides. Ordering puts IsEnable 1 before 0, then higher
        /// Sort first, then AddTime.
        /// </summary>
        public string GetPlan_Maintenance(DataRow Row)
        {
            int pageCount;
            int counts;
            string strWhere = " And isnull(isdelete,0)=0 ";
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                strWhere = strWhere + " AND CommId = '" + EscapeSqlValue(Row["CommId"].ToString().Trim()) + "'";
            }
            else
            {
                return "{\"total\":0,\"rows\":[]}";
            }
            if (Row.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(Row["Id"].ToString()))
            {
                strWhere = strWhere + " AND Id = '" + EscapeSqlValue(Row["Id"].ToString().Trim()) + "'";
            }
            if (Row.Table.Columns.Contains("SystemId") && !string.IsNullOrEmpty(Row["SystemId"].ToString()))
            {
                // The CHARINDEX arguments are reversed from the delete methods: here the requested
                // SystemId must occur inside the template's SystemId column. A template whose
                // SystemId text holds several ids is therefore found by any one of them.
                strWhere = strWhere + " and CHARINDEX ('" + EscapeSqlValue(Row["SystemId"].ToString()) + "',SystemId)>0";
            }
            if (Row.Table.Columns.Contains("SpaceId") && !string.IsNullOrEmpty(Row["SpaceId"].ToString()))
            {
                strWhere = strWhere + " AND SpaceId = '" + EscapeSqlValue(Row["SpaceId"].ToString().Trim()) + "'";
            }
            if (Row.Table.Columns.Contains("PlanName") && !string.IsNullOrEmpty(Row["PlanName"].ToString()))
            {
                strWhere = strWhere + " AND PlanName like '%" + EscapeSqlValue(Row["PlanName"].ToString().Trim()) + "%'";
            }
            if (Row.Table.Columns.Contains("Content") && !string.IsNullOrEmpty(Row["Content"].ToString()))
            {
                strWhere = strWhere + " AND Content like '%" + EscapeSqlValue(Row["Content"].ToString().Trim()) + "%'";
            }
            if (Row.Table.Columns.Contains("TaskRoleName") && !string.IsNullOrEmpty(Row["TaskRoleName"].ToString()))
            {
                strWhere = strWhere + " AND TaskRoleName like '%" + EscapeSqlValue(Row["TaskRoleName"].ToString().Trim()) + "%'";
            }
            if (Row.Table.Columns.Contains("IsEnable") && !string.IsNullOrEmpty(Row["IsEnable"].ToString()))
            {
                strWhere = strWhere + " AND IsEnable = '" + EscapeSqlValue(Row["IsEnable"].ToString().Trim()) + "'";
            }

            //连接表
            string ConnTable = "View_Tb_Eq_Plan_Maintenance_Filter";
            //返回数据集
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "IsEnable desc,Sort desc,AddTime", 1, ConnTable, "Id");
            //转成接合easyUI适配json
            string MyResult = JSONHelper.ToEasyUiGrid(ds);
            return MyResult;
        }
        /// <summary>
        /// Soft-deletes each template whose Id occurs in the Ids string, setting IsDelete 1, the
        /// database time and the current user. The rows stay in the table and are hidden by the
        /// IsDelete filters used elsewhere in this class.
        /// </summary>
        public string DelPlan_Maintenance(DataRow Row)
        {
            string sql = "UPDATE dbo.Tb_Eq_Plan_Maintenance SET " +
                "DelTime=GETDATE()," +
                "DelUserId='" + bp.LoginUserCode + "'," +
                "IsDelete=1 " +
                "WHERE CHARINDEX(Id,'" + EscapeSqlValue(Row["Ids"].ToString()) + "')>0";
            //执行结果
            new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql);
            return "";
        }

        /// <summary>
        /// 修改计划模板启用状态
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string EnablePlan_Maintenance(DataRow Row)
        {
            // Reads the distinct IsEnable values among the selected templates in ascending order,
            // so the first value is 0 whenever any selected template is disabled. At least one Id
            // must match, or Rows[0] throws.
            string sql = "SELECT IsEnable FROM Tb_Eq_Plan_Maintenance WHERE CHARINDEX(Id,'" + EscapeSqlValue(Row["Ids"].ToString()) + "')>0 GROUP BY IsEnable ORDER BY IsEnable";
            string IsEnableIn = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0].Rows[0][0].ToString();
            // Enabling is refused when any disabled selected template points at a deleted room.
            // Ordering IsDelete descending puts a 1 first if one exists, and finding no matching
            // room counts as not deleted.
            if (IsEnableIn == "0")
            {
                //启用需要维护机房ID是否被删除
                sql = "SELECT ISNULL(IsDelete,0) FROM dbo.Tb_Eq_Space WHERE SpaceId IN " +
                "(SELECT SpaceId FROM Tb_Eq_Plan_Maintenance WHERE IsEnable=0 AND CHARINDEX(Id,'" + EscapeSqlValue(Row["Ids"].ToString()) + "')>0) " +
                "ORDER BY IsDelete DESC";
                DataTable dtSpace = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                string IsDelSpace = dtSpace.Rows.Count > 0 ? dtSpace.Rows[0][0].ToString() : "0";
                if (IsDelSpace == "1")
                {
                    return "选中停用模板对应机房已删除，无法启用";
                }
            }
            // Flips IsEnable per row with 1-ISNULL(IsEnable,0): 1 becomes 0, and 0 or NULL becomes
            // 1. A mixed selection therefore swaps each template's own state rather than setting
            // one value. Operator and database time are stamped.
            sql = "UPDATE dbo.Tb_Eq_Plan_Maintenance SET " +
                "OperationTime=GETDATE()," +
                "OperationUserId='" + bp.LoginUserCode + "'," +
                "IsEnable=1-ISNULL(IsEnable,0) " +
                "WHERE CHARINDEX(Id,'" + EscapeSqlValue(Row["Ids"].ToString()) + "')>0";
            //执行结果
            new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql);
            return "";
        }

        /// <summary>
        /// 送审计划模板
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string ExaminePlan_Maintenance(DataRow Row)
        {
            // Sends one template for audit using audit type 2. It first counts non-deleted route
            // rows for equipment and for rooms, and refuses with a message only when both counts
            // are zero.
            string strAuditType = "2";
            //检查数据 begin
            string sql = "SELECT COUNT(1) FROM dbo.Tb_Eq_PlanDetail_Maintenance WHERE planid='" + EscapeSqlValue(Row["Id"].ToString()) + "' AND ISNULL(IsDelete,0)=0 " +
                "UNION ALL SELECT COUNT(1) FROM dbo.Tb_Eq_PlanDetail_Maintenance_Space WHERE planid='" + EscapeSqlValue(Row["Id"].ToString()) + "' AND ISNULL(IsDelete,0)=0";
            int sumDev = 0;
            int sumSpace = 0;

            //返回数据集
            DataSet MyResultDs = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql);
            // The UNION ALL result is read by row index: the equipment count as the first row and
            // the room count as the second.
            sumDev = int.Parse(MyResultDs.Tables[0].Rows[0][0].ToString());
            sumSpace = int.Parse(MyResultDs.Tables[0].Rows[1][0].ToString());
            if(sumDev == 0 && sumSpace == 0)
                return "未添加工艺路线，无法送审";
            else
            {
                // When audit steps for this type are configured, one workflow row is inserted per
                // step. Each row gets a new id, the template id as KeyIID, the login CommID, the
                // step's RoleCode, OrderID as Sort, no auditor or date, and IsAudit 0. The
                // template's IsAuditing then becomes 2; with no steps configured it becomes 1
                // directly.
                sql = "select count(1) from Tb_Eq_AuditingSet  Where AuditType = " + strAuditType + " AND ISNULL(IsDelete,0)=0";

                int sum = (int)new DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle(sql);

                if (sum > 0)
                {
                    //插入审批流
                    sql = " insert into Tb_Eq_AuditingWorkFlow\r\n" +
                          "                      ([IID],[KeyIID],[CommID],[RoleCode],[Sort],[AuditUserCode],[AuditDate],[IsAudit],[AuditType])\r\n" +
                          "                      SELECT newid(),'" + EscapeSqlValue(Row["Id"].ToString()) + "','" + bp.LoginCommID + "',RoleCode,OrderID,'',null,0,AuditType\r\n" +
                          "                      FROM Tb_Eq_AuditingSet WHERE AuditType = " + strAuditType + " AND ISNULL(IsDelete,0)=0  order by OrderID";
                    new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql);
                    //审批流插入成功后才可修改审批流。时间都用数据库时间！！！ 
                    sql = "UPDATE dbo.Tb_Eq_Plan_Maintenance SET " +
                                "OperationTime=GETDATE(),OperationUserId='" + bp.LoginUserCode + "',IsAuditing=2 " +
                                "WHERE Id = '" + EscapeSqlValue(Row["Id"].ToString()) + "'";
                    // The status update runs after the workflow insert, so the template is marked
                    // only once its workflow rows exist. Both timestamps come from GETDATE on the
                    // server.
                    new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql);
                }
                else
                {
                    sql = "UPDATE dbo.Tb_Eq_Plan_Maintenance SET " +
                                "OperationTime=GETDATE(),OperationUserId='" + bp.LoginUserCode + "',IsAuditing=1 " +
                                "WHERE Id = '" + EscapeSqlValue(Row["Id"].ToString()) + "'";

                    new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql);
                }
            }
            
            return "";
        }


        //巡检计划模板

        public string CheckPassPlan_Maintenance(DataRow Row)
        {
            // Passes the template id, the pass decision and the current user to
            // Proc_Eq_CheckPassPlan_Maintenance on PubConstant.PrivateConnectionString. It returns
            // the first cell of the first result table, and the initial "fail" is replaced by that
            // value whenever the call returns.
            string MyResult = "fail";
            SqlParameter[] Param =
            {
                new SqlParameter("@Id",Row["Id"].ToString()),
                new SqlParameter("@IsPass", Row["IsPass"].ToString()),
                new SqlParameter("@UserCode",Bp.LoginUserCode)
            };
            MyResult = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Eq_CheckPassPlan_Maintenance", Param, "ds").Tables[0].Rows[0][0].ToString();
            return MyResult;
        }
        #endregion
        #endregion
    }
}
