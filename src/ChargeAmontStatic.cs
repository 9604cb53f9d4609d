/*
 * Serves a statistics report through the string-keyed Operate dispatcher. Two grid loaders page
 * through per-user result tables, while StartTask and TakeProgress drive a background job recorded
 * in Tb_Task. StartTask creates or resets the user's Tb_Task row for ReportName, then calls
 * ExecuteStat, which builds an exec statement for the statistics procedure and hands it as text to
 * Proc_Job_Begin. TakeProgress reads that same row back and, once Curr reaches 100, calls
 * Proc_Job_End. The grid loaders return only rows whose UserCode equals the login user's code.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using Dapper;
using System.Linq;
using HM.DBUtility;

namespace Libraries
{
    public class ChargeAmontStatic : PubInfo
    {
        private const String ReportName = "收款报表";
        /// <param name="OpType">操作类型</param>
        /// <param name="Data">参数Parameter，传入DataTable,选取第0行数据</param>
        public override string Operate(string OpType, System.Data.DataTable Data)
		{
			string ReturnInfo = "";
            EasyUiTree nTree = new EasyUiTree();
            DataSet Ds = new DataSet();
            // Rows[0] is read before the switch, so an empty table throws IndexOutOfRangeException
            // even for an OpType that matches no case.
            DataRow Row = Data.Rows[0];
            StringBuilder Sb = new StringBuilder();
            // An OpType that matches no case leaves ReturnInfo empty, so the caller receives an
            // empty string rather than an error.
            switch (OpType)
            {
                case "LoadData":
                    ReturnInfo = LoadData(Data);
                    break;
                case "LoadDataTwo":
                    ReturnInfo = LoadDataTwo(Data);
                    break;
                case "StartTask":
                    ReturnInfo = StartTask(Data);
                    break;
                case "TakeProgress":
                    ReturnInfo = TakeProgress(Data);
                    break;
            }
            return ReturnInfo;
		}

        /// <summary>
        /// 装载数据
        /// </summary>
        /// <returns></returns>
        private string LoadData(DataTable Data)
        {
            int TotalProperty;
            int TotalSize;
            DataRow Row = Data.Rows[0];
            // EscapeSql doubles single quotes, so a code such as A'1 is sent as A''1 and stays
            // inside the literal. The fragment is also stored on Bp.LoginExcelSQL, replacing any
            // earlier value.
            string SqlWhere = " AND UserCode='" + EscapeSql(Bp.LoginUserCode.ToString()) + "'  ";
            Bp.LoginExcelSQL = SqlWhere;

            // The page and rows request fields must hold integer text, or Convert.ToInt32 throws.
            // Rows are ordered by organcode, commid and StatType, with IID as the key column. The
            // out totals are not read here, because ToEasyUiGrid builds the grid JSON from the
            // DataSet alone.
            DataSet Ds = Libraries.BaseGetData.GetList(Bp.LoginSQLRpConnStr,out	TotalProperty,out TotalSize,SqlWhere.ToString(),Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "organcode,commid,StatType", 0, "PMS_Rts.dbo.Tb_HSPR_ChargeAmontStatic", "IID");
            return Libraries.JSONHelper.ToEasyUiGrid(Ds);
        }


        /// <summary>
        /// 装载数据
        /// </summary>
        /// <returns></returns>
        private string LoadDataTwo(DataTable Data)
        {
            int TotalProperty;
            int TotalSize;
            DataRow Row = Data.Rows[0];
            string SqlWhere = " AND UserCode='" + EscapeSql(Bp.LoginUserCode.ToString()) + "'  ";

            Bp.LoginExcelSQL = SqlWhere;


            // Uses the same user filter and paging as LoadData, but reads the proportion table and
            // sorts by its 比例 column.
            DataSet Ds = Libraries.BaseGetData.GetList(Bp.LoginSQLRpConnStr, out TotalProperty, out TotalSize, SqlWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "比例", 0, "PMS_Rts.dbo.Tb_HSPR_ChargeAmontStaticChargeProportion", "IID");
            return Libraries.JSONHelper.ToEasyUiGrid(Ds);

        }



        //进度条查询
        public string TakeProgress(DataTable Data)
        {             
            //进度条必要数据            
            DataRow dRow = Data.Rows[0];//实参数
            // Only UserCode and TaskName feed the lookup query below.
            HM.Model.Task.Tb_Task TaskModel = new HM.Model.Task.Tb_Task();
            TaskModel.Id = Guid.NewGuid().ToString();
            TaskModel.UserCode = Bp.LoginUserCode.ToString();
            TaskModel.StartDate = DateTime.Now;
            TaskModel.TaskName = ReportName;

            HM.DBUtility.DbHelperSQLP dbHelper = new DbHelperSQLP(Bp.LoginSQLRpConnStr);
            // The query returns every Tb_Task row for this user and report. Only the first row's
            // Curr is checked, and the whole table goes back as JSON, which is empty if no task
            // was ever started.
            DataTable dt =
                dbHelper.Query("SELECT  * FROM Tb_Task WHERE UserCode='" +
                             EscapeSql(TaskModel.UserCode) + "' AND TaskName='" + TaskModel.TaskName.ToString() + "'").Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Curr is compared with the Amount of 100 that StartTask sets, so 100 means
                // finished. The job is then ended under the name userCode_ReportName; for example,
                // user A01 gives A01_收款报表.
                if (AppGlobal.StrToInt(dt.Rows[0]["Curr"].ToString()) == 100)
                {

                    using (IDbConnection DbConn = new SqlConnection(Bp.LoginSQLRpConnStr))
                    {
                        //检查当前用户是否有运行的文件，如果有，则删除                    
                        String SProName = Bp.LoginUserCode + "_" + ReportName;//生成预计的对象名进行删除
                        DynamicParameters ParaDyn = new DynamicParameters();
                        ParaDyn.Add("@UserCode", Bp.LoginUserCode);
                        ParaDyn.Add("@JobName", SProName);
                        // Runs the stored procedure through Dapper with a 120-second command
                        // timeout.
                        DbConn.Execute("Proc_Job_End", ParaDyn, null, 120, CommandType.StoredProcedure);

                    }

                }
            }
            return JSONHelper.FromDataTable(dt);
        }

        /// <summary>
        /// 启动任务
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string StartTask(DataTable Data)
        {
            // The task row's UserCode comes from this BasePage instance, whereas ExecuteStat and
            // TakeProgress read Bp.
            BasePage BP = new BasePage();
            DataRow dRow = Data.Rows[0];//实参数	   			
            HM.Model.Task.Tb_Task TaskModel = new HM.Model.Task.Tb_Task();
            TaskModel.Id = Guid.NewGuid().ToString();
            TaskModel.UserCode = BP.LoginUserCode.ToString();
            TaskModel.StartDate = DateTime.Now;
            TaskModel.TaskName = ReportName;
            TaskModel.MessageInfo = "请稍后,正在准备统计.";
            TaskModel.Amount = 100;
            TaskModel.Curr = 0;
            IDbConnection DbConn = new SqlConnection(BP.LoginSQLRpConnStr);
            HM.DBUtility.DbHelperSQLP dbHelper = new DbHelperSQLP(BP.LoginSQLRpConnStr);
            DataTable dt =
                dbHelper.Query("SELECT  * FROM Tb_Task WHERE UserCode='" +
                             EscapeSql(TaskModel.UserCode) + "' AND TaskName='" + TaskModel.TaskName.ToString() + "'").Tables[0];
            // When no row exists, the new task is inserted with Curr 0 of Amount 100. Otherwise
            // the first matching row is reloaded by Id, and Curr, IsComplete and IsDelete are
            // reset to 0 with StartDate set to now, so a rerun restarts progress from zero.
            if (dt.Rows.Count <= 0)
            {
                DapperExtensions.DapperExtensions.Insert<HM.Model.Task.Tb_Task>(DbConn, TaskModel);
            }
            else
            {
                String Sql = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                HM.Model.Task.Tb_Task EditModel = DbConn.Query<HM.Model.Task.Tb_Task>(Sql, new { Id = dt.Rows[0]["Id"].ToString() }, null).SingleOrDefault();
                EditModel.Curr = 0;
                EditModel.IsComplete = 0;
                EditModel.StartDate = DateTime.Now;
                EditModel.IsDelete = 0;
                DapperExtensions.DapperExtensions.Update<HM.Model.Task.Tb_Task>(DbConn, EditModel);

            }


            //开始执行
            ExecuteStat(Data);

            //实际执行Proc_HSPR_ChargeAmontStatic_Static过程
            return "true";
        }

        /// <summary>
        /// 执行任务
        /// </summary>
        /// <param name="Data"></param>
        private void ExecuteStat(DataTable Data)
        {
            DataRow dRow = Data.Rows[0];//实参数
            using (IDbConnection DbConn = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                DynamicParameters ParaDyn = new DynamicParameters();
                // The range starts on January 1 of ChargeYear and ends on the last second of
                // ChargeMonth. For month 2, the first of month 3 minus one second gives the last
                // second of February, so leap years need no special case.
                String StartDate = dRow["ChargeYear"].ToString() + "-1-1 0:00:00";
                //获取统计月份的当前月最后一秒
                String EndDate = "";
                DateTime tmpDate = AppGlobal.StrToDate(dRow["ChargeYear"].ToString() + "-" + dRow["ChargeMonth"].ToString() + "-1 0:00:00");
                tmpDate = tmpDate.AddMonths(1);
                tmpDate = tmpDate.AddSeconds(-1);
                EndDate = tmpDate.ToString("yyyy-MM-dd HH:mm:ss");
                //组合成Sql执行语句实参并存储至过程                 
                String ExecuteSQL = "exec PMS_Rts.dbo.Proc_HSPR_ChargeAmontStatic_Static @SearchUserCode='" + EscapeSql(Bp.LoginUserCode.ToString()) + "',@ChargeMode='" + EscapeSql(dRow["ChargeMode"].ToString()) + "',@StartDate='" + EscapeSql(StartDate) + "',@EndDate='" + EndDate + "',@CommIDs='" + EscapeSql(dRow["CommIDs"].ToString()) + "',@FlagKeyAll='" + EscapeSql(dRow["FlagKeyAll"].ToString()) + "'";
                ParaDyn = new DynamicParameters();
                ParaDyn.Add("@UserCode", Bp.LoginUserCode);
                ParaDyn.Add("@ReportName", ReportName);
                ParaDyn.Add("@ExecuteSQL", ExecuteSQL);
                // StartTask returns "true" as soon as this call completes, not when the statistics
                // finish, so completion is observed through TakeProgress.
                DbConn.Execute("Proc_Job_Begin", ParaDyn, null, 120, CommandType.StoredProcedure);
            }            
        }


        /// <summary>
        /// 生成执行任务的语句
        /// </summary>
        /// <param name="Data"></param>
        private string ExecuteStatStr(DataTable Data)
        {
            // Builds only the text of a Proc_Job_Begin call for the arrears recovery report, using
            // FeesCutDate, FeesStartDate, FeesEndDate, CommIDs and CostIDs from the row. Nothing
            // is executed.
            string Sql = "";
            DataRow dRow = Data.Rows[0];//实参数
            using (IDbConnection DbConn = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                DynamicParameters ParaDyn = new DynamicParameters();
                //组合成Sql执行语句实参并存储至过程
                String ExecuteSQL = "exec PMS_Rts.dbo.Proc_StatisReport_ArrearageAgeReport  @LoginUserCode='" + EscapeSql(Bp.LoginUserCode.ToString()) + "',@FeesCutDate='" + EscapeSql(dRow["FeesCutDate"].ToString()) + "',@FeesStartDate='" + EscapeSql(dRow["FeesStartDate"].ToString()) + "',@FeesEndDate='" + EscapeSql(dRow["FeesEndDate"].ToString()) + "',@CommIDs='" + EscapeSql(dRow["CommIDs"].ToString()) + "',@CostIDs='" + EscapeSql(dRow["CostIDs"].ToString()) + "'";
                //JOB2.0中单引号不能很好的生成,故将单引号用*9*代替,在过程中再转换回
                ExecuteSQL = ExecuteSQL.Replace("'", "*9*");
                // The inner quotes have already become *9*, so the inner statement can be embedded
                // in the quoted @ExecuteSQL literal as it is.
                Sql = " exec Proc_Job_Begin @UserCode='" + Bp.LoginUserCode + "',@ReportName='往年欠费回收率统计按账龄',@ExecuteSQL='" + ExecuteSQL + "' ";
            }
            return Sql;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Null becomes an empty string. Otherwise each ' becomes '', so a'b gives a''b.
            return value == null ? string.Empty : value.Replace("'", "''");
        }

    }
}
