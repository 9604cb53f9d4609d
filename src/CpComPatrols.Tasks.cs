/*
 * Serves the patrol and maintenance task screens: each method takes a DataRow of request
 * parameters and returns a JSON string for an EasyUI grid or tree, a "true"/"false" flag, or an
 * empty string. Most methods follow the same path. They build a SQL filter fragment from the row's
 * values, escaping each quoted value through EscapeSqlValue. They pick a per-community connection
 * with bp.GetBurstConnection and store it in the shared SQLConnStr member. They then page through
 * a view with BaseGetData.GetList and serialize the result with JSONHelper. Because SQLConnStr is
 * only reassigned when a CommId or CommID is supplied, a call without one runs against whatever
 * connection an earlier call left there. The check methods catch exceptions and return the
 * exception message in place of the flag, so callers must compare the result with "true".
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;
using System.Web;
using DBComTables.Sys;
using Newtonsoft.Json;
using DBComTables;
using Model;
using BLL;
using System.Data.SqlClient;
using DBComTables.CP;
using BOCOMSDK;
using System.Web.Script.Serialization;
using BusinessRule;
using ELBELIA.DBUtility;
using DbHelperSQL = ELBELIA.DBUtility.DbHelperSQL;

namespace Libraries
{
    public partial class CpComPatrols : PubInfo
    {

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, and maps
        /// null to an empty string; for example O'Brien becomes O''Brien. It does nothing about
        /// LIKE wildcards, so callers that build LIKE patterns run AppGlobal.ToWildcard first.
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }
       
        #region 数据表Sort  Value = Max(sort)+1

        /// <summary>
        /// 获取MaxSort
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public String GetMaxSort(DataRow Row)
        {
            // Stays empty when the row has no usable Type or the Type is not one of the three
            // handled cases, so callers get "" rather than a number in those cases.
            String MaxSort = "";
            String DataId = "";
            // ID is only used to scope the SysPointObject case to a single SysPointID; the other
            // two cases ignore it.
            if (Row.Table.Columns.Contains("ID") && Row["ID"].ToString() != "")
            {
                DataId = Row["ID"].ToString();
            }

            DataTable dt = new DataTable();

            if (Row.Table.Columns.Contains("Type") && Row["Type"].ToString() != "")
            {
                switch (Row["Type"].ToString().Trim())
                {
                    case "SysPointObject":
                        // ISNULL(MAX(Sort),0)+1 yields 1 when there are no undeleted rows, and for
                        // existing sorts 3 and 7 it yields 8. The query runs through the static
                        // DbHelperSQL, not through a per-community connection.
                        dt = DbHelperSQL.Query("SELECT (isnull(max(Sort),0)+1) as Sort FROM Tb_CP_SysPointObject WHERE ISNULL(ISDELETE,0)=0 AND SysPointID='" + EscapeSqlValue(DataId) + "'").Tables[0];
                        break;
                    case "SysPoint":
                        dt = DbHelperSQL.Query("SELECT (isnull(max(Sort),0)+1) as Sort FROM Tb_CP_SysPoint WHERE ISNULL(ISDELETE,0)=0 ").Tables[0];
                        break;
                    case "SysStandard":
                        dt = DbHelperSQL.Query("SELECT (isnull(max(Sort),0)+1) as Sort FROM Tb_CP_SysStandard WHERE ISNULL(ISDELETE,0)=0 ").Tables[0];
                        break;
                    // For an unknown Type, dt remains the empty table created above, so the row
                    // check below fails and "" is returned.
                    default:
                        break;
                }

                if (dt.Rows.Count > 0)
                {
                    MaxSort = dt.Rows[0]["Sort"].ToString();
                }
            }

            return MaxSort;
        }


        #endregion

        #region 绑定用户
        /// <summary>
        /// Builds an AND-only filter for the user picker from whichever search columns are present
        /// and non-empty, then returns one page of View_Tb_CP_SysUserFilter as EasyUI grid JSON.
        /// The row must carry page and rows columns, because both are converted without a presence
        /// check.
        /// </summary>
        private String SelUser(DataRow Row)
        {
            int Pages, Count;
            String sSQL = "";

            if (Row.Table.Columns.Contains("RoleCode") && Row["RoleCode"].ToString() != "")
            {
                // CHARINDEX makes this a substring test: a user role qualifies when its RoleCode
                // appears anywhere inside the supplied text, so 'R1' matches within 'R1,R2'.
                sSQL = sSQL + " and UserCode in (SELECT UserCode FROM dbo.Tb_Sys_UserRole WHERE CHARINDEX(RoleCode,'" + EscapeSqlValue(Row["RoleCode"].ToString()) + "')>0)";
            }
            if (Row.Table.Columns.Contains("UserName") && Row["UserName"].ToString() != "")
            {
                // ToWildcard is applied before quote doubling, so the user's text is prepared for
                // LIKE and only then escaped for the surrounding literal.
                sSQL = sSQL + " and UserName like '%" + AppGlobal.ToWildcard(Row["UserName"].ToString().Trim()).Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("LoginCode") && Row["LoginCode"].ToString() != "")
            {
                sSQL = sSQL + " and LoginCode like '%" + AppGlobal.ToWildcard(Row["LoginCode"].ToString().Trim()).Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("RoleName") && Row["RoleName"].ToString() != "")
            {
                sSQL = sSQL + " and UserRoleNames like '%" + AppGlobal.ToWildcard(Row["RoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("SysRoleName") && Row["SysRoleName"].ToString() != "")
            {
                sSQL = sSQL + " and UserSysRoleNames like '%" + AppGlobal.ToWildcard(Row["SysRoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("CkMobile") && Row["CkMobile"].ToString() != "")
            {
                // Any non-empty CkMobile value turns the mobile-only filter on; the actual value
                // is not inspected.
                sSQL += " and Isnull(isMobile,0) = 1 ";
            }
            if (Row.Table.Columns.Contains("CommID") && Row["CommID"].ToString() != "")
            {
                // Keeps users holding at least one role whose role-data rows include the given
                // community.
                sSQL = sSQL + " AND UserCode in  (SELECT ur.UserCode FROM dbo.Tb_Sys_UserRole ur LEFT JOIN dbo.Tb_Sys_RoleData sr ON sr.RoleCode = ur.RoleCode WHERE sr.CommID='" + EscapeSqlValue(Row["CommID"].ToString()) + "')";
            }
            // Pages and Count are locals here, so this method does not touch the shared PageCount
            // and Counts members that the task grids use.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out Pages, out Count, sSQL.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "UserCode", 0, "View_Tb_CP_SysUserFilter", "UserCode");
            String sjson = JSONHelper.ToEasyUiGrid(ds);
            return sjson;

        }
        #endregion 绑定用户

        #region 树形目录
        /// <summary>
        /// 菜单目录
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String DepMenuList(DataRow Row)
        {
            // This assigns the process-wide static DbHelperSQL.ConnectionString to the login
            // database. The procedure below runs through its own DbHelperSQLP instance instead.
            DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            SqlParameter[] param ={
                          new SqlParameter("@UserCode", SqlDbType.VarChar,3999),
                          new SqlParameter("@OrganCode", SqlDbType.VarChar,3999)
            };

            param[0].Value = bp.LoginUserCode;
            // An empty OrganCode is passed, so the procedure receives only the login user as its
            // filter.
            param[1].Value = "";

            DbHelperSQLP d = new DbHelperSQLP(bp.LoginSQLConnStr);
            DataTable dt = d.RunProcedure("Proc_Tb_Sys_RoleData_BuildRoleView_Comm", param, "dt").Tables[0];
            EasyUiTree eu = new EasyUiTree();
            string field = "OrganCode,CommID,ParentCode,CommType";
            // The tree nests rows by matching ParentCode to OrganCode and shows OrganName; the
            // extra field list keeps CommID and CommType on each node for the client.
            string sjson = eu.GetTreeJsonByTable(dt, "OrganCode", "OrganName", "ParentCode", "", field);
            return sjson;
        }
        #endregion

        #region 社区目录
        /// <summary>
        /// Lists communities for the community picker. It filters by organisation codes and name
        /// when given, and always restricts the list to communities the login user can see through
        /// view_Sys_User_RoleData_Filter.
        /// </summary>
        private String GetComm(DataRow Row)
        {
            StringBuilder sSql = new StringBuilder();
            string dataStr = "";
            string organCode = string.Empty;
            string commname = string.Empty;
            // Missing columns leave organCode and commname empty, which skips the matching filters
            // below.
            if (Row.Table.Columns.Contains("hiSearchOrganCode"))
            {
                organCode = Row["hiSearchOrganCode"].ToString();
            }
            if (Row.Table.Columns.Contains("searchCommname"))
            {
                commname = Row["searchCommname"].ToString();
            }

            sSql.Append(" and isnull(community.IsDelete,0)!=1");

            // The organisation codes are comma separated. Because of the IsNullOrEmpty guard, the
            // single empty element that Split produces for "" is never used.
            string[] organCodes = organCode.Split(',');
            if (!string.IsNullOrEmpty(organCode))
            {
                // A list containing "01" skips organisation filtering entirely, even when other
                // codes are listed too.
                if (!organCodes.Contains("01")) //管理员不需过滤
                {
                    for (int i = 0; i < organCodes.Length; i++)
                    {
                        if (i == 0)
                        {
                            // The first code opens a parenthesised OR group and later codes extend
                            // it, so "A,B" becomes " and (community.OrganCode = 'A' or
                            // community.OrganCode = 'B' ) ".
                            sSql.Append(" and (community.OrganCode = '" + EscapeSqlValue(organCodes[i]) + "'");
                        }
                        else
                        {
                            sSql.Append(" or community.OrganCode = '" + EscapeSqlValue(organCodes[i]) + "'");
                        }
                    }
                    sSql.Append(" ) ");
                }
            }
            if (!string.IsNullOrEmpty(commname))
            {
                sSql.Append(" and community.CommName like '%" + EscapeSqlValue(commname) + "%' ");
            }
            // This visibility restriction is added in every case, including the "01" case, so
            // skipping the organisation filter still leaves the per-user role-data limit in place.
            sSql.Append(" AND community.CommId in ( select CommId from view_Sys_User_RoleData_Filter WHERE UserCode ='" + Bp.LoginUserCode + "' )  ");
            // The result is serialized with DataTableToEasyUiJson rather than ToEasyUiGrid,
            // because this list is not paged.
            dataStr = JSONHelper.DataTableToEasyUiJson(new ELBELIA.BLL.HSPR.Bll_Tb_HSPR_Community().GetListJoin(sSql.ToString()).Tables[0]);
            return dataStr;
        }
         

        #endregion 社区目录

        #region 组织结构
        /// <summary>
        /// 获取经过权限过滤的组织结构
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String GetOrganTreeByOrgan(DataRow Row)
        {
            string sql = string.Empty;            
            // The only filter is the login user's visible organisations; nothing from Row is read.
            sql = " AND OrganCode in ( select OrganCode from view_Sys_User_RoleData_Filter WHERE UserCode ='" + Bp.LoginUserCode + "' )  ";
            TbSysOrgan organ = new TbSysOrgan();
            organ.SQLEx = sql;
            TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
            // SQLEx carries the extra WHERE fragment into Sys_Organ_Base_Filter, and organ is
            // passed by ref.
            DataTable dtOrgan = twRule.Sys_Organ_Base_Filter( ref organ);
            EasyUiTree eu = new EasyUiTree();
            // The parent column is named PrentOrganCode as it stands, and the tree is built by
            // matching it to OrganCode.
            string sjson = eu.GetTreeJsonByTable(dtOrgan, "OrganCode", "OrganName", "PrentOrganCode", "", "OrganCode,PrentOrganCode");
            return sjson;
        }
        #endregion

        #region 任务单表
        /// <summary>
        /// 获取巡检、养护计划
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String GetCpPlanTaskList(DataRow Row)
        {
            string sSql = " AND ISNULL(ISDELETE,0)=0";

            // Each entry pairs a Row column name with an operator token. Help.GetSqlParamSplicing
            // turns the entries into the fragment appended below, and the datetime tokens bound
            // the Begin, End, DidBegin and DidEnd times from both sides.
            string[,] DynamicSql ={
                    { "CommId", "=" },
                    { "TaskSource", "=" },
                    { "TaskNO", "like" },
                    { "TaskLevelId", "=" },
                    { "TaskRoleName", "like" },
                    { "TaskUserName", "like" },
                    { "StartBeginTime", "datetime>="},
                    { "EndBeginTime", "datetime<="},
                    { "StartEndTime", "datetime>="},
                    { "EndEndTime", "datetime<="},
                    { "StartDidBeginTime", "datetime>="},
                    { "EndDidBeginTime", "datetime<="},
                    { "StartDidEndTime", "datetime>="},
                    { "EndDidEndTime", "datetime<="},
                    { "PlanState", "num=" },
                    { "PlanName", "like" },
                    { "FrequencyTitle", "=" },
                    { "IsClose", "num=" },
                    { "CloseReason", "=" }
            };

            sSql = sSql + Help.GetSqlParamSplicing(Row, DynamicSql);

            string ViewName = "View_Tb_CP_TaskPlanMaintenance";
            // Flag picks one status bucket. An unrecognised Flag adds nothing and keeps the plan
            // view.
            if (Row.Table.Columns.Contains("Flag") && !string.IsNullOrEmpty(Row["Flag"].ToString()))
            {
                if (Row["Flag"].ToString() == "未完成")
                {
                    // 未完成 means state is not 2, not closed, and EndTime is either later than now
                    // or empty. Now is formatted as yyyy-MM-dd HH:mm:ss, which matches CONVERT
                    // style 120.
                    sSql = sSql + " AND ISNULL(PlanState,0) <> 2 AND (EndTime > CONVERT(DATETIME,'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',120) OR ISNULL(EndTime,'')='') AND ISNULL(IsClose,0) <> 1";
                }
                if (Row["Flag"].ToString() == "已过期")
                {
                    // 已过期 means state is not 2, not closed and EndTime earlier than now. A task
                    // whose EndTime equals now falls into neither bucket, and an empty EndTime
                    // only appears in the 未完成 bucket.
                    sSql = sSql + " AND ISNULL(PlanState,0) <> 2 AND EndTime < CONVERT(DATETIME,'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "',120) AND ISNULL(IsClose,0) <> 1 ";
                }
                if (Row["Flag"].ToString() == "已完成")
                {
                    sSql += " AND ISNULL(PlanState,0) = 2 AND (ISNULL(AuditState,'')='' OR AuditState='未送审')";
                    // Both completed buckets switch to the audit view, because they filter on
                    // AuditState. 已完成 takes state-2 tasks that have not been submitted, and 待审核
                    // takes those submitted but not yet audited.
                    ViewName = "View_Tb_CP_TaskExecutionIsAudit";
                }
                if (Row["Flag"].ToString() == "待审核")
                {
                    sSql += " AND ISNULL(PlanState,0) = 2 AND AuditState='已送审未审核'";
                    ViewName = "View_Tb_CP_TaskExecutionIsAudit";
                }
            }

            string canSeeTaskLevel = CanSeeTaskLevel();

            // CanSeeTaskLevel returns text that is searched with CHARINDEX, so a task passes when
            // its TaskLevelId occurs anywhere in that text.
            sSql = sSql + " and CHARINDEX(TaskLevelId,'" + canSeeTaskLevel + "')>0";

            DataSet ds = new DataSet();
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                sSql = sSql + " AND CommId = '" + EscapeSqlValue(Row["CommId"].ToString()) + "'";
                // The community decides which database is queried. Without a CommId the query runs
                // against the connection already held in SQLConnStr.
                SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "CP", "Main");
            }

            if (!string.IsNullOrEmpty(SQLConnStr))
            {
                // The results are ordered by BeginTime with sort flag 1, and TaskId is the key.
                // PageCount and Counts are shared members that receive the totals.
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, sSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "BeginTime", 1, ViewName, "TaskId");
            }

            string sjson = JSONHelper.ToEasyUiGrid(ds);
            return sjson;
        }
        #endregion

        #region 任务点列表
        /// <summary>
        /// 获取任务单点
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String GetCpPlanTaskPointList(DataRow Row)
        {
            string cnd = "";
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                cnd = cnd + " And TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString()) + "'";
            }

            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                cnd = cnd + " AND CommId = '" + EscapeSqlValue(Row["CommId"].ToString()) + "'";
                SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "CP", "Main");
            }

            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
            {
                // Ordering puts DidTime first, then must-check points, and uses sort as the
                // tie-breaker.
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, cnd.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "DidTime desc,IsMustCheck desc,sort", 0, "View_Tb_CP_TaskPointList", "TaskPointId");
            }

            string sjson = JSONHelper.ToEasyUiGrid(ds);
            return sjson;
        }
        #endregion

        #region 任务附件表
        /// <summary>
        /// 获取任务附件
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String GetCpPlanTaskFilesList(DataRow Row)
        {
            string cnd = " AND ISNULL(IsDelete,0)=0 ";
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                cnd = cnd + " And TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString()) + "'";
            }

            if (Row.Table.Columns.Contains("TaskPointId") && !string.IsNullOrEmpty(Row["TaskPointId"].ToString()))
            {
                cnd = cnd + " And TaskPointId = '" + EscapeSqlValue(Row["TaskPointId"].ToString()) + "'";
            }

            DataSet ds = new DataSet();

            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                cnd = cnd + " AND CommId = '" + EscapeSqlValue(Row["CommId"].ToString()) + "'";
                SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "CP", "Main");
            }

            if (!string.IsNullOrEmpty(SQLConnStr))
            {
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, cnd.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "PhotoTime", 1, "Tb_CP_TaskFiles", "FileID");
            }

            string sjson = JSONHelper.ToEasyUiGrid(ds);
            return sjson;
        }
        #endregion

        #region 任务外补充设施完成率列表
        /// <summary>
        /// 获取任务外补充设施完成率
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String GetTaskOtherPointPercentageList(DataRow Row)
        {
            string confib = "";
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                // A local connection string is used here, so the shared SQLConnStr is left
                // unchanged; without a CommId, confib stays empty.
                confib = bp.GetBurstConnection(Row["CommId"].ToString(), "CP", "Main");
            }

            StringBuilder cnd = new StringBuilder();
            DataSet ds = new DataSet();
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                cnd.Append(" And TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString()) + "'");
                string ViewName = "View_Cp_TaskPointPercentage";
                // Page 1 with int.MaxValue rows fetches every matching row in one page.
                ds = BaseGetData.GetList(confib, out PageCount, out Counts, cnd.ToString(), 1, int.MaxValue, "SysPointId", 1, ViewName, "SysPointId");
            }
            string sjson = JSONHelper.ToEasyUiGrid(ds);
            return sjson;
        }
        #endregion


        #region 任务点检查标准
        /// <summary>
        /// 获取任务单点检查标准
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String GetPlanTaskStandard(DataRow Row)
        {
            string cnd = "";
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                cnd = cnd + " And TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString()) + "'";
            }

            if (Row.Table.Columns.Contains("TaskPointId") && !string.IsNullOrEmpty(Row["TaskPointId"].ToString()))
            {
                cnd = cnd + " And TaskPointId = '" + EscapeSqlValue(Row["TaskPointId"].ToString()) + "'";
            }

            DataSet ds = new DataSet();
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                cnd = cnd + " AND CommId = '" + EscapeSqlValue(Row["CommId"].ToString()) + "'";
                SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "CP", "Main");
            }

            if (!string.IsNullOrEmpty(SQLConnStr))
            {
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, cnd.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "PointId", 1, "View_Tb_CP_TaskStandardList", "TsId");
            }

            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }
        #endregion

        #region 作废附件
        /// <summary>
        /// 作废附件
        /// </summary>
        /// <param name="Row"></param>
        private String DelCpFile(DataRow Row)
        {
            SqlParameter[] sp ={
                          new SqlParameter("@FileId", SqlDbType.VarChar,50)
            };

            // FileId is read without a presence check, so a row without that column throws before
            // anything runs.
            sp[0].Value = Row["FileId"].ToString();

            int res1;
            DataSet ds = new DataSet();

            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "CP", "Main");
            }

            if (!string.IsNullOrEmpty(SQLConnStr))
            {
                DbHelperSQLP d1 = new DbHelperSQLP(SQLConnStr);
                // The affected-row count in res1 is not inspected.
                d1.RunProcedure("Proc_Tb_CP_TaskFiles_Delete", sp, out res1);
            }

            return "";

        }
        #endregion

        #region 病害记录
        /// <summary>
        /// 获取病害记录
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String TaskPointIncident(DataRow Row)
        {
            int Pages, Count;
            String sSQL = string.Empty;
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                sSQL = sSQL + " AND CommId = '" + EscapeSqlValue(Row["CommId"].ToString()) + "'";
                SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "CP", "Main");
            }

            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                sSQL = sSQL + " AND TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString()) + "'";
            }

            if (Row.Table.Columns.Contains("TaskPointId") && !string.IsNullOrEmpty(Row["TaskPointId"].ToString()))
            {
                sSQL = sSQL + " AND TaskPointId = '" + EscapeSqlValue(Row["TaskPointId"].ToString()) + "'";
            }

            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(SQLConnStr))
            {
                ds = BaseGetData.GetList(SQLConnStr, out Pages, out Count, sSQL.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CommID,IncidentDate", 1, "View_Tb_CP_TaskPointIncident", "TaskIncidentId");
            }
            String sjson = JSONHelper.ToEasyUiGrid(ds);
            return sjson;
        }
        #endregion

        #region 验证是否已上报
        /// <summary>
        /// 验证是否已上报
        /// </summary>
        /// <param name="Row"></param>
        private String CheckTaskVerificationRepor(DataRow Row)
        {
            String sJson = "true";
            try
            {
                string sql = "SELECT TOP 1 TaskVerificationReportID FROM Tb_CP_TaskVerificationRepor WHERE ISNULL(IsDelete,0)=0 ";
                if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
                {
                    sql = sql + " And CommId = '" + EscapeSqlValue(Row["CommId"].ToString()) + "'";
                    // This uses the "Read" connection for the community, while the listing methods
                    // above use "Main".
                    SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "CP", "Read");
                }
                if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
                {
                    sql = sql + " And TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString()) + "'";
                }

                DataTable dt = new DataTable();
                // Without a connection, dt stays empty and the method answers "true".
                if (!string.IsNullOrEmpty(SQLConnStr))
                {
                    dt = new DbHelperSQLP(SQLConnStr).Query(sql).Tables[0];
                }

                if (dt.Rows.Count > 0)
                {
                    sJson = "false";
                }
            }
            catch (Exception ex)
            {
                sJson = ex.Message;
            }

            return sJson;
        }
        #endregion


        #region 验证当前用户是否有权执行任务
        /// <summary>
        /// 验证当前用户是否有权执行任务
        /// </summary>
        /// <param name="Row"></param>
        public string CheckIsJurisdiction(DataRow Row)
        {
            String sJson = "false";
            try
            {
                // When TaskUserCode is non-empty, the role branch is never tried, even if the user
                // is missing from the list.
                if (Row.Table.Columns.Contains("TaskUserCode") && !string.IsNullOrEmpty(Row["TaskUserCode"].ToString()))
                {
                    // The list is split on commas and each code is trimmed before an exact
                    // comparison, so "U1, U2" matches a login of U2.
                    if (Row["TaskUserCode"].ToString().Split(',').Select(s => s.Trim()).Contains(bp.LoginUserCode))
                    {
                        sJson = "true";
                    }
                } 
                else if (Row.Table.Columns.Contains("TaskRoleCode") && !string.IsNullOrEmpty(Row["TaskRoleCode"].ToString()))
                {
                    // CHARINDEX treats TaskRoleCode as text to search: the user qualifies if any
                    // of their role codes occurs in it. The user code is concatenated without
                    // EscapeSqlValue.
                    string RoleCode = " SELECT * FROM tb_sys_userrole WHERE CHARINDEX(RoleCode,'" + EscapeSqlValue(Row["TaskRoleCode"].ToString()) + "')>0  AND UserCode='" + bp.LoginUserCode + "'";
                    DataTable dt = new DbHelperSQLP(bp.LoginSQLConnStr).Query(RoleCode).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        if (dt.Rows[0]["RoleCode"].ToString() != "")
                        {
                            sJson = "true";
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                sJson = ex.Message;
            }

            return sJson;
        }
        #endregion


        #region 验证当前用户是否有权审核任务
        /// <summary>
        /// 验证当前用户是否有权审核任务
        /// </summary>
        /// <param name="Row"></param>
        public string CheckIsAudit(DataRow Row)
        {
            String sJson = string.Empty;
            try
            {
                // The LEFT JOIN keeps level rows even when the user has no matching role, in which
                // case SysRoleCode comes back null. That is why the value is tested below and not
                // just the row count.
                string RoleCode = " SELECT top 1 r.SysRoleCode FROM dbo.Tb_CP_TaskLevel tl\r\n" +
                                     "LEFT JOIN(SELECT rl.SysRoleCode FROM dbo.Tb_Sys_UserRole ur LEFT JOIN dbo.Tb_Sys_Role rl ON ur.RoleCode = rl.RoleCode WHERE ur.UserCode = '" + bp.LoginUserCode + "') r ON CHARINDEX(r.SysRoleCode, tl.AuditingRoleCode) > 0 WHERE ISNULL(tl.IsDelete,0)=0";
                if ( Row.Table.Columns.Contains("TaskLevelId")&& !string.IsNullOrEmpty(Row["TaskLevelId"].ToString()))
                {
                    // Without TaskLevelId, TOP 1 looks at a single undeleted level row of any
                    // level.
                    RoleCode = RoleCode + " AND LevelId = '" + AppGlobal.StrToStr(Row["TaskLevelId"].ToString().Trim()) + "'";                    
                }
                DataTable dt = new DbHelperSQLP(bp.LoginSQLConnStr).Query(RoleCode).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["SysRoleCode"].ToString() != "")
                    {
                        // A null SysRoleCode converts to "" and gives "false", as does a query
                        // that returns no rows.
                        sJson = "true";
                    }
                    else
                    {
                        sJson = "false";
                    }
                }
                else
                {
                    sJson = "false";
                }

            }
            catch (Exception ex)
            {
                sJson = ex.Message;
            }

            return sJson;
        }
        #endregion
        #region 获取巡检路线
        /// <summary>
        /// Returns two JSON arrays joined by "|", both covering only the must-check points of a
        /// task. The first holds the points in planned Sort order with who checked them and when.
        /// The second holds only point IDs in the order they were actually visited. CommId and
        /// TaskId must both be present as columns.
        /// </summary>
        public string GetTaskRoute(DataRow Row)
        {
            SQLConnStr = bp.GetBurstConnection(Row["CommId"].ToString(), "CP", "Read");
            string sSql = "SELECT TaskPointId,DidTime,DidUserName,PointName FROM dbo.View_Tb_CP_TaskPointList WHERE TaskId='" + EscapeSqlValue(Row["TaskId"].ToString()) + "' AND ISNULL(IsMustCheck,0)=1 ORDER BY Sort";
            DataTable dt = new DbHelperSQLP(SQLConnStr).Query(sSql).Tables[0];
            string json = JSONHelper.FromDataTable(dt);

            // Unvisited points have a null DidTime and are pushed to the end by the 2099-12-31
            // substitute, with Sort breaking ties. For A (sort 1, done 10:05), B (sort 2, done
            // 09:00) and C (sort 3, not done), the first array is A,B,C and the second is B,A,C.
            sSql = "SELECT TaskPointId FROM dbo.View_Tb_CP_TaskPointList WHERE TaskId='" + EscapeSqlValue(Row["TaskId"].ToString()) + "' AND ISNULL(IsMustCheck,0)=1 ORDER BY ISNULL(DidTime,'2099-12-31'),Sort";
            dt = new DbHelperSQLP(SQLConnStr).Query(sSql).Tables[0];
            json = json + "|" +  JSONHelper.FromDataTable(dt);

            return json;
        }
        #endregion


        #region 养护验收报告
        /// <summary>
        /// 养护验收报告
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String GetTaskVerificationReporList(DataRow Row)
        {
            string cnd = " AND ISNULL(IsDelete,0)=0";
            string confib = "";
            // CommId is read without a presence check, so the row must contain that column.
            confib = bp.GetBurstConnection(Row["CommId"].ToString(), "CP", "Read");
            // The tokens tell BaseFun.ConvertSearchSql how to treat each column. The Start/End
            // pairs use the min and max tokens to bound dates and counts from each side.
            string[,] DynamicSql ={
                    { "CommId", "string=" },
                    { "PresentationName", "string" },
                    { "CompilingPersonName", "string" },
                    { "RectificationPersonLiableName", "string" },//整改负责人名称校检
                    { "IsCompleteRectification", "int" },
                    { "AddTimeStart", "mindate" },
                    { "AddTimeEnd", "maxdate" },
                    { "AcceptanceQualificationTimeStart", "mindate" },
                    { "AcceptanceQualificationTimeEnd", "maxdate" },
                    { "ProblemNumStart", "minint" },
                    { "ProblemNumEnd", "maxint" },
                    { "RectificationNumStart", "minint" },
                    { "RectificationNumEnd", "maxint" },
                    { "AcceptanceResponsiblePersonName", "string" }//验收负责人名称校检

            };

            cnd += BaseFun.ConvertSearchSql(Row, DynamicSql);

            if (Row.Table.Columns.Contains("OpType") && !string.IsNullOrEmpty(Row["OpType"].ToString()))
            {
                // Any non-empty OpType limits the list to audited reports. An unrecognised OpType
                // keeps that limit and adds no rectification filter.
                cnd += " AND AuditState='已审核'";
                switch (Row["OpType"].ToString())
                {
                    // NoAcceptance means rectified but not yet qualified, Acceptance means
                    // rectified and qualified, and NoRectification means not rectified.
                    case "NoAcceptance": cnd += " AND ISNULL(IsRectification,0)=1 AND ISNULL(IsAcceptanceQualification,0)=0"; break;
                    case "Acceptance": cnd += " AND ISNULL(IsRectification,0)=1 AND ISNULL(IsAcceptanceQualification,0)=1"; break;
                    case "NoRectification": cnd += " AND ISNULL(IsRectification,0)=0"; break;
                    default: break;
                }
            }
            string ViewName = "View_Tb_CP_TaskVerificationRepor";
            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(confib))
                ds = BaseGetData.GetList(confib, out PageCount, out Counts, cnd.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime", 1, ViewName, "TaskVerificationReportID");
            else
                return "{\"total\":0,\"rows\":[]}";
            string sjson = JSONHelper.ToEasyUiGrid(ds);
            return sjson;
        }
        #endregion
         

        #region 考核扣分
        /// <summary>
        /// 考核扣分
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String GetUnqualifiedDeductionList(DataRow Row)
        {

            string cnd = "";
            if (Row.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(Row["CommID"].ToString()))
            {
                cnd = cnd + " And CommID = '" + EscapeSqlValue(Row["CommID"].ToString()) + "'";
                SQLConnStr = bp.GetBurstConnection(Row["CommID"].ToString(), "CP", "Read");
            }

            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                cnd = cnd + " And TaskId = '" + EscapeSqlValue(Row["TaskId"].ToString()) + "'";
            }

            string ViewName = "View_Tb_Cp_TaskUnqualifiedDeduction";
            // There is no empty-connection guard here, unlike the other grid methods, so GetList
            // receives whatever SQLConnStr holds.
            DataSet ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, cnd.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Code", 1, ViewName, "TaskPointId");
            string sjson = JSONHelper.ToEasyUiGrid(ds);

            return sjson;
        }
        #endregion

        #region 专项检查分
        /// <summary>
        /// 专项检查分
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String GetTaskProfessionalInspectionList(DataRow Row)
        {
            string cnd = "";
            string CommID = "";
            string TaskId = "";
            DataTable dt = new DataTable();
            if (Row.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(Row["CommID"].ToString()))
            {
                CommID = Row["CommID"].ToString();
                SQLConnStr = bp.GetBurstConnection(Row["CommID"].ToString(), "CP", "Read");
            }

            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                TaskId = Row["TaskId"].ToString();
            }

            // Both identifiers are required; otherwise dt stays empty and the method returns "".
            if (!string.IsNullOrEmpty(CommID) && !string.IsNullOrEmpty(TaskId))
            {
                string sel = @"select * from View_Tb_CP_TaskProfessionalInspectionList  where  isnull(IsDelete,0)=0 and CommID='" + EscapeSqlValue(CommID) + "' and TaskId='" + EscapeSqlValue(TaskId) + "'";
                dt = new DbHelperSQLP(SQLConnStr).Query(sel).Tables[0];
                if (dt.Rows.Count == 0)
                {
                    SqlParameter[] param ={
                          new SqlParameter("@TaskId", SqlDbType.VarChar,50),
                          new SqlParameter("@CommId", SqlDbType.VarChar,50),
                          new SqlParameter("@UserCode", SqlDbType.VarChar,50),
                          new SqlParameter("@UserName", SqlDbType.VarChar,50)
                    };

                    param[0].Value = TaskId;
                    param[1].Value = CommID;
                    param[2].Value = bp.LoginUserCode;
                    param[3].Value = bp.LoginUserName;
                    // When no rows exist, the first table returned by the procedure replaces the
                    // empty query result, so the caller receives those rows in the same JSON
                    // shape.
                    DataTable dtTeam = new DbHelperSQLP(SQLConnStr).RunProcedure("Proc_Tb_Cp_TaskProfessionalInspection", param, "ds").Tables[0];
                    dt = dtTeam;
                }
            }
            if (dt.Rows.Count > 0)
            {
                cnd = JSONHelper.DataTableToEasyUiJson(dt);
            }

            return cnd;
        }
        #endregion


        #region 整改要求
        /// <summary>
        /// 整改要求
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String GetTaskRectificationRequirementsList(DataRow Row)
        {

            string cnd = "";
            string CommID = "";
            string TaskId = "";
            if (Row.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(Row["CommID"].ToString()))
            {
                CommID = Row["CommID"].ToString();
                SQLConnStr = bp.GetBurstConnection(Row["CommID"].ToString(), "CP", "Read");
            }

            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                TaskId = Row["TaskId"].ToString();
            }
            // The query runs even when CommID or TaskId is missing, with empty strings compared
            // against those columns.
            string sel = @"select * from View_Tb_CP_TaskRectificationRequirements  where  isnull(IsDelete,0)=0 and CommID='" + EscapeSqlValue(CommID) + "' and TaskId='" + EscapeSqlValue(TaskId) + "'";
            DataTable dt = new DbHelperSQLP(SQLConnStr).Query(sel).Tables[0]; ;


            cnd = JSONHelper.DataTableToEasyUiJson(dt);
             

            return cnd;
        }
        #endregion

        #region 根据数据主键ID删除整改要求
        /// <summary>
        /// 根据数据主键ID删除整改要求
        /// </summary>
        /// <param name="Row"></param>
        private string DeleteTaskRectificationRequirementsById(DataRow Row)
        {
            try
            {
                string CommID = "";
                string TaskId = "";
                string TaskRectificationRequirementsID="";
                if (Row.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(Row["CommID"].ToString()))
                {
                    CommID = Row["CommID"].ToString();
         
                    SQLConnStr = bp.GetBurstConnection(Row["CommID"].ToString(), "CP", "Main");
                }

                if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
                {
                    TaskId = Row["TaskId"].ToString();
                }
                if (Row.Table.Columns.Contains("TaskRectificationRequirementsID") && !string.IsNullOrEmpty(Row["TaskRectificationRequirementsID"].ToString()))
                {
                    TaskRectificationRequirementsID = Row["TaskRectificationRequirementsID"].ToString();
                }
                // All three keys must match, so a requirement ID paired with the wrong CommID or
                // TaskId updates nothing.
                string sel = @"update Tb_Cp_TaskRectificationRequirements set IsDelete=1 where CommID='" + EscapeSqlValue(CommID) + "' and TaskId='" + EscapeSqlValue(TaskId) + "' AND TaskRectificationRequirementsID='" + EscapeSqlValue(TaskRectificationRequirementsID) + "'";;

                new DbHelperSQLP(SQLConnStr).ExecuteSql(sel);
            }
            catch (Exception)
            {
                return "false";
            }
             

            return "true";

        }
        #endregion
    }
}
