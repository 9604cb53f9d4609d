/*
 * Answers grid queries for receivable fees, fee adjustments and fee deletions. Operate takes the
 * first row of the incoming table as the search conditions and switches on the operation name. For
 * the receivable search with hiIsSQLData "1", it first rebuilds this user's result rows through a
 * fixed sequence of stored procedures and reports progress. It then pages a view. The adjustment
 * and deletion searches build a WHERE fragment and page their own views. GetList runs every page
 * query through one paging procedure, and the static helpers turn user text into SQL literals and
 * IN lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using BusinessRule;
using Common;
using HM.DBUtility;
using Model;


namespace Libraries
{
   /// <summary>
   /// Query handler derived from PubInfo. It relies on the inherited Bp login context for the
   /// community, corporation, user code and connection strings, and on Bp.LoginExcelSQL to hand the
   /// last WHERE fragment on.
   /// </summary>
   public class FeesDueSeach : PubInfo
    {
        /// <summary>
        /// Returns the grid JSON for one of four operation names, and an empty string for any other
        /// name. Data must have at least one row, because row 0 is read unconditionally, and it
        /// must carry the hiIsSQLData column. Each branch reads further columns with or without a
        /// Contains check as shown. A missing unchecked column throws.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string ReturnValue = "";
            DataRow drCond = Data.Rows[0];

            // eut is created but nothing below reads it.
            EasyUiTree eut = new EasyUiTree();
            DataSet ds;
	        string sqlwhere = "";
            // These receive GetList's two output values. GetList declares PageCount first, so
            // Counts here receives its first output.
            int Counts = 0,PageCount=0;

            // "1" means build or rebuild the conditions and data. "-1" means return an empty
            // placeholder grid. Any other value pages whatever rows already exist without
            // rebuilding them.
            string hiIsSQLData = drCond["hiIsSQLData"].ToString();

            switch (OpType)
            {
                case "SelectFeesDueSeach":
                    {
                    #region 应收费用查询
                    // The rebuild steps below all run against the charge connection string.
                    string connStr = string.Empty;
                    connStr = Bp.ContionString_Burst_Charge_Main;

                    int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                    int CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
                    string UserCode = Bp.LoginUserCode;
                    // The raw date text gets a time suffix so the range covers whole days. A date
                    // D becomes "D 0:00:00" and "D 23:59:59".
                    string BeginDate = drCond["EditBeginDate"].ToString() + " 0:00:00";
                    string EndDate = drCond["EditEndDate"].ToString() + " 23:59:59";

                    // The value 1 is used when the caller sends no FeesDateType column. Later
                    // branches treat 1 as the fees due date and any other value as the accounts
                    // due date.
                    int FeesDateType = 1;
                    if (Data.Columns.Contains("FeesDateType")) //默认费用日期类型
                    {
                        FeesDateType = AppGlobal.StrToInt(drCond["FeesDateType"].ToString());
                    }

                    // GetID is a fresh GUID per request. It ties together the cost, room and car
                    // park rows inserted below and the rows they seed in the rebuild procedure.
                    string GetID = Guid.NewGuid().ToString();
                    string NetMac = Bp.LoginUserCode;

                    //收费标准
                    string CostIDs = drCond["CostIDs"].ToString();
                    string StanIDs = drCond["StanIDs"].ToString();
                    string RoomIDs = drCond["RoomIDs"].ToString();
                    string ParkIDs = drCond["ParkIDs"].ToString();

                    string BuildSNums = "";
                    if (Data.Columns.Contains("BuildSNums"))
                    {
                        BuildSNums = drCond["BuildSNums"].ToString();
                    }
                   
                    // Resets this user's progress entry before any work starts. It is reset again
                    // once the real step count is known.
                    BaseRunProcProcess.Current.SetProcess(Bp.LoginUserCode, 0, 99, AppGlobal.StrToInt(Bp.LoginCorpID), CommID);

                    if (hiIsSQLData == "1")
                    {
                        //判断是否需要重新生成应收视图
                        if (RoomIDs == "")
                        {
                            if (BuildSNums != "")
                            {
                                //按苑期查询
                                DBComTables.House.TbHSPRRoom tbl = new DBComTables.House.TbHSPRRoom();
                                // Buildings is a comma list passed through SqlInList, so each
                                // entry becomes a numeric or quoted literal. An empty list entry
                                // is dropped.
                                tbl.SQLEx = " and CommID= " + Bp.LoginCommID + " and BuildSNum in (" + SqlInList(BuildSNums) + ")";
                                DataTable dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_Room_Base_Filter(ref tbl);


                                if (dt.Rows.Count > 0)
                                {                                    
                                    foreach (DataRow dr in dt.Rows)
                                    {
                                        // Appending with a leading comma means rooms 12 and 13
                                        // produce ",12,13" from an empty start.
                                        RoomIDs = RoomIDs + "," + dr["RoomID"].ToString();
                                    }                                
                                }
                            }
                        }


                        // The chosen costs, standards, rooms and car parks are stored under this
                        // NetMac and GetID pair before the rebuild procedures run. The order
                        // matters because those procedures receive the same pair.
                        AppGlobal.InsCostID(CostIDs,StanIDs, NetMac, GetID, connStr);
                        AppGlobal.InsRoomID(RoomIDs, NetMac, GetID, connStr);
                        AppGlobal.InsParkID(ParkIDs, NetMac, GetID, connStr);

      

                        // CreateViewFlag is computed from the three lists, but nothing below reads
                        // it.
                        string CreateViewFlag = AppGlobal.GetViewSearchFlag(CostIDs, RoomIDs, ParkIDs);




                        //构建统计对象 记录统计参数
                        string StatistID = Guid.NewGuid().ToString();
                        // Statist_Insert records that this search is running under a new
                        // StatistID. The same ID is removed by Statist_Del once all the rebuild
                        // steps have returned.
                        AppGlobal.Statist_Insert(StatistID, CorpID, CommID, UserCode, "应收费用查询");

                        DateTime editbegindate = AppGlobal.StrToDate(BeginDate);
                        DateTime editenddate = AppGlobal.StrToDate(EndDate);

                        // s counts completed rebuild steps for the progress bar.
                        int s = 0; //进度条总步骤
              
                        string RegionSNums = drCond["RegionSNums"].ToString();
                        string CustTypeID = ""; 
                        if (Data.Columns.Contains("CustTypeID"))
                        {
                            CustTypeID = drCond["CustTypeID"].ToString();
                        }
                        string ChargeTypeID = "";
                        if (Data.Columns.Contains("ChargeTypeID"))
                        {
                            ChargeTypeID = drCond["ChargeTypeID"].ToString();
                        }
                        string RoomState = "";
                        if (Data.Columns.Contains("RoomState"))
                        {
                            RoomState = drCond["RoomState"].ToString();
                        }
                        // These are single-room, single-customer and car-park filters, read from
                        // columns separate from the multi-select lists above. They are passed to
                        // the first rebuild step.
                        string Bim_RoomID = drCond["RoomID"].ToString();
                        string Bim_CustID =  drCond["CustID"].ToString();
                        string Bim_ParkIDs = drCond["CarparkIDs"].ToString();

                        string IsFreeze = "";
                        if (Data.Columns.Contains("IsFreeze"))
                        {
                            IsFreeze = drCond["IsFreeze"].ToString();
                        }

                        //生成视图
                        new TWBusinRule(connStr).HSPR_FeesDueCutSearch_InsInitFees(CommID, UserCode, BeginDate, EndDate, RegionSNums, CustTypeID, ChargeTypeID, RoomState, Bim_RoomID,
                            Bim_CustID, StanIDs, Bim_ParkIDs, IsFreeze, GetID, NetMac, FeesDateType);

   
                        // This reads the earliest due date among the rows just prepared for this
                        // community and user. An empty string means none was found.
                        string FeesStartDate = new TWBusinRule(connStr).HSPR_FeesDueCutSearch_FilterMinDueDate(CommID, UserCode);

                        // With no earliest date, the current time is used as the start of the
                        // monthly loop instead.
                        DateTime startdate = FeesStartDate == "" ? DateTime.Now : AppGlobal.StrToDate(FeesStartDate);
                        // The month count between the earliest due date and the end of the edit
                        // range sets how many monthly passes follow.
                        int LoopCount = AppGlobal.CompDateMonth(startdate, editenddate);
                       
                        // This counts LoopCount+1 monthly passes plus one statistics step. For a
                        // LoopCount of 3, the passes are i = 1..4 and progress_max is 5. After the
                        // loop s is 4, and the statistics step brings it to 5.
                        int progress_max = LoopCount + 2; //进度延长标记
                        BaseRunProcProcess.Current.SetProcess(Bp.LoginUserCode, 0, progress_max, AppGlobal.StrToInt(Bp.LoginCorpID), CommID);

                        // step is computed but not used afterwards.
                        decimal step = Convert.ToDecimal(progress_max);

                        // Each pass calls the second-stage procedure with the one-based pass index
                        // i, so the procedure can process one month slice per call. The progress
                        // entry advances after every call.
                        for (int i = 1; i <= LoopCount + 1;i++ )
                        { 
                            new TWBusinRule(connStr).HSPR_FeesDueCutSearchSec_InsInitFees(CommID, UserCode, BeginDate, EndDate, FeesStartDate, FeesDateType, i);
                            s++;
                            BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, s, progress_max, "Proc_HSPR_FeesDueCutSearchSec_InsInitFees");
                        }


                        // s is incremented before the statistics call, so the progress shown for
                        // that step is reported only after the call returns.
                        s++;
                        new TWBusinRule(connStr).HSPR_FeesDueCutSearchSec_Stat(CommID, UserCode);
                        BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, s, progress_max, "Proc_HSPR_FeesDueCutSearchSec_Stat");

                        // This removes the running-search record added above, after the last
                        // rebuild procedure has returned.
                        AppGlobal.Statist_Del(StatistID);



                        // Forces the bar to full, independent of how s ended up.
                        BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, progress_max, progress_max, "");
                    }

                    // The fragment starts with AND because GetList prefixes "WHERE 1=1".
                    // Restricting to this community and this user's code reads back only the rows
                    // this user's rebuild wrote. StatType 0 selects the detail rows, as opposed to
                    // the summary request below.
                    sqlwhere = "AND CommID = " + Bp.LoginCommID + " ";
                    sqlwhere = sqlwhere + " AND UserCode = '" + Bp.LoginUserCode + "' and StatType = 0 ";

                    if (drCond["MobilePhone"].ToString() != "")
                    {
                        // The phone filter is a substring match. SqlStr doubles any single quote
                        // so the value stays inside the literal.
                        sqlwhere = sqlwhere + " AND MobilePhone like '%" + SqlStr(drCond["MobilePhone"].ToString()) + "%'";
                    }

                    if (hiIsSQLData == "-1")
                    {
                        // The placeholder path clears the export condition and returns one default
                        // model row. It also adds a TotalSize table reading "0", so the grid
                        // renders with no data.
                        Bp.LoginExcelSQL = "";
                        List<M_view_HSPR_FeesDueCutSearch_Filter> ListData = new List<M_view_HSPR_FeesDueCutSearch_Filter>();
                        M_view_HSPR_FeesDueCutSearch_Filter m = new M_view_HSPR_FeesDueCutSearch_Filter();
                        ListData.Add(m);
                        ds = AppUitls.Current.ToDataSet1(ListData, "RetDataSet");
                        ds.Tables.Add(this.DataTableTotalSize());
                    }
                    else
                    {
                        // The same WHERE fragment is kept on Bp for a later export, then the
                        // requested page is fetched. It is sorted by building, room, cost and fee
                        // with sort flag 0 and keyed by FeesID.
                        Bp.LoginExcelSQL = sqlwhere;
                        ds = this.GetList(out Counts, out PageCount, sqlwhere, Convert.ToInt32(drCond["page"]), Convert.ToInt32(drCond["rows"].ToString()), "BuildSNum,RoomSign,CostSNum,FeesID", 0, "view_HSPR_FeesDueCutSearch_Filter", "FeesID");
                    }

                    #endregion



                    // ToEasyUiGrid serialises whichever DataSet was produced on either path.
                    ReturnValue = JSONHelper.ToEasyUiGrid(ds);
                    }
                    break;
                case "SelectFeesDueSeachSum":


                    // The summary grid reads the same view with StatType 1 for this community and
                    // user. It never rebuilds, so it shows whatever the last receivable search
                    // produced.
                    sqlwhere = "AND CommID = " + Bp.LoginCommID + " ";
                    sqlwhere = sqlwhere + " AND UserCode = '" + Bp.LoginUserCode + "' and StatType = 1 ";

                    // Page index and size are fixed at 1 and 10, so at most ten summary rows are
                    // returned.
                    ds = this.GetList(out Counts, out PageCount, sqlwhere, (1), (10), "BuildSNum,RoomSign,CostSNum,FeesID", 0, "view_HSPR_FeesDueCutSearch_Filter", "FeesID");

                    ReturnValue = JSONHelper.ToEasyUiGrid(ds);

                    break;

                case "FeesEditSeach":

                 #region 调整费用查询 ---费用调整

                    // The community scope always applies. The other filter conditions are built
                    // only for "1".
                    sqlwhere = "  and CommID = " + Bp.LoginCommID + " ";
                    // Filters below are appended only when their input is non-empty or non-zero.
                    // An all-empty request therefore pages every adjustment in the community.
                    if (hiIsSQLData == "1")
                    {
                        string RegionSNums = drCond["RegionSNums"].ToString();
                        if (RegionSNums != "")
                        {
                            sqlwhere = sqlwhere + " and RegionSNum in (" + SqlInList(RegionSNums) + ") ";
                        }

                        if (Data.Columns.Contains("CustTypeID"))
                        {
                            string CustTypeID = drCond["CustTypeID"].ToString();
                            // IDs pass through StrToLong and are re-emitted as numbers. Text that
                            // StrToLong turns into 0 drops the filter.
                            if (AppGlobal.StrToLong(CustTypeID) != 0)
                            {
                                sqlwhere = sqlwhere + " and CustTypeID = " + AppGlobal.StrToLong(CustTypeID).ToString() + " ";
                            }
                        }

                        if (Data.Columns.Contains("ChargeTypeID"))
                        {
                            string ChargeTypeID = drCond["ChargeTypeID"].ToString();
                            if (AppGlobal.StrToLong(ChargeTypeID) != 0)
                            {
                                sqlwhere = sqlwhere + " and ChargeTypeID = " + AppGlobal.StrToLong(ChargeTypeID).ToString() + " ";
                            }
                        }

                        if (Data.Columns.Contains("RoomState"))
                        {
                            int RoomState = AppGlobal.StrToInt(drCond["RoomState"].ToString());
                            if (RoomState != 0)
                            {
                                // RoomState is read in two ranges. 1000 and above filter RoomState
                                // on the remainder, so 1002 becomes "RoomState = 2". Nonzero
                                // values below 1000 filter NowRoomState, so 5 becomes
                                // "NowRoomState = 5".
                                if (RoomState >= 1000)
                                {
                                    RoomState = RoomState % 1000;
                                    sqlwhere = sqlwhere + " and RoomState = " + RoomState.ToString() + " ";
                                }
                                else
                                {
                                    sqlwhere = sqlwhere + " and NowRoomState = " + RoomState.ToString() + " ";
                                }
                            }
                        }

                        if (Data.Columns.Contains("BuildType"))
                        {
                            string BuildType = drCond["BuildType"].ToString();
                            if (BuildType != "")
                            {
                                sqlwhere = sqlwhere + " and BuildType = '" + SqlStr(BuildType) + "'";
                            }
                        }

                        string RoomID = drCond["RoomID"].ToString();
                        if (RoomID != "")
                        {
                            // SqlValue emits a bare number for integer text and a quoted, escaped
                            // string otherwise.
                            sqlwhere = sqlwhere + " And RoomID = " + SqlValue(RoomID) + " ";
                        }

                        string CustID = drCond["CustID"].ToString();

                        if (CustID != "")
                        {
                            sqlwhere = sqlwhere + " And CustID = " + SqlValue(CustID) + " ";
                        }

                        string BuildSNums = drCond["BuildSNums"].ToString();
                        if (BuildSNums != "")
                        {
                            sqlwhere = sqlwhere + " And BuildSNum in (" + SqlInList(BuildSNums) + ") ";
                        }

                        string CostIDs = drCond["CostIDs"].ToString();
                        if (CostIDs != "")
                        {
                            sqlwhere = sqlwhere + " And CostID in (" + SqlInList(CostIDs) + ") ";
                        }

                        string StanIDs = drCond["StanIDs"].ToString();
                        if (StanIDs != "")
                        {
                            sqlwhere = sqlwhere + " And StanID in (" + SqlInList(StanIDs) + ") ";
                        }

                        // The set range applies to ChangeDate in this view, and only when both
                        // ends are supplied. A single end is ignored.
                        string SetBeginDate = drCond["SetBeginDate"].ToString() + " 0:00:00";
                        string SetEndDate = drCond["SetEndDate"].ToString() + " 23:59:59";

                        if (drCond["SetBeginDate"].ToString() != "" && drCond["SetEndDate"].ToString() != "")
                        {
                            sqlwhere = sqlwhere + " And ChangeDate between '" + SqlStr(SetBeginDate) + "' and '" + SqlStr(SetEndDate) + "' ";
                        }

                        int FeesDateType = 1;
                        if (Data.Columns.Contains("FeesDateType")) //默认费用日期类型
                        {
                            FeesDateType = AppGlobal.StrToInt(drCond["FeesDateType"].ToString());
                        }

                        // The edit range is optional here. FeesDateType picks which due date
                        // column it filters: 1 uses FeesDueDate, any other value uses
                        // AccountsDueDate.
                        if (Data.Columns.Contains("EditBeginDate") && Data.Columns.Contains("EditEndDate"))
                        {
                            string EditBeginDate = drCond["EditBeginDate"].ToString() + " 0:00:00";
                            string EditEndDate = drCond["EditEndDate"].ToString() + " 23:59:59";

                            if (drCond["EditBeginDate"].ToString() != "" && drCond["EditEndDate"].ToString() != "")
                            {
                                if (FeesDateType == 1)
                                {
                                    sqlwhere = sqlwhere + " And FeesDueDate between '" + SqlStr(EditBeginDate) + "' and '" + SqlStr(EditEndDate) + "' ";
                                }
                                else
                                {
                                    sqlwhere = sqlwhere + " And AccountsDueDate between '" + SqlStr(EditBeginDate) + "' and '" + SqlStr(EditEndDate) + "' ";
                                }
                            }
                        }

                        string UserName = drCond["UserName"].ToString();
                        if (UserName != "")
                        {
                            // The user name match trims the input and escapes it through
                            // AppGlobal.ChkStr, not SqlStr.
                            sqlwhere = sqlwhere + " and UserName like '%" + AppGlobal.ChkStr(UserName.Trim()) + "%' ";
                        }

                        if (Data.Columns.Contains("ChangeType"))
                        {
                            string ChangeType = drCond["ChangeType"].ToString();
                            // Any ChangeType other than the literal shown adds an exact match on
                            // ChangeTypeName. That literal leaves the filter off.
                            if (ChangeType != "全部")
                            {
                                sqlwhere = sqlwhere + " and ChangeTypeName =  '" + SqlStr(ChangeType) + "' ";
                            }
                        }
                    }                 

                    if (hiIsSQLData == "-1")
                    {
                        // On the placeholder path the export condition on Bp is left unchanged
                        // here, unlike the receivable branch.
                        List<M_view_HSPR_FeesChange_Filter> ListData = new List<M_view_HSPR_FeesChange_Filter>();
                        M_view_HSPR_FeesChange_Filter m = new M_view_HSPR_FeesChange_Filter();
                        ListData.Add(m);
                        ds = AppUitls.Current.ToDataSet1(ListData, "RetDataSet");
                        ds.Tables.Add(this.DataTableTotalSize());
                    }
                    else
                    {
                        Bp.LoginExcelSQL = sqlwhere;
                        // Adjustments are paged from view_HSPR_FeesChange_Filter by ChangeDate
                        // with sort flag 1, keyed by ChangeID.
                        ds = this.GetList(out Counts, out PageCount, sqlwhere, Convert.ToInt32(drCond["page"]), Convert.ToInt32(drCond["rows"].ToString()), "ChangeDate", 1, "view_HSPR_FeesChange_Filter", "ChangeID");
                    }

                    ReturnValue = JSONHelper.ToEasyUiGrid(ds);
                 #endregion

                    break;
                case "FeesDelSearch":

                 #region 删除费用查询  ----费用删除
                    // The deletion search builds the same filters as the adjustment search. The
                    // set range targets ChangeTime, and there is no ChangeType filter.
                    sqlwhere = "  and CommID = " + Bp.LoginCommID + " ";
                    if (hiIsSQLData == "1")
                    {
                        string RegionSNums = drCond["RegionSNums"].ToString();
                        if (RegionSNums != "")
                        {
                            sqlwhere = sqlwhere + " and RegionSNum in (" + SqlInList(RegionSNums) + ") ";
                        }

                        if (Data.Columns.Contains("CustTypeID"))
                        {
                            string CustTypeID = drCond["CustTypeID"].ToString();
                            if (AppGlobal.StrToLong(CustTypeID) != 0)
                            {
                                sqlwhere = sqlwhere + " and CustTypeID = " + AppGlobal.StrToLong(CustTypeID).ToString() + " ";
                            }
                        }

                        if (Data.Columns.Contains("ChargeTypeID"))
                        {
                            string ChargeTypeID = drCond["ChargeTypeID"].ToString();
                            if (AppGlobal.StrToLong(ChargeTypeID) != 0)
                            {
                                sqlwhere = sqlwhere + " and ChargeTypeID = " + AppGlobal.StrToLong(ChargeTypeID).ToString() + " ";
                            }
                        }

                        if (Data.Columns.Contains("RoomState"))
                        {
                            int RoomState = AppGlobal.StrToInt(drCond["RoomState"].ToString());
                            if (RoomState != 0)
                            {
                                if (RoomState >= 1000)
                                {
                                    RoomState = RoomState % 1000;
                                    sqlwhere = sqlwhere + " and RoomState = " + RoomState.ToString() + " ";
                                }
                                else
                                {
                                    sqlwhere = sqlwhere + " and NowRoomState = " + RoomState.ToString() + " ";
                                }
                            }
                        }

                        if (Data.Columns.Contains("BuildType"))
                        {
                            string BuildType = drCond["BuildType"].ToString();
                            if (BuildType != "")
                            {
                                sqlwhere = sqlwhere + " and BuildType = '" + SqlStr(BuildType) + "'";
                            }
                        }

                        string RoomID = drCond["RoomID"].ToString();
                        if (RoomID != "")
                        {
                            sqlwhere = sqlwhere + " And RoomID = " + SqlValue(RoomID) + " ";
                        }

                        string CustID = drCond["CustID"].ToString();

                        if (CustID != "")
                        {
                            sqlwhere = sqlwhere + " And CustID = " + SqlValue(CustID) + " ";
                        }

                        string BuildSNums = drCond["BuildSNums"].ToString();
                        if (BuildSNums != "")
                        {
                            sqlwhere = sqlwhere + " And BuildSNum in (" + SqlInList(BuildSNums) + ") ";
                        }

                        string CostIDs = drCond["CostIDs"].ToString();
                        if (CostIDs != "")
                        {
                            sqlwhere = sqlwhere + " And CostID in (" + SqlInList(CostIDs) + ") ";
                        }

                        string StanIDs = drCond["StanIDs"].ToString();
                        if (StanIDs != "")
                        {
                            sqlwhere = sqlwhere + " And StanID in (" + SqlInList(StanIDs) + ") ";
                        }

                        string SetBeginDate = drCond["SetBeginDate"].ToString() + " 0:00:00";
                        string SetEndDate = drCond["SetEndDate"].ToString() + " 23:59:59";

                        if (drCond["SetBeginDate"].ToString() != "" && drCond["SetEndDate"].ToString() != "")
                        {
                            // In the deletion view the change timestamp column is ChangeTime, not
                            // ChangeDate.
                            sqlwhere = sqlwhere + " And ChangeTime between '" + SqlStr(SetBeginDate) + "' and '" + SqlStr(SetEndDate) + "' ";
                        }

                        int FeesDateType = 1;
                        if (Data.Columns.Contains("FeesDateType")) //默认费用日期类型
                        {
                            FeesDateType = AppGlobal.StrToInt(drCond["FeesDateType"].ToString());
                        }

                        if (Data.Columns.Contains("EditBeginDate") && Data.Columns.Contains("EditEndDate"))
                        {
                            string EditBeginDate = drCond["EditBeginDate"].ToString() + " 0:00:00";
                            string EditEndDate = drCond["EditEndDate"].ToString() + " 23:59:59";

                            if (drCond["EditBeginDate"].ToString() != "" && drCond["EditEndDate"].ToString() != "")
                            {
                                if (FeesDateType == 1)
                                {
                                    sqlwhere = sqlwhere + " And FeesDueDate between '" + SqlStr(EditBeginDate) + "' and '" + SqlStr(EditEndDate) + "' ";
                                }
                                else
                                {
                                    sqlwhere = sqlwhere + " And AccountsDueDate between '" + SqlStr(EditBeginDate) + "' and '" + SqlStr(EditEndDate) + "' ";
                                }
                            }
                        }

                        string UserName = drCond["UserName"].ToString();
                        if (UserName != "")
                        {
                            sqlwhere = sqlwhere + " and UserName like '%" + AppGlobal.ChkStr(UserName.Trim()) + "%' ";
                        }
                    }
                    if (hiIsSQLData == "-1")
                    {
                        List<M_view_HSPR_FeesHis_Filter> ListData = new List<M_view_HSPR_FeesHis_Filter>();
                        M_view_HSPR_FeesHis_Filter m = new M_view_HSPR_FeesHis_Filter();
                        ListData.Add(m);
                        ds = AppUitls.Current.ToDataSet1(ListData, "RetDataSet");
                        ds.Tables.Add(this.DataTableTotalSize());
                    }
                    else
                    {
                        Bp.LoginExcelSQL = sqlwhere;
                        // Deleted fees are paged from view_HSPR_FeesHis_Filter by ChangeTime with
                        // sort flag 1, keyed by IID.
                        ds = this.GetList(out Counts, out PageCount, sqlwhere, Convert.ToInt32(drCond["page"]), Convert.ToInt32(drCond["rows"].ToString()), "ChangeTime", 1, "view_HSPR_FeesHis_Filter", "IID");
                    }

                    ReturnValue = JSONHelper.ToEasyUiGrid(ds);
                 #endregion
                
                    break;
            }

            return ReturnValue;
        }


        #region 独立数据显示
        //数据集列表查询-单一
        public DataSet GetList(out int PageCount, out int Counts,
       string StrCondition, int PageIndex, int PageSize, string SortField,
       int Sort, string SQLView, string SQLParaKey)
        {
            string connStr = string.Empty;
            // The SearchSeparation setting "1" selects the charge connection. Any other value
            // selects the main connection.
            if (ConfigHelper.Current.GetAppSetting("SearchSeparation") == "1")
            {
                connStr = Bp.ContionString_Burst_Charge_Main;
            }
            else
            {
                connStr = Bp.ContionString_Main;
            }

            // Sets the shared static connection string on BusinessRule.DbHelperSQL. The page query
            // itself uses the local DbHelperSQLP instance below.
            BusinessRule.DbHelperSQL.ConnectionString = Bp.ContionString_Burst_Charge_Main.ToString();
            SqlParameter[] parameters ={
                   new SqlParameter("@FldName", SqlDbType.VarChar, 255),
                   new SqlParameter("@PageSize", SqlDbType.Int),
                   new SqlParameter("@PageIndex", SqlDbType.Int),
                   new SqlParameter("@FldSort", SqlDbType.VarChar, 1000),
                   new SqlParameter("@Sort", SqlDbType.Int),
                   new SqlParameter("@StrCondition", SqlDbType.VarChar, 8000),
                   new SqlParameter("@Id", SqlDbType.VarChar, 50),
	               new SqlParameter("@PageCount", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,string.Empty,DataRowVersion.Default,null),
	               new SqlParameter("@Counts", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,string.Empty,DataRowVersion.Default,null)
		                            };
            // Indexes follow the array above: 0 column list, 1 page size, 2 page index, 3 sort
            // fields, 4 sort flag, 5 full SELECT text, 6 key column. 7 and 8 are outputs.
            parameters[0].Value = "*";
            parameters[1].Value = PageSize;
            parameters[2].Value = PageIndex;
            parameters[3].Value = SortField;
            parameters[4].Value = Sort;
            // The condition text is concatenated, not bound, so every user value in it must
            // already be escaped by the helpers below. @StrCondition is declared as VarChar of
            // 8000.
            parameters[5].Value = "SELECT * FROM " + SQLView + " WHERE 1=1 " + StrCondition;
            parameters[6].Value = SQLParaKey;
            DbHelperSQLP CurrDB = new DbHelperSQLP(connStr);

            DataSet ds = CurrDB.RunProcedure("Proc_System_TurnPage", parameters, "RetDataSet");
            // The output parameters hold their values only after RunProcedure returns, so they are
            // read after the call.
            PageCount = Convert.ToInt32(parameters[7].Value);
            Counts = Convert.ToInt32(parameters[8].Value);
            return ds;
        }

        /// <summary>
        /// Builds a one-row, one-column table with TotalSize "0". The placeholder paths append it
        /// as the second table of their DataSet.
        /// </summary>
        DataTable DataTableTotalSize()
        {
            DataTable dt1 = new DataTable();

            dt1.Columns.Add("TotalSize", typeof(string));
            DataRow dr = dt1.NewRow();
            dr["TotalSize"] = "0";
            dt1.Rows.Add(dr);

            return dt1;
        }

        //SQL 字符串字面量转义
        static string SqlStr(string value)
        {
            // Doubles single quotes so the value can sit inside a quoted SQL literal. Null becomes
            // an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        //单个值转为 SQL 字面量：整数原样输出，其余按字符串输出
        static string SqlValue(string value)
        {
            // Integer text is re-emitted from the parsed long, so " 42 " becomes 42. Anything else
            // is quoted. "O'Neil" becomes 'O''Neil'.
            string item = (value ?? "").Trim();
            long number;
            if (long.TryParse(item, out number))
            {
                return number.ToString();
            }
            // A value already wrapped in quotes is unwrapped and unescaped first, so it is not
            // quoted twice. 'ab' stays 'ab', and 'it''s' becomes 'it''s' once.
            if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
            {
                item = item.Substring(1, item.Length - 2).Replace("''", "'");
            }
            return "'" + SqlStr(item) + "'";
        }

        //逗号分隔的列表转为 IN 子句内容
        static string SqlInList(string value)
        {
            List<string> items = new List<string>();
            // Blank entries are skipped, so "1,,2, " yields "1,2". The leading comma of an
            // expanded room list also vanishes.
            foreach (string part in (value ?? "").Split(','))
            {
                if (part.Trim() != "")
                {
                    items.Add(SqlValue(part));
                }
            }
            // An empty or all-blank list returns NULL, so "IN (NULL)" matches no rows rather than
            // producing invalid SQL.
            return items.Count == 0 ? "NULL" : string.Join(",", items);
        }
        #endregion

    }
}
