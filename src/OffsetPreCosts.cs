/*
 * Queues a per-user background job that runs the offset stored procedure for prepaid fees, and
 * tracks it through a Tb_Task row. Operate dispatches on OpType. StartTask creates or resets the
 * user's Tb_Task row, found by user code plus the fixed task name. ExecuteStat then reads filter
 * values from the first data row and hands an exec statement to Proc_Job_Begin. TakeProgress reads
 * that same row on later calls; once Curr reaches 100 it calls Proc_Job_End and sets IsComplete.
 * The two operations share only that task row and the fixed task name.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using ELBELIA.Model;
using ELBELIA.DBUtility;
using System.Linq;
using System.Text;
using Dapper;
using DapperExtensions;
using ELBELIA.Model.Task;
using System.Transactions;

/// <summary>
/// 帐务管理->费用预交冲抵处理
/// </summary>
namespace Libraries
{
    /// <summary>
    /// 帐务管理->费用预交冲抵处理
    /// </summary>
    public class OffsetPreCosts : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string ResultStr = "";
            EasyUiTree OpTree = new EasyUiTree();
            DataSet DataSetTemp = new DataSet();
            // Data must hold at least one row, since Rows[0] is read before the switch and an
            // empty table throws here.
            DataRow DataRowTemp = Data.Rows[0];//获取第一行

            StringBuilder sbSqlWhere = new StringBuilder();

            // Any OpType other than the two listed falls through and returns an empty string.
            switch (OpType)
            {
                //任务栏:开始任务
                case "StartTask":
                    ResultStr = StartTask(Data);
                    break;
                //任务栏:获取进度
                case "TakeProgress":
                    ResultStr = TakeProgress(Data);
                    break;
                default:
                    break;
            }
            return ResultStr;
        }


        /// <summary>
        /// Returns the user's task row as JSON so the caller can poll progress, and finishes the
        /// job once progress is full.
        /// </summary>
        private string TakeProgress(DataTable Data)
        {
            DataRow DataRowTemp = Data.Rows[0];

            Tb_Task model = new Tb_Task();
            model.Id = Guid.NewGuid().ToString();
            model.UserCode = Bp.LoginUserCode.ToString();
            model.StartDate = System.DateTime.Now;
            model.TaskName = "费用预交冲抵处理";
 
            //更新完成状态
            IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr);
            DataTable taskDT = new DataTable();
            // The row is found by user code and task name, the same key StartTask uses, so only
            // row 0 of any matches is examined.
            using (IDataReader taskReader = conn.ExecuteReader("SELECT * FROM Tb_Task WHERE UserCode=@UserCode AND TaskName=@TaskName", new { UserCode = model.UserCode, TaskName = model.TaskName }))
            {
                taskDT.Load(taskReader);
            }
            if (taskDT.Rows.Count > 0)
            {
                // Curr is parsed with StrToInt, and only exactly 100 triggers the cleanup; any
                // other value leaves the job and row untouched.
                if (AppGlobal.StrToInt(taskDT.Rows[0]["Curr"].ToString()) == 100)
                {
                    //删除作业的任务信息
                    using (System.Data.IDbConnection cn = new SqlConnection(Bp.LoginSQLConnStr))
                    {
                        string jobName = Bp.LoginUserCode + "_" + "费用预交冲抵处理";
                        var para = new DynamicParameters();
                        para.Add("@UserCode", Bp.LoginUserCode);
                        para.Add("@JobName", jobName);
                        cn.Execute("Proc_Job_End", para, commandType: CommandType.StoredProcedure, commandTimeout: 120);
                    }



                    string commandText;
                    commandText = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                    // The row is re-read by Id as a Tb_Task entity so the DapperExtensions Update
                    // can write IsComplete back.
                    Tb_Task tb = (Tb_Task)conn.Query<Tb_Task>(commandText, new { Id = taskDT.Rows[0]["Id"].ToString() }).SingleOrDefault();
                    tb.IsComplete = 1;
                    conn.Update(tb);
                }
            }


            // The JSON is built from taskDT as loaded before the update, so in the call that
            // completes the task, IsComplete still shows its earlier value.
            return JSONHelper.FromDataTable(taskDT);
        }


        /// <summary>
        /// Prepares the task row for a fresh run and queues the job, returning "true" unless an
        /// exception propagates.
        /// </summary>
        private string StartTask(DataTable Data)
        {
            DataRow DataRowTemp = Data.Rows[0];

            string rtn = "true";

            BasePage bp = new BasePage();
            Tb_Task model = new Tb_Task();
            model.Id = Guid.NewGuid().ToString();
            model.UserCode = bp.LoginUserCode.ToString();
            model.StartDate = System.DateTime.Now;
            model.TaskName = "费用预交冲抵处理";
            model.MessageInfo = "初始化报表";
            model.SqlEx = "";
            model.Amount = 100;
            model.Curr = 0;
            model.IsComplete = 0;
            // PipeCode is 2 when the login organ code equals the bloc code and 1 otherwise.
            if (bp.LoginOrganCode == TypeRule.TWSysNodeCode.BlocCode)//集团前位加2，公司前位加1
            {
                model.PipeCode = 2;
            }
            else
            {
                model.PipeCode = 1;
            }

            IDbConnection conn = new SqlConnection(bp.LoginSQLConnStr);
            DataTable taskDT = new DataTable();
            using (IDataReader taskReader = conn.ExecuteReader("SELECT * FROM Tb_Task WHERE UserCode=@UserCode AND TaskName=@TaskName", new { UserCode = model.UserCode, TaskName = model.TaskName }))
            {
                taskDT.Load(taskReader);
            }

            // With no existing row for this user and task name, the new model is inserted with
            // Curr 0 and Amount 100.
            if (taskDT.Rows.Count <= 0)
            {
                conn.Insert(model);

                rtn = "true";
            }
            else
            {
                // An existing row is reused rather than duplicated. Only Curr, IsComplete and
                // MessageInfo are reset, while StartDate, Amount and PipeCode keep their stored
                // values.
                string commandText;
                commandText = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                Tb_Task tb = (Tb_Task)conn.Query<Tb_Task>(commandText, new { Id = taskDT.Rows[0]["Id"].ToString() }).SingleOrDefault();
                tb.Curr = 0;
                tb.IsComplete = 0;
                tb.MessageInfo = "初始化报表";
                conn.Update(tb);
            }

            // The job is queued only after the task row exists with Curr 0, so a TakeProgress poll
            // finds the row at its starting state.
            ExecuteStat(Data);


            return rtn;
        }

        /// <summary>
        /// Builds the exec text for the offset procedure from optional filter columns and registers
        /// it as a job; it does not run the procedure itself.
        /// </summary>
        private void ExecuteStat(DataTable Data)
        {
            DataRow DataRowTemp = Data.Rows[0];

            string strCommID = AppGlobal.StrToInt(Bp.LoginCommID).ToString();
            string strUserCode = Bp.LoginUserCode;
            string strUserRoles = Bp.LoginRoles;


            string s_CreYear1 = "";
            if (Data.Columns.Contains("CreYear1"))
            {
                s_CreYear1 = DataRowTemp["CreYear1"].ToString();
            }
            // A missing column leaves the string empty, and StrToInt turns it into a number; the
            // same pattern applies to every filter below.
            int iCreYear1 = AppGlobal.StrToInt(s_CreYear1);

            string s_CreMonth1 = "";
            if (Data.Columns.Contains("CreMonth1"))
            {
                s_CreMonth1 = DataRowTemp["CreMonth1"].ToString();
            }
            int iCreMonth1 = AppGlobal.StrToInt(s_CreMonth1);

            string s_CreYear2 = "";
            if (Data.Columns.Contains("CreYear2"))
            {
                s_CreYear2 = DataRowTemp["CreYear2"].ToString();
            }
            int iCreYear2 = AppGlobal.StrToInt(s_CreYear2);

            string s_CreMonth2 = "";
            if (Data.Columns.Contains("CreMonth2"))
            {
                s_CreMonth2 = DataRowTemp["CreMonth2"].ToString();
            }
            int iCreMonth2 = AppGlobal.StrToInt(s_CreMonth2);


            // The start date uses day 1 of the first year and month, and the end date passes day
            // 31 with the second year and month to CheckDate; both are formatted yyyy-MM-dd for
            // the exec text.
            string strStartDate = AppGlobal.CheckDate(iCreYear1, iCreMonth1, 1).ToString("yyyy-MM-dd");
            string strEndDate = AppGlobal.CheckDate(iCreYear2, iCreMonth2, 31).ToString("yyyy-MM-dd");

            string strBuildSNums = "";
            if (Data.Columns.Contains("BuildSNums"))
            {
                strBuildSNums = DataRowTemp["BuildSNums"].ToString();
            }

            string s_CustTypeID = "";
            if (Data.Columns.Contains("CustTypeID"))
            {
                s_CustTypeID = DataRowTemp["CustTypeID"].ToString();
            }
            // The ID is round-tripped through StrToLong so that a formatted integer, not the raw
            // column text, goes unquoted into the exec statement; CustID, RoomID and HandID do the
            // same.
            long iCustTypeID = AppGlobal.StrToLong(s_CustTypeID); s_CustTypeID = iCustTypeID.ToString();

            string s_CostIDs = "";
            if (Data.Columns.Contains("CostIDs"))
            {
                s_CostIDs = DataRowTemp["CostIDs"].ToString();
            }


            string s_CustID = "";
            if (Data.Columns.Contains("CustID"))
            {
                s_CustID = DataRowTemp["CustID"].ToString();
            }
            long iCustID = AppGlobal.StrToLong(s_CustID); s_CustID = iCustID.ToString();



            string s_RoomID = "";
            if (Data.Columns.Contains("RoomID"))
            {
                s_RoomID = DataRowTemp["RoomID"].ToString();
            }
            long iRoomID = AppGlobal.StrToLong(s_RoomID); s_RoomID = iRoomID.ToString();


            string s_HandID = "";
            if (Data.Columns.Contains("HandID"))
            {
                s_HandID = DataRowTemp["HandID"].ToString();
            }
            long iHandID = AppGlobal.StrToLong(s_HandID); s_HandID = iHandID.ToString();
            

            string s_PcoGuid = "";
            if (Data.Columns.Contains("PcoGuid"))
            {
                s_PcoGuid = DataRowTemp["PcoGuid"].ToString();
            }

            //创建数据库连接
            string strConn = "";
            // A community connection string is fetched only when CommID is positive, and any
            // exception there is swallowed, leaving strConn empty.
            if (AppGlobal.StrToInt(strCommID) > 0)
            {
                try
                {
                    strConn = Libraries.核心.Burst.GetCommBurstConnectonStr(strCommID, Bp.LoginCorpID);
                }
                catch (Exception) { }
            }

            using (System.Data.IDbConnection conn1 = new SqlConnection(strConn))
            {
                // String parameters are wrapped in quotes with embedded single quotes doubled.
                // Numeric ones are inserted bare, and @OffsetType is fixed at 0.
                string sqlExecute = "exec Proc_HSPR_Fees_OffsetPrec @CommID=" + strCommID
                + ",@UserCode='" + strUserCode.Replace("'", "''") + "',@StartDate='" + strStartDate + "',@EndDate='" + strEndDate
                + "',@OffsetType = 0"
                + ",@UserRoles='" + strUserRoles.Replace("'", "''") + "',@CustTypeID =" + s_CustTypeID + ",@BuildSNums='" + strBuildSNums.Replace("'", "''") + "',@CostIDs='" + s_CostIDs.Replace("'", "''") + "'"
                + ",@CustID = " + s_CustID + ",@RoomID = " + s_RoomID + ",@HandID = " + s_HandID + ",@PcoGuid = '" + s_PcoGuid.Replace("'", "''") + "'"
                ;
               


                //创建作业
                var paraJob = new DynamicParameters();
                paraJob.Add("@UserCode", Bp.LoginUserCode);
                paraJob.Add("@ReportName", "费用预交冲抵处理");
                // The whole statement travels as @ExecuteSQL, so Proc_Job_Begin receives the text
                // rather than this method running it.
                paraJob.Add("@ExecuteSQL", sqlExecute);
                conn1.Execute("Proc_Job_Begin", paraJob, commandType: CommandType.StoredProcedure, commandTimeout: 120);
            }

        }
    }
}
