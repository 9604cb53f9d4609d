/*
 * Loads the first row of a request table into fields, then dispatches on an operation name to one
 * of five branches. Three branches return JSON grid pages: the fee colligate statistics, its
 * detail rows, and the company-level statistics. They read filtered views through GetList, which
 * pages through the stored procedure Proc_System_TurnPage. The statistics branches first
 * regenerate their rows, through SetMultiFeesColligateStatist or GetMultiFeesCorpColligateSec,
 * unless hiIsSQLData is "-1" or "0". All parameter fields are assigned before these calls run. The
 * two print branches load rows through TWBusinRule, build an AppPrint spreadsheet with merge
 * commands, and return the generated file names as JSON.
 */
using System;
using System.Data;

using BusinessRule;
namespace Libraries
{
    public partial class MultiFeesColligateStatist : PubInfo
    {
        #region 变量
        /// <summary>
        /// 客户类型
        /// </summary>
        private long iCustTypeID;
        
        /// <summary>
        /// 费用类型
        /// </summary>
        private long iChargeTypeID;
        
        /// <summary>
        /// 是否明细
        /// </summary>
        private bool IsDetail;
        
        /// <summary>
        /// 是否集团
        /// </summary>
        private int iIsGather;
        #endregion


        #region Operate
        /// <summary>
        /// 操作公共方法
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {

            // Stays empty for an unknown OpType; the print branches fill it with file-name JSON
            // and the grid operations overwrite it after the switch.
            string sRet = "";           //返回值
            DataRow dRow;
            //生成Json数据
            EasyUiTree TreeBar = new EasyUiTree();                      //Tree
            DataTable dlControl;                                      //DataTable
            DataSet Tempdt = new DataSet();             //DataSet
            string strWhere = "";
            int iCount, iNums;

            // Only the first row of Data is ever read; an empty table makes Rows[0] throw before
            // any branch runs.
            dRow = Data.Rows[0];
            string hiIsSQLData = dRow["hiIsSQLData"].ToString();
            // Login values are copied into fields on every call, so community, corp and user
            // scoping always follows the current login rather than the request row.
            iCorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            strOptUserCode = Bp.LoginUserCode;
            strUserCode = Bp.LoginUserCode;
            SQLConnStr = Bp.LoginSQLConnStr;
            string strView; AppPrint printClass; DataTable dtFileName; string ApplicationPath = "";
            int l_ExportCol = 1;
            int l_ExportColCounts = 0;
            

            // Each optional column is copied only when it exists in Data; an absent column leaves
            // the matching field untouched.
            if (Data.Columns.Contains("RegionSNums"))
            {
                RegionSNums = dRow["RegionSNums"].ToString();
            }
            if (Data.Columns.Contains("CustTypeID"))
            {
                iCustTypeID = AppGlobal.StrToLong(dRow["CustTypeID"].ToString());
            }
            if (Data.Columns.Contains("ChargeTypeID"))
            {
                iChargeTypeID = AppGlobal.StrToLong(dRow["ChargeTypeID"].ToString());
            }
            if (Data.Columns.Contains("RoomState"))
            {
                iRoomState = AppGlobal.StrToInt(dRow["RoomState"].ToString());
            }
            if (Data.Columns.Contains("CustID"))
            {
                iSelCustID = AppGlobal.StrToLong(dRow["CustID"].ToString());
            }
            if (Data.Columns.Contains("RoomID"))
            {
                iSelRoomID = AppGlobal.StrToLong(dRow["RoomID"].ToString());
            }
            if (Data.Columns.Contains("ListType"))
            {
                iListType = AppGlobal.StrToInt(dRow["ListType"].ToString());
            }
            if (Data.Columns.Contains("FeesDateType"))
            {
                iFeesDateType = AppGlobal.StrToInt(dRow["FeesDateType"].ToString());
            }
            // Cleared unconditionally on every call, unlike the optional fields around it.
            strBuildSNums = "";
            if (Data.Columns.Contains("CostIDs"))
            {
                strCostIDs = dRow["CostIDs"].ToString();
            }
            if (Data.Columns.Contains("StanIDs"))
            {
                strStanIDs = dRow["StanIDs"].ToString();
            }
            if (Data.Columns.Contains("CarparkIDs"))
            {
                strCarparkIDs = dRow["CarparkIDs"].ToString();
            }
            if (Data.Columns.Contains("RoomIDs"))
            {
                strRoomIDs = dRow["RoomIDs"].ToString();
            }
            if (Data.Columns.Contains("ParkIDs"))
            {
                strParkIDs = dRow["ParkIDs"].ToString();
            }
            if (Data.Columns.Contains("hiIsPrec"))
            {
                iIsPrec = AppGlobal.StrToInt(dRow["hiIsPrec"].ToString());
            }
            if (Data.Columns.Contains("ApplicationPath"))
            {
                ApplicationPath = dRow["ApplicationPath"].ToString();
            }
            IsDetail = false;
            if (Data.Columns.Contains("IsDetail"))
            {
                // Any other value, such as "true" or "0", leaves IsDetail false.
                if (dRow["IsDetail"].ToString() == "1")
                {
                    IsDetail = true;
                }
            }
            if (Data.Columns.Contains("hiDetailType"))
            {
                DetailType = dRow["hiDetailType"].ToString();
            }
            if (Data.Columns.Contains("hiStatID"))
            {
                StatID = dRow["hiStatID"].ToString();
            }

            // EditBeginDate and EditEndDate are read without a column check, so every request must
            // carry them. A date D becomes the range "D 00:00:00" to "D 23:59:59", covering whole
            // days, and the charge-date range is set to the same bounds.
            strFeeDueDate1 = dRow["EditBeginDate"].ToString() + " 00:00:00";
            strFeeDueDate2 = dRow["EditEndDate"].ToString() + " 23:59:59";
            strChargeDate1 = strFeeDueDate1;
            strChargeDate2 = strFeeDueDate2;

            if (Data.Columns.Contains("CommIDs"))
            {
                strCommIDs = dRow["CommIDs"].ToString();
            }
            if (Data.Columns.Contains("CorpCostIDs"))
            {
                strCorpCostIDs = dRow["CorpCostIDs"].ToString();
            }
            if (Data.Columns.Contains("CostNames"))
            {
                strCostNames = dRow["CostNames"].ToString();
            }
            if (Data.Columns.Contains("IsGather"))
            {
                iIsGather = AppGlobal.StrToInt(dRow["IsGather"].ToString());
            }
            if (Data.Columns.Contains("CommNames"))
            {
                strCommNames = dRow["CommNames"].ToString();
            }
            if (Data.Columns.Contains("RoomStates"))
            {
                strRoomStates = dRow["RoomStates"].ToString();
            }
            // An OpType matching no case skips every branch, and the method returns an empty
            // string.
            switch (OpType)
            {
                case "MultiFeesColligate":          //缴费统计
                    BaseRunProcProcess.Current.SetProcess(Bp.LoginUserCode, 0, 99, AppGlobal.StrToInt(Bp.LoginCorpID), iCommID);
                    l_ExportCol = 1;
                    // The export column window, 1 to 32, is passed only to
                    // SetMultiFeesColligateStatist.
                    l_ExportColCounts = 32;
                    // "-1" builds an empty dataset from the view's model without querying, so the
                    // grid gets columns but no rows; it also clears the stored Excel SQL.
                    if (hiIsSQLData == "-1")
                    {
                        strWhere = " and 1<0 ";
                        Bp.LoginExcelSQL = "";
                        Model.M_view_HSPR_FeesCommissColligateStatist_Filter Model = new Model.M_view_HSPR_FeesCommissColligateStatist_Filter();
                        BaseFun.GetEasyUiDs(Model, ref Tempdt);
                    }
                    else
                    {
                        // "0" reads the rows already generated without rebuilding them; any other
                        // value regenerates them first.
                        if (hiIsSQLData != "0")
                        {
                            SetMultiFeesColligateStatist(l_ExportCol, l_ExportColCounts);
                        }
                        // The filter scopes rows to the login community and user code, so each
                        // user pages through only rows stored under their own code.
                        strWhere = "  and CommID = " + iCommID.ToString() + " and UserCode = '" + Bp.LoginUserCode + "' ";
                        strView = "view_HSPR_FeesCommissColligateStatist_Filter";
                        // The request row must also have page and rows columns. Results sort
                        // ascending (Sort 0) by StatType then CorpCostID, with StatID as the
                        // paging key.
                        Tempdt = GetList(out iCount, out iNums, strWhere, Convert.ToInt32(dRow["page"]), System.Convert.ToInt32(dRow["rows"].ToString()), "StatType,CorpCostID", 0, strView, "StatID");
                    }
                    break;
                case "MultiFeesColligatePrint": //批量生成的 缴费统计打印

                    printClass = new AppPrint();

                    // Cleared so the report header shows an empty range when the query returns no
                    // rows.
                    strFeeDueDate1 = "";
                    strFeeDueDate2 = "";
                    strWhere = "  and CommID = " + iCommID.ToString() + " and UserCode = '" + Bp.LoginUserCode + "' ";
                    BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(SQLConnStr);
                    // Uses the same community and user scope as the grid branch, so the printout
                    // holds the rows the user last generated.
                    dlControl = rule.HSPR_FeesCommissColligateStatist_MultiFilter(strWhere);

                    if (dlControl.Rows.Count > 0)
                    {
                        DataRow dr = dlControl.Rows[0];
                        // The date range for the header is taken from the first returned row only.
                        strFeeDueDate1 = AppGlobal.StrDateToDate(dr["FeeDueDate1"].ToString());
                        strFeeDueDate2 = AppGlobal.StrDateToDate(dr["FeeDueDate2"].ToString());
                    }

                    // Rows with StatType 3 are counted here; the count drives the merge row
                    // arithmetic below.
                    DataRow[] mrows = dlControl.Select("StatType = 3");
                    int iRows = mrows.Length;     //预计行 6为表头表尾合计行数 
                    int iAllRows = dlControl.Rows.Count;     //总行数

                    printClass.UserName = Bp.LoginUserName;
                    printClass.UserCode = Bp.LoginUserCode;
                    printClass.Rnd = AppGlobal.ReportRnd();

                    printClass.SetCell(3, 3, "　" + Bp.LoginSysTitle.Replace(AppGlobal.TailTitle, ""));
                    printClass.SetCell(3, 20, "　" + strFeeDueDate1 + "至" + strFeeDueDate2);

                    //合并单元格
                    int iMerge = iAllRows + 6 - iRows - 4;
                    // Merges columns 2 to 4 of rows placed relative to the table end. For example,
                    // with iAllRows 20 and iRows 3, the first two merges hit rows 19 and 20.
                    printClass.SetCommand("MergeCells " + iMerge.ToString() + ",2," + iMerge.ToString() + ",4");
                    iMerge = iAllRows + 6 - iRows - 3;
                    printClass.SetCommand("MergeCells " + iMerge.ToString() + ",2," + iMerge.ToString() + ",4");
                    // Runs iRows + 1 times, from i = iRows down to 0. With the numbers above it
                    // merges rows 21, 22, 23 and 24.
                    for (int i = iRows; i >= 0; i--)
                    {
                        iMerge = iAllRows + 6 - i - 2;
                        printClass.SetCommand("MergeCells " + iMerge.ToString() + ",2," + iMerge.ToString() + ",4");
                    }
                    // With iAllRows 20 this merges row 24 again, and the next two commands act on
                    // row 25, columns 2 to 4 and then 11 to 13.
                    iMerge = iAllRows + 6 - 2;
                    printClass.SetCommand("MergeCells " + iMerge.ToString() + ",2," + iMerge.ToString() + ",4");

                    iMerge = iAllRows + 6 - 1;
                    printClass.SetCommand("MergeCells " + iMerge.ToString() + ",2," + iMerge.ToString() + ",4");

                    iMerge = iAllRows + 6 - 1;
                    printClass.SetCommand("MergeCells " + iMerge.ToString() + ",11," + iMerge.ToString() + ",13");

                    printClass.ApplicationPath = ApplicationPath;
                    // The third argument names the report template; dlControl is passed by
                    // reference and disposed after the file names are read.
                    printClass.Print(ref dlControl, AppGlobal.StrToInt(Bp.LoginCommID), "费用综合情况");
                    //显示到Grid上
                    dtFileName = new DataTable();
                    // A single-row table holding the two generated file names, serialized with a
                    // total count of 1 for the caller's grid.
                    dtFileName.Columns.Add("EtFileName", typeof(string));
                    dtFileName.Columns.Add("FileName", typeof(string));
                    dRow = dtFileName.NewRow();
                    dRow["EtFileName"] = printClass.PrintEtFileName;
                    dRow["FileName"] = printClass.PrintFileName;
                    dtFileName.Rows.Add(dRow);

                    sRet = JSONHelper.DataTableToEasyUiJson(1, dtFileName);

                    //清除DataTable
                    dlControl.Dispose();
                    break;
                case "MultiFeesColligateDetail":    //缴费统计明细
                    // Detail rows share the community and user scope of the summary and are
                    // narrowed to one StatID below.
                    strWhere = " and CommID = " + iCommID.ToString() + " and UserCode = '" + Bp.LoginUserCode + "' ";
                    // StatID is parsed to a long and written back as a number, so only numeric
                    // text reaches the condition.
                    long lStatID = AppGlobal.StrToLong(StatID);
                    strWhere += " and StatID = " + lStatID.ToString() + " ";
                    // Three grouped keys expand to several stored DetailType values. Any other key
                    // is matched exactly, with single quotes doubled.
                    switch (DetailType)
                    {
                        case "AftPaidAmount":
                            strWhere += " and (DetailType = 'Fb_Ccd_PaidAmount' or DetailType = 'Fa_Ccd_PaidAmount1' or DetailType = 'Fab_Ccd_PaidAmount1' or DetailType = 'Fb_Ccd_PaidAmount1') ";
                            break;
                        case "AftRefundAmount":
                            strWhere += " and (DetailType = 'Fb_Ccd_RefundAmount' or DetailType = 'Fa_Ccd_RefundAmount1' or DetailType = 'Fab_Ccd_RefundAmount1' or DetailType = 'Fb_Ccd_RefundAmount1') ";
                            break;
                        case "BefPrecThisAmount":
                            // When iIsPrec is 0, prepaid pay-off amounts are included with prepaid
                            // amounts; any other value keeps prepaid amounts alone.
                            if (iIsPrec == 0)
                            {
                                strWhere += " and (DetailType = 'Fab_Cc_PrecAmount' or DetailType = 'Fab_Cc_PrecPayOffAmount') ";
                            }
                            else
                            {
                                strWhere += " and (DetailType = 'Fab_Cc_PrecAmount') ";
                            }
                            break;
                        default:
                            strWhere += " and DetailType = '" + DetailType.ToString().Replace("'", "''") + "' ";
                            break;
                    }
                    strView = "view_HSPR_FeesCommissColligateStatistDetail_MergeFilter";
                    // Detail pages sort by IID ascending, and IID is also the paging key.
                    Tempdt = GetList(out iCount, out iNums, strWhere, Convert.ToInt32(dRow["page"]), System.Convert.ToInt32(dRow["rows"].ToString()), "IID", 0, strView, "IID");
                    break;
                case "MultiFeesCorpColligateSec":   //公司缴费统计 
                    // This case takes no export column window, unlike the colligate branch.
                    BaseRunProcProcess.Current.SetProcess(Bp.LoginUserCode, 0, 99, AppGlobal.StrToInt(Bp.LoginCorpID), iCommID);
                    if (hiIsSQLData == "-1")
                    {
                        strWhere = " and 1<0 ";
                        Model.M_view_HSPR_FeesCorpCommissColligateSecStatist_Filter Model = new Model.M_view_HSPR_FeesCorpCommissColligateSecStatist_Filter();
                        BaseFun.GetEasyUiDs(Model, ref Tempdt);
                    }
                    else
                    {
                        if (hiIsSQLData != "0")
                        {
                            // Called with no arguments, so it relies on the fields assigned at the
                            // top of Operate.
                            GetMultiFeesCorpColligateSec();
                        }
                        // No CommID term here: company statistics span communities and are scoped
                        // only by login user code.
                        strWhere = " and UserCode = '" + Bp.LoginUserCode + "' ";
                        strView = "view_HSPR_FeesCorpCommissColligateSecStatist_Filter";
                        Tempdt = GetList(out iCount, out iNums, strWhere, Convert.ToInt32(dRow["page"]), System.Convert.ToInt32(dRow["rows"].ToString()), "StatType,CorpCostID", 0, strView, "StatID");
                    }
                    break;
                case "MultiFeesCorpColligateSecPrint": //批量生成的公司缴费统计打印
                    strWhere = " and UserCode = '" + Bp.LoginUserCode + "' ";
                    BusinessRule.TWBusinRule rule2 = new BusinessRule.TWBusinRule(SQLConnStr);
                    // Loads all of the user's company rows for printing, without paging.
                    dlControl = rule2.HSPR_FeesCorpCommissColligateSecStatist_MultiFilter(strWhere);

                    if (dlControl.Rows.Count > 0)
                    {
                        DataRow dr = dlControl.Rows[0];
                        // As in the first print branch, the date range comes from the first row.
                        // With no rows, the request dates set earlier, with their time suffixes,
                        // remain in place.
                        strFeeDueDate1 = AppGlobal.StrDateToDate(dr["FeeDueDate1"].ToString());
                        strFeeDueDate2 = AppGlobal.StrDateToDate(dr["FeeDueDate2"].ToString());
                    }

                    int iAllRows2 = dlControl.Rows.Count;     //总行数
                    printClass = new AppPrint();

                    printClass.UserName = Bp.LoginUserName;
                    printClass.UserCode = Bp.LoginUserCode;
                    printClass.Rnd = AppGlobal.ReportRnd();

                    // The header line combines the community names in brackets, the date range,
                    // padding spaces and the current local print time.
                    string sDateRange = "";
                    sDateRange += "[" + strCommNames + "]";
                    sDateRange += " 从 " + strFeeDueDate1 + " 到 " + strFeeDueDate2;
                    sDateRange += "                  ";
                    sDateRange += " 打印时间："+DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    printClass.SetCell(3, 2, sDateRange);

                    // Merges columns 18 to 22 of one row counted from the table end; 30 data rows
                    // gives row 35.
                    iMerge = iAllRows2 + 6 - 1;
                    printClass.SetCommand("MergeCells " + iMerge.ToString() + ",18," + iMerge.ToString() + ",22");

                    printClass.ApplicationPath = ApplicationPath;
                    printClass.Print(ref dlControl, AppGlobal.StrToInt(Bp.LoginCommID), "公司费用综合情况2");
                    //显示到Grid上
                    dtFileName = new DataTable();
                    dtFileName.Columns.Add("EtFileName", typeof(string));
                    dtFileName.Columns.Add("FileName", typeof(string));
                    dRow = dtFileName.NewRow();
                    dRow["EtFileName"] = printClass.PrintEtFileName;
                    dRow["FileName"] = printClass.PrintFileName;
                    dtFileName.Rows.Add(dRow);

                    sRet = JSONHelper.DataTableToEasyUiJson(1, dtFileName);

                    //清除DataTable
                    dlControl.Dispose();
                    break;
            }
            // Only the three grid operations serialize Tempdt; the print operations keep the
            // file-name JSON already in sRet.
            if (OpType == "MultiFeesColligate" || OpType == "MultiFeesColligateDetail" || OpType == "MultiFeesCorpColligateSec")
            {
                sRet = JSONHelper.ToEasyUiGrid(Tempdt);
            }
            return sRet;
        }
        #endregion

