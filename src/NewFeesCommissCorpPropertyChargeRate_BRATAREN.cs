/*
 * Builds a paged property-fee receivable and collection-rate report. Operate routes an operation
 * name and a one-row parameter table to a handler and returns that handler's string. StartCorpTask
 * creates or resets the login user's Tb_Task row for this report, then ExecuteCorpStat narrows the
 * requested communities by the optional filters and passes an exec statement to Proc_Job_Begin.
 * TakeCorpProgress returns that task row for polling, and LoadCorpData runs a closing procedure
 * and pages the user's rows from the result table. LoadDataDetail can refill a per-user detail
 * table before paging it, and LoadDataDetailSum totals its DealAmount; SqlText and SqlIdList
 * prepare values spliced into SQL.
 */
using Dapper;
using DapperExtensions;
using DBComTables.Charges;
using HM.Model.Task;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using BusinessRule;
namespace Libraries
{
    public class NewFeesCommissCorpPropertyChargeRate_BRATAREN : PubInfo
    {
        /// 执行操作
        public override string Operate(string OpType, DataTable Data)
        {
            string rtn = "";
            EasyUiTree eutRelation = new EasyUiTree();
            DataSet dstRelation = new DataSet();
            // Rows[0] is read before dispatch, so an empty parameter table throws even for an
            // unknown OpType; every handler reads only this first row.
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            // An OpType that matches no case falls through and the method returns the empty
            // string.
            switch (OpType)
            {
                case "TakeCorpProgress":              //获取应收收入及收缴率总部进度
                    rtn = TakeCorpProgress(Data);
                    break;
                case "LoadCorpData":              //统计报表加载数据总部
                    rtn = LoadCorpData(Data);
                    break;
                case "LoadCorpDataDetail":              //统计报表加载数据总部
                    rtn = LoadCorpDataDetail(Data);
                    break;
                case "StartCorpTask":                //开启任务
                    rtn = StartCorpTask(Data);
                    break;
                case "LoadDataDetail":              //统计报表加载明细数据
                    rtn = LoadDataDetail(Data);
                    break;
                case "LoadDataDetailSum":              //统计报表加载明细合计
                    rtn = LoadDataDetailSum(Data);
                    break;
            }
            return rtn;
        }

        #region private string LoadCorpData(DataTable Data)
        /// <summary>
        /// 统计报表加载数据总部
        /// </summary>
        private string LoadCorpData(DataTable Data)
        {
            int totalRecordNum = 0, totalPageNum = 0;
            DataRow dr = Data.Rows[0];
            // hiIsSQLData "-1" asks for an empty grid: the filter becomes " and 1<0", which
            // matches nothing, and the procedure call and LoginExcelSQL assignment are both
            // skipped.
            string hiIsSQLData = dr["hiIsSQLData"].ToString();

            // The paged table is read per user, so the UserCode clause comes first and every later
            // clause is appended to it.
            string strWhere = " AND UserCode='" + SqlText(Bp.LoginUserCode.ToString()) + "'  ";
            if (hiIsSQLData == "-1")
            {
                strWhere = " and 1<0";
            }
            else
            {
                using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
                {
                    var dynamicParams = new DynamicParameters();
                    dynamicParams.Add("@UserCode", Bp.LoginUserCode);
                    // The End procedure runs for this user before the page is read, so the page
                    // reflects the table as that procedure leaves it; it is allowed 120 seconds.
                    conn.Execute("Proc_HSPR_FeesCommissCorpPropertyChargeRate_New_Brataren_End", dynamicParams, commandTimeout: 120, commandType: CommandType.StoredProcedure);
                }
                // Organ "01" sees whichever ViewType the request names. Any other organ gets the
                // 'Comm' view when a community is logged in, or else the requested view limited to
                // its own OrganCode. Example: organ "02" with LoginCommID "15" yields " and
                // ViewType = 'Comm'" followed by " and CommID = '15'".
                if (Bp.LoginOrganCode != "01")
                {
                    if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
                    {
                        strWhere += " and ViewType = 'Comm'  ";
                    }
                    else
                    {
                        strWhere += " and ViewType = '" + SqlText(dr["ViewType"].ToString()) + "' and OrganCode='" + SqlText(Bp.LoginOrganCode) + "'  ";
                    }
                }
                else
                {
                    strWhere += " and ViewType = '" + SqlText(dr["ViewType"].ToString()) + "'  ";
                }
                if (AppGlobal.StrToInt(Bp.LoginCommID) != 0)
                {
                    strWhere += " and CommID  = '" + SqlText(Bp.LoginCommID) + "' ";
                }
                // Only digits and commas of EndMonth survive SqlIdList. With EndMonth "6", months
                // 1 to 6 are kept, and the StatMonth 13 row is kept whatever EndMonth is.
                strWhere += " and  ( StatMonth <= " + SqlIdList(dr["EndMonth"].ToString()) + "  or StatMonth= 13 )";
                // The finished filter is stored on Bp.LoginExcelSQL; on the "-1" path this line is
                // not reached, so the previous value stays.
                Bp.LoginExcelSQL = strWhere;
            }
            // Pages the result table ordered by SortID with IID as key; page and rows come from
            // the request, and Convert.ToInt32 throws if either is not numeric.
            DataSet DST = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out totalRecordNum, out totalPageNum, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "SortID", 0, "Tb_HSPR_FeesCommissCorpPropertyChargeRate_New_BRATAREN", "IID");
            string json = JSONHelper.ToEasyUiGrid(DST);
            return json;
        }
        #endregion

