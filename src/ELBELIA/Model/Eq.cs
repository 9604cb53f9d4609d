/*
 * Declares plain row classes for the Tb_Eq_ tables; they hold auto-properties only. Several
 * classes carry a single Id string and nothing else. Inspection and maintenance each appear as a
 * standard, a standard detail, _Space variants of both, a plan and plan-detail rows. These repeat
 * the same add and operation audit columns with no base type between them. The plan classes use an
 * int CommId, while the CP classes use a string, so values cannot be assigned between them without
 * conversion.
 */
using System;

namespace ELBELIA.Model.Eq
{
    /// <summary>表 Tb_Eq_AccessoriesCard 的行</summary>
    public class Tb_Eq_AccessoriesCard
    {
        /// <summary>
        /// Its only property is an Id string, which is null on a new instance.
        /// </summary>
        public string Id { get; set; }
    }

    /// <summary>表 Tb_Eq_Dictionary 的行</summary>
    public class Tb_Eq_Dictionary
    {
        /// <summary>
        /// Same three string columns as Tb_CP_Dictionary, in a separate class with no shared type.
        /// </summary>
        public string DType { get; set; }
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>表 Tb_Eq_EInformation 的行</summary>
    public class Tb_Eq_EInformation
    {
        /// <summary>
        /// Like the other single-Id classes here, it has no audit or delete columns.
        /// </summary>
        public string Id { get; set; }
    }

    /// <summary>表 Tb_Eq_Equipment 的行</summary>
    public class Tb_Eq_Equipment
    {
        /// <summary>
        /// AddTime and OperationTime are non-nullable and read DateTime.MinValue until set.
        /// EquipmentId shares its name with the EquipmentId column in the plan-detail classes.
        /// </summary>
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
        public string EquipmentId { get; set; }
    }

    /// <summary>表 Tb_Eq_EquipmentChange 的行</summary>
    public class Tb_Eq_EquipmentChange
    {
        /// <summary>
        /// IsDelete is a non-nullable int, so an unset row reads 0, the same as an explicit 0.
        /// </summary>
        public int IsDelete { get; set; }
        public string Id { get; set; }
    }

    /// <summary>表 Tb_Eq_EquipmentFile 的行</summary>
    public class Tb_Eq_EquipmentFile
    {
        public string Id { get; set; }
    }

    /// <summary>表 Tb_Eq_EquipmentStatus 的行</summary>
    public class Tb_Eq_EquipmentStatus
    {
        public string Id { get; set; }
    }

    /// <summary>表 Tb_Eq_EventChronicle 的行</summary>
    public class Tb_Eq_EventChronicle
    {
        public string Id { get; set; }
    }

    /// <summary>表 Tb_Eq_InspectionStandard 的行</summary>
    public class Tb_Eq_InspectionStandard
    {
        /// <summary>
        /// Has the add and operation audit columns but no delete columns.
        /// </summary>
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string Id { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
    }

    /// <summary>表 Tb_Eq_InspectionStandardDetail 的行</summary>
    public class Tb_Eq_InspectionStandardDetail
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        /// <summary>
        /// Holds DetailId and audit columns but no property naming its standard. The link to
        /// Tb_Eq_InspectionStandard is not carried in this class.
        /// </summary>
        public string DetailId { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
    }

    /// <summary>表 Tb_Eq_InspectionStandardDetail_Space 的行</summary>
    public class Tb_Eq_InspectionStandardDetail_Space
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string DetailId { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
    }

    /// <summary>表 Tb_Eq_InspectionStandard_Space 的行</summary>
    public class Tb_Eq_InspectionStandard_Space
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// InspectionTypeId and SpaceName exist only on this _Space standard, not on
        /// Tb_Eq_InspectionStandard.
        /// </summary>
        public string InspectionTypeId { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
        public string SpaceName { get; set; }
    }

    /// <summary>表 Tb_Eq_MaintenanceStandard 的行</summary>
    public class Tb_Eq_MaintenanceStandard
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        /// <summary>
        /// Matches Tb_Eq_InspectionStandard column for column, as a separate type.
        /// </summary>
        public string Id { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
    }

    /// <summary>表 Tb_Eq_MaintenanceStandardDetail 的行</summary>
    public class Tb_Eq_MaintenanceStandardDetail
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        /// <summary>
        /// Like the inspection detail, it has no property naming its parent standard.
        /// </summary>
        public string DetailId { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
    }

    /// <summary>表 Tb_Eq_MaintenanceStandardDetail_Space 的行</summary>
    public class Tb_Eq_MaintenanceStandardDetail_Space
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string DetailId { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
    }

    /// <summary>表 Tb_Eq_MaintenanceStandard_Space 的行</summary>
    public class Tb_Eq_MaintenanceStandard_Space
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// MaintenanceTypeId takes the place that InspectionTypeId has in
        /// Tb_Eq_InspectionStandard_Space.
        /// </summary>
        public string MaintenanceTypeId { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
        public string SpaceName { get; set; }
    }

