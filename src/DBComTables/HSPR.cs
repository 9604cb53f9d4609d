// DBComTables.HSPR 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
using System;

namespace DBComTables.HSPR
{
    /// <summary>
    /// This is the only class in this file with no [Table] attribute, so no table name is given on
    /// it. All four of its columns are strings, including ID and RenoID, while the other classes
    /// here hold IDs as int or long.
    /// </summary>
    public class Tb_HSPR_RenoCust_File
    {
        public string FileCode { get; set; }
        public string FileType { get; set; }
        public string ID { get; set; }
        public string RenoID { get; set; }
    }

    /// <summary>
    /// TbCorpSurvey is keyed by CorpID (int) and SurveyID (long). TbHSPRSurvey below uses CommID
    /// instead.
    /// </summary>
    [Table("Tb_Corp_Survey")]
    public class TbCorpSurvey
    {
        public int CorpID { get; set; }
        /// <summary>
        /// SQLEx holds text that starts with " and ", as the lease filters in RoomRental build it.
        /// CommID 12 and ContID 345 give " and CommID = 12 and ContID = 345 ". Those callers turn
        /// IDs into numbers with StrToLong before joining them into the text.
        /// </summary>
        public string SQLEx { get; set; }
        public string SurveyHeading { get; set; }
        public long SurveyID { get; set; }
    }

    /// <summary>
    /// This class carries only SQLEx, so it can narrow a query but holds no column values. The same
    /// is true of TbHSPRContract, TbHSPRContractSetting, TbHSPRIncidentType, TbHSPRLeaseContract,
    /// TbHSPRLeaseContractSetting, TbHSPRLeaseDeductSetting and TbHSPRRenoCust.
    /// </summary>
    [Table("Tb_HSPR_AdvertisingRegional")]
    public class TbHSPRAdvertisingRegional
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_CommActivities")]
    public class TbHSPRCommActivities
    {
        /// <summary>
        /// The date columns are DateTime?, so an unset date stays null. The int and long columns
        /// default to 0, and an unset one cannot be told apart from a real 0.
        /// </summary>
        public DateTime? ActivitiesEndDate { get; set; }
        public string ActivitiesID { get; set; }
        public DateTime? ActivitiesStartDate { get; set; }
        public string ActivitiesTheme { get; set; }
        public string ActivitiesType { get; set; }
        /// <summary>
        /// CommID is long here, as in TbHSPRCommunityCircle and TbHSPRCommunityInfo, but int in
        /// most other classes in this file. Assigning it to an int CommID needs an explicit cast,
        /// and in an unchecked context that cast drops the high bits of values above int.MaxValue.
        /// </summary>
        public long CommID { get; set; }
        public string CustName { get; set; }
        /// <summary>
        /// IsDelete and IsRun are int flags, and nothing in the class limits them to 0 or 1.
        /// </summary>
        public int IsDelete { get; set; }
        public int IsRun { get; set; }
    }

    [Table("Tb_HSPR_CommunityCircle")]
    public class TbHSPRCommunityCircle
    {
        public string CircleID { get; set; }
        public int CircleIndex { get; set; }
        public string CircleName { get; set; }
        public long CommID { get; set; }
        public int IsDelete { get; set; }
    }

    [Table("Tb_HSPR_CommunityInfo")]
    public class TbHSPRCommunityInfo
    {
        public long CommID { get; set; }
        /// <summary>
        /// CreateTime and IssueDate are strings, while ShowEndDate in the same class is DateTime?.
        /// The class enforces no format on the string dates.
        /// </summary>
        public string CreateTime { get; set; }
        public string CreateUser { get; set; }
        public string Heading { get; set; }
        public long InfoID { get; set; }
        public string InformAbstract { get; set; }
        /// <summary>
        /// InformBuildIDList and InformCommIDList each hold a whole list in one string. The class
        /// sets no separator for them.
        /// </summary>
        public string InformBuildIDList { get; set; }
        public string InformCommIDList { get; set; }
        public string InfoSource { get; set; }
        public string InfoType { get; set; }
        public int IsAudit { get; set; }
        public string IssueDate { get; set; }
        public string OrganCode { get; set; }
        public DateTime? ShowEndDate { get; set; }
    }

