/*
 * Handles the security-patrol (安防巡逻) scheme's requests. Most methods pass the call to shared
 * partial-class helpers with the suffix "_Safe" and the database key "SAFE". These cover plan
 * templates and their checkpoint list, plans offered for task generation, and patrol records.
 * Checkpoint changes run stored procedures whose names are spelled out at each call.
 * SavePercentage_Safe loads and updates the plan directly through B_Plan_Safe and the shared
 * M_Plan_Safe field.
 */
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 安防巡逻计算方案: 方案模板 (Tb_CP_Plan_Safe) 与检查点、生成任务用的方案、巡检记录 (表后缀 _Safe, 分库 SAFE)
    /// </summary>
    public partial class CpComPatrols
    {
        #region 巡更计划模板
        public string GetPlanTemplateList_Safe(DataRow Row)
        {
            return PlanTemplateGrid(Row, "_Safe");
        }

        public string SavePlanTemplate_Safe(DataRow Row)
        {
            // Unlike the patrol audit calls, M_Plan_Safe is passed by value here. PlanSave cannot
            // swap the model held in the field.
            return PlanSave(Row, B_Plan_Safe, M_Plan_Safe, "_Safe");
        }
        #endregion

        #region 公共区域安防巡逻清单
        public string RefreshPoint_Safe(DataRow Row)
        {
            // Only the PlanId value is passed on; the rest of the request row is not.
            return PlanRefreshPoint(CpVal(Row, "PlanId"), "_Safe");
        }

        public string GetPlanTemplatePoint_Safe(DataRow Row)
        {
            return PlanPointGrid(Row, "_Safe");
        }

        public string DelPlanPoint_Safe(DataRow Row)
        {
            // PlanPointProc is given the full stored-procedure name. SetPlanPointGo_Safe reuses
            // the same helper with a different procedure.
            return PlanPointProc(Row, "Proc_Tb_CP_PlanDeletePoint_Safe");
        }

        /// <summary>保存方案的其他检查点抽检比例</summary>
        public string SavePercentage_Safe(DataRow Row)
        {
            // The loaded plan overwrites whatever M_Plan_Safe held before. The field keeps it
            // after this call returns.
            M_Plan_Safe = B_Plan_Safe.GetModel(CpVal(Row, "PlanId"));
            // An unknown PlanId returns this message and nothing is written.
            if (M_Plan_Safe == null)
                return "方案不存在！";
            // Only OtherPointPercentage is changed. Every other field keeps the value just loaded,
            // so the update writes those back as they were.
            M_Plan_Safe.OtherPointPercentage = AppGlobal.StrToDec(CpVal(Row, "OtherPointPercentage"));
            B_Plan_Safe.Update(M_Plan_Safe);
            // An empty string tells the caller the save succeeded.
            return "";
        }

        public string SetPlanPointGo_Safe(DataRow Row)
        {
            return PlanPointProc(Row, "Proc_Tb_CP_SetPlanPointGo_Safe");
        }

        public string SetSortGo_Safe(DataRow Row)
        {
            // This runs through PlanJsonProc, unlike the point procedures above, which use
            // PlanPointProc.
            return PlanJsonProc(Row, "Proc_CP_SetSortGo_Safe");
        }

        public string GetOtherPointPercentageByPlanId_Safe(DataRow Row)
        {
            return PlanOtherPercentage(Row, "_Safe");
        }
        #endregion

        #region 巡更任务生成
        public string GetPlanTemplateList_GenerationTask_Safe(DataRow Row)
        {
            return PlanGenerationGrid(Row, "_Safe");
        }

        public string GetPlanRoute_Safe(DataRow Row)
        {
            return PlanRoute(Row, "_Safe");
        }
        #endregion

        #region 巡检记录查询
        public string GetCpPlanTaskList_Safe(DataRow Row)
        {
            return TaskListGrid(Row, "_Safe", "SAFE");
        }

        public string GetCpPlanTaskPointList_Safe(DataRow Row)
        {
            return TaskPointGrid(Row, "_Safe", "SAFE");
        }

        public string GetCpPlanTaskFilesList_Safe(DataRow Row)
        {
            return TaskFileGrid(Row, "_Safe", "SAFE");
        }

        public string GetPlanTaskStandard_Safe(DataRow Row)
        {
            return TaskStandardGrid(Row, "_Safe", "SAFE");
        }

        public string DelCpFile_Safe(DataRow Row)
        {
            return TaskFileDelete(Row, "_Safe", "SAFE");
        }

        public string TaskPointIncident_Safe(DataRow Row)
        {
            return TaskIncidentGrid(Row, "_Safe", "SAFE");
        }
        #endregion
    }
}
