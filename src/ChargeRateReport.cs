/*
 * Serves a charge-rate report through Operate. LoadData and LoadDataDetail page through summary
 * and detail rows kept for the login user. StartTask and TakeProgress run and watch a background
 * job recorded in Tb_Task under a fixed task name. StartTask creates or resets the user's task row
 * with Curr 0 of Amount 100. ExecuteStat then turns optional request columns into dates and an
 * extra SQL condition, formats an exec of the gather procedure and passes that text to
 * Proc_Job_Begin. TakeProgress is polled afterwards, and when Curr reaches 100 it ends the job.
 */
using System;
using System.Globalization;
using System.Data.SqlClient;
using System.Data;
using Dapper;
using System.Linq;
using HM.DBUtility;

namespace Libraries
{
    public class ChargeRateReport : PubInfo
    {
        public override string Operate(string opType, System.Data.DataTable attribute)
        {
            string returnStr = string.Empty;
            // The row is taken before the switch, so an empty table throws even for TakeProgress,
            // which ignores the row. An unmatched opType returns an empty string.
            DataRow dr = attribute.Rows[0];
            switch (opType)
            {
                case"LoadData":
                    returnStr = LoadData(dr);
                    break;
                case "LoadDataDetail":
                    returnStr = LoadDataDetail(dr);
                    break;
                case "StartTask":
                    returnStr = StartTask(dr);
                    break;
                case "TakeProgress":
                    returnStr = TakeProgress();
                    break;
            }
            return returnStr;
        }

        /// <summary>
        /// 定时器
        /// </summary>
        /// <returns></returns>
        private string TakeProgress()
        {
            //进度条必要数据            
            HM.Model.Task.Tb_Task TaskModel = new HM.Model.Task.Tb_Task();
            TaskModel.Id = Guid.NewGuid().ToString();
            TaskModel.UserCode = Bp.LoginUserCode.ToString();
            TaskModel.StartDate = DateTime.Now;
            // This name must match the TaskName in StartTask and the @ReportName in ExecuteStat,
            // because the lookup finds the row by user code and this name.
            TaskModel.TaskName = "收费率统计报表_新";

            HM.DBUtility.DbHelperSQLP dbHelper = new DbHelperSQLP(Bp.LoginSQLRpConnStr);
            DataTable dt =
                dbHelper.Query("SELECT  * FROM Tb_Task WHERE UserCode='" +
                             EscapeSql(TaskModel.UserCode) + "' AND TaskName='" + TaskModel.TaskName.ToString() + "'").Tables[0];
            if (dt.Rows.Count > 0)
            {
                // A Curr of 100 equals the Amount that StartTask sets and marks completion. The
                // job name joins LoginCorpID, the user code and the task name; for example, corp
                // 10 and user A01 give 10_A01_收费率统计报表_新.
                if (AppGlobal.StrToInt(dt.Rows[0]["Curr"].ToString()) == 100)
                {

                    using (IDbConnection DbConn = new SqlConnection(Bp.LoginSQLRpConnStr))
                    {
                        //检查当前用户是否有运行的文件，如果有，则删除                    
                        String SProName = Bp.LoginCorpID + "_" + Bp.LoginUserCode + "_" + "收费率统计报表_新";//生成预计的对象名进行删除
                        DynamicParameters ParaDyn = new DynamicParameters();
                        ParaDyn.Add("@UserCode", Bp.LoginUserCode);
                        ParaDyn.Add("@JobName", SProName);
                        DbConn.Execute("Proc_Job_End", ParaDyn, null, 120, CommandType.StoredProcedure);
                    }
                }
            }
            // The whole matching table is returned as JSON. It is empty until StartTask has
            // created a row.
            return JSONHelper.FromDataTable(dt);
        }

        /// <summary>
        /// 撑载数据
        /// </summary>
        /// <returns></returns>
        private string LoadData(DataRow row)
        {
            int totalProperty;
            int totalSize;
            string srtIsGather="";
            // IsGather is optional. The filter is added only when the column carries non-empty
            // text, and then as the integer from StrToInt, so the raw text never reaches the SQL.
            if (row.Table.Columns.Contains("IsGather"))
            {
                srtIsGather = row["IsGather"].ToString();
            }
                                
            int isGather = AppGlobal.StrToInt(srtIsGather);

            string SqlWhere = " and OptUserCode =" + "'" + EscapeSql(Bp.LoginUserCode.ToString()) + "' ";

            //是否聚合的条件
            if (srtIsGather != "")
            {
                SqlWhere += " and IsGather = " + isGather.ToString() + " ";
            }
            //是否第一次加载
            if (row.Table.Columns.Contains("IsFirstLoad") && row["IsFirstLoad"].ToString() == "1")
            {
                // IsFirstLoad 1 replaces the whole condition with an always-false predicate, so
                // the first grid request returns an empty page before any statistics exist.
                SqlWhere = " AND 1<0 ";
            }

            DataSet ds = new DataSet();
            ds = Libraries.BaseGetData.GetList(Bp.LoginSQLRpConnStr, out totalProperty, out totalSize, SqlWhere,
                                        Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()),
                                        "SerialNum", 0, "View_Stat_ChargeRateReport_Filter", "SerialNum");

