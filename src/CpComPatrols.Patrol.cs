/*
 * Handles the patrol (巡更) scheme's requests. Each method takes a request DataRow and returns a
 * string. Nearly every method passes the call on to a shared helper of the partial class, giving
 * it the table suffix "_Patrol" and, where needed, the database key "PATROL". Plan audit, delete
 * and enable pass the shared B_Plan_Patrol object and the M_Plan_Patrol model by ref, so a helper
 * can replace the model the class holds. Task start and progress polling share the job name
 * PatrolJob. GetTaskOtherPointPercentageList_PublicArea is the only method here that builds its
 * own query.
 */
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 巡更计算方案: 方案审核 (Tb_CP_Plan_Patrol)、任务生成、总览、维护与巡检记录 (表后缀 _Patrol, 分库 PATROL)
    /// </summary>
    public partial class CpComPatrols
    {
        /// <summary>
        /// StartTask_Patrol and TakeProgress_Patrol both pass this name, so progress is read for
        /// the same job that was started. Both calls change together when this value changes.
        /// </summary>
        private const string PatrolJob = "巡更任务生成";

        #region 巡更计划模板
        public string ExaminePlanTemplateById_Patrol(DataRow Row)
        {
            // The only difference between this call and the one in
            // ExaminePlanTemplateByIdBack_Patrol is the last argument: 1 here, 2 there.
            return PlanAudit(Row, B_Plan_Patrol, ref M_Plan_Patrol, 1);
        }

        public string ExaminePlanTemplateByIdBack_Patrol(DataRow Row)
        {
            return PlanAudit(Row, B_Plan_Patrol, ref M_Plan_Patrol, 2);
        }

        public string DelPlanTemplateList_Patrol(DataRow Row)
        {
            // M_Plan_Patrol is passed by ref, so the helper may leave a different model in the
            // shared field. Later calls on this instance then see that model.
            return PlanDelete(Row, B_Plan_Patrol, ref M_Plan_Patrol);
        }

        public string EnablePlanTemplateById_Patrol(DataRow Row)
        {
            return PlanEnable(Row, B_Plan_Patrol, ref M_Plan_Patrol);
        }
        #endregion

        #region 巡更任务生成（可见之路）
        public string StartTask_Patrol(DataRow Row)
        {
            return TaskStart(Row, "_Patrol", PatrolJob);
        }

        public string TakeProgress_Patrol(DataRow Row)
        {
            // Row is not used. Progress depends only on the job name.
            return TaskProgress(PatrolJob);
        }

        public string GeneratingTaskProduceCount_Patrol(DataRow Row)
        {
            // Row is not used. The count depends only on the "_Patrol" suffix.
            return TaskProblemCount("_Patrol");
        }

        public string GetTaskProduceList_Patrol(DataRow Row)
        {
            return TaskProduceGrid(Row, "_Patrol");
        }

        public string GetTaskProduceCommList_Patrol(DataRow Row)
        {
            return TaskProduceCommGrid(Row, "_Patrol");
        }

        public string GetTaskTempProblem_Patrol(DataRow Row)
        {
            return TaskProblemGrid(Row, "_Patrol");
        }

        public string IsTaskProduceImplement_Patrol(DataRow Row)
        {
            return TaskProduceImplement(Row, "_Patrol");
        }

        public string DelTaskProduce_Patrol(DataRow Row)
        {
            return TaskProduceDelete(Row, "_Patrol");
        }
        #endregion

        #region 任务总览
        public string GetPatrolPlanDetailsList_Patrol(DataRow Row)
        {
            // The suffix selects the patrol tables and views. "PATROL" is passed separately as the
            // database key.
            return TaskDetailGrid(Row, "_Patrol", "PATROL");
        }

        public string IsPlanImplement_Patrol(DataRow Row)
        {
            return TaskImplemented(Row, "_Patrol", "PATROL");
        }

        public string DelTask_Patrol(DataRow Row)
        {
            return TaskDelete(Row, "_Patrol", "PATROL");
        }
        #endregion

        #region 任务维护
        public string GetInspectionPlanMaintenance_Patrol(DataRow Row)
        {
            // The fourth argument is passed as an empty string.
            return TaskMaintenanceGrid(Row, "_Patrol", "PATROL", "");
        }

        public string BuildTaskTemp_Patrol(DataRow Row)
        {
            return TaskBuildTemp(Row, "_Patrol", "PATROL");
        }

        public string SelInspectionPlanMaintenance_Patrol(DataRow Row)
        {
            // TaskRows takes a full view name rather than a suffix. SeeHistory_Patrol reuses it
            // with the history view.
            return TaskRows(Row, "View_Tb_CP_TaskPlanMaintenance_Patrol", "PATROL");
        }

        public string SaveInspectionPlanMaintenanceEdit_Patrol(DataRow Row)
        {
            return TaskSaveEdit(Row, "_Patrol", "PATROL");
        }

        public string SeeHistory_Patrol(DataRow Row)
        {
            return TaskRows(Row, "View_Tb_CP_TaskMaintenanceHistory_Patrol", "PATROL");
        }

        public string DelInspectionPlanMaintenance_Patrol(DataRow Row)
        {
            // The caller always gets an empty string. Whatever TaskRowsDelete returns is
            // discarded.
            TaskRowsDelete(Row, "_Patrol", "PATROL");
            return "";
        }

        public string SaveInspectionPlanMaintenanceColse_Patrol(DataRow Row)
        {
            return TaskClose(Row, "_Patrol", "PATROL");
        }
        #endregion

        #region 巡检记录查询
        /// <summary>巡更记录的打卡点</summary>
        public string GetTaskPointLog_Patrol(DataRow Row)
        {
            // Reads the PATROL database with an empty second argument and the TaskPointFilter
            // condition. Rows come from the punch-point log view, keyed by TaskPointLogId, with
            // DidTime as the sort field and sort value 1.
            return TaskRecordGrid(Row, "PATROL", "", TaskPointFilter, "DidTime", 1, "View_Tb_CP_TaskPointLog_Patrol", "TaskPointLogId");
        }

        public string GetCpPlanTaskList_Patrol(DataRow Row)
        {
            return TaskListGrid(Row, "_Patrol", "PATROL");
        }

        public string GetCpPlanTaskPointList_Patrol(DataRow Row)
        {
            return TaskPointGrid(Row, "_Patrol", "PATROL");
        }

        public string GetCpPlanTaskFilesList_Patrol(DataRow Row)
        {
            return TaskFileGrid(Row, "_Patrol", "PATROL");
        }

        /// <summary>任务各系统点位的其他检查点完成比例</summary>
        public string GetTaskOtherPointPercentageList_PublicArea(DataRow Row)
        {
            // Both TaskId and CommId are required. If either is empty, EmptyGrid is returned
            // without opening a connection, because CommId is also needed to choose the database.
            if (CpVal(Row, "TaskId") == "" || CpVal(Row, "CommId") == "")
                return EmptyGrid;
            // The connection comes from bp.GetBurstConnection(CommId, "PATROL", "Main"). TaskId
            // goes through AppGlobal.ChkStr before it is concatenated into the filter, so TaskId
            // T1 gives " AND TaskId='T1'". Rows come from the PublicArea percentage view, sorted
            // and keyed by SysPointId.
            return CpGrid(bp.GetBurstConnection(CpVal(Row, "CommId"), "PATROL", "Main"), null, " AND TaskId='" + AppGlobal.ChkStr(CpVal(Row, "TaskId")) + "'",
                "SysPointId", 1, "View_Cp_TaskPointPercentage_PublicArea", "SysPointId");
        }

        public string GetPlanTaskStandard_Patrol(DataRow Row)
        {
            return TaskStandardGrid(Row, "_Patrol", "PATROL");
        }

        public string DelCpFile_Patrol(DataRow Row)
        {
            return TaskFileDelete(Row, "_Patrol", "PATROL");
        }

        public string TaskPointIncident_Patrol(DataRow Row)
        {
            return TaskIncidentGrid(Row, "_Patrol", "PATROL");
        }

        public string GetTaskRoute_PublicArea(DataRow Row)
        {
            // Despite the PublicArea name, this reads the "_Patrol" tables in the PATROL database.
            return TaskRoute(Row, "_Patrol", "PATROL");
        }
        #endregion
    }
}