    [Table("Tb_HSPR_Contract")]
    public class TbHSPRContract
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_ContractSetting")]
    public class TbHSPRContractSetting
    {
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// CommID is int here. IsDelete and IsProcess are int flags that read 0 when unset.
    /// </summary>
    [Table("Tb_HSPR_ContractType")]
    public class TbHSPRContractType
    {
        public int CommID { get; set; }
        public string ContTypeCode { get; set; }
        public string ContTypeName { get; set; }
        public int IsDelete { get; set; }
        public int IsProcess { get; set; }
    }

    [Table("Tb_HSPR_CorpIncidentType")]
    public class TbHSPRCorpIncidentType
    {
        public int ClassID { get; set; }
        /// <summary>
        /// CloseLimit, DealLimit, DispLimit, ReplyLimit and OrderLimit are decimal here. DealLimit,
        /// DispLimit and ReplyLimit are int in TbHSPRIncidentAccept, so copying across needs an
        /// explicit cast that truncates toward zero: a DealLimit of 2.5 becomes 2.
        /// </summary>
        public decimal CloseLimit { get; set; }
        /// <summary>
        /// The four repair and warranty times are int, unlike the decimal limits and RatedWorkHour
        /// beside them.
        /// </summary>
        public int ComRepairTime { get; set; }
        public int ComWarrantyTime { get; set; }
        public long CorpTypeID { get; set; }
        public int CorpTypeIndex { get; set; }
        public decimal DealLimit { get; set; }
        /// <summary>
        /// DealLimit2 has no counterpart in TbHSPRIncidentAccept or TbHSPRIncidentAcceptNew.
        /// </summary>
        public decimal DealLimit2 { get; set; }
        public decimal DispLimit { get; set; }
        public string Duty { get; set; }
        public string IncidentPlace { get; set; }
        public int IndustryRepairTime { get; set; }
        public int IndustryWarrantyTime { get; set; }
        public int IsBigClass { get; set; }
        public int IsEnabled { get; set; }
        public int IsTousu { get; set; }
        public int IsTreeRoot { get; set; }
        public decimal KPIRatio { get; set; }
        public decimal OrderLimit { get; set; }
        public decimal RatedWorkHour { get; set; }
        public decimal ReplyLimit { get; set; }
        public int ReserveHint { get; set; }
        public string TypeCode { get; set; }
        public string TypeMemo { get; set; }
        public string TypeName { get; set; }
    }

