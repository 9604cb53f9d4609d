/*
 * Produces the room-level receivables aging report. Operate picks an action by OpType. StartTask
 * saves the request's fields as line-up parameters and inserts or resets the caller's Tb_Task row,
 * storing in its SqlEx a Proc_Job_Begin statement built by ExecuteStatStr. TakeProgress reads that
 * task row back and calls Proc_Job_End once Curr reaches 100. LoadData pages the rows in
 * Tb_StatisReport_FeesDueAgingForRoomStatic_New, and LoadLineUpParameter returns the saved
 * parameters so the page can refill its form.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using ELBELIA.Model.Task;
using System.Data.SqlClient;
using ELBELIA.DBUtility;
using DapperExtensions;
using Dapper;
using DBComTables.Charges;
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// 应收账款账龄分析(按房间统计)
    /// </summary>
    public class FeesDueAgingForRoomStatic : PubInfo
    {

        /// <summary>
        /// Returns the chosen action's JSON, or an empty string for an unknown OpType. Data.Rows[0]
        /// is read before the switch, so an empty table throws for every OpType.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {

            string returnStr = "";
            EasyUiTree eTree = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();
            switch (OpType)
            {
                case "LoadData":
                    returnStr = LoadData(Data);
                    break;
                case "StartTask":
                    returnStr = StartTask(Data);
                    break;
                case "TakeProgress":
                    returnStr = TakeProgress(Data);
                    break;
                case "LoadLineUpParameter":
                    returnStr = LoadLineUpParameter(Data);
                    break;
                default: break;
            }
            return returnStr;
        }

        /// <summary>
        /// 装载数据
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LoadData(DataTable Data)
        {

            int iCount;
            int TotalCount;

            DataRow dr = Data.Rows[0];


            // Rows are always limited to the logged-in user, which matches the @UserCode that
            // ExecuteStatStr passes to the statistics procedure.
            string strWhere = " AND UserCode='" + Bp.LoginUserCode.ToString() + "'  ";
            // For organ code "01", ViewType comes from the request with no organ filter. For other
            // organs, a user with a positive LoginCommID sees only ViewType 'Comm' rows. Otherwise
            // the requested ViewType is used and rows are limited to the user's OrganCode.
            if (Bp.LoginOrganCode != "01")
            {
                if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
                {
                    strWhere += " and ViewType = 'Comm'  ";
                }
                else
                {
                    strWhere += " and ViewType = '" + dr["ViewType"].ToString().Replace("'", "''") + "' and OrganCode='" + Bp.LoginOrganCode + "'  ";
                }

            }
            else
            {
                strWhere += " and ViewType = '" + dr["ViewType"].ToString().Replace("'", "''") + "'  ";
            }

            // Any non-zero LoginCommID, negative values included, also limits rows to that CommID.
            if (AppGlobal.StrToInt(Bp.LoginCommID) != 0)
            {
                strWhere += " and CommID  = '" + Bp.LoginCommID + "' ";
            }

            // SelStyle and SelAge are optional. An empty value adds no condition. Quotes are
            // doubled so the value stays inside its SQL literal.
            if (dr["SelStyle"].ToString() != "")
            {
                strWhere += " and [类型] = '" + dr["SelStyle"].ToString().Replace("'", "''") + "'  ";
            }
            if (dr["SelAge"].ToString() != "")
            {
                strWhere += " and [账龄] = '" + dr["SelAge"].ToString().Replace("'", "''") + "'  ";
            }
            // The filter is kept here before paging, so it covers the whole result rather than one
            // page.
            Bp.LoginExcelSQL = strWhere;
            // The page number and page size come from the request's page and rows fields, and
            // Convert.ToInt32 throws if either is not numeric. Rows are sorted by SortID and keyed
            // on IID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out iCount, out TotalCount, strWhere, System.Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "SortID ", 0, "Tb_StatisReport_FeesDueAgingForRoomStatic_New", "IID");
            string strJson = JSONHelper.ToEasyUiGrid(ds);

            return strJson;
        }


        /// <summary>
        /// 获取任务进度
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string TakeProgress(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // Only UserCode and TaskName of this object are used. They pick the one Tb_Task row
            // per user and report that StartTask maintains.
            Tb_Task task = new Tb_Task();
            task.Id = Guid.NewGuid().ToString();
            task.UserCode = Bp.LoginUserCode.ToString();
            task.StartDate = DateTime.Now;
            task.TaskName = "应收账款账龄分析(按房间统计)";
            string strSql = "SELECT  * FROM Tb_Task WHERE UserCode='" + task.UserCode.ToString() + "' AND TaskName='" + task.TaskName.ToString() + "'";
            DbHelperSQLP dp = new DbHelperSQLP(Bp.LoginSQLRpConnStr);
            DataTable dtCopy = dp.Query(strSql).Tables[0];
            if (dtCopy.Rows.Count > 0)
            {
                //如果任务完成
                if (AppGlobal.StrToInt(dtCopy.Rows[0]["Curr"].ToString()) == 100)
                {
                    using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
                    {
                        // The job name is the user code, an underscore and the report name, for
                        // example "u01_应收账款账龄分析(按房间统计)" for user u01.
                        string Jobname = Bp.LoginUserCode + "_应收账款账龄分析(按房间统计)";
                        var P = new DynamicParameters();
                        P.Add("@UserCode", Bp.LoginUserCode);
                        P.Add("@JobName", Jobname);
                        int f = conn.Execute("Proc_Job_End", param: P, commandTimeout: 120, commandType: CommandType.StoredProcedure);
                    }
                }
            }
            // The JSON holds the row as read before Proc_Job_End ran.
            return JSONHelper.FromDataTable(dtCopy);
        }

        /// <summary>
        /// 开启任务
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string StartTask(DataTable Data)
        {
            BasePage bp = new BasePage();
            DataRow Data2 = Data.Rows[0];

            Tb_Task task = new Tb_Task();
            task.Id = Guid.NewGuid().ToString();
            task.UserCode = bp.LoginUserCode.ToString();
            task.StartDate = DateTime.Now;
            task.TaskName = "应收账款账龄分析(按房间统计)";
            task.MessageInfo = "请稍后,正在进入报表统计通道...";
            // SqlEx stores the statement text to run, not its results.
            task.SqlEx = ExecuteStatStr(Data);
            task.Amount = 100;
            task.Curr = 0;

            // Deleting first leaves only the latest request's fields for this user, community,
            // organ and function, the same four keys LoadLineUpParameter reads by.
            new DbHelperSQLP(bp.LoginSQLRpConnStr).ExecuteSql("delete Tb_Sys_LineUpParameter where UserCode='" + bp.LoginUserCode + "' and CommID=" + bp.LoginCommID + " and OgrinCode='" + bp.LoginOrganCode + "' and FunctionName='FeesDueAgingForRoomStatic' ");

            //保存参数到数据库供系统进程读取
            for (int i = 0; i < Data.Columns.Count; i++)
            {
                // The routing fields METHOD, CLASS and COMMAND, compared case-insensitively, are
                // not saved. Every other column of row 0 becomes one KeyName/ValueStr row.
                if (Data.Columns[i].ColumnName.ToUpper() == "METHOD" || Data.Columns[i].ColumnName.ToUpper() == "CLASS" || Data.Columns[i].ColumnName.ToUpper() == "COMMAND")
                    continue;
                string sql = " insert into Tb_Sys_LineUpParameter(IID,OgrinCode,CommID,FunctionName,UserCode,KeyName,ValueStr) ";
                sql += " values(newid(),@OgrinCode,@CommID,'FeesDueAgingForRoomStatic'";
                sql += " ,@UserCode,@KeyName,@ValueStr)";
                using (IDbConnection paramConn = new SqlConnection(bp.LoginSQLRpConnStr))
                {
                    paramConn.Execute(sql, new { OgrinCode = bp.LoginOrganCode, CommID = bp.LoginCommID, UserCode = bp.LoginUserCode, KeyName = Data.Columns[i].ColumnName.ToString(), ValueStr = Data.Rows[0][i].ToString() });
                }


            }

            // PipeCode is 2 for the bloc node's organ code and 1 for any other organ. The update
            // branch applies the same rule.
            if (bp.LoginOrganCode == TypeRule.TWSysNodeCode.BlocCode)
                task.PipeCode = 2;
            else
                task.PipeCode = 1;

            IDbConnection conn = new SqlConnection(bp.LoginSQLRpConnStr);
            string result = "true";
            string strSql = "SELECT  * FROM Tb_Task WHERE UserCode='" + task.UserCode.ToString() + "' AND TaskName='" + task.TaskName.ToString() + "'";
            DataTable dt = new DbHelperSQLP(bp.LoginSQLRpConnStr).Query(strSql).Tables[0];

            // With no existing row a new task is inserted. Otherwise the stored row is reloaded by
            // Id and reset to Curr 0, not complete, not deleted, with a fresh statement and start
            // time.
            if (dt.Rows.Count <= 0)
            {
                conn.Insert(task);
                result = "true";
            }
            else
            {
                string sqlParamList = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                var taskInfo = conn.Query<Tb_Task>(sqlParamList, new { @Id = dt.Rows[0]["Id"].ToString() }).SingleOrDefault();
                taskInfo.Curr = 0;
                taskInfo.IsComplete = 0;
                taskInfo.SqlEx = ExecuteStatStr(Data);
                taskInfo.StartDate = DateTime.Now;
                taskInfo.IsDelete = 0;

                if (bp.LoginOrganCode == TypeRule.TWSysNodeCode.BlocCode)
                    taskInfo.PipeCode = 2;
                else
                    taskInfo.PipeCode = 1;
                taskInfo.MessageInfo = "请稍后,正在进入报表统计通道...";
                conn.Update(taskInfo);
            }
            // The result is always "true". A failing query or insert surfaces as an exception
            // instead.
            return result;
        }
        private string ExecuteStatStr(DataTable Data)
        {
            string str = "";
            DataRow Data2 = Data.Rows[0];
            string CommIDs = Data2["CommIDs"].ToString();
            string UserCode = Bp.LoginUserCode;
            string CorpCostIDs = Data2["CorpCostIDs"].ToString();
            string FeesEndDate = Data2["FeesEndDate"].ToString();
            // When hCommID is set, the requested cost IDs are mapped to the CorpCostID values of
            // the matching cost items. If nothing matches, the original list is kept.
            if (Data2["hCommID"].ToString() != "")
            {
                TbHSPRCostItem modelCostItem = new TbHSPRCostItem();
                modelCostItem.SQLEx = " and CostID in(" + ToIdList(CorpCostIDs) + ") ";
                DataTable dtCostDataTable = new TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref modelCostItem);
                if (dtCostDataTable.Rows.Count > 0)
                {
                    string strCostID = "";
                    foreach (DataRow drCost in dtCostDataTable.Rows)
                    {
                        strCostID += drCost["CorpCostID"].ToString() + ",";
                    }
                    // Drops the trailing comma. For example, "3,7," becomes "3,7".
                    strCostID = strCostID.Substring(0, strCostID.Length - 1);
                    CorpCostIDs = strCostID;
                }
            }
            // SqlLiteral doubles any quote inside a value, so each value stays within its own
            // literal.
            string returnStr = "exec Proc_Statistics_FeesDueAgingForRoomStatic @CommIDs='" + SqlLiteral(CommIDs) + "',@UserCode='" + SqlLiteral(UserCode) + "',@CorpCostIDs='" + SqlLiteral(CorpCostIDs) + "',@FeesEndDate='" + SqlLiteral(FeesEndDate) + "'";

            //存储报表执行的SQL.
            returnStr = returnStr.Replace("'", "*9*");

            // After the replacement the inner call has no quotes, so it fits in one literal. For
            // example, @CommIDs='12' reaches this line as @CommIDs=*9*12*9*.
            str = " exec Proc_Job_Begin @UserCode='" + Bp.LoginUserCode + "',@ReportName='应收账款账龄分析(按房间统计)',@ExecuteSQL='" + returnStr + "' ";
            return str;
        }
        /// <summary>
        /// Does the same cost ID mapping as ExecuteStatStr, but calls Proc_Job_Begin at once as a
        /// stored procedure. The inner call goes in as a parameter, so its quotes stay as they are.
        /// </summary>
        private void ExecuteStat(DataTable Data)
        {
            DataRow Data2 = Data.Rows[0];
            string CommIDs = Data2["CommIDs"].ToString();
            string UserCode = Bp.LoginUserCode;
            string CorpCostIDs = Data2["CorpCostIDs"].ToString();
            string FeesEndDate = Data2["FeesEndDate"].ToString();
            if (Data2["hCommID"].ToString() != "")
            {
                TbHSPRCostItem modelCostItem = new TbHSPRCostItem();
                modelCostItem.SQLEx = " and CostID in(" + ToIdList(CorpCostIDs) + ") ";
                DataTable dtCostDataTable = new TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref modelCostItem);
                if (dtCostDataTable.Rows.Count > 0)
                {
                    string strCostID = "";
                    foreach (DataRow drCost in dtCostDataTable.Rows)
                    {
                        strCostID += drCost["CorpCostID"].ToString() + ",";
                    }
                    strCostID = strCostID.Substring(0, strCostID.Length - 1);
                    CorpCostIDs = strCostID;
                }
            }
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                DynamicParameters P = new DynamicParameters();
                string ExecuteSQl = "exec Proc_Statistics_FeesDueAgingForRoomStatic @CommIDs='" + SqlLiteral(CommIDs) + "',@UserCode='" + SqlLiteral(UserCode) + "',@CorpCostIDs='" + SqlLiteral(CorpCostIDs) + "',@FeesEndDate='" + SqlLiteral(FeesEndDate) + "'";
                P = new DynamicParameters();
                P.Add("@UserCode", Bp.LoginUserCode);
                P.Add("@ReportName", "应收账款账龄分析(按房间统计)");
                P.Add("@ExecuteSQL", ExecuteSQl);
                // The call is given 120 seconds before it times out.
                int f = conn.Execute("Proc_Job_Begin", param: P, commandTimeout: 120, commandType: CommandType.StoredProcedure);

            }
        }

        /// <summary>
        /// Treats null as empty and doubles quotes. For example, O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return (value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// Trims each comma-separated item, drops empty items and re-formats each through
        /// long.Parse, so " 12, 007,," becomes "12,7". A non-numeric item throws FormatException,
        /// and a value out of long range throws OverflowException.
        /// </summary>
        private static string ToIdList(string ids)
        {
            return string.Join(",", (ids ?? "").Split(',').Select(s => s.Trim()).Where(s => s != "").Select(s => long.Parse(s).ToString()));
        }


        /// <summary>
        /// 装载界面
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LoadLineUpParameter(DataTable Data)
        {
            // Returns the KeyName/ValueStr pairs that StartTask saved for the same user,
            // community, organ and function.
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLRpConnStr).Query("select KeyName,ValueStr from Tb_Sys_LineUpParameter where UserCode='" + Bp.LoginUserCode + "' and CommID=" + Bp.LoginCommID + " and OgrinCode='" + Bp.LoginOrganCode + "' and FunctionName='FeesDueAgingForRoomStatic' ").Tables[0];
            return JSONHelper.FromDataTable(dt);
        }
    }
}
