/*
 * Serves paged statistics grids for patrol tasks, problems, rectification rates, inspection
 * counts, plans and spot checks. Each public method passes a name to CpStatistics, which prefixes
 * "Proc_Cp_" and runs that stored procedure on CpPrivateDb. CpStatistics sends the same project,
 * type, level, time-range and paging parameters every time and turns the result into an EasyUI
 * grid. A new statistic therefore needs a stored procedure named Proc_Cp_<name> plus a one-line
 * method here.
 */
using System;
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 我的统计: 巡更公共类 (Cp*) 与巡更 (Patrols*) 的任务、问题、整改率、巡检情况、计划与抽检统计
    /// </summary>
    public partial class CpComPatrols
    {
        /// <summary>
        /// 统计存储过程 Proc_Cp_{名} 的一页: 项目 CommId、类型 TypeId、级别 LevelId、
        /// 时段 BeginTime 至 EndTime (含当天; 没有时为现在)
        /// </summary>
        private string CpStatistics(DataRow Row, string name)
        {
            // Both ends start at the current time. d is reused for both parses, so a missing or
            // unparsable value leaves its end at now.
            DateTime begin = DateTime.Now, end = DateTime.Now, d;
            if (DateTime.TryParse(CpVal(Row, "BeginTime"), out d))
                begin = d;
            // One day is added so the whole end day is included. EndTime given as a bare date D
            // becomes midnight at the start of D+1. A value that carries a time moves 24 hours
            // later.
            if (DateTime.TryParse(CpVal(Row, "EndTime"), out d))
                end = d.AddDays(1);
            // The procedure name is built by concatenation, so "CpTaskStatistics_TaskLevel" runs
            // Proc_Cp_CpTaskStatistics_TaskLevel. CpInt supplies page and rows with defaults 1 and
            // 10.
            DataSet ds = CpPrivateDb.RunProcedureEQ("Proc_Cp_" + name, new[] { CpPar("@CommId", CpVal(Row, "CommId")), CpPar("@TypeId", CpVal(Row, "TypeId")),
                CpPar("@LevelId", CpVal(Row, "LevelId")), CpPar("@BeginTime", begin), CpPar("@EndTime", end),
                CpPar("@PageIndex", CpInt(Row, "page", 1)), CpPar("@PageSize", CpInt(Row, "rows", 10)) }, "RetDataSet");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        #region 我的统计-工作任务统计
        public string CpTaskStatistics_TaskLevel(DataRow Row) { return CpStatistics(Row, "CpTaskStatistics_TaskLevel"); }

        public string CpTaskStatistics_TaskUser(DataRow Row) { return CpStatistics(Row, "CpTaskStatistics_TaskUser"); }

        public string PatrolsTaskStatistics_TaskLevel(DataRow Row) { return CpStatistics(Row, "PatrolsTaskStatistics_TaskLevel"); }
        #endregion

        #region 我的统计-问题统计
        public string CpProblemStatistics_Profession(DataRow Row) { return CpStatistics(Row, "CpProblemStatistics_Profession"); }

        public string CpProblemStatistics_TaskType(DataRow Row) { return CpStatistics(Row, "CpProblemStatistics_TaskType"); }

        public string CpProblemStatistics_SysPoint(DataRow Row) { return CpStatistics(Row, "CpProblemStatistics_SysPoint"); }

        public string PatrolsProblemStatistics_Profession(DataRow Row) { return CpStatistics(Row, "PatrolsProblemStatistics_Profession"); }

        public string PatrolsProblemStatistics_TaskType(DataRow Row) { return CpStatistics(Row, "PatrolsProblemStatistics_TaskType"); }

        public string PatrolsProblemStatistics_SysPoint(DataRow Row) { return CpStatistics(Row, "PatrolsProblemStatistics_SysPoint"); }
        #endregion

        #region 我的统计-整改率、巡检情况、巡更计划、服务公司抽检
        public string CpRectification_ProblemType(DataRow Row) { return CpStatistics(Row, "CpRectification_ProblemType"); }

        public string CpRectification_Incident(DataRow Row) { return CpStatistics(Row, "CpRectification_Incident"); }

        public string CpTaskPointDidCount_TaskLevel(DataRow Row) { return CpStatistics(Row, "CpTaskPointDidCount_TaskLevel"); }

        /// <summary>
        /// The lowercase "Tasklevel" is part of the procedure name and must match it exactly.
        /// </summary>
        public string CpPlanNum_Tasklevel(DataRow Row) { return CpStatistics(Row, "CpPlanNum_Tasklevel"); }

        public string CpTaskStandard_FwGl(DataRow Row) { return CpStatistics(Row, "CpTaskStandard_FwGl"); }
        #endregion
    }
}
