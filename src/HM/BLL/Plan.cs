/*
 * Data access for plans, plan details, plan changes and plan evaluations. Two methods write
 * derived values. EvaluationUpdate copies an evaluation's approval state down to its detail rows.
 * UpdatePlanData rolls a plan's details up into the plan row, which reflects its details only as
 * of the last call.
 */
using HM.Model.Plan;

namespace HM.BLL.Plan
{
    /// <summary>计划变更申请</summary>
    public class Bll_Tb_Plan_Change : BllTable<Tb_Plan_Change>
    {
        public Bll_Tb_Plan_Change() : base("Tb_Plan_Change", "ChangeId") { }
    }

    /// <summary>计划评价（表头），明细 Tb_Plan_EvaluationDetail 以 EvaId 关联</summary>
    public class Bll_Tb_Plan_Evaluation : BllTable<Tb_Plan_Evaluation>
    {
        public Bll_Tb_Plan_Evaluation() : base("Tb_Plan_Evaluation", "EvaId") { }

        /// <summary>评价的审批状态写到它的各条明细</summary>
        public int EvaluationUpdate(string evaId, string state)
        {
            // Only Tb_Plan_EvaluationDetail is touched; the evaluation header keeps its own state.
            // The result is the number of detail rows changed.
            return Sql.Execute(null, "UPDATE Tb_Plan_EvaluationDetail SET AuditingState=@State WHERE EvaId=@EvaId",
                Sql.P("@State", state), Sql.P("@EvaId", evaId));
        }
    }

    /// <summary>计划</summary>
    public class Bll_Tb_Plan_PlanList : BllTable<Tb_Plan_PlanList>
    {
        public Bll_Tb_Plan_PlanList() : base("Tb_Plan_PlanList", "PlanId") { }
    }

    /// <summary>计划明细</summary>
    public class Bll_Tb_Plan_PlanListDetail : BllTable<Tb_Plan_PlanListDetail>
    {
        public Bll_Tb_Plan_PlanListDetail() : base("Tb_Plan_PlanListDetail", "DetailId") { }

        /// <summary>按明细重算计划的起止时间与费用（最早开始、最晚结束、费用合计）</summary>
        public int UpdatePlanData(string planId)
        {
            // For example, details starting on day 3 and day 1, ending on day 9 and day 12, and
            // costing 100 and null give a start of day 1, an end of day 12 and a cost of 100.
            // CROSS APPLY over an aggregate always yields one row, so a plan with no details is
            // still updated, with start, end and cost all set to NULL.
            return Sql.Execute(null, "UPDATE p SET PlanStartTime=d.StartTime, PlanEndTime=d.EndTime, PlanCost=d.Cost FROM Tb_Plan_PlanList p"
                + " CROSS APPLY (SELECT MIN(PlanStartTime) StartTime, MAX(PlanEndTime) EndTime, SUM(ISNULL(PlanCost,0)) Cost"
                + " FROM Tb_Plan_PlanListDetail WHERE PlanId=p.PlanId) d WHERE p.PlanId=@PlanId",
                Sql.P("@PlanId", planId));
        }
    }
}
