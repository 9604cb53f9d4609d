/*
 * Serves equipment maintenance tasks, equipment change records and the equipment ledger. Each
 * public or private method takes a DataRow of request fields and returns a string: JSON, a
 * procedure's first cell, "true" or "". Most methods first get a connection string from
 * bp.GetBurstConnection for the row's CommId. Queries use "Read" and writes use "Main". The method
 * then runs inline SQL through DbHelperSQLP or Dapper, or calls a stored procedure. The list
 * methods build a WHERE fragment of " AND ..." clauses, page it through BaseGetData.GetList or
 * GetEquipmentList, and format the page as EasyUI grid JSON. They also overwrite the class-level
 * SQLConnStr, PageCount and Counts on every call.
 */
using System;
using System.Linq;
using System.Web;
using HM.DBUtility;
using HM.Model.Eq;
using HM.BLL.Eq;
using System.Data;
using HM.Model;
using System.Data.SqlClient;
using Dapper;
using System.Data.OleDb;
using NPOI.XSSF.UserModel;

namespace Libraries
{
    public partial class CsEquipment : PubInfo
    {
        #region 设备保养任务
        // 判断要删除保养任务是否已经进行维护，是则提示
        public string IsTaskDid_Maintenance(DataRow Row)
        {
            string mytask = "";
            string ret = "";

            string sqlcommstr = "";

            // Only reads happen here, so the "Read" connection for the row's community is used.
            sqlcommstr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Read");

            var dbConnection = new SqlConnection(sqlcommstr);

            // CHARINDEX(TaskId,@TaskIds)>0 matches each row whose TaskId occurs anywhere inside
            // the passed string, so "A1,B2" matches tasks A1 and B2. The ExecuteBeginTime>'' test
            // keeps only tasks with a non-empty execution start; a NULL start never compares true
            // and is left out.
            mytask = "SELECT TaskNO FROM Tb_Eq_Task_Maintenance WHERE CHARINDEX(TaskId,@TaskIds)>0 and ExecuteBeginTime>''";

            // Dapper binds the row's TaskId string to @TaskIds from the anonymous object, so the
            // id list itself is passed as a parameter value.
            var TemptInfo = dbConnection.ExecuteReader(mytask, new { TaskIds = Row["TaskId"].ToString() });

            // The reader's result set is copied into a DataTable before the reader is released, so
            // the loop below works on the copy.
            DataTable DT = TemptInfo.ToDataSet().Tables[0];

            TemptInfo.Dispose();

            TemptInfo.Close();

            // When no started task matches, ret stays "" and the caller gets an empty string.
            if (DT.Rows.Count > 0)
            {
                // Builds a list with a leading comma, then Substring(1) drops it. For task numbers
                // N1 and N2 the loop yields ",N1,N2" and the method returns "N1,N2".
                for (int j = 0; j < DT.Rows.Count; j++)
                {
                    ret = ret + "," + DT.Rows[j]["TaskNO"]?.ToString();
                }
                ret = ret.Substring(1, ret.Length - 1);
            }

            return ret;
        }

        //保养临时任务删除时所涉及到的表结构更新统一起来
        public string DelTask_Maintenance(DataRow Row)
        {
            // The count of comma-separated pieces in TaskId is how many tasks this call removes.
            // It is later subtracted from the produce counters, so "A,B,C" gives taskcount 3.
            string[] str = AppGlobal.ChkStr(Row["TaskId"].ToString()).Split(',');
            string mytask = "";
            string mydept = "";
            string newconnstr = "";

            int taskcount = str.Length;

            // The deletes below are writes, so the "Main" connection for the community is used.
            newconnstr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Main");
            // 作业任务

            mydept = "DELETE FROM dbo.Tb_Eq_Task_Maintenance WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0;" +
                "DELETE FROM dbo.Tb_Eq_TaskEquipment_Maintenance WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0; " +
                "DELETE FROM dbo.Tb_Eq_TaskEquipmentLine_Maintenance WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0";

            // The three DELETE statements run as one batch. They remove the tasks, their equipment
            // rows and their equipment line rows. Each statement uses the same CHARINDEX substring
            // match against the id list.
            DbHelperSQLP DB_PP = new DbHelperSQLP(newconnstr);

            DB_PP.Query(mydept);

            // Both produce records have TaskNum lowered by the number of ids removed. A TaskNum of
            // 10 with three ids deleted becomes 7. Single quotes in the ids are doubled before
            // they are placed inside the literals.
            mytask = string.Format("UPDATE dbo.Tb_Eq_TaskProduce_Maintenance SET TaskNum=TaskNum-{0} " +
                                   "WHERE TaskProduceId='{1}';UPDATE dbo.Tb_Eq_TaskProduce_Comm_Maintenance SET TaskNum=TaskNum-{2} WHERE ID='{3}'",
                                                                  taskcount, Row["TaskProduceId"].ToString().Replace("'", "''"), taskcount, Row["TPCId"].ToString().Replace("'", "''"));

            // The counter update runs on bp.LoginSQLConnStr, not on the community connection used
            // for the deletes. The two steps are therefore separate batches on separate
            // connections.
            DbHelperSQLP MyDB_PP = new DbHelperSQLP(bp.LoginSQLConnStr);

            MyDB_PP.Query(mytask);

            // Always returns an empty string on success; any database error propagates as an
            // exception.
            return "";
        }