    [Table("Tb_HSPR_ElegantDemeanor")]
    public class TbHSPRElegantDemeanor
    {
        public int CommID { get; set; }
        public long IID { get; set; }
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// CustID, DeviceID, IncidentID, LocationID, RegionalID and RoomID are long while CommID is
    /// int. IncidentDate, DispDate, CloseTime, MainEndDate and ReserveDate are strings, so their
    /// format is whatever the caller writes.
    /// </summary>
    [Table("Tb_HSPR_IncidentAccept")]
    public class TbHSPRIncidentAccept
    {
        public string AdmiMan { get; set; }
        public string ArticlesFacilities { get; set; }
        public string CloseSituation { get; set; }
        public string CloseTime { get; set; }
        /// <summary>
        /// CloseType, DealState, DispType, DrClass and EmergencyDegree are int codes whose values
        /// are not listed here. An unset one reads as 0.
        /// </summary>
        public int CloseType { get; set; }
        public string CloseUser { get; set; }
        public string CloseUserCode { get; set; }
        public int CommID { get; set; }
        public string CoordinateNum { get; set; }
        public string CustComments { get; set; }
        public long CustID { get; set; }
        public int DealLimit { get; set; }
        public string DealMan { get; set; }
        public string DealManCode { get; set; }
        public string DealSituation { get; set; }
        public int DealState { get; set; }
        public long DeviceID { get; set; }
        public string DispDate { get; set; }
        public int DispLimit { get; set; }
        public string DispMan { get; set; }
        public int DispType { get; set; }
        public int DrClass { get; set; }
        public string Duty { get; set; }
        public int EmergencyDegree { get; set; }
        public string FinishUser { get; set; }
        public string IncidentContent { get; set; }
        public string IncidentDate { get; set; }
        public long IncidentID { get; set; }
        public string IncidentImgs { get; set; }
        public string IncidentMan { get; set; }
        public string IncidentMemo { get; set; }
        public string IncidentMode { get; set; }
        public string IncidentNum { get; set; }
        public string IncidentPlace { get; set; }
        public string IncidentSource { get; set; }
        public int IsClose { get; set; }
        public int IsDelete { get; set; }
        public int IsTouSu { get; set; }
        public long LocationID { get; set; }
        public string MainEndDate { get; set; }
        public string NoNormalCloseReasons { get; set; }
        public string Phone { get; set; }
        public string Reasons { get; set; }
        public long RegionalID { get; set; }
        public int ReplyLimit { get; set; }
        public string ReserveDate { get; set; }
        public int ReserveLimit { get; set; }
        public long RoomID { get; set; }
        public string ServiceQuality { get; set; }
        public string Signatory { get; set; }
        /// <summary>
        /// TaskEqId and TypeID are strings, while TbHSPRIncidentCrew.TypeID is long. Comparing the
        /// two needs a conversion.
        /// </summary>
        public string TaskEqId { get; set; }
        public string TypeID { get; set; }
    }

    [Table("Tb_HSPR_IncidentAcceptChange")]
    public class TbHSPRIncidentAcceptChange
    {
        /// <summary>
        /// ChangeDate is a string, like the date columns of TbHSPRIncidentAccept. The class has no
        /// key of its own beyond IncidentID.
        /// </summary>
        public string ChangeDate { get; set; }
        public string ChangeUserCode { get; set; }
        public long IncidentID { get; set; }
    }

    [Table("Tb_HSPR_IncidentAcceptNew")]
    public class TbHSPRIncidentAcceptNew
    {
        public string AdmiMan { get; set; }
        /// <summary>
        /// Every other column here also appears by the same name in TbHSPRIncidentAccept.
        /// BigCorpTypeID is the only one that class lacks.
        /// </summary>
        public long BigCorpTypeID { get; set; }
        public string CloseSituation { get; set; }
        public string CloseUser { get; set; }
        public int CommID { get; set; }
        public string CoordinateNum { get; set; }
        public long CustID { get; set; }
        /// <summary>
        /// DealLimit is decimal here but int in TbHSPRIncidentAccept. Copying 1.75 there with an
        /// explicit cast gives 1.
        /// </summary>
        public decimal DealLimit { get; set; }
        public string DealManCode { get; set; }
        public string DealSituation { get; set; }
        public long DeviceID { get; set; }
        public int DispType { get; set; }
        public string IncidentContent { get; set; }
        public string IncidentDate { get; set; }
        public long IncidentID { get; set; }
        public string IncidentImgs { get; set; }
        public string IncidentMan { get; set; }
        public string IncidentMode { get; set; }
        public string IncidentNum { get; set; }
        public string IncidentPlace { get; set; }
        public long LocationID { get; set; }
        public string Phone { get; set; }
        public long RegionalID { get; set; }
        public string ReserveDate { get; set; }
        public int ReserveLimit { get; set; }
        public long RoomID { get; set; }
        public string TypeID { get; set; }
    }

