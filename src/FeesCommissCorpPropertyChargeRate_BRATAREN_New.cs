/*
 * Serves a property service fee receivables and collection-rate report, dispatched by an operation
 * name and a single-row DataTable of request values. StartCorpTask saves the request values as
 * key/value rows in Tb_Sys_LineUpParameter and creates or resets the user's Tb_Task progress row.
 * It then calls ExecuteCorpStat, which builds a filtered community list and passes an exec
 * statement for the report procedure to Proc_Job_Begin. TakeCorpProgress polls the task row and
 * calls Proc_Job_End once Curr reaches 100. The Load methods read the resulting tables, scoped to
 * the login user code, as EasyUI grid JSON, and every handler relies on the shared Bp login state
 * and connection strings.
 */
using Dapper;
using DapperExtensions;
using DBUtility;
using HM.DBUtility;
using Model;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;

namespace Libraries
{
    /// <summary>
    /// Report handler built on PubInfo; every operation returns a string, which is JSON for the
    /// readers and a flag for StartCorpTask.
    /// </summary>
    public class FeesCommissCorpPropertyChargeRate_BRATAREN_New : PubInfo
    {
        /// <summary>
        /// Routes OpType to one handler and returns its string; an OpType with no matching case
        /// returns the empty string.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string result = "";

            EasyUiTree Tree = new EasyUiTree();

            System.Data.DataSet ds = new System.Data.DataSet();

            // Row 0 is read before the switch, so an empty DataTable throws here even for an
            // unknown OpType.
            DataRow dr = Data.Rows[0];
            StringBuilder SQLStr = new StringBuilder();

            switch (OpType)
            {
                case "TakeCorpProgress": result = TakeCorpProgress(Data); break;
                case "LoadCorpData": result = LoadCorpData(Data);break;
                case "LoadCorpDataDetail": result = LoadCorpDataDetail(Data); break;
                case "StartCorpTask": result = StartCorpTask(Data); break;
                case "LoadDataDetail": result = LoadDataDetail(Data); break;
                case "LoadDataDetailSum": result = LoadDataDetailSum(Data); break;
                case "LoadLineUpParameter": result = LoadLineUpParameter(Data);break;
                    default: break;

            }

            return result;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal: O'Neil becomes
        /// O''Neil; null becomes "".
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps only digits and commas, for values placed unquoted in IN lists or comparisons:
        /// "12, 34;x" becomes "12,34", and "abc" becomes "".
        /// </summary>
        private static string SqlIdList(string value)
        {
            if (value == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if ((c >= '0' && c <= '9') || c == ',')
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }
        
        //物业服务费应收收入及收缴率
        private string LoadCorpData(DataTable Data)
        {
            // The filter always starts with the login user code, since the summary table holds
            // rows per user.
            DataRow dr = Data.Rows[0];
            int counts; int RecCount;
            string str = dr["hiIsSQLData"].ToString();
            string strWhereEx = " AND UserCode='" + Bp.LoginUserCode.ToString() + "'  ";

            // hiIsSQLData "-1" replaces the whole filter, user code included, with a condition no
            // row meets; Bp.LoginExcelSQL is left as it was.
            if (str == "-1") //无数据显示权限
            {
                //取出空数据集
                strWhereEx = " and 1<0";
            }
            else
            {
                if (Bp.LoginOrganCode != "01")
                {
                    // Outside organ code "01", a positive community ID restricts rows to ViewType
                    // 'Comm'; otherwise the requested ViewType and the login organ code apply.
                    if ((AppGlobal.StrToInt(Bp.LoginCommID)) > 0)
                    {
                        strWhereEx += " and ViewType = 'Comm'  ";
                    }
                    else
                    {
                        strWhereEx = strWhereEx + " and ViewType = '" + SqlText(dr["ViewType"].ToString()) + "' and OrganCode='" + Bp.LoginOrganCode + "'  ";
                    }
                }
                else
                {
                    strWhereEx = strWhereEx + " and ViewType = '" + SqlText(dr["ViewType"].ToString()) + "'  ";
                }

                // Any non-zero community ID, checked with != rather than >, also adds an exact
                // CommID match.
                if (AppGlobal.StrToInt(Bp.LoginCommID) != 0)
                {
                    strWhereEx = strWhereEx + " and CommID  = '" + Bp.LoginCommID + "' ";
                }

                // The finished filter is kept on Bp so later code in the same login context can
                // reuse the same scope.
                Bp.LoginExcelSQL = strWhereEx;
            }
            // Page and rows come from the request, the order is SortID and the key is IID; the
            // count outputs are not read.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out counts, out RecCount, strWhereEx.ToString(),
                Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "SortID", 0,
                "Tb_HSPR_FeesCommissCorpPropertyChargeRate_BRATAREN_New", "IID");

            var serialObject = JSONHelper.ToEasyUiGrid(ds);
            return serialObject;
        }


