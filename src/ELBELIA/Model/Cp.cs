/*
 * Declares plain row classes for the Tb_CP_ tables; they hold auto-properties only, with no logic,
 * validation or constructors. The four plan tables share their columns through the abstract
 * CpPlanColumns. Tb_CP_Plan, Tb_CP_Plan_Ambient and Tb_CP_Plan_Safe add nothing to it, and
 * Tb_CP_Plan_Patrol adds five columns. Whether a property is nullable decides what a new, unfilled
 * instance holds: null for strings and T?, 0 for int, and DateTime.MinValue for DateTime. No
 * property holds another row object, so rows relate only through matching string ids such as
 * PlanId, SysPointId, SysObjId and SysStandId, and nothing here checks those matches.
 */
using System;

namespace ELBELIA.Model.Cp
{
    /// <summary>表 Tb_CP_Dictionary 的行</summary>
    public class Tb_CP_Dictionary
    {
        /// <summary>
        /// All three columns are strings. They are the same three as in Tb_Eq_Dictionary, but the
        /// two classes share no base type, so a change to one does not carry over to the other.
        /// </summary>
        public string DType { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>方案表 Tb_CP_Plan、Tb_CP_Plan_Ambient、Tb_CP_Plan_Patrol、Tb_CP_Plan_Safe 共有的列</summary>
    public abstract class CpPlanColumns
    {
        /// <summary>
        /// The class is abstract, so it cannot be created directly. Each property declared here
        /// appears on all four plan subclasses, so adding, renaming or removing one changes all
        /// four plan row types at once.
        /// </summary>
        public string PlanId { get; set; }
        public string PlanName { get; set; }
        public string CommId { get; set; }
        public string LevelId { get; set; }
        public string TaskRoleCode { get; set; }
        public string TaskRoleName { get; set; }
        public string TaskUserCode { get; set; }
        public string TaskUserName { get; set; }
        public string FrequencyTitle { get; set; }
        public string WorkTime { get; set; }
        public string WorkWeek { get; set; }
        public string WorkMonth { get; set; }
        /// <summary>
        /// These counts and the percentage are nullable, so null is a distinct state from 0.
        /// Arithmetic on them uses C# lifted operators, which give null if either operand is null;
        /// for example, PointNum (null) minus MustCheckPointNum (3) is null, not -3.
        /// </summary>
        public int? PointNum { get; set; }
        public int? MustCheckPointNum { get; set; }
        public decimal? OtherPointPercentage { get; set; }
        /// <summary>
        /// IsAuditing, IsEnable and IsDelete are non-nullable ints. A new instance reads 0 for
        /// each, so 0 cannot be told apart from a value that was never assigned.
        /// </summary>
        public int IsAuditing { get; set; }
        public string AuditingRemark { get; set; }
        public int IsEnable { get; set; }
        public int IsDelete { get; set; }
        /// <summary>
        /// Non-nullable, so it holds DateTime.MinValue until assigned and has no null state. This
        /// differs from the DateTime? DelTime used by Tb_CP_Point and Tb_CP_RiskLevel.
        /// </summary>
        public DateTime DelTime { get; set; }
        public string DelUserCode { get; set; }
        public string AddUserCode { get; set; }
        public DateTime AddTime { get; set; }
    }

    /// <summary>表 Tb_CP_Plan 的行</summary>
    public class Tb_CP_Plan : CpPlanColumns
    {
    }

    /// <summary>表 Tb_CP_Plan_Ambient 的行</summary>
    public class Tb_CP_Plan_Ambient : CpPlanColumns
    {
    }

    /// <summary>表 Tb_CP_Plan_Patrol 的行</summary>
    public class Tb_CP_Plan_Patrol : CpPlanColumns
    {
        /// <summary>
        /// These five columns exist only on the Patrol plan. Code that holds a CpPlanColumns
        /// reference cannot reach them without first casting to Tb_CP_Plan_Patrol.
        /// </summary>
        public string CheckType { get; set; }
        public string DListRange { get; set; }
        public string DualListValue { get; set; }
        /// <summary>
        /// Both are int?, unlike the non-nullable int flags inherited from CpPlanColumns, so null
        /// is possible here.
        /// </summary>
        public int? IsMustCheck { get; set; }
        public int? RoomState { get; set; }
    }

    /// <summary>表 Tb_CP_Plan_Safe 的行</summary>
    public class Tb_CP_Plan_Safe : CpPlanColumns
    {
    }

    /// <summary>表 Tb_CP_Point 的行</summary>
    public class Tb_CP_Point
    {
        /// <summary>
        /// Every property of this class is a reference type or nullable, so each one of a new
        /// Tb_CP_Point is null until filled.
        /// </summary>
        public DateTime? AddTime { get; set; }
        public string AddUserId { get; set; }
        public string CommId { get; set; }
        public string EqSpaceId { get; set; }
        public int? IsDelete { get; set; }
        /// <summary>
        /// PointId and SysPointId are separate strings. SysPointId shares its name with the
        /// key-like column of Tb_CP_SysPoint, but no type link exists between the two.
        /// </summary>
        public string PointId { get; set; }
        public string SysPointId { get; set; }
        public string PointCode { get; set; }
        public string PointName { get; set; }
        public string Addr { get; set; }
        public string TaskType { get; set; }
        public int? Sort { get; set; }
        public string QRCodesPath { get; set; }
        public string PublicArea { get; set; }
        public string Remark { get; set; }
        public DateTime? DelTime { get; set; }
        public string DelUserId { get; set; }
    }

    /// <summary>表 Tb_CP_PointObject_RenovationRoom 的行</summary>
    public class Tb_CP_PointObject_RenovationRoom
    {
        /// <summary>
        /// Holds only two strings. SysObjId has the same name as the SysObjId column of
        /// Tb_CP_SysPointObject.
        /// </summary>
        public string BuildSnum { get; set; }
        public string SysObjId { get; set; }
    }

    /// <summary>表 Tb_CP_PointObject_VacantRoom 的行</summary>
    public class Tb_CP_PointObject_VacantRoom
    {
        public string BuildSnum { get; set; }
        /// <summary>
        /// Spelled CommID, while CpPlanColumns and Tb_CP_Point use CommId. C# member names are
        /// case-sensitive, so code reading this value must use the spelling of the class it holds.
        /// </summary>
        public string CommID { get; set; }
        public string ID { get; set; }
        public string SysObjId { get; set; }
    }

    /// <summary>表 Tb_CP_Point_RenovationRoom 的行</summary>
    public class Tb_CP_Point_RenovationRoom
    {
        /// <summary>
        /// AddTime is non-nullable here, unlike in Tb_CP_Point, so an unset row reads
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string BuildSnum { get; set; }
        public string CommID { get; set; }
        public string ID { get; set; }
    }

    /// <summary>表 Tb_CP_Point_VacantRoom 的行</summary>
    public class Tb_CP_Point_VacantRoom
    {
        /// <summary>
        /// Has the same five columns as Tb_CP_Point_RenovationRoom, declared in a different order,
        /// as a separate class with no shared type.
        /// </summary>
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string BuildSnum { get; set; }
        public string ID { get; set; }
        public string CommID { get; set; }
    }

    /// <summary>表 Tb_CP_RiskLevel 的行</summary>
    public class Tb_CP_RiskLevel
    {
        /// <summary>
        /// AddTime and OperationTime are non-nullable, but DelTime, Sort and IsDelete are nullable.
        /// An unset instance therefore mixes DateTime.MinValue and null values.
        /// </summary>
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string ID { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
        public DateTime? DelTime { get; set; }
        public string DelUserId { get; set; }
        public string Level { get; set; }
        public int? Sort { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_CP_SysPoint 的行</summary>
    public class Tb_CP_SysPoint
    {
        /// <summary>
        /// Every property is a reference type or nullable, so a new instance is all null.
        /// </summary>
        public DateTime? AddTime { get; set; }
        public string AddUserId { get; set; }
        public DateTime? OperationDate { get; set; }
        public string OperationUser { get; set; }
        public string PointName { get; set; }
        public int? Sort { get; set; }
        public string SysPointId { get; set; }
        public string TaskType { get; set; }
        public string PointCode { get; set; }
        public int? IsDelete { get; set; }
        public DateTime? DelTime { get; set; }
        public string DelUserId { get; set; }
    }

    /// <summary>表 Tb_CP_SysPointObject 的行</summary>
    public class Tb_CP_SysPointObject
    {
        /// <summary>
        /// Carries both SysPointId and SysObjId, the two ids that Tb_CP_SysPoint and the
        /// PointObject classes each hold one of.
        /// </summary>
        public DateTime? AddTime { get; set; }
        public string AddUserId { get; set; }
        public string ObjName { get; set; }
        public DateTime? OperationDate { get; set; }
        public string OperationUser { get; set; }
        public string SysObjId { get; set; }
        public string SysPointId { get; set; }
        public string TaskType { get; set; }
        public int? Sort { get; set; }
        public int? IsDelete { get; set; }
        public DateTime? DelTime { get; set; }
        public string DelUserId { get; set; }
    }

    /// <summary>表 Tb_CP_SysStandard 的行</summary>
    public class Tb_CP_SysStandard
    {
        /// <summary>
        /// Unlike the other Sys classes in this file, this one has no IsDelete, DelTime or
        /// DelUserId columns.
        /// </summary>
        public DateTime? AddTime { get; set; }
        public string AddUserId { get; set; }
        public string Code { get; set; }
        public DateTime? OperationDate { get; set; }
        public string OperationUser { get; set; }
        public int? Sort { get; set; }
        public string SysStandId { get; set; }
    }

    /// <summary>表 Tb_CP_SysStandardRule 的行</summary>
    public class Tb_CP_SysStandardRule
    {
        /// <summary>
        /// IsDelete is a non-nullable int here, so an unset rule reads 0. SysStandId matches
        /// Tb_CP_SysStandard only by name.
        /// </summary>
        public string Id { get; set; }
        public string SysStandId { get; set; }
        public int IsDelete { get; set; }
    }

    /// <summary>表 Tb_CP_TaskLevel 的行</summary>
    public class Tb_CP_TaskLevel
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        /// <summary>
        /// LevelId carries the same name as the LevelId column in CpPlanColumns, and both are
        /// strings.
        /// </summary>
        public string LevelId { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
        public int? IsDelete { get; set; }
        public DateTime? DelTime { get; set; }
        public string DelUserId { get; set; }
        public string TaskType { get; set; }
        public string TaskLevelName { get; set; }
        public int? IsScore { get; set; }
        /// <summary>
        /// The four role-code columns are independent strings, with no format or list check in this
        /// class.
        /// </summary>
        public string TaskRoleCode { get; set; }
        public string CheckRoleCode { get; set; }
        public string AuditingRoleCode { get; set; }
        public string CanSeeRoleCode { get; set; }
        public int? Sort { get; set; }
    }
}
