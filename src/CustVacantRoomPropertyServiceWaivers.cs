/*
 * Runs three report flows (a detail report, a summary and a head-office summary), each driven
 * through Operate by an operation name and each split into three actions: start a background job,
 * poll it, and page its results. Starting finds or creates the caller's Tb_Task row (keyed by
 * UserCode and TaskName) and resets its progress. It then builds the text of an exec call against
 * the server named by PubConstant.GetDbServerName("Rts") and hands that text to Proc_Job_Begin
 * instead of running it. Polling returns that same Tb_Task row and calls Proc_Job_End once Curr
 * reads 100. Loading pages a per-user filter view. The intended order is StartTask, then
 * TakeProgress until done, then LoadData, each with its matching Sum or CorpSum variant.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;  			//引用该命名空间才可以使用DateTable
using System.Data.SqlClient; 	//引用该命名空间才可以使用SqlConnection
using BusinessRule;
using DBComTables;
using DBComTables.BaseData;
using DBComTables.Charges;
using ELBELIA.Model;
using ELBELIA.Model.Task;
using DBComTables.RepayList;
using DBComTables.CustFile;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using ELBELIA.DBUtility;
using DapperExtensions;
using System.Web.UI.WebControls;
using System.Web.UI;
using Dapper;
using ELBELIA.Model.Rapair.ModelEx;
using DBComTables.SubjectBank;
using DBComTables.SubjectBank.Exts;
using System.Web;
namespace Libraries
{
    public class CustVacantRoomPropertyServiceWaivers:PubInfo
    {
       /// <summary>
       /// Operate returns whatever string the chosen method produces; an OpType outside the nine
       /// listed cases falls through and returns an empty string.
       /// </summary>
       public override string Operate(string OpType, DataTable Data)
        {
            string strReturn = "";
            EasyUiTree eui = new EasyUiTree();
            DataSet ds = new DataSet();
            // Data must hold at least one row, because Rows[0] is read here before dispatch, even
            // for OpType values that match no case.
            DataRow dr = Data.Rows[0];
            StringBuilder s = new StringBuilder();
            switch (OpType)
            {
                case "LoadData":
                    strReturn = LoadData(Data);
                    break;
                case "StartTask":
                    strReturn = StartTask(Data);
                    break;
                case "TakeProgress":
                    strReturn = TakeProgress(Data);
                    break;
                case "LoadDataSum":
                    strReturn = LoadDataSum(Data);
                    break;
                case "StartTaskSum":
                    strReturn = StartTaskSum(Data);
                    break;
                case "TakeProgressSum":
                    strReturn = TakeProgressSum(Data);
                    break;
                case "LoadDataCorpSum":
                    strReturn = LoadDataCorpSum(Data);
                    break;
                case "StartTaskCorpSum":
                    strReturn = StartTaskCorpSum(Data);
                    break;
                case "TakeProgressCorpSum":
                    strReturn = TakeProgressCorpSum(Data);
                    break;
            }
            return strReturn;
        }

       /// <summary>
       /// Doubles every single quote so the value can sit inside a quoted SQL literal, and turns
       /// null into an empty string; for example O'Neil becomes O''Neil.
       /// </summary>
       private static string SqlSafe(string value)
       {
           return value == null ? "" : value.Replace("'", "''");
       }

       /// <summary>
       /// Turns a comma list into quoted, trimmed items for an IN clause: " 3, 5" becomes '3','5'.
       /// Null or an empty string still yields one item, the empty literal ''.
       /// </summary>
       private static string SqlInList(string value)
       {
           return string.Join(",", (value ?? "").Split(',').Select(v => "'" + SqlSafe(v.Trim()) + "'"));
       }

       #region 查询分页
       /// <summary>
       /// Pages the detail view for the logged-in user. The page number and page size come from the
       /// request row's "page" and "rows" columns, and rows are ordered by SortID.
       /// </summary>
       private string LoadData(DataTable Data)
       {
           string strWhere = "";
           int TotalRecord, TotalPage;
           DataRow dr = Data.Rows[0];
           // StatType=1 selects the rows written by the detail procedure, which ExecuteStat calls
           // with @StatType=1.
           strWhere = " and StatType=1 AND UserCode='" + Bp.LoginUserCode.ToString() + "'";
           // The community filter is added only when LoginCommID converts to a non-zero number;
           // otherwise rows from every community for this user are returned.
           if (AppGlobal.StrToInt(Bp.LoginCommID) != 0)
           {
               strWhere = strWhere + " and CommID  = '" + Bp.LoginCommID + "' ";
           }
           // The finished where-clause is kept in LoginExcelSQL. LoadDataCorpSum does the same,
           // but LoadDataSum does not.
           Bp.LoginExcelSQL = strWhere;
           DataSet dsList = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out  TotalRecord, out  TotalPage, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "SortID", 0, "View_StatisReport_CustVacantRoomPropertyServiceWaiversDetails_Filter", "Id");
           return JSONHelper.ToEasyUiGrid(dsList);
       }
       private string LoadDataSum(DataTable Data)
       {
           string strWhere = "";
           int TotalRecord, TotalPage;
           DataRow dr = Data.Rows[0];
           // No StatType filter is applied here, although ExecuteStatSum runs its procedure with
           // @StatType=2.
           strWhere = " AND UserCode='" + Bp.LoginUserCode.ToString() + "'";
           if (AppGlobal.StrToInt(Bp.LoginCommID) != 0)
           {
               strWhere = strWhere + " and CommID  = '" + Bp.LoginCommID + "' ";
           }
           DataSet dsList = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out  TotalRecord, out  TotalPage, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "SortID", 0, "view_StatisReport_CustVacantRoomPropertyServiceWaiversSum_Filter", "Id");
           return JSONHelper.ToEasyUiGrid(dsList);
       }
       private string LoadDataCorpSum(DataTable Data)
       {
           string strWhere = "";
           int TotalRecord, TotalPage;
           DataRow dr = Data.Rows[0];
           strWhere = " AND UserCode='" + Bp.LoginUserCode.ToString() + "'";
           // ViewType comes from the request row, with quotes doubled by SqlSafe, and narrows the
           // head-office summary view.
           strWhere = strWhere + " and ViewType = '" + SqlSafe(dr["ViewType"].ToString()) + "' ";
           if (AppGlobal.StrToInt(Bp.LoginCommID) != 0)
           {
               strWhere = strWhere + " and CommID  = '" + Bp.LoginCommID + "' ";
           }
           Bp.LoginExcelSQL = strWhere;
           DataSet dsList = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out  TotalRecord, out  TotalPage, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "SortID", 0, "view_StatisReport_CustVacantRoomPropertyServiceWaiversCorpSum_Filter", "Id");
           return JSONHelper.ToEasyUiGrid(dsList);
       }

       #endregion

       #region 查询进度

       /// <summary>
       /// Progress poll for the detail report. It reads the Tb_Task row that StartTask created or
       /// reset and returns it as JSON whether or not the job has finished.
       /// </summary>
       public string TakeProgress(DataTable Data)
       {
           DataRow dr = Data.Rows[0];
           Tb_Task Model = new Tb_Task();
           Model.Id = Guid.NewGuid().ToString();
           Model.UserCode = Bp.LoginUserCode.ToString();
           Model.StartDate = DateTime.Now;
           Model.TaskName = "业主空置房物业服务费减收明细表";
           // The detail flow's StartDate has the form year-month, so the job name here becomes
           // that text followed by 年 and the task name.
           string StartDate = dr["StartDate"].ToString() + "年";
           // Of the Model fields set above, only UserCode and TaskName feed this lookup. They are
           // the same pair StartTask uses, so the two methods meet on one row.
           DataTable dtTask = new ELBELIA.DBUtility.DbHelperSQLP(Bp.LoginSQLRpConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + Model.UserCode.ToString() + "' AND TaskName='" + Model.TaskName.ToString() + "'").Tables[0];
           // When the user has never started this report, the result is an empty table and no
           // job-end call is made.
           if (dtTask.Rows.Count > 0)
           {
               // Only the first matching row is checked. Curr must be exactly 100, and any value
               // that AppGlobal.StrToInt maps to something else skips the job-end call.
               if (AppGlobal.StrToInt(dtTask.Rows[0]["Curr"].ToString()) == 100)
               {
                   using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
                   {
                       // This job name is passed to Proc_Job_End. Each poll that sees Curr at 100
                       // repeats the call.
                       string TaskName = StartDate + "业主空置房物业服务费减收明细表";
                       //插入执行任务日志表
                       DynamicParameters paramInsert = new DynamicParameters();
                       paramInsert.Add("@UserCode", Bp.LoginUserCode);
                       paramInsert.Add("@JobName", TaskName);
                       conn.Execute("Proc_Job_End", paramInsert, null, 120, commandType: CommandType.StoredProcedure);
                   }
               }

           }
           // The whole task table, including Curr and MessageInfo, goes back to the caller as
           // JSON.
           return JSONHelper.FromDataTable(dtTask);//返回任务进度情况 
       }
       /// <summary>
       /// Summary-flow poll, following the same steps as TakeProgress with the summary task name.
       /// </summary>
       public string TakeProgressSum(DataTable Data)
       {
           DataRow dr = Data.Rows[0];
           Tb_Task Model = new Tb_Task();
           Model.Id = Guid.NewGuid().ToString();
           Model.UserCode = Bp.LoginUserCode.ToString();
           Model.StartDate = DateTime.Now;
           Model.TaskName = "业主空置房物业服务费减收汇总表";
           // Unlike the detail flow, no 年 is appended: the summary's StartDate is a bare year, and
           // it is joined straight onto the task name for the job name.
           string StartDate = dr["StartDate"].ToString() ;
           DataTable dtTask = new ELBELIA.DBUtility.DbHelperSQLP(Bp.LoginSQLRpConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + Model.UserCode.ToString() + "' AND TaskName='" + Model.TaskName.ToString() + "'").Tables[0];
           if (dtTask.Rows.Count > 0)
           {
               if (AppGlobal.StrToInt(dtTask.Rows[0]["Curr"].ToString()) == 100)
               {
                   using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
                   {
                       string TaskName = StartDate + "业主空置房物业服务费减收汇总表";
                       //插入执行任务日志表
                       DynamicParameters paramInsert = new DynamicParameters();
                       paramInsert.Add("@UserCode", Bp.LoginUserCode);
                       paramInsert.Add("@JobName", TaskName);
                       conn.Execute("Proc_Job_End", paramInsert, null, 120, commandType: CommandType.StoredProcedure);
                   }
               }
           }
           return JSONHelper.FromDataTable(dtTask);//返回任务进度情况 
       }
       /// <summary>
       /// Head-office poll, following the same steps as TakeProgress with the head-office task
       /// name.
       /// </summary>
       public string TakeProgressCorpSum(DataTable Data)
       {
           DataRow dr = Data.Rows[0];
           Tb_Task Model = new Tb_Task();
           Model.Id = Guid.NewGuid().ToString();
           Model.UserCode = Bp.LoginUserCode.ToString();
           Model.StartDate = DateTime.Now;
           Model.TaskName = "总公司业主空置房物业服务费减收汇总表";
           // The raw StartDate is used unchanged as the job-name prefix, matching the @StaticDate
           // value that ExecuteStatCorpSum sends.
           string StartDate = dr["StartDate"].ToString();
           DataTable dtTask = new ELBELIA.DBUtility.DbHelperSQLP(Bp.LoginSQLRpConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + Model.UserCode.ToString() + "' AND TaskName='" + Model.TaskName.ToString() + "'").Tables[0];
           if (dtTask.Rows.Count > 0)
           {
               if (AppGlobal.StrToInt(dtTask.Rows[0]["Curr"].ToString()) == 100)
               {
                   using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
                   {
                       // The job name used here carries the same 总公司 prefix that appears in
                       // TaskName.
                       string TaskName = StartDate + "总公司业主空置房物业服务费减收汇总表";
                       //插入执行任务日志表
                       DynamicParameters paramInsert = new DynamicParameters();
                       paramInsert.Add("@UserCode", Bp.LoginUserCode);
                       paramInsert.Add("@JobName", TaskName);
                       conn.Execute("Proc_Job_End", paramInsert, null, 120, commandType: CommandType.StoredProcedure);
                   }
               }
           }
           return JSONHelper.FromDataTable(dtTask);//返回任务进度情况 
       }
       #endregion

       #region 查询
       /// <summary>
       /// Starts the detail report. It creates or resets the caller's Tb_Task row, queues the job
       /// through ExecuteStat, and returns "true" if no exception is thrown.
       /// </summary>
       public string StartTask(DataTable Data)
       {
           // The user code and the connection string are read from a new BasePage here, while the
           // Execute and TakeProgress methods read them from Bp.
           BasePage BasePage = new BasePage();
           DataRow dr = Data.Rows[0];
           string reVal = "";
           Tb_Task Model = new Tb_Task();
           Model.Id = Guid.NewGuid().ToString();
           Model.UserCode = BasePage.LoginUserCode.ToString();
           Model.StartDate = DateTime.Now;
           Model.TaskName = "业主空置房物业服务费减收明细表";
           Model.MessageInfo = "初始化报表";
           Model.SqlEx = "";
           // A new task starts with Amount 100 and Curr 0. TakeProgress treats Curr equal to 100
           // as finished.
           Model.Amount = 100;
           Model.Curr = 0;
           IDbConnection conn = new SqlConnection(BasePage.LoginSQLRpConnStr);
           reVal = "true";
           DataTable dtTask = new ELBELIA.DBUtility.DbHelperSQLP(BasePage.LoginSQLRpConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + Model.UserCode.ToString() + "' AND TaskName='" + Model.TaskName.ToString() + "'").Tables[0];
           // The Insert path runs only when no row exists for this user and task name, so each
           // user has one reusable task row per report.
           if (dtTask.Rows.Count == 0)//如果表里面不存在
           {
               conn.Insert(Model);  //插入任务表
               reVal = "true";
           }
           else
           {
               string sql = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
               // The row is reloaded by its Id. If it has been deleted since the lookup above,
               // SingleOrDefault returns null and the next line throws.
               Tb_Task TaskModel = conn.Query<Tb_Task>(sql, new { Id = dtTask.Rows[0]["Id"].ToString() }).SingleOrDefault();
               // Curr is reset before the job is queued, so a poll does not see the previous run's
               // 100 and end the new job early.
               TaskModel.Curr = 0;
               TaskModel.IsComplete = 0;
               TaskModel.MessageInfo = "初始化报表";
               conn.Update(TaskModel);
           }
           // ExecuteStat runs after the task row is ready and only queues the work; the report may
           // still be running when this method returns.
           ExecuteStat(Data);
           return reVal;
       }
       /// <summary>
       /// Starts the summary report, following the same steps as StartTask with the summary task
       /// name, and queues the job through ExecuteStatSum.
       /// </summary>
       public string StartTaskSum(DataTable Data)
       {
           BasePage BasePage = new BasePage();
           DataRow dr = Data.Rows[0];
           string reVal = "";
           Tb_Task Model = new Tb_Task();
           Model.Id = Guid.NewGuid().ToString();
           Model.UserCode = BasePage.LoginUserCode.ToString();
           Model.StartDate = DateTime.Now;
           Model.TaskName = "业主空置房物业服务费减收汇总表";
           Model.MessageInfo = "初始化报表";
           Model.SqlEx = "";
           Model.Amount = 100;
           Model.Curr = 0;
           IDbConnection conn = new SqlConnection(BasePage.LoginSQLRpConnStr);
           reVal = "true";
           DataTable dtTask = new ELBELIA.DBUtility.DbHelperSQLP(BasePage.LoginSQLRpConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + Model.UserCode.ToString() + "' AND TaskName='" + Model.TaskName.ToString() + "'").Tables[0];
           if (dtTask.Rows.Count == 0)//如果表里面不存在
           {
               conn.Insert(Model);  //插入任务表
               reVal = "true";
           }
           else
           {
               string sql = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
               Tb_Task TaskModel = conn.Query<Tb_Task>(sql, new { Id = dtTask.Rows[0]["Id"].ToString() }).SingleOrDefault();
               TaskModel.Curr = 0;
               TaskModel.IsComplete = 0;
               TaskModel.MessageInfo = "初始化报表";
               conn.Update(TaskModel);
           }
           ExecuteStatSum(Data);
           return reVal;
       }
       /// <summary>
       /// Starts the head-office report, following the same steps as StartTask with the head-office
       /// task name, and queues the job through ExecuteStatCorpSum.
       /// </summary>
       public string StartTaskCorpSum(DataTable Data)
       {
           BasePage BasePage = new BasePage();
           DataRow dr = Data.Rows[0];
           string reVal = "";
           Tb_Task Model = new Tb_Task();
           Model.Id = Guid.NewGuid().ToString();
           Model.UserCode = BasePage.LoginUserCode.ToString();
           Model.StartDate = DateTime.Now;
           Model.TaskName = "总公司业主空置房物业服务费减收汇总表";
           Model.MessageInfo = "初始化报表";
           Model.SqlEx = "";
           Model.Amount = 100;
           Model.Curr = 0;
           IDbConnection conn = new SqlConnection(BasePage.LoginSQLRpConnStr);
           reVal = "true";
           DataTable dtTask = new ELBELIA.DBUtility.DbHelperSQLP(BasePage.LoginSQLRpConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + Model.UserCode.ToString() + "' AND TaskName='" + Model.TaskName.ToString() + "'").Tables[0];
           if (dtTask.Rows.Count == 0)//如果表里面不存在
           {
               conn.Insert(Model);  //插入任务表
               reVal = "true";
           }
           else
           {
               string sql = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
               Tb_Task TaskModel = conn.Query<Tb_Task>(sql, new { Id = dtTask.Rows[0]["Id"].ToString() }).SingleOrDefault();
               TaskModel.Curr = 0;
               TaskModel.IsComplete = 0;
               TaskModel.MessageInfo = "初始化报表";
               conn.Update(TaskModel);
           }
           ExecuteStatCorpSum(Data);
           return reVal;
       }

       /// <summary>
       /// Builds the detail procedure call from the request row and registers it with
       /// Proc_Job_Begin. The procedure itself is not run here.
       /// </summary>
       public  void ExecuteStat(DataTable Data)
       {
           DataRow dr = Data.Rows[0];
           string FeesDueStartDate = "";
           string FeesDueEndDate = "";
           string StartYear = "";
           string StartMonth = "";
           // When StartDate is empty, the year, month and both fee-due bounds stay empty strings
           // and are sent to the procedure as ''.
           if (!string.IsNullOrEmpty(dr["StartDate"].ToString()))
           {
               // StartDate must have at least two dash-separated parts, year then month; a value
               // without a dash makes SDate[1] throw.
               string[] SDate = dr["StartDate"].ToString().Split('-');
               StartYear = SDate[0];
               StartMonth = SDate[1];
               FeesDueStartDate = AppGlobal.CheckDateTime(SDate[0], SDate[1], "01", "00", "00", "00").ToString();
               // The end bound always asks CheckDateTime for day 31 at 23:59:59, whatever the
               // month's length, and the start bound asks for day 01 at 00:00:00.
               FeesDueEndDate = AppGlobal.CheckDateTime(SDate[0], SDate[1], "31", "23", "59", "59").ToString();
           }
           string CostID = dr["CostID"].ToString();
           using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
           {
               // When hCommID is set, the requested CostIDs are swapped for their CorpCostID
               // values before the procedure call is built.
               if (dr["hCommID"].ToString() != "")
               {
                   TbHSPRCostItem SearchModel1 = new TbHSPRCostItem();
                   // The cost list is quoted item by item, so an input of 11,12 becomes CostID
                   // in('11','12').
                   SearchModel1.SQLEx = " and CostID in(" + SqlInList(CostID) + ") ";
                   DataTable dtSource = new TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref SearchModel1);
                   if (dtSource.Rows.Count > 0)
                   {
                       string CorpIDS = "";
                       // One CorpCostID is collected per returned row, each followed by a comma.
                       // For example, rows holding 7 and 9 give "7,9," before the trim below.
                       foreach (DataRow dr1 in dtSource.Rows)
                       {
                           CorpIDS = CorpIDS + dr1["CorpCostID"].ToString() + ",";
                       }
                       // Removing the last character drops the trailing comma. This is reached
                       // only when the filter returned at least one row, so the string is never
                       // empty here.
                       CorpIDS = CorpIDS.Substring(0, CorpIDS.Length - 1);
                       CostID = CorpIDS;
                   }
               }
               // The procedure is addressed by the server name that PubConstant returns for "Rts"
               // followed by .dbo.
               string ServerName = PubConstant.GetDbServerName("Rts");
               // Request values are joined into quoted literals after SqlSafe doubles their
               // quotes. @StatType=1 matches the filter in LoadData.
               string sql = "exec " + ServerName + ".dbo.Proc_StatisReport_CustVacantRoomPropertyServiceWaiversDetails @UserCode='" + Bp.LoginUserCode + "',@StatType=1,@FeesDueStartDate='" + FeesDueStartDate + "',@FeesDueEndDate='" + FeesDueEndDate + "',@CommID='" + SqlSafe(dr["CommIDs"].ToString()) + "',@CostID='" + SqlSafe(CostID) + "',@StartYear='" + SqlSafe(StartYear) + "',@StartMonth='" + SqlSafe(StartMonth) + "'";
               var paramCheck = new DynamicParameters();
               paramCheck.Add("@UserCode", Bp.LoginUserCode);
               // ReportName uses the same literal as the detail TaskName in StartTask and
               // TakeProgress.
               paramCheck.Add("@ReportName", "业主空置房物业服务费减收明细表");
               paramCheck.Add("@ExecuteSQL", sql);
               // The built exec text travels as the @ExecuteSQL parameter, with a 120-second
               // command timeout on this call.
               var resultCheckAct = conn.Execute("Proc_Job_Begin", paramCheck, null, 120, commandType: CommandType.StoredProcedure);
           }
       }

       public  void ExecuteStatSum(DataTable Data)
       {
           DataRow dr = Data.Rows[0];
           string FeesDueStartDate = "";
           string FeesDueEndDate = "";
           string StartYear = "";
           string StartMonth = "";
           if (!string.IsNullOrEmpty(dr["StartDate"].ToString()))
           {
               // Here StartDate is treated as a bare year; no split is made, so a year-month value
               // would be passed into CheckDateTime as the year.
               string SDate = dr["StartDate"].ToString();
               StartYear = SDate;
               StartMonth = "1";
               // The range runs from January 1 at 00:00:00 to December 31 at 23:59:59 of that
               // year, and StartMonth is fixed at "1".
               FeesDueStartDate = AppGlobal.CheckDateTime(StartYear, "01", "01", "00", "00", "00").ToString();
               FeesDueEndDate = AppGlobal.CheckDateTime(StartYear, "12", "31", "23", "59", "59").ToString();
           }
           string CostID = dr["CostID"].ToString();
           using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
           {
               if (dr["hCommID"].ToString() != "")
               {
                   TbHSPRCostItem SearchModel1 = new TbHSPRCostItem();
                   SearchModel1.SQLEx = " and CostID in(" + SqlInList(CostID) + ") ";
                   DataTable dtSource = new TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref SearchModel1);
                   if (dtSource.Rows.Count > 0)
                   {
                       string CorpIDS = "";
                       foreach (DataRow dr1 in dtSource.Rows)
                       {
                           CorpIDS = CorpIDS + dr1["CorpCostID"].ToString() + ",";
                       }
                       CorpIDS = CorpIDS.Substring(0, CorpIDS.Length - 1);
                       CostID = CorpIDS;
                   }
               }
               var paramCheck = new DynamicParameters();
               string ServerName = PubConstant.GetDbServerName("Rts");
               // Same exec layout as the detail call except for the procedure name and
               // @StatType=2.
               string sql = "exec " + ServerName + ".dbo.Proc_StatisReport_CustVacantRoomPropertyServiceWaiversSum @UserCode='" + Bp.LoginUserCode + "',@StatType=2,@FeesDueStartDate='" + FeesDueStartDate + "',@FeesDueEndDate='" + FeesDueEndDate + "',@CommID='" + SqlSafe(dr["CommIDs"].ToString()) + "',@CostID='" + SqlSafe(CostID) + "',@StartYear='" + SqlSafe(StartYear) + "',@StartMonth='" + SqlSafe(StartMonth) + "'";
               paramCheck.Add("@UserCode", Bp.LoginUserCode);
               paramCheck.Add("@ReportName", "业主空置房物业服务费减收汇总表");
               paramCheck.Add("@ExecuteSQL", sql);
               var resultCheckAct = conn.Execute("Proc_Job_Begin", paramCheck, null, 120, commandType: CommandType.StoredProcedure);
           }
       }
       /// <summary>
       /// Head-office variant. It does no date parsing and sends the raw StartDate together with
       /// BuildType and SelResult from the request row.
       /// </summary>
       public  void ExecuteStatCorpSum(DataTable Data)
       {
           DataRow dr = Data.Rows[0];
           // CostID goes through the same CorpCostID substitution as in ExecuteStat when hCommID
           // is non-empty.
           string CostID = dr["CostID"].ToString();
           using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
           {
               if (dr["hCommID"].ToString() != "")
               {
                   TbHSPRCostItem SearchModel1 = new TbHSPRCostItem();
                   SearchModel1.SQLEx = " and CostID in(" + SqlInList(CostID) + ") ";
                   DataTable dtSource = new TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref SearchModel1);
                   if (dtSource.Rows.Count > 0)
                   {
                       string CorpIDS = "";
                       foreach (DataRow dr1 in dtSource.Rows)
                       {
                           CorpIDS = CorpIDS + dr1["CorpCostID"].ToString() + ",";
                       }
                       CorpIDS = CorpIDS.Substring(0, CorpIDS.Length - 1);
                       CostID = CorpIDS;
                   }
               }
               var paramCheck = new DynamicParameters();
               string ServerName = PubConstant.GetDbServerName("Rts");
               // This procedure takes @CommIDs and @StaticDate in place of the fee-due range, year
               // and month parameters that the other two calls use.
               string sql = "exec " + ServerName + ".dbo.Proc_StatisReport_CustVacantRoomPropertyServiceWaiversCorpSum @UserCode='" + Bp.LoginUserCode + "',@CommIDs='" + SqlSafe(dr["CommIDs"].ToString()) + "',@CostID='" + SqlSafe(CostID) + "',@StaticDate='" + SqlSafe(dr["StartDate"].ToString()) + "',@BuildType='" + SqlSafe(dr["BuildType"].ToString()) + "',@SelResult='" + SqlSafe(dr["SelResult"].ToString()) + "'";
               paramCheck = new DynamicParameters();
               paramCheck.Add("@UserCode", Bp.LoginUserCode);
               // ReportName matches the head-office TaskName used in StartTaskCorpSum and
               // TakeProgressCorpSum.
               paramCheck.Add("@ReportName", "总公司业主空置房物业服务费减收汇总表");
               paramCheck.Add("@ExecuteSQL", sql);
               var resultCheckAct = conn.Execute("Proc_Job_Begin", paramCheck, null, 120, commandType: CommandType.StoredProcedure);
           }
       }
       #endregion

    }

}
