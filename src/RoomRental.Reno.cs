/*
 * Serves lists and details for house inspections, renovation registrations and dismantling
 * records, plus deletion of an inspection. The inspection and dismantling lists share
 * RoomCustDayGrid, which joins community, room, customer and date-range clauses to extra filters
 * and pages the view through ViewGrid. Renovation registrations take their conditions from GetSQL.
 * The inspection delete is delegated to TWBusinRule, and any exception becomes a failure message.
 */
using System.Data;
using System.Data.SqlClient;
using BusinessRule;
using HM.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 房屋验收、装修登记、发包管理信息（拆装）
    /// </summary>
    public partial class RoomRental : PubInfo
    {
        /// <summary>
        /// 房屋验收列表：按房屋、客户、整改状态、房号、验收日期筛选，新的在前
        /// </summary>
        private string HousingInspList(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            // Rectification state must match exactly, while RoomSign is a contains match.
            return RoomCustDayGrid(row, EqualFilter("RectificationState", RowText(row, "RectificationState")) + LikeFilter("RoomSign", RowText(row, "RoomSign")),
                "InspDate", "view_HSPR_HousingInsp_Filter", "InspID");
        }

        /// <summary>
        /// 删除房屋验收
        /// </summary>
        private string HousingInspDelete(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            try
            {
                // The catch discards the exception, so the caller sees only success or failure.
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_HousingInsp_Base_Delete(AppGlobal.StrToLong(RowText(row, "InspID")));
                return "true|删除成功";
            }
            catch
            {
                return "false|删除失败";
            }
        }

        /// <summary>
        /// 装修登记列表（含未提交的），条件同已装修记录查询
        /// </summary>
        private string RenoCustList(DataTable Data)
        {
            // GetSQL is given an empty second argument, and sort 1 is applied on RenoID.
            return ViewGrid(Data.Rows[0], "view_HSPR_RenoCust_Filter", GetSQL(Data, ""), "RenoID", 1, "RenoID");
        }

        /// <summary>
        /// 发包管理信息（拆装）列表：按房屋、客户、房号、拆装日期筛选，新的在前
        /// </summary>
        private string DismantlingList(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            return RoomCustDayGrid(row, LikeFilter("RoomSign", RowText(row, "RoomSign")) + LikeFilter("CustName", RowText(row, "CustName")),
                "DismantlingDate", "view_HSPR_Dismantling_Filter", "DismantlingID");
        }

        /// <summary>
        /// 一条拆装信息（DismantlingID）
        /// </summary>
        private string DismantlingDetail(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            // Restricted to the login community, so an ID from another community returns an empty
            // table.
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query("SELECT * FROM view_HSPR_Dismantling_Filter WHERE DismantlingID = @DismantlingID AND CommID = @CommID",
                new SqlParameter("@DismantlingID", AppGlobal.StrToLong(RowText(row, "DismantlingID"))), new SqlParameter("@CommID", AppGlobal.StrToInt(Bp.LoginCommID))).Tables[0];
            return JSONHelper.FromDataTable(dt);
        }

        /// <summary>
        /// 一条拆装信息的明细列表
        /// </summary>
        private string DismantlingTDetail(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            // Details are tied by the numeric DismantlingID only and sorted ascending on IID.
            string strWhere = " and DismantlingID = " + AppGlobal.StrToLong(RowText(row, "DismantlingID")) + " ";
            return ViewGrid(row, "view_HSPR_DismantlingDetail_Filter", strWhere, "IID", 0, "IID");
        }

        /// <summary>
        /// 本小区的一页，新的在前：按房屋、客户（RoomID、CustID）、另加的条件 filters、
        /// 日期列 dateColumn 的起止日（请求列 dateColumn + Start、End，含当天）筛选
        /// </summary>
        private string RoomCustDayGrid(DataRow row, string filters, string dateColumn, string view, string key)
        {
            string strWhere = " and CommID = " + AppGlobal.StrToInt(Bp.LoginCommID) + " ";
            strWhere += IdFilter("RoomID", RowText(row, "RoomID")) + IdFilter("CustID", RowText(row, "CustID")) + filters;
            // For dateColumn InspDate the request columns are InspDateStart and InspDateEnd. The
            // start bound runs from 0:00:00 and the end bound through 23:59:59, so the same day as
            // start and end lists that whole day.
            strWhere += DateFilter(dateColumn, ">=", RowText(row, dateColumn + "Start"), " 0:00:00") + DateFilter(dateColumn, "<=", RowText(row, dateColumn + "End"), " 23:59:59");
            // The list is sorted on the key column, not on the date column.
            return ViewGrid(row, view, strWhere, key, 1, key);
        }

        private static string IdFilter(string column, string value)
        {
            // A non-empty value is parsed to a long, so the clause compares against a numeric
            // literal.
            return value == "" ? "" : " and " + column + " = " + AppGlobal.StrToLong(value) + " ";
        }

        private static string DateFilter(string column, string op, string value, string time)
        {
            // The value is normalised by StrDateToDate before the time of day is appended.
            return value == "" ? "" : " and " + column + " " + op + " '" + AppGlobal.StrDateToDate(value) + time + "' ";
        }
    }
}
