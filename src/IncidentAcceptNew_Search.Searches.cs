using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace Libraries
{
    // 报事查询: 按报事状态分的各查询 (查询视图 view_HSPR_IncidentNewJH_Search_Filter, 条件同回访查询)
    public partial class IncidentAcceptNew_Search
    {
        /// <summary>
        /// Builds the filtered incident lists. Each state search adds a state fragment to the
        /// shared IncidentFilter and pages this view through Grid. IncidentFilter reads the first
        /// request row through Field and Cell. It turns the EqualFields, LikeFields and DateFields
        /// tables into " and ..." clauses, and a "name:column" entry maps a request column onto a
        /// differently named view column. Grid clamps page and rows, calls BaseGetData.GetList with
        /// the sort column and key, and returns EasyUI JSON. Two methods instead run parameterized
        /// queries directly: one lists the view's columns, and one checks assigned posts.
        /// </summary>
        private const string SearchView = "view_HSPR_IncidentNewJH_Search_Filter";

        // 表非正常关闭审核中的报事不在列表中
        private const string NotInCloseAudit = " and IncidentID not in (select IncidentID from Tb_HSPR_IncidentUnnormalClose where AuditState = '审核中') ";

        // 等值条件: 请求列名[:视图列名]
        private static readonly string[] EqualFields = { "IncidentNum", "CoordinateNum", "IncidentSource", "IncidentPlace", "Duty", "IsTouSu",
            "hiInfoSource:IncidentMode", "RegionSNum", "BuildSNum", "RoomID", "CustID", "Phone", "RegionalPlace",
            "AdmiMan", "DispMan", "DealMan", "CloseMan", "ReplyMan", "ServiceQuality" };

        // 包含条件: 请求列名[:视图列名]
        private static readonly string[] LikeFields = { "RoomSign", "CustName", "CustNames:CustName", "UserName", "RoleNames:UserName" };

        // 日期范围 (DateRange) 的列
        private static readonly string[] DateFields = { "IncidentDate", "ReserveDate", "ReceivingDate", "DispDate", "ArriveData", "MainEndDate", "CloseTime", "ReplyDate" };

        // 下拉框的提示文字, 等于不选
        private static readonly string[] Placeholders = { "报事来源", "报事位置", "报事责任", "投诉", "全部" };

        // 请求列的值 (去两端空白), 没有该列时为空串
        private static string Cell(DataRow dr, string Name)
        {
            // Columns.Contains keeps a missing column from throwing, and a DBNull cell becomes ""
            // through ToString.
            return dr.Table.Columns.Contains(Name) ? dr[Name].ToString().Trim() : "";
        }

        // 请求的值: IsMore 不为 0 (用 "更多条件" 一栏) 时先取该栏的 Name + "1" 列, 为空时取 Name 列
        private static string Field(DataRow dr, string Name)
        {
            // Example: with IsMore=1, Duty1 empty and Duty="A", the result is "A". With IsMore=1
            // and Duty1="B", it is "B". A missing or non-numeric IsMore counts as 0, and then only
            // Duty is read.
            string v = AppGlobal.StrToInt(Cell(dr, "IsMore")) != 0 ? Cell(dr, Name + "1") : "";
            return v != "" ? v : Cell(dr, Name);
        }

        /// <summary>
        /// 报事的公共查询条件: 未删除、登录小区, 及请求中填写的各项
        /// </summary>
        private string IncidentFilter(DataRow dr)
        {
            // Every clause begins with " and ", so the fragments can be joined in any order and
            // state fragments can follow.
            StringBuilder w = new StringBuilder(" and isnull(IsDelete,0) = 0");
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            // A login community id of 0 or a non-numeric id drops the community clause here,
            // whereas Records always adds one.
            if (CommID != 0)
                w.Append(" and CommID = " + CommID);
            foreach (string f in EqualFields)
            {
                string[] n = f.Split(':');
                string v = Field(dr, n[0]);
                // Column names come only from the fixed tables above. Request values go inside
                // quotes after SqlText.
                if (v != "" && Array.IndexOf(Placeholders, v) < 0)
                    w.Append(" and " + n[n.Length - 1] + " = '" + SqlText(v) + "'");
            }
            foreach (string f in LikeFields)
            {
                string[] n = f.Split(':');
                string v = Field(dr, n[0]);
                // ToWildcard brackets [, % and _ first, so they match literally. For example, "5%"
                // searches for the pattern %5[%]%.
                if (v != "")
                    w.Append(" and " + n[n.Length - 1] + " like '%" + SqlText(AppGlobal.ToWildcard(v)) + "%'");
            }
            // Brackets, commas and quotes are trimmed from both ends only, so "[3,7]" becomes
            // "3,7" before it goes to SqlNumberList.
            string BigCorpTypeID = Field(dr, "BigCorpTypeID").Trim('[', ']', ',', '\'', '"');
            // The text "报事类别" is the category dropdown's prompt and counts as no selection.
            if (BigCorpTypeID != "" && BigCorpTypeID != "报事类别")
                w.Append(" and BigCorpTypeID in (" + SqlNumberList(BigCorpTypeID) + ")");
            // DrFees "1" keeps only incidents with an amount due, and "0" keeps only those without
            // one. Any other value adds nothing.
            string DrFees = Field(dr, "DrFees");
            if (DrFees == "1")
                w.Append(" and isnull(DueAmount,0) > 0");
            else if (DrFees == "0")
                w.Append(" and isnull(DueAmount,0) = 0");
            // All eight date ranges are tried, and each adds clauses only where its bound columns
            // are filled.
            foreach (string d in DateFields)
                w.Append(DateRange(dr, d));
            return w.ToString();
        }

        // 日期范围条件: 请求列 Name1 (含) 至 Name2 (不含)
        private static string DateRange(DataRow dr, string Name)
        {
            string w = "";
            // Example: with only CloseTime2 filled, the result is " and CloseTime < '...'". With
            // neither bound filled, it is empty. A plain day given as Name2 excludes that whole
            // day.
            if (Cell(dr, Name + "1") != "")
                w += " and " + Name + " >= '" + SqlText(Cell(dr, Name + "1")) + "'";
            if (Cell(dr, Name + "2") != "")
                w += " and " + Name + " < '" + SqlText(Cell(dr, Name + "2")) + "'";
            return w;
        }

        // 一页 (新的在前), EasyUI 表格 JSON; page、rows 缺省为 1、20
        private string Grid(DataRow dr, string Where, string SortField, string View, string Key)
        {
            // A missing or non-numeric page or rows value parses to 0 and falls back to 1 or 20.
            // For example, page=0 and rows=-5 give page 1 of 20 rows.
            int page = AppGlobal.StrToInt(Cell(dr, "page"));
            int rows = AppGlobal.StrToInt(Cell(dr, "rows"));
            return Grid(page < 1 ? 1 : page, rows < 1 ? 20 : rows, Where, SortField, View, Key);
        }

        /// <summary>
        /// Overload with explicit paging, shared by the request-driven overload and
        /// GetPrimaryDBList.
        /// </summary>
        private string Grid(int page, int rows, string Where, string SortField, string View, string Key)
        {
            int PageCount, Counts;
            return JSONHelper.ToEasyUiGrid(BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, Where, page, rows, SortField, 1, View, Key));
        }

        // 某状态的报事 (State 为 " and ..." 形式)
        private string Search(DataTable Data, string State, string SortField)
        {
            // The shared filter comes first, then the state fragment, and rows are keyed on
            // IncidentID.
            DataRow dr = Data.Rows[0];
            return Grid(dr, IncidentFilter(dr) + State, SortField, SearchView, "IncidentID");
        }

        /// <summary>
        /// 报事池: 在主库 (登录库) 上查询, 新报的在前
        /// </summary>
        private string GetPrimaryDBList(int page, int rows, string Where)
        {
            // Takes the caller's Where as it is, without IncidentFilter, and sorts by
            // IncidentDate.
            return Grid(page, rows, Where, "IncidentDate", SearchView, "IncidentID");
        }

        /// <summary>报事查询 (全部状态)</summary>
        private string IncidentSearch(DataTable Data)
        {
            return Search(Data, "", "IncidentDate");
        }

        /// <summary>口头派工中的报事</summary>
        private string IncidentVerbalSearch(DataTable Data)
        {
            return Search(Data, " and DispType = 3 and isnull(DealState,0) = 0", "DispDate");
        }

        /// <summary>口头派工后处理人尚未接收、待推送的报事</summary>
        private string IncidentVerbalPushSearch(DataTable Data)
        {
            // Narrows IncidentVerbalSearch to rows with no ReceivingDate.
            return Search(Data, " and DispType = 3 and isnull(DealState,0) = 0 and ReceivingDate is null", "DispDate");
        }

        /// <summary>口头派工已补录处理结果 (已完成未关闭) 的报事</summary>
        private string IncidentSupplementarySearch(DataTable Data)
        {
            // DealState = 1 is compared directly, so a NULL DealState is excluded here. The
            // pending searches use isnull(DealState,0) = 0 to count NULL as not done.
            return Search(Data, " and DispType = 3 and DealState = 1 and isnull(IsClose,0) = 0", "MainEndDate");
        }

        /// <summary>书面派工 (派工单、协调单) 处理中的报事</summary>
        private string IncidentWrittenSearch(DataTable Data)
        {
            return Search(Data, " and DispType in (1,2) and isnull(DealState,0) = 0", "DispDate");
        }

        /// <summary>已关闭的报事</summary>
        private string IncidentCloseSearch(DataTable Data)
        {
            return Search(Data, " and IsClose = 1", "CloseTime");
        }

        /// <summary>有费用的报事</summary>
        private string IncidentFees(DataTable Data)
        {
            return Search(Data, " and isnull(DueAmount,0) > 0", "IncidentDate");
        }

        /// <summary>被催办过的未关闭报事</summary>
        private string IncidentReminderList(DataTable Data)
        {
            // The subquery looks at reminder rows in every community. The community limit comes
            // only from IncidentFilter.
            return Search(Data, " and isnull(IsClose,0) = 0 and IncidentID in (select IncidentID from Tb_HSPR_IncidentRemindersInfo where isnull(IsDelete,0) = 0)", "IncidentDate");
        }

        /// <summary>有转交记录的报事</summary>
        private string IncidentTransmitSearch(DataTable Data)
        {
            return Search(Data, " and IncidentID in (select IncidentID from Tb_HSPR_IncidentTransmit)", "IncidentDate");
        }

        /// <summary>可取消完成的报事: 已完成未关闭</summary>
        private string IncidentCancelFinish(DataTable Data)
        {
            return Search(Data, " and DealState = 1 and isnull(IsClose,0) = 0", "MainEndDate");
        }

        /// <summary>可取消完成的报事, 不含非正常关闭审核中的</summary>
        private string IncidentCancelFinishNew(DataTable Data)
        {
            // Same fragment as IncidentCancelFinish plus NotInCloseAudit.
            return Search(Data, " and DealState = 1 and isnull(IsClose,0) = 0" + NotInCloseAudit, "MainEndDate");
        }

        /// <summary>可取消关闭的报事: 已关闭未回访</summary>
        private string IncidentCancelColsed(DataTable Data)
        {
            return Search(Data, " and IsClose = 1 and ReplyDate is null", "CloseTime");
        }

        /// <summary>可取消关闭的报事, 不含非正常关闭审核中的</summary>
        private string IncidentCancelColsedNew(DataTable Data)
        {
            // Same fragment as IncidentCancelColsed plus NotInCloseAudit.
            return Search(Data, " and IsClose = 1 and ReplyDate is null" + NotInCloseAudit, "CloseTime");
        }

        /// <summary>
        /// 打印空白派工单的报事: 请求 IncidentIDs (逗号分隔) 所列的, 没有时为已派工未完成的
        /// </summary>
        private string IncidentPrintBlankList(DataTable Data)
        {
            string IncidentIDs = Cell(Data.Rows[0], "IncidentIDs");
            // A given id list replaces the state clause, but IncidentFilter still applies, so
            // listed incidents that are deleted or in another community drop out. Results are
            // sorted by IncidentNum.
            return Search(Data, IncidentIDs != "" ? " and IncidentID in (" + SqlNumberList(IncidentIDs) + ")"
                : " and isnull(DispType,0) > 0 and isnull(DealState,0) = 0", "IncidentNum");
        }

        /// <summary>
        /// 查询视图的列 (field), 供页面动态生成表格列
        /// </summary>
        private string GetDynamicsColumn(DataTable Data)
        {
            // The view name is passed as a parameter to OBJECT_ID. Rows come back in column_id
            // order, one {field: name} object per column.
            DataTable dt = new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLConnStr).Query(
                "SELECT name AS field FROM sys.columns WHERE object_id = OBJECT_ID(@View) ORDER BY column_id",
                new SqlParameter("@View", SearchView)).Tables[0];
            return JSONHelper.FromDataTable(dt);
        }

        /// <summary>
        /// 登录用户在登录小区是否有分派岗位 (给出 IncidentID 时为该报事类别的分派岗位): "true" / "false"
        /// </summary>
        private string JudeAssignedPost(DataTable Data)
        {
            // An empty IncidentID drops the category clause. @IncidentID is still passed, as 0
            // from StrToLong, and the SQL then does not refer to it.
            string IncidentID = Cell(Data.Rows[0], "IncidentID");
            string sql = "SELECT COUNT(1) FROM View_HSPR_IncidentTypeAssignedPostUser WHERE CommID = @CommID AND UserCode = @UserCode";
            if (IncidentID != "")
                sql += " AND CorpTypeID IN (SELECT CorpTypeID FROM Tb_HSPR_IncidentAcceptType WHERE IncidentID = @IncidentID)";
            DataTable dt = new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql,
                new SqlParameter("@CommID", AppGlobal.StrToInt(Bp.LoginCommID)),
                new SqlParameter("@UserCode", Bp.LoginUserCode),
                new SqlParameter("@IncidentID", AppGlobal.StrToLong(IncidentID))).Tables[0];
            // Any count above zero gives "true". An empty result or a zero count gives "false".
            return (dt.Rows.Count > 0 && AppGlobal.StrToInt(dt.Rows[0][0].ToString()) > 0) ? "true" : "false";
        }
    }
}
