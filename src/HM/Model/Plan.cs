/*
 * Plain row classes for four plan tables: a change request, an evaluation, a plan and a plan
 * detail. They hold data only and have no logic. The change request repeats the detail's time,
 * content, explain, target, cost and node columns under Change-prefixed names. Nullable DateTime
 * and decimal properties let a database NULL load as null rather than as a default value.
 */
using System;

namespace HM.Model.Plan
{
    /// <summary>表 Tb_Plan_Change 的行（计划变更申请）</summary>
    public class Tb_Plan_Change
    {
        public string ChangeId { get; set; }
        /// <summary>
        /// PlanId and DetailId have the same names as the key properties of Tb_Plan_PlanList and
        /// Tb_Plan_PlanListDetail, so one change row carries both keys.
        /// </summary>
        public string PlanId { get; set; }
        public string DetailId { get; set; }
        public string AuditingState { get; set; }
        public DateTime? ChangePlanStartTime { get; set; }
        public DateTime? ChangePlanEndTime { get; set; }
        public string ChangePlanContent { get; set; }
        public string ChangePlanExplain { get; set; }
        public string ChangeTarget { get; set; }
        public decimal? ChangePlanCost { get; set; }
        public string ChangePlanNode { get; set; }
    }

    /// <summary>表 Tb_Plan_Evaluation 的行（计划评价，明细在 Tb_Plan_EvaluationDetail）</summary>
    public class Tb_Plan_Evaluation
    {
        public string EvaId { get; set; }
        public string AuditingState { get; set; }
    }

    /// <summary>表 Tb_Plan_PlanList 的行（计划）</summary>
    public class Tb_Plan_PlanList
    {
        public string PlanId { get; set; }
        public string AuditingState { get; set; }
    }

    /// <summary>表 Tb_Plan_PlanListDetail 的行（计划明细）</summary>
    public class Tb_Plan_PlanListDetail
    {
        public string DetailId { get; set; }
        public string PlanId { get; set; }
        public DateTime? PlanStartTime { get; set; }
        public DateTime? PlanEndTime { get; set; }
        public string PlanContent { get; set; }
        public string PlanExplain { get; set; }
        public string Target { get; set; }
        public decimal? PlanCost { get; set; }
        public string PlanNode { get; set; }
    }
}
