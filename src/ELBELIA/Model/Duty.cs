/*
 * Declares plain row classes for the Tb_Duty_ tables; they hold auto-properties only, with no
 * logic or validation. The three headquarters-level tables carry HeadquartersTemplateID, and their
 * project-level counterparts carry ProjectTemplateID in the same place, with otherwise matching
 * columns. No class points to another by type, so those template links, LastRecordID on
 * Tb_Duty_Record and RecordID on Tb_Duty_RecordFiles are plain strings that only code outside
 * these classes can resolve. Paired classes repeat their properties without a shared base type, so
 * a column change has to be made in each class by hand.
 */
using System;

namespace ELBELIA.Model.Duty
{
    /// <summary>表 Tb_Duty_DutyRegister 的行</summary>
    public class Tb_Duty_DutyRegister
    {
        /// <summary>
        /// AddTime is this class's only non-nullable value-type property. A new instance holds
        /// DateTime.MinValue there and null in every other property.
        /// </summary>
        public string ID { get; set; }
        public int? Sort { get; set; }
        public string DutyRegister { get; set; }
        public string GuidelinesForWork { get; set; }
        public int? IsMustFill { get; set; }
        public string Remark { get; set; }
        public string UpdateUserID { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string DelUserID { get; set; }
        public DateTime? DelTime { get; set; }
        public int? IsDelete { get; set; }
        public string AddUserID { get; set; }
        public DateTime AddTime { get; set; }
        /// <summary>
        /// Nothing in the class ties this string to a Tb_Duty_HeadquartersTemplate row. Any such
        /// relation is kept by code outside it.
        /// </summary>
        public string HeadquartersTemplateID { get; set; }
    }

    /// <summary>表 Tb_Duty_HandoverMaterial 的行</summary>
    public class Tb_Duty_HandoverMaterial
    {
        /// <summary>
        /// Has the same audit and delete columns as Tb_Duty_DutyRegister, but no GuidelinesForWork
        /// or IsMustFill.
        /// </summary>
        public string ID { get; set; }
        public int? Sort { get; set; }
        public string HandoverMaterialName { get; set; }
        public string Remark { get; set; }
        public string UpdateUserID { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string DelUserID { get; set; }
        public DateTime? DelTime { get; set; }
        public int? IsDelete { get; set; }
        public string AddUserID { get; set; }
        public DateTime AddTime { get; set; }
        public string HeadquartersTemplateID { get; set; }
    }

    /// <summary>表 Tb_Duty_HandoverRegister 的行</summary>
    public class Tb_Duty_HandoverRegister
    {
        /// <summary>
        /// Mirrors Tb_Duty_DutyRegister property for property, with HandoverRegister in place of
        /// DutyRegister.
        /// </summary>
        public string ID { get; set; }
        public int? Sort { get; set; }
        public string HandoverRegister { get; set; }
        public string GuidelinesForWork { get; set; }
        public int? IsMustFill { get; set; }
        public string Remark { get; set; }
        public string UpdateUserID { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string DelUserID { get; set; }
        public DateTime? DelTime { get; set; }
        public int? IsDelete { get; set; }
        public string AddUserID { get; set; }
        public DateTime AddTime { get; set; }
        public string HeadquartersTemplateID { get; set; }
    }

