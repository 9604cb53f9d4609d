/*
 * Row classes for equipment tables. The accessory-card, sub-item, status and event-chronicle rows
 * each point to an equipment record through EquipmentId and record the adding user and time plus
 * the last operating user and time. The yearly-assessment row records its adder, its updater and
 * IsDelete. The machine-room space row records its adder, its operator, IsDelete and the deleting
 * user and time. Every value-type property is nullable, so a new instance has all of them null.
 */
using System;

namespace HM.Model.Eq
{
    /// <summary>表 Tb_Eq_AccessoriesCard 的行（装备随机附件）</summary>
    public class Tb_Eq_AccessoriesCard
    {
        public string CardId { get; set; }
        public string EquipmentId { get; set; }
        public int? Sort { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public string OperationUserId { get; set; }
        public DateTime? OperationTime { get; set; }
    }

    /// <summary>表 Tb_Eq_EInformation 的行（装备子项目）</summary>
    public class Tb_Eq_EInformation
    {
        public string Id { get; set; }
        public string EquipmentId { get; set; }
        public string DataType { get; set; }
        public int? Sort { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public string OperationUserId { get; set; }
        public DateTime? OperationTime { get; set; }
    }

    /// <summary>表 Tb_Eq_EquipmentStatus 的行（装备状态）</summary>
    public class Tb_Eq_EquipmentStatus
    {
        public string Id { get; set; }
        public string EquipmentId { get; set; }
        public DateTime? BeginTime { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public string OperationUserId { get; set; }
        public DateTime? OperationTime { get; set; }
    }

    /// <summary>表 Tb_Eq_EventChronicle 的行（装备事件纪实）</summary>
    public class Tb_Eq_EventChronicle
    {
        public string EventId { get; set; }
        public string EquipmentId { get; set; }
        public int? Sort { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public string OperationUserId { get; set; }
        public DateTime? OperationTime { get; set; }
    }

    /// <summary>表 Tb_Eq_YearAssessmentRecord 的行（装备年度评估报告）</summary>
    public class Tb_Eq_YearAssessmentRecord
    {
        public string ID { get; set; }
        /// <summary>
        /// Year is a bare int? rather than a date, so an assessment row is tied to a year number
        /// with no month or day.
        /// </summary>
        public int? Year { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public string UpdateUserId { get; set; }
        public DateTime? UpdateTime { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_EQ_Space 的行（机房空间）</summary>
    public class Tb_EQ_Space
    {
        public string SpaceId { get; set; }
        public string SysSpaceId { get; set; }
        public string SpaceName { get; set; }
        public string SpaceNo { get; set; }
        public int? Sort { get; set; }
        public string SystemId { get; set; }
        /// <summary>
        /// CommID is int?, matching CommID in the emergency rows and in most housing-service row
        /// classes.
        /// </summary>
        public int? CommID { get; set; }
        public string IncidentArea { get; set; }
        public string SpaceAddress { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public string OperationUserId { get; set; }
        public DateTime? OperationTime { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
    }
}
