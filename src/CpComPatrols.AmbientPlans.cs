/*
 * Maintains inspection plan templates, their points, and the tasks generated from them for the
 * ambient inspection type. Every public method takes one DataRow of request fields and returns a
 * string: write operations return an empty string, audit returns a message when it refuses, and
 * reads return JSON (an EasyUI grid object or a serialized table). Plan rows are handled through
 * the M_Plan_Ambient / B_Plan_Ambient pair: load with GetModel, change fields, then Update. Point,
 * task and statistics work goes through DbHelperSQLP, with stored procedures or built SQL. Task
 * operations use a per-community connection from bp.GetBurstConnection, and plan operations use
 * PubConstant.PrivateConnectionString. SavePlanTemplate_Ambient and RefreshPoint_Ambient both
 * rebuild a plan's points through Proc_Cp_SavePlanPoint_Ambient.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using System.Data.SqlClient;
using Dapper;
using DapperExtensions;
using ELBELIA.DBUtility;
using ELBELIA.DBComTables;
using ELBELIA.DBComTables.Cp;
using System.Transactions;

namespace Libraries
{
    public partial class CpComPatrols:PubInfo
    {
        #region 全局变量   
        private ELBELIA.BLL.Cp.Bll_Tb_CP_SysStandard B_SysStandard = new ELBELIA.BLL.Cp.Bll_Tb_CP_SysStandard();
        private ELBELIA.Model.Cp.Tb_CP_SysStandard M_SysStandard = new ELBELIA.Model.Cp.Tb_CP_SysStandard();
        private ELBELIA.BLL.Cp.Bll_Tb_CP_SysStandardRule B_SysStandardRule = new ELBELIA.BLL.Cp.Bll_Tb_CP_SysStandardRule();
        private ELBELIA.Model.Cp.Tb_CP_SysStandardRule M_SysStandardRule = new ELBELIA.Model.Cp.Tb_CP_SysStandardRule();

        private ELBELIA.Model.Cp.Tb_CP_Dictionary M_Dictionary = new ELBELIA.Model.Cp.Tb_CP_Dictionary();
        private ELBELIA.BLL.Cp.Bll_Tb_CP_Dictionary B_Dictionary = new ELBELIA.BLL.Cp.Bll_Tb_CP_Dictionary();

        private ELBELIA.Model.Cp.Tb_CP_TaskLevel M_TaskLevel = new ELBELIA.Model.Cp.Tb_CP_TaskLevel();
        private ELBELIA.BLL.Cp.Bll_Tb_CP_TaskLevel B_TaskLevel = new ELBELIA.BLL.Cp.Bll_Tb_CP_TaskLevel();

        private ELBELIA.Model.Cp.Tb_CP_Plan M_Plan = new ELBELIA.Model.Cp.Tb_CP_Plan();
        private ELBELIA.BLL.Cp.Bll_Tb_CP_Plan B_Plan = new ELBELIA.BLL.Cp.Bll_Tb_CP_Plan();

        private ELBELIA.Model.Cp.Tb_CP_Plan_Patrol M_Plan_Patrol = new ELBELIA.Model.Cp.Tb_CP_Plan_Patrol();
        private ELBELIA.BLL.Cp.Bll_Tb_CP_Plan_Patrol B_Plan_Patrol = new ELBELIA.BLL.Cp.Bll_Tb_CP_Plan_Patrol();

        private ELBELIA.Model.Cp.Tb_CP_Plan_Safe M_Plan_Safe = new ELBELIA.Model.Cp.Tb_CP_Plan_Safe();
        private ELBELIA.BLL.Cp.Bll_Tb_CP_Plan_Safe B_Plan_Safe = new ELBELIA.BLL.Cp.Bll_Tb_CP_Plan_Safe();

        /// <summary>
        /// Shared by all plan methods on this instance. Each one reassigns it by GetModel, or fills
        /// it in place with AppGlobal.FillModel, so it holds whichever plan the last call touched.
        /// </summary>
        private ELBELIA.Model.Cp.Tb_CP_Plan_Ambient M_Plan_Ambient = new ELBELIA.Model.Cp.Tb_CP_Plan_Ambient();
        private ELBELIA.BLL.Cp.Bll_Tb_CP_Plan_Ambient B_Plan_Ambient = new ELBELIA.BLL.Cp.Bll_Tb_CP_Plan_Ambient();
        /// <summary>
        /// Supplies LoginUserCode, which is stamped on edits, deletes and procedure calls. It also
        /// supplies GetBurstConnection, which resolves a connection string from a CommId and a
        /// database role.
        /// </summary>
        private BasePage bp = new BasePage();
        string SQLConnStr = "";

        #endregion

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SaveInspectionPlanMaintenanceEdit_Ambient(DataRow Row)
        {          
            string stTmp = "";

            // The "Main" role is used for this write. SeeHistory_Ambient asks for "Read" on the
            // same community.
            stTmp = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Main");
            // Every value is taken with ToString, so a DBNull field is sent as an empty string. A
            // column missing from the row throws before the procedure runs.
            SqlParameter[] parameters ={
                                           new SqlParameter("@TaskId",Row["TaskId"].ToString()),
                                           new SqlParameter("@NewBeginTime",Row["NewBeginTime"].ToString()),
                                           new SqlParameter("@NewEndTime",Row["NewEndTime"].ToString()),
                                           new SqlParameter("@NewTaskRoleCode",Row["NewTaskRoleCode"].ToString()),
                                           new SqlParameter("@NewTaskUserCode",Row["NewTaskUserCode"].ToString()),
                                           new SqlParameter("@NewTaskRoleName",Row["NewTaskRoleName"].ToString()),
                                           new SqlParameter("@NewTaskUserName",Row["NewTaskUserName"].ToString()),
                                           new SqlParameter("@UserCode",bp.LoginUserCode)
                                       };
            // The procedure's result set is discarded. Success is signalled only by returning the
            // empty string, and a database error propagates as an exception.
            new DbHelperSQLP(stTmp).RunProcedure("Proc_Tb_CP_SaveTaskEdit_Ambient", parameters, "ds");

            return "";
        }


        /// <summary>
        /// 查看历史
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SeeHistory_Ambient(DataRow Row)
        {
            string where = "";

            // Single quotes are doubled so the TaskId value stays one SQL string literal.
            if (Row.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(Row["TaskId"].ToString()))
            {
                where = where + " TaskId = '" + Row["TaskId"].ToString().Replace("'", "''") + "'";
            };

            string strSql = "select * from View_Tb_CP_TaskMaintenanceHistory_Ambient where " + where;
            string sttmp = "";
            // The history view is read over the community's "Read" connection, not the private
            // connection string.
            sttmp = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Read");
            DataTable dt = new DbHelperSQLP(sttmp).Query(strSql).Tables[0];

            // The whole history table is serialized, not wrapped in a paged grid object.
            string json = JSONHelper.FromDataTable(dt);
            return json;

        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string DelInspectionPlanMaintenance_Ambient(DataRow Row)
        {
            string strSQLList = "";

            string sttmp = "";          
            sttmp = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Main");
            // Quotes are doubled once here, and the result is reused in all three statements.
            string taskId = Row["TaskId"].ToString().Replace("'", "''");
            // CHARINDEX(TaskId, list) > 0 matches every task whose id occurs anywhere inside the
            // supplied string, so one call can remove several tasks. For example, "a1,b2" deletes
            // a1 and b2. The standards and point rows are deleted before the task rows, all in one
            // batch.
            strSQLList = "DELETE FROM dbo.Tb_CP_TaskStandard_Ambient WHERE CHARINDEX(TaskId,'" + taskId + "')>0;" +
                "DELETE FROM dbo.Tb_CP_TaskPoint_Ambient WHERE CHARINDEX(TaskId,'" + taskId + "')>0; " +
                "DELETE FROM dbo.Tb_CP_Task_Ambient WHERE CHARINDEX(TaskId,'" + taskId + "')>0";
            // Query is used only to execute the batch, and its result is ignored.
            new DbHelperSQLP(sttmp).Query(strSQLList);
            return "";
        }


        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SaveInspectionPlanMaintenanceColse_Ambient(DataRow Row)
        {
            string stTmp = "";

            stTmp = bp.GetBurstConnection(Row["CommId"].ToString(), "AMBIENT", "Main");
            string json = Row["TaskId"].ToString();

            // Writes the close user, time, reason and remark and sets IsClose=1. It applies to
            // every task matched by the same containment test used in delete, so a list of ids
            // closes them all together.
            string strSql = "update Tb_CP_Task_Ambient set CloseUserCode='" + Row["CloseUserCode"].ToString().Replace("'", "''") + "',CloseTime='" + Row["CloseTime"].ToString().Replace("'", "''") + "',CloseReason='" + Row["CloseReason"].ToString().Replace("'", "''") + "',CloseRemark='" + Row["CloseRemark"].ToString().Replace("'", "''") + "',IsClose=1" +
                            " where CHARINDEX(TaskId,'" + Row["TaskId"].ToString().Replace("'", "''") + "')>0";

            new DbHelperSQLP(stTmp).Query(strSql);

            return "";
        }


        /// <summary>
        /// 环境巡检任务统计_任务等级
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string AmbientTaskStatistics_TaskLevel(DataRow Row)
        {

            // Both bounds default to the current moment when the row lacks the column or leaves it
            // empty.
            DateTime BeginTime = DateTime.Now;
            DateTime EndTime = DateTime.Now;
            if (Row.Table.Columns.Contains("BeginTime") && !string.IsNullOrEmpty(Row["BeginTime"].ToString()))
            {
                // DateTime.Parse throws FormatException on text it cannot read, so bad input
                // aborts the query.
                BeginTime = DateTime.Parse(Row["BeginTime"].ToString());
            }
            if (Row.Table.Columns.Contains("EndTime") && !string.IsNullOrEmpty(Row["EndTime"].ToString()))
            {
                // One day is added only to a supplied end. A date-only value for day D parses to
                // midnight of D and becomes midnight of D+1. A defaulted end stays at the current
                // time.
                EndTime = DateTime.Parse(Row["EndTime"].ToString()).AddDays(1);
            }
            SqlParameter[] parameters ={
                                           new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                                           new SqlParameter("@TypeId",Row["TypeId"].ToString().Trim()),
                                           new SqlParameter("@LevelId",Row["LevelId"].ToString().Trim()),
                                           new SqlParameter("@BeginTime",BeginTime),
                                           new SqlParameter("@EndTime",EndTime),
                                           new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),                                  
                                           new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString())) 
                                       };

            // Filtering by community happens inside the procedure through @CommId, not by choosing
            // a per-community connection.
            DataSet ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Cp_AmbientTaskStatistics_TaskLevel", parameters, "RetDataSet");
            // The DataSet is wrapped into an EasyUI grid object.
            String json = JSONHelper.ToEasyUiGrid(ds);

            return json;
        }


        /// <summary>
        /// 根据ID审核
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string ExaminePlanTemplateById_Ambient(DataRow Row)
        {
            // PlanId must match a stored plan. The method goes on to use the loaded model
            // directly.
            M_Plan_Ambient = B_Plan_Ambient.GetModel(Row["PlanId"].ToString());
            // PointNum is nullable, so both null and zero count as "no points". The method then
            // returns a message instead of the empty string, and nothing is updated.
            if (M_Plan_Ambient.PointNum == 0 || M_Plan_Ambient.PointNum == null)
            {
                return "未添加点位，无法审核！";
            }
            // Across these methods the IsAuditing values are 0 (set by save), 1 (approved here)
            // and 2 (sent back by the next method).
            M_Plan_Ambient.IsAuditing = 1;
            M_Plan_Ambient.AuditingRemark = Row["AuditingRemark"].ToString();
            B_Plan_Ambient.Update(M_Plan_Ambient);

            return "";
        }

        /// <summary>
        /// 根据ID审核退回
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string ExaminePlanTemplateByIdBack_Ambient(DataRow Row)
        {
            M_Plan_Ambient = B_Plan_Ambient.GetModel(Row["PlanId"].ToString());
            // A returned plan keeps its remark. Saving it again resets IsAuditing to 0.
            M_Plan_Ambient.IsAuditing = 2;
            M_Plan_Ambient.AuditingRemark = Row["AuditingRemark"].ToString();
            B_Plan_Ambient.Update(M_Plan_Ambient);
            return "";
        }

        /// <summary>
        /// 删除计划
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string DelPlanTemplateList_Ambient(DataRow Row)
        {
            // The id is passed through AppGlobal.ChkStr before lookup. Unlike the other plan
            // methods, it reads the Id column rather than PlanId.
            M_Plan_Ambient = B_Plan_Ambient.GetModel(AppGlobal.ChkStr(Row["Id"].ToString()));
            // A soft delete: the row stays, and GetPlanTemplateList_Ambient hides it with its
            // ISNULL(IsDelete,0)=0 filter.
            M_Plan_Ambient.IsDelete = 1;
            M_Plan_Ambient.DelTime = DateTime.Now;
            M_Plan_Ambient.DelUserCode = bp.LoginUserCode;
            B_Plan_Ambient.Update(M_Plan_Ambient);
            return "";
        }


        /// <summary>
        /// 设置启用禁用
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string EnablePlanTemplateById_Ambient(DataRow Row)
        {
            M_Plan_Ambient = B_Plan_Ambient.GetModel(Row["PlanId"].ToString());
            // Flips between 1 and 0: 1 becomes 0 and 0 becomes 1. A stored value outside these
            // two, such as 2, would become -1.
            M_Plan_Ambient.IsEnable = 1 - M_Plan_Ambient.IsEnable;
            B_Plan_Ambient.Update(M_Plan_Ambient);
            return "";
        }


        /// <summary>
        /// 计划维护-计划模板维护列表查询
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPlanTemplateList_Ambient(DataRow Row)
        {
            // The empty grid returned when no community is given, so the page shows zero rows
            // without a database call.
            string rows = "{\"total\":0,\"rows\":[]}";
            StringBuilder strWhere = new StringBuilder();
            // Each condition starts with AND and is appended after this soft-delete filter. Text
            // fields match by LIKE '%…%'; ids and flags match exactly.
            strWhere.Append(" AND ISNULL(IsDelete,0)=0");
            if (Row.Table.Columns.Contains("PlanName") && !string.IsNullOrEmpty(Row["PlanName"].ToString()))
            {
                strWhere.Append(" And PlanName like '%" + Row["PlanName"].ToString().Replace("'", "''") + "%'");
            }
            if (Row.Table.Columns.Contains("RoleName") && !string.IsNullOrEmpty(Row["RoleName"].ToString()))
            {
                strWhere.Append(" And TaskRoleName like '%" + Row["RoleName"].ToString().Replace("'", "''") + "%'");
            }
            if (Row.Table.Columns.Contains("LevelId") && !string.IsNullOrEmpty(Row["LevelId"].ToString()))
            {

                strWhere.Append(" and LevelId = '" + Row["LevelId"].ToString().Replace("'", "''") + "'");
            }
            if (Row.Table.Columns.Contains("FrequencyTitle") && !string.IsNullOrEmpty(Row["FrequencyTitle"].ToString()))
            {
                strWhere.Append(" And FrequencyTitle like '%" + Row["FrequencyTitle"].ToString().Replace("'", "''") + "%'");
            }
            if (Row.Table.Columns.Contains("PlanId") && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                strWhere.Append(" and PlanId = '" + Row["PlanId"].ToString().Replace("'", "''") + "'");
            }
            if (Row.Table.Columns.Contains("IsEnable") && !string.IsNullOrEmpty(Row["IsEnable"].ToString()))
            {
                strWhere.Append(" and IsEnable = '" + Row["IsEnable"].ToString().Replace("'", "''") + "'");
            }
            if (Row.Table.Columns.Contains("IsAuditing") && !string.IsNullOrEmpty(Row["IsAuditing"].ToString()))
            {
                strWhere.Append(" and IsAuditing = '" + Row["IsAuditing"].ToString().Replace("'", "''") + "'");
            }
            // CommId is required. Without it the method returns the empty grid built above and
            // skips the query.
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                strWhere.Append(" and CommId = '" + Row["CommId"].ToString().Replace("'", "''") + "'");
            }
            else
            {
                return rows;
            }

            if (Row.Table.Columns.Contains("PlanId") && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                strWhere.Append(" and PlanId = '" + Row["PlanId"].ToString().Replace("'", "''") + "'");
            }
            string strViewName = "View_Tb_CP_Plan_Ambient_Filter";
            // Pages over the filter view with key column PlanId. Enabled plans come first, then
            // plans are ordered by add time. PageCount and Counts receive the totals through out
            // parameters.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "IsEnable desc,AddTime", 1, strViewName, "PlanId");

            rows = JSONHelper.ToEasyUiGrid(ds);
            return rows;
        }


        /// <summary>
        /// 环境巡检-计划模板-保存
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SavePlanTemplate_Ambient(DataRow Row)
        {
            string json = "";
            // Copies the row's fields onto the shared model object before the add or edit branch
            // decides what else to set.
            AppGlobal.FillModel(Row, M_Plan_Ambient);
            // "add" creates a new plan with a fresh GUID. It starts unaudited (0) and enabled (1)
            // and is stamped with the current user and time.
            if (Row["CpOpType"].ToString() == "add")//增加
            {
                M_Plan_Ambient.PlanId = Guid.NewGuid().ToString();
                M_Plan_Ambient.IsAuditing = 0;
                M_Plan_Ambient.IsEnable = 1;
                M_Plan_Ambient.AddUserCode = bp.LoginUserCode;
                M_Plan_Ambient.AddTime = DateTime.Now;

                B_Plan_Ambient.Add(M_Plan_Ambient);
            }
            else
            {
                ELBELIA.Model.Cp.Tb_CP_Plan_Ambient MO = new ELBELIA.Model.Cp.Tb_CP_Plan_Ambient();
                // Loads the stored plan so the fields below come from the database, not from the
                // request.
                MO = B_Plan_Ambient.GetModel(M_Plan_Ambient.PlanId);
                M_Plan_Ambient.IsAuditing = 0;
                // The point count, must-check count, other-point percentage and the add user and
                // time are kept from the stored row. Any values for them in the row are
                // overwritten. IsAuditing is reset to 0, so every edit needs a fresh audit.
                M_Plan_Ambient.MustCheckPointNum = MO.MustCheckPointNum;
                M_Plan_Ambient.OtherPointPercentage = MO.OtherPointPercentage;
                M_Plan_Ambient.PointNum = MO.PointNum;
                M_Plan_Ambient.AddUserCode = MO.AddUserCode;
                M_Plan_Ambient.AddTime = MO.AddTime;
                M_Plan_Ambient.IsAuditing = 0;
                B_Plan_Ambient.Update(M_Plan_Ambient);
            }

            // With ||, NeedClear is read only when CpOpType is not "add". An edit row must carry
            // that column, while an add row need not.
            if (Row["CpOpType"].ToString() == "add" || Row["NeedClear"].ToString() == "1")
            {
                SqlParameter[] parameters ={
                                           new SqlParameter("@PlanId",M_Plan_Ambient.PlanId),
                                           new SqlParameter("@UserCode",bp.LoginUserCode)
                                       };

                // Rebuilds the plan's point list. The first result table is returned as JSON. An
                // edit without NeedClear="1" returns the empty string instead.
                DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Cp_SavePlanPoint_Ambient", parameters, "RetDataSet").Tables[0];
                json = JSONHelper.FromDataTable(dt);
            }


            return json;
        }

        /// <summary>
        /// 环境巡检-计划模板-刷新计划
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string RefreshPoint_Ambient(DataRow Row)
        {
            string json = "";
            SqlParameter[] parameters ={
                                           new SqlParameter("@PlanId",Row["PlanId"].ToString()),
                                           new SqlParameter("@UserCode",bp.LoginUserCode)
                                       };

            // Same procedure and parameters as the rebuild inside SavePlanTemplate_Ambient, run on
            // demand for an existing PlanId.
            DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Cp_SavePlanPoint_Ambient", parameters, "RetDataSet").Tables[0];
            json = JSONHelper.FromDataTable(dt);

            return json;
        }


        /// <summary>
        ///环境巡检-计划模板-查询有关联的点位
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPlanTemplatePoint_Ambient(DataRow Row)
        {

            StringBuilder strWhere = new StringBuilder();
            // Points are listed only when a PlanId is supplied. Otherwise an empty DataSet is
            // serialized as the grid.
            strWhere.Append(" AND ISNULL(IsDelete,0)=0 ");

            DataSet ds = new DataSet();
            //计划模板
            if (Row.Table.Columns.Contains("PlanId") && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                strWhere.Append(" And PlanId = '" + Row["PlanId"].ToString().Replace("'", "''") + "'");
                //设施点位树
                if (Row.Table.Columns.Contains("SysPointId") && !string.IsNullOrEmpty(Row["SysPointId"].ToString()))
                {
                    // Containment match: the supplied text may hold several point ids, and any
                    // point whose id occurs in it is kept.
                    strWhere.Append(" And CHARINDEX(SysPointId,'" + Row["SysPointId"].ToString().Replace("'", "''") + "')>0");
                }
                //设备编码
                if (Row.Table.Columns.Contains("PointCode") && !string.IsNullOrEmpty(Row["PointCode"].ToString()))
                {
                    strWhere.Append(" And PointCode like '%" + Row["PointCode"].ToString().Replace("'", "''") + "%'");
                }
                //设备名称
                if (Row.Table.Columns.Contains("PointName") && !string.IsNullOrEmpty(Row["PointName"].ToString()))
                {
                    strWhere.Append(" And PointName like '%" + Row["PointName"].ToString().Replace("'", "''") + "%'");
                }

                //设施/环境
                if (Row.Table.Columns.Contains("TaskType") && !string.IsNullOrEmpty(Row["TaskType"].ToString()))
                {
                    strWhere.Append(" And TaskType = '" + Row["TaskType"].ToString().Replace("'", "''") + "'");
                }
                //专业
                if (Row.Table.Columns.Contains("Professional") && !string.IsNullOrEmpty(Row["Professional"].ToString()))
                {
                    // Keeps points linked to an object that has a standard whose Professional
                    // value occurs in the supplied text. The DType filter below works the same way
                    // on the DType column.
                    strWhere.Append(" And SysPointId IN (SELECT SysPointId FROM dbo.Tb_CP_SysPointObject WHERE SysObjId IN (SELECT SysObjId FROM dbo.Tb_CP_SysStandard WHERE CHARINDEX(Professional,'" + Row["Professional"].ToString().Replace("'", "''") + "')>0)) ");
                }

                //动设备/静设备
                if (Row.Table.Columns.Contains("DType") && !string.IsNullOrEmpty(Row["DType"].ToString()))
                {
                    strWhere.Append(" And SysPointId IN (SELECT SysPointId FROM dbo.Tb_CP_SysPointObject WHERE SysObjId IN (SELECT SysObjId FROM dbo.Tb_CP_SysStandard WHERE CHARINDEX(DType,'" + Row["DType"].ToString().Replace("'", "''") + "')>0)) ");
                }

                string strViewName = "View_Tb_CP_PlanPoint_Ambient_Filter";
                // Must-check points are listed first, then points are ordered by Sort and by add
                // time. PlanPointId is the paging key.
                ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "IsMustCheck desc,Sort asc,addtime", 1, strViewName, "PlanPointId");
            }

            String json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }

        /// <summary>
        /// 环境巡检-计划模板-删除无关联点位
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string DelPlanPoint_Ambient(DataRow Row)
        {
            // The selected point ids go to the procedure as one string, together with the plan and
            // the acting user.
            SqlParameter[] parameters ={
                                           new SqlParameter("@Ids",Row["Ids"].ToString()),
                                           new SqlParameter("@PlanId",Row["PlanId"].ToString()),
                                           new SqlParameter("@UserCode",bp.LoginUserCode)
                                       };
            new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_CP_PlanDeletePoint_Ambient", parameters, "ds");
            return "";
        }


        /// <summary>
        /// 保存需巡检占比
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string SavePercentage_Ambient(DataRow Row)
        {
            M_Plan_Ambient = B_Plan_Ambient.GetModel(Row["PlanId"].ToString());
            // Convert.ToDecimal throws on text that is not a number, and the plan is then left
            // unchanged. The method is private, so it is reachable only from inside the class.
            M_Plan_Ambient.OtherPointPercentage = Convert.ToDecimal(Row["OtherPointPercentage"].ToString());
            B_Plan_Ambient.Update(M_Plan_Ambient);
            return "";
        }


        /// <summary>
        ///环境巡检-计划模板-设为必检
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SetPlanPointGo_Ambient(DataRow Row)
        {
            // Same parameter shape as DelPlanPoint_Ambient: an id string, the plan and the user,
            // passed to the must-check procedure.
            SqlParameter[] parameters ={
                                           new SqlParameter("@Ids",Row["Ids"].ToString()),
                                           new SqlParameter("@PlanId",Row["PlanId"].ToString()),
                                           new SqlParameter("@UserCode",bp.LoginUserCode)
                                       };
            new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_CP_SetPlanPointGo_Ambient", parameters, "ds");
            return "";
        }

        /// <summary>
        /// 排序保存
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SetSortGo_Ambient(DataRow Row)
        {
            string json = Row["Json"].ToString();
            // The client's JSON is turned into a DataTable. ADO.NET sends a DataTable value as a
            // table-valued parameter, so the procedure receives all rows at once.
            DataTable dt = JSONHelper.JsonToDataTable(json);
            SqlParameter[] parameters ={
                                           new SqlParameter("@dt",dt),
                                           new SqlParameter("@PlanId",Row["PlanId"].ToString()),
                                           new SqlParameter("@UserCode",bp.LoginUserCode)
                                       };
            // The first cell of the first result table is returned as the message for the caller.
            // An empty result set throws here.
            string strReturn = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).RunProcedure("Proc_CP_SetSortGo_Ambient", parameters, "ds").Tables[0].Rows[0][0].ToString();

            return strReturn;
        }


        /// <summary>
        /// 根据计划模板获取其他点位占比
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetOtherPointPercentageByPlanId_Ambient(DataRow Row)
        {
            // Reads one plan's percentage directly. If no plan matches, Rows[0] throws, and a NULL
            // value comes back as an empty string.
            string strSql = "SELECT Top 1 OtherPointPercentage FROM dbo.Tb_CP_Plan_Ambient WHERE PlanId='" + Row["PlanId"].ToString().Replace("'", "''") + "'";

            string str = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).Query(strSql).Tables[0].Rows[0][0].ToString();
            return str;
        }




        /// <summary>
        /// 任务管理-生成任务-查询计划
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPlanTemplateList_GenerationTask_Ambient(DataRow Row)
        {
            // Lists plans available for task generation. Unlike the template list, it passes the
            // current user and lets the procedure do the filtering and paging.
            SqlParameter[] parameters ={
                                           new SqlParameter("@CommId",Row["CommId"].ToString().Trim()),
                                           new SqlParameter("@PlanName",Row["PlanName"].ToString().Trim()),                                        
                                           new SqlParameter("@TaskRoleCode",Row["TaskRoleCode"].ToString().Trim()),
                                           new SqlParameter("@LevelId",Row["LevelId"].ToString().Trim()),
                                           new SqlParameter("@UserCode",bp.LoginUserCode),
                                           new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),                                  
                                           new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString())) 
                                       };

            DataSet ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Cp_GetPlanTemplateList_GenerationTask_Ambient", parameters, "RetDataSet");
            String json = JSONHelper.ToEasyUiGrid(ds);

            return json;
        }


        /// <summary>
        /// 根据PlanId，获取计划任务_走向
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPlanRoute_Ambient(DataRow Row)
        {
            // Only must-check points are included, ordered by Sort (the same column
            // GetPlanTemplatePoint_Ambient orders by), giving the point names in route order.
            string strSql = "SELECT PointName FROM dbo.View_Tb_CP_PlanPoint_Ambient_Filter WHERE PlanId='" + Row["PlanId"].ToString().Replace("'", "''") + "' AND ISNULL(IsMustCheck,0)=1 ORDER BY Sort";

            DataTable dt = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).Query(strSql).Tables[0];
            string json = JSONHelper.FromDataTable(dt);

            return json;
        }




    }
}
