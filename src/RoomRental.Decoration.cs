/*
 * Saves, deletes and lists the three tables of a single-household renovation group: the group
 * itself, its members and its material suppliers. Every save goes through SaveDecorationRow, which
 * builds an INSERT or an UPDATE from those columns of a fixed list that the request row carries.
 * Every delete goes through DelDecorationRows with a fixed statement bound to @ID and @CommID.
 * Member and supplier lists are paged by DecorationID through DecorationChildGrid. Request values
 * are read with RowText, so an absent column counts the same as an empty one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using HM.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 装修组（单户装修）：装修组、装修组成员、装修材料供应商
    /// </summary>
    public partial class RoomRental : PubInfo
    {
        /// <summary>
        /// Columns a save may write. ID, CommID and the add/edit user and date columns are set by
        /// SaveDecorationRow itself and must stay out of these lists, or the INSERT would name them
        /// twice.
        /// </summary>
        private static readonly string[] DecorationCols = { "RoomID", "CustID", "TeamName", "Principal", "PrincipalPhone", "CompanyName", "BeginDate", "EndDate", "Memo" };
        /// <summary>
        /// Member and supplier rows point at their group through DecorationID, which is what
        /// DecorationChildGrid filters on and what DelSingleDecoration clears.
        /// </summary>
        private static readonly string[] DecorationStaffCols = { "DecorationID", "StaffName", "Sex", "PaperCode", "MobilePhone", "WorkType", "Memo" };
        private static readonly string[] DecorationMaterialCols = { "DecorationID", "SupplierName", "MaterialName", "LinkMan", "MobilePhone", "Memo" };

        /// <summary>
        /// 一个装修组（ID）
        /// </summary>
        private string GetModelByIDSingleDecoration(DataRow row)
        {
            // TOP 1 keeps the answer to at most one row. An ID with no match gives an empty table,
            // which is still turned into JSON.
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query("SELECT TOP 1 * FROM View_Tb_Single_Decoration_Filter WHERE ID = @ID",
                new SqlParameter("@ID", RowText(row, "ID"))).Tables[0];
            return JSONHelper.FromDataTable(dt);
        }

        /// <summary>
        /// 添加/编辑装修组
        /// </summary>
        private string EditSingleDecoration(DataRow row)
        {
            return SaveDecorationRow(row, "Tb_Single_Decoration", DecorationCols);
        }

        /// <summary>
        /// 删除装修组，连同其成员与材料供应商
        /// </summary>
        private string DelSingleDecoration(DataRow row)
        {
            // Members and suppliers are deleted by DecorationID before the group row, all in one
            // command text. Success is judged only on the count that ExecuteSql returns.
            return DelDecorationRows(row, "DELETE Tb_Single_DecorationStaff WHERE DecorationID = @ID; DELETE Tb_Single_DecorationMaterial WHERE DecorationID = @ID;"
                + " DELETE Tb_Single_Decoration WHERE ID = @ID AND CommID = @CommID");
        }

        /// <summary>
        /// 添加/编辑装修组成员
        /// </summary>
        private string EditSingleDecorationStaff(DataRow row)
        {
            return SaveDecorationRow(row, "Tb_Single_DecorationStaff", DecorationStaffCols);
        }

        /// <summary>
        /// 装修组（DecorationID）的成员
        /// </summary>
        private string GetListSingleDecorationStaff(DataRow row)
        {
            return DecorationChildGrid(row, "Tb_Single_DecorationStaff");
        }

        /// <summary>
        /// 删除装修组成员
        /// </summary>
        private string DelSingleDecorationStaff(DataRow row)
        {
            return DelDecorationRows(row, "DELETE Tb_Single_DecorationStaff WHERE ID = @ID AND CommID = @CommID");
        }

        /// <summary>
        /// 添加/编辑装修材料供应商
        /// </summary>
        private string EditSingleDecorationMaterial(DataRow row)
        {
            return SaveDecorationRow(row, "Tb_Single_DecorationMaterial", DecorationMaterialCols);
        }

        /// <summary>
        /// 装修组（DecorationID）的材料供应商
        /// </summary>
        private string GetListSingleDecorationMaterial(DataRow row)
        {
            return DecorationChildGrid(row, "Tb_Single_DecorationMaterial");
        }

        /// <summary>
        /// 删除装修材料供应商
        /// </summary>
        private string DelSingleDecorationMaterial(DataRow row)
        {
            return DelDecorationRows(row, "DELETE Tb_Single_DecorationMaterial WHERE ID = @ID AND CommID = @CommID");
        }

        /// <summary>
        /// 保存装修组各表的一行：写请求行中有的 cols 列（空值为 NULL）。ID 为空时新增（新 ID、本小区、登记人、登记时间），
        /// 否则按 ID 修改本小区的行（修改人、修改时间）。答结果，data 为行 ID
        /// </summary>
        private string SaveDecorationRow(DataRow row, string table, string[] cols)
        {
            // Only listed columns that the request table has are written. A column the client
            // omits is left untouched on update and unset on insert; a member request carrying
            // only StaffName and Sex writes just those two.
            string[] use = cols.Where(c => row.Table.Columns.Contains(c)).ToArray();
            string id = RowText(row, "ID");
            string sql;
            // An empty or missing ID means a new row. A fresh GUID string becomes its ID and is
            // returned in data, so the caller can attach members or suppliers to it.
            if (id == "")
            {
                id = Guid.NewGuid().ToString();
                // Column names come only from the fixed lists. Each value is bound as @ plus the
                // column name, so the column list and the VALUES list follow the same order.
                sql = "INSERT INTO " + table + " (ID, CommID, AddUserID, AddDate" + string.Concat(use.Select(c => ", " + c)) + ")"
                    + " VALUES (@ID, @CommID, @UserCode, GETDATE()" + string.Concat(use.Select(c => ", @" + c)) + ")";
            }
            else
            {
                // The update matches only a row of the login community. An ID that does not exist,
                // or belongs to another community, matches nothing, so res is 0 and the save is
                // reported as failed.
                sql = "UPDATE " + table + " SET EditUserID = @UserCode, EditDate = GETDATE()" + string.Concat(use.Select(c => ", " + c + " = @" + c))
                    + " WHERE ID = @ID AND CommID = @CommID";
            }
            // Values are trimmed and blank ones are sent as DBNull, so clearing a field stores
            // NULL rather than an empty string.
            List<SqlParameter> ps = use.Select(c => new SqlParameter("@" + c, row[c].ToString().Trim() == "" ? (object)DBNull.Value : row[c].ToString().Trim())).ToList();
            ps.Add(new SqlParameter("@ID", id));
            // CommID is taken from the login, never from the request.
            ps.Add(new SqlParameter("@CommID", AppGlobal.StrToInt(Bp.LoginCommID)));
            ps.Add(new SqlParameter("@UserCode", Bp.LoginUserCode));
            int res = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql, ps.ToArray());
            // The new or existing ID goes into the data slot even when the save fails.
            return string.Format(_resultMsgTemplate, res > 0 ? "true" : "false", res > 0 ? "保存成功!" : "保存失败!", id);
        }

        /// <summary>
        /// 执行装修组各表的删除语句（@ID 为请求行的 ID，@CommID 为本小区）
        /// </summary>
        private string DelDecorationRows(DataRow row, string sql)
        {
            // Every delete statement gets the same two parameters, so a statement passed in may
            // use @ID and @CommID but no others.
            int res = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql,
                new SqlParameter("@ID", RowText(row, "ID")), new SqlParameter("@CommID", AppGlobal.StrToInt(Bp.LoginCommID)));
            return string.Format(_resultMsgTemplate, res > 0 ? "true" : "false", res > 0 ? "删除成功!" : "删除失败!", "");
        }

        /// <summary>
        /// 装修组（DecorationID）在 table 中的行，一页，先登记的在前
        /// </summary>
        private string DecorationChildGrid(DataRow row, string table)
        {
            int total, totalPage;
            string strWhere = " and DecorationID = '" + AppGlobal.ChkStr(RowText(row, "DecorationID")) + "' ";
            // page and rows are read directly rather than through RowText, so a request without
            // them throws instead of defaulting. Sort 0 on AddDate gives earliest first, as the
            // summary states.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalPage, strWhere, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "AddDate", 0, table, "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        private static string RowText(DataRow row, string column)
        {
            // A missing column and a blank value both come back as "". The empty-ID test in
            // SaveDecorationRow and the empty-value tests in the filter helpers rely on this.
            return row.Table.Columns.Contains(column) ? row[column].ToString().Trim() : "";
        }
    }
}