        //确认保养临时任务是否已经进行维护，是则确定是否删除
        public string IsTaskProduceImplement_Maintenance(DataRow Row)
        {
            // A single VarChar(36) parameter carries the produce id to the procedure.
            SqlParameter[] parameters ={
                                            new SqlParameter("@TaskProduceId", SqlDbType.VarChar, 36)                                          
                                        };
            // The id is trimmed so surrounding spaces from the request do not stop the procedure
            // from matching.
            parameters[0].Value = Row["TaskProduceId"].ToString().Trim();
           
            // This check runs on PubConstant.PrivateConnectionString, not on a per-community
            // connection.
            DbHelperSQLP DB_PP = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            DataTable DT = DB_PP.RunProcedure("Proc_Eq_IsTaskProduceImplement_Maintenance", parameters, "ds").Tables[0];
            // The procedure's answer is read as the first cell of the first row of the first
            // table. It throws if the procedure returns no rows.
            return DT.Rows[0][0].ToString();
        }

        //按计划删除保养临时任务
        public string DelTaskProduce_Maintenance(DataRow Row)
        {
            // The procedure receives the produce id and the logged-in user's code, so it can
            // record who deleted the plan.
            SqlParameter[] parameters ={
                                            new SqlParameter("@TaskProduceId", SqlDbType.VarChar, 36),
                                            new SqlParameter("@UserCode", SqlDbType.VarChar, 36)
                                        };
            parameters[0].Value = Row["TaskProduceId"].ToString().Trim();
            parameters[1].Value = bp.LoginUserCode;
            DbHelperSQLP DB_PP = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            // The procedure's result set is ignored, and the method returns "" once the call
            // completes.
            DB_PP.RunProcedure("Proc_Eq_DeleteTaskProduce_Maintenance", parameters, "ds");
            return "";
        }

        //保养临时任务生成 
        public string TemporaryPlanGeneration_Maintenance(DataRow Row)
        {
            // Generates temporary maintenance tasks from a plan by calling a procedure on the
            // community's "Main" connection. It returns the procedure's first cell.
            String ret = "";
            String CommNewConnectionString = "";
            CommNewConnectionString = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Main");
            string EndTime = "";

            // EndTime is optional. When the column is absent or empty, an empty string is passed
            // as @ProduceEndTime.
            if (Row.Table.Columns.Contains("EndTime") && Row["EndTime"].ToString() != "")
            {
                // The given end day is moved forward one day, so an end of day D is sent as
                // midnight starting D+1. The value is formatted with DateTime.ToString, so its
                // text follows the current culture.
                DateTime aa = DateTime.Parse(Row["EndTime"].ToString());
                aa = aa.AddDays(1);
                EndTime = aa.ToString();
            }
            // Every other field is read straight from the row, and the DataRow indexer throws if a
            // column is missing. Row columns RoleCode, UserCode, RoleName and UserName feed the
            // Task-prefixed parameters.
            SqlParameter[] parameters ={
                                            new SqlParameter("@PlanId", Row["PlanId"].ToString()),
                                            new SqlParameter("@CommId", Row["CommId"].ToString()),
                                            new SqlParameter("@ProduceBeginTime", Row["BeginTime"].ToString()),
                                            new SqlParameter("@ProduceEndTime", EndTime),
                                            new SqlParameter("@AddPId", bp.LoginUserCode),
                                            new SqlParameter("@WorkTime", Row["WorkTime"].ToString()),
                                            new SqlParameter("@WorkWeek", Row["WorkWeek"].ToString()),
                                            new SqlParameter("@WorkMonth", Row["WorkMonth"].ToString()),
                                            new SqlParameter("@FrequencyTitle", Row["FrequencyTitle"].ToString()),
                                            new SqlParameter("@TaskRoleCode", Row["RoleCode"].ToString()),
                                            new SqlParameter("@TaskUserCode", Row["UserCode"].ToString()),
                                            new SqlParameter("@TaskRoleName", Row["RoleName"].ToString()),
                                            new SqlParameter("@TaskUserName", Row["UserName"].ToString())
                                        };
           
            DbHelperSQLP DB_PP = new DbHelperSQLP(CommNewConnectionString);
            // The first cell of the procedure's first result table becomes the return value.
            ret = DB_PP.RunProcedure("Proc_Eq_TemporaryPlanGeneration_Maintenance", parameters, "ds").Tables[0].Rows[0][0].ToString();
            return ret;
        }

