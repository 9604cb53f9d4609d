/*
 * Serves the lease contract, fee, room and entrust list screens. Each search method reads optional
 * filter values from the first row of the request table and appends them as SQL conditions to a
 * WHERE fragment. It then passes that fragment, with the row's page and rows values, to
 * BaseGetData.GetList against a filter view and returns the page as EasyUI grid JSON. Text is run
 * through SqlText, SqlNumberList or SqlTextList before being spliced into a fragment. Which
 * connection string is used depends on Bp.LoginCommID and 核心.Burst.GetCommBurstConnectonStr. The
 * entrust type and entrust methods also soft-delete, insert, update or delete rows through Dapper
 * with named parameters.
 */
using System;
using System.Linq;

using System.Data;
using System.Data.SqlClient;
using Dapper;

using HM.DBUtility;
using System.Data.Common;
using System.Transactions;

using TWTools;
using DBCommLib;
using DBCommLib.CommTables;
using DBCommLib.DALSQL;
using DBCommLib.DALPg;
using HM.Model.HSPR;
using DBComTables.House;
using BusinessRule.HSPR;


namespace Libraries
{
    /// <summary>
    /// 租赁合同
    /// </summary>
    public partial class RoomRental : PubInfo
    {
        /// <summary>
        /// 承租合同列表   
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LeaseContractList(DataTable Data)
        {
            // Only the first row is read, so an empty table throws here. The page and rows columns
            // are read without a check at the GetList call, so the request must carry them.
            DataRow Row = Data.Rows[0];
            int totalCount;
            int totalPage;

            // Each filter column is optional. A missing column leaves its value as the empty
            // string, which the steps below treat as no filter for that field.
            string CustID = "";//单位客户ID
            if (Data.Columns.Contains("CustID"))
            {
                CustID = Row["CustID"].ToString();
            }
            string RoomID = "";//房间ID
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = Row["RoomID"].ToString();
            }
            string CommIDs = "";//项目
            if (Data.Columns.Contains("CommIDs"))
            {
                CommIDs = Row["CommIDs"].ToString();
            }
            string IsEffect = "";
            if (Data.Columns.Contains("IsEffect"))
            {
                IsEffect = Row["IsEffect"].ToString();
            }
            string Leaser = "";
            if (Data.Columns.Contains("Leaser"))
            {
                Leaser = Row["Leaser"].ToString();
            }
            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = Row["RoomSign"].ToString();
            }
            string AdvanceDay = "";
            if (Data.Columns.Contains("AdvanceDay"))
            {
                AdvanceDay = Row["AdvanceDay"].ToString();
            }
            string DrExpired = "";
            if (Data.Columns.Contains("DrExpired"))
            {
                DrExpired = Row["DrExpired"].ToString();
            }
            string SignBeginDate = "";
            if (Data.Columns.Contains("SignBeginDate"))
            {
                SignBeginDate = Row["SignBeginDate"].ToString();
            }
            string SignEndDate = "";
            if (Data.Columns.Contains("SignEndDate"))
            {
                SignEndDate = Row["SignEndDate"].ToString();
            }
            string DealPromise = "";
            if (Data.Columns.Contains("DealPromise"))
            {
                DealPromise = Row["DealPromise"].ToString();
            }
            string YearHold = "";
            if (Data.Columns.Contains("YearHold"))
            {
                YearHold = Row["YearHold"].ToString();
            }
            string BeginLeaseBeginDate = "";
            if (Data.Columns.Contains("BeginLeaseBeginDate"))
            {
                BeginLeaseBeginDate = Row["BeginLeaseBeginDate"].ToString();
            }
            string EndLeaseBeginDate = "";
            if (Data.Columns.Contains("EndLeaseBeginDate"))
            {
                EndLeaseBeginDate = Row["EndLeaseBeginDate"].ToString();
            }
            string BeginLeaseEndDate = "";
            if (Data.Columns.Contains("BeginLeaseEndDate"))
            {
                BeginLeaseEndDate = Row["BeginLeaseEndDate"].ToString();
            }
            string EndLeaseEndDate = "";
            if (Data.Columns.Contains("EndLeaseEndDate"))
            {
                EndLeaseEndDate = Row["EndLeaseEndDate"].ToString();
            }
            string Renter = "";
            if (Data.Columns.Contains("Renter"))
            {
                Renter = Row["Renter"].ToString();
            }
            string SignStatus = "";
            if (Data.Columns.Contains("SignStatus"))
            {
                SignStatus = Row["SignStatus"].ToString();
            }
            string IsAudit = "";
            if (Data.Columns.Contains("IsAudit"))
            {
                IsAudit = Row["IsAudit"].ToString();
            }

            //拼接条件
            string CostlParam = "  ";


