/*
 * Row classes for the Tb_Visit_ tables, plain auto-properties without logic. Most share AddTime
 * and UpdateTime as non-nullable DateTime with user IDs, and most mark soft deletion with a
 * nullable IsDelete. Tb_Visit_Plan differs by holding IsDelete as a plain int. Cross-table links
 * are string IDs such as VisitCategoryID and PlanID.
 */
using System;

namespace ELBELIA.Model.Visit
{
    /// <summary>表 Tb_Visit_Dictionary 的行</summary>
    public class Tb_Visit_Dictionary
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string ID { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
        public int? Sort { get; set; }
        /// <summary>
        /// DType and Name are free strings and Sort is int?, so entries with no Sort read null and
        /// need explicit placement when ordered.
        /// </summary>
        public string DType { get; set; }
        public string Name { get; set; }
    }

    /// <summary>表 Tb_Visit_Plan 的行</summary>
    public class Tb_Visit_Plan
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        /// <summary>
        /// ExamineHouseholds and VisitHouseholds are ints while TotalHouseholds is a string, so any
        /// figure computed from all three must parse TotalHouseholds first.
        /// </summary>
        public int ExamineHouseholds { get; set; }
        public string ID { get; set; }
        /// <summary>
        /// IsClose and IsDelete are non-nullable ints here and default to 0. IsScore and CloseTime
        /// are nullable, and CloseReason and CloseUserCode are strings.
        /// </summary>
        public int IsClose { get; set; }
        public int IsDelete { get; set; }
        public string QuestionnaireCategoryID { get; set; }
        /// <summary>
        /// Both scores are plain ints here, but QuestionnaireRealScore is int? in
        /// Tb_Visit_VisitingCustomersDetail, so copying a score from a detail row must handle null.
        /// </summary>
        public int QuestionnaireRealScore { get; set; }
        public int QuestionnaireStandardScore { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public string VisitCategoryID { get; set; }
        public int VisitHouseholds { get; set; }
        public string CommID { get; set; }
        public string PlanState { get; set; }
        public string CloseUserCode { get; set; }
        public DateTime? CloseTime { get; set; }
        public string CloseReason { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
        public int? IsScore { get; set; }
        public DateTime? PlanBeginTime { get; set; }
        public DateTime? PlanEndTime { get; set; }
        public string PlanName { get; set; }
        public string PlanObjective { get; set; }
        public string RoomState { get; set; }
        public string TotalHouseholds { get; set; }
        /// <summary>
        /// PlanCoverageRate is decimal?, so a plan without a rate stays null rather than 0.
        /// </summary>
        public decimal? PlanCoverageRate { get; set; }
        public string PlanUserCode { get; set; }
        public DateTime? PlanTime { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>表 Tb_Visit_PlanQuestionnaire 的行</summary>
    public class Tb_Visit_PlanQuestionnaire
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        /// <summary>
        /// Holds a PlanID string beside its own ID, with an optional int? Sort.
        /// </summary>
        public string PlanID { get; set; }
        public string ID { get; set; }
        public int? Sort { get; set; }
    }

    /// <summary>表 Tb_Visit_QuestionnaireCategory 的行</summary>
    public class Tb_Visit_QuestionnaireCategory
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string ID { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
        public string VisitCategoryID { get; set; }
        public string QuestionnaireCategory { get; set; }
        /// <summary>
        /// IsScore is int? here, as in Tb_Visit_Plan and Tb_Visit_VisitIssueSet, so null is
        /// distinct from 0.
        /// </summary>
        public int? IsScore { get; set; }
        public string Remark { get; set; }
        public int? Sort { get; set; }
    }

    /// <summary>表 Tb_Visit_VisitCategory 的行</summary>
    public class Tb_Visit_VisitCategory
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string ID { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
        public int? Sort { get; set; }
        public string VisitCategory { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>表 Tb_Visit_VisitIssueSet 的行</summary>
    public class Tb_Visit_VisitIssueSet
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string ID { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
        public string VisitCategoryID { get; set; }
        public string QuestionnaireCategoryID { get; set; }
        public int? IsScore { get; set; }
        public string IssueType { get; set; }
        public string IssueName { get; set; }
        public string IssueProperty { get; set; }
        public int? IsProjectRequired { get; set; }
        /// <summary>
        /// LongTimeStamp is long?, so a row where it was never set reads null rather than 0.
        /// </summary>
        public long? LongTimeStamp { get; set; }
        public int? Sort { get; set; }
    }

    /// <summary>表 Tb_Visit_VisitWay 的行</summary>
    public class Tb_Visit_VisitWay
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string ID { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
        public int? Sort { get; set; }
        public string VisitWay { get; set; }
        /// <summary>
        /// IsUploadEnclosure is int?, so it can be null, 0 or any other number.
        /// </summary>
        public int? IsUploadEnclosure { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>表 Tb_Visit_VisitingCustomersDetail 的行</summary>
    public class Tb_Visit_VisitingCustomersDetail
    {
        /// <summary>
        /// ExamineTime and IsExamine are non-nullable, so a row with nothing set still carries
        /// 0001-01-01 and 0, while AddTime and CompleteTime are nullable.
        /// </summary>
        public DateTime ExamineTime { get; set; }
        public string ExamineUserCode { get; set; }
        public int IsExamine { get; set; }
        public string PlanID { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public string ID { get; set; }
        public string RelationsWithOwners { get; set; }
        public string ContactTelephone { get; set; }
        public string VisitWayID { get; set; }
        public int? QuestionnaireRealScore { get; set; }
        public string VisitSummary { get; set; }
        public long? LongTimeStamp { get; set; }
        public string AppointmentVisitWayID { get; set; }
        public int? IsDelete { get; set; }
        public DateTime? AddTime { get; set; }
        public DateTime? CompleteTime { get; set; }
    }
}
