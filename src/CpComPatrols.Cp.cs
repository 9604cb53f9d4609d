/*
 * Public entry points for the general patrol kind. Each forwards to a shared helper, passing kind
 * "" so that table, view and procedure names take no suffix, and burst "CP" where the shard
 * database is chosen per project. Plan templates go through B_Plan and the M_Plan field: a plan is
 * saved, its points arranged and then audited. Generation starts with StartTask and is polled
 * through TakeProgress. Task overview and maintenance then read and change the generated tasks in
 * the shard database.
 */
using System.Data;
using ELBELIA.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 巡更公共类: 计划模板 (Tb_CP_Plan)、任务生成、任务总览与维护 (分库 CP)
    /// </summary>
    public partial class CpComPatrols
    {
        /// <summary>
        /// Used both as the Tb_Task.TaskName that StartTask resets and as the name TakeProgress
        /// looks up and uses to end the background job, so the two calls have to share this value.
        /// </summary>
        private const string CpJob = "巡检任务生成";

        #region 巡更计划模板
        public string ExaminePlanTemplateById(DataRow Row)
        {
            // State 1 is the audit and needs at least one point. M_Plan is passed by ref, so
            // afterwards the field holds the loaded plan.
            return PlanAudit(Row, B_Plan, ref M_Plan, 1);
        }

        public string ExaminePlanTemplateByIdBack(DataRow Row)
        {
            // State 2 sends the plan back and skips the point-count check.
            return PlanAudit(Row, B_Plan, ref M_Plan, 2);
        }

        public string DelPlanTemplateList(DataRow Row)
        {
            // Each listed Id is loaded into M_Plan in turn, so the field ends up holding the
            // result of the last lookup.
            return PlanDelete(Row, B_Plan, ref M_Plan);
        }

        public string EnablePlanTemplateById(DataRow Row)
        {
            // Toggles IsEnable as 1 - IsEnable: 1 becomes 0 and 0 becomes 1.
            return PlanEnable(Row, B_Plan, ref M_Plan);
        }

        public string GetPlanTemplateList(DataRow Row)
        {
            return PlanTemplateGrid(Row, "");
        }

        public string SavePlanTemplate(DataRow Row)
        {
            // The request is written into the M_Plan field itself. A new plan, or one saved with
            // NeedClear=1, also gets its points rearranged.
            return PlanSave(Row, B_Plan, M_Plan, "");
        }

        public string RefreshPoint(DataRow Row)
        {
            // Rearranges the points from the plan's current settings and returns the procedure's
            // table as JSON.
            return PlanRefreshPoint(CpVal(Row, "PlanId"), "");
        }

        public string GetPlanTemplatePoint(DataRow Row)
        {
            return PlanPointGrid(Row, "");
        }

        public string DelPlanPoint(DataRow Row)
        {
            // Ids is passed to the procedure as a single string together with PlanId and the login
            // user.
            return PlanPointProc(Row, "Proc_Tb_CP_PlanDeletePoint");
        }

        /// <summary>保存各系统点位的其他检查点抽检比例 (Json)</summary>
        public string SavePercentage(DataRow Row)
        {
            // The procedure's result is discarded; the page always receives "".
            PlanJsonProc(Row, "Proc_CP_SavePercentage");
            return "";
        }

        public string SetPlanPointGo(DataRow Row)
        {
            return PlanPointProc(Row, "Proc_Tb_CP_SetPlanPointGo");
        }

        public string SetSortGo(DataRow Row)
        {
            // Unlike SavePercentage, this returns the procedure's first value.
            return PlanJsonProc(Row, "Proc_CP_SetSortGo");
        }

        public string GetOtherPointPercentageByPlanId(DataRow Row)
        {
            return PlanOtherPercentage(Row, "");
        }
        #endregion

        #region 生成巡更任务
        public string GetPlanTemplateList_GenerationTask(DataRow Row)
        {
            return PlanGenerationGrid(Row, "");
        }

        public string GetPlanRoute(DataRow Row)
        {
            return PlanRoute(Row, "");
        }

        /// <summary>重算方案各系统点位的检查点比例</summary>
        public string ReloadOtherPointPercentage(DataRow Row)
        {
            // Returns the procedure's first value, or "" if it returns no rows.
            return CpFirst(CpPrivateDb.RunProcedure("Proc_CP_ReloadOtherPointPercentage", new[] { CpPar("@PlanId", CpVal(Row, "PlanId")) }, "ds"));
        }

        /// <summary>方案中有检查点的系统点位及其抽检比例</summary>
        public string PlanPointPercentageList(DataRow Row)
        {
            // Without a PlanId no query runs and an empty grid is returned.
            if (CpVal(Row, "PlanId") == "")
                return EmptyGrid;
            // Passing a null row makes CpGrid return all matching rows as one page, with no
            // paging.
            return CpGrid(Bp.LoginSQLConnStr, null, " AND PointNum>0 AND PlanId='" + AppGlobal.ChkStr(CpVal(Row, "PlanId")) + "'", "SysPointId", 1, "View_Cp_PlanPointPercentage", "PlanId");
        }

        /// <summary>方案中未设抽检比例的系统点位数</summary>
        public string IsSetOtherPointPercentage(DataRow Row)
        {
            // The "0" default covers an empty result. A count above zero means some point with
            // check points still has no percentage.
            return CpFirst(CpPrivateDb.Query("SELECT COUNT(1) FROM dbo.View_Cp_PlanPointPercentage WHERE PlanId=@PlanId AND OtherPointPercentage IS NULL AND PointNum>0", CpPar("@PlanId", CpVal(Row, "PlanId"))), "0");
        }

        /// <summary>方案中非必检检查点数</summary>
        public string HaveOtherPoint(DataRow Row)
        {
            // Counts points whose IsMustCheck is 0 or null.
            return CpFirst(CpPrivateDb.Query("SELECT COUNT(1) FROM dbo.Tb_CP_PlanPoint WHERE PlanId=@PlanId AND ISNULL(IsMustCheck,0)=0", CpPar("@PlanId", CpVal(Row, "PlanId"))), "0");
        }
        #endregion

        #region 生产巡更任务
        public string StartTask(DataRow Row)
        {
            // Returns "true" as soon as the background job is queued; the page then polls
            // TakeProgress until Curr reaches 100.
            return TaskStart(Row, "", CpJob);
        }

        public string TakeProgress(DataRow Row)
        {
            // The request row is not used; the progress row is found by the login user and CpJob.
            return TaskProgress(CpJob);
        }

        public string GeneratingTaskProduceCount(DataRow Row)
        {
            // "true" when no problem of a type other than 正常 was recorded for the login user.
            return TaskProblemCount("");
        }

        public string GetTaskProduceList(DataRow Row)
        {
            return TaskProduceGrid(Row, "");
        }

        public string GetTaskProduceCommList(DataRow Row)
        {
            return TaskProduceCommGrid(Row, "");
        }

        public string GetTaskTempProblem(DataRow Row)
        {
            return TaskProblemGrid(Row, "");
        }

        public string IsTaskProduceImplement(DataRow Row)
        {
            return TaskProduceImplement(Row, "");
        }

        public string DelTaskProduce(DataRow Row)
        {
            return TaskProduceDelete(Row, "");
        }
        #endregion

        #region 发布任务
        public string GetPatrolPlanDetailsList(DataRow Row)
        {
            // burst "CP" makes GetBurstConnection choose the shard that holds the project's tasks.
            return TaskDetailGrid(Row, "", "CP");
        }

        public string IsPlanImplement(DataRow Row)
        {
            // Returns the numbers of the selected tasks that have already started,
            // comma-separated; "" means none have.
            return TaskImplemented(Row, "", "CP");
        }

        public string DelTask(DataRow Row)
        {
            // Deletes the tasks in the shard, then lowers TaskNum on the batch and on the batch's
            // project row in the login database.
            return TaskDelete(Row, "", "CP");
        }
        #endregion

        #region 计划维护
        public string GetInspectionPlanMaintenance(DataRow Row)
        {
            return TaskMaintenanceGrid(Row, "", "CP", "");
        }

        /// <summary>计划维护列表中本人或本人角色执行的任务</summary>
        public string GetInspectionPlanMaintenanceRoleList(DataRow Row)
        {
            // The login user's roles are read from the login database.
            DataTable roles = CpTable(new DbHelperSQLP(Bp.LoginSQLConnStr).Query("SELECT RoleCode FROM Tb_Sys_UserRole WHERE UserCode=@UserCode", CpPar("@UserCode", bp.LoginUserCode)));
            // Builds one OR group. For a user with roles R1 and R2 the result is " AND
            // (CHARINDEX(user,TaskUserCode)>0 OR CHARINDEX('R1',TaskRoleCode)>0 OR
            // CHARINDEX('R2',...)>0)". The closing bracket is added in the call below, and with no
            // roles only the user test remains.
            string mine = " AND (CHARINDEX('" + AppGlobal.ChkStr(bp.LoginUserCode) + "',ISNULL(TaskUserCode,''))>0";
            foreach (DataRow r in roles.Rows)
                mine += " OR CHARINDEX('" + AppGlobal.ChkStr(r[0].ToString()) + "',ISNULL(TaskRoleCode,''))>0";
            return TaskMaintenanceGrid(Row, "", "CP", mine + ")");
        }

        public string BuildTaskTemp(DataRow Row)
        {
            return TaskBuildTemp(Row, "", "CP");
        }

        public string SelInspectionPlanMaintenance(DataRow Row)
        {
            // The same helper serves the maintenance view here and the history view in SeeHistory.
            return TaskRows(Row, "View_Tb_CP_TaskPlanMaintenance", "CP");
        }

        public string SaveInspectionPlanMaintenanceEdit(DataRow Row)
        {
            return TaskSaveEdit(Row, "", "CP");
        }

        public string SeeHistory(DataRow Row)
        {
            return TaskRows(Row, "View_Tb_CP_TaskMaintenanceHistory", "CP");
        }

        public string DelInspectionPlanMaintenance(DataRow Row)
        {
            // Unlike DelTask, this ignores the deleted count and leaves the batch TaskNum counters
            // unchanged.
            TaskRowsDelete(Row, "", "CP");
            return "";
        }

        public string SaveInspectionPlanMaintenanceColse(DataRow Row)
        {
            // The CloseUserCode recorded comes from the request, not from the login user.
            return TaskClose(Row, "", "CP");
        }
        #endregion
    }
}
