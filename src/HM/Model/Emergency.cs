/*
 * Row classes for emergency files, organisation members and drills. Every value-type property is
 * nullable, so an unset property stays null instead of defaulting to 0 or the minimum date. All
 * three share audit columns for who added and deleted a row and when, with IsDelete beside
 * DelUserId and DelTime. The organisation and drill rows also carry update columns and a
 * LongTimeStamp.
 */
using System;

namespace HM.Model.Emergency
{
    /// <summary>表 Tb_Emergency_File 的行（应急文件）</summary>
    public class Tb_Emergency_File
    {
        public string ID { get; set; }
        public string KeyID { get; set; }
        public string Type { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
    }

    /// <summary>表 Tb_Emergency_Organization 的行（应急组织机构）</summary>
    public class Tb_Emergency_Organization
    {
        public long? LongTimeStamp { get; set; }
        public string ID { get; set; }
        /// <summary>
        /// CommID is int? here, the same type Tb_EQ_Space and most housing-service row classes use.
        /// </summary>
        public int? CommID { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public string UpdateUserId { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string SetID { get; set; }
        public string RoleName { get; set; }
        public string UserName { get; set; }
        public string Tel { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
        public string EmergencyOrganizationRoleID { get; set; }
    }

    /// <summary>表 Tb_Emergency_Practice 的行（应急演练）</summary>
    public class Tb_Emergency_Practice
    {
        public long? LongTimeStamp { get; set; }
        public string ID { get; set; }
        public string AddUserId { get; set; }
        public DateTime? AddTime { get; set; }
        public string UpdateUserId { get; set; }
        public DateTime? UpdateTime { get; set; }
        public int? CommID { get; set; }
        public string EmergencyTypeID { get; set; }
        public string DutyUserName { get; set; }
        /// <summary>
        /// BeginTime and EndTime are independent nullable values; nothing in this class keeps
        /// BeginTime before EndTime.
        /// </summary>
        public DateTime? BeginTime { get; set; }
        public DateTime? EndTime { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelTime { get; set; }
    }
}
