/*
 * Declares plain row classes for the Tb_Emergency_ tables; they hold auto-properties only. Every
 * class except Tb_Emergency_MaterialCheckDetail repeats the same audit set: non-nullable AddTime
 * and UpdateTime with their user ids, plus nullable IsDelete, DelUserId and DelTime.
 * Tb_Emergency_MaterialCheckDetail lacks the update pair. Because nothing is inherited, a change
 * to that set must be repeated in each class. Relations such as type, level, material, check and
 * parent are plain string ids like EmergencyTypeID, TypeID, MaterialID, CheckID and ParentId, and
 * no class checks them.
 */
using System;

namespace ELBELIA.Model.Emergency
{
    /// <summary>表 Tb_Emergency_AuditSetting 的行</summary>
    public class Tb_Emergency_AuditSetting
    {
        /// <summary>
        /// EmergencyTypeID and EmergencyLevelID sit beside WorkFlowId and WorkFlowName as
        /// independent strings. Nothing here requires the pair to be unique or the workflow name to
        /// match the id.
        /// </summary>
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string EmergencyLevelID { get; set; }
        public string EmergencyTypeID { get; set; }
        public string ID { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public string WorkFlowId { get; set; }
        public string WorkFlowName { get; set; }
        public string Remark { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
    }

    /// <summary>表 Tb_Emergency_Dictionary 的行</summary>
    public class Tb_Emergency_Dictionary
    {
        /// <summary>
        /// Carries DType and Name like Tb_CP_Dictionary, but spells its key ID rather than Id, and
        /// adds Sort and the audit columns.
        /// </summary>
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string ID { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
        public string DType { get; set; }
        public string Name { get; set; }
        public int? Sort { get; set; }
    }

    /// <summary>表 Tb_Emergency_Level 的行</summary>
    public class Tb_Emergency_Level
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string ID { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
        /// <summary>
        /// This class names its type link TypeID, while other classes in this file use
        /// EmergencyTypeID for a type id.
        /// </summary>
        public string TypeID { get; set; }
        public string LevelName { get; set; }
        public int? Sort { get; set; }
    }

    /// <summary>表 Tb_Emergency_Material 的行</summary>
    public class Tb_Emergency_Material
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public string ID { get; set; }
        public string MaterialCategoryID { get; set; }
        public string MaterialNameID { get; set; }
        public string MaterialUnit { get; set; }
        public string SpecificationType { get; set; }
        /// <summary>
        /// ShouldMatchNum and IsStop are int?, so null is possible and distinct from 0.
        /// </summary>
        public int? ShouldMatchNum { get; set; }
        public string QualityLimit { get; set; }
        public string DepositPlace { get; set; }
        public string EmergencyTypeID { get; set; }
        public string Remark { get; set; }
        public string CommID { get; set; }
        public int? IsStop { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
    }

    /// <summary>表 Tb_Emergency_MaterialCheck 的行</summary>
    public class Tb_Emergency_MaterialCheck
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string CommID { get; set; }
        public string ID { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        /// <summary>
        /// InspectUserCode and InspectTime may both be unset; InspectTime is DateTime?, separate
        /// from the non-nullable AddTime.
        /// </summary>
        public string InspectUserCode { get; set; }
        public DateTime? InspectTime { get; set; }
        public string Remark { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
    }

    /// <summary>表 Tb_Emergency_MaterialCheckDetail 的行</summary>
    public class Tb_Emergency_MaterialCheckDetail
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        /// <summary>
        /// Has no ID of its own. A row is identified only by the combination of CheckID and
        /// MaterialID, and nothing in the class enforces that combination.
        /// </summary>
        public string CheckID { get; set; }
        public string CommID { get; set; }
        public string MaterialID { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
    }

    /// <summary>表 Tb_Emergency_OrganizationSet 的行</summary>
    public class Tb_Emergency_OrganizationSet
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string ID { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
        /// <summary>
        /// ParentId is a string, and the class holds no list of children, so any tree has to be
        /// built outside by grouping rows on ParentId.
        /// </summary>
        public string ParentId { get; set; }
        public int? Sort { get; set; }
        public string OrganizationName { get; set; }
        public string Remark { get; set; }
    }

    /// <summary>表 Tb_Emergency_ReservePlan 的行</summary>
    public class Tb_Emergency_ReservePlan
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public string ID { get; set; }
        public string EmergencyTypeID { get; set; }
        public string EmergencyLevelID { get; set; }
        public DateTime? TakeEffectTime { get; set; }
        public string Remark { get; set; }
        public string OrganizationUserCode { get; set; }
        public DateTime? OrganizationTime { get; set; }
        public string CommID { get; set; }
        /// <summary>
        /// AuditStatus is a string, unlike the int IsAuditing flags in the CP plan classes, so a
        /// reader cannot treat it as 0 or 1.
        /// </summary>
        public string AuditStatus { get; set; }
        public string AuditUserCode { get; set; }
        public DateTime? AuditTime { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
    }

    /// <summary>表 Tb_Emergency_Type 的行</summary>
    public class Tb_Emergency_Type
    {
        public DateTime AddTime { get; set; }
        public string AddUserId { get; set; }
        public string ID { get; set; }
        public DateTime UpdateTime { get; set; }
        public string UpdateUserId { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
        /// <summary>
        /// Uses the same string ParentId pattern as Tb_Emergency_OrganizationSet, with no child
        /// collection.
        /// </summary>
        public string ParentId { get; set; }
        public int? Sort { get; set; }
        public string EmergencyTypeName { get; set; }
        public string Remark { get; set; }
    }
}
