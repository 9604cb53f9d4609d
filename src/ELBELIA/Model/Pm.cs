/*
 * Row classes for the Tb_Pm_ tables, plain auto-properties with no logic. The _1824 variants
 * repeat most columns of their base tables, with a few added or dropped, so a value copied from
 * one to the other must be mapped field by field. Most dates are DateTime?, but some date-like
 * columns are strings. A few dates are non-nullable DateTime and read 0001-01-01 when never set.
 */
using System;

namespace ELBELIA.Model.Pm
{
    /// <summary>表 Tb_Pm_Blacklist 的行</summary>
    public class Tb_Pm_Blacklist
    {
        public string AddName { get; set; }
        public string BlacklistId { get; set; }
        /// <summary>
        /// BlacklistTime and IsRemove are non-nullable, so an unset row has IsRemove 0 and
        /// BlacklistTime default(DateTime), 0001-01-01, rather than null.
        /// </summary>
        public DateTime BlacklistTime { get; set; }
        public string Cause { get; set; }
        public int IsRemove { get; set; }
        public string PersonId { get; set; }
    }

    /// <summary>表 Tb_Pm_Change 的行</summary>
    public class Tb_Pm_Change
    {
        public string BussType { get; set; }
        public string BussTypeChild { get; set; }
        /// <summary>
        /// ChangeDate is a string while the other dates in this class are DateTime? or DateTime, so
        /// code that compares it with them must parse it first.
        /// </summary>
        public string ChangeDate { get; set; }
        public string ChangeMemo { get; set; }
        public string ChangeState { get; set; }
        public DateTime? DimissionDate { get; set; }
        public DateTime? EntryDate { get; set; }
        public DateTime? FormalDate { get; set; }
        public string HandleUserName { get; set; }
        public string Id { get; set; }
        public string PersonLevelCode { get; set; }
        public string PersonState { get; set; }
        public string Pid { get; set; }
        public DateTime? RecruitDate { get; set; }
        public string RecruitDepart { get; set; }
        public string RecruitRole { get; set; }
        public string RoleCode { get; set; }
        public string SalaryDepCode { get; set; }
        /// <summary>
        /// StartDate is the only non-nullable date here, so an unset value is 0001-01-01 rather
        /// than null.
        /// </summary>
        public DateTime StartDate { get; set; }
        public DateTime? WorkDimissionDate { get; set; }
    }

    /// <summary>表 Tb_Pm_Change_1824 的行</summary>
    public class Tb_Pm_Change_1824
    {
        public string BussType { get; set; }
        public string BussTypeChild { get; set; }
        public string ChangeDate { get; set; }
        public string ChangeMemo { get; set; }
        public string ChangeState { get; set; }
        /// <summary>
        /// Compared with Tb_Pm_Change, this class adds CompanySubjectChangeDateLate,
        /// CompanySubjectLate and DepCode and has no SalaryDepCode. The remaining columns keep the
        /// same names and types.
        /// </summary>
        public DateTime? CompanySubjectChangeDateLate { get; set; }
        public string CompanySubjectLate { get; set; }
        public string DepCode { get; set; }
        public DateTime? DimissionDate { get; set; }
        public DateTime? EntryDate { get; set; }
        public DateTime? FormalDate { get; set; }
        public string HandleUserName { get; set; }
        public string Id { get; set; }
        public string PersonLevelCode { get; set; }
        public string PersonState { get; set; }
        public string Pid { get; set; }
        public DateTime? RecruitDate { get; set; }
        public string RecruitDepart { get; set; }
        public string RecruitRole { get; set; }
        public string RoleCode { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime? WorkDimissionDate { get; set; }
    }

    /// <summary>表 Tb_Pm_DepartSalarySubmit 的行</summary>
    public class Tb_Pm_DepartSalarySubmit
    {
    }