        //根据TaskId从Tb_Eq_Task_Maintenance表获取数据
        public string SelTaskMaintenanceEdit_Maintenance(DataRow Row)
        {
            string CommNewConnectionString = "";
            CommNewConnectionString = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Read");
            //保养单
            string sqlstr = "select * from View_Tb_Eq_Task_Maintenance where TaskId='" + Row["TaskId"].ToString().Replace("'", "''") + "'";
            DataTable dt = new DbHelperSQLP(CommNewConnectionString).Query(sqlstr).Tables[0];
            // Returns the whole table as JSON from JSONHelper.FromDataTable, not as a paged grid.
            string Json = JSONHelper.FromDataTable(dt);
            return Json;          
        }

        //保养任务编辑
        public string SaveTaskMaintenanceEdit_Maintenance(DataRow Row)
        {
            string CommNewConnectionString = "";
            CommNewConnectionString = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Main");
            // The New* fields carry the edited schedule and assignee values. The logged-in user's
            // code goes as @UserCode so the procedure can record the editor.
            SqlParameter[] parameters = {
                                            new SqlParameter("@TaskId", Row["TaskId"].ToString()),
                                            new SqlParameter("@NewBeginTime", Row["NewBeginTime"].ToString()),
                                            new SqlParameter("@NewEndTime", Row["NewEndTime"].ToString()),
                                            new SqlParameter("@NewTaskRoleCode", Row["NewTaskRoleCode"].ToString()),
                                            new SqlParameter("@NewTaskUserCode", Row["NewTaskUserCode"].ToString()),
                                            new SqlParameter("@NewTaskRoleName", Row["NewTaskRoleName"].ToString()),
                                            new SqlParameter("@NewTaskUserName", Row["NewTaskUserName"].ToString()),
                                            new SqlParameter("@UserCode", bp.LoginUserCode)
                                        };
            DbHelperSQLP DB_PP = new DbHelperSQLP(CommNewConnectionString);
            // The procedure's result set is ignored, and the method returns "" on completion.
            DB_PP.RunProcedure("Proc_Eq_SaveTaskMaintenanceEdit_Maintenance", parameters, "ds");
            return "";
        }

        //保养任务编辑历史
        public string GetTaskMaintenanceEditHistory_Maintenance(DataRow Row)
        {
            string StrCondition = "";
            // The TaskId filter is added only when the column exists and is non-empty.
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                StrCondition = StrCondition + " TaskId = '" + Row["TaskId"].ToString().Replace("'", "''") + "'";
            }
            string sqlstr = "select * from View_Tb_Eq_TaskEditHistory_Maintenance where " + StrCondition;
            string SQLConnStr = "";
            // The edit history is read through the community's "Read" connection and returned as
            // JSON of all matching rows.
            SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Read");
            DataTable dt = new DbHelperSQLP(SQLConnStr).Query(sqlstr).Tables[0];
            string Json = JSONHelper.FromDataTable(dt);
            return Json;
        }

        //保养任务检查
        public string TaskMaintenanceCheck_Maintenance(DataRow Row)
        {
            string ret = "";
            string NewConn = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Main");
            // The procedure gets the task ids and the current user's code. The first cell of its
            // result is returned to the caller.
            SqlParameter[] parameters = {
                                            new SqlParameter("@TaskId", Row["TaskId"].ToString()),
                                            new SqlParameter("@UserCode", bp.LoginUserCode)
                                        };
            DbHelperSQLP DB_PP = new DbHelperSQLP(NewConn);
            ret = DB_PP.RunProcedure("Proc_Eq_TaskMaintenanceCheck_Maintenance", parameters, "ds").Tables[0].Rows[0][0].ToString();
            return ret;
        }
        //保养任务删除 
        public string DelTaskMaintenance_Maintenance(DataRow Row)
        {
            string mytask = "";
            string NewConn = "";

            NewConn = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Main");

            // The delete order is line rows, then equipment rows, then the task rows, all in one
            // batch. Unlike DelTask_Maintenance, no produce counter is adjusted here.
            mytask = "DELETE FROM dbo.Tb_Eq_TaskEquipmentLine_Maintenance WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0;" +
                            "DELETE FROM dbo.Tb_Eq_TaskEquipment_Maintenance WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0; " +
                            "DELETE FROM dbo.Tb_Eq_Task_Maintenance WHERE CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0";

            DbHelperSQLP MyDB_PP = new DbHelperSQLP(NewConn);
            MyDB_PP.Query(mytask);
            return "";
        }
        //保养任务关闭 
        public string SaveTaskMaintenanceClose_Maintenance(DataRow Row)
        {
            string NewConn = "";
            NewConn = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Main");

            string thistaskid = Row["TaskId"].ToString();

            // Marks every task whose id occurs in the TaskId string as closed (IsClose=1). It
            // stores the closing user, time, reason and remark with their single quotes doubled.
            string mytask = "update Tb_Eq_Task_Maintenance set CloseUserId='" + Row["CloseUserCode"].ToString().Replace("'", "''") + "',CloseTime='" + Row["CloseTime"].ToString().Replace("'", "''") + "',CloseReason='" + Row["CloseReason"].ToString().Replace("'", "''") + "',CloseRemark='" + Row["CloseRemark"].ToString().Replace("'", "''") + "',IsClose=1 where CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0";

            DbHelperSQLP MyDB_PP = new DbHelperSQLP(NewConn);
            MyDB_PP.Query(mytask);

            return "";
        }
        //保养作业检查
        public string SaveTaskMaintenanceCheck_Maintenance(DataRow Row)
        {
            string NewConn = "";

            NewConn = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Main");

            string thistaskid = Row["TaskId"].ToString();

            // Marks every task whose id occurs in the TaskId string as checked (IsCheck=1). It
            // records the checking user, time, result and remark taken from the row.
            string mytask = "update Tb_Eq_Task_Maintenance set CheckUserId='" + Row["CheckUserCode"].ToString().Replace("'", "''") + "',CheckTime='" + Row["CheckTime"].ToString().Replace("'", "''") + "',CheckResult='" + Row["CheckResult"].ToString().Replace("'", "''") + "',CheckRemark='" + Row["CheckRemark"].ToString().Replace("'", "''") + "',IsCheck=1 where CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0";

            DbHelperSQLP MyDB_PP = new DbHelperSQLP(NewConn);

            MyDB_PP.Query(mytask);

            return "";
        }

