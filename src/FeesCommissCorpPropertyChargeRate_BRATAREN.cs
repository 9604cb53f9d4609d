/*
 * Serves a report on property service fee receivables and collection rates. Operate sends each
 * request to a handler chosen by OpType, and every handler reads its inputs from the first row of
 * Data and returns JSON. Most handlers return an EasyUI grid page; TakeCorpProgress and
 * LoadLineUpParameter return plain table JSON. StartCorpTask saves the page inputs to
 * Tb_Sys_LineUpParameter and creates or resets a Tb_Task row. That row's SqlEx holds the job
 * statement built by ExecuteCorpStatStr. TakeCorpProgress reads that task row back, and
 * LoadCorpData, LoadDataDetail and LoadDataDetailSum read result tables whose rows are keyed by
 * the login UserCode. All methods share the Bp login context for user, organ, community and
 * connection strings, and SqlText and SqlIdList shape every request value that is spliced into SQL
 * text.
 */
using DBUtility;
using System;
using System.Data;
using System.Linq;
using System.Text;
using BusinessRule;
using DapperExtensions;
using DBComTables;
using DBComTables.Charges;
using Dapper;
using Newtonsoft.Json;
using System.Data.SqlClient;
using TypeRule;

namespace Libraries
{
    /// <summary>
    /// Report handler built on PubInfo; the Bp login context it reads is not declared in this
    /// class.
    /// </summary>
    public class FeesCommissCorpPropertyChargeRate_BRATAREN : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string retStr = "";

            EasyUiTree myTree = new EasyUiTree();
            DataSet ds = new DataSet();

