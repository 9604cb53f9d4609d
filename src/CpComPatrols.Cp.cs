using System;
using System.Data;
using ELBELIA.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 巡更公共类: 计划模板 (Tb_CP_Plan)、任务生成、任务总览与维护 (分库 CP)
    /// </summary>
    public partial class CpComPatrols
    {
        private const string CpJob = "巡检任务生成";

        #region 巡更计划模板
        /// <summary>审核方案: 没有检查点的方案不能审核</summary>
        public string ExaminePlanTemplateById(DataRow Row)
        {
            M_Plan = B_Plan.GetModel(CpVal(Row, "PlanId"));
            if (M_Plan == null)
                return "方案不存在！";
            if (M_Plan.PointNum == 0 || M_Plan.PointNum == null)
                return "未添加点位，无法审核！";
            M_Plan.IsAuditing = 1;
            M_Plan.AuditingRemark = CpVal(Row, "AuditingRemark");
            B_Plan.Update(M_Plan);
            return "";
        }

        /// <summary>退回方案</summary>
        public string ExaminePlanTemplateByIdBack(DataRow Row)
        {
            M_Plan = B_Plan.GetModel(CpVal(Row, "PlanId"));
            if (M_Plan == null)
                return "方案不存在！";
            M_Plan.IsAuditing = 2;
            M_Plan.AuditingRemark = CpVal(Row, "AuditingRemark");
            B_Plan.Update(M_Plan);
            return "";
        }

        /// <summary>删除方案 (Id 逗号列表): 标记删除</summary>
        public string DelPlanTemplateList(DataRow Row)
        {
            foreach (string id in CpVal(Row, "Id").Split(','))
            {
                M_Plan = B_Plan.GetModel(id.Trim());
                if (M_Plan == null)
                    continue;
                M_Plan.IsDelete = 1;
                M_Plan.DelTime = DateTime.Now;
                M_Plan.DelUserCode = bp.LoginUserCode;
                B_Plan.Update(M_Plan);
            }
            return "";
        }

        /// <summary>启用、禁用方案</summary>
        public string EnablePlanTemplateById(DataRow Row)
        {
            M_Plan = B_Plan.GetModel(CpVal(Row, "PlanId"));
            if (M_Plan == null)
                return "方案不存在！";
            M_Plan.IsEnable = 1 - M_Plan.IsEnable;
            B_Plan.Update(M_Plan);
            return "";
        }

        public string GetPlanTemplateList(DataRow Row)
        {
            return PlanTemplateGrid(Row, "");
        }

        /// <summary>保存方案 (CpOpType 为 add 时新增); 新增或要求重排 (NeedClear=1) 时重排方案检查点</summary>
        public string SavePlanTemplate(DataRow Row)
        {
            AppGlobal.FillModel(Row, M_Plan);
            if (CpVal(Row, "CpOpType") == "add")
            {
                M_Plan.PlanId = Guid.NewGuid().ToString();
                M_Plan.IsAuditing = 0;
                M_Plan.IsEnable = 1;
                M_Plan.AddUserCode = bp.LoginUserCode;
                M_Plan.AddTime = DateTime.Now;
                B_Plan.Add(M_Plan);
            }
            else
            {
                ELBELIA.Model.Cp.Tb_CP_Plan old = B_Plan.GetModel(M_Plan.PlanId);
                if (old == null)
                    return "";
                M_Plan.IsAuditing = 0;
                M_Plan.MustCheckPointNum = old.MustCheckPointNum;
                M_Plan.OtherPointPercentage = old.OtherPointPercentage;
                M_Plan.PointNum = old.PointNum;
                M_Plan.AddUserCode = old.AddUserCode;
                M_Plan.AddTime = old.AddTime;
                B_Plan.Update(M_Plan);
            }
            if (CpVal(Row, "CpOpType") == "add" || CpVal(Row, "NeedClear") == "1")
                return PlanRefreshPoint(M_Plan.PlanId, "");
            return "";
        }

        public string RefreshPoint(DataRow Row)
        {
            return PlanRefreshPoint(CpVal(Row, "PlanId"), "");
        }

        public string GetPlanTemplatePoint(DataRow Row)
        {
            return PlanPointGrid(Row, "");
        }

        public string DelPlanPoint(DataRow Row)
        {
            return PlanPointProc(Row, "Proc_Tb_CP_PlanDeletePoint");
        }

        /// <summary>保存各系统点位的其他检查点抽检比例 (Json)</summary>
        public string SavePercentage(DataRow Row)
        {
            PlanJsonProc(Row, "Proc_CP_SavePercentage");
            return "";
        }

        public string SetPlanPointGo(DataRow Row)
        {
            return PlanPointProc(Row, "Proc_Tb_CP_SetPlanPointGo");
        }

        public string SetSortGo(DataRow Row)
        {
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
            return CpFirst(CpPrivateDb.RunProcedure("Proc_CP_ReloadOtherPointPercentage", new[] { CpPar("@PlanId", CpVal(Row, "PlanId")) }, "ds"));
        }

        /// <summary>方案中有检查点的系统点位及其抽检比例</summary>
        public string PlanPointPercentageList(DataRow Row)
        {
            if (CpVal(Row, "PlanId") == "")
                return EmptyGrid;
            return CpGrid(Bp.LoginSQLConnStr, null, " AND PointNum>0 AND PlanId='" + AppGlobal.ChkStr(CpVal(Row, "PlanId")) + "'", "SysPointId", 1, "View_Cp_PlanPointPercentage", "PlanId");
        }

        /// <summary>方案中未设抽检比例的系统点位数</summary>
        public string IsSetOtherPointPercentage(DataRow Row)
        {
            return CpFirst(CpPrivateDb.Query("SELECT COUNT(1) FROM dbo.View_Cp_PlanPointPercentage WHERE PlanId=@PlanId AND OtherPointPercentage IS NULL AND PointNum>0", CpPar("@PlanId", CpVal(Row, "PlanId"))), "0");
        }

        /// <summary>方案中非必检检查点数</summary>
        public string HaveOtherPoint(DataRow Row)
        {
            return CpFirst(CpPrivateDb.Query("SELECT COUNT(1) FROM dbo.Tb_CP_PlanPoint WHERE PlanId=@PlanId AND ISNULL(IsMustCheck,0)=0", CpPar("@PlanId", CpVal(Row, "PlanId"))), "0");
        }
        #endregion

        #region 生产巡更任务
        public string StartTask(DataRow Row)
        {
            return TaskStart(Row, "", CpJob);
        }

        public string TakeProgress(DataRow Row)
        {
            return TaskProgress(CpJob);
        }

        public string GeneratingTaskProduceCount(DataRow Row)
        {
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
            return TaskDetailGrid(Row, "", "CP");
        }

        public string IsPlanImplement(DataRow Row)
        {
            return TaskImplemented(Row, "", "CP");
        }

        public string DelTask(DataRow Row)
        {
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
            DataTable roles = CpTable(new DbHelperSQLP(Bp.LoginSQLConnStr).Query("SELECT RoleCode FROM Tb_Sys_UserRole WHERE UserCode=@UserCode", CpPar("@UserCode", bp.LoginUserCode)));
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
            TaskRowsDelete(Row, "", "CP");
            return "";
        }

        public string SaveInspectionPlanMaintenanceColse(DataRow Row)
        {
            return TaskClose(Row, "", "CP");
        }
        #endregion
    }
}