        //保养任务跟踪列表 
        private string GetTaskFollowUpList_Maintenance(DataRow Row)
        {
            // Stores the community's "Read" connection in the class-level SQLConnStr, which the
            // empty-connection test below then reads.
            SQLConnStr = bp.GetBurstConnection(Row["CommID"].ToString(), "EQ", "Read");
            string strCondition = "";

            #region 查询处理

            // Each pair gives a row column and a comparison kind for Help.GetSqlParamSplicing. The
            // fragment it returns is appended to the condition.
            strCondition += Help.GetSqlParamSplicing(Row, new[,] {
                               {"CommID","="},
                              { "TaskNO","like"},
                              { "SystemId","CharIndex"},
                              { "SpaceId","="},
                        { "PlanName","like"},
                        { "InspectionContent","like"},
                        { "TaskRoleName","like"},
                        { "TaskUserName","like"},
                              { "TaskSource","="},
                        { "CheckUser","="},
                        { "ExecuteUserId","="},
                              { "ExecuteBeginTimeStart","date>="},
                        { "ExecuteBeginTimeEnd","date<="}
                    });


            // The date filters compare CONVERT(...,23) text, which is yyyy-mm-dd, with the input
            // formatted the same way. Fixed-width ISO text sorts the same as the dates themselves,
            // so plain string comparison gives a day-level range.
            if (Row.Table.Columns.Contains("TaskBeginTime") && !string.IsNullOrEmpty(Row["TaskBeginTime"].ToString()))
            {
                strCondition = strCondition + " AND CONVERT(VARCHAR(100),TaskBeginTime,23) >='" +
                               Convert.ToDateTime(Row["TaskBeginTime"].ToString().Trim()).ToString("yyyy-MM-dd") + "'";
            }
            if (Row.Table.Columns.Contains("TaskBeginTimeEnd") && !string.IsNullOrEmpty(Row["TaskBeginTimeEnd"].ToString()))
            {
                strCondition = strCondition + " AND CONVERT(VARCHAR(100),TaskBeginTime,23) <='" +
                               Convert.ToDateTime(Row["TaskBeginTimeEnd"]).ToString("yyyy-MM-dd") + "'";
            }
            if (Row.Table.Columns.Contains("TaskEndTime") && !string.IsNullOrEmpty(Row["TaskEndTime"].ToString()))
            {
                strCondition = strCondition + " AND CONVERT(VARCHAR(100),TaskEndTime,23) >='" +
                               Convert.ToDateTime(Row["TaskEndTime"].ToString()).ToString("yyyy-MM-dd") + "'";
            }
            if (Row.Table.Columns.Contains("TaskEndTimeEnd") && !string.IsNullOrEmpty(Row["TaskEndTimeEnd"].ToString()))
            {
                strCondition = strCondition + " AND CONVERT(VARCHAR(100),TaskEndTime,23) <='" +
                               Convert.ToDateTime(Row["TaskEndTimeEnd"]).ToString("yyyy-MM-dd") + "'";
            }
            if (Row.Table.Columns.Contains("CheckTime") && !string.IsNullOrEmpty(Row["CheckTime"].ToString()))
            {
                // ISNULL(CheckTime,'') turns an unchecked task into SQL Server's zero date,
                // 1900-01-01. Such a task fails any realistic ">=" lower bound and passes any "<="
                // upper bound.
                strCondition = strCondition + " AND CONVERT(VARCHAR(100),ISNULL(CheckTime,''),23) >='" +
                               Convert.ToDateTime(Row["CheckTime"].ToString()).ToString("yyyy-MM-dd") + "'";
            }
            if (Row.Table.Columns.Contains("CheckTimeEnd") && !string.IsNullOrEmpty(Row["CheckTimeEnd"].ToString()))
            {
                strCondition = strCondition + " AND CONVERT(VARCHAR(100),ISNULL(CheckTime,''),23) <='" +
                               Convert.ToDateTime(Row["CheckTimeEnd"]).ToString("yyyy-MM-dd") + "'";
            }
            // Soft-deleted tasks are always excluded from the follow-up list.
            strCondition += " AND ISNULL(IsDelete,0)=0";

            if (Row.Table.Columns.Contains("Flag") && !string.IsNullOrEmpty(Row["Flag"].ToString()))
            {
                // Flag picks a status slice. NoComplete means status not 2, not overdue and not
                // closed. Overdue means status not 2, overdue and not closed. Complete means
                // status 2. A missing overdue or closed name counts as '否', and any other Flag
                // value adds no filter.
                switch (Row["Flag"].ToString())
                {
                    //未完成
                    case "NoComplete": strCondition += " AND ISNULL(TaskStatue,0)<>2 AND ISNULL(IsOverDueName,'否')='否' AND ISNULL(IsCloseName,'否')='否'"; break;
                    //逾期
                    case "Overdue": strCondition += " AND ISNULL(TaskStatue,0)<>2 AND ISNULL(IsOverDueName,'否')='是' AND ISNULL(IsCloseName,'否')='否'"; break;
                    //完成
                    case "Complete": strCondition += " AND ISNULL(TaskStatue,0) = 2"; break;
                }
            }
            #endregion

            String ViewName = "View_Tb_Eq_Task_Maintenance";
            DataSet dataSet = new DataSet();
            // With no connection string the method returns an empty EasyUI grid instead of
            // querying. Otherwise it pages the view by the row's page and rows values, sorted on
            // role, frequency and start time.
            if (!string.IsNullOrEmpty(SQLConnStr))
                dataSet = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strCondition.ToString(),
                    Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "TaskRoleCode,FrequencyTitle,TaskBeginTime", 0, ViewName, "TaskId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string jsonStr = JSONHelper.ToEasyUiGrid(dataSet);
            return jsonStr;
        }