        //物业服务费应收收入及收缴率
        private string LoadDataDetail(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string hIID = dr["IID"].ToString();//主表ID
            string hDataType = dr["DataType"].ToString();
            string hIsActualSub = dr["IsActualSub"].ToString();
            // The cost IDs are reduced to digits and commas before they are placed in the IN list
            // below.
            string hCorpCostIDs = SqlIdList(dr["CorpCostIDs"].ToString());

            int counts;
            int RecCount;

            // In a community login, the requested CostIDs are looked up in the cost item table and
            // replaced by their CorpCostID values; if no row matches, the reduced request list
            // stays.
            if (AppGlobal.StrToInt(Bp.LoginCommID) != 0)
            {
                //根据项目为归口
                DBComTables.Charges.TbHSPRCostItem tbHSPRCostItem = new DBComTables.Charges.TbHSPRCostItem();
                tbHSPRCostItem.SQLEx = " and CostID in(" + hCorpCostIDs + ") ";
                DataTable tbHSPRCostItemDT = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref tbHSPRCostItem);
                if (tbHSPRCostItemDT.Rows.Count > 0)
                {
                    string strCorpCostIDs = "";
                    foreach (DataRow r in tbHSPRCostItemDT.Rows)
                    {
                        strCorpCostIDs += r["CorpCostID"].ToString() + ",";
                    }
                    // Drops the trailing comma; the loop ran at least once, so the string is never
                    // empty here. For two rows, "a,b," becomes "a,b".
                    strCorpCostIDs = strCorpCostIDs.Substring(0, strCorpCostIDs.Length - 1);
                    hCorpCostIDs = strCorpCostIDs;
                }
            }

            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                // hiIsSQLData "1" rebuilds the detail rows for this IID, data type and actual-sub
                // flag through the init procedure, with a 60-second timeout, before the read
                // below.
                if (dr["hiIsSQLData"].ToString() == "1")    //表中没有此明细数据则重新统计
                {
                    DynamicParameters Param = new DynamicParameters();
                    Param.Add("@CommID", Bp.LoginCommID);
                    Param.Add("@UserCode", Bp.LoginUserCode);
                    Param.Add("@IID", hIID);
                    Param.Add("@DataType", hDataType);
                    Param.Add("@IsActualSub", hIsActualSub);

                    conn.Execute("Proc_HSPR_FeesCommissCorpPropertyChargeRateDetail_New_BRATAREN_Init", Param, commandTimeout: 60, commandType: CommandType.StoredProcedure);

                }

            }
            // The read filters only by user code, not IID, so it returns whatever the last init
            // wrote for this user, sorted by FeesDueDate. The two out arguments are in swapped
            // order compared with the other calls, and neither is read.
            System.Data.DataSet ds = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out RecCount, out counts, " and UserCode = '" + Bp.LoginUserCode + "' ",
                Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "FeesDueDate", 0, "Tb_HSPR_FeesCommissCorpPropertyChargeRateDetail_New_BRATAREN", "IID");

            string serialObject = JSONHelper.ToEasyUiGrid(ds);

            return serialObject;
        }

        //物业服务费应收收入及收缴率
        private string LoadDataDetailSum(DataTable Data)
        {

            int counts;
            int RecCount;

            DataSet ds;

            // Returns a single grid row, page 1 of size 1, holding the total DealAmount of all the
            // user's detail rows; with no rows, SQL SUM yields NULL.
            ds = BaseGetData.GetDefinitionList(Bp.LoginSQLRpConnStr, out counts, out RecCount,
                1, 1, "DealAmount", 0, "select sum(DealAmount) as DealAmount from Tb_HSPR_FeesCommissCorpPropertyChargeRateDetail_New_BRATAREN where 1=1 and UserCode = '" + Bp.LoginUserCode + "'", "DealAmount");

            string serialObject = JSONHelper.ToEasyUiGrid(ds);

            return serialObject;
        }

        //物业服务费应收收入及收缴率(详细)
        private string LoadCorpDataDetail(DataTable Data)
        {

            DataRow dr = Data.Rows[0];
            int counts; int RecCount;
            // OrganCode uses a prefix LIKE, so "0102" also matches "010203". Year and Month are
            // reduced to digits and commas and inserted unquoted, and HousingType is fixed to a
            // single literal.
            string strWhereEx = " AND UserCode='" + SqlText(Bp.LoginUserCode.ToString()) + "' and OrganCode like '" + SqlText(dr["OrganCode"].ToString()) + "%' " +
                "and [Year] = " + SqlIdList(dr["Year"].ToString()) + "   and [Month] = " + SqlIdList(dr["Month"].ToString()) + " and HousingType = '综合' ";


            DataSet ds = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out counts, out RecCount, strWhereEx.ToString(),
                Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "SortID", 0,
                "View_HSPR_FeesCommissCorpChargeRateDetail_BRATAREN_Filter", "IID");

            var serialObject = JSONHelper.ToEasyUiGrid(ds);
            return serialObject;

        }


        //物业服务费应收收入及收缴率(执行统计)
        public string StartCorpTask(DataTable Data)
        {
            DataRow dr = Data.Rows[0];

            // This entity is stored only when the user has no task row of this name yet; Amount
            // 100 is the completion target that Curr is compared against in TakeCorpProgress.
            HM.Model.Task.Tb_Task taskentity = new HM.Model.Task.Tb_Task();
            taskentity.Id = Guid.NewGuid().ToString();
            taskentity.UserCode = Bp.LoginUserCode.ToString();
            taskentity.StartDate = DateTime.Now;
            taskentity.TaskName = ("物业服务费应收收入及收缴率(新)");
            taskentity.MessageInfo = "初始化报表";
            taskentity.SqlEx = "";
            taskentity.Amount = 100;
            taskentity.Curr = 0;

            // Removes earlier saved parameters for the same user, community, organ and function
            // name, so the inserts below replace the last set instead of adding to it.
            new HM.DBUtility.DbHelperSQLP(
                    Bp.LoginSQLRpConnStr).
                ExecuteSql(" delete Tb_Sys_LineUpParameter where UserCode='" + Bp.LoginUserCode + "' and CommID=" + Bp.LoginCommID + " and OgrinCode='" + Bp.LoginOrganCode + "' and FunctionName='FeesCommissCorpPropertyChargeRate_BRATAREN_New' ");

            for (int i = 0; i < Data.Columns.Count; i++)
            {

                // The column names are compared in upper case, so METHOD, Class or command are all
                // skipped; every other column becomes one saved row.
                if (Data.Columns[i].ColumnName.ToUpper() == "METHOD" || Data.Columns[i].ColumnName.ToUpper() == "CLASS" || Data.Columns[i].ColumnName.ToUpper() == "COMMAND")
                {
                    continue;
                }

                string sqlcom = " insert into Tb_Sys_LineUpParameter(IID,OgrinCode,CommID,FunctionName,UserCode,KeyName,ValueStr) ";
                sqlcom = sqlcom + "values(newid(),'" + Bp.LoginOrganCode + "'," + Bp.LoginCommID + ",'FeesCommissCorpPropertyChargeRate_BRATAREN_New'";
                // KeyName is the column name and ValueStr is the row-0 value, both quote-escaped;
                // a DBNull value is stored as "".
                sqlcom = sqlcom + " ,'" + Bp.LoginUserCode + "','" + SqlText(Data.Columns[i].ColumnName) + "','" + SqlText(Data.Rows[0][i].ToString()) + "')";             
                new HM.DBUtility.DbHelperSQLP(
                    Bp.LoginSQLRpConnStr).
                ExecuteSql(sqlcom);
            }



            IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr);
            // strTest is set to "true" on both paths, so the call returns "true" whenever no
            // exception occurs.
            string strTest = "true";
            // Looks up the task by user code and task name; if several rows match, only the first
            // is reused.
            System.Data.DataTable dtTask = new HM.DBUtility.DbHelperSQLP(
                    Bp.LoginSQLRpConnStr).
                Query("SELECT  * FROM Tb_Task WHERE UserCode='" + taskentity.UserCode.ToString() + "' AND TaskName='" + taskentity.TaskName.ToString() + "'").Tables[0];
            if (dtTask.Rows.Count == 0)
            {
                conn.Insert<HM.Model.Task.Tb_Task>(taskentity);
                strTest = "true";
            }
            else
            {
                // An existing task is reloaded by Id and reset to Curr 0 and not complete. Its Id
                // and original StartDate are kept, so the fresh entity above is discarded.
                string sql = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                var item = conn.Query<HM.Model.Task.Tb_Task>(sql,
                    new
                    {
                        Id = dtTask.Rows[0]["Id"].ToString()
                    }
                    ).SingleOrDefault();
                item.Curr = 0;
                item.IsComplete = 0;
                item.MessageInfo = "初始化报表";
                conn.Update(item);
            }

            // Queued only after the task row exists or has been reset, so TakeCorpProgress polls a
            // row that is already at Curr 0.
            ExecuteCorpStat(Data);

            return strTest;
        }

        //执行获取任务进度
        public string TakeCorpProgress(DataTable Data)
        {
            DataRow dr = Data.Rows[0];

            // Only the UserCode and TaskName of this entity feed the lookup below; the entity is
            // never saved.
            HM.Model.Task.Tb_Task taskentity = new HM.Model.Task.Tb_Task();
            taskentity.Id = Guid.NewGuid().ToString();
            taskentity.UserCode = Bp.LoginUserCode.ToString();
            taskentity.StartDate = DateTime.Now;
            taskentity.TaskName = ("物业服务费应收收入及收缴率(新)");

            System.Data.DataTable dtTask = new HM.DBUtility.DbHelperSQLP(
                    Bp.LoginSQLRpConnStr).
                Query("SELECT  * FROM Tb_Task WHERE UserCode='" + taskentity.UserCode.ToString() + "' AND TaskName='" + taskentity.TaskName.ToString() + "'").Tables[0];
            if (dtTask.Rows.Count > 0)
            {
                // When Curr reads 100, Proc_Job_End runs on every poll that sees it, not only the
                // first. The task rows are returned as JSON in every case, as an empty set when no
                // task exists.
                if (AppGlobal.StrToInt(dtTask.Rows[0]["Curr"].ToString()) == 100)
                {
                    using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
                    {
                        // The job name is the user code, an underscore and the task name; for user
                        // u01 it reads u01_ followed by the report title.
                        string strJob = Bp.LoginUserCode + "_物业服务费应收收入及收缴率(新)";

                        //调用存储过程执行结
                        DynamicParameters Param = new DynamicParameters();
                        Param.Add("@UserCode", Bp.LoginUserCode);
                        Param.Add("@JobName", strJob);
                        conn.Execute("Proc_Job_End", Param, commandTimeout: 120, commandType: CommandType.StoredProcedure);

                    }
                }
            }

            return JSONHelper.FromDataTable(dtTask);

        }

        private void ExecuteCorpStat(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // Cost IDs are reduced to digits and commas here, and may be replaced below.
            string strCorpCostIDs = SqlIdList(dr["CorpCostIDs"].ToString());

            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLRpConnStr))
            {
                DynamicParameters Param = new DynamicParameters();
                // A non-empty request hCommID, rather than the login community, triggers the same
                // CostID to CorpCostID mapping as in LoadDataDetail.
                if (dr["hCommID"].ToString() != "")
                {
                    //根据项目归口
                    DBComTables.Charges.TbHSPRCostItem tbHSPRCostItem = new DBComTables.Charges.TbHSPRCostItem();
                    tbHSPRCostItem.SQLEx = " and CostID in(" + strCorpCostIDs + ") ";
                    DataTable tbHSPRCostItemDT = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Read).HSPR_CostItem_Base_Filter(ref tbHSPRCostItem);
                    if (tbHSPRCostItemDT.Rows.Count > 0)
                    {
                        string strCorpCostIDs1 = "";
                        foreach (DataRow r in tbHSPRCostItemDT.Rows)
                        {
                            strCorpCostIDs1 += r["CorpCostID"].ToString() + ",";
                        }
                        strCorpCostIDs1 = strCorpCostIDs1.Substring(0, strCorpCostIDs1.Length - 1);
                        strCorpCostIDs = strCorpCostIDs1;
                    }
                }


                string str1 = "";//物业类型
                string str2 = "";//物业形态
                string str3 = "";//开发主体
                string str4 = "";//状态:
                string str5 = "";//收费方式
                string str6 = "";//销售服务类型
                string str7 = "";//均价
                string str8 = "";//竣工时间


                // Every optional filter stays "" when its column is empty or DBNull. PropertyType
                // (str1) is not used in the community query and goes straight to the report
                // procedure.
                if (!string.IsNullOrEmpty(dr["Wyyt"].ToString()))
                {
                    str2 = dr["Wyyt"].ToString();
                }
                if (!string.IsNullOrEmpty(dr["PropertyType"].ToString()))
                {
                    str1 = dr["PropertyType"].ToString();
                }
                if (!string.IsNullOrEmpty(dr["KfMain"].ToString()))
                {
                    str3 = dr["KfMain"].ToString();
                }
                if (!string.IsNullOrEmpty(dr["CommStatu"].ToString()))
                {
                    str4 = dr["CommStatu"].ToString();
                }
                if (!string.IsNullOrEmpty(dr["SfType"].ToString()))
                {
                    str5 = dr["SfType"].ToString();
                }
                if (!string.IsNullOrEmpty(dr["ServiesType"].ToString()))
                {
                    str6 = dr["ServiesType"].ToString();
                }
                if (!string.IsNullOrEmpty(dr["Pjdj"].ToString()))
                {
                    str7 = dr["Pjdj"].ToString();
                }
                if (!string.IsNullOrEmpty(dr["Jgsc"].ToString()))
                {
                    str8 = dr["Jgsc"].ToString();
                }

                // The community filter starts with the reduced CommIDs list; every later clause is
                // ANDed and tests BasicInfo columns through alias b.
                string CommID1 = " and a.CommID in(" + SqlIdList(dr["CommIDs"].ToString()) + ")";
                if (str3 != "")
                {
                    // KfMain loses its first character before splitting, so ",A,B" becomes
                    // 'A','B'. The form, state, charge-mode and service lists are split whole, so
                    // "X,Y" becomes 'X','Y'.
                    str3 = str3.Substring(1, str3.Length - 1);
                    string strstr3 = "";
                    for (int i = 0; i < str3.Split(',').Length; i++)
                    {
                        strstr3 = strstr3 + "'" + SqlText(str3.Split(',')[i]) + "',";
                    }
                    // Removes the final comma after the last quoted item.
                    strstr3 = strstr3.Substring(0, strstr3.Length - 1);
                    CommID1 = CommID1 + " and b.DevelopmentSubject  in(" + strstr3 + ")";
                }

                if (str2 != "")
                {
                    string strstr2 = "";
                    for (int i = 0; i < str2.Split(',').Length; i++)
                    {
                        strstr2 = strstr2 + "'" + SqlText(str2.Split(',')[i]) + "',";
                    }
                    strstr2 = strstr2.Substring(0, strstr2.Length - 1);
                    CommID1 = CommID1 + " and b.PropertyForm  in(" + strstr2 + ")";
                }
                if (str6 != "")
                {
                    string strstr6 = "";
                    for (int i = 0; i < str6.Split(',').Length; i++)
                    {
                        strstr6 = strstr6 + "'" + SqlText(str6.Split(',')[i]) + "',";
                    }
                    strstr6 = strstr6.Substring(0, strstr6.Length - 1);
                    CommID1 = CommID1 + " and b.SalesFieldService  in(" + strstr6 + ")";
                }
                if (str4 != "")
                {
                    string strstr4 = "";
                    for (int i = 0; i < str4.Split(',').Length; i++)
                    {
                        strstr4 = strstr4 + "'" + SqlText(str4.Split(',')[i]) + "',";
                    }
                    strstr4 = strstr4.Substring(0, strstr4.Length - 1);
                    CommID1 = CommID1 + " and b.StateProperty  in(" + strstr4 + ")";
                }
                if (str5 != "")
                {
                    string strstr5 = "";
                    for (int i = 0; i < str5.Split(',').Length; i++)
                    {
                        strstr5 = strstr5 + "'" + SqlText(str5.Split(',')[i]) + "',";
                    }
                    strstr5 = strstr5.Substring(0, strstr5.Length - 1);
                    CommID1 = CommID1 + " and b.ConventionalCharges   in(" + strstr5 + ")";
                }

                if (str7 != "")
                {
                    string strstr7 = "";
                    // Pjdj also loses its first character. Each comma item must hold low-high,
                    // because part [1] of the '-' split is read: ",1000-2000" gives HousePrice or
                    // CommercialPrice in [1000, 2000).
                    str7 = str7.Substring(1, str7.Length - 1);
                    for (int i = 0; i < str7.Split(',').Length; i++)
                    {

                        string Str7 = SqlText(str7.Split(',')[i].Split('-')[0]);
                        string Str8 = SqlText(str7.Split(',')[i].Split('-')[1]);


                        strstr7 = strstr7 + "(b.HousePrice >= '" + Str7 + "' and b.HousePrice < '" + Str8 + "') or (b.CommercialPrice >= '" + Str7 + "' and b.CommercialPrice < '" + Str8 + "') or";
                    }
                    // Cuts the trailing " or" left by the last range before the group is wrapped
                    // in parentheses.
                    strstr7 = strstr7.Substring(0, strstr7.Length - 3);
                    CommID1 = CommID1 + " and (" + strstr7 + ") ";
                }

                if (str8 != "")
                {
                    string strstr8 = "";
                    // Jgsc uses the same low-high format on years since ActualProperty. SQL
                    // DATEDIFF(year) counts calendar-year boundaries, so ",0-5" keeps communities
                    // whose boundary count is 0 through 4.
                    str8 = str8.Substring(1, str8.Length - 1);
                    for (int i = 0; i < str8.Split(',').Length; i++)
                    {
                        string Str7 = SqlText(str8.Split(',')[i].Split('-')[0]);
                        string Str8 = SqlText(str8.Split(',')[i].Split('-')[1]);

                        strstr8 = strstr8 + "(DATEDIFF(year,ActualProperty,getdate())  >= '" + Str7 + "' and DATEDIFF(year,ActualProperty,getdate())  < '" + Str8 + "' ) or";
                    }
                    strstr8 = strstr8.Substring(0, strstr8.Length - 3);
                    CommID1 = CommID1 + " and  (" + strstr8 + ")";
                }

                string strCommIDs = "";
                // The query runs on the charge read connection and joins BasicInfo in another
                // database. Conditions on b in the WHERE clause drop communities without a
                // BasicInfo row whenever any b filter is set.
                System.Data.DataTable dtCommID = new HM.DBUtility.DbHelperSQLP(
                        Bp.ContionString_Burst_Charge_Read).
                    Query("SELECT  A.CommID FROM Tb_HSPR_Community as a  left join HM_wygl_new_1853.dbo.Tb_HSPR_BasicInfo b on a.CommId =  b.CommId   WHERE 1>0" +  CommID1).Tables[0];
                if (dtCommID.Rows.Count > 0)
                {
                    foreach (DataRow r in dtCommID.Rows)
                    {
                        strCommIDs += r["CommID"].ToString() + ",";
                    }
                    // Matching CommIDs are joined with commas; with no match, strCommIDs stays ""
                    // and is still passed on.
                    strCommIDs = strCommIDs.Substring(0, strCommIDs.Length - 1);
                }

                //物业服务费应收收入及收缴率(新)
                string hExecuteSQL = "exec Proc_HSPR_FeesCommissCorpPropertyChargeRate_BRATAREN_New " +
                    "@UserCode='" + Bp.LoginUserCode + "',@CommIDs='" + strCommIDs + "',@CorpCostIDs='" + strCorpCostIDs + "',@CorpStanIDs='" + SqlText(dr["CorpStanIDs"].ToString()) +
                    "',@StaticDate='" + SqlText(dr["StartDate"].ToString()) + "',@ResultType='" + SqlText(dr["ResultType"].ToString()) +
                    "', @BuildType = '" + SqlText(dr["BuildType"].ToString()) +
                    "',@SelResult='" + SqlText(dr["SelResult"].ToString()) + "',@PropertyType='" + SqlText(str1) + "' ";

                //执行结算
                Param = new DynamicParameters();
                // The report name equals the task name used by StartCorpTask and TakeCorpProgress,
                // and the 120-second timeout covers only the queuing call.
                Param.Add("@UserCode", Bp.LoginUserCode);
                Param.Add("@ReportName", "物业服务费应收收入及收缴率(新)");
                Param.Add("@ExecuteSQL", hExecuteSQL);
                conn.Execute("Proc_Job_Begin", Param, commandTimeout: 120, commandType: CommandType.StoredProcedure);
            }
        }


        //获取参数列表
        private string LoadLineUpParameter(DataTable Data)
        {
            // Returns the key/value pairs saved by the last StartCorpTask for this user,
            // community, organ and function name, using the same four conditions as its delete.
            System.Data.DataTable dt = new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLRpConnStr).Query("select KeyName,ValueStr from Tb_Sys_LineUpParameter where UserCode='" + Bp.LoginUserCode + "' and CommID=" + Bp.LoginCommID + " and OgrinCode='" + Bp.LoginOrganCode + "' and FunctionName='FeesCommissCorpPropertyChargeRate_BRATAREN_New' ").Tables[0];
            return JSONHelper.FromDataTable(dt);

        }

    }
}
