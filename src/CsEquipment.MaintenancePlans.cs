/*
 * Serves the equipment maintenance-plan screens: each public method reads request fields from a
 * DataRow, turns them into a SQL filter or parameter list, and returns EasyUI-grid JSON, plain
 * JSON or a short status string. Listing methods append conditions to a where string and pass it
 * to BaseGetData.GetList along with page, rows, a sort list, a view name and a key column. Detail
 * edits and deletions work through the shared M_PlanDetail_Maintenance and
 * M_PlanDetail_Maintenance_Space fields and their B_ business objects, so each call overwrites
 * what those fields held. Task generation runs in order: StartTask_Maintenance creates or resets
 * the user's Tb_Task progress row, ExecuteStat_Maintenance queues the generation procedure through
 * Proc_Job_Begin, and TakeProgress_Maintenance polls that row and calls Proc_Job_End once Curr
 * reaches 100.
 */
using Dapper;
using DapperExtensions;
using ELBELIA.BLL.Eq;
using ELBELIA.DBUtility;
using ELBELIA.Model.Eq;
using ELBELIA.Model.Task;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Libraries
{
    public partial class CsEquipment : PubInfo
    {

        #region 设备计划--维保计划

        /// <summary>
        /// 维保计划--审核
        /// </summary>
        public string GetPlan_Audit_Maintenance(DataRow Row)
        {
            int pageCount, counts;
            // The base filter drops soft-deleted rows (a NULL isdelete counts as 0). It also keeps
            // only communities listed for the logged-in user in view_Sys_User_RoleData_Filter, so
            // the later CommId filter can only narrow that set.
            string strWhere = " And isnull(isdelete,0)=0 AND CommId in ( select CommId from view_Sys_User_RoleData_Filter WHERE UserCode ='" + Bp.LoginUserCode + "')";
            if (Row.Table.Columns.Contains("CommId") == true && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                // CommId may be a comma list, and both sides are wrapped in commas so only whole
                // tokens match. With input "3, 12", spaces are removed to give ",3,12,". CommId 12
                // then matches through ",12,", while CommId 2 fails because ",2," does not occur.
                strWhere += " and CHARINDEX(','+CONVERT(VARCHAR(10),CommId)+',',','+'" + Row["CommId"].ToString().Trim().Replace(" ", "").Replace("'", "''") + "'+',')>0";
            }
            if (Row.Table.Columns.Contains("SystemId") == true && !string.IsNullOrEmpty(Row["SystemId"].ToString()))
            {
                // Matches the input as a plain substring of the row's SystemId column, with no
                // comma wrapping. The input can therefore sit anywhere inside a multi-value
                // SystemId.
                strWhere += " and CHARINDEX ('" + Row["SystemId"].ToString().Replace("'", "''") + "',SystemId)>0";
            }
            if (Row.Table.Columns.Contains("SpaceId") == true && !string.IsNullOrEmpty(Row["SpaceId"].ToString()))
            {
                strWhere += " AND SpaceId = '" + Row["SpaceId"].ToString().Trim().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("PlanName") == true && !string.IsNullOrEmpty(Row["PlanName"].ToString()))
            {
                // Contains-search: the trimmed input goes between two % wildcards, and any single
                // quote is doubled so it stays inside the literal.
                strWhere += " AND PlanName like '%" + Row["PlanName"].ToString().Trim().Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("Content") == true && !string.IsNullOrEmpty(Row["Content"].ToString()))
            {
                strWhere += " AND Content like '%" + Row["Content"].ToString().Trim().Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("TaskRoleName") == true && !string.IsNullOrEmpty(Row["TaskRoleName"].ToString()))
            {
                strWhere += " AND TaskRoleName like '%" + Row["TaskRoleName"].ToString().Trim().Replace("'", "''") + "%'";
            }
            // IsAuditing is compared against a quoted literal, so SQL Server converts the text to
            // the column's type. A non-numeric value on a numeric column makes the query fail.
            if (Row.Table.Columns.Contains("IsAuditing") == true && !string.IsNullOrEmpty(Row["IsAuditing"].ToString()))
            {
                strWhere += " AND IsAuditing = '" + Row["IsAuditing"].ToString().Trim().Replace("'", "''") + "'";
            }
            //审核
            strWhere += @"  AND
                            (
                            (
                                SELECT COUNT(1) AS counts
                                FROM dbo.Fun_Eq_StrSplitToTab(AuditRoleCodes,',')
                                WHERE col IN(
                                                    SELECT r.SysRoleCode
                                                    FROM dbo.Tb_Sys_UserRole t
                                                        LEFT JOIN dbo.Tb_Sys_Role r
                                                            ON t.RoleCode = r.RoleCode
                                                    WHERE t.UserCode = '" + Bp.LoginUserCode + @"'
                                                )
                            ) > 0
                            OR  LEN(AuditRoleCodes) = 0
                            )";


            // By now the where string also carries the audit clause. A row shows only when the
            // comma-split AuditRoleCodes shares at least one SysRoleCode with the user's roles, or
            // when AuditRoleCodes has length 0. Row must contain page and rows; a missing column
            // or a non-numeric value throws before any query runs. Results sort by CommId, then
            // Sort descending, then AddTime.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CommId,Sort desc,AddTime", (int)EnumDataSource.FromSQLExec, "View_Tb_Eq_Plan_Audit_Maintenance_Filter", "Id");
            string JsonStr = JSONHelper.ToEasyUiGrid(ds);
            return JsonStr;
        }
        /// <summary>
        /// 绑定空间下拉
        /// </summary>
        public string BindSysSpaceId_Maintenance(System.Data.DataRow Row)
        {
            // Returns ID/Name pairs from Tb_Eq_Dictionary whose Id is used as SpaceName by a
            // maintenance standard linked to one of the plan's space details. Details without a
            // matching standard yield NULL through the LEFT JOIN, and a NULL never equals any Id.
            string sqlStr = "SELECT ID,Name FROM dbo.Tb_Eq_Dictionary WHERE Id IN (SELECT ei.SpaceName FROM dbo.Tb_Eq_PlanDetail_Maintenance_Space pd LEFT JOIN Tb_Eq_MaintenanceStandard_Space ei ON pd.MaintenanceStandardId=ei.Id WHERE pd.PlanId='" + Row["PlanId"].ToString().Replace("'", "''") + "')";
            // Tables[0] is the single result set of the query. It is serialised as a JSON array,
            // not as a grid object.
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sqlStr).Tables[0];
            return JSONHelper.FromDataTable(dt);
        }
        /// <summary>
        /// 获取计划项目列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPlanDetail_Maintenance(DataRow Row)
        {
            int pageCount, counts;
            // Unlike the plan lists, no community restriction is added here; the rows are scoped
            // only by the PlanId required below.
            string strWhere = " And isnull(isdelete,0)=0 ";
            if (Row.Table.Columns.Contains("EquipmentName") == true && !string.IsNullOrEmpty(Row["EquipmentName"].ToString()))
            {
                // Free-text inputs in this method pass through AppGlobal.CutSqlStr before being
                // quoted into the filter.
                strWhere += " and EquipmentName like '%" + AppGlobal.CutSqlStr(Row["EquipmentName"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("InputType") == true && !string.IsNullOrEmpty(Row["InputType"].ToString()))
            {
                strWhere += " and InputType = '" + AppGlobal.CutSqlStr(Row["InputType"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("RankName") == true && !string.IsNullOrEmpty(Row["RankName"].ToString()))
            {
                strWhere += " and RankName like '%" + AppGlobal.CutSqlStr(Row["RankName"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("PlanId") == true && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                // PlanId is trimmed, run through CutSqlStr and then StrToStr before the exact
                // comparison.
                strWhere += " AND PlanId = '" + AppGlobal.StrToStr(AppGlobal.CutSqlStr(Row["PlanId"].ToString().Trim())) + "'";
            }
            else
            {
                // Without a PlanId the method returns an empty grid without touching the database.
                // The equipment-detail grid therefore stays empty until a plan is chosen.
                return "{\"total\":0,\"rows\":[]}";
            }
            // Details sort by Sort descending, then AddTime, and DetailId is the key column for
            // paging.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort desc,AddTime", (int)EnumDataSource.FromSQLExec, "View_Tb_Eq_PlanDetail_Maintenance_Filter", "DetailId");
            string JsonStr = JSONHelper.ToEasyUiGrid(ds);
            return JsonStr;
        }

        /// <summary>
        /// Row must contain PlanId, because the indexer is used without a Columns.Contains check; a
        /// missing column throws. An empty PlanId returns the empty-grid JSON.
        /// </summary>
        public string SelectEquipmentByPlanId_Maintenance(System.Data.DataRow Row)
        {
            string JsonStr = "{\"total\":0,\"rows\":[]}";
            if (Row["PlanId"].ToString() != "")
            {
                string strWhere = " And id='" + Row["PlanId"].ToString().Replace("'", "''") + "'";
                // The paging outputs go into the PageCount and Counts fields instead of locals, so
                // those fields keep the figures of the last call. Rows come from the view filtered
                // by its id column, sorted by SpaceName descending, then EquipmentNO.
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "SpaceName desc,EquipmentNO", (int)EnumDataSource.FromSQLExec, "View_Eq_SelectEquipmentByPlanId_Maintenance", "Id");
                JsonStr = JSONHelper.ToEasyUiGrid(ds);
            }
            return JsonStr;
        }


        /// <summary>
        /// 维保标准清单
        /// </summary>
        public string PlanGetStandardList_Maintenance(DataRow Row)
        {
            int pageCount, counts;
            string strWhere = " and isnull(isdelete,0)=0 ";
            if (Row.Table.Columns.Contains("RankId") == true && !string.IsNullOrEmpty(Row["RankId"].ToString()))
            {
                // The CHARINDEX arguments are reversed here: it tests whether the row's RankId
                // occurs inside the supplied text. The request can therefore send several ids,
                // such as "a,b", and rows with RankId a or b both match.
                strWhere += " AND charindex(RankId,'" + Row["RankId"].ToString().Trim().Replace("'", "''") + "')>0";
            }
            if (Row.Table.Columns.Contains("RankName") == true && !string.IsNullOrEmpty(Row["RankName"].ToString()))
            {
                strWhere += " and RankName like '%" + AppGlobal.CutSqlStr(Row["RankName"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("StandardCode") == true && !string.IsNullOrEmpty(Row["StandardCode"].ToString()))
            {
                strWhere += " and StandardCode like '%" + AppGlobal.CutSqlStr(Row["StandardCode"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("StandardName") == true && !string.IsNullOrEmpty(Row["StandardName"].ToString()))
            {
                strWhere += " and StandardName like '%" + AppGlobal.CutSqlStr(Row["StandardName"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("PlanId") == true && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                // Narrows standards to those whose MaintenanceTypeId equals the MaintenanceType of
                // the chosen plan. If the plan id is unknown, the subquery is empty and no
                // standards are returned.
                strWhere += " AND MaintenanceTypeId IN (SELECT MaintenanceType FROM dbo.Tb_Eq_Plan_Maintenance WHERE Id='" + Row["PlanId"].ToString().Replace("'", "''") + "')";
            }
            // Standards sort by Sort descending, then AddTime, and are keyed on StanId.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort desc,AddTime", (int)EnumDataSource.FromSQLExec, "View_Tb_Eq_MaintenanceStandard_Filter", "StanId");
            string JsonStr = JSONHelper.ToEasyUiGrid(ds);
            return JsonStr;
        }
        /// <summary>
        /// 保存-计划明细
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SavePlanDetail_Maintenance(DataRow Row)
        {
            // All values are sent as strings; splitting the id list and inserting detail rows are
            // left to Proc_Eq_SavePlanDetail_Maintenance.
            SqlParameter[] parm = new SqlParameter[]
         {
             new SqlParameter("@EquipmentId",Row["EquipmentId"].ToString()),//设备Id
             new SqlParameter("@PlanId",Row["PlanId"].ToString()),//计划Id
             new SqlParameter("@InspectionStandardIds",Row["InspectionStandardIds"].ToString()),//标准IDS（多个时用逗号分隔）
             new SqlParameter("@UserCode",Bp.LoginUserCode),//当前用户Code
         };
            // Runs on PubConstant.PrivateConnectionString, not on Bp.LoginSQLConnStr, which the
            // listing queries use.
            ELBELIA.DBUtility.DbHelperSQLP db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            db.RunProcedure("Proc_Eq_SavePlanDetail_Maintenance", parm, "ds");
            // The empty string is returned once the procedure call completes; any database
            // exception propagates to the caller.
            return "";
        }
        /// <summary>
        /// 编辑-计划项目
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string EditPlanDetail_Maintenance(DataRow Row)
        {
            // Copies the posted fields into the shared M_PlanDetail_Maintenance, which must
            // include DetailId for the lookup that follows.
            AppGlobal.FillModel(Row, M_PlanDetail_Maintenance);
            ELBELIA.Model.Eq.Tb_Eq_PlanDetail_Maintenance mo = new ELBELIA.Model.Eq.Tb_Eq_PlanDetail_Maintenance();
            // The instance created just above is replaced by the stored record for that DetailId,
            // so it serves only as a placeholder.
            mo = B_PlanDetail_Maintenance.GetModel(M_PlanDetail_Maintenance.DetailId);
            // These fields are copied back from the stored record, so a request cannot move the
            // detail to another plan, equipment or standard, or change its creator and creation
            // time.
            M_PlanDetail_Maintenance.PlanId = mo.PlanId;
            M_PlanDetail_Maintenance.AddUserId = mo.AddUserId;
            M_PlanDetail_Maintenance.AddTime = mo.AddTime;
            M_PlanDetail_Maintenance.EquipmentId = mo.EquipmentId;//设备Id
            M_PlanDetail_Maintenance.InspectionStandardId = mo.InspectionStandardId;//检查标准Id
            M_PlanDetail_Maintenance.InspectionStandardDetailId = mo.InspectionStandardDetailId;//检查标准明细Id

            // Stamps the editor and time. Forcing IsDelete to 0 means saving an edit on a
            // soft-deleted detail makes it visible again.
            M_PlanDetail_Maintenance.OperationTime = DateTime.Now;
            M_PlanDetail_Maintenance.OperationUserId = bp.LoginUserCode;
            M_PlanDetail_Maintenance.IsDelete = 0;

            B_PlanDetail_Maintenance.Update(M_PlanDetail_Maintenance);


            return "true";
        }
        /// <summary>
        ///  -计划项目 根据DetailId获取model
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPlanDetailById_Maintenance(DataRow Row)
        {
            // Quotes are doubled before DetailId is embedded. The result is a JSON array, normally
            // holding one row or none.
            DataSet ds = B_PlanDetail_Maintenance.GetList("DetailId='" + Row["DetailId"].ToString().Replace("'", "''") + "'");
            string JsonStr = JSONHelper.FromDataTable(ds.Tables[0]);
            return JsonStr;
        }
        /// <summary>
        /// 删除-选执行计划项目
        /// </summary>
        public string DelPlanDetail_Maintenance(DataRow Row)
        {
            // Ids is a comma list, and each id is soft-deleted by its own Update. An exception
            // partway through leaves earlier ids already marked deleted. An empty Ids still gives
            // one empty element, so GetModel is called with "".
            string[] strArr = Row["Ids"].ToString().Trim().Split(',');
            for (int i = 0; i < strArr.Length; i++)
            {
                // Assigns the shared field, so after the loop it holds the last record processed.
                M_PlanDetail_Maintenance = B_PlanDetail_Maintenance.GetModel(strArr[i]);
                M_PlanDetail_Maintenance.IsDelete = 1;
                M_PlanDetail_Maintenance.DelUserId = Bp.LoginUserCode;
                M_PlanDetail_Maintenance.DelTime = DateTime.Now;
                B_PlanDetail_Maintenance.Update(M_PlanDetail_Maintenance);
            }
            return "";
        }



        /// <summary>
        /// 明细-空间 获取计划项目列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPlanDetail_Maintenance_Space(DataRow Row)
        {
            int pageCount, counts;
            // Space details use the same rules as equipment details: soft-delete filter, optional
            // narrowing, and an empty grid when PlanId is absent.
            string strWhere = " And isnull(isdelete,0)=0 ";
            if (Row.Table.Columns.Contains("InputType") == true && !string.IsNullOrEmpty(Row["InputType"].ToString()))
            {
                strWhere += " and InputType = '" + AppGlobal.CutSqlStr(Row["InputType"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("SysSpaceId") == true && !string.IsNullOrEmpty(Row["SysSpaceId"].ToString()))
            {
                // Substring test of the input inside the row's SysSpaceId, so one selected space
                // matches rows whose SysSpaceId contains it.
                strWhere += " and CHARINDEX('" + AppGlobal.CutSqlStr(Row["SysSpaceId"].ToString()) + "',SysSpaceId)>0";
            }
            if (Row.Table.Columns.Contains("PlanId") == true && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                strWhere += " AND PlanId = '" + AppGlobal.StrToStr(AppGlobal.CutSqlStr(Row["PlanId"].ToString().Trim())) + "'";
            }
            else
            {
                return "{\"total\":0,\"rows\":[]}";
            }
            // Space details sort by Sort ascending, then AddTime, whereas the equipment-detail
            // list sorts Sort descending.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort,AddTime", (int)EnumDataSource.FromSQLExec, "View_Tb_Eq_PlanDetail_Maintenance_Space_Filter", "DetailId");
            string JsonStr = JSONHelper.ToEasyUiGrid(ds);
            return JsonStr;
        }

        /// <summary>
        /// 明细-空间 删除-选执行计划
        /// </summary>
        public string DelPlanDetail_Maintenance_Space(DataRow Row)
        {
            // Same per-id soft delete as the equipment details: each id is updated separately, and
            // the shared space model field ends holding the last one.
            string[] strArr = Row["Ids"].ToString().Trim().Split(',');
            for (int i = 0; i < strArr.Length; i++)
            {
                M_PlanDetail_Maintenance_Space = B_PlanDetail_Maintenance_Space.GetModel(strArr[i]);
                M_PlanDetail_Maintenance_Space.IsDelete = 1;
                M_PlanDetail_Maintenance_Space.DelUserId = Bp.LoginUserCode;
                M_PlanDetail_Maintenance_Space.DelTime = DateTime.Now;
                B_PlanDetail_Maintenance_Space.Update(M_PlanDetail_Maintenance_Space);
            }
            return "";
        }

        /// <summary>
        /// 明细-空间 保存-计划明细
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string AddPlanDetail_Maintenance_Space(DataRow Row)
        {
            // Only the posted Id and the current user reach
            // Proc_Eq_AddPlanDetail_Maintenance_Space; which rows it adds is decided inside the
            // procedure.
            SqlParameter[] parm = new SqlParameter[]
         {
             new SqlParameter("@Id",Row["Id"].ToString()),
             new SqlParameter("@UserCode",Bp.LoginUserCode),//当前用户Code
         };
            ELBELIA.DBUtility.DbHelperSQLP db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            // Runs on the private connection string, like SavePlanDetail_Maintenance.
            db.RunProcedure("Proc_Eq_AddPlanDetail_Maintenance_Space", parm, "ds");
            return "";
        }
        /// <summary>
        /// 明细-空间 编辑-计划项目
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string EditPlanDetail_Maintenance_Space(DataRow Row)
        {
            // Fills the shared space model from Row; DetailId must be present for the
            // stored-record lookup.
            AppGlobal.FillModel(Row, M_PlanDetail_Maintenance_Space);
            ELBELIA.Model.Eq.Tb_Eq_PlanDetail_Maintenance_Space mo = new ELBELIA.Model.Eq.Tb_Eq_PlanDetail_Maintenance_Space();
            mo = B_PlanDetail_Maintenance_Space.GetModel(M_PlanDetail_Maintenance_Space.DetailId);
            // Restores plan, creator, space and standard links from the stored record, so only the
            // remaining posted fields change.
            M_PlanDetail_Maintenance_Space.PlanId = mo.PlanId;
            M_PlanDetail_Maintenance_Space.AddUserId = mo.AddUserId;
            M_PlanDetail_Maintenance_Space.AddTime = mo.AddTime;
            M_PlanDetail_Maintenance_Space.SpaceId = mo.SpaceId;
            M_PlanDetail_Maintenance_Space.MaintenanceStandardId = mo.MaintenanceStandardId;
            M_PlanDetail_Maintenance_Space.MaintenanceStandardDetailId = mo.MaintenanceStandardDetailId;

            M_PlanDetail_Maintenance_Space.OperationTime = DateTime.Now;
            M_PlanDetail_Maintenance_Space.OperationUserId = bp.LoginUserCode;
            // Editing a soft-deleted space detail clears its deleted flag.
            M_PlanDetail_Maintenance_Space.IsDelete = 0;

            B_PlanDetail_Maintenance_Space.Update(M_PlanDetail_Maintenance_Space);

            return "true";
        }
        /// <summary>
        /// 明细-空间  根据DetailId获取model
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPlanDetailById_Maintenance_Space(DataRow Row)
        {
            // Returns the matching space detail rows as a JSON array, with DetailId's quotes
            // doubled.
            DataSet ds = B_PlanDetail_Maintenance_Space.GetList("DetailId='" + Row["DetailId"].ToString().Replace("'", "''") + "'");
            string JsonStr = JSONHelper.FromDataTable(ds.Tables[0]);
            return JsonStr;
        }


        #endregion

        #region 维保计划生成
        /// <summary>
        /// 维保计划生成--主页面
        /// </summary>
        public string GenerationGetPlan_Maintenance(DataRow Row)
        {
            int pageCount, counts;
            // Only plans that are not deleted, audited (IsAuditing=1) and enabled (IsEnable=1) are
            // offered for generation. The role-based audit clause of the audit list is not applied
            // here.
            string strWhere = " And isnull(isdelete,0)=0 AND IsAuditing=1 AND IsEnable=1 AND CommId in ( select CommId from view_Sys_User_RoleData_Filter WHERE UserCode ='" + Bp.LoginUserCode + "')";
            if (Row.Table.Columns.Contains("CommId") == true && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                strWhere += " and CHARINDEX(','+CONVERT(VARCHAR(10),CommId)+',',','+'" + Row["CommId"].ToString().Trim().Replace(" ", "").Replace("'", "''") + "'+',')>0";
            }
            if (Row.Table.Columns.Contains("Id") == true && !string.IsNullOrEmpty(Row["Id"].ToString()))
            {
                // Exact match on a single plan Id, trimmed and quote-doubled.
                strWhere += " AND Id = '" + Row["Id"].ToString().Trim().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("SystemId") == true && !string.IsNullOrEmpty(Row["SystemId"].ToString()))
            {
                strWhere += " and CHARINDEX ('" + Row["SystemId"].ToString().Replace("'", "''") + "',SystemId)>0";
            }
            if (Row.Table.Columns.Contains("SpaceId") == true && !string.IsNullOrEmpty(Row["SpaceId"].ToString()))
            {
                strWhere += " AND SpaceId = '" + Row["SpaceId"].ToString().Trim().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("PlanName") == true && !string.IsNullOrEmpty(Row["PlanName"].ToString()))
            {
                strWhere += " AND PlanName like '%" + Row["PlanName"].ToString().Trim().Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("Content") == true && !string.IsNullOrEmpty(Row["Content"].ToString()))
            {
                strWhere += " AND Content like '%" + Row["Content"].ToString().Trim().Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("TaskRoleName") == true && !string.IsNullOrEmpty(Row["TaskRoleName"].ToString()))
            {
                strWhere += " AND TaskRoleName like '%" + Row["TaskRoleName"].ToString().Trim().Replace("'", "''") + "%'";
            }
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CommId,Sort desc,AddTime", (int)EnumDataSource.FromSQLExec, "View_Tb_Eq_Plan_Maintenance_Filter", "Id");
            string JsonStr = JSONHelper.ToEasyUiGrid(ds);
            return JsonStr;
        }
        //开始生成任务
        private string StartTask_Maintenance(System.Data.DataRow Row)
        {
            // Uses a newly created BasePage for the user code and connection string, instead of
            // the Bp member used by most other methods.
            BasePage bp = new BasePage();
            Tb_Task model = new Tb_Task();
            // The new Guid is used only when no progress row exists yet; an existing row keeps its
            // own Id.
            model.Id = Guid.NewGuid().ToString();
            model.UserCode = bp.LoginUserCode.ToString();
            model.StartDate = DateTime.Now; ;
            model.TaskName = "设备维保任务生成";
            model.MessageInfo = "初始化生成";
            model.SqlEx = "";
            // Amount 100 with Curr 0 sets the progress scale; TakeProgress_Maintenance treats Curr
            // equal to 100 as finished.
            model.Amount = 100;
            model.Curr = 0;
            IDbConnection conn = new SqlConnection(bp.LoginSQLConnStr);
            string ReturnResult = "true";
            //判断是否存在，不存在则插入
            DataTable dt = new DbHelperSQLP(bp.LoginSQLConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + model.UserCode.ToString() + "' AND TaskName='" + model.TaskName.ToString() + "'").Tables[0];
            if (!(dt.Rows.Count > 0))
            {
                conn.Insert<Tb_Task>(model);
                ReturnResult = "true";
            }
            else//修改
            {
                string sql = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";
                // Reloads the existing row by Id and resets Curr, IsComplete and MessageInfo.
                // Without this, a poll would read the previous run's 100 and end the new job at
                // once.
                Tb_Task modelEdit = conn.Query<Tb_Task>(sql, new { Id = dt.Rows[0]["Id"].ToString() }).SingleOrDefault();
                modelEdit.Curr = 0;
                modelEdit.IsComplete = 0;
                modelEdit.MessageInfo = "初始化生成";
                conn.Update<Tb_Task>(modelEdit);
            }
            // Generation is queued only after the progress row has been reset, so polling starts
            // from 0. The method returns "true" in both branches and ignores
            // ExecuteStat_Maintenance's result.
            ExecuteStat_Maintenance(Row);
            return ReturnResult;
        }
        //采用异步方法调用任务生产存储过程
        public string ExecuteStat_Maintenance(System.Data.DataRow Row)
        {
            string Results = "false";
            string PlanId = "", BeginTime = "", AddEndTime = "";
            string Ids = "";
            // Absent or blank inputs stay as empty strings and are still passed to the procedure
            // as ''.
            if (Row.Table.Columns.Contains("PlanId") && Row["PlanId"].ToString().Trim() != "")
            {
                PlanId = Row["PlanId"].ToString().Trim().Replace("'", "''");
            }
            if (Row.Table.Columns.Contains("BeginTime") && Row["BeginTime"].ToString() != "")
            {
                BeginTime = Row["BeginTime"].ToString().Replace("'", "''");
            }
            if (Row.Table.Columns.Contains("EndTime") && Row["EndTime"].ToString() != "")
            {
                // DateTime.Parse throws on text it cannot read. Adding one day makes the end
                // inclusive: an end date of day D becomes midnight starting D+1, so tasks on D are
                // covered. ToString uses the current culture's format.
                DateTime temp = DateTime.Parse(Row["EndTime"].ToString());
                temp = temp.AddDays(1);
                AddEndTime = temp.ToString();
            }
            // Only the single PlanId is sent as @Ids.
            Ids = PlanId;
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
            {
                //不加事务入队列异步执行
                string SQLString = "exec Proc_Eq_PlanGeneration_Maintenance @Ids='" + Ids + "',@BeginTime='" + BeginTime + "',@EndTime='" + AddEndTime + "',@AddPId='" + bp.LoginUserCode + "',@TaskSource='手动生成'";//执行语句
                // SQLString is not executed here. It is handed to Proc_Job_Begin as @ExecuteSQL,
                // together with corp id, user code, report name and database name, so generation
                // runs when that procedure schedules it. The 120-second timeout applies only to
                // the Proc_Job_Begin call.
                DynamicParameters paras = new DynamicParameters();
                paras = new DynamicParameters();
                paras.Add("@CorpID", Bp.LoginCorpID);
                paras.Add("@UserCode", Bp.LoginUserCode);
                paras.Add("@ReportName", "设备维保任务生成");
                paras.Add("@ExecuteSQL", SQLString);
                paras.Add("@DbName", AppGlobal.GetDBName(Bp.LoginCorpID));
                conn.Execute("Proc_Job_Begin", paras, null, 120, CommandType.StoredProcedure);
            }
            // Results keeps its initial "false" whatever the queue call did.
            return Results;
        }
        //取任务生产进度
        private string TakeProgress_Maintenance(System.Data.DataRow Row)
        {
            // The model only supplies the user code and task name for the lookup, the same pair
            // StartTask_Maintenance writes.
            Tb_Task model = new Tb_Task();
            model.Id = Guid.NewGuid().ToString();
            model.UserCode = Bp.LoginUserCode.ToString();
            model.StartDate = DateTime.Now; ;
            model.TaskName = "设备维保任务生成";
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + model.UserCode.ToString() + "' AND TaskName='" + model.TaskName.ToString() + "'").Tables[0];
            if (dt.Rows.Count > 0)
            {
                // When Curr reaches 100, Proc_Job_End is called with a job name made of corp id,
                // user code and task name joined by underscores. Lower values leave the job
                // running.
                if (AppGlobal.StrToInt(dt.Rows[0]["Curr"].ToString()) == 100)
                {
                    using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
                    {
                        string jobName = Bp.LoginCorpID + "_" + Bp.LoginUserCode + "_" + "设备维保任务生成";
                        DynamicParameters paras = new DynamicParameters();
                        paras.Add("@UserCode", Bp.LoginUserCode);
                        paras.Add("@JobName", jobName);
                        conn.Execute("Proc_Job_End", paras, null, 120, CommandType.StoredProcedure);
                    }
                }
            }
            // Returns the progress row as JSON on every poll, finished or not; with no row the
            // array is empty.
            return JSONHelper.FromDataTable(dt);
        }
        //生成任务检验是否有工单
        /// <summary>
        /// 生成任务检验是否有工单
        /// </summary>
        /// <returns> true:没有工单     false:有工单</returns>
        public string GeneratingTaskProduceCount_Maintenance(System.Data.DataRow Row)
        {
            // Results starts as "true" and becomes "false" only when problem rows exist.
            string strCount = "", Results = "true";
            using (IDbConnection conn = new SqlConnection(bp.LoginSQLConnStr))
            {
                // Counts the current user's temporary problem rows whose ProblemType differs from
                // the literal '正常'.
                string strSQL = "SELECT count(1) FROM Tb_Eq_TaskTempProblem_Maintenance where UserCode='" + bp.LoginUserCode + "' AND ProblemType<>'正常'";
                IDataReader Reader = conn.ExecuteReader(strSQL, null, null, null, CommandType.Text);
                // COUNT(1) always yields exactly one row, so Rows[0][0] is safe to read. The
                // reader is closed once its data is copied into the DataSet.
                DataTable dtCount = Dapper.DataConversion.ToDataSet(Reader).Tables[0];
                Reader.Close();
                Reader.Dispose();
                // Any count other than "0" reports that problems exist.
                if (dtCount.Rows[0][0].ToString() != "0")
                {
                    Results = "false";
                }
            }
            return Results;
        }
        //查看生成任务验证结果信息
        /// <summary>
        /// 明细页面显示
        /// </summary>
        public string GetTaskTempProblem_Maintenance(System.Data.DataRow Row)
        {
            int pageCount, counts;
            // Shows only the current user's problem rows, sorted by ProblemType and keyed on ID;
            // no soft-delete filter is applied.
            string strWhere = " AND UserCode='" + bp.LoginUserCode + "'";

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out pageCount, out counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "ProblemType", (int)EnumDataSource.FromSQLExec, "Tb_Eq_TaskTempProblem_Maintenance", "ID");
            string JsonStr = JSONHelper.ToEasyUiGrid(ds);
            return JsonStr;
        }
        //工单生成记录页面查询
        /// <summary>
        /// 工单生成记录页面查询
        /// </summary>
        public string GetTaskProduceList_Maintenance(System.Data.DataRow Row)
        {
            int pageCount, counts;
            string strWhere = " AND ISNULL(IsDelete,0)=0 ";
            if (Row.Table.Columns.Contains("BeginTime") == true && Row["BeginTime"].ToString() != "")
            {
                // Both date bounds are inclusive and compared as quoted text, so the view's
                // columns convert them.
                strWhere += " AND  BeginTime  >= '" + Row["BeginTime"].ToString().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("EndTime") == true && Row["EndTime"].ToString() != "")
            {
                strWhere += " AND  EndTime  <= '" + Row["EndTime"].ToString().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("AddUserName") == true && !string.IsNullOrEmpty(Row["AddUserName"].ToString()))
            {
                strWhere += " AND AddUserName like '%" + Row["AddUserName"].ToString().Replace("'", "''") + "%'";
            }

            // Production records sort by AddTimeBegin and are keyed on TaskProduceId.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out pageCount, out counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTimeBegin", (int)EnumDataSource.FromSQLExec, "View_Tb_Eq_TaskProduce_Maintenance", "TaskProduceId");
            string JsonStr = JSONHelper.ToEasyUiGrid(ds);
            return JsonStr;
        }
        //工单计划单位
        /// <summary>
        /// 工单计划单位
        /// </summary>
        public string GetTaskProduceCommList_Maintenance(System.Data.DataRow Row)
        {
            int pageCount, counts;
            // Without a TaskProduceId the where string stays empty, so every row of the view is
            // paged.
            string strWhere = "";
            if (Row.Table.Columns.Contains("TaskProduceId") && Row["TaskProduceId"].ToString() != "")
            {
                strWhere += " AND TaskProduceId = '" + Row["TaskProduceId"].ToString().Replace("'", "''") + "'";
            }
            // Community rows of a production record sort and are keyed on CommId.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out pageCount, out counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CommId", (int)EnumDataSource.FromSQLExec, "View_Tb_Eq_TaskProduce_Comm_Maintenance", "CommId");
            string JsonStr = JSONHelper.ToEasyUiGrid(ds);
            return JsonStr;
        }
        //工单记录详细信息
        /// <summary>
        /// 工单记录详细信息
        /// </summary>
        public string GetPlanGenerationDetailsList_Maintenance(System.Data.DataRow Row)
        {
            int pageCount, counts;
            string strWhere = " AND ISNULL(IsDelete,0)=0 ";
            // The connection string is later taken from bp.GetBurstConnection for the row's CommId
            // with "EQ" and "Read", so tasks are read from the database picked for that community.
            // Row must contain CommId; when no connection string comes back, the method returns an
            // empty grid.
            string BurstSQLConStr = "";

            //根据单位切换数据库
            BurstSQLConStr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Read");

            //SQL拼接条件
            string[,] array ={
                                    {"TaskProduceId","string="},
                                    {"CommId","string="},
                                    {"TPCId","string="},
                                    {"TaskSource","string="},
                                    {"TaskNO","string"},
                                    {"TaskRoleName","string"},
                                    {"TaskUserName","string"},
                                    {"PlanName","string"},
                                    {"FrequencyTitle","string="},
                                    {"TaskBeginTimeStart","mindate"},
                                    {"TaskBeginTimeEnd","maxdate"},
                                    {"TaskEndTimeStart","mindate"},
                                    {"ExecuteBeginTimeStart","mindate"},
                                    {"ExecuteEndTimeStart","mindate"},
                                    {"TaskStatue","int"},
                                    {"IsClose","int"},
                                    {"CloseReason","string="}
                                };

            // The array passed to ConvertSearchSql has only the start bounds of TaskEndTime,
            // ExecuteBeginTime and ExecuteEndTime, so their inclusive end bounds are added by hand
            // here.
            if (Row.Table.Columns.Contains("TaskEndTimeEnd") && !string.IsNullOrEmpty(Row["TaskEndTimeEnd"].ToString()))
            {
                strWhere += " AND TaskEndTime <= '" + Row["TaskEndTimeEnd"].ToString().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("ExecuteBeginTimeEnd") && !string.IsNullOrEmpty(Row["ExecuteBeginTimeEnd"].ToString()))
            {
                strWhere += " AND ExecuteBeginTime <= '" + Row["ExecuteBeginTimeEnd"].ToString().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("ExecuteEndTimeEnd") && !string.IsNullOrEmpty(Row["ExecuteEndTimeEnd"].ToString()))
            {
                strWhere += " AND ExecuteEndTime <= '" + Row["ExecuteEndTimeEnd"].ToString().Replace("'", "''") + "'";
            }

            // Adds the conditions described by the array's pairs of request column name and match
            // kind.
            strWhere += BaseFun.ConvertSearchSql(Row, array);
            // IsOverDue "1" selects unexecuted tasks whose end time has passed. Any other
            // non-empty value selects unexecuted tasks not yet due. A NULL ExecuteEndTime counts
            // as unexecuted through isnull.
            if (Row.Table.Columns.Contains("IsOverDue") && !string.IsNullOrEmpty(Row["IsOverDue"].ToString()))
            {
                if (Row["IsOverDue"].ToString() == "1")
                    strWhere += " AND TaskEndTime < getdate() and isnull(ExecuteEndTime,'')=''";
                else
                    strWhere += " AND TaskEndTime >= getdate() and isnull(ExecuteEndTime,'')=''";
            }

            DataSet ds = new DataSet();
            // This query uses EnumDataSource.FromSQL, where the other lists use FromSQLExec. Tasks
            // sort by TaskRoleCode, FrequencyTitle, then TaskBeginTime.
            if (!string.IsNullOrEmpty(BurstSQLConStr))
                ds = BaseGetData.GetList(BurstSQLConStr, out pageCount, out counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "TaskRoleCode,FrequencyTitle,TaskBeginTime", (int)EnumDataSource.FromSQL, "View_Tb_Eq_Task_Maintenance", "TaskId");
            else
                return "{\"total\":0,\"rows\":[]}";

            string JsonStr = JSONHelper.ToEasyUiGrid(ds);
            return JsonStr;
        }
        #endregion

    }


}