            // Community scope is chosen first. A non-empty CommIDs list wins. Without it, the
            // search is limited to the login community unless an IsCorp column is present, in
            // which case the permission entries from Sys_Organ_GetEntryNodes are used.
            if (CommIDs == "")
            {
                if (!Data.Columns.Contains("IsCorp"))
                {
                    CostlParam += " and CommID = " + Bp.LoginCommID;
                }
                else
                {
                    BusinessRule.TWBusinRule twbr = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
                    // InPopedom values other than "0" are joined with a leading comma. For
                    // example, rows "0", "12" and "15" give ",12,15", and Substring(1) turns that
                    // into "12,15" for the IN list.
                    DataTable dt1 = twbr.Sys_Organ_GetEntryNodes(Bp.LoginUserCode, Bp.LoginOrganCode);
                    // If this query returns no rows, neither branch below runs and no CommID
                    // condition is added at all.
                    if (dt1.Rows.Count > 0)
                    {
                        string InPopedomStr = "";
                        foreach (DataRow drTemp in dt1.Rows)
                        {
                            if (drTemp["InPopedom"].ToString() != "0")
                            {
                                InPopedomStr = InPopedomStr + "," + drTemp["InPopedom"].ToString();
                            }
                        }
                        if (InPopedomStr.Length > 0)
                        {
                            InPopedomStr = InPopedomStr.Substring(1);
                            CostlParam = CostlParam + " and CommID in (" + InPopedomStr + ")";
                        }
                        else
                        {
                            // Every entry was "0", so the search falls back to the login
                            // community.
                            CostlParam += " and CommID = " + Bp.LoginCommID;
                        }
                    }
                }
            }
            else
            {
                // SqlNumberList keeps only entries that parse as integers, so a non-numeric entry
                // throws here instead of reaching the SQL text.
                CostlParam = CostlParam + " and CommID in (" + SqlNumberList(CommIDs) + ")";
            }
            // Added for every call, so only rows flagged as lease contracts are listed whatever
            // the other filters are.
            CostlParam += " And IsLeaseContract = 1 ";//租赁

            if (IsEffect != "")
            {
                // The IsEffect filter is converted to an int and matched against the IsDelete
                // column, not against a column named after it.
                CostlParam = CostlParam + " And IsDelete = " + AppGlobal.StrToInt(IsEffect).ToString() + " ";
            }
            if (Leaser.ToString().Trim() != "")
            {
                // Substring match: the trimmed text is wrapped in % on both sides, with embedded
                // quotes doubled by SqlText.
                CostlParam = CostlParam + " And Leaser like '%" + SqlText(Leaser.ToString().Trim()) + "%'";
            }
            if (RoomSign.ToString().Trim() != "")
            {
                // The room sign goes through AppGlobal.ToWildcard before quoting and is matched
                // against the RoomSigns column.
                CostlParam = CostlParam + " And RoomSigns like '%" + SqlText(AppGlobal.ToWildcard(RoomSign.ToString().Trim())) + "%'";
            }
            // The condition is only added when AppGlobal.StrToInt yields a value above 0.
            int a_AdvanceDay = AppGlobal.StrToInt(AdvanceDay.ToString());
            if (a_AdvanceDay > 0)
            {
                CostlParam = CostlParam + " and dateadd(day," + a_AdvanceDay.ToString() + ",datediff(day,LeaseEndDate,getdate())) > 0 ";
            }
            if (DrExpired == "1")
            {
                // DrExpired "1" keeps contracts whose LeaseEndDate falls on an earlier calendar
                // day than today; datediff counts day boundaries, so an end date of today does not
                // match.
                CostlParam += " and Datediff(day,LeaseEndDate,getdate())>0 ";
            }

            if (SignBeginDate != "")
            {
                // Both sign date bounds are inclusive and sent as quoted strings, so SQL Server
                // does the date conversion from whatever format the client sent.
                CostlParam = CostlParam + " and SignDate >='" + SqlText(SignBeginDate) + "' ";
            }

            if (SignEndDate != "")
            {
                CostlParam = CostlParam + " and SignDate <='" + SqlText(SignEndDate) + "' ";
            }
            if (DealPromise.ToString().Trim() != "")
            {
                CostlParam = CostlParam + " And DealPromise like '%" + SqlText(DealPromise.ToString().Trim()) + "%'";
            }
            if (YearHold.ToString().Trim() != "")
            {
                CostlParam = CostlParam + " And YearHold like '%" + SqlText(YearHold.ToString().Trim()) + "%'";
            }
            // Lease begin date range. The bounds are applied independently, so either end may be
            // given alone.
            if (BeginLeaseBeginDate != "")
            {
                CostlParam = CostlParam + " and LeaseBeginDate >='" + SqlText(BeginLeaseBeginDate) + "' ";
            }
            if (EndLeaseBeginDate != "")
            {
                CostlParam = CostlParam + " and LeaseBeginDate <='" + SqlText(EndLeaseBeginDate) + "' ";
            }
            if (CustID.ToString().Trim() != "")
            {
                // CustID and RoomID are compared as quoted text, not parsed as numbers as in the
                // fee list methods below.
                CostlParam = CostlParam + " And CustID  =  '" + SqlText(CustID.ToString().Trim()) + "'";
            }
            if (RoomID.ToString().Trim() != "")
            {
                CostlParam = CostlParam + " And RoomID  =  '" + SqlText(RoomID.ToString().Trim()) + "'";
            }
            // Lease end date range, inclusive on both sides like the other date ranges.
            if (BeginLeaseEndDate != "")
            {
                CostlParam = CostlParam + " and LeaseEndDate >='" + SqlText(BeginLeaseEndDate) + "' ";
            }