    [Table("Tb_HSPR_IncidentAcceptObject")]
    public class TbHSPRIncidentAcceptObject
    {
        public int CommID { get; set; }
        /// <summary>
        /// Pairs an IncidentID with an ObjectID, both long like TbHSPRIncidentAccept.IncidentID and
        /// TbHSPRIncidentObject.ObjectID. Its own key, IncidentAcceptObjectID, is int.
        /// </summary>
        public int IncidentAcceptObjectID { get; set; }
        public long IncidentID { get; set; }
        public long ObjectID { get; set; }
    }

    [Table("Tb_HSPR_IncidentCoordinate")]
    public class TbHSPRIncidentCoordinate
    {
        /// <summary>
        /// Only CommID and IsDelete can be set. There is no key column in this class.
        /// </summary>
        public int CommID { get; set; }
        public int IsDelete { get; set; }
    }

    [Table("Tb_HSPR_IncidentCrew")]
    public class TbHSPRIncidentCrew
    {
        public int CommID { get; set; }
        public long CrewID { get; set; }
        public string CrewMemo { get; set; }
        public string CrewName { get; set; }
        public string CrewPhone { get; set; }
        public string CrewSNum { get; set; }
        public string Departments { get; set; }
        /// <summary>
        /// TypeID is long, the same type as TbHSPRIncidentCrewType.TypeID and
        /// TbHSPRWatchArrangements.TypeID.
        /// </summary>
        public long TypeID { get; set; }
    }

    [Table("Tb_HSPR_IncidentCrewType")]
    public class TbHSPRIncidentCrewType
    {
        public int CommID { get; set; }
        public string CrewMemo { get; set; }
        public string CrewType { get; set; }
        public string SQLEx { get; set; }
        public long TypeID { get; set; }
    }

    [Table("Tb_HSPR_IncidentLocation")]
    public class TbHSPRIncidentLocation
    {
        public int CommID { get; set; }
        public long LocationID { get; set; }
        public string LocationName { get; set; }
        public int LocationNum { get; set; }
        /// <summary>
        /// The location, object and regional classes all carry RegionalID as long, matching
        /// TbHSPRIncidentRegional.RegionalID.
        /// </summary>
        public long RegionalID { get; set; }
    }

    [Table("Tb_HSPR_IncidentObject")]
    public class TbHSPRIncidentObject
    {
        public int CommID { get; set; }
        public long ObjectID { get; set; }
        public string ObjectName { get; set; }
        public int ObjectNum { get; set; }
        public long RegionalID { get; set; }
    }

    [Table("Tb_HSPR_IncidentPhrases")]
    public class TbHSPRIncidentPhrases
    {
        public int CommID { get; set; }
        public long IncidentContentID { get; set; }
        public string PhrasesCom { get; set; }
        public int PhType { get; set; }
    }

    [Table("Tb_HSPR_IncidentRegional")]
    public class TbHSPRIncidentRegional
    {
        public int CommID { get; set; }
        public long RegionalID { get; set; }
        public string RegionalMemo { get; set; }
        public string RegionalName { get; set; }
        public int RegionalNum { get; set; }
        public string RegionalPlace { get; set; }
        public string SQLEx { get; set; }
        /// <summary>
        /// UserCode is a string, and it is the only user column among the regional, location and
        /// object classes.
        /// </summary>
        public string UserCode { get; set; }
    }

    [Table("Tb_HSPR_IncidentRemindersInfo")]
    public class TbHSPRIncidentRemindersInfo
    {
        public int CommID { get; set; }
        public long IncidentID { get; set; }
        public long InfoID { get; set; }
        public int IsDelete { get; set; }
        public string RemindersDate { get; set; }
        /// <summary>
        /// RemindersDate and UserID are both strings, unlike the numeric IncidentID and InfoID
        /// beside them.
        /// </summary>
        public string UserID { get; set; }
        public string UserName { get; set; }
    }

