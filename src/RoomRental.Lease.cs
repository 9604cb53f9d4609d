/*
 * Serves the lease screens: batch fee calculation over several contracts, paged lists of tenant
 * stays, expiring leases, stay history and owner rooms for sale, and move-out of expired stays.
 * The list methods build a where fragment of " and ..." clauses, mostly through LeaseCustWhere,
 * LikeFilter and EqualFilter, and hand it to ViewGrid, which pages a view into an EasyUI grid.
 * Most methods read only the first request row, while CustomerLeaseExpire walks every row of
 * AllData or of the request. Non-grid answers are "true|" or "false|" followed by a message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;
using TypeRule;

namespace Libraries
{
    /// <summary>
    /// 租赁管理：批量计算合同费用、客户租赁与到期退租、租户入住历史、销售房号
    /// </summary>
    public partial class RoomRental : PubInfo
    {
        /// <summary>
        /// 批量计算合同费用：ContIDs（逗号分隔）中每份合同按 LeaseConFeesCalc 计算，答成功份数与各失败原因
        /// </summary>
        private string BatchLeaseConFeesCalc(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            int done = 0;
            string failed = "";
            // Splitting drops empty entries, so stray commas do not start a calculation for a
            // blank ID.
            foreach (string id in ToIdList(RowText(row, "ContIDs")).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Each contract gets its own one-row table holding only ContID, so a "false|"
                // answer for one contract does not stop the rest.
                DataTable one = new DataTable();
                one.Columns.Add("ContID", typeof(string));
                one.Rows.Add(id);
                string ret = LeaseConFeesCalc(one);
                // Any answer not starting with "true|" counts as a failure, and the text after the
                // first '|' becomes its reason. "false|no settings" for contract 7 appends a line
                // break, the ID 7 and "no settings". With no '|', IndexOf gives -1 and the whole
                // text is kept.
                if (ret.StartsWith("true|"))
                    done++;
                else
                    failed += "<br>合同 " + id + "：" + ret.Substring(ret.IndexOf('|') + 1);
            }
            // The no-contract message appears only when nothing ran at all. One failure among
            // several successes still gives "false|" together with the success count.
            if (done == 0 && failed == "")
                return "false|没有选择合同";
            return (failed == "" ? "true|" : "false|") + "合同费用计算成功 " + done + " 份" + failed;
        }

        /// <summary>
        /// 客户租赁列表：本小区未删除的租户入住
        /// </summary>
        private string CustomerLeaseList(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            // Deleted stays are hidden, and a NULL IsDelete counts as not deleted.
            return ViewGrid(row, "view_HSPR_Customer_LeaseFilter", LeaseCustWhere(row) + " and isnull(IsDelete,0) = 0 ", "ChargeTime", 1, "LiveID");
        }

        /// <summary>
        /// 租赁到期列表：在租、结束日在今天起 AdvanceDay 天之内（含已过期）的租户入住，先到期的在前
        /// </summary>
        private string CustomerLeaseExpireList(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            // AdvanceDay is parsed to an int before it enters the text. With AdvanceDay 30, every
            // active stay ending within 30 days of now, or already ended, is listed.
            string strWhere = LeaseCustWhere(row) + " and isnull(IsDelete,0) = 0 and IsActive = 1 and EndDate <= dateadd(day, " + AppGlobal.StrToInt(RowText(row, "AdvanceDay")) + ", getdate()) ";
            return ViewGrid(row, "view_HSPR_Customer_LeaseFilter", strWhere, "EndDate", 0, "LiveID");
        }

        /// <summary>
        /// 租赁到期退租：所选入住（AllData 的各行，没有时为请求行）置为不在租、已离场，再重写客户与合同的房号
        /// </summary>
        private string CustomerLeaseExpire(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            // When the request carries AllData, its JSON array replaces the request table.
            // Otherwise the request's own rows are the stays to end.
            DataTable rows = Data.Columns.Contains("AllData") ? JSONHelper.JsonToDataTable(row["AllData"].ToString()) : Data;
            // Without a LiveID column there is nothing to identify, so the call stops before
            // touching the database.
            if (rows.Rows.Count == 0 || !rows.Columns.Contains("LiveID"))
                return "false|没有可退租的记录";
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            try
            {
                // All stays are closed first; the customer and contract room text is rebuilt
                // afterwards, row by row. There is no transaction, so an exception partway leaves
                // the stays already updated closed, while the caller gets the failure message.
                using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
                {
                    foreach (DataRow dr in rows.Rows)
                        conn.Execute("UPDATE Tb_HSPR_CustomerLive SET IsActive = 0, IsDelLive = 1 WHERE LiveID = @LiveID", new { LiveID = AppGlobal.StrToLong(dr["LiveID"].ToString()) });
                }
                foreach (DataRow dr in rows.Rows)
                {
                    // Each rebuild runs only if the rows carry that column at all, CustID for
                    // customers and LeaseContID for contracts.
                    if (rows.Columns.Contains("CustID"))
                        Customer_UpdateRoomSigns(CommID, AppGlobal.StrToLong(dr["CustID"].ToString()), Bp.LoginSQLConnStr);
                    if (rows.Columns.Contains("LeaseContID"))
                        LeaseContract_UpdateRoomSigns(CommID, AppGlobal.StrToLong(dr["LeaseContID"].ToString()), Bp.LoginSQLConnStr);
                }
                return "true|退租成功";
            }
            catch
            {
                return "false|退租失败";
            }
        }

        /// <summary>
        /// 客户租赁历史列表
        /// </summary>
        private string CustomerLeaseHisList(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            return ViewGrid(row, "view_HSPR_Customer_LeaseHisFilter", LeaseCustWhere(row), "ChargeTime", 1, "LiveID");
        }

        /// <summary>
        /// 合同的租户入住历史（续租、换房留下的记录）
        /// </summary>
        private string LeaseCustomerLiveHis(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            // ContID is parsed to a number before it enters the text. Only tenant stays (LiveType
            // Client) of that contract are listed, with sort 1 on LiveID.
            string strWhere = " and LeaseContID = " + AppGlobal.StrToLong(RowText(row, "ContID")) + " and LiveType = " + TWLiveType.Client + " ";
            strWhere += LikeFilter("RoomSign", RowText(row, "RoomSign"));
            return ViewGrid(row, "view_HSPR_CustomerLive_HisFilter", strWhere, "LiveID", 1, "LiveID");
        }

        /// <summary>
        /// 销售房号列表：业主房屋，没有房号条件时按楼宇、单元、楼层筛选，再按房号、房名、房屋状态
        /// </summary>
        private string SaleRoomList(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            // Rooms with IsSplitUnite 1 or 3 are left out. A NULL IsSplitUnite also fails both
            // tests in SQL and drops the room.
            string strWhere = " and IsDelete = 0 and CommID = " + AppGlobal.StrToInt(Bp.LoginCommID) + " and IsSplitUnite <> 1 and IsSplitUnite <> 3 and LiveType = " + TWLiveType.Owner + " ";
            string RoomSign = RowText(row, "RoomSign");
            // A typed RoomSign overrides building, unit and floor, so it finds the room in any
            // building.
            if (RoomSign == "")
            {
                // BuildSNum falls back to HBuildSNum when it is empty.
                string BuildSNum = RowText(row, "BuildSNum") != "" ? RowText(row, "BuildSNum") : RowText(row, "HBuildSNum");
                strWhere += EqualFilter("BuildSNum", BuildSNum) + EqualFilter("UnitSNum", RowText(row, "UnitSNum")) + EqualFilter("FloorSNum", RowText(row, "FloorSNum"));
            }
            strWhere += LikeFilter("RoomSign", RoomSign) + LikeFilter("RoomName", RowText(row, "RoomName"));
            int RoomState = AppGlobal.StrToInt(RowText(row, "RoomState"));
            // Only a positive RoomState narrows the list.
            if (RoomState > 0)
                strWhere += " and RoomState = " + RoomState + " ";
            return ViewGrid(row, "view_HSPR_Room_SaleFilter", strWhere, "RoomID", 0, "RoomID");
        }

        /// <summary>
        /// 租户入住列表的共同条件：本小区租户，客户名称、房号、电话、手机模糊查询
        /// </summary>
        private string LeaseCustWhere(DataRow row)
        {
            // Every tenant list starts from the login community and tenant stays. Each of the four
            // search fields adds a like clause only when it is filled in.
            string strWhere = " and CommID = " + AppGlobal.StrToInt(Bp.LoginCommID) + " and LiveType = " + TWLiveType.Client + " ";
            foreach (string col in new[] { "CustName", "RoomSign", "FixedTel", "MobilePhone" })
                strWhere += LikeFilter(col, RowText(row, col));
            return strWhere;
        }

        private static string LikeFilter(string column, string value)
        {
            // The value goes through ChkStr and ToWildcard and is wrapped in % for a contains
            // match.
            return value == "" ? "" : " and " + column + " like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(value)) + "%' ";
        }

        private static string EqualFilter(string column, string value)
        {
            // Exact match on the quoted value after ChkStr.
            return value == "" ? "" : " and " + column + " = '" + AppGlobal.ChkStr(value) + "' ";
        }

        /// <summary>
        /// 视图 view 中满足条件的一页（请求行的 page、rows），EasyUI 表格
        /// </summary>
        private string ViewGrid(DataRow row, string view, string strWhere, string sortField, int sort, string key)
        {
            int total, totalPage;
            // The where fragment is stored in LoginExcelSQL for every list that passes through
            // here, replacing the one stored by the previous list.
            Bp.LoginExcelSQL = strWhere;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalPage, strWhere, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), sortField, sort, view, key);
            return JSONHelper.ToEasyUiGrid(ds);
        }
    }
}