            // The total count is read from row 0 of a second table in the DataSet, so GetList must
            // return at least two tables here, or this line throws.
            string str = Libraries.JSONHelper.DataTableToEasyUiJson(AppGlobal.StrToInt(ds.Tables[1].Rows[0]["TotalSize"].ToString()),ds.Tables[0]);
            return str;
        }






        /// <summary>
        /// 加载明细
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string LoadDataDetail(DataRow Row)
        {
            int TotalProperty;
            int TotalSize;
            DataSet Ds = new DataSet();
            //明细类型1,按楼栋，2，按房间，3，按客户
            string hiStatisMome = "";
            //公司楼栋用户房间明细
            string hiCompanyID = "";
            //收费项目ID
            string hiCorpCostID = "";
            //应收金额，已收金额	
            string hiDetailType = "";

            

            // Each hidden field is optional and stays an empty string when its column is absent.
            if (Row.Table.Columns.Contains("hiStatisMome"))
            {
                hiStatisMome = Row["hiStatisMome"].ToString();
            }
            if (Row.Table.Columns.Contains("hiCompanyID"))
            {
                hiCompanyID = Row["hiCompanyID"].ToString();
            }
            if (Row.Table.Columns.Contains("hiCorpCostID"))
            {
                hiCorpCostID = Row["hiCorpCostID"].ToString();
            }
            if (Row.Table.Columns.Contains("hiDetailType"))
            {
                hiDetailType = Row["hiDetailType"].ToString();
            }

            // The IDs are parsed to numbers, so they enter the SQL as numeric text rather than as
            // request strings.
            int iStatisMome = AppGlobal.StrToInt(hiStatisMome);
            long iCompanyID = AppGlobal.StrToLong(hiCompanyID);            
            long iCorpCostID = AppGlobal.StrToLong(hiCorpCostID);
            //条件
            string SqlWhere = " and SearchUserCode =" + "'" + EscapeSql(Bp.LoginUserCode.ToString()) + "' ";
            //按楼栋的
            if (iStatisMome == 1)
            {
                // hiStatisMome chooses the column that hiCompanyID filters: 1 is BuildSNum, 2 is
                // RoomID and 3 is CustID. Any other mode, or an ID of 0 or less, adds no filter.
                // For example, mode 2 with ID 57 appends and RoomID = 57.
                if (iCompanyID > 0)
                {
                    SqlWhere += " and BuildSNum = " + iCompanyID.ToString() + " ";
                }
            }
            //按房间
            if (iStatisMome == 2)
            {
                if (iCompanyID > 0)
                {
                    SqlWhere += " and RoomID = " + iCompanyID.ToString() + " ";
                }
            }
            //按客户
            if (iStatisMome == 3)
            {
                if (iCompanyID > 0)
                {
                    SqlWhere += " and CustID = " + iCompanyID.ToString() + " ";
                }
            }

            //收费项目
            if (iCorpCostID > 0)
            {
                SqlWhere += " and CostID = " + iCorpCostID.ToString() + " ";
            }

            
            //应回收和以收租
            SqlWhere += " and DetailType = "+"'"+EscapeSql(hiDetailType)+"' ";

            // The DetailType filter is always appended before this call, so a missing hiDetailType
            // matches only rows whose DetailType is an empty string.
            Ds = Libraries.BaseGetData.GetList(Bp.LoginSQLRpConnStr, out TotalProperty, out TotalSize, SqlWhere,
                                        Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()),
                                           "IID", 0, "Tb_HSPR_FeesCorpChargeRateDetail", "IID");
            string str = Libraries.JSONHelper.ToEasyUiGrid(Ds);
            return str;
        }

        /// <summary>
        /// 启动任务
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string StartTask(DataRow row)
        {
            HM.Model.Task.Tb_Task TaskModel = new HM.Model.Task.Tb_Task();
            TaskModel.Id = Guid.NewGuid().ToString();
            TaskModel.UserCode = Bp.LoginUserCode.ToString();
            TaskModel.StartDate = DateTime.Now;
            TaskModel.TaskName = "收费率统计报表_新";
            TaskModel.MessageInfo = "初始化报表";
            TaskModel.SqlEx = "";
            TaskModel.Amount = 100;
            TaskModel.Curr = 0;
            // This connection is passed to DapperExtensions for the insert or update and is used
            // for the reload by Id.
            IDbConnection DbConn = new SqlConnection(Bp.LoginSQLRpConnStr);
            String Result = "true";

            HM.DBUtility.DbHelperSQLP dbHelper = new DbHelperSQLP(Bp.LoginSQLRpConnStr);
            DataTable dt =
                dbHelper.Query("SELECT  * FROM Tb_Task WHERE UserCode='" +
                             EscapeSql(TaskModel.UserCode) + "' AND TaskName='" + TaskModel.TaskName.ToString() + "'").Tables[0];
            if (dt.Rows.Count <= 0)
            {
                DapperExtensions.DapperExtensions.Insert<HM.Model.Task.Tb_Task>(DbConn, TaskModel);
                Result = "true";
            }
            else
            {
                String Sql = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                // Only Curr, IsComplete and MessageInfo are reset on an existing row. StartDate
                // and the other columns keep their previous values.
                HM.Model.Task.Tb_Task EditModel = DbConn.Query<HM.Model.Task.Tb_Task>(Sql, new { Id = dt.Rows[0]["Id"].ToString() }, null).SingleOrDefault();
                EditModel.Curr = 0;
                EditModel.IsComplete = 0;
                EditModel.MessageInfo = "初始化报表";
                DapperExtensions.DapperExtensions.Update<HM.Model.Task.Tb_Task>(DbConn, EditModel);
            }

            //开始执行
            ExecuteStat(row);

            // Result is "true" on both branches, so failures reach the caller only as exceptions.
            return Result;
        }

        /// <summary>
        /// 执行任务
        /// </summary>
        /// <param name="row"></param>
        private void ExecuteStat(DataRow row)
        {
            // Leading and trailing commas are trimmed from CommIDs, so ",3,5," becomes "3,5".
            // Without that column, Bp.LoginCommID is used.
            string commIds = row.Table.Columns.Contains("CommIDs") ? row["CommIDs"].ToString().Trim(',') : Bp.LoginCommID;
            // The cut date defaults to one month before now. CutYearMonth, given as year-month
            // text, gets "-1" appended so it parses as the first day of that month.
            DateTime cutDate = DateTime.Now.AddMonths(-1);
            string cutYearMonth = row.Table.Columns.Contains("CutYearMonth") ? row["CutYearMonth"].ToString() : string.Empty;
            if (row.Table.Columns.Contains("CutYearMonth"))
            {
                cutDate = AppGlobal.StrToDate(cutYearMonth + "-1");
            }
            //应收期间：截止年份1月1日至截止月末
            string feesDueStartDate = AppGlobal.CheckDate(cutDate.Year, 1, 1).ToString("yyyy-MM-dd");
            // The due range runs from January 1 of the cut year to the date that CheckDate returns
            // for day 31 of the cut month.
            string feesDueEndDate = AppGlobal.CheckDate(cutDate.Year, cutDate.Month, 31).ToString("yyyy-MM-dd");
            // The charge dates are optional, are normalised by StrDateToDateHMS and are empty when
            // their column is absent.
            string chargeBeginDate = row.Table.Columns.Contains("ChargeBeginDate") ? AppGlobal.StrDateToDateHMS(row["ChargeBeginDate"].ToString()) : string.Empty;
            string chargeEndDate = row.Table.Columns.Contains("ChargeEndDate") ? AppGlobal.StrDateToDateHMS(row["ChargeEndDate"].ToString()) : string.Empty;
            string corpCostIds = row.Table.Columns.Contains("CorpCostIDs") ? row["CorpCostIDs"].ToString() : string.Empty;
            string regionSNums = row.Table.Columns.Contains("RegionSNums") ? row["RegionSNums"].ToString() : string.Empty;
            string buildSNums = row.Table.Columns.Contains("BuildSNums") ? row["BuildSNums"].ToString() : string.Empty;
            string carparkIds = row.Table.Columns.Contains("CarparkIDs") ? row["CarparkIDs"].ToString() : string.Empty;
            string roomStates = row.Table.Columns.Contains("RoomStates") ? row["RoomStates"].ToString() : string.Empty;
            // IsFreeze and ListType default to 0 when their columns are absent.
            int isFreeze = row.Table.Columns.Contains("IsFreeze") ? AppGlobal.StrToInt(row["IsFreeze"].ToString()) : 0;
            string custTypeId = row.Table.Columns.Contains("CustTypeID") ? row["CustTypeID"].ToString() : string.Empty;
            string chargeMode = row.Table.Columns.Contains("ChargeMode") ? row["ChargeMode"].ToString() : string.Empty;
            int listType = row.Table.Columns.Contains("ListType") ? AppGlobal.StrToInt(row["ListType"].ToString()) : 0;

            //过滤条件
            string sqlCondition = string.Empty;
            // Each list filter is added only when something besides commas remains. ToNumberList
            // re-renders the list as integers, so "1, 2,,3" becomes 1,2,3, and non-numeric text
            // throws FormatException before any SQL is sent.
            if (!string.IsNullOrWhiteSpace(regionSNums.Trim(',')))
            {
                sqlCondition += " AND RegionSNum IN (" + ToNumberList(regionSNums) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(buildSNums.Trim(',')))
            {
                sqlCondition += " AND BuildSNum IN (" + ToNumberList(buildSNums) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(carparkIds.Trim(',')))
            {
                sqlCondition += " AND CarparkID IN (" + ToNumberList(carparkIds) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(roomStates.Trim(',')))
            {
                sqlCondition += " AND RoomState IN (" + ToNumberList(roomStates) + ") ";
            }
            if (isFreeze > 0)
            {
                // A positive IsFreeze keeps only rows with IsFreeze = 0. Zero or an absent column
                // adds nothing.
                sqlCondition += " AND IsFreeze = 0 ";
            }
            if (!string.IsNullOrWhiteSpace(custTypeId.Trim(',')) && custTypeId.IndexOf("全部") < 0)
            {
                // sqlCondition is later placed inside the N' {8} ' literal, so its quotes are
                // already doubled: '''' and '' turn back into '' and ' once that literal is read.
                // For the same reason the value is escaped twice, once per literal level, so a'b
                // becomes a''''b. Text containing 全部 skips the filter. CHARINDEX matches rows
                // whose CustTypeName occurs inside the selected text.
                sqlCondition += " AND CHARINDEX(ISNULL(CustTypeName,''''),''" + EscapeSql(EscapeSql(custTypeId)) + "'') > 0 ";
            }
            if (!string.IsNullOrWhiteSpace(chargeMode.Trim(',')) && chargeMode.IndexOf("全部") < 0)
            {
                // Works the same way as the customer-type filter, but tests ChargeMode.
                sqlCondition += " AND CHARINDEX(ISNULL(ChargeMode,''''),''" + EscapeSql(EscapeSql(chargeMode)) + "'') > 0 ";
            }

            using (IDbConnection DbConn = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                DynamicParameters ParaDyn = new DynamicParameters();
                //组合成Sql执行语句实参并存储至过程
                String ExecuteSQL = string.Format("\r\n                    EXEC dbo.Proc_ChargeRateReport_Gather_New @CommIds = N'{0}'\r\n                       ,@IsHigh = {1}\r\n                       ,@FeesDueStartDate = N'{2}'\r\n                       ,@FeesDueEndDate = N'{3}'\r\n                       ,@ChargeStartDate = N'{4}'\r\n                       ,@ChargeEndDate = N'{5}'\r\n                       ,@OptUserCode = N'{6}'\r\n                       ,@CorpCostIDs =  N'{7}'\r\n                       ,@SqlCondition = N' {8} '                       \r\n                       ,@OrganCode = '{9}' \r\n                       ,@IsProjLevel = {10} ",
                    new object[]
                    {
                        EscapeSql(commIds), listType, feesDueStartDate, feesDueEndDate,
                        EscapeSql(chargeBeginDate), EscapeSql(chargeEndDate), EscapeSql(Convert.ToString(Bp.LoginUserCode)),
                        EscapeSql(corpCostIds), sqlCondition, EscapeSql(Convert.ToString(Bp.LoginOrganCode)),
                        AppGlobal.StrToInt(Bp.LoginCommID) > 0 ? 1 : 0
                    });
                ParaDyn = new DynamicParameters();
                ParaDyn.Add("@UserCode", Bp.LoginUserCode);
                ParaDyn.Add("@ReportName", "收费率统计报表_新");
                ParaDyn.Add("@ExecuteSQL", ExecuteSQL);
                // Hands the formatted statement, the user code and the task name to Proc_Job_Begin
                // with a 120-second timeout. StartTask returns once this call completes.
                DbConn.Execute("Proc_Job_Begin", ParaDyn, null, 120, CommandType.StoredProcedure);
            }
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

        /// <summary>
        /// 将逗号分隔的数字列表规范为整数列表
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string ToNumberList(string value)
        {
            // Null gives an empty string. Blank items are dropped, and each remaining item must
            // parse as a long under the invariant culture, or long.Parse throws. For example, " 7,
            // ,08" gives "7,8".
            if (value == null) return string.Empty;
            return string.Join(",", value.Split(',')
                .Select(s => s.Trim())
                .Where(s => s.Length > 0)
                .Select(s => long.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
        }
    }
}