        //保养任务跟踪设备列表 
        private string GetTaskFollowUpEquipmentList_Maintenance(DataRow Row)
        {
            string strCondition = "";
            // Lists the equipment rows of one task, excluding soft-deleted rows, one page at a
            // time, ordered by AddTime.
            strCondition += " AND ISNULL(IsDelete,0)=0";
            SQLConnStr = bp.GetBurstConnection(Row["CommID"].ToString(), "EQ", "Read");
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                strCondition = strCondition + " AND TaskId = '" + Row["TaskId"].ToString().Trim().Replace("'", "''") + "'";
            }

            String ViewName = "View_Tb_Eq_TaskEquipment_Maintenance";
            DataSet dataSet = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
                dataSet = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strCondition.ToString(),
                    Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime", 0, ViewName, "TaskEquipmentId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string jsonStr = JSONHelper.ToEasyUiGrid(dataSet);
            return jsonStr;
        }

        //保养任务跟踪设备指标列表 
        private string GetTaskEquipmentLine_Maintenance(DataRow Row)
        {
            string strCondition = "";
            strCondition += " AND ISNULL(IsDelete,0)=0";
            // Equipment line rows are narrowed by task and, when given, by equipment, so the grid
            // can show one device's items inside one task.
            SQLConnStr = bp.GetBurstConnection(Row["CommID"].ToString(), "EQ", "Read");
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                strCondition = strCondition + " AND TaskId = '" + Row["TaskId"].ToString().Trim().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("EquipmentId") && !string.IsNullOrEmpty(Row["EquipmentId"].ToString()))
            {
                strCondition = strCondition + " AND EquipmentId = '" + Row["EquipmentId"].ToString().Trim().Replace("'", "''") + "'";
            }
            String ViewName = "View_Tb_Eq_TaskEquipmentLine_Maintenance";
            DataSet dataSet = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
                dataSet = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strCondition.ToString(),
                    Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime", 0, ViewName, "TaskEquipmentLineId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string jsonStr = JSONHelper.ToEasyUiGrid(dataSet);
            return jsonStr;
        }

        //保养任务跟踪隐患列表 
        private string TaskEquipmentIncidentList_Maintenance(DataRow Row)
        {
            // Unlike the other follow-up lists, this one adds no IsDelete filter. Incidents are
            // filtered only by TaskId and TaskEquipmentId when present, and ordered by CheckTime.
            string strCondition = "";
            SQLConnStr = bp.GetBurstConnection(Row["CommID"].ToString(), "EQ", "Read");
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                strCondition = strCondition + " AND TaskId = '" + Row["TaskId"].ToString().Trim().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("TaskEquipmentId") && !string.IsNullOrEmpty(Row["TaskEquipmentId"].ToString()))
            {
                strCondition = strCondition + " AND TaskEquipmentId = '" + Row["TaskEquipmentId"].ToString().Trim().Replace("'", "''") + "'";
            }
            String ViewName = "View_Tb_Eq_TaskEquipmentIncident";
            DataSet dataSet = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
                dataSet = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strCondition.ToString(),
                    Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CheckTime", 0, ViewName, "TaskIncidentId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string jsonStr = JSONHelper.ToEasyUiGrid(dataSet);
            return jsonStr;
        }

        //保养任务跟踪位置列表 
        private string GetTaskFollowUpSpaceList_Maintenance(DataRow Row)
        {
            // Lists the space rows of one task, excluding soft-deleted rows, paged and ordered by
            // AddTime.
            string strCondition = "";
            strCondition += " AND ISNULL(IsDelete,0)=0";
            SQLConnStr = bp.GetBurstConnection(Row["CommID"].ToString(), "EQ", "Read");
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                strCondition = strCondition + " AND TaskId = '" + Row["TaskId"].ToString().Trim().Replace("'", "''") + "'";
            }

            String ViewName = "View_Tb_Eq_TaskSpace_Maintenance";
            DataSet dataSet = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
                dataSet = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strCondition.ToString(),
                    Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime", 0, ViewName, "TaskSpaceId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string jsonStr = JSONHelper.ToEasyUiGrid(dataSet);
            return jsonStr;
        }

        //保养任务跟踪位置指标列表 
        private string GetTaskSpaceLine_Maintenance(DataRow Row)
        {
            // Space line rows are narrowed by task and, when given, by space, mirroring the
            // equipment line list above.
            string strCondition = "";
            strCondition += " AND ISNULL(IsDelete,0)=0";
            SQLConnStr = bp.GetBurstConnection(Row["CommID"].ToString(), "EQ", "Read");
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                strCondition = strCondition + " AND TaskId = '" + Row["TaskId"].ToString().Trim().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("SpaceId") && !string.IsNullOrEmpty(Row["SpaceId"].ToString()))
            {
                strCondition = strCondition + " AND SpaceId = '" + Row["SpaceId"].ToString().Trim().Replace("'", "''") + "'";
            }
            String ViewName = "View_Tb_Eq_TaskSpaceLine_Maintenance";
            DataSet dataSet = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
                dataSet = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strCondition.ToString(),
                    Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime", 0, ViewName, "TaskSpaceLineId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string jsonStr = JSONHelper.ToEasyUiGrid(dataSet);
            return jsonStr;
        }
        #endregion

        #region 设备动态
        //获取设备变更列表
        public string GetEquipmentTransactionList(DataRow Row)
        {
            // These locals receive the page totals from GetEquipmentList and hide the class-level
            // fields of the same names inside this method.
            int PageCount;
            int Counts;
            string strCondition = "";

            strCondition = " AND ISNULL(IsDelete,0) = 0";
            // Limits change records to communities granted to any role held by the logged-in user.
            // The nested subqueries read Tb_Sys_UserRole and Tb_Sys_RoleData.
            strCondition = strCondition + " AND CommId IN (select CommID from Tb_Sys_RoleData WHERE RoleCode IN (SELECT RoleCode FROM Tb_Sys_UserRole WHERE UserCode='" + Bp.LoginUserCode.Replace("'", "''") + "')) ";
            // Each entry pairs a row column with a type for BaseFun.ConvertSearchSql, which turns
            // the filled columns into condition text.
            string[,] ParamConfig = new string[,] {
                
                              { "CommID","string"},
                        { "TitleName","string"},
                        { "EquipmentName","string"},
                        { "ChangeType","string"},
                        { "UserCode","string"},
                        { "ChangeStatue","string"}
                    };
            strCondition += BaseFun.ConvertSearchSql(Row, ParamConfig);
            if (Row.Table.Columns.Contains("WorkStartDateStart") && !string.IsNullOrEmpty(Row["WorkStartDateStart"].ToString()))
            {
                // The start bound is the row's text with quotes doubled, compared directly against
                // AddDate.
                strCondition = strCondition + " AND AddDate >= '" +
                               Row["WorkStartDateStart"].ToString().Trim().Replace("'", "''") + "' ";
            }
            if (Row.Table.Columns.Contains("WorkStartDateEnd") && !string.IsNullOrEmpty(Row["WorkStartDateEnd"].ToString()))
            {
                // The end bound adds one day and uses a strict "<", so records from any time on
                // the end day are included. An end of day D becomes "AddDate < D+1".
                strCondition = strCondition + " AND AddDate < '" +
                               Convert.ToDateTime(Row["WorkStartDateEnd"]).AddDays(1).ToString("yyyy-MM-dd") + "' ";
            }
            if (Row.Table.Columns.Contains("EquipmentId") && !string.IsNullOrEmpty(Row["EquipmentId"].ToString()))
            {
                strCondition = strCondition + " AND EquipmentId = '" +
                               Row["EquipmentId"].ToString().Trim().Replace("'", "''") + "'";
            }

            // Pages the change-list view sorted on AddDate with sort flag 1 and key column Id,
            // then formats the page as grid JSON.
            DataSet dataSet = GetEquipmentList(out PageCount, out Counts, strCondition, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "VIEW_Tb_Eq_EquimentChangeList", "AddDate", "Id", 1);
            string jsonStr = JSONHelper.ToEasyUiGrid(dataSet);
            return jsonStr;
        }

        //删除设备变更
        public string DeleteEquipmentChange(DataRow Row)
        {
            try
            {
                // Soft-deletes a change record: it loads the model by Id, sets IsDelete to 1 and
                // saves it back. A load or update error is rethrown to the caller.
                M_EquimentChange_Yd = B_EquimentChange_Yd.GetModel(Row["Id"].ToString());
                M_EquimentChange_Yd.IsDelete = 1;
                B_EquimentChange_Yd.Update(M_EquimentChange_Yd);
                return "true";
            }
            catch (Exception)
            {

                throw;
            }
        }
        #endregion

        #region 设备台账


        /// <summary>
        /// Shared paging helper that wraps a view and a condition fragment into one query for
        /// Proc_System_TurnPage. It returns the page and reports the page count and row count
        /// through the out parameters.
        /// </summary>
        public DataSet GetEquipmentList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, String ViewName, String SortField, String KeyId, int Sort)
        {
            // This assigns the static DbHelperSQL.ConnectionString, which is visible to every
            // other use of that class. The paging query itself runs on
            // PubConstant.PrivateConnectionString.
            DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
        
            SqlParameter[] parameters = {
			    		new SqlParameter("@FldName", SqlDbType.VarChar,255),
                        new SqlParameter("@PageSize", SqlDbType.Int),
                        new SqlParameter("@PageIndex", SqlDbType.Int),
                        new SqlParameter("@FldSort", SqlDbType.VarChar,1000),
                        new SqlParameter("@Sort", SqlDbType.Int),
                        new SqlParameter("@StrCondition", SqlDbType.VarChar,8000),
                        new SqlParameter("@Id", SqlDbType.VarChar,50),	
                        new SqlParameter("@PageCount", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,string.Empty,DataRowVersion.Default,null),
                        new SqlParameter("@Counts", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,string.Empty,DataRowVersion.Default,null)
                    };

            // "*" asks the paging procedure for every column. PageSize and PageIndex select the
            // window, and SortField with Sort sets the order.
            parameters[0].Value = "*";
            parameters[1].Value = PageSize;
            parameters[2].Value = PageIndex;
            parameters[3].Value = SortField;
            parameters[4].Value = Sort;
            // 需要SQL查询的条件
            parameters[5].Value = "SELECT top 200000 * FROM " + ViewName + " WHERE 1=1 "+ StrCondition;
            parameters[6].Value = KeyId;
           
            DbHelperSQLP DB_PP = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            DataSet Ret = DB_PP.RunProcedure("Proc_System_TurnPage", parameters, "RetDataSet");

            // The two output parameters are only filled once the procedure has run, so they are
            // read after RunProcedure.
            PageCount = Convert.ToInt32(parameters[7].Value);
            Counts = Convert.ToInt32(parameters[8].Value);
            return Ret;
        }

        #region 设备基础台账信息
        //获取设备台账列表
        public string GetEquipmentList(DataRow Row)
        {
            string strCondition = "";

            // The ledger list always excludes soft-deleted equipment and then adds the filled
            // search fields.
            strCondition += " AND ISNULL(IsDelete,0) = 0";

            #region 查询条件

            
               // Each pair gives a row column and a comparison kind; Help.GetSqlParamSplicing
               // turns the filled ones into condition text.
               strCondition += Help.GetSqlParamSplicing(Row, new[,] {

                              { "CommID","="},
                              { "SystemId","CharIndex"},
                              { "RankId","CharIndex"},
                              { "SpaceId","="},
                              { "EquipmentName","like"},
                              { "EquipmentNO","like"},
                              { "EModel","like"},
                              { "EBrand","like"},
                              { "InstallPosition","like"},
                              { "WarrantyPeriod","like"},
                              { "InstallCompany","like"},
                              { "ManufacturersPerson","like"},
                              { "ManufacturersTel","like"},
                              { "RunDate","date="},
                              { "Statue","="}
                            });
            
            #endregion

            String ViewName = "View_Tb_Eq_EquipmentFilter";

            // Unlike the task lists, this query uses Bp.LoginSQLConnStr, not a per-community
            // connection, sorted by AddTime with EquipmentId as the key.
            DataSet dataSet = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strCondition.ToString(),
                Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime", 0, ViewName, "EquipmentId");

            string jsonStr = JSONHelper.ToEasyUiGrid(dataSet);
            return jsonStr;
        }

        //保存设备台账列表
        public string SaveEquipmentInformation(DataRow Row)
        {
            // Copies the row's fields onto the class-level ModelEquipment, which is then added or
            // updated.
            AppGlobal.FillModel(Row, ModelEquipment);

            // "insert" and "copy" both create a new record with the adding user and time. Any
            // other OpType updates the existing record and stamps the operating user and time.
            if (Row["OpType"].ToString() == "insert" || Row["OpType"].ToString() == "copy")
            {
                ModelEquipment.AddUserId = bp.LoginUserCode;
                ModelEquipment.AddTime = DateTime.Now;
                BllEquipment.Add(ModelEquipment);
            }
            else
            {
                ModelEquipment.OperationUserId = bp.LoginUserCode;
                ModelEquipment.OperationTime = DateTime.Now;
                BllEquipment.Update(ModelEquipment);
            }

            return "true";
        }

        //删除设备台账信息
        public string DelEquipmentInformation(DataRow Row)
        {
            try
            {
                String Ids = Row["Ids"].ToString();

                String Sqlstr = "";

                // When Ids is empty it stays empty, and the IN lists below get nothing inside the
                // parentheses.
                if (!string.IsNullOrEmpty(Ids))
                {
                    // Typographic quotes become ASCII quotes. Then each id is trimmed, stripped of
                    // surrounding quotes, has inner quotes doubled and is re-wrapped. For example
                    // "a1, ‘b2’" becomes "'a1','b2'".
                    Ids = Ids.Replace('‘', '\'').Replace('’', '\'');
                    Ids = string.Join(",", Ids.Split(',').Select(id => "'" + id.Trim().Trim('\'').Replace("'", "''") + "'"));
                }

                //动态更新设备、设备位置、设备台账参数、备件卡信息
                Sqlstr =
                    " update Tb_Eq_Equipment set IsDelete=1,DelTime=getdate(),DelUserId='" + bp.LoginUserCode + "' where EquipmentId in (" + Ids +
                    ");  update Tb_EQ_EInformation set IsDelete = 1, DelTime = getdate(), DelUserId = '" + bp.LoginUserCode + "' where EquipmentId in (" + Ids +
                    ");  update Tb_Eq_AccessoriesCard set IsDelete = 1, DelTime = getdate(), DelUserId = '" + bp.LoginUserCode + "' where EquipmentId in (" + Ids +
                    ");   update Tb_Eq_EventChronicle set IsDelete = 1, DelTime = getdate(), DelUserId = '" + bp.LoginUserCode + "' where EquipmentId in (" + Ids +
                    ");   update Tb_Eq_EquipmentStatus set IsDelete = 1, DelTime = getdate(), DelUserId = '" + bp.LoginUserCode + "' where EquipmentId in (" + Ids + "); ";

                // The batch runs on the private connection string rather than a per-community one.
                DbHelperSQLP myDB = new DbHelperSQLP(PubConstant.PrivateConnectionString);
                myDB.Query(Sqlstr);
            }
            catch (Exception Err)
            {
                // Any failure returns the exception message in place of "true", so callers must
                // compare against "true" to detect success.
                return Err.Message.ToString();
            }

            return "true";
        }

        //根据设备Id获取单条设备台账信息
        public string GetEquipmentInformationById(DataRow Row)
        {
            string strCondition = "";

            strCondition += " AND ISNULL(IsDelete,0) = 0";

            if (Row.Table.Columns.Contains("EquipmentId") && !string.IsNullOrEmpty(Row["EquipmentId"].ToString()))
            {
                strCondition = strCondition + " AND EquipmentId = '" + Row["EquipmentId"].ToString().Trim().Replace("'", "''") + "'";
            }

            String ViewName = "View_Tb_Eq_EquipmentFilter";

            // Asks the pager for page 1 with size 1, so at most one ledger row comes back for the
            // given EquipmentId.
            DataSet dataSet = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strCondition.ToString(),
                1, 1, "AddTime", 0, ViewName, "EquipmentId");

            // Returns the first table as plain JSON, not grid JSON, so the caller gets only the
            // row data without a total count.
            string jsonStr = JSONHelper.FromDataTable(dataSet.Tables[0]);
            return jsonStr;
        }
        #endregion

        #endregion

    }
}
