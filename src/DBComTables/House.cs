// DBComTables.House 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
using System;

namespace DBComTables.House
{
    /// <summary>
    /// A search parameter holder rather than a table class: it has no [Table] attribute. Both date
    /// bounds are strings, so no date format is checked here, and protype is an int that starts at
    /// 0.
    /// </summary>
    public class HSPR_New_FeesDebtsCutSearch_Param
    {
        public string currearsbegindate { get; set; }
        public string currearsenddate { get; set; }
        public int protype { get; set; }
    }

    /// <summary>
    /// Has no members and no [Table] attribute, so an instance carries no filter values.
    /// </summary>
    public class M_view_HSPR_FeesClearRate_Filter
    {
    }

    /// <summary>
    /// BuildID is long, while CommID, BuildSNum and RegionSNum are int; RegionSNum and CommID also
    /// appear as int on TbHSPRRegion.
    /// </summary>
    [Table("Tb_HSPR_Building")]
    public class TbHSPRBuilding
    {
        public string BasicsID { get; set; }
        public long BuildID { get; set; }
        public string BuildName { get; set; }
        public int BuildSNum { get; set; }
        public int CommID { get; set; }
        public int IsDelete { get; set; }
        /// <summary>
        /// IsDelete and IsLock are int flags that start at 0 on a new instance.
        /// </summary>
        public int IsLock { get; set; }
        public int RegionSNum { get; set; }
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// CustID and CustTypeID are long and CommID and IsUnit are int; every other member, Birthday
    /// included, is a string, so dates and phone numbers pass through unparsed.
    /// </summary>
    [Table("Tb_HSPR_Customer")]
    public class TbHSPRCustomer
    {
        public string Address { get; set; }
        public string BankAccount { get; set; }
        public string BankAgreement { get; set; }
        public string BankIDs { get; set; }
        public string BankName { get; set; }
        public string Birthday { get; set; }
        public string Charge { get; set; }
        public string ChargeTel { get; set; }
        public int CommID { get; set; }
        public long CustID { get; set; }
        public string CustName { get; set; }
        public long CustTypeID { get; set; }
        public string EMail { get; set; }
        public string FaxTel { get; set; }
        public string FixedTel { get; set; }
        public int IsUnit { get; set; }
        public string Job { get; set; }
        public string LegalRepr { get; set; }
        public string LegalReprTel { get; set; }
        public string Linkman { get; set; }
        public string LinkmanTel { get; set; }
        public string Memo { get; set; }
        public string MobilePhone { get; set; }
        /// <summary>
        /// Name, Surname and CustName are separate strings; nothing here combines them or keeps
        /// them in step.
        /// </summary>
        public string Name { get; set; }
        public string Nationality { get; set; }
        public string PaperCode { get; set; }
        public string PaperName { get; set; }
        public string PassSign { get; set; }
        public string PostCode { get; set; }
        public string Recipient { get; set; }
        public string Sex { get; set; }
        public string SQLEx { get; set; }
        public string Surname { get; set; }
        public string WorkUnit { get; set; }
    }

    /// <summary>
    /// Exposes only SQLEx, as TbHSPRHousehold and TbHSPRRoom do.
    /// </summary>
    [Table("Tb_HSPR_CustomerInterests")]
    public class TbHSPRCustomerInterests
    {
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// LiveID is the only key member, with no CustID or RoomID. FittingTime, StayTime and
    /// SubmitTime are strings, not dates.
    /// </summary>
    [Table("Tb_HSPR_CustomerLive")]
    public class TbHSPRCustomerLive
    {
        public string BankAccount { get; set; }
        public string BankAgreement { get; set; }
        public string BankCity { get; set; }
        public string BankCode { get; set; }
        public string BankCustCode { get; set; }
        public string BankIDs { get; set; }
        public string BankInfo { get; set; }
        public string BankMobilePhone { get; set; }
        public string BankName { get; set; }
        public string BankNo { get; set; }
        public string BankPaperCode { get; set; }
        public string BankPaperName { get; set; }
        public string BankProvince { get; set; }
        public string ContractSign { get; set; }
        public string FittingTime { get; set; }
        public long LiveID { get; set; }
        /// <summary>
        /// PropertyArea and PurchaseArea are decimal and start at 0 on a new instance.
        /// </summary>
        public decimal PropertyArea { get; set; }
        public decimal PurchaseArea { get; set; }
        public string RightsSign { get; set; }
        public string SQLEx { get; set; }
        public string StayTime { get; set; }
        public string SubmitTime { get; set; }
    }

    /// <summary>
    /// DataContent is a single string, so whatever is transferred is held as text in one member
    /// keyed by the long TranID.
    /// </summary>
    [Table("Tb_HSPR_DataTransfer")]
    public class TbHSPRDataTransfer
    {
        public int CommID { get; set; }
        public string DataContent { get; set; }
        public string SQLEx { get; set; }
        public long TranID { get; set; }
    }

    [Table("Tb_HSPR_Household")]
    public class TbHSPRHousehold
    {
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// InspDate is DateTime? and null until set, and RectificationState is a string; CustName and
    /// RoomSign sit beside the long CustID and RoomID keys.
    /// </summary>
    [Table("Tb_HSPR_HousingInsp")]
    public class TbHSPRHousingInsp
    {
        public string AccoRepr { get; set; }
        public decimal BuildArea { get; set; }
        public int CommID { get; set; }
        public long CustID { get; set; }
        public string CustName { get; set; }
        public DateTime? InspDate { get; set; }
        public long InspID { get; set; }
        public string InspRepr { get; set; }
        public string RectificationState { get; set; }
        public long RoomID { get; set; }
        public string RoomSign { get; set; }
    }

    [Table("Tb_HSPR_HousingProj")]
    public class TbHSPRHousingProj
    {
        public int CommID { get; set; }
        public string HS_Projects { get; set; }
        public long ProjID { get; set; }
    }

    /// <summary>
    /// Carries only CommID and has no SQLEx.
    /// </summary>
    [Table("Tb_HSPR_PublicMeter")]
    public class TbHSPRPublicMeter
    {
        public int CommID { get; set; }
    }

    [Table("Tb_HSPR_Region")]
    public class TbHSPRRegion
    {
        public int CommID { get; set; }
        public long RegionID { get; set; }
        public string RegionName { get; set; }
        public int RegionSNum { get; set; }
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_Room")]
    public class TbHSPRRoom
    {
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// FilPath and FileExName are separate strings; nothing here joins them into one file name.
    /// </summary>
    [Table("Tb_HSPR_RoomAdjunct")]
    public class TbHSPRRoomAdjunct
    {
        public string AdjunctCode { get; set; }
        public string AdjunctName { get; set; }
        public string FileExName { get; set; }
        public string FilPath { get; set; }
        public long RoomID { get; set; }
    }

    /// <summary>
    /// RoomState is an int, the same type as TbHSPRRoomStateComm.RoomState, which pairs it with a
    /// CommID; SortNum is an int order key.
    /// </summary>
    [Table("Tb_HSPR_RoomState")]
    public class TbHSPRRoomState
    {
        public int IsDelete { get; set; }
        public int RoomState { get; set; }
        public int SortNum { get; set; }
        public string StateName { get; set; }
    }

    [Table("Tb_HSPR_RoomStateComm")]
    public class TbHSPRRoomStateComm
    {
        public int CommID { get; set; }
        public int RoomState { get; set; }
    }
}