        #region private string LoadDataDetail(DataTable Data)    加载明细数据
        private string LoadDataDetail(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string iid = dr["IID"].ToString();
            string DataType = dr["DataType"].ToString();
            string IsActualSub = dr["IsActualSub"].ToString();
            // The requested cost IDs are reduced to digits and commas because they are placed
            // unquoted inside an IN list.
            string CorpCostIDs = SqlIdList(dr["CorpCostIDs"].ToString());
            int total, totalpage;

            // When a community is logged in, the requested CostIDs are swapped for the CorpCostID
            // of each matching cost item. For example, "12,34" matching items with CorpCostID 501
            // and 502 becomes "501,502". If nothing matches, the original list is kept.
            if (AppGlobal.StrToInt(Bp.LoginCommID) != 0)
            {
                TbHSPRCostItem tchModel = new TbHSPRCostItem();
                tchModel.SQLEx = " and CostID in(" + CorpCostIDs + ") ";
                DataTable dtCostItem = new TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref tchModel);
                if (dtCostItem.Rows.Count > 0)
                {
                    string NewCorpCostIDs = "";
                    foreach (DataRow ddr in dtCostItem.Rows)
                    {
                        NewCorpCostIDs += ddr["CorpCostID"].ToString() + ",";
                    }
                    // The trailing comma is dropped; the list is non-empty here because at least
                    // one row was appended.
                    NewCorpCostIDs = NewCorpCostIDs.Substring(0, NewCorpCostIDs.Length - 1);
                    CorpCostIDs = NewCorpCostIDs;
                }
            }

            IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr);
            // Only hiIsSQLData "1" runs the Init procedure to rebuild this user's detail rows for
            // the chosen IID, cost IDs, DataType and IsActualSub. Any other value pages whatever
            // the table already holds for the user.
            if (dr["hiIsSQLData"].ToString() == "1")
            {
                var dynamicParams = new DynamicParameters();
                dynamicParams.Add("@CommID", Bp.LoginCommID);
                dynamicParams.Add("@UserCode", Bp.LoginUserCode);
                dynamicParams.Add("@IID", iid);
                dynamicParams.Add("@CorpCostIDs", CorpCostIDs);
                dynamicParams.Add("@DataType", DataType);
                dynamicParams.Add("@IsActualSub", IsActualSub);
                conn.Execute("Proc_HSPR_FeesCommissCorpPropertyChargeRateDetail_New_BRATAREN_Init", dynamicParams, commandTimeout: 60, commandType: CommandType.StoredProcedure);
            }
            // Detail rows are scoped to the login user and ordered by FeesDueDate.
            DataSet DST = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out total, out totalpage, " and UserCode = '" + SqlText(Bp.LoginUserCode) + "' ", Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "FeesDueDate", 0, "Tb_HSPR_FeesCommissCorpPropertyChargeRateDetail_New_BRATAREN", "IID");
            string json = JSONHelper.ToEasyUiGrid(DST);
            return json;
        }
        #endregion

        #region private string LoadDataDetailSum(DataTable Data)    加载明细合计
        private string LoadDataDetailSum(DataTable Data)
        {
            int total, totalpage;
            // Sums DealAmount over every detail row of the user, not only the current page, and
            // returns it as a one-row, one-page grid.
            DataSet DST = BaseGetData.GetDefinitionList(Bp.LoginSQLRpConnStr, out total, out totalpage, 1, 1, "DealAmount", 0, "select sum(DealAmount) as DealAmount from Tb_HSPR_FeesCommissCorpPropertyChargeRateDetail_New_BRATAREN where 1=1 and UserCode = '" + SqlText(Bp.LoginUserCode) + "'", "DealAmount");
            string json = JSONHelper.ToEasyUiGrid(DST);
            return json;
        }
        #endregion

        #region private string LoadCorpDataDetail(DataTable Data)
        /// <summary>
        /// 统计报表加载数据总部
        /// </summary>
        private string LoadCorpDataDetail(DataTable Data)
        {
            int totalRecordNum = 0, totalPageNum = 0;
            DataSet DST = new DataSet();
            DataRow dr = Data.Rows[0];
            // OrganCode is a prefix match: "0102" matches "0102" and "010203". Year and Month pass
            // through SqlIdList unquoted, and HousingType is fixed to one literal value.
            string strWhere = " AND UserCode='" + SqlText(Bp.LoginUserCode) + "' and OrganCode like '" + SqlText(dr["OrganCode"].ToString()) + "%' and [Year] = "+ SqlIdList(dr["Year"].ToString()) + "   and [Month] = "+ SqlIdList(dr["Month"].ToString()) + " and HousingType = '综合' ";

            DST = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out totalRecordNum, out totalPageNum, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "SortID", 0, "View_HSPR_FeesCommissCorpChargeRateDetail_BRATAREN_Filter", "IID");
            string json = JSONHelper.ToEasyUiGrid(DST);
            return json;
        }
        #endregion

        #region public string StartTask(DataTable Data)   //开启并开始生成任务
        public string StartCorpTask(DataTable Data)
        {
            DataRow drPar = Data.Rows[0];
            // 新增task任务
            HM.DBUtility.DbHelperSQLP helperResidence = new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLRpConnStr);
            Tb_Task taskModel = new Tb_Task();
            taskModel.Id = Guid.NewGuid().ToString();
            taskModel.UserCode = Bp.LoginUserCode.ToString();
            taskModel.StartDate = DateTime.Now;                     //任务开始时间
            taskModel.TaskName = "物业服务费应收收入及收缴率";
            taskModel.MessageInfo = "初始化报表";
            taskModel.SqlEx = "";
            taskModel.Amount = 100;
            taskModel.Curr = 0;


            IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr);
            string rtn = "true";
            // The task row is found by user and TaskName; TakeCorpProgress searches with the same
            // literal name, so both strings must stay identical for progress to be found.
            DataTable dtCompActivities = helperResidence.Query("SELECT  * FROM Tb_Task WHERE UserCode='" + SqlText(taskModel.UserCode.ToString()) + "'" +
                                                              " AND TaskName='" + SqlText(taskModel.TaskName.ToString()) + "'").Tables[0];
            // A first run inserts the new row with Curr 0 of Amount 100. Later runs reload the
            // first matching row by Id and reset Curr, IsComplete and MessageInfo, so each user
            // keeps a single task row for this report.
            if (dtCompActivities.Rows.Count <= 0)
            {
                DapperExtensions.DapperExtensions.Insert(conn, taskModel);
            }
            else
            {
                string strSql1 = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                Tb_Task model = conn.Query<Tb_Task>(strSql1, new { Id = dtCompActivities.Rows[0]["Id"].ToString() }).SingleOrDefault();
                model.Curr = 0;
                model.IsComplete = 0;
                model.MessageInfo = "初始化报表";
                DapperExtensions.DapperExtensions.Update(conn, model);
            }

            // Statistics are queued only after the task row exists or has been reset. "true" is
            // returned whenever no exception escapes.
            ExecuteCorpStat(Data);

            return rtn;
        }
        #endregion

        #region public string TakeProgress(DataTable Data)    获取统计进度
        public string TakeCorpProgress(DataTable Data)
        {
            DataRow drPar = Data.Rows[0];
            HM.DBUtility.DbHelperSQLP helperResidence = new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLRpConnStr);
            Tb_Task taskModel = new Tb_Task();
            // Only UserCode and TaskName of this model reach the query; the Id and StartDate are
            // set but not read.
            taskModel.Id = Guid.NewGuid().ToString();
            taskModel.UserCode = Bp.LoginUserCode.ToString();
            taskModel.StartDate = DateTime.Now;                     //任务开始时间
            taskModel.TaskName = "物业服务费应收收入及收缴率";

            DataTable dtCompActivities = helperResidence.Query("SELECT  * FROM Tb_Task WHERE UserCode='" + SqlText(taskModel.UserCode.ToString()) + "'" +
                                                              " AND TaskName='" + SqlText(taskModel.TaskName.ToString()) + "'").Tables[0];
            // Returns every matching task row as JSON; the result is empty for a user who has
            // never started this report.
            string json = JSONHelper.FromDataTable(dtCompActivities);
            return json;
        }
        #endregion

        #region void ExecuteStat(DataTable Data)
        private void ExecuteCorpStat(DataTable Data)
        {
            DataRow drPar = Data.Rows[0];
            // Cost IDs are reduced to digits and commas before they are placed in an IN list.
            string CorpCostIDs = SqlIdList(drPar["CorpCostIDs"].ToString());
            string EndMonth = drPar["EndMonth"].ToString();
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                var dynamicParams = new DynamicParameters();
                // Here the CostID-to-CorpCostID mapping depends on the request's hCommID being
                // non-empty, whereas LoadDataDetail checks the login community.
                if (drPar["hCommID"].ToString() != "")
                {
                    TbHSPRCostItem tchModel = new TbHSPRCostItem();
                    tchModel.SQLEx = " and CostID in(" + CorpCostIDs + ") ";
                    DataTable dtCostItem = new TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref tchModel);
                    if (dtCostItem.Rows.Count > 0)
                    {
                        string NewCorpCostIDs = "";
                        foreach (DataRow ddr in dtCostItem.Rows)
                        {
                            NewCorpCostIDs += ddr["CorpCostID"].ToString() + ",";
                        }
                        NewCorpCostIDs = NewCorpCostIDs.Substring(0, NewCorpCostIDs.Length - 1);
                        CorpCostIDs = NewCorpCostIDs;
                    }
                }
                string propertyType = "";
                string Wyyt = "";
                string KfMain = "";
                string CommStatu = "";
                string SfType = "";
                string Pjdj = "";
                string Jgsc = "";
                string ServiesType = "";
                // Each optional filter stays "" when its field is empty, and the checks below add
                // a clause only for non-empty values.
                if (!string.IsNullOrEmpty(drPar["Wyyt"].ToString()))
                {
                    Wyyt = drPar["Wyyt"].ToString();
                }
                if (!string.IsNullOrEmpty(drPar["PropertyType"].ToString()))
                {
                    propertyType = drPar["PropertyType"].ToString();
                }
                if (!string.IsNullOrEmpty(drPar["KfMain"].ToString()))
                {
                    KfMain = drPar["KfMain"].ToString();
                }
                if (!string.IsNullOrEmpty(drPar["CommStatu"].ToString()))
                {
                    CommStatu = drPar["CommStatu"].ToString();
                }
                if (!string.IsNullOrEmpty(drPar["SfType"].ToString()))
                {
                    SfType = drPar["SfType"].ToString();
                }
                if (!string.IsNullOrEmpty(drPar["ServiesType"].ToString()))
                {
                    ServiesType = drPar["ServiesType"].ToString();
                }
                if (!string.IsNullOrEmpty(drPar["Pjdj"].ToString()))
                {
                    Pjdj = drPar["Pjdj"].ToString();
                }

                if (!string.IsNullOrEmpty(drPar["Jgsc"].ToString()))
                {
                    Jgsc = drPar["Jgsc"].ToString();
                }
                // The search starts from the requested community IDs; every later clause narrows
                // this set.
                string strWhere = " and a.CommID in(" + SqlIdList(drPar["CommIDs"].ToString()) + ")";
                if (KfMain != "")
                {
                    strWhere += " and b.DevelopmentSubject  = '" + SqlText(KfMain) + "'";
                }
                if (Wyyt != "")
                {
                    strWhere += " and b.PropertyForm  = '" + SqlText(Wyyt) + "'";
                }
                if (ServiesType != "")
                {
                    strWhere += " and b.SalesFieldService  = '" + SqlText(ServiesType) + "'";
                }
                if (CommStatu != "")
                {
                    strWhere += " and b.StateProperty  = '" + SqlText(CommStatu) + "'";
                }
                if (SfType != "")
                {
                    strWhere += " and b.ConventionalCharges  = '" + SqlText(SfType) + "'";
                }
                if (Pjdj != "")
                {
                    // Pjdj is split on '-': "5000-8000" keeps communities whose HousePrice or
                    // CommercialPrice lies in [5000, 8000). A value without '-' throws at index 1.
                    string SPriceHouse = (Pjdj.Split('-'))[0];
                    string EPriceHouse = (Pjdj.Split('-'))[1];
                    strWhere += " and ((b.HousePrice >= '" + SqlText(SPriceHouse) + "' and b.HousePrice < '" + SqlText(EPriceHouse) + "') or (b.CommercialPrice >= '" + SqlText(SPriceHouse) + "' and b.CommercialPrice < '" + SqlText(EPriceHouse) + "')) ";
                }
                if (Jgsc != "")
                {
                    string SPriceHouse = (Jgsc.Split('-'))[0];
                    string EPriceHouse = (Jgsc.Split('-'))[1];
                    // Jgsc "3-5" keeps communities whose DATEDIFF(year) from ActualProperty to
                    // now, which counts year boundaries crossed, is 3 or 4.
                    strWhere += " and DATEDIFF(year,ActualProperty,getdate())  >= '" + SqlText(SPriceHouse) + "' and DATEDIFF(year,ActualProperty,getdate())  < '" + SqlText(EPriceHouse) + "' ";
                }
                string CommIDs = "";
                // A left join with BasicInfo in the database named by PubConstant. When any b.*
                // filter is set, communities without a BasicInfo row drop out, because their NULL
                // columns fail the comparison.
                DataTable dtComm = new HM.DBUtility.DbHelperSQLP(Bp.ContionString_Burst_Charge_Read).Query("SELECT  A.CommID FROM Tb_HSPR_Community as a  left join " + HM.DBUtility.PubConstant.DbName_Hm_wygl_new_1853 + ".dbo.Tb_HSPR_BasicInfo b on a.CommId =  b.CommId " +
                    "  WHERE 1>0"+strWhere).Tables[0];
                // Builds a comma list of surviving IDs, such as "3,7,9"; if none survive, the
                // procedure receives an empty @CommIDs.
                if (dtComm.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtComm.Rows)
                    {
                        CommIDs += dr["CommID"].ToString() + ",";
                    }
                    CommIDs = CommIDs.Substring(0, CommIDs.Length - 1);
                }
                // The statistics procedure is not run here. Its exec text, with every value quoted
                // through SqlText, is passed as @ExecuteSQL to Proc_Job_Begin with the user and
                // report name, and this method neither waits for nor reads any result. The
                // request's StartDate field is sent as @StaticDate.
                string ExecuteSql = "exec Proc_HSPR_FeesCommissCorpPropertyChargeRate_New_Brataren_ForJob @UserCode='" + SqlText(Bp.LoginUserCode) + "',@CommIDs='" + SqlText(CommIDs) + "',@CorpCostIDs='" + SqlText(CorpCostIDs) + "',@CorpStanIDs='" + SqlText(drPar["CorpStanIDs"].ToString()) + "',@StaticDate='" + SqlText(drPar["StartDate"].ToString()) + "',@ResultType='" + SqlText(drPar["ResultType"].ToString()) + "', @BuildType = '" + SqlText(drPar["BuildType"].ToString()) + "',@SelResult='" + SqlText(drPar["SelResult"].ToString()) + "' ,@EndMonth='" + SqlText(drPar["EndMonth"].ToString()) + "',@PropertyType='" + SqlText(propertyType) + "' ";
                dynamicParams = new DynamicParameters();
                dynamicParams.Add("@UserCode", Bp.LoginUserCode);
                dynamicParams.Add("@ReportName", "物业服务费应收收入及收缴率新");
                dynamicParams.Add("@ExecuteSQL", ExecuteSql);
                conn.Execute("Proc_Job_Begin", dynamicParams, commandTimeout: 120, commandType: CommandType.StoredProcedure);
            }
        }
        #endregion

        /// <summary>
        /// Convert.ToString turns null into "". Each single quote is doubled so the value can sit
        /// inside a quoted literal: "a'b" becomes "a''b".
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Keeps only digits and commas, so "12, 34;x" becomes "12,34" and null becomes "".
        /// </summary>
        private static string SqlIdList(string value)
        {
            return new string((value ?? "").Where(c => (c >= '0' && c <= '9') || c == ',').ToArray());
        }

    }
}
