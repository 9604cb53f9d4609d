/*
 * Produces the income report for property service fees on vacant rooms. Operate dispatches
 * LoadData, StartTask and TakeProgress. StartTask inserts or resets the user's Tb_Task row, then
 * ExecuteStat turns the request's filters into an exec statement for
 * Proc_Statistics_EmptyRoomFeesIncome and hands it to Proc_Job_Begin. TakeProgress returns the
 * task row so the page can poll it, and LoadData pages the finished rows from
 * Tb_StatisReport_EmptyRoomFeesIncome. A separate group of methods runs
 * Proc_Statistics_PropertySignStatistics and reads Tb_Property_SignStatistics_byg, tracking
 * progress through the shared Task helpers.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using DapperExtensions;
using Dapper;
using ELBELIA.Model.Task;
using ELBELIA.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 空置房物业服务费收入情况表。
    /// </summary>
    public class FinalEmptyRoomIncomeReport : PubInfo
    {
        /// <summary>
        /// Returns an empty string for any other OpType. Row 0 is read first, so an empty table
        /// throws.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string returnStr = "";
            EasyUiTree etree = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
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
                default: break;
            }
            return returnStr;
        }
        #region 装载数据
        /// <summary>
        /// 装载数据
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LoadHouseTransferData(DataTable Data)
        {

            // Runs the sign statistics procedure on LoginSQLConnStr for the chosen month and query
            // type, then returns one page of the user's rows sorted by xh.
            int TotalCount;
            int iCount = 100000;
            DataRow dr = Data.Rows[0];
            string year = "";
            string month = "";
            string Zcz = "";
            string Zct = "";

            //格式：2016-03
            if (!string.IsNullOrEmpty(dr["StartDate"].ToString()))
            {
                // StartDate must look like "2016-03", which gives year "2016" and month "03". A
                // value without '-' makes str[1] throw IndexOutOfRangeException.
                string[] str = dr["StartDate"].ToString().Split('-');
                year = str[0];
                month = str[1];
            }

            if (!string.IsNullOrEmpty(dr["QueryType"].ToString()))
                Zct = dr["QueryType"].ToString();

            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
            {
                DynamicParameters P = new DynamicParameters();
                P.Add("@UserCode", Bp.LoginUserCode);
                P.Add("@Year", year);
                P.Add("@Month", month);
                P.Add("@QueryType", Zct);
                // Zcz stays empty here, so @PropertyType is always sent as an empty string, and
                // @RoleCode is likewise empty.
                P.Add("@PropertyType", Zcz);
                P.Add("@RoleCode", "");
                int f = conn.Execute("Proc_Statistics_PropertySignStatistics", param: P, commandTimeout: 120, commandType: CommandType.StoredProcedure);

            }


            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iCount, out TotalCount, "  usercode='" + Bp.LoginUserCode.ToString() + "'", Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "xh", 0, "Tb_Property_SignStatistics_byg", "xh");
            string strJson = JSONHelper.ToEasyUiGrid(ds);
            return strJson;
        }
        #endregion
        #region 获取任务进度
        /// <summary>
        /// 获取任务进度
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string TakeHouseTransferProgress(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            Tb_Task task = new Tb_Task();
            task.Id = Guid.NewGuid().ToString();
            task.UserCode = Bp.LoginUserCode.ToString();
            task.StartDate = DateTime.Now;
            task.TaskName = "空置房物业服务费收入情况表";
            // Progress comes from the shared Task helper, keyed by this user and the report name.
            string strTask = ELBELIA.Model.Task.Task.TakeTaskProgress(task);
            return strTask;
        }
        #endregion
        #region 开启任务
        /// <summary>
        /// 开启任务
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string StartHouseTransferTask(DataTable Data)
        {

            DataRow dr = Data.Rows[0];
            Tb_Task task = new Tb_Task();
            task.Id = Guid.NewGuid().ToString();
            task.UserCode = Bp.LoginUserCode.ToString();
            task.StartDate = DateTime.Now;
            task.TaskName = "空置房物业服务费收入情况表";
            task.MessageInfo = "初始化报表";
            task.SqlEx = "";
            task.Amount = 100;
            task.Curr = 0;
            // The task is registered before ExecuteStat queues the statistics, and the helper's
            // result string is what gets returned.
            string strtask = ELBELIA.Model.Task.Task.StartTask(task);
            // 执行存储过程
            ExecuteStat(Data);
            return strtask;
        }
        #endregion
        #region 装载数据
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
            string viewhierarchy = "";
            string strWhere = "";
            // A missing ViewHierarchy column or an empty value leaves the hierarchy blank, and so
            // adds no extra filter.
            if (dr.Table.Columns.Contains("ViewHierarchy") && !string.IsNullOrEmpty(dr["ViewHierarchy"].ToString()))
            {
                viewhierarchy = dr["ViewHierarchy"].ToString();
            }
            // "按总公司" keeps only the grand-total rows, whose 区域名称 contains 总计. "按区域" keeps only the
            // subtotal rows, containing 小计. "按项目" and any other value add no condition.
            if (viewhierarchy == "按总公司")
            {
                strWhere = "AND 区域名称 like '%总计%'";
            }
            if (viewhierarchy == "按区域")
            {
                strWhere = "AND 区域名称 like '%小计%'";
            }
            if (viewhierarchy == "按项目")
            {

            }
            // Rows are limited to the current user, ordered by 区域名称 and then 序号, and keyed on Id.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out iCount, out TotalCount, " and usercode='" + Bp.LoginUserCode.ToString() + "'" + strWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), " 区域名称,序号 ", 0, "Tb_StatisReport_EmptyRoomFeesIncome", "Id");
            string strJson = JSONHelper.ToEasyUiGrid(ds);
            return strJson;
        }
        #endregion
        #region 获取任务进度
        /// <summary>
        /// 获取任务进度
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string TakeProgress(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            Tb_Task task = new Tb_Task();
            task.Id = Guid.NewGuid().ToString();
            task.UserCode = Bp.LoginUserCode.ToString();
            task.StartDate = DateTime.Now;
            task.TaskName = "空置房物业服务费收入情况表";
            // Returns the user's task row for this report as JSON, and an empty table before the
            // first start.
            string strSql = "SELECT  * FROM Tb_Task WHERE UserCode='" + task.UserCode.ToString() + "' AND TaskName='" + task.TaskName.ToString() + "'";
            DbHelperSQLP dp = new DbHelperSQLP(Bp.LoginSQLRpConnStr);
            DataTable dtCopy = dp.Query(strSql).Tables[0];
            return JSONHelper.FromDataTable(dtCopy);
        }
        #endregion
        #region 开启任务
        /// <summary>
        /// 开启任务
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string StartTask(DataTable Data)
        {
            BasePage bp = new BasePage();
            DataRow dr = Data.Rows[0];
            Tb_Task task = new Tb_Task();
            task.Id = Guid.NewGuid().ToString();
            task.UserCode = bp.LoginUserCode.ToString();
            task.StartDate = DateTime.Now;
            task.TaskName = "空置房物业服务费收入情况表";
            task.MessageInfo = "初始化报表";
            task.SqlEx = "";
            task.Amount = 100;
            task.Curr = 0;
            IDbConnection conn = new SqlConnection(bp.LoginSQLRpConnStr);
            string result = "true";
            string strSql = "SELECT  * FROM Tb_Task WHERE UserCode='" + task.UserCode.ToString() + "' AND TaskName='" + task.TaskName.ToString() + "'";
            DataTable dt = new DbHelperSQLP(bp.LoginSQLRpConnStr).Query(strSql).Tables[0];
            // A first start inserts the task. Later starts reload the row by Id and reset only
            // Curr, IsComplete and MessageInfo.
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
                taskInfo.MessageInfo = "初始化报表";
                conn.Update(taskInfo);
            }
            // The statistics are queued on every start, whether the task row was inserted or
            // updated.
            ExecuteStat(Data);
            return result;
        }
        /// <summary>
        /// Turns a comma list into quoted items meant to sit inside an outer single-quoted literal.
        /// For example, "a,b" becomes ''a'',''b'', which the procedure receives as 'a','b'. A quote
        /// inside an item is written four times so it arrives doubled. Empty items are skipped, and
        /// if every item is empty, for example ",,", the input is returned unchanged.
        /// </summary>
        public string SplitStr(string Str)
        {

            if (!string.IsNullOrEmpty(Str))
            {
                string sqlwhere_d = "";
                string[] arry_range = Str.Split(',');
                foreach (string item in arry_range)
                {
                    if (!string.IsNullOrEmpty(item))
                        sqlwhere_d = sqlwhere_d + ",''" + item.Replace("'", "''''") + "''";
                }
                if (sqlwhere_d.Length > 0)
                {
                    // Substring(1) removes the comma placed before the first item.
                    Str = sqlwhere_d.Substring(1, sqlwhere_d.Length - 1);
                }
            }
            return Str;
        }
        /// <summary>
        /// Treats null as empty and doubles quotes. For example, O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlLiteral(string value)
        {
            return (value ?? "").Replace("'", "''");
        }
        /// <summary>
        /// Trims each item, drops empty items and re-formats each number through long.Parse, so "
        /// 12, 007" becomes "12,7". Non-numeric input throws.
        /// </summary>
        private static string ToIdList(string ids)
        {
            return string.Join(",", (ids ?? "").Split(',').Select(s => s.Trim()).Where(s => s != "").Select(s => long.Parse(s).ToString()));
        }
        /// <summary>
        /// Reads each optional filter only when its column exists and is non-empty. It then builds
        /// the procedure call, which runs on the server named by GetDbServerName("Rts"), and
        /// submits it through Proc_Job_Begin.
        /// </summary>
        private void ExecuteStat(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string year = "";
            string month = "";
            string Zct = "";
            string CommIDs = "";
            string Zcz = "";
            string Zcz_t = "";
            string Zcz_d = "";
            string Wyyt = "";
            string ServiesType = "";
            string KfMain = "";
            string CommStatu = "";
            string SfType = "";
            string Jgsc = "";
            string NozzleArea = "";
            string Sfbz = "";
            string Jgfs = "";
            string Province = "";
            // CorpCostIDs and, further down, hCommID are read without a column check, so the
            // request must carry both columns.
            string CorpCostIDs = dr["CorpCostIDs"].ToString();
            //格式：2016-03
            if (dr.Table.Columns.Contains("StartDate") && !string.IsNullOrEmpty(dr["StartDate"].ToString()))
            {
                string[] str = dr["StartDate"].ToString().Split('-');
                year = str[0];
                month = str[1];
            }
            //查询方式
            if (dr.Table.Columns.Contains("QueryType") && !string.IsNullOrEmpty(dr["QueryType"].ToString()))
                Zct = dr["QueryType"].ToString();
            //项目
            if (dr.Table.Columns.Contains("CommIDs") && !string.IsNullOrEmpty(dr["CommIDs"].ToString()))
                CommIDs = dr["CommIDs"].ToString();
            //是否托管项目
            if (dr.Table.Columns.Contains("ServiesType") && !string.IsNullOrEmpty(dr["ServiesType"].ToString()))
            {
                ServiesType = dr["ServiesType"].ToString();
                // The multi-valued filters ServiesType, Wyyt, KfMain, CommStatu and SfType go
                // through SplitStr. That is why they are later concatenated without SqlLiteral.
                ServiesType = SplitStr(ServiesType);
            }
            //服务业态
            if (dr.Table.Columns.Contains("Wyyt") && !string.IsNullOrEmpty(dr["Wyyt"].ToString()))
            {
                Wyyt = dr["Wyyt"].ToString();
                Wyyt = SplitStr(Wyyt);
            }
            //物业形态
            if (dr.Table.Columns.Contains("PropertyType") && !string.IsNullOrEmpty(dr["PropertyType"].ToString()))
                Zcz = dr["PropertyType"].ToString();
            //开发商
            if (dr.Table.Columns.Contains("KfMain") && !string.IsNullOrEmpty(dr["KfMain"].ToString()))
            {
                KfMain = dr["KfMain"].ToString();
                KfMain = SplitStr(KfMain);
            }
            //项目的当前状态
            if (dr.Table.Columns.Contains("CommStatu") && !string.IsNullOrEmpty(dr["CommStatu"].ToString()))
            {
                CommStatu = dr["CommStatu"].ToString();
                CommStatu = SplitStr(CommStatu);
            }
            //收费类型
            if (dr.Table.Columns.Contains("SfType") && !string.IsNullOrEmpty(dr["SfType"].ToString()))
            {
                SfType = dr["SfType"].ToString();
                SfType = SplitStr(SfType);
            }
            //机构属性
            if (dr.Table.Columns.Contains("Jgsc") && !string.IsNullOrEmpty(dr["Jgsc"].ToString()))
                Jgsc = dr["Jgsc"].ToString();
            //管理面积区间
            if (dr.Table.Columns.Contains("NozzleArea") && !string.IsNullOrEmpty(dr["NozzleArea"].ToString()))
                NozzleArea = dr["NozzleArea"].ToString();
            //是否标准
            if (dr.Table.Columns.Contains("Sfbz") && !string.IsNullOrEmpty(dr["Sfbz"].ToString()))
                Sfbz = dr["Sfbz"].ToString();
            //计租方式
            if (dr.Table.Columns.Contains("Jgfs") && !string.IsNullOrEmpty(dr["Jgfs"].ToString()))
                Jgfs = dr["Jgfs"].ToString();
            //省
            if (dr.Table.Columns.Contains("Province") && !string.IsNullOrEmpty(dr["Province"].ToString()))
            {
                // The placeholder "请选择" counts as no province.
                if (dr["Province"].ToString() != "请选择")
                    Province = dr["Province"].ToString();
            }
            //项目比较结果
            if (dr["hCommID"].ToString() != "")
            {
                DBComTables.Charges.TbHSPRCostItem modelCostItem = new DBComTables.Charges.TbHSPRCostItem();
                // The cost IDs are mapped only when both hCommID and CorpCostIDs are non-empty. If
                // no cost item matches, the list is kept as given.
                if (CorpCostIDs != "" && CorpCostIDs != null)
                {
                    modelCostItem.SQLEx = " and CostID in(" + ToIdList(CorpCostIDs) + ") ";
                    DataTable dtCostDataTable = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref modelCostItem);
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
            }
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                DynamicParameters P = new DynamicParameters();
                string dbrs = ELBELIA.DBUtility.PubConstant.GetDbServerName("Rts");
                // CommIDs is sent as @RoleCode, QueryType as @QueryType, and @PropertyType as an
                // empty string. The whole statement later travels as a parameter value, so its
                // quotes need no further change.
                string ExecuteSQl = "exec " + dbrs + ".dbo.Proc_Statistics_EmptyRoomFeesIncome @UserCode='" + SqlLiteral(Bp.LoginUserCode) + "',@Year='" + SqlLiteral(year) + "',@Month='" + SqlLiteral(month) + "',@PropertyType='',@RoleCode='" + SqlLiteral(CommIDs) + "',@Wyyt='" + Wyyt + "',@ServiesType='" + ServiesType + "',@KfMain='" + KfMain + "',@CommStatu='" + CommStatu + "',@SfType='" + SfType + "',@Jgsc='" + SqlLiteral(Jgsc) + "',@CorpCostIDs='" + SqlLiteral(CorpCostIDs) + "',@NozzleArea='" + SqlLiteral(NozzleArea) + "',@Sfbz='" + SqlLiteral(Sfbz) + "',@Jgfs='" + SqlLiteral(Jgfs) + "',@Province='" + SqlLiteral(Province) + "',@QueryType='" + SqlLiteral(Zct) + "'";

                P = new DynamicParameters();
                P.Add("@UserCode", Bp.LoginUserCode);
                P.Add("@ReportName", "空置房物业服务费收入情况表");
                P.Add("@ExecuteSQL", ExecuteSQl);
                // Proc_Job_Begin receives the user, the report name and the statement, with 120
                // seconds allowed for the call.
                int f = conn.Execute("Proc_Job_Begin", param: P, commandTimeout: 120, commandType: CommandType.StoredProcedure);

            }
        }
        #endregion
    }
}