            DataRow dr = Data.Rows[0];
            StringBuilder sb = new StringBuilder();
            switch (OpType)
            {
                case "TakeCorpProgress":
                    retStr = TakeCorpProgress(Data);
                    break;
                case "LoadCorpData":
                    retStr = LoadCorpData(Data);
                    break;
                case "LoadCorpDataDetail":
                    retStr = LoadCorpDataDetail(Data);
                    break;
                case "StartCorpTask":
                    retStr = StartCorpTask(Data);
                    break;
                case "LoadDataDetail":
                    retStr = LoadDataDetail(Data);
                    break;
                case "LoadDataDetailSum":
                    retStr = LoadDataDetailSum(Data);
                    break;
                   case "LoadLineUpParameter":
                    retStr = LoadLineUpParameter(Data);
                    break;
            }
            return retStr;
        }

        #region 物管费收缴
        /// <summary>
        /// Returns one grid page from the company-level result table. When hiIsSQLData is "-1", the
        /// WHERE text is replaced by a condition that is never true, so the page comes back empty.
        /// In that case no stored procedure runs and LoginExcelSQL is left as it was.
        /// </summary>
        private string LoadCorpData(DataTable Data)
        {
            int count; int records;
            DataRow dr = Data.Rows[0];
            var hiIsSQLData = dr["hiIsSQLData"].ToString();

            // Every branch keeps or replaces this user filter, so a user only ever pages through
            // rows tagged with their own UserCode.
            string sqlWhere = " AND UserCode='" + Bp.LoginUserCode.ToString() + "'  ";
            if (hiIsSQLData == "-1")
            {
                sqlWhere = " and 1<0"; //查询条件语句不返回任何东西
            }
            else
            {
                using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
                {
                    //执行存储过程
                    var parameters = new DynamicParameters();                 
                    parameters.Add("@UserCode", Bp.LoginUserCode);
                    // Runs the _End procedure for this user with no transaction and a 120-second
                    // timeout before the table is read.
                    conn.Execute("Proc_HSPR_FeesCommissCorpPropertyChargeRate_Brataren_End", parameters, null, 120, commandType: CommandType.StoredProcedure);
                }
                // For organ codes other than "01", a positive login CommID restricts rows to the
                // Comm view type. Otherwise the requested ViewType is used together with an exact
                // OrganCode match. Under "01" only the requested ViewType applies.
                if (Bp.LoginOrganCode != "01")
                {
                    if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
                    {
                        sqlWhere += " and ViewType = 'Comm'  ";
                    }
                    else
                    {
                        sqlWhere = sqlWhere + " and ViewType = '" + SqlText(dr["ViewType"].ToString()) + "' and OrganCode='" + Bp.LoginOrganCode + "'  ";
                    }
                }
                else
                {
                    sqlWhere = sqlWhere + " and ViewType = '" + SqlText(dr["ViewType"].ToString()) + "'  ";
                }
                // Any nonzero CommID adds an exact community match on top of the view-type filter.
                if (AppGlobal.StrToInt(Bp.LoginCommID) != 0)
                {
                    sqlWhere = sqlWhere + " and CommID  = '" + Bp.LoginCommID + "' ";
                }
                // EndMonth is parsed as an int, so only a number reaches the SQL text, and
                // non-numeric input throws FormatException. For example, EndMonth "6" yields
                // StatMonth <= 6 or StatMonth = 13.
                sqlWhere = sqlWhere + " and  ( StatMonth <= " + int.Parse(dr["EndMonth"].ToString()).ToString() + "  or StatMonth= 13 )";
                // Keeps the final filter text in the login context's LoginExcelSQL.
                Bp.LoginExcelSQL = sqlWhere;
            }

            // Pages the result table sorted by SortID, with IID as the key column, using the page
            // number and page size sent by the client.
            DataSet myds = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out count, out records, sqlWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "SortID", 0,
                        "Tb_HSPR_FeesCommissCorpPropertyChargeRate_BRATAREN", "IID");
            string retStr = JSONHelper.ToEasyUiGrid(myds);

            return retStr;
        }

        /// <summary>
        /// Returns a page of the user's detail rows. When hiIsSQLData is "1", the detail table is
        /// first refilled by the _Init procedure; for other values the rows already stored are
        /// paged again without recomputing.
        /// </summary>
        private string LoadDataDetail(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            var IID = dr["IID"].ToString();
            var DataType = dr["DataType"].ToString();
            var IsActualSub = dr["IsActualSub"].ToString();
            var CorpCostIDs = dr["CorpCostIDs"].ToString();
            // With a nonzero login CommID, the requested cost IDs are swapped for their CorpCostID
            // values. For example, "12, 15" becomes the list 12,15; if the lookup returns
            // CorpCostID 3 and 7, CorpCostIDs becomes "3,7". When no cost item matches, the
            // requested IDs pass through unchanged.
            if (AppGlobal.StrToInt(Bp.LoginCommID) != 0)
            {
                TbHSPRCostItem tbCost = new TbHSPRCostItem();
                tbCost.SQLEx = " and CostID in(" + SqlIdList(CorpCostIDs) + ") ";
                DataTable dtCost = new TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref tbCost);
                if (dtCost.Rows.Count > 0)
                {
                    string strCostCorpID = "";
                    foreach (DataRow drCost in dtCost.Rows)
                    {
                        strCostCorpID += drCost["CorpCostID"].ToString() + ",";
                    }
                    // Drops the trailing comma; the loop ran at least once because Rows.Count > 0.
                    strCostCorpID = strCostCorpID.Substring(0, strCostCorpID.Length - 1);
                    CorpCostIDs = strCostCorpID;
                }
            }
            IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr);
            if (dr["hiIsSQLData"].ToString() == "1")
            {
                var parameters = new DynamicParameters();
                parameters.Add("@CommID", Bp.LoginCommID);
                parameters.Add("@UserCode", Bp.LoginUserCode);
                parameters.Add("@IID", IID);
                parameters.Add("@CorpCostIDs", CorpCostIDs);
                parameters.Add("@DataType", DataType);
                parameters.Add("@IsActualSub", IsActualSub);
                // Passes the login community, user, row IID, cost IDs, DataType and IsActualSub to
                // the _Init procedure with a 60-second timeout.
                conn.Execute("Proc_HSPR_FeesCommissCorpPropertyChargeRateDetail_BRATAREN_Init", parameters, null, 60, commandType: CommandType.StoredProcedure);
            }

            int count; int records;
            // Reads back only this user's rows, ordered by FeesDueDate.
            DataSet myds = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out count, out records, " and UserCode = '" + Bp.LoginUserCode + "' ", Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "FeesDueDate", 0,
                        "Tb_HSPR_FeesCommissCorpPropertyChargeRateDetail_BRATAREN", "IID");
            string retStr = JSONHelper.ToEasyUiGrid(myds);
            return retStr;
        }

        /// <summary>
        /// Returns a single-row, single-page grid holding SUM(DealAmount) over this user's detail
        /// rows. SUM yields NULL when the user has no detail rows.
        /// </summary>
        private string LoadDataDetailSum(DataTable Data)
        {
            int count; int records;
            DataSet myds = BaseGetData.GetDefinitionList(Bp.LoginSQLRpConnStr, out count, out records, 1, 1, "DealAmount", 0,
                        @"select sum(DealAmount) as DealAmount from Tb_HSPR_FeesCommissCorpPropertyChargeRateDetail_BRATAREN where 1=1 and UserCode = '" + Bp.LoginUserCode + "'", "DealAmount");
            string retStr = JSONHelper.ToEasyUiGrid(myds);
            return retStr;
        }

        /// <summary>
        /// 汇总表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LoadCorpDataDetail(DataTable Data)
        {
            // Year and Month are parsed as ints before splicing, and OrganCode is matched as a
            // prefix. For example, "0102" matches "0102" and "010203". HousingType is fixed to one
            // literal value.
            int count; int records;
            DataRow dr = Data.Rows[0];
            string sqlWhere = " AND UserCode='" + SqlText(Bp.LoginUserCode.ToString()) + "' and OrganCode like '" + SqlText(dr["OrganCode"].ToString()) + "%' and [Year] = " + int.Parse(dr["Year"].ToString()).ToString() + "   and [Month] = " + int.Parse(dr["Month"].ToString()).ToString() + " and HousingType = '综合' ";

            DataSet myds = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out count, out records, sqlWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "SortID", 0,
                        "View_HSPR_FeesCommissCorpChargeRateDetail_BRATAREN_Filter", "IID");
            string retStr = JSONHelper.ToEasyUiGrid(myds);
            return retStr;
        }
        /// <summary>
        /// Queues the report job for the login user and returns "true" once the task row is
        /// written; exceptions from the database calls propagate to the caller.
        /// </summary>
        public string StartCorpTask(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            HM.Model.Task.Tb_Task t = new HM.Model.Task.Tb_Task();

            t.Id = Guid.NewGuid().ToString();
            t.UserCode = Bp.LoginUserCode.ToString();
            t.StartDate = System.DateTime.Now;
            t.TaskName = "物业服务费应收收入及收缴率";
            t.MessageInfo = "请稍后,正在进入报表统计通道...";
            // ExecuteCorpStatStr runs its own cost-item and community queries here, so the
            // community list is fixed when the task is queued.
            t.SqlEx = ExecuteCorpStatStr(Data);
            t.Amount = 100;
            t.Curr = 0;

            //删除上次模拟数据
            new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLRpConnStr).ExecuteSql("delete Tb_Sys_LineUpParameter where UserCode='" + Bp.LoginUserCode + "' and CommID=" + Bp.LoginCommID + " and OgrinCode='" + Bp.LoginOrganCode + "' and FunctionName='FeesCommissCorpPropertyChargeRate_BRATAREN' ");
            //记录页面参数
            for (int i = 0; i < Data.Columns.Count; i++)
            {
                // Column names are compared upper-cased, so METHOD, CLASS and COMMAND are skipped
                // in any letter case; every other column becomes one saved key/value row.
                if (Data.Columns[i].ColumnName.ToUpper() == "METHOD" || Data.Columns[i].ColumnName.ToUpper() == "CLASS" || Data.Columns[i].ColumnName.ToUpper() == "COMMAND")
                {
                    continue;
                }
                // A parameterized insert with a new key per row; each column opens and closes its
                // own connection.
                string sSql = " insert into Tb_Sys_LineUpParameter(IID,OgrinCode,CommID,FunctionName,UserCode,KeyName,ValueStr) ";
                sSql = sSql + " values(newid(),@OgrinCode,@CommID,'FeesCommissCorpPropertyChargeRate_BRATAREN'";
                sSql = sSql + " ,@UserCode,@KeyName,@ValueStr)";
                using (IDbConnection paramConn = new SqlConnection(Bp.LoginSQLRpConnStr))
                {
                    paramConn.Execute(sSql, new { OgrinCode = Bp.LoginOrganCode, CommID = Bp.LoginCommID, UserCode = Bp.LoginUserCode, KeyName = Data.Columns[i].ColumnName, ValueStr = Data.Rows[0][i].ToString() });
                }
            }


            //判断选中组织节点，得到执行管道号
            if (Bp.LoginOrganCode == TWSysNodeCode.BlocCode)//集团总
            {
                // A login at the BlocCode node selects pipe 2 and every other node selects pipe 1;
                // the same choice is repeated when an existing task is reset below.
                t.PipeCode = 2;
            }
            else//非集团总
            {
                t.PipeCode = 1;
            }

            IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr);
            string msg = "true";
            // A task is identified by user code plus task name. If rows already exist, the first
            // one is reused instead of adding another.
            DataTable dt = new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLRpConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + t.UserCode.ToString() + "' AND TaskName='" + t.TaskName.ToString() + "'").Tables[0];
            if (dt.Rows.Count <= 0)
            {
                // DapperExtensions inserts the new model, including the Guid Id generated above.
                conn.Insert<HM.Model.Task.Tb_Task>(t);
            }
            else
            {
                ///当前位置已执行
                string strSql = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                // Reloads the existing row as a typed model by Id; SingleOrDefault throws if more
                // than one row shares that Id.
                HM.Model.Task.Tb_Task tExecute = conn.Query<HM.Model.Task.Tb_Task>(strSql, new { Id = dt.Rows[0]["Id"].ToString() }).SingleOrDefault();

                // Clears progress, completion and the delete flag, and sets a new start time, so
                // the reused row starts over as a fresh job while keeping its Id.
                tExecute.Curr = 0;
                tExecute.IsComplete = 0;
                // ExecuteCorpStatStr runs a second time in this branch, and the SqlEx computed
                // into t above is not saved.
                tExecute.SqlEx = ExecuteCorpStatStr(Data);
                tExecute.StartDate = System.DateTime.Now;
                tExecute.IsDelete = 0;
                if (Bp.LoginOrganCode == TWSysNodeCode.BlocCode)//集团总
                {
                    tExecute.PipeCode = 2;
                }
                else//非集团总
                {
                    tExecute.PipeCode = 1;
                }
                tExecute.MessageInfo = "请稍后,正在进入报表统计通道...";
                conn.Update<HM.Model.Task.Tb_Task>(tExecute);
            }

            return msg;
        }

        /// <summary>
        /// Looks up task rows by the same user code and task name that StartCorpTask uses, and
        /// returns all matches as JSON for the page to poll.
        /// </summary>
        public string TakeCorpProgress(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            HM.Model.Task.Tb_Task t = new HM.Model.Task.Tb_Task();

            t.Id = Guid.NewGuid().ToString();
            t.UserCode = Bp.LoginUserCode.ToString();
            t.StartDate = System.DateTime.Now;
            t.TaskName = "物业服务费应收收入及收缴率";

            DataTable dt = new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLRpConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + t.UserCode.ToString() + "' AND TaskName='" + t.TaskName.ToString() + "'").Tables[0];
            string retStr = JSONHelper.FromDataTable(dt);
            return retStr;
        }
        /// <summary>
        /// 异步执行
        /// </summary>
        /// <param name="Data"></param>
        private void ExecuteCorpStat(DataTable Data)
        {
            // Builds the same job statement as ExecuteCorpStatStr but runs it directly. The
            // statement goes to the _begin procedure under the report name, and then _RunJob is
            // called for the user; both calls use a 120-second timeout.
            DataRow dr = Data.Rows[0];
            var CorpCostIDs = dr["CorpCostIDs"].ToString();//物管费科目代码
            var EndMonth = dr["EndMonth"].ToString();
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                var parameters = new DynamicParameters();
                // The cost-ID swap here depends on the request's hCommID being non-empty, whereas
                // LoadDataDetail checks the login CommID.
                if (dr["hCommID"].ToString() != "")
                {
                    TbHSPRCostItem tbCost = new TbHSPRCostItem();
                    tbCost.SQLEx = " and CostID in(" + SqlIdList(CorpCostIDs) + ") ";
                    DataTable dtCost = new TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref tbCost);
                    if (dtCost.Rows.Count > 0)
                    {
                        string strCostCorpID = "";
                        foreach (DataRow drCost in dtCost.Rows)
                        {
                            strCostCorpID += drCost["CorpCostID"].ToString() + ",";
                        }
                        strCostCorpID = strCostCorpID.Substring(0, strCostCorpID.Length - 1);
                        CorpCostIDs = strCostCorpID;
                    }
                }
                string Sql = "";

                string Wyyt = "";
                string propertyType = "";//物业类型:电梯类别
                string kfzt = "";
                string commstatu = "";
                string sftype = "";
                string Pjdj = "";
                string Jgsc = "";
                string servicetype = "";
                // Each optional filter stays "" when blank and adds no condition; a non-blank
                // value is quote-escaped before it is spliced.
                if (!string.IsNullOrEmpty(dr["Wyyt"].ToString()))
                {
                    Wyyt = SqlText(dr["Wyyt"].ToString());

                }
                if (!string.IsNullOrEmpty(dr["PropertyType"].ToString()))
                {
                    propertyType = SqlText(dr["PropertyType"].ToString());
                }
                if (!string.IsNullOrEmpty(dr["KfMain"].ToString()))
                {
                    kfzt = SqlText(dr["KfMain"].ToString());

                }
                if (!string.IsNullOrEmpty(dr["CommStatu"].ToString()))
                {
                    commstatu = SqlText(dr["CommStatu"].ToString());
                }
                if (!string.IsNullOrEmpty(dr["SfType"].ToString()))
                {
                    sftype = SqlText(dr["SfType"].ToString());
                }
                if (!string.IsNullOrEmpty(dr["ServiesType"].ToString()))
                {
                    servicetype = SqlText(dr["ServiesType"].ToString());
                }
                if (!string.IsNullOrEmpty(dr["Pjdj"].ToString()))
                {
                    Pjdj = SqlText(dr["Pjdj"].ToString());
                }
                if (!string.IsNullOrEmpty(dr["Jgsc"].ToString()))
                {
                    Jgsc = SqlText(dr["Jgsc"].ToString());
                }
                // The requested CommIDs list always applies and is reduced to parsed integers
                // first.
                Sql = " and a.CommID in(" + SqlIdList(dr["CommIDs"].ToString()) + ")";

                if (kfzt != "")
                {
                    Sql = Sql + " and b.DevelopmentSubject  = '" + kfzt + "'";
                }
                if (Wyyt != "")
                {
                    Sql = Sql + " and b.PropertyForm  = '" + Wyyt + "'";

                }
                if (servicetype != "")
                {
                    Sql = Sql + " and b.SalesFieldService  = '" + servicetype + "'";
                }
                if (commstatu != "")
                {
                    Sql = Sql + " and b.StateProperty  = '" + commstatu + "'";
                }
                if (sftype != "")
                {
                    Sql = Sql + " and b.ConventionalCharges  = '" + sftype + "'";
                }
                if (Pjdj != "")
                {
                    // Pjdj must be "low-high"; a value without '-' throws IndexOutOfRangeException
                    // at [1], and segments after the second are ignored. For example, "5000-8000"
                    // keeps communities whose house or commercial price is at least 5000 and below
                    // 8000.
                    string price1 = Pjdj.Split('-')[0];
                    string price2 = Pjdj.Split('-')[1];
                    Sql = Sql + " and ((b.HousePrice >= '" + price1 + "' and b.HousePrice < '" + price2 + "') or (b.CommercialPrice >= '" + price1 + "' and b.CommercialPrice < '" + price2 + "')) ";
                }
                if (Jgsc != "")
                {
                    string Jg1 = Jgsc.Split('-')[0];
                    string Jg2 = Jgsc.Split('-')[1];
                    // Jgsc is also "low-high", in whole years since ActualProperty. For example,
                    // "3-5" keeps communities from 3 years inclusive up to 5 years exclusive.
                    Sql = Sql + " and DATEDIFF(year,ActualProperty,getdate())  >= '" + Jg1 + "' and DATEDIFF(year,ActualProperty,getdate())  < '" + Jg2 + "' ";
                }



                string s = "";
                // Communities are read on the charge-read connection and left-joined to basic info
                // in a separately named database. Any b.* filter drops communities that have no
                // basic-info row, because NULL fails the comparison.
                DataTable xm = new HM.DBUtility.DbHelperSQLP(Bp.ContionString_Burst_Charge_Read).Query("SELECT  A.CommID FROM Tb_HSPR_Community as a  left join " + HM.DBUtility.PubConstant.DbName_Hm_wygl_new_1853 + ".dbo.Tb_HSPR_BasicInfo b on a.CommId =  b.CommId   WHERE 1>0" + Sql).Tables[0];

                if (xm.Rows.Count > 0)
                {
                    foreach (DataRow thisxm in xm.Rows)
                    {
                        s += thisxm["CommID"].ToString() + ",";
                    }
                    // s becomes a comma list of the matching CommIDs; with no match it stays ""
                    // and an empty @CommIDs is passed.
                    s = s.Substring(0, s.Length - 1);

                }

                // Every request value is quote-escaped inside its literal; s holds IDs from the
                // database, and propertyType was already escaped above.
                string executeSqLn = "exec Proc_HSPR_FeesCommissCorpPropertyChargeRate_Brataren_ForJob @UserCode='" + Bp.LoginUserCode + "',@CommIDs='" + s + "',@CorpCostIDs='" + SqlText(CorpCostIDs)
                      + "',@CorpStanIDs='" + SqlText(dr["CorpStanIDs"].ToString()) + "',@StaticDate='" + SqlText(dr["StartDate"].ToString())
                      + "',@ResultType='" + SqlText(dr["ResultType"].ToString()) + "', @BuildType = '" + SqlText(dr["BuildType"].ToString()) + "',@SelResult='" + SqlText(dr["SelResult"].ToString())
                      + "' ,@EndMonth='" + SqlText(dr["EndMonth"].ToString()) + "',@PropertyType='" + propertyType + "' ";

                parameters = new DynamicParameters();
                parameters.Add("@UserCode", Bp.LoginUserCode);
                parameters.Add("@ReportName", "物业服务费应收收入及收缴率");
                parameters.Add("@ExecuteSQL", executeSqLn);
                // Registers the statement text under the report name for this user before the job
                // is run.
                conn.Execute("Proc_HSPR_FeesCommissCorpPropertyChargeRate_Brataren_begin", parameters, null, 120, commandType: CommandType.StoredProcedure);

                parameters = new DynamicParameters();
                parameters.Add("@UserCode", Bp.LoginUserCode);
                conn.Execute("Proc_HSPR_FeesCommissCorpPropertyChargeRate_Brataren_RunJob", parameters, null, 120, commandType: CommandType.StoredProcedure);

            }
        }

        /// <summary>
        /// Applies exactly the same cost-ID swap and community filtering as ExecuteCorpStat.
        /// Instead of executing anything, it returns a Proc_Job_Begin statement that StartCorpTask
        /// stores in the task's SqlEx.
        /// </summary>
        private string ExecuteCorpStatStr(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            var CorpCostIDs = dr["CorpCostIDs"].ToString();//物管费科目代码
            var EndMonth = dr["EndMonth"].ToString();
            string resultStr = "";
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                var parameters = new DynamicParameters();
                if (dr["hCommID"].ToString() != "")
                {
                    TbHSPRCostItem tbCost = new TbHSPRCostItem();
                    tbCost.SQLEx = " and CostID in(" + SqlIdList(CorpCostIDs) + ") ";
                    DataTable dtCost = new TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref tbCost);
                    if (dtCost.Rows.Count > 0)
                    {
                        string strCostCorpID = "";
                        foreach (DataRow drCost in dtCost.Rows)
                        {
                            strCostCorpID += drCost["CorpCostID"].ToString() + ",";
                        }
                        strCostCorpID = strCostCorpID.Substring(0, strCostCorpID.Length - 1);
                        CorpCostIDs = strCostCorpID;
                    }
                }
                string Sql = "";

                string Wyyt = "";
                string propertyType = "";//物业类型:电梯类别
                string kfzt = "";
                string commstatu = "";
                string sftype = "";
                string Pjdj = "";
                string Jgsc = "";
                string servicetype = "";
                if (!string.IsNullOrEmpty(dr["Wyyt"].ToString()))
                {
                    Wyyt = SqlText(dr["Wyyt"].ToString());

                }
                if (!string.IsNullOrEmpty(dr["PropertyType"].ToString()))
                {
                    propertyType = SqlText(dr["PropertyType"].ToString());
                }
                if (!string.IsNullOrEmpty(dr["KfMain"].ToString()))
                {
                    kfzt = SqlText(dr["KfMain"].ToString());

                }
                if (!string.IsNullOrEmpty(dr["CommStatu"].ToString()))
                {
                    commstatu = SqlText(dr["CommStatu"].ToString());
                }
                if (!string.IsNullOrEmpty(dr["SfType"].ToString()))
                {
                    sftype = SqlText(dr["SfType"].ToString());
                }
                if (!string.IsNullOrEmpty(dr["ServiesType"].ToString()))
                {
                    servicetype = SqlText(dr["ServiesType"].ToString());
                }
                if (!string.IsNullOrEmpty(dr["Pjdj"].ToString()))
                {
                    Pjdj = SqlText(dr["Pjdj"].ToString());
                }
                if (!string.IsNullOrEmpty(dr["Jgsc"].ToString()))
                {
                    Jgsc = SqlText(dr["Jgsc"].ToString());
                }
                Sql = " and a.CommID in(" + SqlIdList(dr["CommIDs"].ToString()) + ")";

                if (kfzt != "")
                {
                    Sql = Sql + " and b.DevelopmentSubject  = '" + kfzt + "'";
                }
                if (Wyyt != "")
                {
                    Sql = Sql + " and b.PropertyForm  = '" + Wyyt + "'";

                }
                if (servicetype != "")
                {
                    Sql = Sql + " and b.SalesFieldService  = '" + servicetype + "'";
                }
                if (commstatu != "")
                {
                    Sql = Sql + " and b.StateProperty  = '" + commstatu + "'";
                }
                if (sftype != "")
                {
                    Sql = Sql + " and b.ConventionalCharges  = '" + sftype + "'";
                }
                if (Pjdj != "")
                {
                    string price1 = Pjdj.Split('-')[0];
                    string price2 = Pjdj.Split('-')[1];
                    Sql = Sql + " and ((b.HousePrice >= '" + price1 + "' and b.HousePrice < '" + price2 + "') or (b.CommercialPrice >= '" + price1 + "' and b.CommercialPrice < '" + price2 + "')) ";
                }
                if (Jgsc != "")
                {
                    string Jg1 = Jgsc.Split('-')[0];
                    string Jg2 = Jgsc.Split('-')[1];
                    Sql = Sql + " and DATEDIFF(year,ActualProperty,getdate())  >= '" + Jg1 + "' and DATEDIFF(year,ActualProperty,getdate())  < '" + Jg2 + "' ";
                }



                string s = "";
                DataTable xm = new HM.DBUtility.DbHelperSQLP(Bp.ContionString_Burst_Charge_Read).Query("SELECT  A.CommID FROM Tb_HSPR_Community as a  left join " + HM.DBUtility.PubConstant.DbName_Hm_wygl_new_1853 + ".dbo.Tb_HSPR_BasicInfo b on a.CommId =  b.CommId   WHERE 1>0" + Sql).Tables[0];

                if (xm.Rows.Count > 0)
                {
                    foreach (DataRow thisxm in xm.Rows)
                    {
                        s += thisxm["CommID"].ToString() + ",";
                    }
                    s = s.Substring(0, s.Length - 1);

                }

                string executeSqLn = "exec Proc_HSPR_FeesCommissCorpPropertyChargeRate_Brataren_ForJob @UserCode='" + Bp.LoginUserCode + "',@CommIDs='" + s + "',@CorpCostIDs='" + SqlText(CorpCostIDs)
                      + "',@CorpStanIDs='" + SqlText(dr["CorpStanIDs"].ToString()) + "',@StaticDate='" + SqlText(dr["StartDate"].ToString())
                      + "',@ResultType='" + SqlText(dr["ResultType"].ToString()) + "', @BuildType = '" + SqlText(dr["BuildType"].ToString()) + "',@SelResult='" + SqlText(dr["SelResult"].ToString())
                      + "' ,@EndMonth='" + SqlText(dr["EndMonth"].ToString()) + "',@PropertyType='" + propertyType + "' ";

                // Every single quote in the inner statement becomes the marker *9*, so the whole
                // statement fits inside the single-quoted @ExecuteSQL literal. For example,
                // @UserCode='u1' becomes @UserCode=*9*u1*9*. The marker has to be turned back into
                // quotes before the inner statement can run.
                executeSqLn = executeSqLn.Replace("'", "*9*");

                // The report name here equals the TaskName that StartCorpTask and TakeCorpProgress
                // use.
                resultStr = " exec Proc_Job_Begin @UserCode='" + Bp.LoginUserCode + "',@ReportName='物业服务费应收收入及收缴率',@ExecuteSQL='" + executeSqLn + "' ";
                return resultStr;
            }
        }

        /// <summary>
        /// 返回离线参数
        /// </summary>
        /// <returns></returns>
        private string LoadLineUpParameter(DataTable Data)
        {
            // Returns the key/value rows StartCorpTask saved for the same user, community, organ
            // code and function name, so the page can restore its last inputs; the result is empty
            // if nothing was saved.
            DataTable dt = new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLRpConnStr).Query("select KeyName,ValueStr from Tb_Sys_LineUpParameter where UserCode='" + Bp.LoginUserCode + "' and CommID=" + Bp.LoginCommID + " and OgrinCode='" + Bp.LoginOrganCode + "' and FunctionName='FeesCommissCorpPropertyChargeRate_BRATAREN' ").Tables[0];
            return JSONHelper.FromDataTable(dt);
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a T-SQL string literal. For example,
        /// a'b becomes a''b, and null becomes "".
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on commas, drops empty entries, trims and parses each entry as long, then
        /// rejoins. For example, " 12, ,15," becomes "12,15" and empty input gives "". A
        /// non-numeric entry throws FormatException, and a value beyond long range throws
        /// OverflowException.
        /// </summary>
        private static string SqlIdList(string value)
        {
            return string.Join(",", value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(id => long.Parse(id.Trim()).ToString()));
        }
        #endregion
    }
}