        #region 自定义方法
        /// <summary>
        /// 自定义方法
        /// </summary>
        public DataSet GetList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string SQLView, string SQLParaKey)
        {
            // Sets the static helper's connection string from the login before every query, so the
            // procedure runs against the current login's database.
            ELBELIA.DBUtility.DbHelperSQLP.ConnectionString = Bp.LoginSQLConnStr.ToString();

            //定义存储过程中的参数

            System.Data.SqlClient.SqlParameter[] paramPager ={

                 new System.Data.SqlClient.SqlParameter("@FldName",System.Data.SqlDbType.VarChar,255),          //字段名 '*'代表所有字段

                 new System.Data.SqlClient.SqlParameter("@PageSize",System.Data.SqlDbType.Int),                 //每页大小

                 new System.Data.SqlClient.SqlParameter("@PageIndex",System.Data.SqlDbType.Int),                //页数

                 new System.Data.SqlClient.SqlParameter("@FldSort",System.Data.SqlDbType.VarChar,1000),         //排序字段列表或条件

                 new System.Data.SqlClient.SqlParameter("@Sort",System.Data.SqlDbType.Int),                     //排序方法 0 递增 1 递减

                 new System.Data.SqlClient.SqlParameter("@StrCondition",System.Data.SqlDbType.VarChar,8000),    //查询条件

                 new System.Data.SqlClient.SqlParameter("@Id",System.Data.SqlDbType.VarChar,50),                //主表的主键

                 new System.Data.SqlClient.SqlParameter("@PageCount",System.Data.SqlDbType.Int,4,System.Data.ParameterDirection.Output,false,0,0,string.Empty,System.Data.DataRowVersion.Default,null),                        //返回记录总数, 非 0 值则返回

                 new System.Data.SqlClient.SqlParameter("@Counts",System.Data.SqlDbType.Int,4,System.Data.ParameterDirection.Output,false,0,0,string.Empty,System.Data.DataRowVersion.Default,null)                            //返回记录数

                };

            //设置参数的值

            paramPager[0].Value = "*";

            // PageSize and PageIndex come straight from the caller's rows and page values.
            paramPager[1].Value = PageSize;

            paramPager[2].Value = PageIndex;

            // A comma-separated field list such as "StatType,CorpCostID" is passed as the sort
            // specification.
            paramPager[3].Value = SortField;

            // Per the parameter comment, 0 sorts ascending and 1 descending; every call here
            // passes 0.
            paramPager[4].Value = Sort;

            // "WHERE 1=1" lets each condition fragment, which starts with " and", be appended
            // without a special first term. An empty StrCondition returns the whole view.
            paramPager[5].Value = "SELECT * FROM " + SQLView + " WHERE 1=1 " + StrCondition;

            // SQLParaKey names the column the procedure pages on, such as StatID or IID.
            paramPager[6].Value = SQLParaKey;

            // The procedure's result set comes back in a DataSet whose table is named RetDataSet.
            System.Data.DataSet dst = ELBELIA.DBUtility.DbHelperSQLP.RunProcedure("Proc_System_TurnPage", paramPager, "RetDataSet");

            // Output parameters are read only after the procedure has run; the parameter comments
            // label @PageCount as the record total and @Counts as the record count.
            PageCount = Convert.ToInt32(paramPager[7].Value);

            Counts = Convert.ToInt32(paramPager[8].Value);
            return dst;
        }
        #endregion

    }
}
