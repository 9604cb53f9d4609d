/*
 * Row classes for the Tb_Reno_ tables plus a small upload result, all plain auto-properties. Most
 * tables share an audit pattern: non-nullable AddDate and EditDate with their user IDs, and a RID
 * string. They also share nullable IsDelete, DelUserId and DelDate for soft deletion, so a row
 * that was never deleted carries nulls in all three.
 */
using System;

namespace ELBELIA.Model.Reno
{
    /// <summary>
    /// Pairs a success flag with a string payload. Its names are PascalCase, unlike the lowercase
    /// ExecResult, so the serialized keys differ between the two.
    /// </summary>
    public class FileUploadResult
    {
        public string Data { get; set; }
        public bool Result { get; set; }
    }

    /// <summary>表 Tb_Reno_AttachedFile 的行</summary>
    public class Tb_Reno_AttachedFile
    {
        /// <summary>
        /// This class has AddDate and AddUserID but no EditDate or EditUserID.
        /// </summary>
        public DateTime AddDate { get; set; }
        public string AddUserID { get; set; }
        public string ID { get; set; }
        public string RID { get; set; }
        public string FileName { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelDate { get; set; }
    }

    /// <summary>表 Tb_Reno_CompletionAcceptance 的行</summary>
    public class Tb_Reno_CompletionAcceptance
    {
        public DateTime? AcceptanceDate { get; set; }
        public DateTime AddDate { get; set; }
        public string AddUserID { get; set; }
        public DateTime EditDate { get; set; }
        public string EditUserID { get; set; }
        public string ID { get; set; }
        public string Qualified { get; set; }
        public string RID { get; set; }
        public string AcceptanceDepartment { get; set; }
        public string AcceptancePeople { get; set; }
        /// <summary>
        /// AcceptanceOrder is int?, so rows without an order read null, and sorting code must place
        /// nulls explicitly.
        /// </summary>
        public int? AcceptanceOrder { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelDate { get; set; }
        /// <summary>
        /// FeesID is the only long key in this file; the other IDs are strings.
        /// </summary>
        public long? FeesID { get; set; }
        public string CostName { get; set; }
        public DateTime? AccountsDueDate { get; set; }
    }

    /// <summary>表 Tb_Reno_HandleCertificate 的行</summary>
    public class Tb_Reno_HandleCertificate
    {
        public DateTime AddDate { get; set; }
        public string AddUserID { get; set; }
        public DateTime EditDate { get; set; }
        public string EditUserID { get; set; }
        public string ID { get; set; }
        public string RID { get; set; }
        public string OutEnterCertificateNum { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// HandleCertificateDate is DateTime? and CertificateState is a string, so state values are
        /// compared as text.
        /// </summary>
        public DateTime? HandleCertificateDate { get; set; }
        public string IDCard { get; set; }
        public string CertificateState { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelDate { get; set; }
    }

    /// <summary>表 Tb_Reno_Patrol 的行</summary>
    public class Tb_Reno_Patrol
    {
        public DateTime AddDate { get; set; }
        public string AddUserID { get; set; }
        public DateTime EditDate { get; set; }
        public string EditUserID { get; set; }
        public string ID { get; set; }
        public string RID { get; set; }
        public string RectificationSingleNum { get; set; }
        public string PatrolPeople { get; set; }
        public DateTime? PatrolDate { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelDate { get; set; }
    }

    /// <summary>表 Tb_Reno_PrintDate 的行</summary>
    public class Tb_Reno_PrintDate
    {
        /// <summary>
        /// CommID is a string here and in Tb_Reno_Renovation, whereas the Tb_HSPR_ classes hold
        /// CommID as an int, so joins across them need a conversion.
        /// </summary>
        public string CommID { get; set; }
        public string ID { get; set; }
    }

    /// <summary>表 Tb_Reno_ReleaseMaterial 的行</summary>
    public class Tb_Reno_ReleaseMaterial
    {
        public DateTime AddDate { get; set; }
        public string AddUserID { get; set; }
        public DateTime EditDate { get; set; }
        public string EditUserID { get; set; }
        public string ID { get; set; }
        public string RID { get; set; }
        /// <summary>
        /// ReleaseTime is nullable while the audit dates are not, so a row can exist before a
        /// release time is recorded.
        /// </summary>
        public DateTime? ReleaseTime { get; set; }
        public string MaterialName { get; set; }
        public string Violate { get; set; }
        public string LicensePlate { get; set; }
        public string ConfirmPerson { get; set; }
        public string HandlePerson { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelDate { get; set; }
    }

    /// <summary>表 Tb_Reno_Renovation 的行</summary>
    public class Tb_Reno_Renovation
    {
        public DateTime AddDate { get; set; }
        public string AddUserID { get; set; }
        public string AuditState { get; set; }
        public string CommID { get; set; }
        public DateTime EditDate { get; set; }
        public string EditUserID { get; set; }
        public string ID { get; set; }
        public string QRCode { get; set; }
        /// <summary>
        /// RenovationChangeDate is non-nullable, so an unset value carries default(DateTime),
        /// 0001-01-01.
        /// </summary>
        public DateTime RenovationChangeDate { get; set; }
        public string RenovationChangeReason { get; set; }
        public string RoomID { get; set; }
        public string CustID { get; set; }
        public string BuildCompany { get; set; }
        public string LicenceNum { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EstimateEndDate { get; set; }
        /// <summary>
        /// EstimateEndDay and ActualCompleteDay are strings stored beside the DateTime?
        /// EstimateEndDate and ActualCompleteDate. The two forms are separate properties, and this
        /// class does not keep them in step.
        /// </summary>
        public string EstimateEndDay { get; set; }
        /// <summary>
        /// StoppageDays and CostTotalSum are nullable, so null means not entered rather than 0.
        /// </summary>
        public int? StoppageDays { get; set; }
        public decimal? CostTotalSum { get; set; }
        public string RenovationState { get; set; }
        public DateTime? AuditStatePassDate { get; set; }
        public DateTime? ActualCompleteDate { get; set; }
        public string ActualCompleteDay { get; set; }
        public int? IsDelete { get; set; }
        public string DelUserId { get; set; }
        public DateTime? DelDate { get; set; }
    }
}