    /// <summary>表 Tb_Duty_HeadquartersTemplate 的行</summary>
    public class Tb_Duty_HeadquartersTemplate
    {
        /// <summary>
        /// Has IsDelete but no DelUserID or DelTime, so this class records no deleting user or
        /// time. AddTime is its only non-nullable value-type property.
        /// </summary>
        public string ID { get; set; }
        public int? Sort { get; set; }
        public string RoleCode { get; set; }
        /// <summary>
        /// Both photograph flags are int?, so null is a third state beside any numeric values.
        /// </summary>
        public int? IsNormalHandoverPhotograph { get; set; }
        public int? IsAbnormalHandoverPhotograph { get; set; }
        public string Remark { get; set; }
        public string UpdateUserID { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string AddUserID { get; set; }
        public DateTime AddTime { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_Duty_ProjectDutyRegister 的行</summary>
    public class Tb_Duty_ProjectDutyRegister
    {
        /// <summary>
        /// Same properties as Tb_Duty_DutyRegister except ProjectTemplateID, which replaces
        /// HeadquartersTemplateID. Because the two are distinct types, copying between them needs
        /// property-by-property assignment.
        /// </summary>
        public string ID { get; set; }
        public int? Sort { get; set; }
        public string DutyRegister { get; set; }
        public string GuidelinesForWork { get; set; }
        public int? IsMustFill { get; set; }
        public string Remark { get; set; }
        public string UpdateUserID { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string DelUserID { get; set; }
        public DateTime? DelTime { get; set; }
        public int? IsDelete { get; set; }
        public string AddUserID { get; set; }
        public DateTime AddTime { get; set; }
        public string ProjectTemplateID { get; set; }
    }

    /// <summary>表 Tb_Duty_ProjectHandoverMaterial 的行</summary>
    public class Tb_Duty_ProjectHandoverMaterial
    {
        public string ID { get; set; }
        public int? Sort { get; set; }
        public string HandoverMaterialName { get; set; }
        /// <summary>
        /// HandoverMaterialNum appears only in this project-level class, not in
        /// Tb_Duty_HandoverMaterial. A copy from the headquarters class leaves it null.
        /// </summary>
        public int? HandoverMaterialNum { get; set; }
        public string Remark { get; set; }
        public string UpdateUserID { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string DelUserID { get; set; }
        public DateTime? DelTime { get; set; }
        public int? IsDelete { get; set; }
        public string AddUserID { get; set; }
        public DateTime AddTime { get; set; }
        public string ProjectTemplateID { get; set; }
    }

    /// <summary>表 Tb_Duty_ProjectHandoverRegister 的行</summary>
    public class Tb_Duty_ProjectHandoverRegister
    {
        /// <summary>
        /// Same properties as Tb_Duty_HandoverRegister, with ProjectTemplateID in place of
        /// HeadquartersTemplateID.
        /// </summary>
        public string ID { get; set; }
        public int? Sort { get; set; }
        public string HandoverRegister { get; set; }
        public string GuidelinesForWork { get; set; }
        public int? IsMustFill { get; set; }
        public string Remark { get; set; }
        public string UpdateUserID { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string DelUserID { get; set; }
        public DateTime? DelTime { get; set; }
        public int? IsDelete { get; set; }
        public string AddUserID { get; set; }
        public DateTime AddTime { get; set; }
        public string ProjectTemplateID { get; set; }
    }

    /// <summary>表 Tb_Duty_ProjectTemplate 的行</summary>
    public class Tb_Duty_ProjectTemplate
    {
        /// <summary>
        /// Has no add, update or delete user/time columns; IsDelete is its only delete column.
        /// Every value-type property is nullable.
        /// </summary>
        public string ID { get; set; }
        public int? Sort { get; set; }
        public string CommID { get; set; }
        public string SysRoleCode { get; set; }
        public string RoleCode { get; set; }
        public string DutyPoint { get; set; }
        public int? IsNormalHandoverPhotograph { get; set; }
        public int? IsAbnormalHandoverPhotograph { get; set; }
        /// <summary>
        /// The role-code columns are plain strings, and nothing in the class checks them against a
        /// role list.
        /// </summary>
        public string ChangeShiftsSendRoleCode { get; set; }
        public string AbnormalAduditRoleCode { get; set; }
        public string Remark { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_Duty_Record 的行</summary>
    public class Tb_Duty_Record
    {
        /// <summary>
        /// IsHandover and TaskSource are non-nullable ints, so a new instance reads 0 for them.
        /// IsCheck, IsNormal, IsClose, IsDelete and IsTakeover are int? and start null.
        /// </summary>
        public string ID { get; set; }
        public int? IsCheck { get; set; }
        public string CheckUser { get; set; }
        /// <summary>
        /// Every DateTime in this class is nullable, including AddTime, so none of them defaults to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? CheckTime { get; set; }
        public string CheckRemark { get; set; }
        public int? Sort { get; set; }
        public string DutyUserCode { get; set; }
        public int IsHandover { get; set; }
        public int? IsNormal { get; set; }
        public DateTime? EndTime { get; set; }
        public string HandoverAbnormalReport { get; set; }
        public string UpdateUserID { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string CheckRegister { get; set; }
        public string CheckMaterial { get; set; }
        public string TakeoverAbnormalReport { get; set; }
        public int? IsClose { get; set; }
        public string CloseUser { get; set; }
        public DateTime? CloseTime { get; set; }
        public string CloseReason { get; set; }
        public int TaskSource { get; set; }
        public string ProjectTemplateID { get; set; }
        public string CommID { get; set; }
        public string RoleCode { get; set; }
        public string DutyPoint { get; set; }
        public DateTime? DutyDate { get; set; }
        /// <summary>
        /// Because both BeginTime and EndTime are DateTime?, subtracting them gives a TimeSpan?
        /// that is null whenever either one is unset.
        /// </summary>
        public DateTime? BeginTime { get; set; }
        public string DutyShifts { get; set; }
        /// <summary>
        /// Holds another record's ID as a plain string. Code that follows these links from record
        /// to record must itself stop on null or on an id with no matching row.
        /// </summary>
        public string LastRecordID { get; set; }
        public int? IsDelete { get; set; }
        public DateTime? AddTime { get; set; }
        public int? IsTakeover { get; set; }
    }

    /// <summary>表 Tb_Duty_RecordFiles 的行</summary>
    public class Tb_Duty_RecordFiles
    {
        /// <summary>
        /// PhotoTime and IsDelete are non-nullable, so an unset file row reads DateTime.MinValue
        /// and 0. RecordID is a string, with no type link to Tb_Duty_Record.
        /// </summary>
        public string ID { get; set; }
        public string PhotoUserCode { get; set; }
        public DateTime PhotoTime { get; set; }
        public int IsDelete { get; set; }
        public string RecordID { get; set; }
        public string FileName { get; set; }
    }
}