            if (EndLeaseEndDate != "")
            {
                CostlParam = CostlParam + " and LeaseEndDate <='" + SqlText(EndLeaseEndDate) + "' ";
            }
            if (Renter != "")
            {
                CostlParam = CostlParam + " and Renter like '%" + SqlText(Renter) + "%' ";
            }
            if (SignStatus != "")
            {
                // SignStatus is an exact match, not a LIKE match.
                CostlParam = CostlParam + " And SignStatus = '" + SqlText(SignStatus.ToString()) + "' ";
            }
            if (IsAudit.ToString() != "")
            {
                // IsAudit is converted to an int and compared with the IsAuditing column.
                CostlParam = CostlParam + " and IsAuditing = " + AppGlobal.StrToInt(IsAudit.ToString()).ToString() + " ";
            }

            string strCommID = Bp.LoginCommID;
            string conStr = Bp.LoginSQLConnStr;
            // A login CommID of "0" keeps Bp.LoginSQLConnStr. Any other community reads from the
            // connection string that 核心.Burst.GetCommBurstConnectonStr returns for that community
            // and corporation.
            if (strCommID != "0")
            {
                conStr = 核心.Burst.GetCommBurstConnectonStr(strCommID, Bp.LoginCorpID);
            }

            // The finished fragment is kept in Bp.LoginExcelSQL as well as being passed to
            // GetList.
            Bp.LoginExcelSQL = CostlParam;
            string MainTb = "view_HSPR_LeaseContract_Filter";
            // Rows come from view_HSPR_LeaseContract_Filter, ordered by "CommID,IsAuditing,ContID"
            // with ContID as the key column. Convert.ToInt32 throws if page or rows is empty or
            // not numeric.
            DataSet ds = BaseGetData.GetList(conStr, out totalCount, out totalPage, CostlParam.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CommID,IsAuditing,ContID", 0, MainTb, "ContID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 租金与成本费用查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LeaseFeeSearchList(DataTable Data)
        {
            // The fee lines are not read straight from a table. Unless hiIsSQLData is "-1",
            // workLeaseFeeDueSearch first runs for this scope and due date range, and the result
            // is then read from view_HSPR_LeaseFeeSearch_Filter.
            DataRow Row = Data.Rows[0];
            string CommIDs = "";//项目
            // CommIDs is replaced by the permission entries only when the column is present but
            // empty, or absent together with IsCorp. A supplied list is kept as given.
            if (Data.Columns.Contains("CommIDs"))
            {
                CommIDs = Row["CommIDs"].ToString();
                if (CommIDs == "")
                {
                    BusinessRule.TWBusinRule twbr = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
                    DataTable dt1 = twbr.Sys_Organ_GetEntryNodes(Bp.LoginUserCode, Bp.LoginOrganCode);
                    if (dt1.Rows.Count > 0)
                    {
                        string InPopedomStr = "";
                        foreach (DataRow drTemp in dt1.Rows)
                        {
                            if (drTemp["InPopedom"].ToString() != "0")
                            {
                                InPopedomStr = InPopedomStr + "," + drTemp["InPopedom"].ToString();
                            }
                        }
                        if (InPopedomStr.Length > 0)
                        {
                            InPopedomStr = InPopedomStr.Substring(1);
                        }
                        // If every InPopedom is "0", CommIDs becomes empty and the login community
                        // is used later. If the query returns no rows, CommIDs keeps its previous
                        // value.
                        CommIDs = InPopedomStr;
                    }
                }
            }
            else
            {
                if (Data.Columns.Contains("IsCorp"))
                {
                    BusinessRule.TWBusinRule twbr = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
                    DataTable dt1 = twbr.Sys_Organ_GetEntryNodes(Bp.LoginUserCode, Bp.LoginOrganCode);
                    if (dt1.Rows.Count > 0)
                    {
                        string InPopedomStr = "";
                        foreach (DataRow drTemp in dt1.Rows)
                        {
                            if (drTemp["InPopedom"].ToString() != "0")
                            {
                                InPopedomStr = InPopedomStr + "," + drTemp["InPopedom"].ToString();
                            }
                        }
                        if (InPopedomStr.Length > 0)
                        {
                            InPopedomStr = InPopedomStr.Substring(1);
                        }
                        CommIDs = InPopedomStr;
                    }
                }
            }
            // hiIsSQLData is read without a column check, so the request must always carry it.
            string hiIsSQLData = Row["hiIsSQLData"].ToString();

            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            string iUserCode = Bp.LoginUserCode;

            string FeeDueDate1 = "";//费用起始日期
            if (Data.Columns.Contains("FeeDueDate1"))
            {
                FeeDueDate1 = Row["FeeDueDate1"].ToString();
            }
            string FeeDueDate2 = "";//费用结束日期
            if (Data.Columns.Contains("FeeDueDate2"))
            {
                FeeDueDate2 = Row["FeeDueDate2"].ToString();
            }
            string IsDebts = "";
            if (Data.Columns.Contains("IsDebts"))
            {
                IsDebts = Row["IsDebts"].ToString();
            }
            int FeesDateType = 1;
            // A fresh GUID per call is passed to InsCostID, InsRoomID and work.strOptCode, so the
            // inserted selections and the search run share one operation key.
            string guid = System.Guid.NewGuid().ToString();//new Guid
            string strOptUserCode = Bp.LoginUserCode;

            string CostIDs = "";
            string RoomIDs = "";
            string CustIDs = "";
            string anaType = "";
            // CostIDs and RoomIDs are empty strings here, so these calls receive no cost or room
            // selection.
            AppGlobal.InsCostID(CostIDs, "", strOptUserCode, guid, Bp.LoginSQLConnStr);
            AppGlobal.InsRoomID(RoomIDs, strOptUserCode, guid, Bp.LoginSQLConnStr);
            string viewSearchFlag = AppGlobal.GetViewSearchFlag(CostIDs, "", "");

            // The work object gets the corporation, community scope, due date range and debt flag.
            // Every other filter string is set to empty, and dowork runs before the view is
            // queried below.
            if (hiIsSQLData != "-1")
            {
                workLeaseFeeDueSearch work = new workLeaseFeeDueSearch();
                work.SQLConnStr = Bp.LoginSQLConnStr;
                work.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
                work.CommID = iCommID;
                work.CommIDs = CommIDs;
                work.UserCode = iUserCode;
                work.FeeDueDate1 = FeeDueDate1;
                work.FeeDueDate2 = FeeDueDate2;
                work.strRegionSNums = "";
                work.strCustTypeID = "";
                work.strChargeTypeID = "";
                work.strRoomState = "";
                work.strRoomID = "";
                work.strCustID = "";
                work.strStanIDs = "";
                work.strCarparkIDs = "";
                work.FeesDateType = FeesDateType;
                work.strIsFreeze = "";
                work.strContSign = "";
                work.strIsDebts = IsDebts;
                work.strOptCode = guid;
                work.strOptUserCode = Bp.LoginUserCode;
                work.dowork();
            }
            string CostlParam = "";
            // An empty CommIDs, after the permission lookup above, falls back to the login
            // community. Otherwise the list goes through SqlNumberList.
            if (CommIDs == "")
            {
                CostlParam = "  and CommID = " + Bp.LoginCommID + " ";
            }
            else
            {
                CostlParam = " and CommID in (" + SqlNumberList(CommIDs) + ")";
            }
            // Results are limited to the login user's code, not to the per-call GUID. The query
            // always uses Bp.LoginSQLConnStr, never a per-community connection.
            CostlParam = CostlParam + " and UserCode = '" + Bp.LoginUserCode + "' ";
            Bp.LoginExcelSQL = CostlParam;
            string MainTb = "view_HSPR_LeaseFeeSearch_Filter";
            int totalCount;
            int totalPage;
            // Paged by StatID, which is both the sort and the key column.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalCount, out totalPage, CostlParam.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "StatID", 0, MainTb, "StatID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 手工收费通知列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string HandFeesListFilter(DataTable Data)
        {
            // Lists rows with IsCharge = 0 from view_HSPR_HandFees_ListFilter for one customer
            // and, when given, one room, using the login community.
            DataRow Row = Data.Rows[0];
            int totalCount;
            int totalPage;

            string CustID = "";//单位客户ID
            if (Data.Columns.Contains("CustID"))
            {
                CustID = Row["CustID"].ToString();
            }
            string RoomID = "";//房间ID
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = Row["RoomID"].ToString();
            }
            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            // Customer and room IDs are converted to long with AppGlobal.StrToLong, so only the
            // converted numbers are written into the condition.
            long CustIDValue = AppGlobal.StrToLong(CustID);
            long RoomIDValue = AppGlobal.StrToLong(RoomID);

            //拼接条件
            string CostlParam = " And IsCharge = 0 and CommID = " + iCommID.ToString() + " ";

            // The CustID condition is always added, whatever value the conversion produced. The
            // RoomID condition below is only added for a non-zero value.
            CostlParam = CostlParam + " And CustID = " + CustIDValue.ToString() + " ";
            if (RoomIDValue != 0)
            {
                CostlParam = CostlParam + " And RoomID = " + RoomIDValue.ToString() + " ";
            }
            string CommID = Bp.LoginCommID;
            // Bp.ContionString_Burst_Charge_Main is only the starting value for the connection
            // string.
            string conn = Bp.ContionString_Burst_Charge_Main;
            if (Bp.LoginCommID == "0")
            {
                // A login CommID of "0" is swapped for this fixed community before the connection
                // is chosen. The WHERE clause still uses iCommID, which was parsed from the login
                // CommID above.
                CommID = "601413"; //关联租赁棍临时 
            }
            // After the swap CommID can no longer be "0", so the connection always comes from
            // 核心.Burst.GetCommBurstConnectonStr.
            if (CommID != "0")
            {
                conn = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
            }
            string MainTb = "view_HSPR_HandFees_ListFilter";
            // Paged by FeesID, which is both the sort and the key column.
            DataSet ds = BaseGetData.GetList(conn, out totalCount, out totalPage, CostlParam.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "FeesID", 0, MainTb, "FeesID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 手工收费列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string HandFeesFilter(DataTable Data)
        {
            // Follows the same steps as HandFeesListFilter, including the IsCharge = 0 and CustID
            // conditions and the connection choice, but reads view_HSPR_HandFees_Filter.
            DataRow Row = Data.Rows[0];
            int totalCount;
            int totalPage;

            string CustID = "";//单位客户ID
            if (Data.Columns.Contains("CustID"))
            {
                CustID = Row["CustID"].ToString();
            }
            string RoomID = "";//房间ID
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = Row["RoomID"].ToString();
            }
            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            long CustIDValue = AppGlobal.StrToLong(CustID);
            long RoomIDValue = AppGlobal.StrToLong(RoomID);

            //拼接条件
            string CostlParam = " And IsCharge = 0 and CommID = " + iCommID.ToString() + " ";

            // CustID is always part of the filter; RoomID only when its converted value is
            // non-zero.
            CostlParam = CostlParam + " And CustID = " + CustIDValue.ToString() + " ";
            if (RoomIDValue != 0)
            {
                CostlParam = CostlParam + " And RoomID = " + RoomIDValue.ToString() + " ";
            }
            string CommID = Bp.LoginCommID;
            string conn = Bp.ContionString_Burst_Charge_Main;
            if (Bp.LoginCommID == "0")
            {
                // The same fixed community replaces a login CommID of "0" when choosing the
                // connection string.
                CommID = "601413"; //关联租赁棍临时 
            }
            if (CommID != "0")
            {
                conn = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
            }
            string MainTb = "view_HSPR_HandFees_Filter";
            DataSet ds = BaseGetData.GetList(conn, out totalCount, out totalPage, CostlParam.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "FeesID", 0, MainTb, "FeesID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 代收代缴列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeeSearchList(DataTable Data)
        {
            // Lists rows with IsCharge = 0 from view_HSPR_Fees_SearchFilter for one customer and
            // optional room, choosing the connection the same way as the hand fee lists.
            DataRow Row = Data.Rows[0];
            int totalCount;
            int totalPage;

            string CustID = "";//单位客户ID
            if (Data.Columns.Contains("CustID"))
            {
                CustID = Row["CustID"].ToString();
            }
            string RoomID = "";//房间ID
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = Row["RoomID"].ToString();
            }
            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            long CustIDValue = AppGlobal.StrToLong(CustID);
            long RoomIDValue = AppGlobal.StrToLong(RoomID);

            //拼接条件
            string CostlParam = " And IsCharge = 0 and CommID = " + iCommID.ToString() + " ";

            CostlParam = CostlParam + " And CustID = " + CustIDValue.ToString() + " ";
            if (RoomIDValue != 0)
            {
                CostlParam = CostlParam + " And RoomID = " + RoomIDValue.ToString() + " ";
            }
            string CommID = Bp.LoginCommID;
            string conn = Bp.ContionString_Burst_Charge_Main;
            if (Bp.LoginCommID == "0")
            {
                CommID = "601413"; //关联租赁棍临时 
            }
            if (CommID != "0")
            {
                conn = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
            }
            // The view name carries a WITH(NOLOCK) hint. Where GetList places it in the FROM
            // clause, the read uses read-uncommitted isolation and can return rows from
            // transactions that have not committed yet.
            string MainTb = "view_HSPR_Fees_SearchFilter WITH(NOLOCK) ";
            DataSet ds = BaseGetData.GetList(conn, out totalCount, out totalPage, CostlParam.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "FeesID", 0, MainTb, "FeesID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 预提费用列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string PreCostsList(DataTable Data)
        {
            // Lists view_HSPR_PreCosts_Filter rows for the login community, one customer and an
            // optional room. There is no IsCharge condition here.
            DataRow Row = Data.Rows[0];
            int totalCount;
            int totalPage;

            string CustID = "";//单位客户ID
            if (Data.Columns.Contains("CustID"))
            {
                CustID = Row["CustID"].ToString();
            }
            string RoomID = "";//房间ID
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = Row["RoomID"].ToString();
            }
            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            long CustIDValue = AppGlobal.StrToLong(CustID);
            long RoomIDValue = AppGlobal.StrToLong(RoomID);

            //拼接条件
            string CostlParam = " and CommID = " + iCommID.ToString() + " ";

            // CustID is always added and RoomID only when non-zero, as in the fee lists above.
            CostlParam = CostlParam + " And CustID = " + CustIDValue.ToString() + " ";
            if (RoomIDValue != 0)
            {
                CostlParam = CostlParam + " And RoomID = " + RoomIDValue.ToString() + " ";
            }
            string CommID = Bp.LoginCommID;
            string conn = Bp.ContionString_Burst_Charge_Main;
            if (Bp.LoginCommID == "0")
            {
                CommID = "601413"; //关联租赁棍临时 
            }
            if (CommID != "0")
            {
                conn = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
            }
            string MainTb = "view_HSPR_PreCosts_Filter";
            // Paged by PrecID, which is both the sort and the key column.
            DataSet ds = BaseGetData.GetList(conn, out totalCount, out totalPage, CostlParam.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "PrecID", 0, MainTb, "PrecID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 应退款处理 列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesDueRefundSeachList(DataTable Data)
        {
            // Lists view_HSPR_FeesDueRefundSeach_filter rows for the login community, one customer
            // and an optional room, with no IsCharge condition.
            DataRow Row = Data.Rows[0];
            int totalCount;
            int totalPage;

            string CustID = "";//单位客户ID
            if (Data.Columns.Contains("CustID"))
            {
                CustID = Row["CustID"].ToString();
            }
            string RoomID = "";//房间ID
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = Row["RoomID"].ToString();
            }
            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            long CustIDValue = AppGlobal.StrToLong(CustID);
            long RoomIDValue = AppGlobal.StrToLong(RoomID);

            //拼接条件
            string CostlParam = " and CommID = " + iCommID.ToString() + " ";

            CostlParam = CostlParam + " And CustID = " + CustIDValue.ToString() + " ";
            if (RoomIDValue != 0)
            {
                CostlParam = CostlParam + " And RoomID = " + RoomIDValue.ToString() + " ";
            }
            string CommID = Bp.LoginCommID;
            string conn = Bp.ContionString_Burst_Charge_Main;
            if (Bp.LoginCommID == "0")
            {
                // The same fixed community replaces a login CommID of "0", so the per-community
                // connection branch below always runs.
                CommID = "601413"; //关联租赁棍临时 
            }
            if (CommID != "0")
            {
                conn = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);

            }
            string MainTb = "view_HSPR_FeesDueRefundSeach_filter";
            // Paged by RecdID, which is both the sort and the key column.
            DataSet ds = BaseGetData.GetList(conn, out totalCount, out totalPage, CostlParam.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RecdID", 0, MainTb, "RecdID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 合同用房列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CustLeaseRoomList(DataTable Data)
        {
            // Lists rooms of the login community that are not deleted, have CustID1 = 0 and have
            // an IsSplitUnite value other than 1 or 3, narrowed by building, unit, floor, name or
            // sign.
            DataRow Row = Data.Rows[0];
            string BuildSNum = "";//楼宇ID
            if (Data.Columns.Contains("BuildSNum"))
            {
                BuildSNum = Row["BuildSNum"].ToString();
            }

            string RoomSign = "";//房间编号
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = Row["RoomSign"].ToString();
            }
            string RoomName = "";//房间名称
            if (Data.Columns.Contains("RoomName"))
            {
                RoomName = Row["RoomName"].ToString();
            }
            string UnitSNum = "";//单元ID
            if (Data.Columns.Contains("UnitSNum"))
            {
                UnitSNum = Row["UnitSNum"].ToString();
            }
            string FloorSNum = "";//楼层ID
            if (Data.Columns.Contains("FloorSNum"))
            {
                FloorSNum = Row["FloorSNum"].ToString();
            }
            string BuildSNums = "";
            if (Data.Columns.Contains("BuildSNums"))
            {
                BuildSNums = Row["BuildSNums"].ToString();
            }
            string RegionSNums = "";
            if (Data.Columns.Contains("RegionSNums"))
            {
                RegionSNums = Row["RegionSNums"].ToString();
            }


            // These base conditions are always present. The building, unit and floor filters below
            // are only added when no room name is given.
            string strParam = " and CustID1 = 0 and IsDelete = 0 and CommID = " + Bp.LoginCommID + " and IsSplitUnite <> 1 and IsSplitUnite <> 3 ";


            if (RoomName.ToString().Trim() == "")
            {
                // Building choice follows a fixed order: a BuildSNums list, then a single
                // BuildSNum, then HBuildSNum. A value of "-1" for the list or HBuildSNum counts as
                // no selection.
                if (BuildSNums != "" && BuildSNums != "-1")
                {
                    // SqlTextList quotes each entry. For example, "A1,B2" becomes "'A1','B2'".
                    strParam = strParam + " and BuildSNum in( " + SqlTextList(BuildSNums.ToString()) + " ) ";
                }
                else
                {
                    if (BuildSNum != "")
                    {
                        strParam = strParam + "and BuildSNum = '" + SqlText(BuildSNum.ToString()) + "' ";
                    }
                    else
                    {
                        string HBuildSNum = "";
                        if (Data.Columns.Contains("HBuildSNum"))
                        {
                            HBuildSNum = Row["HBuildSNum"].ToString();
                        }
                        // HBuildSNum is only looked at when neither BuildSNums nor BuildSNum
                        // supplied a building.
                        if (HBuildSNum != "" && HBuildSNum != "-1")
                        {
                            strParam = strParam + " and BuildSNum = '" + SqlText(HBuildSNum.ToString()) + "' ";
                        }
                    }


                }
                // Unit and floor filters apply only inside the no-room-name branch, so searching
                // by name ignores them.
                if (UnitSNum != "")
                {
                    strParam = strParam + " and UnitSNum = '" + SqlText(UnitSNum.ToString()) + "' ";
                }
                if (FloorSNum != "")
                {
                    strParam = strParam + " and FloorSNum = '" + SqlText(FloorSNum.ToString()) + "' ";
                }
            }
            if (RoomName.ToString().Trim() != "")
            {
                // Room name and room sign are substring matches after AppGlobal.ToWildcard, and
                // both may be combined with the conditions above.
                strParam = strParam + " And RoomName like '%" + SqlText(AppGlobal.ToWildcard(RoomName.ToString().Trim())) + "%'";
            }
            if (RoomSign.ToString().Trim() != "")
            {
                strParam = strParam + " And RoomSign like '%" + SqlText(AppGlobal.ToWildcard(RoomSign.ToString().Trim())) + "%'";
            }
            var dbTable = new DBComTables.House.TbHSPRRoom();
            dbTable.SQLEx = strParam;
            int totalCount = 0;
            int totalPage = 0;
            string MainTb = "view_HSPR_Room_Filter";
            // The query runs on Bp.LoginSQLConnStr against view_HSPR_Room_Filter, paged by RoomID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalCount, out totalPage, strParam.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RoomID", 0, MainTb, "RoomID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// Doubles every single quote so the value stays inside a quoted SQL literal. For example,
        /// O'Neil becomes O''Neil. A null value throws.
        /// </summary>
        private static string SqlText(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Splits on commas, trims spaces and single quotes, drops empty entries and re-emits each
        /// as a parsed long. For example, "12, '34',,5" gives "12,34,5", and a non-numeric entry
        /// throws FormatException.
        /// </summary>
        private static string SqlNumberList(string values)
        {
            return string.Join(",", values.Split(',').Select(v => v.Trim().Trim('\'')).Where(v => v != "").Select(v => long.Parse(v).ToString()));
        }

        /// <summary>
        /// Splits on commas, strips spaces and outer quotes, doubles inner quotes and wraps each
        /// entry in quotes. Empty entries are kept, so "A,,B" gives "'A','','B'".
        /// </summary>
        private static string SqlTextList(string values)
        {
            return string.Join(",", values.Split(',').Select(v => "'" + SqlText(v.Trim().Trim('\'')) + "'"));
        }

        #region 合同委托类型
        /// <summary>
        /// 委托类型列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string EntrustTypeList(DataRow Row)
        {
            // Lists entrust types from View_HSPR_EntrustType, with an optional exact ID filter and
            // a TypeName substring filter. This method takes the row directly rather than a table.
            int TotalCount, iTotalPage;
            // Rows whose IsDelete is null count as not deleted, matching the soft delete done in
            // DelEntrustType.
            string strSQLEx = " AND ISNULL(IsDelete,0)=0";
            if (Row.Table.Columns.Contains("ID") && !string.IsNullOrEmpty(Row["ID"].ToString()))
            {
                strSQLEx += " and ID = '" + SqlText(Row["ID"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("TypeName") && !string.IsNullOrEmpty(Row["TypeName"].ToString()))
            {
                strSQLEx += " and TypeName LIKE '%" + SqlText(Row["TypeName"].ToString()) + "%'";
            }
            string MainTb = "View_HSPR_EntrustType";
            // Sorted on AddTime with 1 passed as the order argument. ID is the key column.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount, out iTotalPage, strSQLEx.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime", 1, MainTb, "ID");
            string JsonStr = JSONHelper.ToEasyUiGrid(ds);
            return JsonStr;
        }

        /// <summary>
        /// 删除委托类型
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string DelEntrustType(DataRow Row)
        {
            // Soft delete: the row stays in the table, with IsDelete set to 1 and the deleting
            // user and time recorded.
            string strSql = "UPDATE dbo.Tb_HSPR_EntrustType SET IsDelete=1,DeleteTime=GETDATE(),DeleteUser=@UserCode WHERE ID=@ID";
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
            {
                // The values are bound as Dapper parameters, not spliced into the SQL text. A
                // database error propagates to the caller.
                conn.Execute(strSql, new { UserCode = Bp.LoginUserCode, ID = Row["ID"].ToString() });
            }
            // Returns "true" even when no row matched the ID.
            return "true";
        }

        /// <summary>
        /// 保存委托类型
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SaveEntrustType(DataRow Row)
        {
            // Row must carry TypeCode, TypeName and OpType. ID is also required when OpType is not
            // "insert".
            string strSql = "";
            DynamicParameters param = new DynamicParameters();
            param.Add("TypeCode", Row["TypeCode"].ToString());
            param.Add("TypeName", Row["TypeName"].ToString());
            param.Add("UserCode", Bp.LoginUserCode);
            // Only the exact value "insert" creates a row. Any other OpType is treated as an
            // update of the row with the given ID.
            if (Row["OpType"].ToString() == "insert")
            {
                // The database generates the new ID with NEWID(), and the delete and update audit
                // columns start as NULL.
                strSql = "INSERT INTO dbo.Tb_HSPR_EntrustType(ID,TypeCode,TypeName,IsDelete,AddTime,AddUser,DeleteTime,DeleteUser,UpdateTime,UpdateUser)" +
                     "VALUES(NEWID(),@TypeCode,@TypeName,0,GETDATE(),@UserCode,NULL,NULL,NULL,NULL)";
            }
            else
            {
                strSql = "UPDATE dbo.Tb_HSPR_EntrustType SET TypeCode=@TypeCode,TypeName=@TypeName"
                       + ",UpdateTime=GETDATE(),UpdateUser=@UserCode WHERE ID=@ID";
                // The ID parameter is added only for updates, because the insert statement does
                // not reference it.
                param.Add("ID", Row["ID"].ToString());
            }
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
            {
                conn.Execute(strSql, param);
            }
            // Returns an empty string for both insert and update. A failure surfaces as an
            // exception from Execute.
            return "";
        }

        /// <summary>
        /// 绑定委托类型
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string BindEntrustType(DataRow Row)
        {
            // Returns every entrust type that is not deleted, newest first, with no paging and no
            // community filter, as EasyUI JSON for a selection control.
            string strSql = "SELECT ID,TypeName FROM Tb_HSPR_EntrustType WHERE ISNULL(IsDelete,0)=0 ORDER BY AddTime desc";
            DbHelperSQLP myDB = new DbHelperSQLP(Bp.LoginSQLConnStr);
            DataTable dataTable = myDB.Query(strSql).Tables[0];
            string tempJson = JSONHelper.DataTableToEasyUiJson(dataTable);
            return tempJson;
        }
        #endregion

        #region 合同委托管理
        /// <summary>
        /// 委托登记列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string EntrustList(DataTable Data)
        {
            // Lists entrust records of the login community from view_HSPR_Entrust_Filter, with
            // optional filters that are each skipped when their column is missing or empty.
            DataRow Row = Data.Rows[0];
            int totalRow, totalPage;
            // CommID is compared as a quoted string here, unlike the numeric comparisons in the
            // fee lists.
            string strSQLEx = " AND ISNULL(IsDelete,0)=0 AND CommID='" + Bp.LoginCommID + "'";

            if (Row.Table.Columns.Contains("CustName") && !string.IsNullOrEmpty(Row["CustName"].ToString()))
            {
                strSQLEx += " and CustName LIKE '%" + SqlText(Row["CustName"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("RoomSign") && !string.IsNullOrEmpty(Row["RoomSign"].ToString()))
            {
                strSQLEx += " and RoomSign LIKE '%" + SqlText(Row["RoomSign"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("EntrustType") && !string.IsNullOrEmpty(Row["EntrustType"].ToString()))
            {
                // Both entrust type fields, the book, the handling status and the overdue flag are
                // exact matches, while name, room sign and entrust number are substring matches.
                strSQLEx += " and EntrustType='" + SqlText(Row["EntrustType"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("EntrustType1") && !string.IsNullOrEmpty(Row["EntrustType1"].ToString()))
            {
                strSQLEx += " and EntrustType1='" + SqlText(Row["EntrustType1"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("EntrustNo") && !string.IsNullOrEmpty(Row["EntrustNo"].ToString()))
            {
                strSQLEx += " and EntrustNo LIKE '%" + SqlText(Row["EntrustNo"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("EntrustBook") && !string.IsNullOrEmpty(Row["EntrustBook"].ToString()))
            {
                strSQLEx += " and EntrustBook='" + SqlText(Row["EntrustBook"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("StartDateBg") && !string.IsNullOrEmpty(Row["StartDateBg"].ToString()))
            {
                strSQLEx += " and StartDate>='" + SqlText(Row["StartDateBg"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("StartDateEnd") && !string.IsNullOrEmpty(Row["StartDateEnd"].ToString()))
            {
                // The end-of-range bound adds one day and uses "<", so a StartDateEnd of day D
                // keeps records stamped at any time during D.
                strSQLEx += " and StartDate<DATEADD(dd,1,'" + SqlText(Row["StartDateEnd"].ToString()) + "')";
            }
            if (Row.Table.Columns.Contains("EndDateBg") && !string.IsNullOrEmpty(Row["EndDateBg"].ToString()))
            {
                strSQLEx += " and EndDate>='" + SqlText(Row["EndDateBg"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("EndDateEnd") && !string.IsNullOrEmpty(Row["EndDateEnd"].ToString()))
            {
                // EndDate uses the same one-day-extended exclusive upper bound as StartDate.
                strSQLEx += " and EndDate<DATEADD(dd,1,'" + SqlText(Row["EndDateEnd"].ToString()) + "')";
            }
            if (Row.Table.Columns.Contains("HandleStatue") && !string.IsNullOrEmpty(Row["HandleStatue"].ToString()))
            {
                strSQLEx += " and HandleStatue='" + SqlText(Row["HandleStatue"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("IsOverDue") && !string.IsNullOrEmpty(Row["IsOverDue"].ToString()))
            {
                strSQLEx += " and IsOverDue='" + SqlText(Row["IsOverDue"].ToString()) + "'";
            }

            string MainTb = "view_HSPR_Entrust_Filter";


            // Newest start dates are listed according to GetList's order flag 1. Id is the key
            // column.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRow, out totalPage, strSQLEx, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "StartDate", 1, MainTb, "Id");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 删除委托
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DelEntrust(DataTable Data)
        {
            // Soft delete: the entrust row is flagged with IsDelete = 1 and the user and time are
            // recorded. Returns an empty string whether or not a row matched.
            string strSql = "UPDATE dbo.Tb_HSPR_Entrust SET IsDelete=1,DelUserId=@UserCode,DelTime=GETDATE() WHERE Id=@Id";
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
            {
                conn.Execute(strSql, new { UserCode = Bp.LoginUserCode, Id = Data.Rows[0]["Id"].ToString() });
            }
            return "";
        }

        /// <summary>
        /// 处理情况列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string EntrustListDetail(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            int totalRow, totalPage;
            string MainTb = "tb_HSPR_Entrustdetail";
            // Lists the handling records of one entrust, read straight from the
            // tb_HSPR_Entrustdetail table and sorted on HandleDate. EntrustId is required.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRow, out totalPage, " and EntrustId='" + SqlText(Row["EntrustId"].ToString()) + "' ", Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "HandleDate", 1, MainTb, "Id");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 删除委托处理
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DelEntrustDetail(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            string jsonRow = "false";
            // The delete only runs when the request carries an Id column. Otherwise the method
            // returns "false" without touching the database.
            if (Data.Columns.Contains("Id"))
            {
                IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr);
                string sql = " delete tb_hspr_entrustdetail where Id = @Id";
                // A physical delete, unlike the soft deletes above. Dapper opens the closed
                // connection for the call and closes it again afterwards.
                Dapper.SqlMapper.Execute(conn, sql, new { Id = Row["Id"].ToString() }, null);
                // "true" reports that the statement ran, not that a row was removed.
                jsonRow = "true";
            }
            return jsonRow;
        }
        #endregion
    }
}
