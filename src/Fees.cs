/*
 * Routes fee-management requests, chosen by an operation-type string, to handlers that search,
 * generate, freeze, delete, reassign and adjust fees. Parameters come from the first row of a
 * DataTable. Each column is read only when it exists, and a missing column defaults to an empty
 * string or zero. Search handlers build a SQL filter fragment that starts with " and ", pass ID
 * text through SqlIDs and free text through SqlStr, then page the rows through BaseGetData and
 * return EasyUI grid JSON. Write handlers call TWBusinRule methods, stored procedures or worker
 * objects, and most answer with "true"/"false" strings, often as "true|message" or
 * "false|message".
 */
using BusinessRule;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// The class answers requests through its Operate override; the handlers below build filters,
    /// run business-rule calls and format replies for the switch in Operate.
    /// </summary>
    public class Fees : PubInfo
    {

        /// <summary>
        /// Matches OpType exactly and case-sensitively; an unmatched type falls to default and
        /// returns the empty string. Data must hold at least one row, because Rows[0] is read
        /// before any case runs, so an empty table throws instead of reaching a handler.
        /// </summary>
        public override string Operate(string OpType, System.Data.DataTable Data)
        {
            string strResult = "";
            EasyUiTree ET = new EasyUiTree();
            System.Data.DataSet ds = new DataSet();
            string errMsg;
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder sqlEx = new System.Text.StringBuilder();
            int page, rows;
            switch (OpType)
            {
                case "batchcrefees":
                    strResult = FeesBatchCre(Data);
                    break;
                case "onecustfees":
                    strResult = OneCustFeesSearch(Data);
                    break;
                case "IncidentFeesSearch":
                    // The incident search pairs a filter builder with its own pager. The SQL text
                    // is built first and then passed in, which lets one pager serve different
                    // filters.
                    strResult = IncidentFeesSearch(Data, IncidentFeesSearchSQL(Data));
                    break;
                case "feessearch": //费用查询
                    // "feessearch" and "feesbatchdelsearch" both page through FeesSearch, which
                    // appends an unpaid-only clause to whichever filter was built, as does
                    // "FeesAccoutDuedateSearch" below.
                    strResult = FeesSearch(Data, FeesSearchSQL(Data));
                    break;
                case "feesbatchdelsearch":
                    strResult = FeesSearch(Data, FeesBatchDelSearch(Data));
                    break;
                case "feescheck":
                    strResult = FeesCheck(Data);
                    break;
                case "FeesFreezeSearch":
                    strResult = FeesFreezeSearch(Data);
                    break;
                case "FeesFreeze":
                    strResult = FeesFreeze(Data);
                    break;
                case "FeesAccoutDuedateSearch":
                    strResult = FeesSearch(Data, FeesAccoutDuedateSearch(Data));
                    break;
                case "FeesAccoutDuedate":
                    strResult = FeesAccoutDuedate(Data);
                    break;
                case "FeesDelete":
                    strResult = FeesDelete(Data);
                    break;
                case "FeesMeterAddSearch":
                    strResult = FeesMeterAddSearch(Data);
                    break;
                case "FeesMeterAdd":
                    // CreData already returns a string, so ToString leaves it unchanged. The reply
                    // is "True" on success, or the exception message, stack trace and source
                    // joined together on failure.
                    strResult = CreData(Data).ToString();
                    break;

                case "FeesMeterFeesCre":
                    // errMsg starts empty, so a success without required auditing replies
                    // "true|!". With auditing on, FeesMeterFeesCre fills errMsg with its
                    // needs-audit text, giving "true|" plus that text plus "!". A false return,
                    // which FeesMeterFeesCre gives for any exception, maps to a fixed failure
                    // message.
                    errMsg = "";
                    if (FeesMeterFeesCre(Data, ref errMsg))
                    {
                        strResult = "true|" + errMsg + "!";
                    }
                    else
                    {
                        strResult = "false|入账失败!";
                    }
                    break;
                case "SearchFeesDetail":
                    strResult = SearchFeesDetail(Data);
                    break;
                case "FeesBatchCalc":
                    strResult = FeesBatchCalc(Data);
                    break;
                case "FeesIns":
                    strResult = FeesIns(Data);
                    break;
                case "FeesPeriodList":
                    strResult = FeesPeriodList(Data);
                    break;
                case "FeesAreaSearch"://费用面积调整查询
                    strResult = FeesAreaSearch(Data);
                    break;
                case "UpdateChargeArea"://费用面积调整
                    strResult = UpdateChargeArea(Data);
                    break;
                case "FeesDueSearch"://费用让账查询
                    strResult = FeesDueSearch(Data);
                    break;
                case "FeesDueSetting"://费用让账设置
                    strResult = FeesDueSetting(Data);
                    break;
                case "CostSplitSearch"://费用拆分
                    strResult = CostSplitSearch(Data);
                    break;
                default:
                    break;
            }
            return strResult;
        }

        /// <summary>
        /// 数字ID（列表）过滤，只保留数字、逗号、单引号和负号
        /// </summary>
        private static string SqlIDs(string value)
        {
            // Keeps only digits, commas, single quotes and minus signs, so an ID list like "12,a3"
            // becomes "12,3". Any other character, including spaces and letters, is dropped rather
            // than rejected. value must not be null, since Where enumerates it directly.
            string result = new string(value.Where(c => (c >= '0' && c <= '9') || c == ',' || c == '\'' || c == '-').ToArray());
            // Replace works on non-overlapping pairs, so "1---2" becomes "1--2" on the first pass
            // and "1-2" on the second. That is why this loops until no "--" pair is left.
            while (result.Contains("--"))
            {
                result = result.Replace("--", "-");
            }
            return result;
        }

        /// <summary>
        /// 字符串单引号转义
        /// </summary>
        private static string SqlStr(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal; for
            // example, a'b becomes a''b. The caller must add the surrounding quotes itself.
            return value.Replace("'", "''");
        }

        /// <summary>
        /// 费用面积调整查询
        /// </summary>
        public string FeesAreaSearch(DataTable Data)
        {
            // Reads optional date parts and ID filters from the first row and builds a filter
            // scoped to the login community. It then pages view_HSPR_Fees_SearchFeesAreaFilter
            // sorted by CustID, RoomID and CostID, with FeesID as the key column.
            DataRow dr = Data.Rows[0];
            int page, rows;
            string filter = "";
            string RoomID = "";
            string CustID = "";
            string BuildSNums = "";
            string CreYear1 = "";
            if (Data.Columns.Contains("CreYear1"))
            {
                CreYear1 = dr["CreYear1"].ToString();
            }
            string CreMonth1 = "";
            if (Data.Columns.Contains("CreMonth1"))
            {
                CreMonth1 = dr["CreMonth1"].ToString();
            }
            string CreDay1 = "";
            if (Data.Columns.Contains("CreDay1"))
            {
                CreDay1 = dr["CreDay1"].ToString();
            }
            string CreYear2 = "";
            if (Data.Columns.Contains("CreYear2"))
            {
                CreYear2 = dr["CreYear2"].ToString();
            }
            string CreMonth2 = "";
            if (Data.Columns.Contains("CreMonth2"))
            {
                CreMonth2 = dr["CreMonth2"].ToString();
            }
            string CreDay2 = "";
            if (Data.Columns.Contains("CreDay2"))
            {
                CreDay2 = dr["CreDay2"].ToString();
            }

            // Each date part goes from string to int and back to string, so CheckDate gets plain
            // numeric text; for example, "05" becomes 5 and then "5". Missing parts arrive as
            // empty strings, and what CheckDate makes of them is decided inside AppGlobal.
            int No_CreYear1 = AppGlobal.StrToInt(CreYear1.ToString());
            int No_CreMonth1 = AppGlobal.StrToInt(CreMonth1.ToString());
            int No_CreDay1 = AppGlobal.StrToInt(CreDay1.ToString());
            int No_CreYear2 = AppGlobal.StrToInt(CreYear2.ToString());
            int No_CreMonth2 = AppGlobal.StrToInt(CreMonth2.ToString());
            int No_CreDay2 = AppGlobal.StrToInt(CreDay2.ToString());
            string CreDate1 = AppGlobal.CheckDate(No_CreYear1.ToString(), No_CreMonth1.ToString(), No_CreDay1.ToString());
            string CreDate2 = AppGlobal.CheckDate(No_CreYear2.ToString(), No_CreMonth2.ToString(), No_CreDay2.ToString());

            // The community clause comes first, so each later condition can be appended with its
            // own leading " and "/" And ".
            filter = "  and CommID = " + Bp.LoginCommID + " ";

            //停车场
            string ParkIDs = "";
            if (Data.Columns.Contains("ParkIDs"))
            {
                ParkIDs = dr["ParkIDs"].ToString();
            }
            // ParkIDs and CostIDs are comma lists placed inside IN (...). SqlIDs strips every
            // character except digits, commas, quotes and minus signs before concatenation.
            if (ParkIDs != "")
            {
                filter = filter + " and ParkID in (" + SqlIDs(ParkIDs) + ") ";
            }
            //费用项
            string CostIDs = "";
            if (Data.Columns.Contains("CostIDs"))
            {
                CostIDs = dr["CostIDs"].ToString();
            }
            if (CostIDs != "")
            {
                filter = filter + " and CostID in (" + SqlIDs(CostIDs) + ") ";
            }
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = dr["RoomID"].ToString();
            }
            if (Data.Columns.Contains("CustID"))
            {
                CustID = dr["CustID"].ToString();
            }
            if (Data.Columns.Contains("BuildSNums"))
            {
                BuildSNums = dr["BuildSNums"].ToString();
            }
            // RoomID and CustID are exact matches and BuildSNums is an IN list. An empty value
            // adds no condition, so leaving all three out widens the search to the whole community
            // within the date range.
            if (RoomID.ToString() != "")
            {
                filter = filter + " And RoomID = " + SqlIDs(RoomID.ToString()) + " ";
            }
            if (CustID.ToString() != "")
            {
                filter = filter + " And CustID = " + SqlIDs(CustID.ToString()) + " ";
            }
            if (BuildSNums.ToString() != "")
            {
                filter = filter + " And BuildSNum in (" + SqlIDs(BuildSNums.ToString()) + ") ";
            }
            // The FeesDueDate range is applied in every case. BETWEEN makes both bounds inclusive,
            // and each bound is the quoted text returned by CheckDate.
            filter = filter + " and FeesDueDate between '" + CreDate1 + "' and '" + CreDate2 + "'";
            string selectTable = " view_HSPR_Fees_SearchFeesAreaFilter WITH(NOLOCK) ";
            // Convert.ToInt32 throws if the page or rows column is missing or not numeric, so
            // callers must send both columns with this request.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out page, out rows
                , filter.ToString(), Convert.ToInt32(dr["page"])
                , Convert.ToInt32(dr["rows"].ToString()), "CustID,RoomID,CostID",
                0, selectTable, "FeesID");

            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 费用面积调整
        /// </summary>
        public string UpdateChargeArea(DataTable Data)
        {
            // Runs Proc_Tb_HSPR_UpdateChargeArea for one fee and replies "true" only when the
            // procedure's out count is above zero. Reckon starts at 0, so no reported rows gives
            // "false".
            DataRow dr = Data.Rows[0]; string Result = ""; int Reckon = 0;
            SqlParameter[] parms = new SqlParameter[]{
                //FeesID 
                new SqlParameter("@FeesID",SqlDbType.BigInt),
                 //更新面积
                 new SqlParameter("@UpdateArea",SqlDbType.Decimal,9),
                //更新前的面积
                 new SqlParameter("@UpdateBeforeArea",SqlDbType.Decimal,9),
                //更新人
                 new SqlParameter("@UpdateUser",SqlDbType.NVarChar,20),
                  //更新原因
                 new SqlParameter("@UpdateReason",SqlDbType.Text)
            };
            // FeesID is given to the BigInt parameter as text, which ADO.NET converts when the
            // command runs. UpdateArea must be decimal text, because Convert.ToDecimal throws on
            // empty or non-numeric input.
            parms[0].Value = dr["FeesID"].ToString();
            parms[1].Value = Convert.ToDecimal(dr["UpdateArea"].ToString());
            // An empty UpdateBeforeArea is stored as 0 instead of failing conversion; for example,
            // "" gives 0 while "85.5" gives 85.5.
            parms[2].Value = string.IsNullOrEmpty(dr["UpdateBeforeArea"].ToString())? 0: Convert.ToDecimal(dr["UpdateBeforeArea"].ToString());
            // The updating user is taken from the login name, not from the request row.
            parms[3].Value = Bp.LoginUserName.ToString();
            parms[4].Value = dr["UpdateReason"].ToString();
            string selectTable = "[Proc_Tb_HSPR_UpdateChargeArea]";
            HM.DBUtility.DbHelperSQL.RunProcedure(selectTable, parms, out Reckon);
            if (Reckon > 0)
            {
                Result = "true";
            }
            else
            {
                Result = "false";
            }
            return Result;
        }




        #region 费用批量生成 ****************************************************


        /// <summary>
        /// 费用批量生成
        /// </summary>
        private string FeesBatchCre(DataTable Data)
        {
            // Validates a target year and month, then loads matching cost standard settings and
            // hands them to the workFees field w, which does the generation. It returns the first
            // validation message if either check fails. After the worker runs, it returns "true|"
            // plus the omitted-results text or "false|" plus the worker's error; otherwise it
            // returns the empty string left by the last check.
            DataRow dr = Data.Rows[0];
            string errMsg;
            //创建年月
            string CreYear1 = "";
            if (Data.Columns.Contains("CreYear1"))
            {
                CreYear1 = dr["CreYear1"].ToString();
            }
            string CreMonth1 = "";
            if (Data.Columns.Contains("CreMonth1"))
            {
                CreMonth1 = dr["CreMonth1"].ToString();
            }
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            int iCreYear1 = AppGlobal.StrToInt(CreYear1.ToString());
            int iCreMonth1 = AppGlobal.StrToInt(CreMonth1.ToString());
            int iYear = iCreYear1; int iMonth = iCreMonth1;
            string strCostIDs = "";
            if (Data.Columns.Contains("CostID"))
            {
                strCostIDs = dr["CostID"].ToString();                
            }
            string CustTypeName = "";
            if (Data.Columns.Contains("CustTypeName"))
            {
                CustTypeName = dr["CustTypeName"].ToString();                
            }
            //楼栋集合
            string BuildNames = "";
            if (Data.Columns.Contains("BuildNames"))
            {
                BuildNames = dr["BuildNames"].ToString();
            }
            string CostNames = "";
            if (Data.Columns.Contains("CostName"))
            {
                CostNames = dr["CostName"].ToString();
            }
            // The checks run in order: first the past-month rule in CheckFees_IsMonth, then the
            // closing check in RecknoFees_Check. Either non-empty message stops generation before
            // any settings are read.
            errMsg = CheckFees_IsMonth(CommID, iYear, iMonth, Bp.LoginSQLConnStr, strCostIDs);
            if (errMsg != "")
                return errMsg;
            errMsg = RecknoFees_Check(iYear, iMonth, Bp.LoginCommID, Bp.LoginSQLConnStr);
            if (errMsg != "")
                return errMsg;
            bool IsAuditing = AppGlobal.GetIsAuditing(AppGlobal.StrToInt(Bp.LoginCommID), TypeRule.TWAuditType.AllFees, Bp.LoginSQLConnStr);            
            // Cost standard settings are taken for the login community, optionally narrowed by
            // building numbers, a customer type and cost IDs.
            string filter = "  and CommID = " + Bp.LoginCommID + " ";

            //楼栋
            string BuildNum = "";
            if (Data.Columns.Contains("BuildSNums"))
            {
                BuildNum = dr["BuildSNums"].ToString();
            }
            if (BuildNum.ToString() != "")
            {
                filter = filter + " And BuildSNum in (" + SqlIDs(BuildNum.ToString()) + ") ";
            }
            
            //类型
            string CustTypeID = "";
            if (Data.Columns.Contains("CustTypeID"))
            {
                CustTypeID = dr["CustTypeID"].ToString();
            }
            if (CustTypeID.ToString() != "")
            {
                // A CustTypeID that StrToLong reads as 0 adds no condition. For example, "0"
                // passes the non-empty test above but yields 0, so every customer type is
                // included.
                if (AppGlobal.StrToLong(CustTypeID.ToString()) != 0)
                {
                    filter = filter + " And CustTypeID = " + SqlIDs(CustTypeID.ToString()) + " ";
                }               
            }
            if (strCostIDs.ToString() != "")
            {
                filter = filter + " And CostID in (" + SqlIDs(strCostIDs.ToString()) + ") ";
            }
            string filter1 = filter;
            DBComTables.Charges.TbHSPRCostStanSetting Table = new DBComTables.Charges.TbHSPRCostStanSetting();
            Table.SQLEx = filter1;
            // The filter travels in TbHSPRCostStanSetting.SQLEx, and
            // HSPR_CostStanSetting_Base_Filter returns the matching table on the login connection.
            // The table is passed by ref, as the rule method requires.
            System.Data.DataTable dtCostStanSetting = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CostStanSetting_Base_Filter(ref Table);
            //生成主从表 费用标准
            DataSet Result = new DataSet();
            // The settings are copied into a new DataSet so the source table can be disposed at
            // once. The worker receives only the copy.
            Result.Tables.Add(dtCostStanSetting.Copy());
            dtCostStanSetting.Dispose();

            // w is a single field on this instance, so every input is reassigned here before
            // dowork. ResultsOmit gets a fresh builder so text from an earlier run on the same
            // instance does not carry over.
            w.myDataSet = Result;
            w.SQLConnStr = Bp.LoginSQLConnStr;
            w.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            w.iCreYear1 = AppGlobal.StrToInt(CreYear1.ToString());
            w.iCreMonth1 = AppGlobal.StrToInt(CreMonth1.ToString());
            w.UserCode = Bp.LoginUserCode;
            w.UserRoles = Bp.LoginRoles;
            w.BuildNames = BuildNames.ToString();
            w.CustTypeName = CustTypeName;
            w.CostIDs = strCostIDs.ToString();
            w.CostNames = CostNames.ToString();
            w.bIsAuditing = IsAuditing;
            w.ResultsOmit = new StringBuilder("");
            w.dowork();
            // State 2 with non-empty omitted-results text gives "true|text". State 3 gives
            // "false|" plus ErrMsg. Any other outcome, including State 2 with empty text, leaves
            // errMsg as the empty string returned by RecknoFees_Check.
            if (w.State == 2)
            {
                if (w.ResultsOmit.ToString() != "")
                {
                    errMsg = "true|" + w.ResultsOmit.ToString();
                }
            };
            if (w.State == 3)
            {
                errMsg = "false|" + w.ErrMsg.ToString();
            };
            return errMsg;
        }


        /// <summary>
        /// 费用检验 生成往月收费
        /// </summary>
        private string CheckFees_IsMonth(int iCommID, int iYear, int iMonth, string SQLConnStr
            ,string strCostIDs
            )
        {
            // Returns a past-month message only when HSPR_FeesOffSet_Check is true for the given
            // month and HSPR_CostItem_CheckIsCre is false for the cost IDs. In every other case it
            // returns "".
            bool FeesOffSet = false;
            //新增费项 是否创立 
            bool IsCre = new TWBusinRule(SQLConnStr).HSPR_CostItem_CheckIsCre(iCommID, strCostIDs);

            string errMsg = "";
            // year*100+month folds both parts into one number; for example, year 0 and month 0
            // give 0, which skips the check and returns "". Any positive year passes this test,
            // and CheckDate then handles whatever month value was sent.
            if (iYear * 100 + iMonth > 0)
            {

                // The month is represented by its first day and compared against the current
                // system time by the business rule.
                System.DateTime dtChange = AppGlobal.CheckDate(iYear, iMonth, 1);
                System.DateTime dtSysdate = System.DateTime.Now;
                FeesOffSet = new TWBusinRule(SQLConnStr).HSPR_FeesOffSet_Check(iCommID, dtSysdate, dtChange);
                if (FeesOffSet && !IsCre)
                {
                    errMsg = "不能操作往月的费用!";
                }
                else
                {
                    FeesOffSet = false; errMsg = "";
                }
            }
            return errMsg;
        }


        /// <summary>
        /// 费用检验 没有进行财务扎账
        /// </summary>
        private string RecknoFees_Check(int iYear, int iMonth, string CommID, string ConnStr)
        {
            // Asks HSPR_RecknoFees_Check whether a closing exists between day 1 at 00:00:00 and
            // day 31 at 23:59:59 of the given month, with both bounds built as text by
            // CheckDateTime. How CheckDateTime treats day 31 in a shorter month is decided inside
            // AppGlobal. Year and month must both be nonzero, or the check is skipped and "" is
            // returned.
            bool IsReckno = false;
            string errMsg = "";
            if (iYear != 0 && iMonth != 0)
            {
                int iCommID = AppGlobal.StrToInt(CommID);
                string strDate = AppGlobal.CheckDateTime(iYear.ToString(), iMonth.ToString(), "1", "0", "0", "0");
                string strDate2 = AppGlobal.CheckDateTime(iYear.ToString(), iMonth.ToString(), "31", "23", "59", "59");
                IsReckno = new TWBusinRule(ConnStr).HSPR_RecknoFees_Check(iCommID, strDate, strDate2);
                if (IsReckno)
                {
                    errMsg = strDate + "到" + strDate2 + "期间内已经财务扎账！";
                }
            }

            return errMsg;
        }





        #endregion

        #region 单住户收费入账

        /// <summary>
        /// 获取单住户未入账费用
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string OneCustFeesSearch(DataTable Data)
        {
            // Lists fees of the login community whose IsCharge is null or 0, narrowed by cost
            // list, customer, room and HandID. It reads through HSPR_Fees_Base_Filter on
            // ContionString_Burst_Charge_Main and returns the whole table as EasyUI JSON with its
            // row count as the total, without paging.
            string CustID = "";
            string RoomID = "";
            string CostID = "";
            string HandID = "";
            System.Text.StringBuilder strSQL = new StringBuilder();
            DataRow dr = Data.Rows[0];
            // isnull(IsCharge,0) makes a NULL IsCharge count as unpaid, so such rows are listed
            // too.
            strSQL.Append("  and CommID = " + Bp.LoginCommID + " and isnull(IsCharge,0) = 0 ");
            if (Data.Columns.Contains("CustID"))
            {
                CustID = dr["CustID"].ToString();
            }
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = dr["RoomID"].ToString();
            }
            if (Data.Columns.Contains("CostID"))
            {
                CostID = dr["CostID"].ToString();
            }
            if (Data.Columns.Contains("HandID"))
            {
                HandID = dr["HandID"].ToString();
            }

            // CostID is an IN list, while CustID, RoomID and HandID are added only when StrToLong
            // gives a nonzero value; for example, HandID "0" adds nothing.
            if (CostID.ToString() != "")
            {
                strSQL.Append(" And CostID in( " + SqlIDs(CostID.ToString()) + " )");
            }
            //客户ID
            if (AppGlobal.StrToLong(CustID.ToString()) != 0)
            {
                strSQL.Append(" And CustID = " + SqlIDs(CustID.ToString()) + " ");
            }
            //房屋编号
            if (AppGlobal.StrToLong(RoomID.ToString()) != 0)
            {
                strSQL.Append(" And RoomID = " + SqlIDs(RoomID.ToString()) + " ");
            }
            if (AppGlobal.StrToLong(HandID.ToString()) != 0)
            {
                strSQL.Append(" And HandID = " + SqlIDs(HandID.ToString()) + " ");
            }
            DBComTables.Charges.TbHSPRFees Table = new DBComTables.Charges.TbHSPRFees();
            // Without a CustID or RoomID string, SQLEx becomes " and 1<0", which no row meets. The
            // call then returns an empty table rather than every unpaid fee in the community.
            if (CustID != "" || RoomID != "")
            {
                Table.SQLEx = strSQL.ToString();
            }
            else
            {
                Table.SQLEx = " and 1<0";
            }
            DataTable dtTable = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_Fees_Base_Filter(ref Table);
            string strResult = JSONHelper.DataTableToEasyUiJson(dtTable.Rows.Count, dtTable);
            return strResult;
        }




        #endregion

        /// <summary>
        /// 频发事件账单查询SQL
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string IncidentFeesSearchSQL(DataTable Data)
        {
            // Builds a filter of the login community plus an optional exact IncidentID. An empty
            // IncidentID leaves the whole community, and IncidentFeesSearch then lists paid and
            // unpaid fees alike.
            string IncidentID = string.Empty;

            DataRow dr = Data.Rows[0];
            string filter = "  and CommID = " + Bp.LoginCommID + " ";

            if (Data.Columns.Contains("IncidentID"))
            {
                IncidentID = dr["IncidentID"].ToString();
            }

            if (IncidentID != string.Empty)
            {
                filter = filter + " And IncidentID = " + SqlIDs(IncidentID.ToString()) + " ";
            }

            return filter;
        }

        /// <summary>
        /// 费用查询SQL
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesSearchSQL(DataTable Data)
        {
            // Builds the main fee search filter from the first row. If none of RoomID, CustID and
            // BuildSNums is given, it adds RoomID = 0 And CustID = 0, which narrows the search to
            // rows with both set to zero instead of listing the whole community.
            string RoomID = "";
            string CustID = "";
            string CostID = "";
            string ParkID = "";
            string BuildSNums = "";
            DataRow dr = Data.Rows[0];//第一行
            if (Data.Columns.Contains("CustID"))
            {
                CustID = dr["CustID"].ToString();
            }

            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = dr["RoomID"].ToString();
            }
            if (Data.Columns.Contains("CostID"))
            {
                CostID = dr["CostID"].ToString();
            }
            if (Data.Columns.Contains("ParkID"))
            {
                ParkID = dr["ParkID"].ToString();
            }
            if (Data.Columns.Contains("BuildSNums"))
            {
                BuildSNums = dr["BuildSNums"].ToString();
            }

            string commid = Bp.LoginCommID;
            // When the login community is "0" or empty, the community is taken from the first six
            // characters of CustID; for example, CustID "123456789" gives 123456. CustID then
            // needs at least six characters, or Substring throws.
            if (commid == "0" || commid == "")
            {
                commid = SqlIDs(CustID.Substring(0, 6));
            }
            string strSQL = "  and CommID = " + commid + " ";
            if (RoomID.ToString() == "" && CustID.ToString() == "" && string.IsNullOrEmpty(BuildSNums))
            {
                strSQL += (" And RoomID = 0 And CustID = 0 ");
            }
            else
            {
                if (RoomID.ToString() != "")
                {
                    strSQL = strSQL + " And RoomID = " + SqlIDs(RoomID.ToString()) + " ";
                }
                if (CustID.ToString() != "")
                {
                    strSQL = strSQL + " And CustID = " + SqlIDs(CustID.ToString()) + " ";
                }
                if (!string.IsNullOrEmpty(BuildSNums))
                {
                    strSQL = strSQL + " And BuildSNum in (" + SqlIDs(BuildSNums.ToString()) + ") ";
                }
            }

            // CostID and ParkID are exact matches here, not lists. They apply whether or not the
            // room/customer guard above was used.
            if (CostID.ToString() != "")
            {
                strSQL = strSQL + " And CostID = " + SqlIDs(CostID.ToString()) + " ";
            }
            if (ParkID.ToString() != "")
            {
                strSQL = strSQL + " And ParkID = " + SqlIDs(ParkID.ToString()) + " ";
            }

            return strSQL;            
        }

        /// <summary>
        /// 费用查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesSearch(DataTable Data, string strSQL)
        {
            // Appends "And IsCharge = 0 " so only unpaid fees are listed, then pages
            // view_HSPR_Fees_SearchFilter. The appended clause has no leading space; the builders
            // passed to this method end in a space or a closing quote, which keeps the SQL tokens
            // apart.
            int page, rows;
            DataRow dr = Data.Rows[0];
            strSQL += "And IsCharge = 0 ";

            string selectTable = "view_HSPR_Fees_SearchFilter WITH(NOLOCK) ";

            // With no login connection string and no corp ID, the first four characters of a
            // CustID longer than four characters select a connection through GetConnStr, which is
            // stored into Bp.LoginSQLConnStr. Only on this path is the CustID column read without
            // a column check. The paging call below is given ContionString_Burst_Charge_Main.
            if (Bp.LoginSQLConnStr == "")
            {
                if (Bp.LoginCorpID == "")
                {
                    if (dr["CustID"].ToString().Length > 4)
                    {
                        string commid = dr["CustID"].ToString().Substring(0, 4);
                        Bp.LoginSQLConnStr = new TWBusinRule().GetConnStr(commid);
                    }
                }
            }
            DataSet ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out page, out rows
                , strSQL.ToString(), Convert.ToInt32(dr["page"])
                , Convert.ToInt32(dr["rows"].ToString()), "CustID,RoomID,CostID", 0, selectTable, "FeesID");
            
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 频发账单查询
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="strSQL"></param>
        /// <returns></returns>
        private string IncidentFeesSearch(DataTable Data, string strSQL)
        {
            // Pages the same view and ordering as FeesSearch but appends the always-true "And 1=1
            // ". Paid fees therefore stay in the results.
            int page, rows;
            DataRow dr = Data.Rows[0];
            strSQL += "And 1=1 ";

            string selectTable = "view_HSPR_Fees_SearchFilter WITH(NOLOCK) ";

            DataSet ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out page, out rows
                , strSQL.ToString(), Convert.ToInt32(dr["page"])
                , Convert.ToInt32(dr["rows"].ToString()), "CustID,RoomID,CostID", 0, selectTable, "FeesID");
            
            return JSONHelper.ToEasyUiGrid(ds);
        }

        #region 费用批量删除
        /// <summary>
        /// 费用批量删除查询语句
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesBatchDelSearch(DataTable Data)
        {
            // Builds the filter for fees eligible for batch deletion. It keeps fees with IsCharge,
            // IsBank, IsFreeze, IsProperty and IsPrec all null or 0 and DebtsAmount above zero,
            // within an inclusive FeesDueDate range, optionally narrowed by room, customer, HandID
            // and cost list.
            string RoomID = "";
            string CustID = "";
            string HandID = "";
            string CostIDs = "";
            DataRow dr = Data.Rows[0];
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            string CreYear1 = "";
            if (Data.Columns.Contains("CreYear1"))
            {
                CreYear1 = dr["CreYear1"].ToString();
            }
            string CreMonth1 = "";
            if (Data.Columns.Contains("CreMonth1"))
            {
                CreMonth1 = dr["CreMonth1"].ToString();
            }
            string CreDay1 = "";
            if (Data.Columns.Contains("CreDay1"))
            {
                CreDay1 = dr["CreDay1"].ToString();
            }
            string CreYear2 = "";
            if (Data.Columns.Contains("CreYear2"))
            {
                CreYear2 = dr["CreYear2"].ToString();
            }
            string CreMonth2 = "";
            if (Data.Columns.Contains("CreMonth2"))
            {
                CreMonth2 = dr["CreMonth2"].ToString();
            }
            string CreDay2 = "";
            if (Data.Columns.Contains("CreDay2"))
            {
                CreDay2 = dr["CreDay2"].ToString();
            }

            int No_CreYear1 = AppGlobal.StrToInt(CreYear1.ToString());
            int No_CreMonth1 = AppGlobal.StrToInt(CreMonth1.ToString());
            int No_CreDay1 = AppGlobal.StrToInt(CreDay1.ToString());
            int No_CreYear2 = AppGlobal.StrToInt(CreYear2.ToString());
            int No_CreMonth2 = AppGlobal.StrToInt(CreMonth2.ToString());
            int No_CreDay2 = AppGlobal.StrToInt(CreDay2.ToString());
            string CreDate1 = AppGlobal.CheckDate(No_CreYear1.ToString(), No_CreMonth1.ToString(), No_CreDay1.ToString());
            string CreDate2 = AppGlobal.CheckDate(No_CreYear2.ToString(), No_CreMonth2.ToString(), No_CreDay2.ToString());

            string filter = "  and CommID = " + CommID.ToString() + " ";
            // isnull(...,0) makes NULL flags count as 0, so rows that never had a flag set are
            // still eligible. isnull(DebtsAmount,0) > 0 excludes fees with nothing owed.
            filter += " and isnull(IsCharge,0) = 0 and isnull(IsBank,0) = 0 and isnull(IsFreeze,0) = 0 and isnull(IsProperty,0) = 0 and isnull(IsPrec,0) = 0 and isnull(DebtsAmount,0) > 0 ";
            if (Data.Columns.Contains("CustID"))
            {
                CustID = dr["CustID"].ToString();
            }
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = dr["RoomID"].ToString();
            }
            if (Data.Columns.Contains("HandID"))
            {
                HandID = dr["HandID"].ToString();
            }
            if (Data.Columns.Contains("CostIDs"))
            {
                CostIDs = dr["CostIDs"].ToString();
            }
            if (RoomID.ToString() != "")
            {
                filter = filter + " And RoomID = " + SqlIDs(RoomID.ToString()) + " ";
            }
            if (CustID.ToString() != "")
            {
                filter = filter + " And CustID = " + SqlIDs(CustID.ToString()) + " ";
            }
            
            // HandID is written as the number StrToLong parsed, not as raw input. Text that parses
            // to 0 adds no condition.
            if (HandID != "" && AppGlobal.StrToLong(HandID.ToString()) != 0)
            {
                filter = filter + " And HandID = " + AppGlobal.StrToLong(HandID.ToString()).ToString() + " ";
            }
            string strCostIDs = CostIDs.ToString();
            if(strCostIDs != "")
            {
                filter = filter + " and CostID in (" + SqlIDs(strCostIDs) + ") ";
            }
            filter = filter + " and FeesDueDate between '" + CreDate1 + "' and '" + CreDate2 + "'";
            return filter;
        }

        /// <summary>
        /// 改费用截至日期搜索
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesAccoutDuedateSearch(DataTable Data)
        {
            // Uses the same eligibility flags as FeesBatchDelSearch, but the date range applies to
            // AccountsDueDate, and a CostIDs value of only whitespace is ignored instead of
            // producing an empty IN list.
            string RoomID = "";
            string CustID = "";
            string HandID = "";
            string CostIDs = "";
            DataRow dr = Data.Rows[0];
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            string CreYear1 = "";
            if (Data.Columns.Contains("CreYear1"))
            {
                CreYear1 = dr["CreYear1"].ToString();
            }
            string CreMonth1 = "";
            if (Data.Columns.Contains("CreMonth1"))
            {
                CreMonth1 = dr["CreMonth1"].ToString();
            }
            string CreDay1 = "";
            if (Data.Columns.Contains("CreDay1"))
            {
                CreDay1 = dr["CreDay1"].ToString();
            }
            string CreYear2 = "";
            if (Data.Columns.Contains("CreYear2"))
            {
                CreYear2 = dr["CreYear2"].ToString();
            }
            string CreMonth2 = "";
            if (Data.Columns.Contains("CreMonth2"))
            {
                CreMonth2 = dr["CreMonth2"].ToString();
            }
            string CreDay2 = "";
            if (Data.Columns.Contains("CreDay2"))
            {
                CreDay2 = dr["CreDay2"].ToString();
            }
            if (Data.Columns.Contains("CostIDs"))
            {
                CostIDs = dr["CostIDs"].ToString();
            }
            int No_CreYear1 = AppGlobal.StrToInt(CreYear1.ToString());
            int No_CreMonth1 = AppGlobal.StrToInt(CreMonth1.ToString());
            int No_CreDay1 = AppGlobal.StrToInt(CreDay1.ToString());
            int No_CreYear2 = AppGlobal.StrToInt(CreYear2.ToString());
            int No_CreMonth2 = AppGlobal.StrToInt(CreMonth2.ToString());
            int No_CreDay2 = AppGlobal.StrToInt(CreDay2.ToString());
            string CreDate1 = AppGlobal.CheckDate(No_CreYear1.ToString(), No_CreMonth1.ToString(), No_CreDay1.ToString());
            string CreDate2 = AppGlobal.CheckDate(No_CreYear2.ToString(), No_CreMonth2.ToString(), No_CreDay2.ToString());
            string filter = "  and CommID = " + CommID.ToString() + " ";
            filter += " and isnull(IsCharge,0) = 0 and isnull(IsBank,0) = 0 and isnull(IsFreeze,0) = 0 and isnull(IsProperty,0) = 0 and isnull(IsPrec,0) = 0 and isnull(DebtsAmount,0) > 0 ";
            if (Data.Columns.Contains("CustID"))
            {
                CustID = dr["CustID"].ToString();
            }
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = dr["RoomID"].ToString();
            }
            if (Data.Columns.Contains("HandID"))
            {
                HandID = dr["HandID"].ToString();
            }
            if (RoomID.ToString() != "")
            {
                filter = filter + " And RoomID = " + SqlIDs(RoomID.ToString()) + " ";
            }
            if (CustID.ToString() != "")
            {
                filter = filter + " And CustID = " + SqlIDs(CustID.ToString()) + " ";
            }
            if (HandID != "" && AppGlobal.StrToLong(HandID.ToString()) != 0)
            {
                filter = filter + " And HandID = " + AppGlobal.StrToLong(HandID.ToString()).ToString() + " ";
            }
            if (!string.IsNullOrWhiteSpace(CostIDs))
            {
                filter = filter + " and CostID in (" + SqlIDs(CostIDs) + ") ";
            }
            filter = filter + " and AccountsDueDate between '" + CreDate1 + "' and '" + CreDate2 + "'";
            return filter;
        }
        #endregion

        #region 费用修改
        /// <summary>
        /// 费用修改查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesMeterAddSearch(DataTable Data)
        {
            // Pages view_HSPR_FeesMeterAdd_Filter for the login community and user with
            // OwnerCustID > 0, sorted and keyed by IID. These are the same criteria
            // FeesMeterFeesCre uses when it turns rows into audit details.
            int page, rows;
            DataRow dr = Data.Rows[0];
            //录入标记
            string IsSearch = "";
            if (Data.Columns.Contains("IsSearch"))
            {
                IsSearch = dr["IsSearch"].ToString();
            }
            string filter = " and CommID = " + Bp.LoginCommID + " and UserCode = '" + Bp.LoginUserCode + "' and OwnerCustID > 0 " ;
            // IsSearch "-1" replaces the whole filter with " and 1<0", so the grid comes back
            // empty.
            if (IsSearch == "-1")
            {
                filter = " and 1<0";
            }
            string TableName = "view_HSPR_FeesMeterAdd_Filter";
            DataSet ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out page, out rows
            , filter.ToString(), Convert.ToInt32(dr["page"])
            , Convert.ToInt32(dr["rows"].ToString()), "IID", 0, TableName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 费用修改
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CreData(DataTable Data)
        {
            // Collects meter adjustment parameters and widens the selected room list with the
            // rooms of a building. It then stores the rooms under a new upload ID and calls
            // HSPR_FeesMeterAdd_Cre. Any exception is caught and returned as text, so a caller
            // sees something other than "True" on failure.
            try
            {
                int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                string UserCode = Bp.LoginUserCode;
                DataRow dr = Data.Rows[0];
                string MeterType = "";//表计类型
                if (Data.Columns.Contains("MeterType"))
                {
                    MeterType = dr["MeterType"].ToString();
                }
                string MeterPrice = "";//补差单价
                if (Data.Columns.Contains("MeterPrice"))
                {
                    MeterPrice = dr["MeterPrice"].ToString();
                }
                string CostID = "";//费用ID
                if (Data.Columns.Contains("CostID"))
                {
                    CostID = dr["CostID"].ToString();
                }
                string CreYear1 = "";//年
                if (Data.Columns.Contains("CreYear1"))
                {
                    CreYear1 = dr["CreYear1"].ToString();
                }
                string CreMonth1 = "";//月
                if (Data.Columns.Contains("CreMonth1"))
                {
                    CreMonth1 = dr["CreMonth1"].ToString();
                }

                string RegionSNum = "";//分区单号
                if (Data.Columns.Contains("RegionSNum"))
                {
                    RegionSNum = dr["RegionSNum"].ToString();
                }
                string CustTypeID = "";//客户类型ID
                if (Data.Columns.Contains("CustTypeID"))
                {
                    CustTypeID = dr["CustTypeID"].ToString();
                }
                string ChargeTypeID = "";//收费类型ID
                if (Data.Columns.Contains("ChargeTypeID"))
                {
                    ChargeTypeID = dr["ChargeTypeID"].ToString();
                }
                string CustID = "";//业主ID
                if (Data.Columns.Contains("CustID"))
                {
                    CustID = dr["CustID"].ToString();
                }
                string RoomID = "";//房屋ID
                if (Data.Columns.Contains("RoomID"))
                {
                    RoomID = dr["RoomID"].ToString();
                }
                string SelRoomIDs = "";//房屋ID集合
                if (Data.Columns.Contains("SelRoomIDs"))
                {
                    // Pipes become commas and the first character is dropped; for example,
                    // "|12|15" becomes ",12,15" and then "12,15".
                    SelRoomIDs = dr["SelRoomIDs"].ToString().Replace("|",",");
                    if (SelRoomIDs.Length > 0)
                    {
                        SelRoomIDs = SelRoomIDs.Substring(1, SelRoomIDs.Length - 1);
                    }
                }
                string BuildSNum = "";
                if (Data.Columns.Contains("BuildSNum"))
                {
                    BuildSNum = dr["BuildSNum"].ToString();
                }
                //按楼栋产生
                if (BuildSNum != "")
                {
                    // BuildSNum is matched as a quoted string, escaped by SqlStr. Only rooms with
                    // IsDelete = 0 in the login community are taken.
                    string filter = " and IsDelete = 0 and CommID = " + Bp.LoginCommID + " and BuildSNum = '" + SqlStr(BuildSNum) + "' ";
                    
                    DBComTables.House.TbHSPRRoom Table = new DBComTables.House.TbHSPRRoom();
                    Table.SQLEx = filter;
                    System.Data.DataTable dtRoom = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Room_Base_Filter(ref Table);
                    if (dtRoom.Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow drRoom in dtRoom.Rows)
                        {
                            // Wrapping both sides in commas makes the match exact, so room 5 is
                            // not mistaken for part of 15. With "12,15", room 15 is skipped and
                            // room 20 is appended, giving "12,15,20".
                            if (("," + SelRoomIDs + ",").IndexOf("," + drRoom["RoomID"].ToString() + ",") < 0)
                            {
                                SelRoomIDs = SelRoomIDs + "," + drRoom["RoomID"].ToString();
                            }
                        }
                    }
                }

                // Numeric parameters are parsed with AppGlobal helpers, so an absent column
                // reaches the procedure as whatever those helpers return for empty text.
                int iMeterType = AppGlobal.StrToInt(MeterType);
                decimal dMeterPrice = AppGlobal.StrToDec(MeterPrice);
                long iCostID = AppGlobal.StrToLong(CostID);
                int iCreYear1 = AppGlobal.StrToInt(CreYear1);
                int iCreMonth1 = AppGlobal.StrToInt(CreMonth1);
                int iRegionSNum = AppGlobal.StrToInt(RegionSNum.ToString());
                long iCustTypeID = AppGlobal.StrToLong(CustTypeID.ToString());
                long iChargeTypeID = AppGlobal.StrToLong(ChargeTypeID.ToString());
                long iCustID = AppGlobal.StrToLong(CustID.ToString());
                long iRoomID = AppGlobal.StrToLong(RoomID.ToString());

                // A fresh GUID labels this request: InsRoomID stores the room list under it, and
                // the same UploadID and user code are passed to HSPR_FeesMeterAdd_Cre, so both
                // calls refer to the same upload.
                string UploadID = System.Guid.NewGuid().ToString();
                string UploadUserCode = Bp.LoginUserCode;
                string SelRoomIDs_New = SelRoomIDs.ToString();//房屋集合

                AppGlobal.InsRoomID(SelRoomIDs_New, UploadUserCode, UploadID, Bp.ContionString_Burst_Charge_Main);

                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesMeterAdd_Cre(
                      CommID, UserCode, iMeterType, dMeterPrice
                    , iCostID, iCreYear1, iCreMonth1
                    , iRegionSNum, iCustTypeID, iChargeTypeID
                    , iCustID, iRoomID, UploadUserCode, UploadID
                    );

                return "True";
            }
            catch (Exception esee)
            {
                return esee.Message + esee.StackTrace + esee.Source;
            }
        }

        /// <summary>
        /// Posts meter adjustments in three steps. It inserts an AllFees audit request, approves it
        /// at once when financial auditing is off, and turns each matching HSPR_FeesMeterAdd_Filter
        /// row into an audit detail. Without auditing, it then audits each detail. Returns true
        /// unless an exception occurs, and Result receives the needs-audit text only when auditing
        /// is on.
        /// </summary>
        private bool FeesMeterFeesCre(DataTable Data, ref string Result)
        {
            try
            {
                DataRow dr = Data.Rows[0];
                /////费用项
                string CostID = "";
                if (Data.Columns.Contains("CostID"))
                {
                    CostID = dr["CostID"].ToString();
                }
                string CreYear1 = "";//年
                if (Data.Columns.Contains("CreYear1"))
                {
                    CreYear1 = dr["CreYear1"].ToString();
                }
                string CreMonth1 = "";//月
                if (Data.Columns.Contains("CreMonth1"))
                {
                    CreMonth1 = dr["CreMonth1"].ToString();
                }
                string MeterType = "";//表计类型
                if (Data.Columns.Contains("MeterType"))
                {
                    MeterType = dr["MeterType"].ToString();
                }
                string MeterPrice = "";//补差单价
                if (Data.Columns.Contains("MeterPrice"))
                {
                    MeterPrice = dr["MeterPrice"].ToString();
                }
                string CostName = "";         //费用名称
                if (Data.Columns.Contains("CostName"))
                {
                    CostName = dr["CostName"].ToString();
                }

                int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                int iCreYear1 = AppGlobal.StrToInt(CreYear1.ToString());
                int iCreMonth1 = AppGlobal.StrToInt(CreMonth1.ToString());
                string StrCostIDs = CostID.ToString();
                bool IsAuditing = AppGlobal.GetIsAuditing(AppGlobal.StrToInt(Bp.LoginCommID),
                    TypeRule.TWAuditType.AllFees, Bp.LoginSQLConnStr);
                long AuditID = 0, IID = 0;
                int iCreateType = 4;
                long iCostID = AppGlobal.StrToLong(CostID.ToString());

                // The reason summarises meter type, price, year/month and cost name. Text longer
                // than 250 characters is cut to its first 250 and "...等" is appended; for example,
                // 300 characters become 250 plus that suffix.
                StringBuilder Reason = new StringBuilder("");
                Reason.Append("表计类型：" + MeterType);
                Reason.Append("/补差单价：" + MeterPrice);
                Reason.Append("/年月：" + CreYear1 + "年" + CreMonth1 + "月");
                Reason.Append("/费用：" + CostName);
                if (Reason.Length > 250)
                {
                    Reason = new StringBuilder(Reason.ToString().Substring(0, 250) + "...等");
                }

                #region 第1步 产生申请记录
                //添加审核(客户费用入账)
                DBComTables.Charges.TbHSPRAuditingFees Table = new DBComTables.Charges.TbHSPRAuditingFees();
                // Year and month fill CreYear, CreYear1 and CreYear2 and the matching month fields
                // alike, so the request spans a single month. CreateType is fixed at 4 for this
                // path.
                Table.AuditID = 0;
                Table.AuditType = BusinessRule.TypeRule.TWAuditType.AllFees;
                Table.BCreUserCode = Bp.LoginUserCode;
                Table.BCreDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                Table.BCreRange = Reason.ToString();
                Table.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                Table.CostID = iCostID;
                Table.CreYear = iCreYear1;
                Table.CreMonth = iCreMonth1;
                Table.CreYear1 = iCreYear1;
                Table.CreMonth1 = iCreMonth1;
                Table.CreYear2 = iCreYear1;
                Table.CreMonth2 = iCreMonth1;
                Table.CreateType = iCreateType;
                // The returned AuditID links the approval in step 2, every detail row in step 3
                // and the final per-detail audit.
                AuditID = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_AuditingFees_Base_Insert(ref Table);
                #endregion

                #region 第2步 审核同意
                // With auditing off, result code 1 is sent with the login user and roles. This
                // approves the request before its details exist; the details are then audited one
                // by one below.
                if (!IsAuditing)//如果没有开启财务审核，直接自动 
                {
                    int iResult = 1;
                    new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditingFees_Audit(AuditID, iResult
                        , Bp.LoginUserCode, Bp.LoginRoles
                        );
                }
                #endregion

                #region 第3步 产生费用标准明细及费用
                //将录入的费用明细，固化成申请中的明细记录
                string get_strQuery = " and CommID = " + Bp.LoginCommID + " and UserCode = '" + Bp.LoginUserCode + "' and OwnerCustID > 0 " ;
                DataTable get_dtSource = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesMeterAdd_Filter(get_strQuery);
                // One detail object is reused for every row: each iteration overwrites its fields
                // before the insert, and AuditID is set once before the loop.
                DBComTables.Charges.TbHSPRAuditingFeesDetail tableFeesDetail = new DBComTables.Charges.TbHSPRAuditingFeesDetail();
                tableFeesDetail.AuditID = AuditID;
                foreach (System.Data.DataRow dr1 in get_dtSource.Rows)
                {
                    tableFeesDetail.CommID = AppGlobal.StrToInt(dr1["CommID"].ToString());
                    tableFeesDetail.CostID = AppGlobal.StrToLong(dr1["CostID"].ToString());
                    tableFeesDetail.CustID = AppGlobal.StrToLong(dr1["OwnerCustID"].ToString());
                    tableFeesDetail.RoomID = AppGlobal.StrToLong(dr1["RoomID"].ToString());
                    tableFeesDetail.FeesDueDate = dr1["FeesDueDate"].ToString();
                    tableFeesDetail.FeesStateDate = dr1["LastListDate"].ToString();
                    tableFeesDetail.FeesEndDate = dr1["ListDate"].ToString();
                    // Each detail uses the Dosage formula, with CalcAmount from TotalDosage,
                    // CalcStan from Price and DueAmount from Amount. FeesDueDate also fills
                    // AccountsDueDate, and LastListDate and ListDate become the period start and
                    // end.
                    tableFeesDetail.DueAmount = AppGlobal.StrToDec(dr1["Amount"].ToString());
                    tableFeesDetail.StanFormula = BusinessRule.TypeRule.TWStanFormula.Dosage;
                    tableFeesDetail.CalcAmount = dr1["TotalDosage"].ToString();
                    tableFeesDetail.CalcStan = dr1["Price"].ToString();
                    tableFeesDetail.CorpStanID = 0;
                    tableFeesDetail.StanID = 0;
                    tableFeesDetail.HandID = 0;
                    tableFeesDetail.MeterSign = "";
                    tableFeesDetail.ChargeCycle = 0;
                    tableFeesDetail.AccountsDueDate = dr1["FeesDueDate"].ToString();
                    // Memo starts empty, so the first test takes the else branch and each later
                    // one appends with "|". For example, StartDegree 10, EndDegree 25, Dosage 15,
                    // ExtraDosage 0, OldDosage 0, TotalDosage 15 and Price 2 give
                    // "StartDegree:10|EndDegree:25|Dosage:15|ExtraDosage:0|OldDosage:0|TotalDosage:15|Price:2".
                    string Memo = "";
                    if (Memo != "")
                    {
                        Memo = Memo + "|StartDegree:" + dr1["StartDegree"].ToString();
                    }
                    else
                    {
                        Memo = "StartDegree:" + dr1["StartDegree"].ToString();
                    }
                    if (Memo != "")
                    {
                        Memo = Memo + "|EndDegree:" + dr1["EndDegree"].ToString();
                    }
                    else
                    {
                        Memo = "EndDegree:" + dr1["EndDegree"].ToString();
                    }
                    if (Memo != "")
                    {
                        Memo = Memo + "|Dosage:" + dr1["Dosage"].ToString();
                    }
                    else
                    {
                        Memo = "Dosage:" + dr1["Dosage"].ToString();
                    }
                    if (Memo != "")
                    {
                        Memo = Memo + "|ExtraDosage:" + dr1["ExtraDosage"].ToString();
                    }
                    else
                    {
                        Memo = "ExtraDosage:" + dr1["ExtraDosage"].ToString();
                    }
                    if (Memo != "")
                    {
                        Memo = Memo + "|OldDosage:" + dr1["OldDosage"].ToString();
                    }
                    else
                    {
                        Memo = "OldDosage:" + dr1["OldDosage"].ToString();
                    }
                    if (Memo != "")
                    {
                        Memo = Memo + "|TotalDosage:" + dr1["TotalDosage"].ToString();
                    }
                    else
                    {
                        Memo = "TotalDosage:" + dr1["TotalDosage"].ToString();
                    }
                    if (Memo != "")
                    {
                        Memo = Memo + "|Price:" + dr1["Price"].ToString();
                    }
                    else
                    {
                        Memo = "Price:" + dr1["Price"].ToString();
                    }
                    tableFeesDetail.StanMemo = Memo;
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_AuditingFeesDetail_Base_Insert(ref tableFeesDetail);
                }
                get_dtSource.Dispose();
                //将明细转化成主表数据
                if (!IsAuditing)
                {
                    DBComTables.Charges.TbHSPRAuditingFeesDetail Table1 = new DBComTables.Charges.TbHSPRAuditingFeesDetail();
                    Table1.SQLEx = " and AuditID = " + AuditID.ToString() + " ";
                    System.Data.DataTable dtDetail = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_AuditingFeesDetail_Base_Filter(ref Table1);
                    foreach (System.Data.DataRow dr1 in dtDetail.Rows)
                    {
                        IID = AppGlobal.StrToLong(dr1["IID"].ToString());
                        if (IID != 0)
                        {
                            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_AuditingFeesDetail_Audit
                                (IID, AuditID);
                        }
                    }
                    dtDetail.Dispose();
                }
                #endregion

                if (IsAuditing)
                {
                    Result = "补差入账需要审核!";
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the empty string for any input and reads nothing from Data.
        /// </summary>
        private string FeesSporadic(DataTable Data)
        {
            return "";
        }
        #endregion

        #region 费用冻结
        /// <summary>
        /// 费用冻结查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesFreezeSearch(DataTable Data)
        {
            // Pages fees with IsCharge = 0 in view_HSPR_Fees_FreezeFilter, sorted by RoomID,
            // FeesDueDate and CostSNum. The range runs from day 1 of the start month to day 31 of
            // the end month, as composed by CheckDate.
            int page, rows;
            DataRow dr = Data.Rows[0];
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            string CreYear1 = "";
            if (Data.Columns.Contains("CreYear1"))
            {
                CreYear1 = dr["CreYear1"].ToString();
            }
            int No_CreYear1 = AppGlobal.StrToInt(CreYear1.ToString());
            string CreMonth1 = "";
            if (Data.Columns.Contains("CreMonth1"))
            {
                CreMonth1 = dr["CreMonth1"].ToString();
            }
            int No_CreMonth1 = AppGlobal.StrToInt(CreMonth1.ToString());
            string CreYear2 = "";
            if (Data.Columns.Contains("CreYear2"))
            {
                CreYear2 = dr["CreYear2"].ToString();
            }
            int No_CreYear2 = AppGlobal.StrToInt(CreYear2.ToString());
            string CreMonth2 = "";
            if (Data.Columns.Contains("CreMonth2"))
            {
                CreMonth2 = dr["CreMonth2"].ToString();
            }
            int No_CreMonth2 = AppGlobal.StrToInt(CreMonth2.ToString());
            string sModleDate = AppGlobal.CheckDate(No_CreYear1.ToString(), No_CreMonth1.ToString(), "1");
            string eModleDate = AppGlobal.CheckDate(No_CreYear2.ToString(), No_CreMonth2.ToString(), "31");
            string filter = "  and CommID = " + Bp.LoginCommID + " ";
            string RoomID = "";
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = dr["RoomID"].ToString();
            }
            if (RoomID.ToString() != "")
            {
                filter = filter + " And RoomID = " + SqlIDs(RoomID.ToString()) + " ";
            }
            string CustID = "";
            if (Data.Columns.Contains("CustID"))
            {
                CustID = dr["CustID"].ToString();
            }
            if (CustID.ToString() != "")
            {
                filter = filter + " And CustID = " + SqlIDs(CustID.ToString()) + " ";
            }
            string CostIDs = "";
            if (Data.Columns.Contains("CostIDs"))
            {
                CostIDs = dr["CostIDs"].ToString();
            }
            if (CostIDs != "")
            {
                filter = filter + " and CostID in (" + SqlIDs(CostIDs) + ") ";
            }
            filter = filter + " and FeesDueDate between '" + sModleDate + "' and '" + eModleDate + "'";
            string SelFreeze = "";
            if (Data.Columns.Contains("SelFreeze"))
            {
                SelFreeze = dr["SelFreeze"].ToString();
            }
            string IsFreeze1 = SelFreeze.ToString();
            // SelFreeze, when given, is parsed to an int, so only a number reaches the IsFreeze
            // condition; an empty value lists frozen and unfrozen fees together.
            if (IsFreeze1 != "")
            {
                filter = filter + " And IsFreeze = " + AppGlobal.StrToInt(IsFreeze1).ToString() + " ";
            }
            filter += " And IsCharge = 0 ";

            // The finished filter is stored in Bp.LoginExcelSQL before the page is read, so it
            // holds the conditions of this latest search.
            Bp.LoginExcelSQL = filter;

            string TableName = "view_HSPR_Fees_FreezeFilter";
            string ConnString = string.Empty;
            ConnString = Bp.ContionString_Burst_Charge_Main;
            DataSet ds = BaseGetData.GetList(ConnString, out page, out rows
                , filter.ToString(), Convert.ToInt32(dr["page"])
                , Convert.ToInt32(dr["rows"].ToString()), "RoomID ,FeesDueDate ,CostSNum ", 0, TableName, "FeesID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 费用冻结设置
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesFreeze(DataTable Data)
        {
            // Freezes or unfreezes each fee in the AllFees JSON according to unFreeze: "0" freezes
            // each row with a nonzero FeesID, and "1" unfreezes rows that also have a nonzero
            // FreezeID. Any other unFreeze value makes no call and returns "". An exception stops
            // the loop after the calls already made and returns the matching failure text.
            string strResult = "";
            string unFreeze = "";
            DataRow dr = Data.Rows[0];
            if (Data.Columns.Contains("unFreeze"))
            {
                unFreeze = dr["unFreeze"].ToString();
            }
            string FrzReason = "";
            if (Data.Columns.Contains("FrzReason"))
            {
                FrzReason = dr["FrzReason"].ToString();
            }
            string UserCode = Bp.LoginUserCode;
            // JsonToDataTable runs before the try, so a missing AllFees column or unreadable JSON
            // throws out of this method rather than producing a failure message.
            System.Data.DataTable TB = JSONHelper.JsonToDataTable(dr["AllFees"].ToString());
            try
            {
                foreach (DataRow dr1 in TB.Rows)
                {
                    long FeesID1 = AppGlobal.StrToLong(dr1["FeesID"].ToString());
                    // FreezeID is read on every row in both modes, so each JSON row must carry a
                    // FreezeID column, or the indexer throws inside the try.
                    long FreezeID = AppGlobal.StrToLong(dr1["FreezeID"].ToString());
                    if (unFreeze == "0")
                    {
                        if (FeesID1 != 0)
                        {
                            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesFreeze_InFreeze
                                (AppGlobal.StrToInt(Bp.LoginCommID), FreezeID, FeesID1, UserCode, FrzReason);
                        }
                    }
                    if (unFreeze == "1")
                    {
                        if (FeesID1 != 0 && FreezeID != 0)
                        {
                            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesFreeze_UnFreeze
                                (AppGlobal.StrToInt(Bp.LoginCommID), FreezeID, FeesID1, UserCode, FrzReason);
                        }
                    }
                }
                if (unFreeze == "0")
                {
                    strResult = "true|冻结成功";
                }
                if (unFreeze == "1")
                {
                    strResult = "true|解除冻结成功";
                }
            }
            catch
            {
                if (unFreeze == "0")
                {
                    strResult = "false|冻结失败";
                }
                if (unFreeze == "1")
                {
                    strResult = "false|解除冻结失败";
                }
            }
            return strResult;
        }
        #endregion

        #region 费用删除
        /// <summary>
        /// 费用删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesDelete(DataTable Data)
        {
            // Deletes the fees listed in the AllFees JSON. Each fee is deleted only after
            // HSPR_Fees_CheckIsDel returns 1, recording ChangeMemo, the login user and the current
            // time through HSPR_Fees_DeleteReasons. The first fee that fails the check stops the
            // loop with "false|" plus errMsg, after the calls for earlier fees have already run.
            string strResult = "";
            DataRow dr = Data.Rows[0];
            string ChangeMemo = dr["ChangeMemo"].ToString();//变更原因
            System.Data.DataTable TB = JSONHelper.JsonToDataTable(dr["AllFees"].ToString());
            try
            {
                int iResult = 0;
                string errMsg = "";
                foreach (DataRow dr1 in TB.Rows)
                {
                    long iFeesID1 = AppGlobal.StrToLong(dr1["FeesID"].ToString());
                    if (iFeesID1 != 0)
                    {
                        iResult = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main)
                           .HSPR_Fees_CheckIsDel(iFeesID1, ref errMsg);

                        if (iResult == 1)
                        {
                            new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main)
                               .HSPR_Fees_DeleteReasons
                               (iFeesID1, AppGlobal.StrToDate(System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                               , Bp.LoginUserCode, ChangeMemo, 1);
                        }
                        else
                        {
                            strResult = "false|" + errMsg;
                            break;
                        }
                    }
                }
                // errMsg is shared by every CheckIsDel call through ref, so its value after the
                // loop decides whether the reply stays as set in the loop or becomes the success
                // text.
                if (errMsg == "")
                {
                    strResult = "true|删除成功";
                }
            }
            catch
            {
                strResult = "false|删除失败";
            }
            return strResult;
        }
        #endregion

        #region 调整费用截至日期
        /// <summary>
        /// 费用截至日期调整
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesAccoutDuedate(DataTable Data)
        {
            // Applies the same AccountsDueDate, FeesStateDate and FeesEndDate from the request's
            // first row to every fee in AllFees, one Proc_HSPR_Fees_UpdateAccountsDueDate call per
            // nonzero FeesID. An exception reports failure, after the calls for earlier fees have
            // already run.
            string strResult = "";
            DataRow dr = Data.Rows[0];
            System.Data.DataTable TB = JSONHelper.JsonToDataTable(dr["AllFees"].ToString());
            try
            {
                foreach (DataRow dr1 in TB.Rows)
                {
                    long iFeesID1 = AppGlobal.StrToLong(dr1["FeesID"].ToString());
                    if (iFeesID1 != 0)
                    {
                        // Fresh parameters and a fresh DbHelperSQLP on the charge connection are
                        // built for each fee. The three dates go as VarChar(20) text exactly as
                        // received.
                        SqlParameter[] parms = new SqlParameter[]{
                             new SqlParameter(){ParameterName = "@FeesID",SqlDbType=SqlDbType.BigInt,Size=20},
                             new SqlParameter(){ParameterName = "@AccountsDueDate",SqlDbType=SqlDbType.VarChar,Size=20},
                              new SqlParameter(){ParameterName = "@FeesStateDate",SqlDbType=SqlDbType.VarChar,Size=20},
                              new SqlParameter(){ParameterName = "@FeesEndDate",SqlDbType=SqlDbType.VarChar,Size=20},
                             new SqlParameter(){ParameterName = "@UserCode",SqlDbType=SqlDbType.VarChar,Size=20}
                          };
                        parms[0].Value = iFeesID1;
                        parms[1].Value = dr["AccountsDueDate"].ToString();
                        parms[2].Value = dr["FeesStateDate"].ToString();
                        parms[3].Value = dr["FeesEndDate"].ToString();
                        parms[4].Value = Bp.LoginUserCode;
                        int intUd = 0;
                        HM.DBUtility.DbHelperSQLP dbConnStr = new HM.DBUtility.DbHelperSQLP(Bp.ContionString_Burst_Charge_Main.ToString());
                        string selectTable = "Proc_HSPR_Fees_UpdateAccountsDueDate";
                        dbConnStr.RunProcedure(selectTable, parms, out intUd);
                    }
                }
                strResult = "true|修改成功";
            }
            catch
            {
                strResult = "false|修改失败";
            }
            return strResult;
        }
        #endregion

        #region 费用调整
        /// <summary>
        /// 费用调整
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesCheck(DataTable Data)
        {
            // Decides whether the selected fee, the first row of the FeesRow JSON, may be
            // adjusted: it returns "true" when allowed, or a message. CostGeneType 0 skips the
            // owner check, and any other value runs CheckFees_IsOpt. A missing row, a FeesID not
            // above zero or any exception gives the fee-selection error text.
            string Result = "";
            string sFeesID = "";
            string strCostGeneType = "";
            string Opter = "";
            string intIsOverAcount = "";
            try
            {
                //第一行
                DataRow dr = Data.Rows[0];
                //选择行
                System.Data.DataTable TB = JSONHelper.JsonToDataTable(dr["FeesRow"].ToString());
                if (TB.Rows.Count > 0)
                {
                    sFeesID = TB.Rows[0]["FeesID"].ToString();
                    if (Data.Columns.Contains("CostGeneType"))
                    {
                        strCostGeneType = dr["CostGeneType"].ToString();
                    }
                    if (Data.Columns.Contains("OperatorType"))
                    {
                        Opter = dr["OperatorType"].ToString();
                    }
                    if (Data.Columns.Contains("IsOverAcount"))
                    {
                        intIsOverAcount = dr["IsOverAcount"].ToString();
                    }
                    int CostGeneType = AppGlobal.StrToInt(strCostGeneType.ToString());
                    // sFeesID is parsed again for the call, and a value that StrToLong reads as 0
                    // or less is treated as a wrong selection.
                    if (AppGlobal.StrToLong(sFeesID) > 0)
                    {
                        //修改 若是手动式账款不限制调用  其他非手动式账款可以调整
                        if (CostGeneType != 0)
                        {
                            Result = CheckFees_IsOpt(AppGlobal.StrToLong(sFeesID), Bp.LoginUserCode, Bp.ContionString_Burst_Charge_Main);
                        }
                    }
                    else
                    {
                        Result = "费用选择错误!";
                    }
                }
                else
                {
                    Result = "费用选择错误!";
                }
            }
            catch
            {
                Result = "费用选择错误!";
            }
            return Result == "" ? "true" : Result;
        }

        /// <summary>
        /// 检查该操作不能由其他人操作
        /// </summary>
        /// <param name="iFeesID"></param>
        /// <param name="UserCode"></param>
        /// <param name="ConnStr"></param>
        /// <returns></returns>
        public string CheckFees_IsOpt(long iFeesID,
            string UserCode,
            string ConnStr)
        {
            // Looks up change records with ChangeType = 0 for the fee and compares the first row's
            // UserCode with the caller. A different user gets a message naming that record's
            // UserName; the same user gets "". A FeesID of 0 or no matching record also returns
            // "". Which row is first depends on the order HSPR_FeesChange_Filter returns.
            bool IsOpt = false;
            if (iFeesID != 0)
            {
                string strSQL = " and FeesID = " + iFeesID.ToString() + " and ChangeType = 0 ";
                DataTable dtResult = new TWBusinRule(ConnStr).HSPR_FeesChange_Filter(strSQL);
                string CreUserCode = "";
                string CreUserName = "";
                //如果查询到这条账登账人数据记录不等于0条的话继续往下执行
                if (dtResult.Rows.Count > 0)
                {
                    DataRow dr = dtResult.Rows[0];
                    CreUserCode = dr["UserCode"].ToString();
                    CreUserName = dr["UserName"].ToString();
                    if (CreUserCode != UserCode)
                    {
                        IsOpt = true;
                    }
                }
                dtResult.Dispose();
                if (IsOpt)
                {
                    return "应由" + CreUserName + "操作！";
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 检查：操作费用是否属于往月收费 往月控制
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="strDate"></param>
        /// <param name="SQLConnStr"></param>
        /// <returns></returns>
        private string CheckFees_IsMonth(int iCommID, string strDate, string SQLConnStr)
        {
            // Takes a date as text: it parses strDate with StrToDate and returns the past-month
            // message whenever HSPR_FeesOffSet_Check is true, without the cost-item test used by
            // the year/month overload. Empty text skips the check.
            bool FeesOffSet = false;
            string errMsg = "";
            if (strDate != "")
            {
                System.DateTime dtChange = AppGlobal.StrToDate(strDate);
                System.DateTime dtSysdate = System.DateTime.Now;
                FeesOffSet = new TWBusinRule(SQLConnStr).HSPR_FeesOffSet_Check(iCommID, dtSysdate, dtChange);
                if (FeesOffSet)
                {
                    errMsg = "不能操作往月的费用！";
                }
            }
            return errMsg;
        }

        /// <summary>
        /// 检查：是否已经进行财务扎账
        /// </summary>
        /// <param name="strDate"></param>
        /// <param name="CommID"></param>
        /// <param name="ConnStr"></param>
        /// <returns></returns>
        private string RecknoFees_Check(string strDate, int CommID, string ConnStr)
        {
            // Checks closing for a single day, from 00:00:00 to 23:59:59 of strDate's own day,
            // whereas the year/month overload covers days 1 to 31.
            bool IsReckno = false;
            string errMsg = "";
            if (strDate != "")
            {
                System.DateTime dtChange = AppGlobal.StrToDate(strDate);
                int iCommID = CommID;
                string strDate1 = AppGlobal.CheckDateTime(dtChange.Year.ToString(), dtChange.Month.ToString()
                    , dtChange.Day.ToString(), "0", "0", "0");
                string strDate2 = AppGlobal.CheckDateTime(dtChange.Year.ToString(), dtChange.Month.ToString()
                    , dtChange.Day.ToString(), "23", "59", "59");
                IsReckno = new TWBusinRule(ConnStr).HSPR_RecknoFees_Check(iCommID, strDate1, strDate2);
                if (IsReckno)
                {
                    errMsg = strDate1 + "到" + strDate2 + "期间内已经财务扎账！";
                }
            }
            return errMsg;
        }
        /// <summary>
        /// 费用明细查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchFeesDetail(DataTable Data)
        {
            // Lists detail rows for one ReceID from view_HSPR_FeesDetail_Filter, sorted and keyed
            // by RecdID. ReceID is read without a column check and parsed by StrToLong, so only a
            // number enters the filter.
            System.Text.StringBuilder sqlEx = new System.Text.StringBuilder();
            int page, rows;
            DataRow dr = Data.Rows[0];
            long thApplicationSNumID = AppGlobal.StrToLong(dr["ReceID"].ToString());
            int commID = 0;
            if (Data.Columns.Contains("CommID"))
            {
                commID = AppGlobal.StrToInt(dr["CommID"].ToString());
            }

            // A nonzero CommID adds a community condition and switches the connection to the one
            // from Burst.GetCommBurstConnectonStr for that community and the login corp. Otherwise
            // the login connection is used with no community filter.
            if (commID != 0)
            {
                sqlEx.Append(" and CommID = " + AppGlobal.ChkStr(commID.ToString()) + " ");
            }

            sqlEx.Append(" and ReceID = " + thApplicationSNumID.ToString() + " ");
            string ConnStr = Bp.LoginSQLConnStr;
            if (commID != 0)
            {
                ConnStr = Libraries.核心.Burst.GetCommBurstConnectonStr(commID.ToString(), Bp.LoginCorpID);
            }
            string selectTable = "view_HSPR_FeesDetail_Filter";
            DataSet ds = BaseGetData.GetList(ConnStr, out page, out rows
                , sqlEx.ToString(), Convert.ToInt32(dr["page"])
                , Convert.ToInt32(dr["rows"].ToString()), "RecdID", 1, selectTable, "RecdID");
            
            return JSONHelper.ToEasyUiGrid(ds);
        }
        #endregion
        #region 保存合计

        /// <summary>
        /// 费用批量生成计算
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesBatchCalc(DataTable Data)
        {
            // The grid is scoped to rows whose SearchUserCode is the login user in the login
            // community, so each user sees only their own batch input.
            string filterTop = " and SearchUserCode = '" + Bp.LoginUserCode + "'  " +
                " and CommID = " + AppGlobal.StrToInt(Bp.LoginCommID).ToString();
            
            //增加一个参数用以区分是需要计算合计，还是输入
            int page, rows;
            DataRow dr = Data.Rows[0];
            string FeesBatchCalc1 = "0";
            if (Data.Columns.Contains("FeesBatchCalc"))
            {
                FeesBatchCalc1 = dr["FeesBatchCalc"].ToString();
            }

            // Only when FeesBatchCalc is "1" does the workInputFeesBatchCalc worker run first. The
            // grid below is returned in both cases.
            if (FeesBatchCalc1.ToString() == "1")
            {

                int No_IsFeesDate = 0;
                if (Data.Columns.Contains("IsFeesDate"))
                {
                    No_IsFeesDate = AppGlobal.StrToInt(dr["IsFeesDate"].ToString());
                }
                int No_IsAccDate = 0;
                if (Data.Columns.Contains("IsAccDate"))
                {
                    No_IsAccDate = AppGlobal.StrToInt(dr["IsAccDate"].ToString());
                }
                workInputFeesBatchCalc work = new workInputFeesBatchCalc();
                work.SQLConnStr = Bp.ContionString_Burst_Charge_Main;
                work.SearchUserCode = Bp.LoginUserCode;
                work.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
                
                // These columns are read without checks, so a request with FeesBatchCalc "1" must
                // carry CostID, the four date columns, RoomSQLEx and CustTypeID, or the indexer
                // throws.
                work.iSelCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                work.inFeesStateDate = dr["FeesStateDate"].ToString();
                work.inFeesEndDate = dr["FeesEndDate"].ToString();
                work.inFeesDueDate = dr["FeesDueDate"].ToString();
                work.inAccountsDueDate = dr["AccountsDueDate"].ToString();
                
                work.iIsFeesDate = No_IsFeesDate;
                work.iIsAccDate = No_IsAccDate;
                work.RoomSQLEx = dr["RoomSQLEx"].ToString();
                work.iCustTypeID = AppGlobal.StrToLong(dr["CustTypeID"].ToString());
                work.dowork();
            }

            string selectTable = "view_HSPR_FeesBatchInput_Filter";
            DataSet ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out page, out rows
                , filterTop.ToString(), Convert.ToInt32(dr["page"])
                , Convert.ToInt32(dr["rows"].ToString()), "IID", 0, selectTable, "IID");
            
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 费用批量新增
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesIns(DataTable Data)
        {
            
            // Runs workInputFeesBatchIns for the login user and community with the IsSplit flag,
            // which defaults to 0. Worker State 2 means success; any other state returns the
            // failure text with the worker's ErrMsg appended.
            DataRow dr = Data.Rows[0];
            int No_IsSplit = 0;
            if (Data.Columns.Contains("IsSplit"))
            {
                No_IsSplit = AppGlobal.StrToInt(dr["IsSplit"].ToString());
            }
            workInputFeesBatchIns work = new workInputFeesBatchIns();
            work.SQLConnStr = Bp.ContionString_Burst_Charge_Main;
            work.SearchUserCode = Bp.LoginUserCode;
            work.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            work.iIsSplit = No_IsSplit;
            work.dowork();
            if (work.State == 2)
            { 
                return "true|费用新增成功";
            }
            else
            {
                return "false|费用新增失败," + work.ErrMsg;
            }
        }

        #endregion


        /// <summary>
        /// 费用账期冲列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesPeriodList(DataTable Data)
        {
            // Builds a full SELECT instead of a filter fragment and pages it with
            // GetDefinitionList, sorted and keyed by FeesID. Optional customer, room, cost,
            // standard and HandID conditions narrow the period overlap query.
            DataRow dr = Data.Rows[0];
            int page, rows;
            string CustID = "";
            string RoomID = "";
            string CostID = "";
            string StanID = "";
            string HandID = "";
            string FeesStateDate = "";
            string FeesEndDate = "";
            string totalDataCols = string.Empty;

            if (Data.Columns.Contains("IsTotal"))
            {
                // With IsTotal "1", each sum(...) over() totals a column across all rows the
                // SELECT returns and repeats that total on every row. The trailing comma joins
                // these columns to the "*" that follows.
                if (dr["IsTotal"].ToString() == "1")
                {
                    totalDataCols = @" ISNULL(sum(BuildArea) over(),0) totalBuildArea, 
                                       ISNULL(sum(CalcAmount) over(), 0) totalCalcAmount, 
                                       ISNULL(sum(CalcAmount2) over(), 0) totalCalcAmount2, 
                                       ISNULL(sum(DueAmount) over(), 0) totalDueAmount, 
                                       ISNULL(sum(PaidAmount) over(), 0) totalPaidAmount,
                                       ISNULL(sum(PrecAmount) over(), 0) totalPrecAmount,
                                       ISNULL(sum(WaivAmount) over(), 0) totalWaivAmount,
                                       ISNULL(sum(RefundAmount) over(), 0) totalRefundAmount,
                                       ISNULL(sum(DebtsAmount) over(), 0) totalDebtsAmount, ";
                }
            }

            if (Data.Columns.Contains("CustID"))
            {
                CustID = dr["CustID"].ToString();
            }
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = dr["RoomID"].ToString();
            }
            if (Data.Columns.Contains("CostID"))
            {
                CostID = dr["CostID"].ToString();
            }
            if (Data.Columns.Contains("StanID"))
            {
                StanID = dr["StanID"].ToString();
            }
            if (Data.Columns.Contains("HandID"))
            {
                HandID = dr["HandID"].ToString();
            }
            if (Data.Columns.Contains("FeesStateDate"))
            {
                FeesStateDate = dr["FeesStateDate"].ToString();
            }
            if (Data.Columns.Contains("FeesEndDate"))
            {
                FeesEndDate = dr["FeesEndDate"].ToString();
            }
            // A fee is kept when its period overlaps the requested one, that is, unless it ends
            // before the start or starts after the end. For example, a request for days 1 to 31
            // keeps a fee running from day 20 into the next month but drops one that ended before
            // day 1.
            string strsql =
            "select " + totalDataCols + "* from view_HSPR_Fees_SearchFilter WITH(NOLOCK)   where CommID = " + Bp.LoginCommID
           + "and not (FeesEndDate < '" + SqlStr(FeesStateDate) + "'  or FeesStateDate > '" + SqlStr(FeesEndDate) + "')";
            // Each optional ID is added only when StrToLong gives a nonzero value, and the value
            // is then written through SqlIDs.
            if(AppGlobal.StrToLong(CustID)!=0)
            {
               strsql+= " and CustID =  "+SqlIDs(CustID);
            }
            if (AppGlobal.StrToLong(RoomID) != 0)
            {
                strsql += "  and RoomID = " + SqlIDs(RoomID);
            }
            if (AppGlobal.StrToLong(CostID) != 0)
            {
                strsql += "  and CostID = " + SqlIDs(CostID);
            }
            if (AppGlobal.StrToLong(StanID) != 0)
            {
                strsql += "  and StanID = " + SqlIDs(StanID);
            }
            if (AppGlobal.StrToLong(HandID) != 0)
            {
                strsql += "  and HandID = " + SqlIDs(HandID);
            }
            DataSet ds = BaseGetData.GetDefinitionList(Bp.ContionString_Burst_Charge_Main, out page, out rows
            , Convert.ToInt32(dr["page"])
            , Convert.ToInt32(dr["rows"].ToString()), "FeesID", 0, strsql, "FeesID");
            string strResult = JSONHelper.ToEasyUiGrid(ds);
            return strResult;
        }

        /// <summary>
        /// 费用让账查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesDueSearch(DataTable Data)
        {
            // Lists fees with IsCharge, IsBank, IsFreeze, IsProperty and IsPrec all null or 0,
            // narrowed by room, customer, building, region, carpark, park and cost. It leaves out
            // any fee that already has a Tb_HSPR_FeesDueTransAudit row with IsDelete = 0 in the
            // same community.
            int page, rows;
            DataRow dr = Data.Rows[0];
            string filter = " And isnull(IsCharge,0) = 0 and isnull(IsBank,0)=0 and isnull(IsFreeze,0)=0 and isnull(IsProperty,0)=0 and isnull(IsPrec,0)=0 ";
            long RoomID = 0;
            long CustID = 0;
            string CostID = "";
            string BuildSNums = "";
            string RegionSNums = "";
            string CarparkIDs = "";
            string ParkIDs = "";

            if (Data.Columns.Contains("CustID"))
            {
                CustID = AppGlobal.StrToLong(dr["CustID"].ToString());
            }
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
            }
            if (Data.Columns.Contains("CarparkIDs"))
            {
                CarparkIDs = dr["CarparkIDs"].ToString();
            }
            if (Data.Columns.Contains("ParkIDs"))
            {
                ParkIDs = dr["ParkIDs"].ToString();
            }
            if (Data.Columns.Contains("CostID"))
            {
                CostID = dr["CostID"].ToString();
            }
            if (Data.Columns.Contains("BuildSNums"))
            {
                BuildSNums = dr["BuildSNums"].ToString();
            }
            if (Data.Columns.Contains("RegionSNums"))
            {
                RegionSNums = dr["RegionSNums"].ToString();
            }
            string commid = Bp.LoginCommID;
            // A login community of "0" or "" falls back to the first six digits of a positive
            // CustID; for example, 123456789 gives "123456". If CustID is not positive, commid
            // keeps the login value and is written into the SQL as is.
            if ((commid == "0" || commid == "") && CustID > 0)
            {
                commid = CustID.ToString().Substring(0, 6);
            }
            filter = filter + "  and CommID = " + commid + " ";
            // RoomID and CustID are exact matches when positive; otherwise the condition only
            // demands a positive value, so fees with no room or customer are not listed.
            filter += RoomID > 0 ? string.Format(" AND RoomID = {0} ", RoomID) : " AND RoomID > 0 ";
            filter += CustID > 0 ? string.Format(" AND CustID = {0} ", CustID) : " AND CustID > 0 ";

            if (!string.IsNullOrEmpty(BuildSNums))
            {
                filter = filter + " And BuildSNum in(" + SqlIDs(BuildSNums.ToString()) + ") ";
            }
            if (!string.IsNullOrEmpty(RegionSNums))
            {
                filter = filter + " And RegionSNum in(" + SqlIDs(RegionSNums) + ")";
            }
            if (!string.IsNullOrEmpty(CarparkIDs))
            {
                filter = filter + " And CarparkID in(" + SqlIDs(CarparkIDs) + ")";
            }
            if (!string.IsNullOrEmpty(ParkIDs))
            {
                filter = filter + " And ParkID in(" + SqlIDs(ParkIDs) + ")";
            }
            if (CostID.ToString() != "")
            {
                filter = filter + " And CostID in(" + SqlIDs(CostID.ToString()) + ")";
            }
            // The subquery uses the same commid as the main filter, so the exclusion only covers
            // transfer records from this community.
            filter = filter + " and FeesID not in(select FeesID from Tb_HSPR_FeesDueTransAudit where CommID= " + commid + " and IsDelete=0) ";
            string selectTable = "view_HSPR_Fees_SearchFilter";
            if (Bp.LoginSQLConnStr == "")
            {
                if (Bp.LoginCorpID == "")
                {
                    // The CustID column is read without a check only on this path, when neither a
                    // login connection string nor a corp ID is set.
                    if (dr["CustID"].ToString().Length > 4)
                    {
                        string CommID = dr["CustID"].ToString().Substring(0, 4);
                        Bp.LoginSQLConnStr = new TWBusinRule().GetConnStr(CommID);
                    }
                }
            }
            DataSet ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out page, out rows
            , filter.ToString(), Convert.ToInt32(dr["page"])
            , Convert.ToInt32(dr["rows"].ToString()), "CustID,RoomID,CostID", 0, selectTable, "FeesID");
            
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        ///费用让账设置
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesDueSetting(DataTable Data)
        {
            // For each nonzero ID in the comma list FeesIDs, calls HSPR_FeesDueTransSetting with
            // CustID, OldCustID, the login user and name, a timestamp and iAuditing 0. It returns
            // "true" after the loop, or "false" if any call throws, by which point the earlier
            // calls have already run.
            string strResult = "";
            DataRow dr = Data.Rows[0];
            try
            {
                long iCustID = 0;//让账人
                long iOldCustID = 0;//原业主ID
                string strFeesIDs = "";//让账集合
                if (Data.Columns.Contains("CustID") && !string.IsNullOrEmpty(dr["CustID"].ToString()))
                {
                    iCustID = AppGlobal.StrToLong(dr["CustID"].ToString());
                }
                if (Data.Columns.Contains("FeesIDs") && !string.IsNullOrEmpty(dr["FeesIDs"].ToString()))
                {
                    strFeesIDs = dr["FeesIDs"].ToString();
                }
                if (Data.Columns.Contains("OldCustID") && !string.IsNullOrEmpty(dr["OldCustID"].ToString()))
                {
                    iOldCustID = AppGlobal.StrToLong(dr["OldCustID"].ToString());
                }
                long iCommID = AppGlobal.StrToLong(Bp.LoginCommID);
                string strUserCode = Bp.LoginUserCode;
                string strUserName = Bp.LoginUserName;
                // The standard "f" format gives the long date and short time, so the text has no
                // seconds and the timestamp StrToDate parses from it stops at the minute.
                DateTime dtSysdate = AppGlobal.StrToDate(DateTime.Now.ToString("f"));
                int iAuditing = 0;
                if (!string.IsNullOrWhiteSpace(strFeesIDs))
                {
                    // Pieces that StrToLong reads as 0, such as an empty piece from a trailing
                    // comma, are skipped.
                    string[] FeesIDs = strFeesIDs.Split(',');
                    foreach (var FeesID in FeesIDs)
                    {
                        long iFeesID = AppGlobal.StrToLong(FeesID.ToString());
                        if (iFeesID != 0)
                        {
                            new TWBusinRule(Bp.ContionString_Burst_Charge_Main)
                                .HSPR_FeesDueTransSetting(iCommID, iFeesID, iCustID
                                , iOldCustID, strUserCode, strUserName, dtSysdate, iAuditing);
                        }
                    }
                }
                strResult = "true";
            }
            catch (Exception err)
            {
                string errmag = err.ToString();
                strResult = "false";
            }
            return strResult;
        }

        /// <summary>
        ///反销账单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesDueCancelSetting(DataTable Data)
        {
            // Splits IIDs on commas and passes each non-empty piece as text, unparsed, to
            // HSPR_FeesDueTransCancelSetting with iReType 1. It returns "true" unless a call
            // throws.
            string strResult = "";
            DataRow dr = Data.Rows[0];
            try
            {
                string strIIDs = "";//让账集合
                if (Data.Columns.Contains("IIDs") && !string.IsNullOrEmpty(dr["IIDs"].ToString()))
                {
                    strIIDs = dr["IIDs"].ToString();
                }
                int iReType = 1;
                if (!string.IsNullOrWhiteSpace(strIIDs))
                {
                    string[] IIDs = strIIDs.Split(',');
                    foreach (var IID in IIDs)
                    {
                        string sIID = IID.ToString();
                        if (sIID != "")
                        {
                            new TWBusinRule(Bp.ContionString_Burst_Charge_Main)
                                .HSPR_FeesDueTransCancelSetting(sIID, iReType);
                        }
                    }
                }
                strResult = "true";
            }
            catch (Exception err)
            {
                string errmag = err.ToString();
                strResult = "false";
            }
            return strResult;
        }

        /// <summary>
        ///区分类型 执行 审核/反审核
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesDueAuditing(DataTable Data)
        {
            // Uses the same loop as FeesDueCancelSetting but calls HSPR_FeesDueTransAuditing for
            // each non-empty ID, with the login user and name, the minute-precision timestamp and
            // iAuditing 1.
            string strResult = "";
            DataRow dr = Data.Rows[0];
            try
            {
                string strIIDs = "";//让账集合
                if (Data.Columns.Contains("IIDs") && !string.IsNullOrEmpty(dr["IIDs"].ToString()))
                {
                    strIIDs = dr["IIDs"].ToString();
                }
                string strUserCode = Bp.LoginUserCode;
                string strUserName = Bp.LoginUserName;
                DateTime dtSysdate = AppGlobal.StrToDate(DateTime.Now.ToString("f"));
                int iAuditing = 1;
                if (!string.IsNullOrWhiteSpace(strIIDs))
                {
                    string[] IIDs = strIIDs.Split(',');
                    foreach (var IID in IIDs)
                    {
                        string sIID = IID.ToString();
                        if (sIID != "")
                        {
                            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDueTransAuditing
                               (sIID, strUserCode, strUserName, dtSysdate, iAuditing);
                        }
                    }
                }
                strResult = "true";
            }
            catch (Exception err)
            {
                string errmag = err.ToString();
                strResult = "false";
            }
            return strResult;
        }


        /// <summary>
        ///  费用让账审核查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesDueTransSearch(DataTable Data)
        {
            // Pages view_HSPR_FeesDueTrans_SearchFilter for rows with IsDelete=0 and the requested
            // IsAuditing value. The filter is also stored in Bp.LoginExcelSQL before the page is
            // read.
            int page, rows;
            DataRow dr = Data.Rows[0];
            string filter = " and IsDelete=0";
            string RoomID = "";
            string CustID = "";
            string CostID = "";
            string BuildSNums = "";
            string IsAuditing = "";
            if (Data.Columns.Contains("CustID"))
            {
                CustID = dr["CustID"].ToString();
            }
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = dr["RoomID"].ToString();
            }
            if (Data.Columns.Contains("CostID"))
            {
                CostID = dr["CostID"].ToString();
            }
            if (Data.Columns.Contains("BuildSNums"))
            {
                BuildSNums = dr["BuildSNums"].ToString();
            }
            if (Data.Columns.Contains("IsAuditing"))
            {
                IsAuditing = dr["IsAuditing"].ToString();
            }
            int No_CommID = 0;
            // A request CommID is used only when present, not "-1", and positive after parsing.
            // Otherwise the login community applies; for example, "-1" and "0" both fall back to
            // it.
            if (Data.Columns.Contains("CommID") && dr["CommID"].ToString() != "-1")
            {
                No_CommID = AppGlobal.StrToInt(dr["CommID"].ToString());
            }
            int iCommID = 0;
            if (No_CommID > 0)
            {
                iCommID = No_CommID;
            }
            else
            {
                iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            }
            // IsAuditing passes through SqlIDs and is written bare after "IsAuditing=", so the
            // request must send it as a number such as 0 or 1.
            filter = filter + " and CommID = " + iCommID.ToString() + " and IsAuditing=" + SqlIDs(IsAuditing);
            // RoomID "0" is treated the same as an empty RoomID and adds no condition.
            if (RoomID.ToString() != "" && RoomID.ToString() != "0")
            {
                filter = filter + " And RoomID = " + SqlIDs(RoomID.ToString()) + " ";
            }
            if (CustID.ToString() != "")
            {
                filter = filter + " And CustID = " + SqlIDs(CustID.ToString()) + " ";
            }           
            if (!string.IsNullOrEmpty(BuildSNums))
            {
                filter = filter + " And BuildSNum in(" + SqlIDs(BuildSNums.ToString()) + ") ";
            }          
            if (CostID.ToString() != "")
            {
                filter = filter + " And CostID = " + SqlIDs(CostID.ToString()) + " ";
            }
            Bp.LoginExcelSQL = filter;
            string selectTable = "view_HSPR_FeesDueTrans_SearchFilter";
            if (Bp.LoginSQLConnStr == "")
            {
                if (Bp.LoginCorpID == "")
                {
                    if (dr["CustID"].ToString().Length > 4)
                    {
                        string CommID = dr["CustID"].ToString().Substring(0, 4);
                        Bp.LoginSQLConnStr = new TWBusinRule().GetConnStr(CommID);
                    }
                }
            }
            DataSet ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out page, out rows
            , filter.ToString(), Convert.ToInt32(dr["page"])
            , Convert.ToInt32(dr["rows"].ToString()), "CustID,RoomID,CostID", 0, selectTable, "FeesID");

            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 费用拆分
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CostSplitSearch(DataTable Data)
        {
            int page, rows;
            DataRow dr = Data.Rows[0];
            string filter = "";
            string RoomID = "";
            string CustID = "";
            string CostID = "";
            string ParkID = "";
            string BuildSNum = "";
            string RegionSNum = "";
            string StanIDs = "";
            string ChargeTypeID = "";
            string EditBeginDate = "";
            string EditEndDate = "";


            // Only unpaid fees of the login community are listed. Each later clause is appended
            // directly after the previous one, starting with "And".
            filter = filter + "And IsCharge = 0 and CommID=" + Bp.LoginCommID;

            if (Data.Columns.Contains("CustID"))
            {
                CustID = dr["CustID"].ToString();
            }
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = dr["RoomID"].ToString();
            }
            if (Data.Columns.Contains("CostID"))
            {
                CostID = dr["CostID"].ToString();
            }
            if (Data.Columns.Contains("ParkID"))
            {
                ParkID = dr["ParkID"].ToString();
            }
            if (Data.Columns.Contains("BuildSNum"))
            {
                BuildSNum = dr["BuildSNum"].ToString();
            }
            if (Data.Columns.Contains("RegionSNum"))
            {
                RegionSNum = dr["RegionSNum"].ToString();
            }
            if (Data.Columns.Contains("StanIDs"))
            {
                StanIDs = dr["StanIDs"].ToString();
            }
            if (Data.Columns.Contains("ChargeTypeID"))
            {
                ChargeTypeID = dr["ChargeTypeID"].ToString();
            }
            if (Data.Columns.Contains("EditBeginDate"))
            {
                EditBeginDate = dr["EditBeginDate"].ToString();
            }
            if (Data.Columns.Contains("EditEndDate"))
            {
                // " 23:59:59" is appended so the strict less-than still includes fees due earlier
                // that day; for example, end date D becomes "D 23:59:59". The start date uses a
                // strict greater-than, so a fee due exactly at its midnight is left out.
                EditEndDate = dr["EditEndDate"].ToString() + " 23:59:59";
            }


            if (CustID != "")
            {
                filter = filter + "And CustID=" + SqlIDs(CustID);
            }
            if (RoomID != "")
            {
                filter = filter + "And RoomID=" + SqlIDs(RoomID);
            }
            if (CostID != "")
            {
                filter = filter + "And CostID in(" + SqlIDs(CostID) + ")";
            }
            if (ParkID != "")
            {
                filter = filter + "And ParkID=" + SqlIDs(ParkID);
            }
            if (BuildSNum != "")
            {
                // BuildSNum and RegionSNum lose their first character before SqlIDs; for example,
                // ",3,5" becomes "3,5" for the IN list.
                filter = filter + "And BuildSNum in(" + SqlIDs(BuildSNum.Substring(1)) + ")";
            }
            if (RegionSNum != "")
            {
                filter = filter + "And RegionSNum in(" + SqlIDs(RegionSNum.Substring(1)) + ")";
            }
            if (StanIDs != "")
            {
                filter = filter + "And StanID in(" + SqlIDs(StanIDs) + ")";
            }
            if (ChargeTypeID != "")
            {
                filter = filter + "And ChargeTypeID=" + SqlIDs(ChargeTypeID);
            }
            if (EditBeginDate != "")
            {
                filter = filter + "And FeesDueDate>'" + SqlStr(EditBeginDate) + "'";
            }
            if (EditEndDate != "")
            {
                filter = filter + "And FeesDueDate<'" + SqlStr(EditEndDate) + "'";
            }


            string selectTable = "view_HSPR_Fees_Search_NEW_Filter WITH(NOLOCK) ";
            DataSet ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out page, out rows
           , filter.ToString(), Convert.ToInt32(dr["page"])
           , Convert.ToInt32(dr["rows"].ToString()), "CustID,RoomID,CostID", 0, selectTable, "FeesID");
            
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// One workFees instance is created with each Fees object and shared by every FeesBatchCre
        /// call on it, which is why that method reassigns all of its inputs before each run.
        /// </summary>
        private workFees w = new workFees();
    }

}
