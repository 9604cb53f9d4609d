/*
 * Handles patrol-plan requests that arrive as a DataRow of request fields and answers each one
 * with a JSON string. List methods build an AND-joined WHERE fragment from optional columns,
 * doubling single quotes in each value, and pass it with page and rows to BaseGetData.GetList over
 * a filter view. The other methods call stored procedures or plain queries through DbHelperSQLP on
 * the private connection string. SavePlanTemplate_Patrol fills the shared M_Plan_Patrol model,
 * inserts or updates it, and may regenerate the plan's public-area points. Other methods manage
 * those points, their grouping and percentages, and list rooms, buildings, units and floors for
 * vacant-room and renovation patrols.
 */
using ELBELIA.BLL.Cp;
using ELBELIA.DBUtility;
using ELBELIA.Model.Cp;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Libraries
{
    public partial class CpComPatrols : PubInfo
    {
        #region 巡查任务管理
        /// <summary>
        /// 获取巡查任务列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPlanTemplateList_Patrol(DataRow Row)
        {
            // This is the result when no CommId is supplied: an empty grid with a total of zero,
            // returned without touching the database.
            string ReturnValue = "{\"total\":0,\"rows\":[]}";

            StringBuilder StrWhere = new StringBuilder();
            // Soft-deleted plans are excluded, and ISNULL makes a null IsDelete count as not
            // deleted. Every later clause also starts with AND, so the filters chain onto this one
            // in the order they are appended.
            StrWhere.Append(" AND ISNULL(IsDelete,0)=0");
            // Each filter needs the column to exist and to be non-empty, so a request that omits a
            // field skips that filter instead of throwing. Values are wrapped in % for a substring
            // match, and each single quote is doubled so the value stays inside the literal: a'b
            // becomes 'a''b'.
            if (Row.Table.Columns.Contains("PlanName") && !string.IsNullOrEmpty(Row["PlanName"].ToString()))
            {
                StrWhere.Append(" And PlanName like '%" + Row["PlanName"].ToString().Replace("'", "''") + "%'");
            }
            // The request field RoleName filters the TaskRoleName column, so the request name and
            // the column name differ here.
            if (Row.Table.Columns.Contains("RoleName") && !string.IsNullOrEmpty(Row["RoleName"].ToString()))
            {
                StrWhere.Append(" And TaskRoleName like '%" + Row["RoleName"].ToString().Replace("'", "''") + "%'");
            }
            if (Row.Table.Columns.Contains("LevelId") && !string.IsNullOrEmpty(Row["LevelId"].ToString()))
            {
                StrWhere.Append(" and LevelId = '" + Row["LevelId"].ToString().Replace("'", "''") + "'");
            }
            if (Row.Table.Columns.Contains("FrequencyTitle") && !string.IsNullOrEmpty(Row["FrequencyTitle"].ToString()))
            {
                StrWhere.Append(" And FrequencyTitle like '%" + Row["FrequencyTitle"].ToString().Replace("'", "''") + "%'");
            }
            if (Row.Table.Columns.Contains("PlanId") && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                StrWhere.Append(" and PlanId = '" + Row["PlanId"].ToString().Replace("'", "''") + "'");
            }
            if (Row.Table.Columns.Contains("IsEnable") && !string.IsNullOrEmpty(Row["IsEnable"].ToString()))
            {
                StrWhere.Append(" and IsEnable = '" + Row["IsEnable"].ToString().Replace("'", "''") + "'");
            }
            if (Row.Table.Columns.Contains("IsAuditing") && !string.IsNullOrEmpty(Row["IsAuditing"].ToString()))
            {
                StrWhere.Append(" and IsAuditing = '" + Row["IsAuditing"].ToString().Replace("'", "''") + "'");
            }
            // CommId is required. If it is missing or empty, the else branch returns the empty
            // grid before any query is built or run.
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                StrWhere.Append(" and CommId = '" + Row["CommId"].ToString().Replace("'", "''") + "'");
            }
            else
            {
                return ReturnValue;
            }
            if (Row.Table.Columns.Contains("PlanId") && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                StrWhere.Append(" and PlanId = '" + Row["PlanId"].ToString().Replace("'", "''") + "'");
            }
            string StrViewName = "View_Tb_CP_Plan_Patrol_Filter";
            // Enabled plans come first, then plans are ordered by AddTime, with PlanId as the key
            // column. Convert.ToInt32 throws if page or rows is missing or not numeric. The
            // PageCount and Counts fields are overwritten through the out parameters on every
            // call.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, StrWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "IsEnable desc,AddTime", 1, StrViewName, "PlanId");
            ReturnValue = JSONHelper.ToEasyUiGrid(ds);
            return ReturnValue;
        }
        /// <summary>
        /// 保存巡查任务
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SavePlanTemplate_Patrol(DataRow Row)
        {
            string ReturnVal = "";
            // FillModel copies the row's values into the M_Plan_Patrol field. Both the add and the
            // update branches then work on this same instance.
            AppGlobal.FillModel(Row, M_Plan_Patrol);
            // Only the exact value "add" inserts. Any other CpOpType, including an empty one,
            // takes the update path.
            if (Row["CpOpType"].ToString() == "add")
            {
                // A new plan gets a fresh GUID string as its key. It starts unaudited (0) and
                // enabled (1), stamped with the current user code and local time.
                M_Plan_Patrol.PlanId = Guid.NewGuid().ToString();

                M_Plan_Patrol.IsAuditing = 0;
                M_Plan_Patrol.IsEnable = 1;
                M_Plan_Patrol.AddUserCode = bp.LoginUserCode;
                M_Plan_Patrol.AddTime = DateTime.Now;
                B_Plan_Patrol.Add(M_Plan_Patrol);
            }
            else
            {
                // The object created here is replaced at once by the stored record.
                // M_Plan_Patrol.PlanId, taken from the row, must name an existing plan, because
                // the following lines read fields from the returned model.
                Tb_CP_Plan_Patrol newModel = new Tb_CP_Plan_Patrol();
                newModel = B_Plan_Patrol.GetModel(M_Plan_Patrol.PlanId);
                // An edit always resets IsAuditing to 0. The creator, creation time, RoomState and
                // point settings are copied back from the stored record, so row values for these
                // fields never reach Update. IsEnable is not restored, so it keeps whatever
                // FillModel set.
                M_Plan_Patrol.IsAuditing = 0;
                M_Plan_Patrol.AddUserCode = newModel.AddUserCode;
                M_Plan_Patrol.AddTime = newModel.AddTime;
                M_Plan_Patrol.RoomState = newModel.RoomState;

                M_Plan_Patrol.IsMustCheck = newModel.IsMustCheck;
                M_Plan_Patrol.MustCheckPointNum = newModel.MustCheckPointNum;
                M_Plan_Patrol.OtherPointPercentage = newModel.OtherPointPercentage;
                M_Plan_Patrol.PointNum = newModel.PointNum;
                M_Plan_Patrol.CheckType = newModel.CheckType;
                M_Plan_Patrol.DListRange = newModel.DListRange;
                M_Plan_Patrol.DualListValue = newModel.DualListValue;
                M_Plan_Patrol.IsAuditing = 0;
                B_Plan_Patrol.Update(M_Plan_Patrol);
            }
            // Points are regenerated for the public-area type only on an add, or on an edit that
            // sends NeedClear "1". The && short-circuits, so NeedClear is read only when CpOpType
            // is not "add". An edit of a public-area plan without NeedClear "1" matches neither
            // branch and returns the empty string.
            if (Row["TypeName"].ToString() == "公区巡查" && (Row["CpOpType"].ToString() == "add" || Row["NeedClear"].ToString() == "1"))
            {
                SqlParameter[] parameters = {
					new SqlParameter("@PlanId",M_Plan_Patrol.PlanId),
					new SqlParameter("@UserCode", bp.LoginUserCode)};
                DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
                // RefreshPoint_PublicArea calls the same procedure. Its first result table is
                // serialised as a JSON array and returned to the caller.
                DataTable dt = m_Db.RunProcedureEQ("Proc_Cp_SavePlanPoint_PublicArea", parameters, "RetDataSet").Tables[0];
                ReturnVal = JSONHelper.FromDataTable(dt);
            }
            else if (Row["TypeName"].ToString() != "公区巡查")
            {
                // Plan types other than public-area get a fixed one-element array carrying the
                // saved PlanId, for example [{"PointNum":0,"PlanId":"<guid>"}], so the caller
                // receives the key in the same shape.
                ReturnVal = "[{\"PointNum\":0,\"PlanId\":\"" + M_Plan_Patrol.PlanId + "\"}]";
            }
            return ReturnVal;
        }
        string SavePercentage_Patrol(DataRow Row)
        {
            string StrJson = Row["Json"].ToString();
            DataTable dt = JSONHelper.JsonToDataTable(StrJson);

            SqlParameter[] parameters = {
					new SqlParameter("@dt",dt),
					new SqlParameter("@PlanId",Row["PlanId"].ToString()),
					new SqlParameter("@UserCode", bp.LoginUserCode)};
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            m_Db.RunProcedure("Proc_CP_SavePercentage_PublicArea", parameters, "ds");
            return "";
        }
        /// <summary>
        /// 刷新巡查点列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string RefreshPoint_PublicArea(DataRow Row)
        {
            // This re-runs the point procedure for an existing PlanId with the current user code
            // and returns its first table as JSON.
            string ReturnVal = "";

            SqlParameter[] parameters = {
					new SqlParameter("@PlanId",Row["PlanId"].ToString()),
					new SqlParameter("@UserCode", bp.LoginUserCode)};
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            DataTable dt = m_Db.RunProcedureEQ("Proc_Cp_SavePlanPoint_PublicArea", parameters, "RetDataSet").Tables[0];
            ReturnVal = JSONHelper.FromDataTable(dt);
            return ReturnVal;
        }
        #endregion


        #region 巡查点位管理
        /// <summary>
        /// 获取巡查点位
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPlanTemplatePoint_PublicArea(DataRow Row)
        {
            // Without a PlanId, ds stays an empty DataSet, no query runs, and an empty grid is
            // serialised.
            StringBuilder StrWhere = new StringBuilder();
            StrWhere.Append(" AND ISNULL(IsDelete,0)=0 ");
            DataSet ds = new DataSet();
            if (Row.Table.Columns.Contains("PlanId") && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                StrWhere.Append(" And PlanId = '" + Row["PlanId"].ToString().Replace("'", "''") + "'");
                if (Row.Table.Columns.Contains("SysPointId") && !string.IsNullOrEmpty(Row["SysPointId"].ToString()))
                {
                    // CHARINDEX(SysPointId, input) > 0 keeps a point when its id occurs anywhere
                    // inside the supplied string. A list such as P1,P2 therefore selects both P1
                    // and P2. Matching is by substring, not by whole list item.
                    StrWhere.Append(" And CHARINDEX(SysPointId,'" + Row["SysPointId"].ToString().Replace("'", "''") + "')>0");
                }
                if (Row.Table.Columns.Contains("PointCode") && !string.IsNullOrEmpty(Row["PointCode"].ToString()))
                {
                    StrWhere.Append(" And PointCode like '%" + Row["PointCode"].ToString().Replace("'", "''") + "%'");
                }
                if (Row.Table.Columns.Contains("PointName") && !string.IsNullOrEmpty(Row["PointName"].ToString()))
                {
                    StrWhere.Append(" And PointName like '%" + Row["PointName"].ToString().Replace("'", "''") + "%'");
                }
                if (Row.Table.Columns.Contains("TaskType") && !string.IsNullOrEmpty(Row["TaskType"].ToString()))
                {
                    StrWhere.Append(" And TaskType = '" + Row["TaskType"].ToString().Replace("'", "''") + "'");
                }
                if (Row.Table.Columns.Contains("Professional") && !string.IsNullOrEmpty(Row["Professional"].ToString()))
                {
                    // Professional and DType filter points indirectly. A point is kept when it
                    // links through Tb_CP_SysPointObject to a standard in Tb_CP_SysStandard whose
                    // Professional or DType value occurs inside the supplied string.
                    StrWhere.Append(" And SysPointId IN (SELECT SysPointId FROM dbo.Tb_CP_SysPointObject WHERE SysObjId IN (SELECT SysObjId FROM dbo.Tb_CP_SysStandard WHERE CHARINDEX(Professional,'" + Row["Professional"].ToString().Replace("'", "''") + "')>0)) ");
                }
                if (Row.Table.Columns.Contains("DType") && !string.IsNullOrEmpty(Row["DType"].ToString()))
                {
                    StrWhere.Append(" And SysPointId IN (SELECT SysPointId FROM dbo.Tb_CP_SysPointObject WHERE SysObjId IN (SELECT SysObjId FROM dbo.Tb_CP_SysStandard WHERE CHARINDEX(DType,'" + Row["DType"].ToString().Replace("'", "''") + "')>0)) ");
                }
                string StrViewName = "View_Tb_CP_PlanPoint_PublicArea_Filter";
                // Must-check points come first, then points in Sort order, then by addtime, keyed
                // by PlanPointId.
                ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, StrWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "IsMustCheck desc,Sort asc,addtime", 1, StrViewName, "PlanPointId");
            }
            string ReturnValue = JSONHelper.ToEasyUiGrid(ds);
            return ReturnValue;
        }
        /// <summary>
        /// 删除巡查点位
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string DelPlanPoint_PublicArea(DataRow Row)

        {
            // The Ids field is sent as one string parameter together with the plan and the user
            // code. The method always returns the empty string.
            SqlParameter[] parameters = {
					new SqlParameter("@Ids",Row["Ids"].ToString()),
					new SqlParameter("@PlanId",Row["PlanId"].ToString()),
					new SqlParameter("@UserCode", bp.LoginUserCode)};
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            m_Db.RunProcedure("Proc_Tb_CP_PlanDeletePoint_PublicArea", parameters, "ds");
            return "";
        }
        /// <summary>
        /// 设置巡查点位不巡查
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SetPlanPointGo_PublicArea(DataRow Row)
        {
            // This takes the same Ids, PlanId and UserCode shape as the delete call, but runs a
            // different procedure and also returns the empty string.
            SqlParameter[] parameters = {
					new SqlParameter("@Ids",Row["Ids"].ToString()),
                    new SqlParameter("@PlanId",Row["PlanId"].ToString()),
					new SqlParameter("@UserCode", bp.LoginUserCode)};
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            m_Db.RunProcedure("Proc_Tb_CP_SetPlanPointGo_PublicArea", parameters, "ds");
            return "";
        }
        /// <summary>
        ///  设置巡查点分组
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SetSortGo_PublicArea(DataRow Row)
        {
            string StrJson = Row["Json"].ToString();
            // The Json field is converted to a DataTable and passed as a table-valued @dt
            // parameter, so its columns must match what the procedure expects.
            DataTable dt = JSONHelper.JsonToDataTable(StrJson);

            SqlParameter[] parameters = {
					new SqlParameter("@dt",dt),
					new SqlParameter("@PlanId",Row["PlanId"].ToString()),
					new SqlParameter("@UserCode", bp.LoginUserCode)};
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            // The first cell of the first result table is returned as text. This throws if the
            // procedure returns no table or no row.
            string notOkStr = m_Db.RunProcedure("Proc_CP_SetSortGo_PublicArea", parameters, "ds").Tables[0].Rows[0][0].ToString();
            return notOkStr;
        }
        /// <summary>
        /// 根据PlanId 获取其它点位百分比
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetOtherPointPercentageByPlanId_PublicArea(DataRow Row)
        {
            // The PlanId value has its quotes doubled before it is put into the literal. If no
            // plan matches, Rows[0] throws. If the percentage is null, DBNull.ToString() gives the
            // empty string.
            string StrSql = @"SELECT Top 1 OtherPointPercentage FROM dbo.Tb_CP_Plan_Patrol WHERE PlanId='" + Row["PlanId"].ToString().Replace("'", "''") + "'";
            string tz = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).Query(StrSql).Tables[0].Rows[0][0].ToString();
            return tz;
        }
        #endregion
        #region 巡查任务生成
        /// <summary>
        /// 巡查任务生成
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPlanTemplateList_GenerationTask_Patrol(DataRow Row)
        {
            // The columns CommId, PlanName, TaskRoleCode, LevelId, page and rows must all exist on
            // the row, because the DataRow indexer throws for an absent column. The text values
            // are trimmed, and paging is passed to the procedure as PageIndex and PageSize.
            SqlParameter[] parameters = {
					new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                    new SqlParameter("@PlanName",Row["PlanName"].ToString().Trim()),
                    new SqlParameter("@TaskRoleCode",Row["TaskRoleCode"].ToString().Trim()),
                    new SqlParameter("@LevelId",Row["LevelId"].ToString().Trim()),
					new SqlParameter("@UserCode", bp.LoginUserCode),
                    new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                    new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString()))
            };
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            DataSet ds = m_Db.RunProcedureEQ("Proc_Cp_GetPlanTemplateList_GenerationTask_Patrol", parameters, "RetDataSet");
            string ReturnVal = JSONHelper.ToEasyUiGrid(ds);
            return ReturnVal;
        }
        public string GetPlanRoute_PublicArea(DataRow Row)
        {
            // Only must-check points are returned, with a null flag counting as not must-check.
            // Their names come in Sort order, as a JSON array of PointName objects.
            string StrSql = @"SELECT PointName FROM dbo.View_Tb_CP_PlanPoint_PublicArea_Filter WHERE PlanId='" + Row["PlanId"].ToString().Replace("'", "''") + "' AND ISNULL(IsMustCheck,0)=1 ORDER BY Sort";
            DataTable tz = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).Query(StrSql).Tables[0];
            string rolval = JSONHelper.FromDataTable(tz);
            return rolval;
        }
        /// <summary>
        /// 重载其它点位百分比
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string ReloadOtherPointPercentage_PublicArea(DataRow Row)
        {
            SqlParameter[] parameters = {
					new SqlParameter("@PlanId",Row["PlanId"].ToString())};
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            // Only PlanId is sent. The first cell of the first result table comes back as a
            // string, and the call throws if no row is returned.
            string notOkStr = m_Db.RunProcedure("Proc_CP_ReloadOtherPointPercentage_PublicArea", parameters, "ds").Tables[0].Rows[0][0].ToString();
            return notOkStr;
        }
        /// <summary>
        /// 获取巡查点位有比例的点位
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string PlanPointPercentageList_PublicArea(DataRow Row)
        {
            StringBuilder StrWhere = new StringBuilder();
            // The PointNum>0 condition is always applied, so only points with a positive count are
            // listed. Without a PlanId, the empty DataSet is returned as an empty grid.
            StrWhere.Append(" AND PointNum>0");
            DataSet ds = new DataSet();
            if (Row.Table.Columns.Contains("PlanId") && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                StrWhere.Append(" And PlanId = '" + Row["PlanId"].ToString().Replace("'", "''") + "'");
                string StrViewName = "View_Cp_PlanPointPercentage_PublicArea";
                // Page 1 with int.MaxValue rows returns every matching row in a single page,
                // ordered by SysPointId.
                ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, StrWhere.ToString(), 1, int.MaxValue, "SysPointId", 1, StrViewName, "PlanId");
            }
            string ReturnValue = JSONHelper.ToEasyUiGrid(ds);
            return ReturnValue;
        }
        /// <summary>
        /// 是否设置过其它比例
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string IsSetOtherPointPercentage_PublicArea(DataRow Row)
        {
            // This counts the plan's rows that have PointNum > 0 but no OtherPointPercentage, and
            // returns the count as text. "0" means every such row already has a percentage, and
            // "3" means three still lack one.
            string StrSql = @"SELECT count(1) FROM dbo.View_Cp_PlanPointPercentage_PublicArea WHERE PlanId='" + Row["PlanId"].ToString().Replace("'", "''") + "' AND OtherPointPercentage IS NULL AND PointNum>0";
            string tz = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).Query(StrSql).Tables[0].Rows[0][0].ToString();
            return tz;
        }
        /// <summary>
        /// 获取非必查点位数量
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string HaveOtherPoint_PublicArea(DataRow Row)
        {
            // This counts the plan's points that are not must-check, treating a null IsMustCheck
            // as 0, and returns the count as a string such as "0" or "12".
            string StrSql = @"SELECT COUNT(1) FROM dbo.Tb_CP_PlanPoint_PublicArea WHERE PlanId='" + Row["PlanId"].ToString().Replace("'", "''") + "' AND ISNULL(IsMustCheck,0)=0";
            string tz = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).Query(StrSql).Tables[0].Rows[0][0].ToString();
            return tz;
        }
        #endregion
        #region 空房巡查管理
        /// <summary>
        /// 绑定房屋状态
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string BindRoomState_VacantRoom(DataRow Row)
        {
            // This lists every room state that is not deleted, ordered by SortNum. It is
            // serialised with DataTableToEasyUiJson rather than the ToEasyUiGrid used by the paged
            // lists.
            string StrSql = "SELECT * FROM Tb_HSPR_RoomState WHERE ISNULL(IsDelete,0)=0 ORDER BY SortNum";
            DataSet ds = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).Query(StrSql);
            string ReturnValue = JSONHelper.DataTableToEasyUiJson(ds.Tables[0]);
            return ReturnValue;
        }
        public string SaveVacantRoomPoint(DataRow Row)
        {
            // All eight row fields must exist and are sent as trimmed strings, including the
            // numeric-looking IsMustCheck and OtherPointPercentage, along with the current user
            // code.
            SqlParameter[] parameters = {
					new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                    new SqlParameter("@PlanId",Row["PlanId"].ToString().Trim()),
                    new SqlParameter("@RoomState",Row["RoomState"].ToString().Trim()),
                    new SqlParameter("@IsMustCheck",Row["IsMustCheck"].ToString().Trim()),
                    new SqlParameter("@OtherPointPercentage",Row["OtherPointPercentage"].ToString().Trim()),
                    new SqlParameter("@CheckType",Row["CheckType"].ToString().Trim()),
                    new SqlParameter("@DListRange",Row["DListRange"].ToString().Trim()),
                    new SqlParameter("@DualListValue",Row["DualListValue"].ToString().Trim()),
					new SqlParameter("@UserCode", bp.LoginUserCode)};
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            // The vacant-room point procedure's first result cell is returned as text. The call
            // throws if the procedure returns no row.
            string notOkStr = m_Db.RunProcedureEQ("Proc_Cp_Patrol_VacantRoom_SavePoint", parameters, "RetDataSet").Tables[0].Rows[0][0].ToString();
            return notOkStr;
        }
        /// <summary>
        /// 分页获数据
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetRoomListByTaskUser_VacantRoom(DataRow Row)
        {
            string Roomval = "";
            // Rooms are filtered by community, room state and plan. Paging is passed as PageIndex
            // and PageSize, and the procedure's DataSet is returned as a grid.
            SqlParameter[] parameters = {
					new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                    new SqlParameter("@RoomState",Row["RoomState"].ToString().Trim()),
                    new SqlParameter("@PlanId",Row["PlanId"].ToString().Trim()),
                    new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                    new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString()))
            };
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            DataSet ds = m_Db.RunProcedureEQ("Proc_Cp_GetRoomListByTaskUser_VacantRoom", parameters, "RetDataSet");
            Roomval = JSONHelper.ToEasyUiGrid(ds);
            return Roomval;
        }
        /// <summary>
        /// 获取巡查楼栋
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetBuildList_VacantRoom(DataRow Row)
        {
            string Roomval = "";
            // The building, unit and floor lists take CommId, RoomState, page and rows but no
            // PlanId, so they depend only on the community and the room state.
            SqlParameter[] parameters = {
					new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                    new SqlParameter("@RoomState",Row["RoomState"].ToString().Trim()),
                    new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                    new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString()))
            };
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            DataSet ds = m_Db.RunProcedureEQ("Proc_Cp_GetBuildList_VacantRoom", parameters, "RetDataSet");
            Roomval = JSONHelper.ToEasyUiGrid(ds);
            return Roomval;
        }
        /// <summary>
        /// 获取巡查单元
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetUnitList_VacantRoom(DataRow Row)
        {
            string Roomval = "";
            // This has the same parameter shape as the building list, but reads unit rows from its
            // own procedure.
            SqlParameter[] parameters = {
					new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                    new SqlParameter("@RoomState",Row["RoomState"].ToString().Trim()),
                    new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                    new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString()))
            };
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            DataSet ds = m_Db.RunProcedureEQ("Proc_Cp_GetUnitList_VacantRoom", parameters, "RetDataSet");
            Roomval = JSONHelper.ToEasyUiGrid(ds);
            return Roomval;
        }
        /// <summary>
        /// 获取巡查楼层
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetFloorList_VacantRoom(DataRow Row)
        {
            string Roomval = "";
            // This has the same parameter shape again, but reads floor rows from the floor
            // procedure.
            SqlParameter[] parameters = {
					new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                    new SqlParameter("@RoomState",Row["RoomState"].ToString().Trim()),
                    new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                    new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString()))
            };
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            DataSet ds = m_Db.RunProcedureEQ("Proc_Cp_GetFloorList_VacantRoom", parameters, "RetDataSet");
            Roomval = JSONHelper.ToEasyUiGrid(ds);
            return Roomval;
        }

        #endregion
        #region 装修巡查管理
        /// <summary>
        /// 保存装修巡查点位
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SaveRenovationPoint(DataRow Row)
        {
            // This sends the same eight fields and user code as SaveVacantRoomPoint but targets
            // the renovation procedure. Both return the first result cell as text.
            SqlParameter[] parameters = {
					new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                    new SqlParameter("@PlanId",Row["PlanId"].ToString().Trim()),
                    new SqlParameter("@RoomState",Row["RoomState"].ToString().Trim()),
                    new SqlParameter("@IsMustCheck",Row["IsMustCheck"].ToString().Trim()),
                    new SqlParameter("@OtherPointPercentage",Row["OtherPointPercentage"].ToString().Trim()),
                    new SqlParameter("@CheckType",Row["CheckType"].ToString().Trim()),
                    new SqlParameter("@DListRange",Row["DListRange"].ToString().Trim()),
                    new SqlParameter("@DualListValue",Row["DualListValue"].ToString().Trim()),
					new SqlParameter("@UserCode", bp.LoginUserCode)};
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            string notOkStr = m_Db.RunProcedureEQ("Proc_Cp_Patrol_Renovation_SavePoint", parameters, "RetDataSet").Tables[0].Rows[0][0].ToString();
            return notOkStr;
        }
        /// <summary>
        /// 分页获数据
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetRoomListByTaskUser_Renovation(DataRow Row)
        {
            string Roomval = "";
            // This mirrors the vacant-room room list, filtering by community, room state and plan,
            // with paging handled by the renovation procedure.
            SqlParameter[] parameters = {
					new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                    new SqlParameter("@RoomState",Row["RoomState"].ToString().Trim()),
                    new SqlParameter("@PlanId",Row["PlanId"].ToString().Trim()),
                    new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                    new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString()))
            };
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            DataSet ds = m_Db.RunProcedureEQ("Proc_Cp_GetRoomListByTaskUser_Renovation", parameters, "RetDataSet");
            Roomval = JSONHelper.ToEasyUiGrid(ds);
            return Roomval;
        }
        /// <summary>
        /// 获取巡查楼栋
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetBuildList_Renovation(DataRow Row)
        {
            string Roomval = "";
            // As in the vacant-room group, the renovation building list has no PlanId and is
            // driven by CommId and RoomState only.
            SqlParameter[] parameters = {
					new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                    new SqlParameter("@RoomState",Row["RoomState"].ToString().Trim()),
                    new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                    new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString()))
            };
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            DataSet ds = m_Db.RunProcedureEQ("Proc_Cp_GetBuildList_Renovation", parameters, "RetDataSet");
            Roomval = JSONHelper.ToEasyUiGrid(ds);
            return Roomval;
        }
        /// <summary>
        /// 获取巡查单元
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetUnitList_Renovation(DataRow Row)
        {
            string Roomval = "";
            // This lists renovation units with the same community, room-state and paging
            // parameters as the renovation building list.
            SqlParameter[] parameters = {
					new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                    new SqlParameter("@RoomState",Row["RoomState"].ToString().Trim()),
                    new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                    new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString()))
            };
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            DataSet ds = m_Db.RunProcedureEQ("Proc_Cp_GetUnitList_Renovation", parameters, "RetDataSet");
            Roomval = JSONHelper.ToEasyUiGrid(ds);
            return Roomval;
        }
        /// <summary>
        /// 获取巡查楼层
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetFloorList_Renovation(DataRow Row)
        {
            string Roomval = "";
            // This lists renovation floors with the same parameters, and the procedure's DataSet
            // is returned as a grid.
            SqlParameter[] parameters = {
					new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                    new SqlParameter("@RoomState",Row["RoomState"].ToString().Trim()),
                    new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                    new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString()))
            };
            DbHelperSQLP m_Db = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString);
            DataSet ds = m_Db.RunProcedureEQ("Proc_Cp_GetFloorList_Renovation", parameters, "RetDataSet");
            Roomval = JSONHelper.ToEasyUiGrid(ds);
            return Roomval;
        }
        #endregion
    }
}
