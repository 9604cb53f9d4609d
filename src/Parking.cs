/*
 * Serves parking-space requests through one entry point. Operate reads the first row of the
 * request table into string fields, then branches on the operation name. Search branches build a
 * SQL where clause, fetch one page of a filtered view and return grid JSON. Write branches run
 * inserts, updates, deletes and batch updates and answer with "true" or "false" text. Each call
 * fills one StringBuilder with fragments that start with "and" and hands the whole string to
 * BaseGetData.GetList. Branches that take ID lists go through ToIdList, which reduces a comma
 * string to parsed numbers.
 */
using ELBELIA.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using DBComTables.HSPR;
using BusinessRule;
using ELBELIA.DBUtility;
using Dapper;
namespace Libraries
{
    /// <summary>
    /// Holds the parking-space operations, selected by name. Bp and the Operate contract come from
    /// PubInfo.
    /// </summary>
    public class Parking : PubInfo
    {
        /// <summary>
        /// Takes the operation name and a table whose first row holds every input. Returns grid
        /// JSON for searches, "true"/"false" text for writes, and an empty string when OpType
        /// matches no case. Every field is read before the switch, so all branches see the same
        /// values.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string result = "";
            DataSet ds = new DataSet();
            // Only row 0 is ever read. An empty table throws here before any branch runs, and
            // extra rows are ignored.
            DataRow firstRow = Data.Rows[0];
            StringBuilder sb = new StringBuilder();
            int iTotal, iPage;
            #region 变量获取
            // Each field defaults to an empty string, and most filters below test for "" before
            // adding a condition. A missing column therefore behaves the same as a blank value.
            string CommID = "", hiCommID = "", CarparkID = "", CarparkName = "", ParkID = "", ParkName = "", CustName = "", CustID = "", RoomID = "", RoomSign = "", StanAmount1 = "", StanAmount2 = "", ParkCategory = "", ParkType = "", strParkType = "";
            string drUse = "", ParkingCarSign = "", CarSign = "", PropertyRight = "", PropertyUses = "", ContSubDate = "", ActualSubDate = "",
                    ParkStartDate = "", ParkStartEndDate = "", ParkEndDate = "", ParkEndEndDate = "", HandStartDate = "", HandEndDate = "", IsPropertyService = "";
            string UseState = "";
            string ParkMemo = "";
            string strIsSale = "";
            string Begin_TakeOverDate = "";
            string End_TakeOverDate = "";
            // Every input column is optional, and Contains guards each read, so a request may send
            // any subset of fields.
            if (Data.Columns.Contains("CommID"))
            {
                CommID = firstRow["CommID"].ToString();
            }
            if (Data.Columns.Contains("hiCommID"))
            {
                hiCommID = firstRow["hiCommID"].ToString();
            }
            if (Data.Columns.Contains("ParkID"))
            {
                ParkID = firstRow["ParkID"].ToString();
            }
            if (Data.Columns.Contains("CarparkID"))
            {
                CarparkID = firstRow["CarparkID"].ToString();
            }
            if (Data.Columns.Contains("CarparkName"))
            {
                CarparkName = firstRow["CarparkName"].ToString();
            }
            if (Data.Columns.Contains("ParkName"))
            {
                ParkName = firstRow["ParkName"].ToString();
            }
            if (Data.Columns.Contains("CustName"))
            {
                CustName = firstRow["CustName"].ToString();
            }
            if (Data.Columns.Contains("CustID"))
            {
                CustID = firstRow["CustID"].ToString();
            }
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = firstRow["RoomID"].ToString();
            }
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = firstRow["RoomSign"].ToString();
            }
            if (Data.Columns.Contains("StanAmount1"))
            {
                StanAmount1 = firstRow["StanAmount1"].ToString();
            }
            if (Data.Columns.Contains("StanAmount2"))
            {
                StanAmount2 = firstRow["StanAmount2"].ToString();
            }
            if (Data.Columns.Contains("drUse"))
            {
                // drUse passes through ChkStr once here. That is why the search and salesearch
                // branches append it without a second ChkStr.
                drUse = AppGlobal.ChkStr(firstRow["drUse"].ToString());
            }
            if (Data.Columns.Contains("ParkCategory"))
            {
                ParkCategory = firstRow["ParkCategory"].ToString();
            }
            if (Data.Columns.Contains("ParkType"))
            {
                ParkType = firstRow["ParkType"].ToString();
            }
            if (Data.Columns.Contains("strParkType"))
            {
                strParkType = firstRow["strParkType"].ToString();
            }
            if (Data.Columns.Contains("ParkingCarSign"))
            {
                ParkingCarSign = firstRow["ParkingCarSign"].ToString();
            }
            if (Data.Columns.Contains("CarSign"))
            {
                CarSign = firstRow["CarSign"].ToString();
            }
            if (Data.Columns.Contains("ParkStartDate"))
            {
                ParkStartDate = firstRow["ParkStartDate"].ToString();
            }
            if (Data.Columns.Contains("ParkStartEndDate"))
            {
                ParkStartEndDate = firstRow["ParkStartEndDate"].ToString();
            }
            if (Data.Columns.Contains("ParkEndDate"))
            {
                ParkEndDate = firstRow["ParkEndDate"].ToString();
            }
            if (Data.Columns.Contains("ParkEndEndDate"))
            {
                ParkEndEndDate = firstRow["ParkEndEndDate"].ToString();
            }
            if (Data.Columns.Contains("HandStartDate"))
            {
                HandStartDate = firstRow["HandStartDate"].ToString();
            }
            if (Data.Columns.Contains("HandEndDate"))
            {
                HandEndDate = firstRow["HandEndDate"].ToString();
            }
            if (Data.Columns.Contains("IsPropertyService"))
            {
                IsPropertyService = firstRow["IsPropertyService"].ToString();
            }
            // The request column SelUseState feeds UseState; a request column named UseState would
            // not be read.
            if (Data.Columns.Contains("SelUseState"))
            {
                UseState = firstRow["SelUseState"].ToString();
            }
            if (Data.Columns.Contains("ParkMemo"))
            {
                ParkMemo = firstRow["ParkMemo"].ToString();
            }
            if (Data.Columns.Contains("PropertyRight"))
            {
                PropertyRight = firstRow["PropertyRight"].ToString();
            }
            if (Data.Columns.Contains("PropertyUses"))
            {
                PropertyUses = firstRow["PropertyUses"].ToString();
            }
            if (Data.Columns.Contains("ContSubDate"))
            {
                ContSubDate = firstRow["ContSubDate"].ToString();
            }
            if (Data.Columns.Contains("ActualSubDate"))
            {
                ActualSubDate = firstRow["ActualSubDate"].ToString();
            }
            if (Data.Columns.Contains("IsSale"))
            {
                strIsSale = firstRow["IsSale"].ToString();
            }
            // The request columns BeginTakeOverDate and EndTakeOverDate map to these underscored
            // fields. The TakeOverDate filters need both to be non-empty.
            if (Data.Columns.Contains("BeginTakeOverDate"))
            {
                Begin_TakeOverDate=firstRow["BeginTakeOverDate"].ToString();
            }
            if (Data.Columns.Contains("EndTakeOverDate"))
            {
                End_TakeOverDate= firstRow["EndTakeOverDate"].ToString();
            }
                // The community for salesearch comes from the first source that converts to a
                // nonzero int: login, then hiCommID, then CommID. For example, a login value that
                // converts to 0 with hiCommID "105" gives 105, and CommID is not consulted.
                int commId = AppGlobal.StrToInt(Bp.LoginCommID);
            if (commId == 0)
            {
                commId = AppGlobal.StrToInt(hiCommID);
            }
            if (commId == 0)
            {
                commId = AppGlobal.StrToInt(CommID);
            }
            // This is the model used by insert and update. ToModel maps the row's columns onto a
            // TbHSPRParking, and its result replaces the freshly constructed instance. The three
            // key fields are then overwritten with converted values.
            TbHSPRParking r = new TbHSPRParking();
            r = BaseModel<TbHSPRParking>.ToModel(firstRow);
            r.ParkID = AppGlobal.StrToLong(ParkID);
            // CommID on the model comes from the login value only, not from the commId fallback
            // above.
            r.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            r.CarparkID = AppGlobal.StrToLong(CarparkID);
            #endregion

            // Case labels match exactly and are case-sensitive, so the mixed casing of names such
            // as "ParkingCarBrowseNew" and "searchparkingLendsel" must be sent as written.
            switch (OpType)
            {
                case "search":
                    // The scope is fixed to the logged-in community and to rows not flagged as
                    // deleted; a NULL IsDelete counts as 0.
                    sb.Append("  and CommID = " + Bp.LoginCommID + " and isnull(IsDelete,0) = 0");
                    // A CarparkID of zero, or one that does not convert, means no carpark filter.
                    if (AppGlobal.StrToInt(CarparkID.AsString()) != 0)
                    {
                        sb.Append(" and CarparkID=" + AppGlobal.StrToLong(CarparkID.ToString()));
                    }
                    if (CarparkName != "")
                    {
                        sb.Append(" and CarparkName='" + AppGlobal.ChkStr(CarparkName.ToString()) + "'");
                    }
                    // The name is trimmed and matched as a substring.
                    if (ParkName != "")
                    {
                        sb.Append(" and ParkName like '%" + AppGlobal.ChkStr(ParkName.ToString().Trim()) + "%'");
                    }
                    // CustID takes priority: when it is present, CustName is ignored. RoomID and
                    // RoomSign below follow the same rule.
                    if (CustID != "")
                    {
                        sb.Append(" and CustID=" + AppGlobal.StrToLong(CustID));
                    }
                    else
                    {
                        if (CustName != "")
                        {
                            sb.Append(" and CustName like '%" + AppGlobal.ChkStr(CustName.ToString().Trim()) + "%'");
                        }
                    }
                    if (RoomID != "")
                    {
                        sb.Append(" and RoomID=" + AppGlobal.StrToLong(RoomID));
                    }
                    else
                    {
                        if (RoomSign != "")
                        {
                            sb.Append(" and RoomSign like '%" + AppGlobal.ChkStr(RoomSign) + "%' ");
                        }
                    }
                    // The amount range applies only when both bounds are given. A single bound
                    // adds nothing, and the bounds are sent as quoted text.
                    if (StanAmount1 != "" && StanAmount2 != "")
                    {
                        sb.Append(" and StanAmount between '" + AppGlobal.ChkStr(StanAmount1) + "' and '" + AppGlobal.ChkStr(StanAmount2) + "' ");
                    }
                    // drUse is compared with the UseName column by exact match.
                    if (drUse != "")
                    {
                        sb.Append(" and UseName='" + drUse + "' ");
                    }
                    // "全部" and an empty value both mean no category filter. Any other value is
                    // converted to int and compared, with NULL treated as 0.
                    if (ParkCategory != "全部" && ParkCategory != "")
                    {
                        sb.Append(" and isnull(ParkCategory,0) =" + AppGlobal.StrToInt(ParkCategory));
                    }
                    // The condition tests ParkType, but the value written into the clause is
                    // strParkType.
                    if (ParkType != "")
                    {
                        sb.Append(" and ParkType='" + AppGlobal.ChkStr(strParkType) + "'");
                    }
                    // Only the two literal values "闲置" and "使用" add a condition; any other
                    // UseState text adds nothing. "使用" also requires ParkExpired = '0'.
                    if (UseState != "")
                    {
                        if (UseState == "闲置")
                        {
                            sb.Append(" And UseState = '闲置' ");
                        }
                        if (UseState == "使用")
                        {
                            sb.Append(" And UseState = '使用' and ParkExpired = '0' ");
                        }

                    }
                    // SearchIsLock is not among the fields read before the switch, so it is looked
                    // up here with its own column check. NULL IsLock counts as 0.
                    if (Data.Columns.Contains("SearchIsLock")
                        && firstRow["SearchIsLock"].ToString() != "") {
                        sb.Append(" And isnull(IsLock,0) = " + AppGlobal.StrToInt(firstRow["SearchIsLock"].ToString()));
                    }
                    // IsSale maps to the ReserveSale column, with NULL read as 0. setSales is the
                    // branch that sets this flag to 1.
                    if (!string.IsNullOrEmpty(strIsSale))
                    {
                        sb.Append(" And  ISNULL(ReserveSale,0)=" + AppGlobal.StrToInt(strIsSale) + "");

                    }
                    if (!string.IsNullOrEmpty(Begin_TakeOverDate)&&!string.IsNullOrEmpty(End_TakeOverDate))
                    {
                        // Both takeover bounds are escaped and placed as quoted literals in a
                        // BETWEEN, so the range includes its ends.
                        sb.Append($" And TakeOverDate between '{AppGlobal.ChkStr(Begin_TakeOverDate)}' and '{AppGlobal.ChkStr(End_TakeOverDate)}' ");
                    }
                    string view = "view_HSPR_Parking_Filter";
                    // The page and rows columns are read without a Contains check, so every grid
                    // branch needs them in the request. A missing or non-numeric value throws.
                    ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out iTotal, out iPage, sb.ToString(), Convert.ToInt32(firstRow["page"]), Convert.ToInt32(firstRow["rows"].ToString()),
                        "ParkID", 1, view, "ParkID");
                    // The page of rows GetList returns is turned into grid JSON, which becomes the
                    // method's reply.
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Searches split history over view_HSPR_ParkingHis_Filter. Unlike search, it has
                // no IsDelete scope. It applies CustName and CustID together, and RoomID and
                // RoomSign together, instead of letting the ID win.
                case "searchsplithis":
                    sb.Append("  and CommID = " + Bp.LoginCommID);
                    if (ParkID != "")
                    {
                        sb.Append(" and  ParkID=" + AppGlobal.StrToLong(ParkID.ToString()));
                    }
                    if (CarparkName != "")
                    {
                        sb.Append(" and CarparkName='" + AppGlobal.ChkStr(CarparkName.ToString()) + "'");
                    }
                    if (ParkName != "")
                    {
                        sb.Append(" and ParkName like '%" + AppGlobal.ChkStr(ParkName.ToString().Trim()) + "%'");
                    }
                    if (CustName != "")
                    {
                        sb.Append(" and CustName like '%" + AppGlobal.ChkStr(CustName.ToString().Trim()) + "%'");
                    }
                    if (CustID != "")
                    {
                        sb.Append(" and CustID=" + AppGlobal.StrToLong(CustID));
                    }
                    if (RoomID != "")
                    {
                        sb.Append(" and RoomID=" + AppGlobal.StrToLong(RoomID));
                    }
                    if (RoomSign != "")
                    {
                        sb.Append(" and RoomSign like '%" + AppGlobal.ChkStr(RoomSign) + "%' ");
                    }
                    //时间筛选
                    if (Data.Columns.Contains("ChangeStartDate") && !string.IsNullOrEmpty(firstRow["ChangeStartDate"].ToString()))
                    {
                        // The date text is parsed and then rewritten with DateTime.ToString. The
                        // literal sent to SQL therefore follows the current culture's format, not
                        // the request's.
                        DateTime ChangeStartDate = AppGlobal.StrToDate(firstRow["ChangeStartDate"].ToString());
                        sb.Append(" And ChangeDate >= '" + ChangeStartDate.ToString() + "' ");
                    }
                    // Either change-date bound may be given alone, which leaves the range open on
                    // the other side.
                    if (Data.Columns.Contains("ChangeEndDate")&&!string.IsNullOrEmpty(firstRow["ChangeEndDate"].ToString()))
                    {
                        DateTime ChangeEndDate = AppGlobal.StrToDate(firstRow["ChangeEndDate"].ToString());
                        sb.Append(" And ChangeDate <= '" + ChangeEndDate.ToString() + "' ");
                    }
                    if (Data.Columns.Contains("DrMemo")&&!string.IsNullOrEmpty(firstRow["DrMemo"].ToString()))
                    {
                        string memo = AppGlobal.ChkStr(firstRow["DrMemo"].ToString());
                        // DrMemo is matched as a substring of ChangeMemo.
                        sb.Append($"and ChangeMemo like '%{ memo}%' ") ;

                    }
                    view = "view_HSPR_ParkingHis_Filter";
                    // The sort flag here is 0, while search passes 1 with the same column.
                    ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out iTotal, out iPage, sb.ToString(), Convert.ToInt32(firstRow["page"]), Convert.ToInt32(firstRow["rows"].ToString()),
                        "ParkID", 0, view, "ParkID");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Searches cancellation history, scoped to the community. ParkName is the only
                // filter, and the sort and key column is IID instead of ParkID.
                case "searchhandhis":
                    sb.Append("  and CommID = " + Bp.LoginCommID);
                    if (ParkName != "")
                    {
                        sb.Append(" and ParkName like '%" + AppGlobal.ChkStr(ParkName.ToString().Trim()) + "%'");
                    }
                    view = "view_HSPR_ParkingCancel_Filter";
                    ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out iTotal, out iPage, sb.ToString(), Convert.ToInt32(firstRow["page"]), Convert.ToInt32(firstRow["rows"].ToString()),
                        "IID", 0, view, "IID");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                case "searchparkinghandhis":
                    // Idle and deleted spaces are excluded up front, so only spaces with some use
                    // state appear.
                    sb.Append("  and CommID = " + Bp.LoginCommID + " and UseState <> '闲置' and isnull(IsDelete,0) = 0 ");
                    // In this branch the CarparkName field carries a numeric carpark ID. It is
                    // converted to decide whether to filter, then compared against CarparkID.
                    if (AppGlobal.StrToInt(CarparkName.AsString()) != 0)
                    {
                        sb.Append(" and CarparkID=" + AppGlobal.StrToLong(CarparkName.ToString()));
                    }
                    if (ParkName != "")
                    {
                        sb.Append(" and ParkName like '%" + AppGlobal.ChkStr(ParkName.ToString().Trim()) + "%'");
                    }
                    // Both plate fields are trimmed and matched as substrings.
                    if (ParkingCarSign != "")
                    {
                        sb.Append(" and ParkingCarSign like '%" + AppGlobal.ChkStr(ParkingCarSign.Trim()) + "%'");
                    }
                    if (CarSign != "")
                    {
                        sb.Append(" and CarSign like '%" + AppGlobal.ChkStr(CarSign.Trim()) + "%'");
                    }
                    view = "view_HSPR_ParkingSel_Filter";
                    // Reads through LoginSQLConnStr, whereas the search branches above use the
                    // read connection.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iTotal, out iPage, sb.ToString(), Convert.ToInt32(firstRow["page"]), Convert.ToInt32(firstRow["rows"].ToString()),
                        "ParkName", 0, view, "ParkID");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // This is the main selection search. Its filters cover carpark, type, amount
                // range, owner and room, property right and use, plates, three date ranges, the
                // service flag, state, category, memo and takeover dates.
                case "searchparkingsel":
                    sb.Append("  and CommID = " + AppGlobal.ChkStr(Bp.LoginCommID) + " and isnull(IsDelete,0) = 0");
                    if (CarparkName != "")
                        sb.Append(" and CarparkName='" + AppGlobal.ChkStr(CarparkName) + "'");
                    if (strParkType != "")
                        sb.Append(" and ParkType='" + AppGlobal.ChkStr(strParkType) + "'");
                    // Pattern fields are escaped with ChkStr first, then passed through ToWildcard
                    // before being wrapped in % signs.
                    if (ParkName != "")
                        sb.Append(" and ParkName like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(ParkName)) + "%'");
                    if (StanAmount1 != "" && StanAmount2 != "")
                        sb.Append(" and StanAmount between '" + AppGlobal.ChkStr(StanAmount1) + "' and '" + AppGlobal.ChkStr(StanAmount2) + "' ");
                    // Customer and room are compared against NCustID and NRoomID in this view, not
                    // CustID and RoomID.
                    if (CustID != "")
                        sb.Append(" and NCustID=" + AppGlobal.StrToLong(CustID));
                    if (RoomID != "")
                        sb.Append(" and NRoomID=" + AppGlobal.StrToLong(RoomID));
                    if (PropertyRight != "")
                        sb.Append(" and PropertyRight='" + AppGlobal.ChkStr(PropertyRight) + "'");
                    if (PropertyUses != "")
                        sb.Append(" and PropertyUses='" + AppGlobal.ChkStr(PropertyUses) + "'");
                    if (drUse != "")
                        sb.Append(" and UseName='" + AppGlobal.ChkStr(drUse) + "' ");
                    if (ParkingCarSign != "")
                        sb.Append(" and ParkingCarSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(ParkingCarSign)) + "%'");
                    if (CarSign != "")
                        sb.Append(" and CarSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(CarSign.Trim())) + "%'");
                    // Each date bound works on its own: a start without an end gives an open
                    // range. The same parse-then-ToString step applies to all six bounds.
                    if (ParkStartDate != "")
                        sb.Append(" And ParkStartDate >= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(ParkStartDate)).ToString() + "' ");
                    if (ParkStartEndDate != "")
                        sb.Append(" And ParkStartDate <= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(ParkStartEndDate)).ToString() + "' ");
                    if (ParkEndDate != "")
                        sb.Append(" And ParkEndDate >= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(ParkEndDate)).ToString() + "' ");
                    if (ParkEndEndDate != "")
                        sb.Append(" And ParkEndDate <= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(ParkEndEndDate)).ToString() + "' ");
                    if (HandStartDate != "")
                        sb.Append(" And HandDate >= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(HandStartDate)).ToString() + "' ");
                    if (HandEndDate != "")
                        sb.Append(" And HandDate <= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(HandEndDate)).ToString() + "' ");
                    // The service flag is converted to int and then compared as a quoted string
                    // against the column, with NULL read as 0.
                    if (IsPropertyService != "")
                        sb.Append(" And isnull(IsPropertyService, 0) = '" + AppGlobal.StrToInt(IsPropertyService).ToString() + "' ");
                    // UseState maps onto UseState plus ParkExpired. "正常" and "使用" give ParkExpired
                    // '0', "即将到期" gives '2' and "已经到期" gives '1'. "闲置" checks UseState alone, and
                    // unlisted values add no condition.
                    if (UseState != "")
                    {
                        if (UseState == "闲置")
                            sb.Append(" And UseState = '闲置' ");
                        if (UseState == "正常" || UseState == "使用")
                            sb.Append(" And UseState = '使用' and ParkExpired = '0' ");
                        if (UseState == "即将到期")
                            sb.Append(" And UseState = '使用' and ParkExpired = '2' ");
                        if (UseState == "已经到期")
                            sb.Append(" And UseState = '使用' and ParkExpired = '1' ");
                    }
                    // The category rule is the same as in search: "全部" or empty skips the filter.
                    if (ParkCategory != "全部" && ParkCategory != "")
                    {
                        sb.Append(" and isnull(ParkCategory,0) =" + AppGlobal.StrToInt(ParkCategory));
                    }
                    if (ParkMemo != "")
                    {
                        sb.Append(" And ParkMemo like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(ParkMemo)) + "%' ");
                    }
                    if (!string.IsNullOrEmpty(Begin_TakeOverDate) && !string.IsNullOrEmpty(End_TakeOverDate))
                    {
                        sb.Append($" And TakeOverDate between '{AppGlobal.ChkStr(Begin_TakeOverDate)}' and '{AppGlobal.ChkStr(End_TakeOverDate)}' ");
                    }
                    (new BasePage()).LoginExcelSQL = sb.ToString();
                    // The finished clause has just been stored in LoginExcelSQL on a new BasePage
                    // instance, before the view is queried.
                    view = "view_HSPR_ParkingSel_Filter";
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iTotal, out iPage, sb.ToString(), Convert.ToInt32(firstRow["page"]), Convert.ToInt32(firstRow["rows"].ToString()),
                        "ParkName", 1, view, "ParkID");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Searches spaces for lending, limited to category name "固定车位" and read from
                // view_HSPR_ParkingLendSel_Filter. Its filters match searchparkingsel except for
                // use state, and it has no takeover-date filter.
                case "searchparkingLendsel":
                    sb.Append("  and CommID = " + AppGlobal.ChkStr(Bp.LoginCommID) + " and isnull(IsDelete,0) = 0 and ParkCategoryName='固定车位'");
                    if (CarparkName != "")
                        sb.Append(" and CarparkName='" + AppGlobal.ChkStr(CarparkName) + "'");
                    if (strParkType != "")
                        sb.Append(" and ParkType='" + AppGlobal.ChkStr(strParkType) + "'");
                    if (ParkName != "")
                        sb.Append(" and ParkName like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(ParkName)) + "%'");
                    if (StanAmount1 != "" && StanAmount2 != "")
                        sb.Append(" and StanAmount between '" + AppGlobal.ChkStr(StanAmount1) + "' and '" + AppGlobal.ChkStr(StanAmount2) + "' ");
                    if (CustID != "")
                        sb.Append(" and NCustID=" + AppGlobal.StrToLong(CustID));
                    if (RoomID != "")
                        sb.Append(" and NRoomID=" + AppGlobal.StrToLong(RoomID));
                    if (PropertyRight != "")
                        sb.Append(" and PropertyRight='" + AppGlobal.ChkStr(PropertyRight) + "'");
                    if (PropertyUses != "")
                        sb.Append(" and PropertyUses='" + AppGlobal.ChkStr(PropertyUses) + "'");
                    if (drUse != "")
                        sb.Append(" and UseName='" + AppGlobal.ChkStr(drUse) + "' ");
                    if (ParkingCarSign != "")
                        sb.Append(" and ParkingCarSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(ParkingCarSign)) + "%'");
                    if (CarSign != "")
                        sb.Append(" and CarSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(CarSign.Trim())) + "%'");
                    if (ParkStartDate != "")
                        sb.Append(" And ParkStartDate >= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(ParkStartDate)).ToString() + "' ");
                    if (ParkStartEndDate != "")
                        sb.Append(" And ParkStartDate <= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(ParkStartEndDate)).ToString() + "' ");
                    if (ParkEndDate != "")
                        sb.Append(" And ParkEndDate >= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(ParkEndDate)).ToString() + "' ");
                    if (ParkEndEndDate != "")
                        sb.Append(" And ParkEndDate <= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(ParkEndEndDate)).ToString() + "' ");
                    if (HandStartDate != "")
                        sb.Append(" And HandDate >= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(HandStartDate)).ToString() + "' ");
                    if (HandEndDate != "")
                        sb.Append(" And HandDate <= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(HandEndDate)).ToString() + "' ");
                    if (IsPropertyService != "")
                        sb.Append(" And isnull(IsPropertyService, 0) = '" + AppGlobal.StrToInt(IsPropertyService).ToString() + "' ");
                    // The state filter depends on PropertyRight. For any value other than the two
                    // checked below, including an empty one, UseState adds no condition.
                    if (UseState != "")
                    {

                        //租赁
                        if (AppGlobal.ChkStr(PropertyRight) == "自有产权模式二(常规)")
                        {
                            // For this property right, UseStateLend is compared with NULL read as
                            // "闲置", so a space never lent counts as idle.
                            sb.Append(" And isnull(UseStateLend,'闲置') = '" + AppGlobal.ChkStr(UseState) + "'");
                        }
                        //出售
                        if (AppGlobal.ChkStr(PropertyRight) == "自有产权模式一(抵扣)")
                        {
                            // Here UseState is compared directly. The state text passes through as
                            // given instead of being mapped to ParkExpired values.
                            sb.Append(" And UseState = '" + AppGlobal.ChkStr(UseState) + "'");
                        }
                    }
                    if (ParkCategory != "全部" && ParkCategory != "")
                    {
                        sb.Append(" and isnull(ParkCategory,0) =" + AppGlobal.StrToInt(ParkCategory));
                    }
                    if (ParkMemo != "")
                    {
                        sb.Append(" And ParkMemo like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(ParkMemo)) + "%' ");
                    }
                    (new BasePage()).LoginExcelSQL = sb.ToString();
                    view = "view_HSPR_ParkingLendSel_Filter";
                    ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out iTotal, out iPage, sb.ToString(), Convert.ToInt32(firstRow["page"]), Convert.ToInt32(firstRow["rows"].ToString()),
                        "ParkName", 1, view, "ParkID");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Lists in-use fixed spaces for one customer; either state column set to "使用"
                // qualifies. CustID has no empty check, so a blank value goes through StrToLong
                // instead of being skipped.
                case "ParkingCarBrowseNew":
                    sb.Append("  and CommID = " + AppGlobal.ChkStr(Bp.LoginCommID) + " and isnull(IsDelete,0) = 0 and ParkCategoryName='固定车位' and  (UseStateLend = '使用' or UseState='使用') and NCustID=" + AppGlobal.StrToLong(CustID));
                    (new BasePage()).LoginExcelSQL = sb.ToString();
                    view = "view_HSPR_ParkingLendSel_Filter";
                    ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out iTotal, out iPage, sb.ToString(), Convert.ToInt32(firstRow["page"]), Convert.ToInt32(firstRow["rows"].ToString()),
                        "ParkName", 1, view, "ParkID");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Searches spaces that are not idle, with filters that mirror searchparkingsel.
                // There is no "闲置" state option, because such rows are already excluded.
                case "searchparkingdelay":
                    sb.Append("  and CommID = " + AppGlobal.ChkStr(Bp.LoginCommID) + " and isnull(IsDelete,0) = 0 And UseState != '闲置'");
                    if (CarparkName != "")
                        sb.Append(" and CarparkName='" + AppGlobal.ChkStr(CarparkName) + "'");
                    if (strParkType != "")
                        sb.Append(" and ParkType='" + AppGlobal.ChkStr(strParkType) + "'");
                    if (ParkName != "")
                        sb.Append(" and ParkName like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(ParkName)) + "%'");
                    if (CustID != "")
                        sb.Append(" and NCustID=" + AppGlobal.StrToLong(CustID));
                    if (RoomID != "")
                        sb.Append(" and NRoomID=" + AppGlobal.StrToLong(RoomID));
                    if (PropertyRight != "")
                        sb.Append(" and PropertyRight='" + AppGlobal.ChkStr(PropertyRight) + "'");
                    if (PropertyUses != "")
                        sb.Append(" and PropertyUses='" + AppGlobal.ChkStr(PropertyUses) + "'");
                    if (drUse != "")
                        sb.Append(" and UseName='" + AppGlobal.ChkStr(drUse) + "' ");
                    if (ParkingCarSign != "")
                        sb.Append(" and ParkingCarSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(ParkingCarSign)) + "%'");
                    if (CarSign != "")
                        sb.Append(" and CarSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(CarSign.Trim())) + "%'");
                    if (ParkStartDate != "")
                        sb.Append(" And ParkStartDate >= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(ParkStartDate)).ToString() + "' ");
                    if (ParkStartEndDate != "")
                        sb.Append(" And ParkStartDate <= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(ParkStartEndDate)).ToString() + "' ");
                    if (ParkEndDate != "")
                        sb.Append(" And ParkEndDate >= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(ParkEndDate)).ToString() + "' ");
                    if (ParkEndEndDate != "")
                        sb.Append(" And ParkEndDate <= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(ParkEndEndDate)).ToString() + "' ");
                    if (HandStartDate != "")
                        sb.Append(" And HandDate >= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(HandStartDate)).ToString() + "' ");
                    if (HandEndDate != "")
                        sb.Append(" And HandDate <= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(HandEndDate)).ToString() + "' ");
                    if (IsPropertyService != "")
                        sb.Append(" And isnull(IsPropertyService, 0) = '" + AppGlobal.StrToInt(IsPropertyService).ToString() + "' ");
                    if (UseState != "")
                    {
                        if (UseState == "正常" || UseState == "使用")
                            sb.Append(" And UseState = '使用' and ParkExpired = '0' ");
                        if (UseState == "即将到期")
                            sb.Append(" And UseState = '使用' and ParkExpired = '2' ");
                        if (UseState == "已经到期")
                            sb.Append(" And UseState = '使用' and ParkExpired = '1' ");
                    }
                    if (ParkCategory != "全部" && ParkCategory != "")
                    {
                        sb.Append(" and isnull(ParkCategory,0) =" + AppGlobal.StrToInt(ParkCategory));
                    }
                    if (ParkMemo != "")
                    {
                        sb.Append(" And ParkMemo like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(ParkMemo)) + "%' ");
                    }
                    // Reads through LoginSQLConnStr with sort flag 0, unlike searchparkingsel,
                    // which passes 1 on the same view.
                    view = "view_HSPR_ParkingSel_Filter";
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iTotal, out iPage, sb.ToString(), Convert.ToInt32(firstRow["page"]), Convert.ToInt32(firstRow["rows"].ToString()),
                        "ParkName", 0, view, "ParkID");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Returns proportion records for a list of communities. With dates it filters over
                // an EffectiveDate range; with no dates it keeps the latest record per community.
                case "ParkingProportionSearch":
                    string CommIDs = "", StartDate = "", EndDate = "";
                    if (Data.Columns.Contains("CommIDs"))
                    {
                        CommIDs = firstRow["CommIDs"].ToString();
                    }
                    if (Data.Columns.Contains("StartDate"))
                    {
                        StartDate = firstRow["StartDate"].ToString();
                    }
                    if (Data.Columns.Contains("EndDate"))
                    {
                        EndDate = firstRow["EndDate"].ToString();
                    }

                    if (CommIDs != "")
                    {
                        // ToIdList drops anything that is not a whole number, so "3, 8,x" yields
                        // "3,8".
                        sb.Append(" and CommID in (" + ToIdList(CommIDs) + ")");
                    }
                    else
                    {
                        // No communities means no rows, because 1<0 is always false.
                        sb.Append(" and 1<0");
                    }
                    if (StartDate != "")
                    {
                        // Start and end are compared as escaped text literals, without the date
                        // parsing other branches use.
                        sb.Append(" and EffectiveDate>='" + AppGlobal.ChkStr(StartDate) + "'");
                    }
                    if (EndDate != "")
                    {
                        sb.Append(" and EffectiveDate<='" + AppGlobal.ChkStr(EndDate) + "'");
                    }
                    if (StartDate == "" && EndDate == "")
                    {
                        // With neither date, a row is kept only when no row in the same community
                        // has a later EffectiveDate. Of two rows for one CommID, only the one with
                        // the greater EffectiveDate survives; rows tied on the latest date are all
                        // kept.
                        sb.Append(" and not exists(select 1 from [View_HSPR_ParkingProportionSearch] where CommID=a.CommID and EffectiveDate>a.EffectiveDate)");
                    }


                    // The alias a lets the correlated subquery above refer to the outer row's
                    // CommID and EffectiveDate.
                    view = "View_HSPR_ParkingProportionSearch as a";
                    // Rows sort by CommID, and ID is the key column.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iTotal, out iPage, sb.ToString(), Convert.ToInt32(firstRow["page"]), Convert.ToInt32(firstRow["rows"].ToString()),
                        "CommID", 0, view, "ID");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Deletes through the business rule, passing the user code. Any exception becomes
                // "false" and its details are dropped.
                case "delete":
                    try
                    {
                        (new TWBusinRule(Bp.LoginSQLConnStr)).HSPR_Parking_Base_Delete(AppGlobal.StrToLong(ParkID),Bp.LoginUserCode);
                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                case "insert":
                    try
                    {
                        // Insert returns the new ParkID. r is passed by ref, so the rule may write
                        // back into the model.
                        long NewParkID = (new TWBusinRule(Bp.LoginSQLConnStr)).HSPR_Parking_Base_Insert(ref r);
                        (new TWBusinRule(Bp.LoginSQLConnStr)).HSPR_Parking_Base_Update_ContSub_Actual_Date(r.CommID, NewParkID, ContSubDate, ActualSubDate);
                        // The date update runs only after a successful insert and uses the new ID
                        // with the login community. If it throws, the reply is "false" even though
                        // the insert has already finished.
                        result = "true";
                    }
                    catch (Exception ex)
                    {
                        string rr=ex.ToString();
                        result = "false";
                    }
                    break;
                // Checks name uniqueness before an insert. "false" means a non-deleted space with
                // exactly this name exists, and "true" means the name is free.
                case "InsertVerification":
                    try
                    {
                        //车位名为唯一值
                        string Strparkname = firstRow["ParkName"].ToString();
                        // The query is not narrowed by CommID, so a name used by any community on
                        // the private connection counts as taken.
                        DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query($@"    select * from Tb_HSPR_Parking where isnull(IsDelete,0)=0 and ParkName='{AppGlobal.ChkStr(Strparkname)}'").Tables[0];
                        if(dt!=null&&dt.Rows.Count>0)
                        {
                            result = "false";
                        }
                        else
                        {
                            result = "true";
                        }

                       
                    }
                    catch (Exception ex)
                    {
                        string rr = ex.ToString();
                        // Unlike the other writes, this branch returns the exception text after
                        // "false|".
                        result = "false|" + rr;
                    }
                    break;
                // The update passes 0 as its second argument along with the user code. The date
                // update follows only if the update succeeds.
                case "update":
                    try
                    {
                        (new TWBusinRule(Bp.LoginSQLConnStr)).HSPR_Parking_Base_Update(ref r, 0, Bp.LoginUserCode);
                        ///更新合同交付日期与实际交费日期
                        (new TWBusinRule(Bp.LoginSQLConnStr)).HSPR_Parking_Base_Update_ContSub_Actual_Date(r.CommID, r.ParkID, ContSubDate, ActualSubDate);
                        result = "true";
                    }
                    catch (Exception ex)
                    {
                        string rr=ex.ToString();
                        result = "false";
                    }

                    //登记日志
                    string sqlLog = "INSERT INTO Tb_Parking_Update_History(Content,Operator,OperatorType) VALUES('修改登记信息','" + AppGlobal.ChkStr(Bp.LoginUserName) + "','修改')";
                    // This log insert sits after the try/catch, so a history row is written
                    // whether or not the update succeeded. An exception here is not caught and
                    // leaves Operate.
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sqlLog.ToString());

                    break;
                // Applies one charge standard and pay type to each selected space through the main
                // charge connection.
                case "setparkingcost":
                    try
                    {
                        string StanID = "";
                        string SelParkID = "";
                        string PayType = "";
                        if (Data.Columns.Contains("StanID"))
                        {
                            StanID = firstRow["StanID"].ToString();
                        }
                        if (Data.Columns.Contains("SelParkID"))
                        {
                            SelParkID = firstRow["SelParkID"].ToString();
                        }
                        if (Data.Columns.Contains("PayType"))
                        {
                            PayType = firstRow["PayType"].ToString();
                        }
                        if (!string.IsNullOrWhiteSpace(SelParkID))
                        {
                            // Each comma-separated ID is converted on its own, and values that
                            // convert to 0 are skipped. Spaces handled before a failing one keep
                            // their new setting while the reply reports failure.
                            string[] parkingids = SelParkID.Split(',');
                            foreach (var p in parkingids)
                            {
                                long parkid = AppGlobal.StrToLong(p.ToString());
                                if (parkid != 0)
                                {
                                    (new TWBusinRule(Bp.ContionString_Burst_Charge_Main)).HSPR_ParkingCostSetting(parkid, AppGlobal.StrToLong(StanID), AppGlobal.StrToInt(PayType));
                                }
                            }
                        }
                        // The reply is "true" even when SelParkID was blank and no space was
                        // touched.
                        result = "true|设置车位标准成功";
                    }
                    catch (Exception ex) {
                        string rer = ex.ToString();
                        result = "false|设置车位标准失败！";
                    }
                    break;
                // Marks the listed spaces for sale by setting ReserveSale to 1.
                case "setSales":                    
                    // ParkingIDs is read outside the try, so a missing column throws out of
                    // Operate instead of returning "false".
                    string parkingIDs = firstRow["ParkingIDs"].ToString();
                    string strSql = $"update Tb_HSPR_Parking set ReserveSale=1 where ParkID in ({ToIdList(parkingIDs)})";
                    try
                    {
                        DbHelperSQLP dbHelperSQLP = new DbHelperSQLP(Bp.LoginSQLConnStr);
                        // Success depends only on ExecuteSql not throwing; the count of changed
                        // rows is not checked.
                        dbHelperSQLP.ExecuteSql(strSql);
                        result = "true";
                    }
                    catch (Exception ex)
                    {
                        result = "false";
                    }
                    break;
                // Hands the row to BatchTakeOverDate, whose "true"/"false" becomes the reply.
                case "BatchTakeOverDate":
                    result= BatchTakeOverDate(firstRow);
                    break;
                // Searches owner-use spaces. It works like search but is scoped by the fallback
                // commId and by PropertyUses, and the "使用" state is not limited by ParkExpired.
                case "salesearch":
                    sb.Append("  and CommID = " + commId + " and isnull(IsDelete,0) = 0 and PropertyUses='产权人自用' ");
                    if (AppGlobal.StrToInt(CarparkID.AsString()) != 0)
                    {
                        sb.Append(" and CarparkID=" + AppGlobal.StrToLong(CarparkID.ToString()));
                    }
                    if (CarparkName != "")
                    {
                        sb.Append(" and CarparkName='" + AppGlobal.ChkStr(CarparkName.ToString()) + "'");
                    }
                    if (ParkName != "")
                    {
                        sb.Append(" and ParkName like '%" + AppGlobal.ChkStr(ParkName.ToString().Trim()) + "%'");
                    }
                    if (CustID != "")
                    {
                        sb.Append(" and CustID=" + AppGlobal.StrToLong(CustID));
                    }
                    else
                    {
                        if (CustName != "")
                        {
                            sb.Append(" and CustName like '%" + AppGlobal.ChkStr(CustName.ToString().Trim()) + "%'");
                        }
                    }
                    // RoomID takes priority over RoomSign, as in search.
                    if (RoomID != "")
                    {
                        sb.Append(" and RoomID=" + AppGlobal.StrToLong(RoomID));
                    }
                    else
                    {
                        if (RoomSign != "")
                        {
                            sb.Append(" and RoomSign like '%" + AppGlobal.ChkStr(RoomSign) + "%' ");
                        }
                    }
                    if (StanAmount1 != "" && StanAmount2 != "")
                    {
                        sb.Append(" and StanAmount between '" + AppGlobal.ChkStr(StanAmount1) + "' and '" + AppGlobal.ChkStr(StanAmount2) + "' ");
                    }
                    if (drUse != "")
                    {
                        sb.Append(" and UseName='" + drUse + "' ");
                    }
                    if (ParkCategory != "全部" && ParkCategory != "")
                    {
                        sb.Append(" and isnull(ParkCategory,0) =" + AppGlobal.StrToInt(ParkCategory));
                    }
                    if (ParkType != "")
                    {
                        sb.Append(" and ParkType='" + AppGlobal.ChkStr(strParkType) + "'");
                    }
                    if (UseState != "")
                    {
                        if (UseState == "闲置")
                        {
                            sb.Append(" And UseState = '闲置' ");
                        }
                        if (UseState == "使用")
                        {
                            sb.Append(" And UseState = '使用' ");
                        }

                    }
                    view = "view_HSPR_Parking_Filter";
                    // Reads through LoginSQLConnStr, where search uses the read connection.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iTotal, out iPage, sb.ToString(), Convert.ToInt32(firstRow["page"]), Convert.ToInt32(firstRow["rows"].ToString()),
                        "ParkID", 1, view, "ParkID");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
            }
            // An OpType that matches no case leaves result as "".
            return result;
        }
        /// <summary>
        /// 批量更改交付日期
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string BatchTakeOverDate(DataRow dr)
        {
            // Starts as "false" and turns "true" only when the update changes at least one row. A
            // missing BatchTakeOverDate or ParkingIDs column throws from the indexer.
            string result = "false";
            // The date text is escaped with ChkStr and placed as a literal, and the IDs pass
            // through ToIdList.
            string sql = string.Format(@"UPDATE Tb_HSPR_Parking SET TakeOverDate='{0}' WHERE parkid IN ({1})", AppGlobal.ChkStr(dr["BatchTakeOverDate"].ToString()), ToIdList(dr["ParkingIDs"].ToString()));
            if (new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql.ToString()) > 0)
                result = "true";
            return result;
        }

        /// <summary>
        /// Turns a comma-separated string into a comma-joined list of parsed longs, trimming each
        /// item and dropping items that fail to parse. For example, "12, 007 ,a,,5" gives "12,7,5",
        /// since the output is rewritten from the parsed numbers. Null or empty input gives an
        /// empty string.
        /// </summary>
        private static string ToIdList(string ids)
        {
            List<string> list = new List<string>();
            foreach (string item in (ids ?? "").Split(','))
            {
                long id;
                if (long.TryParse(item.Trim(), out id))
                    list.Add(id.ToString());
            }
            return string.Join(",", list);
        }
    }
}
