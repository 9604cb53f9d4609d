/*
 * Operate takes an operation name and a one-row request table, and returns either EasyUI-style
 * JSON for a paged grid of daily collection data or a one-row JSON description of a generated
 * print file. It first copies optional request columns into instance fields, such as dates, user
 * code, charge mode, type ids, building and region numbers and flags, so that argument-less
 * helpers called later run after those fields are set. A first switch handles operations that
 * return immediately, and several of them call a regenerate helper first unless hiIsSQLData is
 * "-1". Any other OpType falls through to GetDaliyCommiss and GetDaliyCommissBills, under the same
 * flag test, and then to a second switch that reshapes DailyCommiss1 or DailyCommiss2 rows into
 * report columns. Every query is scoped by the login community id, plus the login user code in
 * most cases.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using BusinessRule;
using DBComTables.Charges;

namespace Libraries
{
    public partial class FeesNotices : PubInfo
    {
        /// <summary>
        /// Only Data.Rows[0] is read, so an empty table throws at the indexer before any work is
        /// done. The hiIsSQLData column is read unconditionally, so a request without it throws
        /// ArgumentException from the DataRow indexer.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            // Result stays empty when OpType matches no case in either switch, and that empty
            // string is what the method returns.
            string Result = "";
            DataRow DR = Data.Rows[0];
            EasyUiTree NewTree = new EasyUiTree();
            DataTable Table;
            DataSet DS;
            // strSQL starts empty; DailyCommiss3 appends to this empty value, and DailyCommissRece
            // and DailySysCost pass it unchanged into GetReceSQL and GetSysCostSQL.
            string strSQL = "";
            int totalRowCount, num;
            // Only the exact value "-1" suppresses the regenerate helpers in most cases, while
            // DailyCorpCommiss regenerates only on exactly "1". For example, "0" regenerates data
            // for DailyCommissRece but not for DailyCorpCommiss.
            string strIsSQLData = DR["hiIsSQLData"].ToString();
            string strTableName;
            DataTable tdtRes;
            int iTotalSize = 0;
            // Each optional column overwrites its field only when present; when a column is
            // absent, the field keeps whatever value this instance already held, so callers that
            // rely on a value should always send the column.
            if (Data.Columns.Contains("EditBeginDate"))
            {
                strStartDate = DR["EditBeginDate"].ToString();
            }
            if (Data.Columns.Contains("EditEndDate"))
            {
                strEndDate = DR["EditEndDate"].ToString();
            }
            if (Data.Columns.Contains("UserCode"))
            {
                strUserCode = DR["UserCode"].ToString();
            }
            // Only an exact empty string is replaced by the fixed placeholder, and the
            // substitution runs whether or not the UserCode column was present.
            if (strUserCode == "")
            {
                strUserCode = "全部";
            }
            if (Data.Columns.Contains("ChargeMode"))
            {
                strChargeMode = DR["ChargeMode"].ToString();
            }
            // Same placeholder rule as the user code: an empty charge mode, from the request or
            // left over in the field, becomes the placeholder before any case runs.
            if (strChargeMode == "")
            {
                strChargeMode = "全部";
            }
            if (Data.Columns.Contains("CustTypeID"))
            {
                iCustTypeID = AppGlobal.StrToLong(DR["CustTypeID"].ToString());
            }
            if (Data.Columns.Contains("ChargeTypeID"))
            {
                iChargeTypeID = AppGlobal.StrToLong(DR["ChargeTypeID"].ToString());
            }
            // Community id and searching user come from the login session object Bp, not from the
            // request, so a request cannot widen the scope of the queries below.
            iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            strSearchUserCode = Bp.LoginUserCode;
            // Unlike the fields above, building, region and room state are reset to 0 before the
            // column check, so a missing column yields 0 rather than a leftover value.
            iBuildSNum = 0;
            if (Data.Columns.Contains("BuildSNum"))
            {
                iBuildSNum = AppGlobal.StrToInt(DR["BuildSNum"].ToString());
            }
            iRegionSNum = 0;
            if (Data.Columns.Contains("RegionSNum"))
            {
                iRegionSNum = AppGlobal.StrToInt(DR["RegionSNum"].ToString());
            }
            iRoomState = 0;
            if (Data.Columns.Contains("RoomState"))
            {
                iRoomState = AppGlobal.StrToInt(DR["RoomState"].ToString());
            }
            if (Data.Columns.Contains("RangeType"))
            {
                strRangeType = DR["RangeType"].ToString();
            }
            // hiIsDetail is not reset, so PrintDailyCommiss2 sees the previous value when the
            // column is absent.
            if (Data.Columns.Contains("hiIsDetail"))
            {
                hiIsDetail = AppGlobal.StrToInt(DR["hiIsDetail"].ToString());
            }
            if (Data.Columns.Contains("IsSelCb1"))
            {
                IsSelCb1 = AppGlobal.StrToInt(DR["IsSelCb1"].ToString());
            }
            if (Data.Columns.Contains("ApplicationPath"))
            {
                ApplicationPath = DR["ApplicationPath"].ToString();
            }
            if (Data.Columns.Contains("hiDailyID"))
            {
                strDailyID = DR["hiDailyID"].ToString();
            }
            if (Data.Columns.Contains("CostID"))
            {
                strCostID = DR["CostID"].ToString();
            }
            if (Data.Columns.Contains("OPType"))
            {
                strOPType = DR["OPType"].ToString();
            }
            if (Data.Columns.Contains("IsDel"))
            {
                IsDel = AppGlobal.StrToInt(DR["IsDel"].ToString());
            }
            // Every case in this first switch ends in return, so none of them reach the shared
            // regeneration step or the second switch.
            switch (OpType)
            {
                // Builds a collection print from three queries: the DailyType below 10 rows give
                // the title and are the table handed to Print, the charge-mode items give header
                // columns, and the DailyType 10–11 rows are written into cells below.
                case "PrintDailyCommiss1":
                    string commName = AppGlobal.GetCommName(iCommID, Bp.ContionString_Burst_Charge_Main);
                    int hirSize = 0, ircSize = 0;
                    string strTiTle = "";
                    strTiTle += "[" + commName + "]";
                    strSQL = " and CommID = " + iCommID.ToString() + " ";
                    strSQL += " and SearchUserCode = '" + Bp.LoginUserCode + "' ";
                    strSQL += " and DailyType < 10 ";
                    // hirSize, the count of DailyType below 10 rows, later offsets where the
                    // DailyType 10–11 rows are written, so both queries must use the same
                    // community and user scope.
                    DataTable Table1 = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyCommissSec_Filter(strSQL);
                    hirSize = Table1.Rows.Count;
                    if (Table1.Rows.Count > 0)
                    {
                        DataRow MyDR = Table1.Rows[0];
                        // Only the first row supplies the title. Region, building, payee and
                        // charge mode are appended when they are neither empty nor
                        // AppGlobal.KeyAll, while customer type and charge type are checked only
                        // for emptiness.
                        strTiTle += " 从 " + MyDR["StartDate"].ToString() + " 到 " + MyDR["EndDate"].ToString();
                        string CustTypeName = MyDR["CustTypeName"].ToString();
                        string ChargeTypeName = MyDR["ChargeTypeName"].ToString();
                        // This overwrites the shared strChargeMode field with the row's value, and
                        // the item loop below overwrites it again, so after this case the field no
                        // longer holds the request value.
                        strChargeMode = MyDR["ChargeMode"].ToString();
                        string RegionName = MyDR["RegionName"].ToString();
                        string BuildName = MyDR["BuildName"].ToString();
                        string UserName = MyDR["UserName"].ToString();
                        if (RegionName != AppGlobal.KeyAll && RegionName != "")
                        {
                            strTiTle += " 组团区域:" + RegionName;
                        }
                        if (BuildName != AppGlobal.KeyAll && BuildName != "")
                        {
                            strTiTle += " 楼宇:" + BuildName;
                        }
                        if (UserName != AppGlobal.KeyAll && UserName != "")
                        {
                            strTiTle += " 收款人:" + UserName;
                        }
                        if (strChargeMode != AppGlobal.KeyAll && strChargeMode != "")
                        {
                            strTiTle += " 收款方式:" + strChargeMode;
                        }
                        if (CustTypeName != "")
                        {
                            strTiTle += " 客户类别:" + CustTypeName;
                        }
                        if (ChargeTypeName != "")
                        {
                            strTiTle += " 收费类型:" + ChargeTypeName;
                        }
                    }
                    // Padding spaces separate the filter text from the print timestamp, which uses
                    // the yyyy-MM-dd HH:mm:ss format.
                    strTiTle += "                  ";
                    strTiTle += " 打印时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    AppPrint myPrint = new AppPrint();
                    myPrint.UserName = Bp.LoginUserName;
                    myPrint.UserCode = Bp.LoginUserCode;
                    myPrint.Rnd = AppGlobal.ReportRnd();
                    myPrint.ApplicationPath = ApplicationPath;
                    // The finished title goes into cell row 2, column 2 of the print layout.
                    myPrint.SetCell(2, 2, strTiTle);
                    int Column = 0;
                    int Size = 0;
                    strSQL = " and CommID = " + iCommID.ToString() + " ";
                    strSQL += " and SearchUserCode = '" + Bp.LoginUserCode + "' ";
                    DataTable Table2 = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyCommissItem_Filter(strSQL);
                    // Each item with a non-empty charge mode is written into header row 4 at
                    // column SNum + 7 with width 60; for example, SNum 3 lands in column 10.
                    // Column ends as the column of the last qualifying item in table order, which
                    // is not necessarily the largest.
                    foreach (DataRow MyDR in Table2.Rows)
                    {
                        Size = AppGlobal.StrToInt(MyDR["SNum"].ToString());
                        strChargeMode = MyDR["ChargeMode"].ToString();
                        if (strChargeMode != "")
                        {
                            Column = Size + 7;
                            myPrint.SetCell(4, Column, strChargeMode);
                            myPrint.SetCommand("SetColWidth " + Column.ToString() + ",60");
                        }
                    }
                    // Columns after the last one used, up to column 28, get width 0. If no item
                    // had a non-empty charge mode, Column stays 0 and columns 1 to 28 are all set
                    // to width 0.
                    for (int j = Column + 1; j <= 28; j++)
                    {
                        myPrint.SetCommand("SetColWidth " + j.ToString() + ",0");
                    }
                    Table2.Dispose();
                    strSQL = " and CommID = " + iCommID.ToString() + " ";
                    strSQL += " and SearchUserCode = '" + Bp.LoginUserCode + "' ";
                    // BETWEEN is inclusive, so this selects DailyType 10 and 11.
                    strSQL += " and DailyType between 10 and 11 ";
                    DataTable Table3 = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyCommissSec_Filter(strSQL);
                    int irsSize = Table3.Rows.Count;
                    int iOrder = 0;
                    int irRow = 0;
                    // This inserts irsSize - 2 rows starting at row 8; for example, 5 rows insert
                    // at rows 8, 9 and 10, and with 2 or fewer rows the loop inserts nothing.
                    for (int i = 8; i < irsSize + 8 - 2; i++)
                    {
                        myPrint.SetCommand("InsertRow " + i.ToString());
                    }
                    foreach (DataRow MyDR in Table3.Rows)
                    {
                        // The target row is irRow + hirSize + 6. With hirSize 4, the first
                        // DailyType 10–11 row goes to row 10 and the next to row 11, filling
                        // columns 2–5 and 29.
                        iOrder = irRow + hirSize + 6;
                        string strCorpCostName = MyDR["CorpCostName"].ToString();
                        string strCostName = MyDR["CostName"].ToString();
                        string strTotalChargeAmount = MyDR["TotalChargeAmount"].ToString();
                        string strBillsSigns = MyDR["BillsSigns"].ToString();
                        string strBillNum = MyDR["BillNum"].ToString();
                        myPrint.SetCell(iOrder, 2, strCorpCostName);
                        myPrint.SetCell(iOrder, 3, strCostName);
                        myPrint.SetCell(iOrder, 4, strTotalChargeAmount);
                        myPrint.SetCell(iOrder, 5, strBillsSigns);
                        myPrint.SetCell(iOrder, 29, strBillNum);
                        irRow++;
                    }
                    Table3.Dispose();

                    // Print receives Table1 by ref, together with the login community id and a
                    // template title. The output file names are read from PrintEtFileName and
                    // PrintFileName only after this call.
                    myPrint.Print(ref Table1, AppGlobal.StrToInt(Bp.LoginCommID), "收款报表");
                    Table1.Dispose();
                    // The response is a one-row table of the two generated file names, serialized
                    // with a total of 1.
                    DataTable Te1 = new DataTable();
                    Te1.Columns.Add("EtFileName", typeof(string));
                    Te1.Columns.Add("FileName", typeof(string));
                    DataRow Rr1 = Te1.NewRow();
                    Rr1["EtFileName"] = myPrint.PrintEtFileName;
                    Rr1["FileName"] = myPrint.PrintFileName;
                    Te1.Rows.Add(Rr1);
                    Result = JSONHelper.DataTableToEasyUiJson(1, Te1);
                    return Result;
                // This is a single-table print from HSPR_FeesDailyCommiss_Filter. It reuses
                // commName, strTiTle and myPrint, which are declared in the previous case, because
                // all switch sections share one scope and each section assigns them before use.
                case "PrintDailyCommiss2":
                    commName = AppGlobal.GetCommName(iCommID, Bp.ContionString_Burst_Charge_Main);
                    strTiTle = "";
                    strTiTle += "[" + commName + "]";
                    strSQL = " and CommID = " + iCommID.ToString() + " ";
                    strSQL += " and SearchUserCode = '" + Bp.LoginUserCode + "' ";
                    // A hiIsDetail of 0 keeps only DailyType above 0. Any other value, including a
                    // leftover one, also includes the DailyType 0 rows.
                    if (hiIsDetail == 0)
                    {
                        strSQL += " and DailyType > 0 ";
                    }
                    DataTable Table4 = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyCommiss_Filter(strSQL);
                    if (Table4.Rows.Count > 0)
                    {
                        // The title rules are the same as in the first print case, drawn from the
                        // first row of Table4, and they also overwrite the strChargeMode field.
                        DataRow MyDR = Table4.Rows[0];
                        strTiTle += " 从 " + MyDR["StartDate"].ToString() + " 到 " + MyDR["EndDate"].ToString();
                        string CustTypeName = MyDR["CustTypeName"].ToString();
                        string ChargeTypeName = MyDR["ChargeTypeName"].ToString();
                        strChargeMode = MyDR["ChargeMode"].ToString();
                        string RegionName = MyDR["RegionName"].ToString();
                        string BuildName = MyDR["BuildName"].ToString();
                        string UserName = MyDR["UserName"].ToString();
                        if (RegionName != AppGlobal.KeyAll && RegionName != "")
                        {
                            strTiTle += " 组团区域:" + RegionName;
                        }
                        if (BuildName != AppGlobal.KeyAll && BuildName != "")
                        {
                            strTiTle += " 楼宇:" + BuildName;
                        }
                        if (UserName != AppGlobal.KeyAll && UserName != "")
                        {
                            strTiTle += " 收款人:" + UserName;
                        }
                        if (strChargeMode != AppGlobal.KeyAll && strChargeMode != "")
                        {
                            strTiTle += " 收款方式:" + strChargeMode;
                        }
                        if (CustTypeName != "")
                        {
                            strTiTle += " 客户类别:" + CustTypeName;
                        }
                        if (ChargeTypeName != "")
                        {
                            strTiTle += " 收费类型:" + ChargeTypeName;
                        }
                    }
                    strTiTle += "                  ";
                    strTiTle += " 打印时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    myPrint = new AppPrint();
                    myPrint.UserName = Bp.LoginUserName;
                    myPrint.UserCode = Bp.LoginUserCode;
                    myPrint.Rnd = AppGlobal.ReportRnd();
                    myPrint.ApplicationPath = ApplicationPath;
                    // The title goes into row 3 here rather than row 2. The first four rows are
                    // fixed against scrolling, and the login logo image is placed at cell (1,2).
                    myPrint.SetCell(3, 2, strTiTle);
                    myPrint.SetCommand("NotScrollRows = 4 ", true);
                    myPrint.SetCommand("InsertCellImage 1,2,\"" + Bp.LoginImgLogo1 + "\",402", true);
                    string FilePrinTemplateName = myPrint.Print(ref Table4, AppGlobal.StrToInt(Bp.LoginCommID), "收款日报(费用项目)");
                    DataTable Table6 = new DataTable();
                    Table6.Columns.Add("EtFileName", typeof(string));
                    Table6.Columns.Add("FileName", typeof(string));
                    DataRow Row6 = Table6.NewRow();
                    Row6["EtFileName"] = myPrint.PrintEtFileName;
                    Row6["FileName"] = myPrint.PrintFileName;
                    Table6.Rows.Add(Row6);
                    Result = JSONHelper.DataTableToEasyUiJson(1, Table6);
                    return Result;
                // If regeneration is allowed, the bills data is rebuilt first, then one page of
                // the bills view is read with key IID.
                case "DailyCommiss3":
                    if (strIsSQLData != "-1")
                    {
                        GetDaliyCommissBills();
                    }
                    // strSQL is still empty at this point, so the filter is just community and
                    // searching user.
                    strSQL = strSQL + " and CommID = " + Bp.LoginCommID + " and SearchUserCode = '" + Bp.LoginUserCode + "' ";
                    strTableName = "view_HSPR_FeesDailyCommiss_Bill_Filter";
                    // Every grid case needs the page and rows columns. A missing column throws
                    // ArgumentException, and a non-numeric value makes Convert.ToInt32 throw.
                    DS = GetList(out totalRowCount, out num, strSQL, Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "IID", 0, strTableName, "IID");
                    Result = JSONHelper.ToEasyUiGrid(DS);
                    return Result;
                // No regeneration happens here; the whole filter comes from
                // GetDailyCommissDetailSQL.
                case "DailyCommissDetail":
                    strSQL = GetDailyCommissDetailSQL();
                    strTableName = "view_HSPR_FeesDailyCommissDetail_Filter";
                    DS = GetList(out totalRowCount, out num, strSQL, Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "IID", 0, strTableName, "IID");
                    Result = JSONHelper.ToEasyUiGrid(DS);
                    return Result;
                // The receivables view is sorted by BillsDate with flag 1, where the other grid
                // cases pass 0, and it is keyed by DailyID.
                case "DailyCommissRece":
                    if (strIsSQLData != "-1")
                    {
                        GetDaliyCommissRece();
                    }
                    strSQL = GetReceSQL(strSQL);
                    strTableName = "view_HSPR_FeesDailyRece_Filter";
                    DS = GetList(out totalRowCount, out num, strSQL, Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "BillsDate", 1, strTableName, "DailyID");
                    Result = JSONHelper.ToEasyUiGrid(DS);
                    return Result;
                // The transfer daily filters on OperatorCode instead of SearchUserCode. It then
                // pivots each page row into a fixed set of labelled columns, several of which hold
                // clickable amounts.
                case "TransferDaily":
                    if (strIsSQLData != "-1")
                    {
                        GetTransferDaily();
                    }
                    strSQL = " and CommID = " + iCommID.ToString() + " and OperatorCode = '" + Bp.LoginUserCode + "' ";
                    strTableName = "view_HSPR_FeesTransferDaily_Filter";
                    DS = GetList(out totalRowCount, out num, strSQL, Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "DailyID", 0, strTableName, "DailyID");
                    // The grid total comes from the first row of the second result table, so
                    // GetList must return at least two tables and that row must exist, or the
                    // indexer throws.
                    iTotalSize = AppGlobal.StrToInt(DS.Tables[1].Rows[0]["TotalSize"].ToString());
                    // The current-period column name combines the year of strStartDate and the
                    // month of strEndDate. Convert.ToDateTime throws if either field is empty or
                    // unparsable, and both fields may hold values from an earlier request.
                    string strsYear = Convert.ToDateTime(strStartDate).Year.ToString();
                    string strsMonth = Convert.ToDateTime(strEndDate).Month.ToString();

                    // Table6 is the variable declared in PrintDailyCommiss2, reused here for a new
                    // table with a different schema.
                    Table6 = new DataTable();
                    Table6.Columns.Add("费用期间", typeof(string));
                    Table6.Columns.Add("费用序号", typeof(string));
                    Table6.Columns.Add("费用名称", typeof(string));
                    Table6.Columns.Add("StartDate", typeof(string));
                    Table6.Columns.Add("EndDate", typeof(string));
                    Table6.Columns.Add("前期", typeof(string));
                    // The column name is computed once and must be rebuilt identically in the
                    // loop, because the cell is addressed by that same name string.
                    Table6.Columns.Add(strsYear + "年" + strsMonth + "月", typeof(string));
                    Table6.Columns.Add("后期", typeof(string));
                    Table6.Columns.Add("合同违约金", typeof(string));
                    Table6.Columns.Add("小计", typeof(string));
                    Table6.Columns.Add("预存", typeof(string));
                    Table6.Columns.Add("实收退款", typeof(string));
                    Table6.Columns.Add("预收退款", typeof(string));
                    Table6.Columns.Add("预存退款", typeof(string));
                    Table6.Columns.Add("合计", typeof(string));
                    Table6.Columns.Add("预交冲抵", typeof(string));
                    Table6.Columns.Add("减免冲销", typeof(string));
                    Table6.Columns.Add("CostID", typeof(string));
                    // Each source row becomes one output row. The link amounts call
                    // ShowDetailDlg(kind, period, CostID): kind 1 with 01, 02 or 03 for the
                    // before, current and after amounts, then kinds 2, 3 and 4 with 00 for the
                    // prepaid, offset and waiver amounts.
                    foreach (DataRow MyDR in DS.Tables[0].Rows)
                    {
                        DataRow NewRow = Table6.NewRow();
                        // The source column is named StateDate, and it feeds both the period text
                        // and the StartDate output column.
                        NewRow["费用期间"] = MyDR["StateDate"].ToString() + "-" + MyDR["EndDate"].ToString();
                        NewRow["费用序号"] = MyDR["CostSNum"].ToString();
                        NewRow["费用名称"] = MyDR["CostName"].ToString();
                        NewRow["CostID"] = MyDR["CostID"].ToString();
                        NewRow["StartDate"] = MyDR["StateDate"].ToString();
                        NewRow["EndDate"] = MyDR["EndDate"].ToString();
                        NewRow["前期"] = "<a href='#' onclick='ShowDetailDlg(1,01," + MyDR["CostID"].ToString() + ");'>" + MyDR["BefAmount"].ToString() + "</a>";
                        NewRow[strsYear + "年" + strsMonth + "月"] = "<a href='#' onclick='ShowDetailDlg(1,02," + MyDR["CostID"].ToString() + ");'>" + MyDR["NowAmount"].ToString() + "</a>";
                        NewRow["后期"] = "<a href='#' onclick='ShowDetailDlg(1,03," + MyDR["CostID"].ToString() + ");'>" + MyDR["AftAmount"].ToString() + "</a>";
                        NewRow["合同违约金"] = MyDR["LateFeeAmount"].ToString();
                        NewRow["小计"] = MyDR["PaidAmount"].ToString();
                        NewRow["预存"] = "<a href='#' onclick='ShowDetailDlg(2,00," + MyDR["CostID"].ToString() + ");'>" + MyDR["PrecAmount"].ToString() + "</a>";
                        NewRow["实收退款"] = MyDR["RefundAmount"].ToString();
                        NewRow["预收退款"] = MyDR["PreRefundAmount1"].ToString();
                        NewRow["预存退款"] = MyDR["PreRefundAmount2"].ToString();
                        NewRow["合计"] = MyDR["SumAmount"].ToString();
                        NewRow["预交冲抵"] = "<a href='#' onclick='ShowDetailDlg(3,00," + MyDR["CostID"].ToString() + ");'>" + MyDR["OffsetAmount"].ToString() + "</a>";
                        NewRow["减免冲销"] = "<a href='#' onclick='ShowDetailDlg(4,00," + MyDR["CostID"].ToString() + ");'>" + MyDR["WaivAmount"].ToString() + "</a>";
                        Table6.Rows.Add(NewRow);
                    }
                    // The total passed is TotalSize rather than Table6.Rows.Count, so the grid can
                    // page beyond the rows in this response.
                    Result = JSONHelper.DataTableToEasyUiJson(iTotalSize, Table6);
                    return Result;

                // A CostID of "100" or "0" skips the cost filter here, whereas the prepaid, offset
                // and waiver detail cases skip on "100" or an empty string.
                case "TransferDailyPaidDetail":
                    strSQL = " and CommID = " + iCommID.ToString() + " and OperatorCode = '" + Bp.LoginUserCode + "' ";
                    if (strCostID != "100" && strCostID != "0")
                    {
                        strSQL += " and CostID = " + AppGlobal.StrToLong(strCostID).ToString() + " ";
                    }
                    // year*100+month turns a date into a yyyymm-style integer, so the comparison
                    // works on calendar months and ignores the day. Type 1 keeps paid rows whose
                    // due month is before the value built from strStartDate's year and
                    // strEndDate's month. Single quotes in the dates are doubled as SQL literal
                    // escaping.
                    if (strOPType == "1")
                    {
                        strSQL += " and PaidFlag = 1 and year(FeesDueDate)*100+month(FeesDueDate)<year('" + strStartDate.Replace("'", "''") +
                            "')*100+month('" + strEndDate.Replace("'", "''") + "') ";
                    }
                    // Type 2 keeps paid rows whose due month is on or after the month of
                    // strEndDate, using that date for both year and month.
                    if (strOPType == "2")
                    {
                        strSQL += " and PaidFlag = 1 and year(FeesDueDate)*100+month(FeesDueDate)>=year('" + strEndDate.Replace("'", "''") +
                            "')*100+month('" + strEndDate.Replace("'", "''") + "') ";
                    }
                    // Type 3 switches to PaidFlag 2 with no date condition. Any other OPType adds
                    // no flag filter at all.
                    if (strOPType == "3")
                    {
                        strSQL += " and PaidFlag = 2 ";
                    }
                    // The filter is stored on Bp.LoginExcelSQL, replacing whatever filter the
                    // previous detail query left there.
                    Bp.LoginExcelSQL = strSQL;
                    strTableName = "view_HSPR_FeesTransferDailyPaidDetail_Filter";
                    // The sort is a comma-separated list of three columns, while StatID is the key
                    // argument.
                    DS = GetList(out totalRowCount, out num, strSQL, Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "RoomSign,CostSNum,RecdID", 0, strTableName, "StatID");
                    Result = JSONHelper.ToEasyUiGrid(DS);
                    return Result;

                // The prepaid detail uses the same view as the paid detail, restricted to PaidFlag
                // 3, with no date rule.
                case "TransferDailyPrecDetail":
                    strSQL = " and CommID = " + iCommID.ToString() + " and OperatorCode = '" + Bp.LoginUserCode + "' and PaidFlag = 3 ";
                    if(strCostID!="100"&&strCostID!="")
                    {
                        strSQL += " And CostID =  " + AppGlobal.StrToLong(strCostID).ToString() + " ";
                    }
                    Bp.LoginExcelSQL = strSQL;
                    strTableName = "view_HSPR_FeesTransferDailyPaidDetail_Filter";
                    DS = GetList(out totalRowCount, out num, strSQL, Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "RoomSign,RecdID", 0, strTableName, "StatID");
                    Result = JSONHelper.ToEasyUiGrid(DS);
                    return Result;

                // Offsets and waivers share one view and differ only in OffsetFlag, which is 1
                // here and 2 in the waiver case.
                case "TransferOffsetDetail":
                    strSQL = " and CommID = " + iCommID.ToString() + " and OperatorCode = '" + Bp.LoginUserCode + "' and OffsetFlag = 1 ";
                    if (strCostID != "100" && strCostID != "")
                    {
                        strSQL += " And CostID =  " + AppGlobal.StrToLong(strCostID).ToString() + " ";
                    }
                    Bp.LoginExcelSQL = strSQL;
                    strTableName = "view_HSPR_FeesTransferDailyOffsetDetail_Filter";
                    DS = GetList(out totalRowCount, out num, strSQL, Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "StatID", 0, strTableName, "StatID");
                    Result = JSONHelper.ToEasyUiGrid(DS);
                    return Result;

                case "TransferDailyWaivDetail":
                    strSQL = " and CommID = " + iCommID.ToString() + " and OperatorCode = '" + Bp.LoginUserCode + "' and OffsetFlag = 2 ";
                    if (strCostID != "100" && strCostID != "")
                    {
                        strSQL += " And CostID =  " + AppGlobal.StrToLong(strCostID).ToString() + " ";
                    }
                    Bp.LoginExcelSQL = strSQL;
                    strTableName = "view_HSPR_FeesTransferDailyOffsetDetail_Filter";
                    DS = GetList(out totalRowCount, out num, strSQL, Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "StatID", 0, strTableName, "StatID");
                    Result = JSONHelper.ToEasyUiGrid(DS);
                    return Result;

                // The transfer print takes the period from the first base row; with no rows, both
                // dates stay empty strings and are still passed to AppGlobal.StrToDate. Unlike the
                // other prints, no Rnd value is set on this AppPrint.
                case "TransferDailyPrint":
                    strSQL = "  and CommID = " + iCommID.ToString() + " ";
                    strSQL += " and OperatorCode = '" + Bp.LoginUserCode.ToString() + "' ";
                    string sStateDate = "";
                    string sEndDate = "";
                    TbHSPRFeesTransferDaily tbHSPRFeesTransferDaily = new TbHSPRFeesTransferDaily();
                    tbHSPRFeesTransferDaily.SQLEx = strSQL;
                    DataTable Table7 = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesTransferDaily_Base_Filter(ref tbHSPRFeesTransferDaily);
                    if (Table7.Rows.Count > 0)
                    {
                        sStateDate = Table7.Rows[0]["StateDate"].ToString();
                        sEndDate = Table7.Rows[0]["EndDate"].ToString();
                    }
                    // Year and month come from the end date, and they label header cells (4,4) and
                    // (4,5).
                    string strYear = AppGlobal.StrToDate(sEndDate).Year.ToString();
                    string strMonth = AppGlobal.StrToDate(sEndDate).Month.ToString();

                    myPrint = new AppPrint();
                    myPrint.UserName = Bp.LoginUserName;
                    myPrint.UserCode = Bp.LoginUserCode;
                    myPrint.SetCell(2, 2, "收款日期:" + sStateDate + "——" + sEndDate);
                    myPrint.SetCell(4, 4, strMonth + "前期");
                    myPrint.SetCell(4, 5, strYear + "年" + strMonth + "月");
                    myPrint.ApplicationPath = ApplicationPath;
                    myPrint.Print(ref Table7, AppGlobal.StrToInt(Bp.LoginCommID), "收款日报(财务结转)");
                    Table7.Dispose();
                    // Table6 is reused once more, for the usual one-row table of file names.
                    Table6 = new DataTable();
                    Table6.Columns.Add("EtFileName", typeof(string));
                    Table6.Columns.Add("FileName", typeof(string));
                    DataRow dr = Table6.NewRow();
                    dr["EtFileName"] = myPrint.PrintEtFileName;
                    dr["FileName"] = myPrint.PrintFileName;
                    Table6.Rows.Add(dr);
                    Result = JSONHelper.DataTableToEasyUiJson(1, Table6);
                    return Result;
                // Only this case regenerates on exactly "1"; other non-"-1" values skip
                // GetDailyCorpCommiss here.
                case "DailyCorpCommiss":
                    if(strIsSQLData=="1")
                    {
                        GetDailyCorpCommiss();
                    }
                    // This case filters on UserCode, where the commiss cases use SearchUserCode.
                    strSQL = "  and CommID = " + iCommID.ToString() + " and UserCode = '" + Bp.LoginUserCode + "' ";
                    // On first load, the filter is replaced by the always-false condition 1<0, so
                    // the grid comes back empty. Regeneration above has still run if the flag was
                    // "1".
                    if (Data.Columns.Contains("IsFirstLoad") && DR["IsFirstLoad"].ToString() == "1")
                    {
                        strSQL = " and  1<0";
                    }
                    strTableName = "view_HSPR_FeesDailyCorpCommiss_Filter";
                    DS = GetList(out totalRowCount, out num, strSQL, Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "DailySNum", 0, strTableName, "DailyID");
                    Result = JSONHelper.ToEasyUiGrid(DS);
                    return Result;
                // This prints the corporate daily. The title comes from the first base row, and
                // each data row is placed from row 6 down.
                case "DailyCorpCommissPrint":
                    strTiTle = "";
                    strSQL = " and CommID = " + iCommID.ToString() + " ";
                    strSQL += " and UserCode = '" + Bp.LoginUserCode + "' ";
                    TbHSPRFeesDailyCorpCommiss myTb = new TbHSPRFeesDailyCorpCommiss();
                    myTb.SQLEx = strSQL;
                    DataTable Table11 = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyCorpCommiss_Base_Filter(ref myTb);
                    if (Table11.Rows.Count > 0)
                    {
                        DataRow MyDR = Table11.Rows[0];
                        strTiTle = "从 " + MyDR["StartDate"].ToString() + " 到 " + MyDR["EndDate"].ToString();
                        strTiTle += "                  ";
                        strTiTle += " 生成时间：" + MyDR["DailyDate"].ToString();
                        strTiTle += " 操作人：" + MyDR["UserName"].ToString();
                    }
                    DataView tempView = new DataView(Table11);
                    tempView.RowFilter = " (DailyType = 0) ";
                    int irSize = 0, iirSize = 0;
                    // irSize, the count of all rows, drives both the merge loop and the rows
                    // hidden after the data.
                    irSize = Table11.Rows.Count;
                    iirSize = tempView.Count + 3;

                    myPrint = new AppPrint();
                    myPrint.UserName = Bp.LoginUserName;
                    myPrint.UserCode = Bp.LoginUserCode;
                    myPrint.Rnd = AppGlobal.ReportRnd();
                    myPrint.ApplicationPath = ApplicationPath;
                    myPrint.SetCell(3, 2, "项目：" + AppGlobal.GetCommName(iCommID, Bp.ContionString_Burst_Charge_Main));
                    myPrint.SetCell(3, 7, strTiTle);
                    // The explanatory remark is written into cell (6,2) before any data rows are
                    // placed.
                    myPrint.SetCell(6, 2, "备注：1、收入合计=实收+预交冲抵，其中预交冲抵=预存冲抵+预收冲抵；2、收款合计=本期实收-本期退款+本期预交收款-本期预交退款+本期零头结转；3、前期预交余额、本期预交收款、本期预交退款、期末预交余额均包含单项预存和预收后期费用；4、如果存在综合预存，那么可能会用综合预存去冲抵某一费项，所以某一费项的前期预交余额+本期预交收款-本期预交退款-本期预交冲抵，不一定等于期末预交余额，此时只能通过合计进行检核。", true);
                    long lCostID = 0;
                    // Row i of the sheet holds Table11.Rows[i - 6]. Rows whose CostID parses to 0
                    // get columns 2 and 3 merged; for example, with irSize 3 the loop covers rows
                    // 6, 7 and 8.
                    for (int i = 6; i < irSize + 6; i++)
                    {
                        DataRow DataR = Table11.Rows[i - 6];
                        lCostID = AppGlobal.StrToLong(DataR["CostID"].ToString());
                        if (lCostID == 0)
                        {
                            myPrint.SetCommand("MergeCells " + i.ToString() + ",2," + i.ToString() + ",3",true);
                        }
                    }
                    // Four rows after the data get height 0; for example, with irSize 3 these are
                    // rows 10 to 13.
                    myPrint.SetRowHeight(irSize + 7, 0);
                    myPrint.SetRowHeight(irSize + 8, 0);
                    myPrint.SetRowHeight(irSize + 9, 0);
                    myPrint.SetRowHeight(irSize + 10, 0);
                    myPrint.SetCommand("SetColWidth 7,0");
                    // The first five rows are fixed against scrolling, and page numbers are
                    // switched on, before printing.
                    myPrint.SetCommand("NotScrollRows = 5 ", true);
                    myPrint.SetCommand("PrintPageNo = true ", true);
                    myPrint.SetCommand("InsertCellImage 1,2,\"" + Bp.LoginImgLogo1 + "\",402", true);
                    myPrint.Print(ref Table11, AppGlobal.StrToInt(Bp.LoginCommID), "缴款日报");

                    DataTable Table12 = new DataTable();
                    Table12.Columns.Add("EtFileName", typeof(string));
                    Table12.Columns.Add("FileName", typeof(string));
                    DataRow Row12 = Table12.NewRow();
                    Row12["EtFileName"] = myPrint.PrintEtFileName;
                    Row12["FileName"] = myPrint.PrintFileName;
                    Table12.Rows.Add(Row12);
                    Result = JSONHelper.DataTableToEasyUiJson(1, Table12);
                    return Result;
                // This case is not paged: the whole filtered table is serialized, and the login
                // user code is passed to the filter call separately.
                case "DailySysCost":
                    if (strIsSQLData != "-1")
                    {
                        GetDaliySysCost();
                    }
                    strSQL = GetSysCostSQL(strSQL);
                    DataTable table = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailySysCost_Filter(strSQL, Bp.LoginUserCode);
                    Result = JSONHelper.DataTableToEasyUiJson(table);
                    return Result;
            }
            // Every OpType not returned above reaches this point, including unknown ones, so both
            // regenerate helpers run unless the flag is "-1" even when nothing is returned.
            if (strIsSQLData != "-1")
            {
                GetDaliyCommiss();
                GetDaliyCommissBills();
            }
            switch (OpType)
            {
                // The first-level commiss grid is reshaped into labelled columns, with one shared
                // description string in Bz.
                case "DailyCommiss1":
                    strSQL = "  and CommID = " + iCommID.ToString() + " ";
                    strSQL += " and SearchUserCode = '" + Bp.LoginUserCode + "' ";
                    strTableName = "view_HSPR_FeesDailyCommiss_Filter";
                    DS = GetList(out totalRowCount, out num, strSQL, Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "DailyOrder", 0, strTableName, "DailyID");
                    DataTable dt = new DataTable();
                    dt.Columns.Add("费用大项", typeof(string));
                    dt.Columns.Add("费用名称", typeof(string));
                    dt.Columns.Add("费用期间", typeof(string));
                    dt.Columns.Add("金额", typeof(string));
                    dt.Columns.Add("收款人", typeof(string));
                    dt.Columns.Add("收款方式", typeof(string));
                    dt.Columns.Add("DailyID", typeof(string));
                    dt.Columns.Add("IsSelCb1", typeof(string));
                    dt.Columns.Add("Bz", typeof(string));
                    // The total comes from the second result table, as in the other reshaped
                    // grids.
                    iTotalSize = AppGlobal.StrToInt(DS.Tables[1].Rows[0]["TotalSize"].ToString());
                    string strAbout = "";
                    // The description uses only the first row of the current page. Compared with
                    // the print titles, it adds the state name, and it does not overwrite
                    // strChargeMode.
                    if (DS.Tables[0].Rows.Count > 0)
                    {
                        DataRow DR1 = DS.Tables[0].Rows[0];
                        strAbout = "时间从 " + DR1["StartDate"].ToString() + " 到 " + DR1["EndDate"].ToString();
                        string Ctn = DR1["CustTypeName"].ToString();
                        string Ctyn = DR1["ChargeTypeName"].ToString();
                        string Cdn = DR1["ChargeMode"].ToString();
                        string Rn = DR1["RegionName"].ToString();
                        string Bna = DR1["BuildName"].ToString();
                        string Un = DR1["UserName"].ToString();
                        string Sn = DR1["StateName"].ToString();
                        if (Rn != AppGlobal.KeyAll && Rn != "")
                        {
                            strAbout = strAbout + " 组团区域:" + Rn;
                        }

                        if (Bna != AppGlobal.KeyAll && Bna != "")
                        {
                            strAbout = strAbout + " 楼宇:" + Bna;
                        }
                        if (Un != AppGlobal.KeyAll && Un != "")
                        {
                            strAbout = strAbout + " 收款人:" + Un;
                        }
                        if (Cdn != AppGlobal.KeyAll && Cdn != "")
                        {
                            strAbout = strAbout + " 收款方式:" + Cdn;
                        }
                        if (Ctn != "")
                        {
                            strAbout = strAbout + " 客户类别:" + Ctn;
                        }
                        if (Ctyn != "")
                        {
                            strAbout = strAbout + " 收费类型:" + Ctyn;
                        }
                        if (Sn != "")
                        {
                            strAbout = strAbout + " 交房状态:" + Sn;
                        }
                    }
                    foreach (DataRow MyDR in DS.Tables[0].Rows)
                    {
                        DataRow NewRow = dt.NewRow();
                        NewRow["费用大项"] = MyDR["CorpCostName"].ToString();
                        NewRow["费用名称"] = MyDR["CostName"].ToString();
                        NewRow["费用期间"] = MyDR["Period"].ToString();
                        NewRow["金额"] = MyDR["ChargeAmount"].ToString();
                        NewRow["收款人"] = MyDR["UserName"].ToString();
                        NewRow["收款方式"] = MyDR["ChargeMode"].ToString();
                        NewRow["DailyID"] = MyDR["DailyID"].ToString();
                        // The request's IsSelCb1 value, or the leftover field value, is copied
                        // into every row.
                        NewRow["IsSelCb1"] = IsSelCb1.ToString();
                        NewRow["Bz"] = strAbout.ToString();
                        dt.Rows.Add(NewRow);
                    }
                    Result = JSONHelper.DataTableToEasyUiJson(iTotalSize, dt);
                    // break rather than return, so Result is returned at the end of the method.
                    break;
                // The second-level grid adds one column per charge-mode item between the fixed
                // amount columns and the payee columns.
                case "DailyCommiss2":
                    strSQL = "  and CommID = " + iCommID.ToString() + " ";
                    strSQL += " and SearchUserCode = '" + Bp.LoginUserCode + "' ";
                    strTableName = "view_HSPR_FeesDailyCommissSec_Filter";
                    DS = GetList(out totalRowCount, out num, strSQL, Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "DailyOrder", 0, strTableName, "DailyID");
                    iTotalSize = AppGlobal.StrToInt(DS.Tables[1].Rows[0]["TotalSize"].ToString());
                    dt = new DataTable();
                    dt.Columns.Add("费用大项", typeof(string));
                    dt.Columns.Add("费用名称", typeof(string));
                    dt.Columns.Add("小计", typeof(string));
                    dt.Columns.Add("实收", typeof(string));
                    dt.Columns.Add("预交", typeof(string));
                    dt.Columns.Add("合同违约金", typeof(string));
                    dt.Columns.Add("Bz", typeof(string));
                    // The item query reuses the same community and searching-user filter as the
                    // page query, so the dynamic columns match that user's data.
                    DataTable Table22 = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyCommissItem_Filter(strSQL);
                    foreach (DataRow MyDR1 in Table22.Rows)
                    {
                        string strsSNum = MyDR1["SNum"].ToString();
                        // Pipe and comma become their full-width forms in the column name. The
                        // identical transform on the cell lookup below keeps the names matching,
                        // and two items that map to the same name, or to a fixed column name, make
                        // Columns.Add throw DuplicateNameException.
                        string strsChargeMode = MyDR1["ChargeMode"].ToString().Replace("|", "｜").Replace(",", "，");
                        dt.Columns.Add(strsChargeMode, typeof(string));
                    }
                    dt.Columns.Add("多种收款方式", typeof(string));
                    dt.Columns.Add("收款人", typeof(string));
                    dt.Columns.Add("起止号段", typeof(string));
                    foreach (DataRow MyDR in DS.Tables[0].Rows)
                    {
                        DataRow NewRow = dt.NewRow();
                        NewRow["费用大项"] = MyDR["CorpCostName"].ToString();
                        NewRow["费用名称"] = MyDR["CostName"].ToString();
                        NewRow["小计"] = MyDR["TotalChargeAmount"].ToString();
                        NewRow["实收"] = MyDR["PaidAmount"].ToString();
                        NewRow["预交"] = MyDR["PrecAmount"].ToString();
                        NewRow["合同违约金"] = MyDR["LateFeeAmount"].ToString();
                        foreach (DataRow MyDR1 in Table22.Rows)
                        {
                            string strsSNum = MyDR1["SNum"].ToString();
                            string strsChargeMode = MyDR1["ChargeMode"].ToString().Replace("|", "｜").Replace(",", "，");
                            // Each item's value comes from the source column "Item" plus its SNum;
                            // for example, SNum 2 reads Item2.
                            NewRow[strsChargeMode] = MyDR["Item" + strsSNum].ToString();
                        }
                        NewRow["收款人"] = MyDR["UserName"].ToString();
                        NewRow["起止号段"] = MyDR["BillsSigns"].ToString();
                        // Bz holds the start and end dates joined by a separator.
                        NewRow["Bz"] = MyDR["StartDate"].ToString() + "到" + MyDR["EndDate"].ToString();
                        dt.Rows.Add(NewRow);
                    }
                    Result = JSONHelper.DataTableToEasyUiJson(iTotalSize, dt);
                    break;

            }
            // This returns the JSON from the second switch, or an empty string for an OpType no
            // case handled.
            return Result;
        }
    }
}