    /// <summary>表 Tb_Eq_PlanDetail_Inspection 的行</summary>
    public class Tb_Eq_PlanDetail_Inspection
    {
        /// <summary>
        /// AddTime is nullable here, but DelTime and IsDelete are not. An unset instance therefore
        /// has a null AddTime, a DelTime of DateTime.MinValue and an IsDelete of 0.
        /// </summary>
        public DateTime? AddTime { get; set; }
        public string AddUserId { get; set; }
        public DateTime DelTime { get; set; }
        public string DelUserId { get; set; }
        public string DetailId { get; set; }
        /// <summary>
        /// EquipmentId, both standard ids and PlanId are plain strings, and nothing here checks
        /// that they refer to existing rows.
        /// </summary>
        public string EquipmentId { get; set; }
        public string InspectionStandardDetailId { get; set; }
        public string InspectionStandardId { get; set; }
        public int IsDelete { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
        public string PlanId { get; set; }
    }

    /// <summary>表 Tb_Eq_PlanDetail_Inspection_Space 的行</summary>
    public class Tb_Eq_PlanDetail_Inspection_Space
    {
        /// <summary>
        /// Same columns as Tb_Eq_PlanDetail_Inspection, except SpaceId replaces EquipmentId.
        /// </summary>
        public DateTime? AddTime { get; set; }
        public string AddUserId { get; set; }
        public DateTime DelTime { get; set; }
        public string DelUserId { get; set; }
        public string DetailId { get; set; }
        public string InspectionStandardDetailId { get; set; }
        public string InspectionStandardId { get; set; }
        public int IsDelete { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
        public string PlanId { get; set; }
        public string SpaceId { get; set; }
    }

    /// <summary>表 Tb_Eq_PlanDetail_Maintenance 的行</summary>
    public class Tb_Eq_PlanDetail_Maintenance
    {
        public DateTime? AddTime { get; set; }
        public string AddUserId { get; set; }
        public DateTime DelTime { get; set; }
        public string DelUserId { get; set; }
        public string DetailId { get; set; }
        public string EquipmentId { get; set; }
        public string InspectionStandardDetailId { get; set; }
        public string InspectionStandardId { get; set; }
        public int IsDelete { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
        public string PlanId { get; set; }
    }

    /// <summary>表 Tb_Eq_PlanDetail_Maintenance_Space 的行</summary>
    public class Tb_Eq_PlanDetail_Maintenance_Space
    {
        public DateTime? AddTime { get; set; }
        public string AddUserId { get; set; }
        public DateTime DelTime { get; set; }
        public string DelUserId { get; set; }
        public string DetailId { get; set; }
        /// <summary>
        /// IsDelete is non-nullable as in the other plan-detail classes, while AddTime stays
        /// nullable.
        /// </summary>
        public int IsDelete { get; set; }
        public string MaintenanceStandardDetailId { get; set; }
        public string MaintenanceStandardId { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
        public string PlanId { get; set; }
        public string SpaceId { get; set; }
    }

    /// <summary>表 Tb_Eq_Plan_Inspection 的行</summary>
    public class Tb_Eq_Plan_Inspection
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        /// <summary>
        /// CommId is a non-nullable int here, so an unset plan reads 0. It is not interchangeable
        /// with the string CommId of the CP classes.
        /// </summary>
        public int CommId { get; set; }
        public string Content { get; set; }
        public string Id { get; set; }
        public string InspectionType { get; set; }
        /// <summary>
        /// IsAuditing, IsEnable and Sort are non-nullable ints, so each reads 0 on a new instance.
        /// </summary>
        public int IsAuditing { get; set; }
        public int IsEnable { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
        public string PlanName { get; set; }
        public int Sort { get; set; }
        /// <summary>
        /// SpaceId is a single string on the plan, while the plan-detail classes carry their own
        /// SpaceId or EquipmentId per row.
        /// </summary>
        public string SpaceId { get; set; }
    }

    /// <summary>表 Tb_Eq_Plan_Maintenance 的行</summary>
    public class Tb_Eq_Plan_Maintenance
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public int CommId { get; set; }
        public string Content { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// MaintenanceType replaces InspectionType; all other columns and types match
        /// Tb_Eq_Plan_Inspection.
        /// </summary>
        public string MaintenanceType { get; set; }
        public int IsAuditing { get; set; }
        public int IsEnable { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
        public string PlanName { get; set; }
        public int Sort { get; set; }
        public string SpaceId { get; set; }
    }

    /// <summary>表 Tb_Eq_Rank 的行</summary>
    public class Tb_Eq_Rank
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public DateTime OperationTime { get; set; }
        public string OperationUserId { get; set; }
        /// <summary>
        /// RankId and the two non-nullable audit times are the only columns.
        /// </summary>
        public string RankId { get; set; }
    }

    /// <summary>表 Tb_Eq_YearAssessmentRecord 的行</summary>
    public class Tb_Eq_YearAssessmentRecord
    {
        /// <summary>
        /// Like the other single-Id classes, it carries only an Id string.
        /// </summary>
        public string Id { get; set; }
    }
}
