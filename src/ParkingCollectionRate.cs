/*
 * Builds a paged parking-space service-fee collection-rate report. Operate routes an operation
 * name and a one-row parameter table to one of three handlers. StartCorpTask creates or resets the
 * login user's Tb_Task row named for this report, then ExecuteCorpStat filters the requested
 * communities and passes a fixed-parameter exec statement to Proc_Job_Begin. TakeCorpProgress
 * reads that task row back for polling, and LoadCorpData pages the user's rows from the parking
 * result table. SqlText and SqlIdList prepare values spliced into SQL.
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
    public class ParkingCollectionRate : PubInfo
    {
        /// 执行操作
        public override string Operate(string OpType, DataTable Data)
        {
            string rtn = "";
            EasyUiTree eutRelation = new EasyUiTree();
            DataSet dstRelation = new DataSet();
            // Rows[0] is read before dispatch, so an empty parameter table throws even for an
            // unknown OpType.
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            // Only three operation names are handled; any other returns the empty string.
            switch (OpType)
            {
                case "TakeCorpProgress":              //获取应计收入及收缴率总部进度
                    rtn = TakeCorpProgress(Data);
                    break;
                case "LoadCorpData":              //统计报表加载数据总部
                    rtn = LoadCorpData(Data);
                    break;
                case "StartCorpTask":                //开启任务
                    rtn = StartCorpTask(Data);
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

            string strWhere = " AND UserCode='" + SqlText(Bp.LoginUserCode.ToString()) + "'  ";
            // "-1" produces the always-false filter " and 1<0", giving an empty grid, and leaves
            // LoginExcelSQL unchanged.
            if (dr["hiIsSQLData"].ToString() == "-1")
            {
                strWhere = " and 1<0";
            }
            else
            {
                // Any organ other than "01" is held to the 'Comm' view with no OrganCode clause;
                // only organ "01" may choose the ViewType.
                if (Bp.LoginOrganCode != "01")
                {
                    strWhere += " and ViewType = 'Comm'  ";
                }
                else
                {
                    strWhere += " and ViewType = '" + SqlText(dr["ViewType"].ToString()) + "'  ";
                }
                if (AppGlobal.StrToInt(Bp.LoginCommID) != 0)
                {
                    strWhere += " and CommID  = '" + SqlText(Bp.LoginCommID) + "' ";
                }
                // With EndMonth "6", StatMonth 1 to 6 are kept, and the StatMonth 13 row is kept
                // whatever EndMonth is.
                strWhere += " and  ( StatMonth <= " + SqlIdList(dr["EndMonth"].ToString()) + "  or StatMonth= 13 )";
                Bp.LoginExcelSQL = strWhere;
            }
            // Pages the parking result table ordered by SortID; page and rows must be numeric or
            // Convert.ToInt32 throws.
            DataSet DST = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out totalRecordNum, out totalPageNum, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "SortID", 0, "Tb_HSPR_ParkingCollectionRate_BRATAREN", "IID");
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
            taskModel.TaskName = "车位物业服务费收缴率报表";
            taskModel.MessageInfo = "初始化报表";
            taskModel.SqlEx = "";
            taskModel.Amount = 100;
            taskModel.Curr = 0;


            IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr);
            string rtn = "true";
            // The task row is matched by user and TaskName; TakeCorpProgress uses the same
            // literal, so the two must stay equal.
            DataTable dtCompActivities = helperResidence.Query("SELECT  * FROM Tb_Task WHERE UserCode='" + SqlText(taskModel.UserCode.ToString()) + "'" +
                                                              " AND TaskName='" + SqlText(taskModel.TaskName.ToString()) + "'").Tables[0];
            // A first run inserts a row at Curr 0 of Amount 100. Later runs reload the first match
            // by Id and reset its progress fields, so the user keeps a single task row for this
            // report.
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

            // The job is queued after the task row is in place; "true" is returned when no
            // exception escapes.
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
            taskModel.Id = Guid.NewGuid().ToString();
            taskModel.UserCode = Bp.LoginUserCode.ToString();
            taskModel.StartDate = DateTime.Now;                     //任务开始时间
            taskModel.TaskName = "车位物业服务费收缴率报表";

            DataTable dtCompActivities = helperResidence.Query("SELECT  * FROM Tb_Task WHERE UserCode='" + SqlText(taskModel.UserCode.ToString()) + "'" +
                                                              " AND TaskName='" + SqlText(taskModel.TaskName.ToString()) + "'").Tables[0];
            // Returns every matching task row as JSON; the result is empty before the first
            // StartCorpTask for this user.
            string json = JSONHelper.FromDataTable(dtCompActivities);
            return json;
        }
        #endregion

        #region void ExecuteStat(DataTable Data)
        private void ExecuteCorpStat(DataTable Data)
        {
            DataRow drPar = Data.Rows[0];
            string CorpCostIDs = drPar["CorpCostIDs"].ToString();
            string EndMonth = drPar["EndMonth"].ToString();
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                var dynamicParams = new DynamicParameters();
                string Wyyt = "";
                string KfMain = "";
                string CommStatu = "";
                string SfType = "";
                string Pjdj = "";
                string Jgsc = "";
                string ServiesType = "";
                if (!string.IsNullOrEmpty(drPar["Wyyt"].ToString()))
                {
                    Wyyt = drPar["Wyyt"].ToString();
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
                // The search starts from the requested community IDs, reduced to digits and
                // commas, and each non-empty filter below narrows it.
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
                    // Pjdj and Jgsc are "low-high" spans: the house or commercial price, and whole years since ActualProperty.
                    string SPriceHouse = (Pjdj.Split('-'))[0];
                    string EPriceHouse = (Pjdj.Split('-'))[1];
                    // A Pjdj with no '-' throws at index 1. "5000-8000" keeps a price in [5000,
                    // 8000).
                    strWhere += " and ((b.HousePrice >= '" + SqlText(SPriceHouse) + "' and b.HousePrice < '" + SqlText(EPriceHouse) + "') or (b.CommercialPrice >= '" + SqlText(SPriceHouse) + "' and b.CommercialPrice < '" + SqlText(EPriceHouse) + "')) ";
                }
                if (Jgsc != "")
                {
                    string SPriceHouse = (Jgsc.Split('-'))[0];
                    string EPriceHouse = (Jgsc.Split('-'))[1];
                    // "3-5" keeps communities 3 or 4 year boundaries past ActualProperty.
                    strWhere += " and DATEDIFF(year,ActualProperty,getdate())  >= '" + SqlText(SPriceHouse) + "' and DATEDIFF(year,ActualProperty,getdate())  < '" + SqlText(EPriceHouse) + "' ";
                }
                string CommIDs = "";
                // The join adds b.isdelete=0, so a deleted BasicInfo row behaves like a missing
                // one, and any b.* filter then excludes that community.
                DataTable dtComm = new HM.DBUtility.DbHelperSQLP(Bp.ContionString_Burst_Charge_Read).Query("SELECT  A.CommID FROM Tb_HSPR_Community as a  left join " + HM.DBUtility.PubConstant.DbName_Hm_wygl_new_1853 + ".dbo.Tb_HSPR_BasicInfo b on a.CommId =  b.CommId and b.isdelete=0 " +
                    "  WHERE 1>0" + strWhere).Tables[0];
                // Joins the surviving IDs into "3,7,9" form; an empty result sends an empty
                // @CommIDs.
                if (dtComm.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtComm.Rows)
                    {
                        CommIDs += dr["CommID"].ToString() + ",";
                    }
                    CommIDs = CommIDs.Substring(0, CommIDs.Length - 1);
                }
                // Unlike the request-driven fields, the cost ID, ResultType, BuildType, SelResult
                // and PropertyType are fixed literals here; the user, communities, standard IDs,
                // StartDate (sent as @StaticDate) and EndMonth come from the request through
                // SqlText.
                string ExecuteSql = "exec Proc_HSPR_ParkingCollectionRate_Brataren_ForJob @UserCode='" + SqlText(Bp.LoginUserCode) + "',@CommIDs='" + SqlText(CommIDs) + "',@CorpCostIDs='" + 100000299 + "',@CorpStanIDs='" + SqlText(drPar["CorpStanIDs"].ToString()) + "',@StaticDate='" + SqlText(drPar["StartDate"].ToString()) + "',@ResultType='" + 0 + "', @BuildType = '',@SelResult='" + 0 + "' ,@EndMonth='" + SqlText(drPar["EndMonth"].ToString()) + "',@PropertyType='车位' ";
                dynamicParams = new DynamicParameters();
                dynamicParams.Add("@UserCode", Bp.LoginUserCode);
                dynamicParams.Add("@ReportName", "车位物业服务费收缴率报表");
                dynamicParams.Add("@ExecuteSQL", ExecuteSql);
                // The exec text is passed as @ExecuteSQL to Proc_Job_Begin under this report's
                // name; the method returns without waiting for the statistics.
                conn.Execute("Proc_Job_Begin", dynamicParams, commandTimeout: 120, commandType: CommandType.StoredProcedure);
            }
        }
        #endregion

        /// <summary>
        /// Null becomes "" and each single quote is doubled, so "a'b" becomes "a''b" inside a
        /// quoted literal.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// Keeps only digits and commas for unquoted IN lists: "12, 34;x" becomes "12,34".
        /// </summary>
        private static string SqlIdList(string value)
        {
            return new string((value ?? "").Where(c => (c >= '0' && c <= '9') || c == ',').ToArray());
        }

    }
}