    [Table("Tb_HSPR_IncidentReply")]
    public class TbHSPRIncidentReply
    {
        public int CommID { get; set; }
        public long IID { get; set; }
        public long IncidentID { get; set; }
        public int IsDelete { get; set; }
        public string ReplyContent { get; set; }
        public string ReplyDate { get; set; }
        public string ReplyMan { get; set; }
        /// <summary>
        /// ReplyResult is an int code that reads 0 when unset. ReplyDate is a string.
        /// </summary>
        public int ReplyResult { get; set; }
        public string ReplyType { get; set; }
        public string ReplyWay { get; set; }
        public string ServiceQuality { get; set; }
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_IncidentType")]
    public class TbHSPRIncidentType
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_IncidentTypeAssignedPost")]
    public class TbHSPRIncidentTypeAssignedPost
    {
        public long CorpTypeID { get; set; }
        /// <summary>
        /// TbHSPRIncidentTypeAssignedPost and TbHSPRIncidentTypeProcessPost have the same two
        /// columns, so only their [Table] attribute tells them apart.
        /// </summary>
        public string RoleCode { get; set; }
    }

    [Table("Tb_HSPR_IncidentTypeProcessPost")]
    public class TbHSPRIncidentTypeProcessPost
    {
        public long CorpTypeID { get; set; }
        public string RoleCode { get; set; }
    }

    [Table("Tb_HSPR_IncidentTypeWarning")]
    public class TbHSPRIncidentTypeWarning
    {
        public string Assignment { get; set; }
        public int AssignmentState { get; set; }
        public int CommID { get; set; }
        /// <summary>
        /// CorpTypeID is int here but long in TbHSPRCorpIncidentType and the two post classes.
        /// Passing one of those values in needs an explicit cast.
        /// </summary>
        public int CorpTypeID { get; set; }
        public string Duty { get; set; }
        public string TypeName { get; set; }
        /// <summary>
        /// WarningHour is decimal. WarningType and WarningUnit are free strings, so the class does
        /// not fix the unit.
        /// </summary>
        public decimal WarningHour { get; set; }
        public string WarningType { get; set; }
        public string WarningUnit { get; set; }
    }

    [Table("Tb_HSPR_IncidentTypeWarningRule")]
    public class TbHSPRIncidentTypeWarningRule
    {
        public int CommID { get; set; }
        /// <summary>
        /// RuleID is a string while WarningID is long.
        /// </summary>
        public string RuleID { get; set; }
        public long WarningID { get; set; }
    }

    [Table("Tb_HSPR_LeaseContract")]
    public class TbHSPRLeaseContract
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_LeaseContractSetting")]
    public class TbHSPRLeaseContractSetting
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_LeaseDeductSetting")]
    public class TbHSPRLeaseDeductSetting
    {
        public string SQLEx { get; set; }
    }

    // ContSubDate、ActualSubDate 由 HSPR_Parking_Base_Update_ContSub_Actual_Date 单独写入, 不在此类
    [Table("Tb_HSPR_Parking")]
    public class TbHSPRParking
    {
        /// <summary>
        /// CarparkID, CustID, ParkID and RoomID are long. TakeOverDate is the only DateTime? in the
        /// class, and ParkExpired is a string.
        /// </summary>
        public long CarparkID { get; set; }
        public string CarparkName { get; set; }
        public int CommID { get; set; }
        public long CustID { get; set; }
        public string CustName { get; set; }
        public int IsDelete { get; set; }
        public int IsLock { get; set; }
        public int IsPropertyService { get; set; }
        public int ParkCategory { get; set; }
        public string ParkExpired { get; set; }
        public long ParkID { get; set; }
        public string ParkMemo { get; set; }
        public string ParkName { get; set; }
        public string ParkType { get; set; }
        public string PropertyRight { get; set; }
        public string PropertyUses { get; set; }
        public int ReserveSale { get; set; }
        public int ResideType { get; set; }
        public long RoomID { get; set; }
        public string RoomSign { get; set; }
        /// <summary>
        /// StanAmount is decimal, so it holds an amount such as 0.10 exactly, which a double
        /// cannot.
        /// </summary>
        public decimal StanAmount { get; set; }
        public DateTime? TakeOverDate { get; set; }
        public string UseName { get; set; }
        public string UseState { get; set; }
    }

