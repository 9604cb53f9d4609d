// DBComTables.Incident 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.Incident
{
    /// <summary>
    /// CommID is long here, while TbIncidentContract and TbIncidentThreeCompany use int and
    /// TbIncidentUsual uses string. Money, Num and SubmitDate are all strings, so amounts and dates
    /// are neither checked nor converted in this class.
    /// </summary>
    [Table("Tb_Incident_Compensate")]
    public class TbIncidentCompensate
    {
        public string BigReasonCode { get; set; }
        public string Calculate { get; set; }
        public long CommID { get; set; }
        public string CompensateCode { get; set; }
        public string CompensateReason { get; set; }
        public string Docs { get; set; }
        public string ExpertsView { get; set; }
        public string IsDesign { get; set; }
        public string Money { get; set; }
        public string Num { get; set; }
        public string Operator { get; set; }
        public string ReasonAnalysis { get; set; }
        public string Result { get; set; }
        public string SubmitDate { get; set; }
    }

    /// <summary>
    /// Pairs the string keys CompensateCode and TaskCode. RdCode also appears as a string on
    /// TbIncidentContractReason, TbIncidentTaskLevelReason and TbIncidentTaskLevelRole.
    /// </summary>
    [Table("Tb_Incident_CompensateTask")]
    public class TbIncidentCompensateTask
    {
        public string CompensateCode { get; set; }
        public string RdCode { get; set; }
        public string TaskCode { get; set; }
    }

    /// <summary>
    /// ContractType and TypeCode are separate strings, and OprDate is a string rather than a date,
    /// so no date parsing happens here.
    /// </summary>
    [Table("Tb_Incident_Contract")]
    public class TbIncidentContract
    {
        public int CommID { get; set; }
        public string ContractCode { get; set; }
        public string ContractNum { get; set; }
        public string ContractType { get; set; }
        public string OprDate { get; set; }
        public string OprUser { get; set; }
        public string Subcontractor { get; set; }
        public string TypeCode { get; set; }
    }

    /// <summary>
    /// Pairs the string ContractCode of TbIncidentContract with a long BuildID, the same type as
    /// TbHSPRBuilding.BuildID.
    /// </summary>
    [Table("Tb_Incident_ContractBuild")]
    public class TbIncidentContractBuild
    {
        public long BuildID { get; set; }
        public string CBCode { get; set; }
        public string ContractCode { get; set; }
    }

    /// <summary>
    /// Pairs a ContractCode with a ReasonCode, the string key that also appears on TbIncidentReason
    /// and TbIncidentReasonRole.
    /// </summary>
    [Table("Tb_Incident_ContractReason")]
    public class TbIncidentContractReason
    {
        public string ContractCode { get; set; }
        public string RdCode { get; set; }
        public string ReasonCode { get; set; }
    }

    /// <summary>
    /// The four period members and DealHours are int and default to 0. IsComplaint, IsFastDeal and
    /// IsOralAssign are strings rather than int flags, unlike IsDelete.
    /// </summary>
    [Table("Tb_Incident_Reason")]
    public class TbIncidentReason
    {
        public int CompanyRepairPeriod { get; set; }
        public int CompanyWarrantyPeriod { get; set; }
        public int DealHours { get; set; }
        public int IndustryRepairPeriod { get; set; }
        public int IndustryWarrantyPeriod { get; set; }
        public string InfoContent { get; set; }
        public string IsComplaint { get; set; }
        public int IsDelete { get; set; }
        public string IsFastDeal { get; set; }
        public string IsOralAssign { get; set; }
        public string Memo { get; set; }
        public string ReasonCode { get; set; }
        /// <summary>
        /// ReasonSortCode is a string and is a separate member from the int Sort.
        /// </summary>
        public string ReasonSortCode { get; set; }
        public string Scope { get; set; }
        public int Sort { get; set; }
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// Links ReasonCode to RoleCode, with DealCode and TypeCode as further strings; IsDelete is the
    /// only int.
    /// </summary>
    [Table("Tb_Incident_ReasonRole")]
    public class TbIncidentReasonRole
    {
        public string DealCode { get; set; }
        public int IsDelete { get; set; }
        public string ReasonCode { get; set; }
        public string RoleCode { get; set; }
        public string TypeCode { get; set; }
    }

    /// <summary>
    /// CustHoldID is the only non-string member. ReceDate, ReceState and ReceNum are strings, so no
    /// date parsing or numeric range is applied here.
    /// </summary>
    [Table("Tb_Incident_Reception")]
    public class TbIncidentReception
    {
        public string Addr { get; set; }
        public long CustHoldID { get; set; }
        public string IncidentFlow { get; set; }
        public string InfoFrom { get; set; }
        public string PostItMobile { get; set; }
        public string PostItTel { get; set; }
        public string PostItUser { get; set; }
        public string ReceCode { get; set; }
        public string ReceDate { get; set; }
        public string ReceDocs { get; set; }
        public string ReceMemo { get; set; }
        public string ReceNum { get; set; }
        public string ReceState { get; set; }
        public string RegUser { get; set; }
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// The int members are CompanyRepair, CompanyWarranty, DealTime, IndustryRepair,
    /// IndustryWarranty and IsComplaint, and all start at 0; every other member is a string.
    /// </summary>
    [Table("Tb_Incident_Task")]
    public class TbIncidentTask
    {
        public string AgentUser { get; set; }
        public string AnswerContent { get; set; }
        public string AssignDate { get; set; }
        public string AssignExitReason { get; set; }
        public string AssignUser { get; set; }
        public string BigReasonCode { get; set; }
        public string CloseMemo { get; set; }
        public string CloseType { get; set; }
        public int CompanyRepair { get; set; }
        public int CompanyWarranty { get; set; }
        public string ComplaintNature { get; set; }
        public string CompleteDate { get; set; }
        public string CustView { get; set; }
        public int DealTime { get; set; }
        public int IndustryRepair { get; set; }
        public int IndustryWarranty { get; set; }
        public string IsCharge { get; set; }
        /// <summary>
        /// IsComplaint is int here but a string on TbIncidentReason, and TaskIsComplaint is a
        /// second, string-typed member on this same class.
        /// </summary>
        public int IsComplaint { get; set; }
        public string IsDesign { get; set; }
        public string IsProduct { get; set; }
        public string LiableCompanyCode { get; set; }
        public string LiableUser { get; set; }
        public string MaterialEvaluation { get; set; }
        public string NetWorkAddr { get; set; }
        public string OprUser { get; set; }
        public string OrderDate { get; set; }
        /// <summary>
        /// ReceCode has the same name and string type as TbIncidentReception.ReceCode.
        /// </summary>
        public string ReceCode { get; set; }
        public string ServiceEvaluation { get; set; }
        public string SmallReasonCode { get; set; }
        public string SQLEx { get; set; }
        /// <summary>
        /// TbIncidentCompensateTask and TbIncidentTaskProcess each carry a string TaskCode of the
        /// same type as this one.
        /// </summary>
        public string TaskCode { get; set; }
        public string TaskComplaintLevel { get; set; }
        public string TaskComplaintNature { get; set; }
        public string TaskDate { get; set; }
        public string TaskDealDocs { get; set; }
        public string TaskIsComplaint { get; set; }
        public string TaskLevelCode { get; set; }
        public string TaskMemo { get; set; }
        public string TaskNum { get; set; }
        public string TaskState { get; set; }
        public string TaskType { get; set; }
        /// <summary>
        /// ThreeCompanyCode has the same name and string type as the key of TbIncidentThreeCompany.
        /// </summary>
        public string ThreeCompanyCode { get; set; }
    }

    /// <summary>
    /// TaskSort is the int order key; TaskType is a string, the same type as
    /// TbIncidentTask.TaskType.
    /// </summary>
    [Table("Tb_Incident_TaskLevel")]
    public class TbIncidentTaskLevel
    {
        public int IsDelete { get; set; }
        public string Memo { get; set; }
        public string TaskCode { get; set; }
        public string TaskName { get; set; }
        public int TaskSort { get; set; }
        public string TaskType { get; set; }
    }

    /// <summary>
    /// TaskHours is an int that starts at 0 on a new instance, beside the string keys RdCode and
    /// TaskCode.
    /// </summary>
    [Table("Tb_Incident_TaskLevelReason")]
    public class TbIncidentTaskLevelReason
    {
        public int IsDelete { get; set; }
        public string Memo { get; set; }
        public string RdCode { get; set; }
        public string TaskCode { get; set; }
        public int TaskHours { get; set; }
    }

    /// <summary>
    /// LRCode, RdCode and RoleCode are strings; IsDelete is the only int.
    /// </summary>
    [Table("Tb_Incident_TaskLevelRole")]
    public class TbIncidentTaskLevelRole
    {
        public int IsDelete { get; set; }
        public string LRCode { get; set; }
        public string RdCode { get; set; }
        public string RoleCode { get; set; }
    }

    /// <summary>
    /// Every member is a string, including dates such as ProcessDate, VisitDate and RemindersDate,
    /// so unset values are null and nothing is parsed.
    /// </summary>
    [Table("Tb_Incident_TaskProcess")]
    public class TbIncidentTaskProcess
    {
        public string BussType { get; set; }
        /// <summary>
        /// Members group by prefix into Litigation, Negotiation, Reminders and Visit or Visite
        /// sets, each held as plain strings.
        /// </summary>
        public string CC { get; set; }
        public string CCCode { get; set; }
        public string InfoType { get; set; }
        public string LitigationDocs { get; set; }
        public string LitigationMemo { get; set; }
        public string LitigationNotice { get; set; }
        public string LitigationNoticeUser { get; set; }
        public string LitigationNoticeUserCode { get; set; }
        public string LitigationStartDate { get; set; }
        public string LitigationStartUser { get; set; }
        public string Negotiation { get; set; }
        public string NegotiationCode { get; set; }
        public string NegotiationContent { get; set; }
        public string NegotiationDocs { get; set; }
        public string NegotiationNoticeMsg { get; set; }
        public string NegotiationNoticeSys { get; set; }
        public string NegotiationNoticeUser { get; set; }
        public string NegotiationNoticeUserCode { get; set; }
        public string NegotiationScope { get; set; }
        public string NegotiationStartDate { get; set; }
        public string NegotiationStartUser { get; set; }
        public string NetAddr { get; set; }
        public string NoticeRange { get; set; }
        public string ProcessCode { get; set; }
        public string ProcessContent { get; set; }
        public string ProcessDate { get; set; }
        public string ProcessDocs { get; set; }
        public string ProcessUser { get; set; }
        public string RemindersContent { get; set; }
        public string RemindersDate { get; set; }
        public string RemindersDocs { get; set; }
        public string RemindersNoticeMethod { get; set; }
        public string RemindersNoticeUser { get; set; }
        public string RemindersUser { get; set; }
        public string ReporterDate { get; set; }
        public string ReporterMan { get; set; }
        public string TaskCode { get; set; }
        public string TaskLevelCode { get; set; }
        public string TimeOutRemark { get; set; }
        public string VisitDate { get; set; }
        public string VisitedUser { get; set; }
        public string VisiteEvaluation { get; set; }
        public string VisiteExitType { get; set; }
        public string VisiteIsCharge { get; set; }
        public string VisiteIsSolve { get; set; }
        public string VisiteIsTimely { get; set; }
        public string VisiteMemo { get; set; }
        public string VisiteSuggest { get; set; }
        public string VisitUser { get; set; }
    }

    /// <summary>
    /// ReplyID is a string, while ReplyCount and ReplyHours are int and start at 0.
    /// </summary>
    [Table("Tb_Incident_TaskReply")]
    public class TbIncidentTaskReply
    {
        public int ReplyCount { get; set; }
        public int ReplyHours { get; set; }
        public string ReplyID { get; set; }
    }

    [Table("Tb_Incident_ThreeCompany")]
    public class TbIncidentThreeCompany
    {
        public int CommID { get; set; }
        public string Name { get; set; }
        public string ThreeCompanyCode { get; set; }
    }

    /// <summary>
    /// CommID is a string here, unlike the int or long CommID on the other Incident classes, so
    /// values need conversion when copied from them; InfoSort is int.
    /// </summary>
    [Table("Tb_Incident_Usual")]
    public class TbIncidentUsual
    {
        public string CommID { get; set; }
        public string InfoContent { get; set; }
        public int InfoSort { get; set; }
        public string InfoType { get; set; }
        public string UsualCode { get; set; }
    }
}
