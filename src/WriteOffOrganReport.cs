/*
 * Runs a write-off statistics report as a background job for the current user. Operate dispatches
 * on OpType. LoadData pages the user's rows from Tb_StatisReport_WriteOff. StartTask creates or
 * resets the user's Tb_Task progress row, then ExecuteStat submits the statistics call through
 * Proc_Job_Begin. TakeProgress returns that task row and calls Proc_Job_End once Curr reaches 100.
 * The task row is found by user code plus the fixed task name, so StartTask must run before
 * polling with TakeProgress returns anything.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.Model;
using DBUtility;
using Dapper;
using DapperExtensions;
using DBComTables;
using DBComTables.BillTables;
using BusinessRule;
using ELBELIA.DBUtility;
using DBComTables.ChargeSet;
using DBComTables.Charges;
using BusinessRule.Interface;
using BusinessRule.Implement;
using BusinessRule.Base;
using ELBELIA.Model.Task;

namespace Libraries
{
    public class WriteOffOrganReport : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string Result = "";
            EasyUiTree easyUiTree = new EasyUiTree();
            DataSet dataSet = new DataSet();
            // Data.Rows[0] is read before the switch, so an empty Data table throws even for an
            // unknown OpType; an unknown OpType with rows returns "".
            DataRow dr = Data.Rows[0];
            StringBuilder strAppend = new StringBuilder();
            switch (OpType)
            {
                case "LoadData":
                    Result = LoadData(Data);
                    break;
                case "StartTask":  //开始查询按钮
                    Result = StartTask(Data);
                    break;
                case "TakeProgress": //报表进度判断
                    Result = TakeProgress(Data);
                    break;
                default:
                    break;
            }
            return Result;
        }

        private string LoadData(DataTable Data)
        {
            int Page_Count, Records;
            DataRow dr = Data.Rows[0];

            // Single quotes are doubled so the user code stays inside the SQL string literal, and
            // the filter limits the grid to the caller's own report rows.
            string SQLEx = " and UserCode = '" + Bp.LoginUserCode.Replace("'", "''") + "'";

            Bp.LoginExcelSQL = SQLEx;

            // The page number and page size come from the request row's page and rows columns;
            // rows are ordered by CommID, then IID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out Page_Count, out Records, SQLEx, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), " CommID,IID ", 0, "Tb_StatisReport_WriteOff", "KeyIID");

            string Result = JSONHelper.ToEasyUiGrid(ds);
            return Result;
        }

        private string TakeProgress(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // This object only supplies the user code and task name for the lookup below; it is
            // not written to the database here.
            var tbTask = new Tb_Task();
            tbTask.Id = Guid.NewGuid().ToString();
            tbTask.UserCode = Bp.LoginUserCode.ToString();
            tbTask.StartDate = DateTime.Now;
            tbTask.TaskName = "冲销报表";
            DataTable dtData = new DbHelperSQLP(Bp.LoginSQLRpConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + tbTask.UserCode.ToString().Replace("'", "''") + "' AND TaskName='" + tbTask.TaskName.ToString().Replace("'", "''") + "'").Tables[0];

            //当Curr为100%的时候结束作业
            if (dtData.Rows.Count > 0)
            {
                // StartTask sets Amount to 100, so Curr equal to 100 marks a finished report.
                if (AppGlobal.StrToInt(dtData.Rows[0]["Curr"].ToString()) == 100)
                {
                    using (IDbConnection connection = new SqlConnection(Bp.LoginSQLRpConnStr))
                    {
                        // For user code U01, the job name is "U01_冲销报表".
                        string jobName = Bp.LoginUserCode + "_" + "冲销报表";
                        var paramet = new DynamicParameters();
                        paramet.Add("@UserCode", Bp.LoginUserCode);
                        paramet.Add("@JobName", jobName);
                        // Timeout is 120 seconds. This runs on every poll that sees Curr at 100,
                        // so Proc_Job_End can be called more than once for the same job.
                        connection.Execute("Proc_Job_End", paramet, null, 120, CommandType.StoredProcedure);
                    }
                }
            }

            // Returns an empty JSON result when no task row exists yet for this user.
            return JSONHelper.FromDataTable(dtData);
        }

        private string StartTask(DataTable Data)
        {
            BasePage page = new BasePage();

            DataRow dr = Data.Rows[0];
            var tbTask = new Tb_Task();
            tbTask.Id = Guid.NewGuid().ToString();
            tbTask.UserCode = page.LoginUserCode.ToString();
            tbTask.StartDate = DateTime.Now;
            tbTask.TaskName = "冲销报表";
            tbTask.MessageInfo = "初始化报表";
            tbTask.SqlEx = "";
            tbTask.Amount = 100;
            tbTask.Curr = 0;
            var connection = new System.Data.SqlClient.SqlConnection(page.LoginSQLRpConnStr);
            string ResultP = "true";
            DataTable dtData = new DbHelperSQLP(page.LoginSQLRpConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + tbTask.UserCode.ToString().Replace("'", "''") + "' AND TaskName='" + tbTask.TaskName.ToString().Replace("'", "''") + "'").Tables[0];
            // The first run inserts a fresh task row; later runs reuse the existing row and reset
            // Curr, IsComplete and MessageInfo, so progress restarts from 0.
            if (!(dtData.Rows.Count > 0))
            {
                connection.Insert(tbTask);
                ResultP = "true";
            }
            else
            {
                string sql = @"SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                // The row is reloaded by its Id, taken from the first matching row, so Dapper's
                // Update can write back the whole entity.
                Tb_Task tbTask2 = connection.Query<Tb_Task>(sql, new { Id = dtData.Rows[0]["Id"].ToString() }).SingleOrDefault();
                tbTask2.Curr = 0;
                tbTask2.IsComplete = 0;
                tbTask2.MessageInfo = "初始化报表";
                connection.Update(tbTask2);
            }
            // The statistics job is queued only after the task row is reset, so the job starts
            // from Curr 0.
            ExecuteStat(Data);
            return ResultP;
        }

        private static string QuoteIdList(string ids)
        {
            // Blank entries are dropped, and input that is empty or holds only commas yields "".
            return string.Join(",", ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(id => "'" + id.Trim().Replace("'", "''") + "'"));
        }

        private void ExecuteStat(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // All filters are read as raw strings; StartDate and EndDate are passed on unparsed.
            string CommIDs = dr["CommIDs"].ToString();
            string UserCode = Bp.LoginUserCode;
            string CorpCostIDs = dr["CorpCostIDs"].ToString();
            string StartDate = dr["StartDate"].ToString();
            string EndDate = dr["EndDate"].ToString();

            using (IDbConnection HISconnection = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                var paramet = new DynamicParameters();

                #region  更新费用类别

                // Cost ids are mapped to company cost ids only when hCommID is filled and
                // CorpCostIDs holds ids; otherwise CorpCostIDs goes to the job as the caller sent it.
                if (dr["hCommID"].ToString() != "" && QuoteIdList(CorpCostIDs) != "")
                {
                    #region  获取HIS费用类别

                    TbHSPRCostItem objF = new TbHSPRCostItem();
                    // QuoteIdList turns "3, 5,,7" into '3','5','7'; this block is only reached
                    // when CorpCostIDs holds ids, so the in() clause is never empty.
                    objF.SQLEx = " and CostID in(" + QuoteIdList(CorpCostIDs) + ") ";
                    // The cost-item lookup uses the ContionString_Burst_Charge_Read connection
                    // string, not the report connection string.
                    DataTable dtF = new TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref objF);
                    if (dtF.Rows.Count > 0)
                    {
                        string CorpCostIDsNew = ""; //保存公司费用类别串
                        foreach (DataRow drF in dtF.Rows)
                        {
                            CorpCostIDsNew += drF["CorpCostID"].ToString() + ",";
                        }

                        // Removes the trailing comma: matched CorpCostIDs 11 and 12 build "11,12,"
                        // and become "11,12". If no rows match, CorpCostIDs keeps the caller's
                        // value.
                        CorpCostIDsNew = CorpCostIDsNew.Substring(0, CorpCostIDsNew.Length - 1);
                        CorpCostIDs = CorpCostIDsNew;
                    }

                    #endregion
                }

                #endregion

            }

            using (IDbConnection connection = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                var paramet = new DynamicParameters();
                // The statement is built as text and handed to Proc_Job_Begin rather than run
                // here. With CommIDs "1,2", it contains @CommIDs='1,2'.
                string Execsql = "exec Proc_Statistics_WriteOff @CommIDs='" + CommIDs.Replace("'", "''") + "',@UserCode='" + UserCode.Replace("'", "''") + "',@CorpCostIDs='" + CorpCostIDs.Replace("'", "''") + "'" + ",@StartDate='" + StartDate.Replace("'", "''") + "',@EndDate='" + EndDate.Replace("'", "''") + "'";
                paramet = new DynamicParameters();
                paramet.Add("@UserCode", Bp.LoginUserCode);
                paramet.Add("@ReportName", "冲销报表");
                paramet.Add("@ExecuteSQL", Execsql);
                // Timeout is 120 seconds. This call only queues the job; completion is tracked
                // through the Tb_Task row that TakeProgress reads.
                connection.Execute("Proc_Job_Begin", paramet, null, 120, CommandType.StoredProcedure);
            }
        }
    }
}