    [Table("Tb_HSPR_ParkingCancel")]
    public class TbHSPRParkingCancel
    {
        /// <summary>
        /// TbHSPRParkingCancel and TbHSPRParkingLendCancel have identical columns and differ only
        /// in their [Table] names. HandID has the same name and long type as
        /// TbHSPRParkingHand.HandID.
        /// </summary>
        public string CancelCause { get; set; }
        public string CancelDate { get; set; }
        public int CommID { get; set; }
        public long CustID { get; set; }
        public string HandDate { get; set; }
        public long HandID { get; set; }
        public string Handling { get; set; }
        public long ParkID { get; set; }
        public long RoomID { get; set; }
        public string UserCode { get; set; }
    }

    [Table("Tb_HSPR_ParkingHand")]
    public class TbHSPRParkingHand
    {
        public string BankAccount { get; set; }
        public string BankIDs { get; set; }
        public string BankName { get; set; }
        public long CarparkID { get; set; }
        public int CommID { get; set; }
        public long CustID { get; set; }
        public string CustName { get; set; }
        public long HandID { get; set; }
        public int IsDelete { get; set; }
        public long LiveID { get; set; }
        public long ParkID { get; set; }
        public string ParkName { get; set; }
        public long RoomID { get; set; }
        public string RoomSign { get; set; }
        /// <summary>
        /// SignDate is DateTime?, while HandDate in the two cancel classes is a string.
        /// </summary>
        public DateTime? SignDate { get; set; }
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_ParkingLendCancel")]
    public class TbHSPRParkingLendCancel
    {
        public string CancelCause { get; set; }
        public string CancelDate { get; set; }
        public int CommID { get; set; }
        public long CustID { get; set; }
        public string HandDate { get; set; }
        public long HandID { get; set; }
        public string Handling { get; set; }
        public long ParkID { get; set; }
        public long RoomID { get; set; }
        public string UserCode { get; set; }
    }

    [Table("Tb_HSPR_RenoCust")]
    public class TbHSPRRenoCust
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_RoomRentalSetting")]
    public class TbHSPRRoomRentalSetting
    {
        public int CommID { get; set; }
        public int IsRental { get; set; }
        public string Memo { get; set; }
        public string PlanFormat { get; set; }
        public string RentalDate { get; set; }
        public string RentalUserCode { get; set; }
        public long RoomID { get; set; }
        public int RoomRentalID { get; set; }
        /// <summary>
        /// RoomID is long but RoomRentalID is int. StandardPrice is a string rather than a decimal,
        /// so the class does not check prices as numbers.
        /// </summary>
        public string StandardPrice { get; set; }
    }

    [Table("Tb_HSPR_Survey")]
    public class TbHSPRSurvey
    {
        public int CommID { get; set; }
        public int IsShow { get; set; }
        /// <summary>
        /// IssueDate is DateTime? here but a string in TbHSPRCommunityInfo. IsShow is an int flag
        /// that reads 0 when unset.
        /// </summary>
        public DateTime? IssueDate { get; set; }
        public string SurveyHeading { get; set; }
        public long SurveyID { get; set; }
    }

    [Table("Tb_HSPR_WatchArrangements")]
    public class TbHSPRWatchArrangements
    {
        public int CommID { get; set; }
        public long TypeID { get; set; }
        /// <summary>
        /// WatchDate, WatchStartTime and WatchEndTime are separate strings, so nothing in their
        /// types ties the times to the date. WatchSNum is int.
        /// </summary>
        public string WatchDate { get; set; }
        public string WatchEndTime { get; set; }
        public long WatchID { get; set; }
        public string WatchMemo { get; set; }
        public int WatchSNum { get; set; }
        public string WatchStartTime { get; set; }
    }
}