    /// <summary>表 Tb_Pm_PersonList 的行</summary>
    public class Tb_Pm_PersonList
    {
        public string DepCode { get; set; }
        public string DepName { get; set; }
        public DateTime? DimissionDate { get; set; }
        public string DimissionReason { get; set; }
        public string DimissionType { get; set; }
        public DateTime? EndCheckDate { get; set; }
        public DateTime? FormalDate { get; set; }
        public string Id { get; set; }
        /// <summary>
        /// IsStopSalary is int?, so null is a third state distinct from 0.
        /// </summary>
        public int? IsStopSalary { get; set; }
        public string LevelCode { get; set; }
        public string Memo { get; set; }
        public string MobilePhone { get; set; }
        public string Name { get; set; }
        public string PaperCode { get; set; }
        public string PersonState { get; set; }
        public string RoleCode { get; set; }
        public string RoleName { get; set; }
        public string Sex { get; set; }
        public string SysAccount { get; set; }
        public DateTime? WorkDimissionDate { get; set; }
        public string WorkSign { get; set; }
    }

    /// <summary>表 Tb_Pm_PersonListExtend 的行</summary>
    public class Tb_Pm_PersonListExtend
    {
        public string BlackAddBecouse { get; set; }
        /// <summary>
        /// BlackAddTime is a non-nullable DateTime, unlike the string fields beside it, so an unset
        /// row reads 0001-01-01.
        /// </summary>
        public DateTime BlackAddTime { get; set; }
        public string BlackAddUser { get; set; }
        public string BlacklistPerson { get; set; }
        public string PId { get; set; }
        public string PpId { get; set; }
    }

    /// <summary>表 Tb_Pm_PersonList_1824 的行</summary>
    public class Tb_Pm_PersonList_1824
    {
        /// <summary>
        /// Compared with Tb_Pm_PersonList, this class keeps a subset of its columns with the same
        /// types and adds CompanySubject and CompanySubjectChangeDate.
        /// </summary>
        public string CompanySubject { get; set; }
        public DateTime? CompanySubjectChangeDate { get; set; }
        public string DepCode { get; set; }
        public string DepName { get; set; }
        public DateTime? FormalDate { get; set; }
        public string Id { get; set; }
        public string LevelCode { get; set; }
        public string Memo { get; set; }
        public string Name { get; set; }
        public string RoleCode { get; set; }
        public string RoleName { get; set; }
        public string SysAccount { get; set; }
        public DateTime? WorkDimissionDate { get; set; }
    }

    /// <summary>表 Tb_Pm_PersonRole 的行</summary>
    public class Tb_Pm_PersonRole
    {
        public string Code { get; set; }
        public string TypeName { get; set; }
    }

    /// <summary>表 Tb_Pm_SalaryData 的行</summary>
    public class Tb_Pm_SalaryData
    {
        /// <summary>
        /// Year and month are strings, so ordering them sorts as text: "10" comes before "9" unless
        /// the values are padded to the same width.
        /// </summary>
        public string SalaryMonth { get; set; }
        public string SalaryYear { get; set; }
    }

    /// <summary>表 Tb_Pm_SalaryInputData 的行</summary>
    public class Tb_Pm_SalaryInputData
    {
        public DateTime BuildDate { get; set; }
        /// <summary>
        /// CompanyValue and SalaryValue are non-nullable decimals, so an unset amount reads 0 and
        /// cannot be told apart from an entered 0.
        /// </summary>
        public decimal CompanyValue { get; set; }
        public string Id { get; set; }
        public string PersonId { get; set; }
        public string SalaryId { get; set; }
        public string SalaryMonth { get; set; }
        public decimal SalaryValue { get; set; }
        public string SalaryYear { get; set; }
    }

    /// <summary>表 Tb_Pm_SalaryValueUpdate 的行</summary>
    public class Tb_Pm_SalaryValueUpdate
    {
        public string Id { get; set; }
        public string PId { get; set; }
        public string SalaryYear { get; set; }
        public string SalaryMonth { get; set; }
        public string SalaryTemplateId { get; set; }
        /// <summary>
        /// UpdateDate is non-nullable. SalaryYear and SalaryMonth are strings, as in
        /// Tb_Pm_SalaryInputData, so the two classes can be matched on the same text values.
        /// </summary>
        public DateTime UpdateDate { get; set; }
        public string UpdateUserCode { get; set; }
        public string Remark { get; set; }
    }
}
