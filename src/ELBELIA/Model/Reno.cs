using System;

namespace ELBELIA.Model.Reno
{
    public class FileUploadResult
    {
        public string Data { get; set; }
        public bool Result { get; set; }
    }

    /// <summary>表 Tb_Reno_AttachedFile 的行</summary>
    public class Tb_Reno_AttachedFile
    {
        public DateTime AddDate { get; set; }
        public string AddUserID { get; set; }
        public string ID { get; set; }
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
    }

    /// <summary>表 Tb_Reno_HandleCertificate 的行</summary>
    public class Tb_Reno_HandleCertificate
    {
        public DateTime AddDate { get; set; }
        public string AddUserID { get; set; }
        public DateTime EditDate { get; set; }
        public string EditUserID { get; set; }
        public string ID { get; set; }
    }

    /// <summary>表 Tb_Reno_Patrol 的行</summary>
    public class Tb_Reno_Patrol
    {
        public DateTime AddDate { get; set; }
        public string AddUserID { get; set; }
        public DateTime EditDate { get; set; }
        public string EditUserID { get; set; }
        public string ID { get; set; }
    }

    /// <summary>表 Tb_Reno_PrintDate 的行</summary>
    public class Tb_Reno_PrintDate
    {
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
        public DateTime RenovationChangeDate { get; set; }
        public string RenovationChangeReason { get; set; }
        public string RoomID { get; set; }
    }
}
