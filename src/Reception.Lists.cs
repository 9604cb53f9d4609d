/*
 * Paged lists and staff pickers for the incident reception screens, all read from the login
 * database. Each list method passes its view and key to CutPage, which hands them to
 * BaseGetData.GetList. The staff methods build a role subquery and a community condition as SQL
 * text, while the values go in as parameters in Dpar. RoleUsers then wraps these in one query.
 */
using System.Data;
using KernelDev.DataAccess;

namespace Libraries
{
    // 报事接待: 各分页列表与人员列表
    public partial class Reception
    {
        #region 分页查询
        // 任务视图别名为 A (条件里有 TaskCode=A.TaskCode、ReceCode=A.ReceCode)
        private DataSet CutPage(string View, string Key, out int PageCount, out int Counts, string StrCondition
            , int PageIndex, int PageSize, string SortField, int Sort, string Fields)
        {
            // The view gets the alias A, so the caller's StrCondition and Fields can refer to
            // columns as A.x. Key is the column GetList pages on, and Sort takes 0 for ascending
            // or 1 for descending.
            return BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, View + " AS A", Key, Fields);
        }

        /// <summary>任务</summary>
        public DataSet GetTaskList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string Fields)
        {
            // The task lists differ only in the view they read, and all of them page on TaskCode.
            return CutPage("View_Incident_Task_Filter", "TaskCode", out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, Fields);
        }

        /// <summary>任务进度 (任务及其处理记录)</summary>
        public DataSet GetTaskProcessList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string Fields)
        {
            return CutPage("View_Incident_TaskProcess_Filter", "TaskCode", out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, Fields);
        }

        /// <summary>回访退回的任务</summary>
        public DataSet GetReturnReplyList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string Fields)
        {
            return CutPage("View_Incident_TaskReturnReply_Filter", "TaskCode", out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, Fields);
        }

        /// <summary>回访不成功的任务 (带最后回访日期、回访次数)</summary>
        public DataSet GetLostVistTaskList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string Fields)
        {
            return CutPage("View_Incident_TaskLostVisit_Filter", "TaskCode", out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, Fields);
        }

        /// <summary>客户的报事接待记录</summary>
        public DataSet GetCustomerReceList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string Fields)
        {
            // This view pages on Id instead of TaskCode.
            return CutPage("View_Incident_CustomerRece_Filter", "Id", out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, Fields);
        }

        /// <summary>报事接待</summary>
        public DataSet GetReceptionList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string Fields)
        {
            return CutPage("View_Incident_Reception_Filter", "ReceCode", out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, Fields);
        }

        /// <summary>常用语</summary>
        public DataSet GetUsualInfoList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort)
        {
            // Reads the table directly and returns all columns, so the caller gives no field list.
            return CutPage("Tb_Incident_Usual", "UsualCode", out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, "*");
        }
        #endregion

        #region 人员
        // 持有 roleSql 所列系统岗位、且在 commSql 所限小区有权限的在职用户
        private DataTable RoleUsers(string roleSql, string commSql, DbParamters Dpar)
        {
            // roleSql and commSql are pasted into the SQL as text, and their @ values must already
            // be in Dpar. DISTINCT folds the repeats that the role and community joins create, so
            // one row is returned per user. A null IsDelete counts as not deleted.
            Dpar.CommandText = "SELECT DISTINCT A.UserCode,A.UserName,A.DepName FROM view_Sys_User_Filter AS A"
                + " INNER JOIN view_Sys_UserRole_Filter2 AS B ON A.UserCode=B.UserCode"
                + " INNER JOIN view_Sys_User_RoleData_Filter AS C ON A.UserCode=C.UserCode"
                + " WHERE ISNULL(A.IsDelete,0)=0 AND B.SysRoleCode IN (" + roleSql + ") AND " + commSql
                + " ORDER BY A.DepName";
            return new DataAccess(Bp.LoginSQLConnStr).DataTable(Dpar);
        }

        /// <summary>
        /// 可分派报事原因 (逗号分隔) 的分派人: 报事原因岗位中交付后 bf、交付前 af 的岗位
        /// </summary>
        public DataTable GetAssignUserList(string ReasonCodeList, string RoomState, int CommID)
        {
            DbParamters Dpar = new DbParamters();
            // A room state of exactly "已交付" selects the bf roles. Any other text, including an
            // empty one, selects the af roles.
            Dpar.Add("TypeCode", RoomState == "已交付" ? "bf" : "af");
            Dpar.Add("ReasonCodeList", ReasonCodeList);
            Dpar.Add("CommID", CommID);
            // CHARINDEX tests whether a role's ReasonCode occurs anywhere in the comma list text,
            // rather than comparing against each item.
            return RoleUsers("SELECT RoleCode FROM Tb_Incident_ReasonRole WHERE TypeCode=@TypeCode AND ISNULL(IsDelete,0)=0"
                + " AND CHARINDEX(ReasonCode,@ReasonCodeList)>0", "C.CommID=@CommID", Dpar);
        }

        /// <summary>
        /// 责任级别的人员: 该级别所设岗位的用户, 限客户所在小区且在登录角色可见的小区
        /// </summary>
        public DataTable GetTaskLevelUserList(string TaskLevelCode, string LoginRoles, string CustHoldID)
        {
            DbParamters Dpar = new DbParamters();
            Dpar.Add("TaskLevelCode", TaskLevelCode);
            Dpar.Add("LoginRoles", LoginRoles);
            // CustHoldID arrives as text and is bound as a long.
            Dpar.Add("CustHoldID", AppGlobal.StrToLong(CustHoldID));
            // Both community conditions must hold: the user's community must be one where the
            // household is, and also one visible to a login role.
            return RoleUsers("SELECT R.RoleCode FROM Tb_Incident_TaskLevelReason AS L INNER JOIN Tb_Incident_TaskLevelRole AS R ON L.RdCode=R.RdCode"
                + " WHERE L.TaskCode=@TaskLevelCode AND ISNULL(L.IsDelete,0)=0 AND ISNULL(R.IsDelete,0)=0",
                "C.CommID IN (SELECT CommID FROM Tb_HSPR_Household WHERE HoldID=@CustHoldID)"
                + " AND C.CommID IN (SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,@LoginRoles)>0)", Dpar);
        }

        /// <summary>
        /// 任务历次协商升级的级别与协商、抄送、通知人员 (新的在前)
        /// </summary>
        public DataTable GetTaskLevelHistoryUserList(string TaskCode)
        {
            DbParamters Dpar = new DbParamters();
            Dpar.CommandText = "SELECT ProcessCode,TaskLevelCode,NegotiationCode,Negotiation,CCCode,CC,NegotiationNoticeUserCode,NegotiationNoticeUser,"
                + "NegotiationStartUser,NegotiationStartDate,ProcessDate FROM Tb_Incident_TaskProcess"
                + " WHERE TaskCode=@TaskCode AND BussType=@BussType ORDER BY ProcessDate DESC";
            Dpar.Add("TaskCode", TaskCode);
            // BussType limits the rows to 协商升级 process records; other process kinds are left out.
            Dpar.Add("BussType", ProcessState.协商升级);
            return new DataAccess(Bp.LoginSQLConnStr).DataTable(Dpar);
        }
        #endregion
    }
}
