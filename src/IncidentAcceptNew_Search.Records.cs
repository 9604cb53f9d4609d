/*
 * Reads the record tables that hang off incidents (close and reply go-backs, replies, forwards,
 * transmits, KPI entries and reminders) for grid pages. Each listing method is a one-line call to
 * Records with a table, its date column, its key column, whether one incident must be named, and
 * an optional extra clause. Records builds a " and ..." fragment from the first request row. It
 * then hands that fragment to Grid in the Searches part of this class, which pages the rows, sorts
 * them on the date column and returns them as EasyUI JSON.
 */
using System.Data;

namespace Libraries
{
    // 报事查询: 报事的各项记录 (关闭退单、回访、回访退单、转发、转交、考核、催办)
    public partial class IncidentAcceptNew_Search
    {
        /// <summary>
        /// 登录小区的记录表 Table, 按 DateField 新的在前: OneIncident 时为请求 IncidentID 那条报事的
        /// (没有或不是数字时为空表), 否则为全小区的, 可按请求的 IncidentID 与 DateField1、DateField2 筛选
        /// </summary>
        private string Records(DataTable Data, string Table, string DateField, string Key, bool OneIncident, string Where = "")
        {
            // Only the first row of the request table is read, and an empty request table makes
            // Rows[0] throw.
            DataRow dr = Data.Rows[0];
            // Every record query is pinned to the login community. StrToInt gives 0 for a missing
            // or non-numeric id, and the filter then becomes CommID = 0.
            Where += " and CommID = " + AppGlobal.StrToInt(Bp.LoginCommID);
            string IncidentID = Cell(dr, "IncidentID");
            // With OneIncident the IncidentID clause is added even when the request gave none.
            // Otherwise it is added only when an id was given, so the community-wide lists can
            // still be narrowed to one incident.
            if (OneIncident || IncidentID != "")
                Where += " and IncidentID = " + SqlNumber(IncidentID);
            // The same date column is the range filter (DateField1 inclusive, DateField2
            // exclusive) and the sort column passed to Grid.
            return Grid(dr, Where + DateRange(dr, DateField), DateField, Table, Key);
        }

        /// <summary>报事的关闭退单记录</summary>
        private string SelectCloseBackList(DataTable Data)
        {
            return Records(Data, "Tb_HSPR_IncidentCloseGoBack", "CloseGoBackTime", "GoBackIID", true);
        }

        /// <summary>报事的回访记录</summary>
        private string SelectReplyList(DataTable Data)
        {
            // Replies and reminders also skip soft-deleted rows. The other record tables get no
            // IsDelete clause.
            return Records(Data, "Tb_HSPR_IncidentReply", "ReplyDate", "IID", true, " and isnull(IsDelete,0) = 0");
        }

        /// <summary>报事的回访退单记录</summary>
        private string SelectReplyBackList(DataTable Data)
        {
            return Records(Data, "Tb_HSPR_IncidentReplyGoBack", "ReplyGoBackTime", "ReplyGoBackIID", true);
        }

        /// <summary>报事的转发记录</summary>
        private string SelectForwardList(DataTable Data)
        {
            return Records(Data, "Tb_HSPR_IncidentForward", "ForwardDate", "ForwardID", true);
        }

        /// <summary>小区的转发记录</summary>
        private string SelectForwardListNew(DataTable Data)
        {
            // Reads the same table as SelectForwardList, but OneIncident is false, so it lists the
            // whole community unless an IncidentID is sent.
            return Records(Data, "Tb_HSPR_IncidentForward", "ForwardDate", "ForwardID", false);
        }

        /// <summary>报事的转交记录</summary>
        private string SelectTransmitList(DataTable Data)
        {
            return Records(Data, "Tb_HSPR_IncidentTransmit", "TransmitDate", "TransmitID", true);
        }

        /// <summary>小区的转交记录</summary>
        private string IncidentTransmitSearchNew(DataTable Data)
        {
            // Community-wide counterpart of SelectTransmitList on the same table and columns.
            return Records(Data, "Tb_HSPR_IncidentTransmit", "TransmitDate", "TransmitID", false);
        }

        /// <summary>报事的考核 (KPI) 记录</summary>
        private string SelectKPIList(DataTable Data)
        {
            return Records(Data, "Tb_HSPR_IncidentKPI", "KPIDate", "KPIID", true);
        }

        /// <summary>小区的催办记录</summary>
        private string IncidentReminderListNew(DataTable Data)
        {
            return Records(Data, "Tb_HSPR_IncidentRemindersInfo", "RemindersDate", "InfoID", false, " and isnull(IsDelete,0) = 0");
        }
    }
}
