// DBComTables.Charges 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
using System;

namespace DBComTables.Charges
{
    // 审核科目的三张表与 Tb_Eq_AuditingSet 等同构 (AuditID, OrderId, AuditType, RoleCode); 视图里的 RoleName 是岗位表联出的, 列表按它查询, 故也在表类里
    [Table("Tb_HSPR_AuditCorpCostItem")]
    public class TbHSPRAuditCorpCostItem
    {
        /// <summary>
        /// CorpCostID matches TbHSPRCorpCostItem.CorpCostID in name and long type. Of the three
        /// audit classes, the Fees one has no CorpCostID, and the Waiv one has a WaiverCategory
        /// string instead of AuditType.
        /// </summary>
        public long AuditID { get; set; }
        public int AuditType { get; set; }
        public long CorpCostID { get; set; }
        /// <summary>
        /// OrderId is a plain int, so an instance built without setting it has order 0.
        /// </summary>
        public int OrderId { get; set; }
        public string RoleCode { get; set; }
        public string RoleName { get; set; }
    }

    [Table("Tb_HSPR_AuditCorpCostItemFees")]
    public class TbHSPRAuditCorpCostItemFees
    {
        public long AuditID { get; set; }
        public int AuditType { get; set; }
        public int OrderId { get; set; }
        public string RoleCode { get; set; }
        public string RoleName { get; set; }
    }

    [Table("Tb_HSPR_AuditCorpCostItemWaiv")]
    public class TbHSPRAuditCorpCostItemWaiv
    {
        public long AuditID { get; set; }
        public long CorpCostID { get; set; }
        public int OrderId { get; set; }
        public string RoleCode { get; set; }
        public string RoleName { get; set; }
        public string WaiverCategory { get; set; }
    }

    /// <summary>
    /// AuditID and CommID are int here, but AuditID is long in TbHSPRAuditingFeesDetail and in the
    /// audit item classes. Copying an id from those into this class needs an explicit cast in C#.
    /// </summary>
    [Table("Tb_HSPR_AuditingFees")]
    public class TbHSPRAuditingFees
    {
        public int AuditID { get; set; }
        public int AuditType { get; set; }
        /// <summary>
        /// BCreDate, BCreRange and BCreUserCode are strings, so the class itself does not check
        /// their format.
        /// </summary>
        public string BCreDate { get; set; }
        public string BCreRange { get; set; }
        public string BCreUserCode { get; set; }
        public int CommID { get; set; }
        public long CostID { get; set; }
        public int CreateType { get; set; }
        /// <summary>
        /// The year and month fields are separate ints with no range enforced by the class. A month
        /// of 13 or a year of 0 is held as given.
        /// </summary>
        public int CreMonth { get; set; }
        public int CreMonth1 { get; set; }
        public int CreMonth2 { get; set; }
        public int CreYear { get; set; }
        public int CreYear1 { get; set; }
        public int CreYear2 { get; set; }
    }

    [Table("Tb_HSPR_AuditingFeesDetail")]
    public class TbHSPRAuditingFeesDetail
    {
        /// <summary>
        /// The date-like columns here are all strings with no DateTime validation. DueAmount, by
        /// contrast, is decimal and keeps exact decimal digits; for example, 0.1 plus 0.2 is
        /// exactly 0.3.
        /// </summary>
        public string AccountsDueDate { get; set; }
        public long AuditID { get; set; }
        /// <summary>
        /// CalcAmount is a string while DueAmount is a decimal. Turning CalcAmount into a decimal
        /// needs a parse, and decimal.Parse throws on empty or non-numeric text.
        /// </summary>
        public string CalcAmount { get; set; }
        public string CalcStan { get; set; }
        public int ChargeCycle { get; set; }
        public int CommID { get; set; }
        public int CorpStanID { get; set; }
        public long CostID { get; set; }
        public long CustID { get; set; }
        public decimal DueAmount { get; set; }
        public string FeesDueDate { get; set; }
        public string FeesEndDate { get; set; }
        public string FeesStateDate { get; set; }
        public int HandID { get; set; }
        public string MeterSign { get; set; }
        public long RoomID { get; set; }
        /// <summary>
        /// This class mixes real columns with SQLEx, so a single object can carry both column
        /// values and an extra query condition.
        /// </summary>
        public string SQLEx { get; set; }
        public string StanFormula { get; set; }
        public int StanID { get; set; }
        public string StanMemo { get; set; }
    }

    [Table("Tb_HSPR_AuditingSet")]
    public class TbHSPRAuditingSet
    {
        /// <summary>
        /// IsDelete is an int, so an instance created without setting it has IsDelete 0.
        /// </summary>
        public int AuditType { get; set; }
        public int CommID { get; set; }
        public int IsDelete { get; set; }
        public long SetID { get; set; }
    }

    [Table("Tb_HSPR_AutoFeeSet")]
    public class TbHSPRAutoFeeSet
    {
        public int CommID { get; set; }
        public long SetID { get; set; }
    }

    /// <summary>
    /// Every bank agent class holds CommID and an IID key. All but this one add MerchantID and
    /// HashEncrypt plus their own user and, in some cases, account fields. This one has OrganCode
    /// and UnitCode instead.
    /// </summary>
    [Table("Tb_HSPR_BankAgentSet")]
    public class TbHSPRBankAgentSet
    {
        public int CommID { get; set; }
        public long IID { get; set; }
        public string OrganCode { get; set; }
        public string UnitCode { get; set; }
    }

    [Table("Tb_HSPR_BankECOAgentSet")]
    public class TbHSPRBankECOAgentSet
    {
        public int CommID { get; set; }
        public string ECOUserName { get; set; }
        public string ECOUserPass { get; set; }
        public string HashEncrypt { get; set; }
        public long IID { get; set; }
        public string MerchantID { get; set; }
    }

    [Table("Tb_HSPR_BankGSBAgentSet")]
    public class TbHSPRBankGSBAgentSet
    {
        public int CommID { get; set; }
        public string GSBAccount { get; set; }
        public string GSBUserName { get; set; }
        public string HashEncrypt { get; set; }
        public long IID { get; set; }
        public string MerchantID { get; set; }
    }

    [Table("Tb_HSPR_BankJSBAgentSet")]
    public class TbHSPRBankJSBAgentSet
    {
        public int CommID { get; set; }
        public string HashEncrypt { get; set; }
        public long IID { get; set; }
        public string JSBAccount { get; set; }
        public string JSBUserName { get; set; }
        public string MerchantID { get; set; }
    }

    /// <summary>
    /// NCC is the only bank agent class that has a MerchantKey column next to MerchantID.
    /// </summary>
    [Table("Tb_HSPR_BankNCCAgentSet")]
    public class TbHSPRBankNCCAgentSet
    {
        public int CommID { get; set; }
        public string HashEncrypt { get; set; }
        public long IID { get; set; }
        public string MerchantID { get; set; }
        public string MerchantKey { get; set; }
        public string NCCAccount { get; set; }
        public string NCCUserName { get; set; }
    }

    /// <summary>
    /// The TL class has no account column. It names two certificate files, CertiFileName and
    /// PublicCertiFileName, and holds CertiFilePwd alongside TLUserName and TLUserPass.
    /// </summary>
    [Table("Tb_HSPR_BankTLAgentSet")]
    public class TbHSPRBankTLAgentSet
    {
        public string CertiFileName { get; set; }
        public string CertiFilePwd { get; set; }
        public int CommID { get; set; }
        public string HashEncrypt { get; set; }
        public long IID { get; set; }
        public string MerchantID { get; set; }
        public string PublicCertiFileName { get; set; }
        public string TLUserName { get; set; }
        public string TLUserPass { get; set; }
    }

    [Table("Tb_HSPR_BankYZFAgentSet")]
    public class TbHSPRBankYZFAgentSet
    {
        public int CommID { get; set; }
        public string HashEncrypt { get; set; }
        public long IID { get; set; }
        public string MerchantID { get; set; }
        public string YZFUserName { get; set; }
        public string YZFUserPass { get; set; }
    }

    [Table("Tb_HSPR_BankZGBAgentSet")]
    public class TbHSPRBankZGBAgentSet
    {
        public int CommID { get; set; }
        public string HashEncrypt { get; set; }
        public long IID { get; set; }
        public string MerchantID { get; set; }
        public string ZGBAccount { get; set; }
        public string ZGBUserName { get; set; }
    }

    [Table("Tb_HSPR_ChargeType")]
    public class TbHSPRChargeType
    {
        /// <summary>
        /// ChargeTypeID is long while CommID is int. ChargeTypeSign is a free string, with no
        /// values fixed by the class.
        /// </summary>
        public long ChargeTypeID { get; set; }
        public string ChargeTypeName { get; set; }
        public string ChargeTypeSign { get; set; }
        public int CommID { get; set; }
    }

    [Table("Tb_HSPR_CommissionStan")]
    public class TbHSPRCommissionStan
    {
        public string AddTime { get; set; }
        public string AddUser { get; set; }
        public int CommID { get; set; }
        public long CorpCostID { get; set; }
        public long CorpStanID { get; set; }
        public string CostName { get; set; }
        public long CSID { get; set; }
        /// <summary>
        /// ExtractBeginDate and ExtractEndDate are nullable, so null stands for an unset date.
        /// AddTime and UpdateTime, by contrast, are plain strings.
        /// </summary>
        public DateTime? ExtractBeginDate { get; set; }
        public DateTime? ExtractEndDate { get; set; }
        public int ExtractWay { get; set; }
        public int IsDelete { get; set; }
        public string OrganCode { get; set; }
        public string StanName { get; set; }
        public string UpdateTime { get; set; }
        public string UpdateUser { get; set; }
    }

    [Table("Tb_HSPR_CorpCostItem")]
    public class TbHSPRCorpCostItem
    {
        public string BillCode { get; set; }
        public long CorpCostID { get; set; }
        public string CostCode { get; set; }
        public string CostName { get; set; }
        /// <summary>
        /// DelinDay and RoundingNum are ints with no range check, so negative values are held as
        /// given. The lower-case fields dw, ggxh, sl, spmc and spsm are all strings.
        /// </summary>
        public int DelinDay { get; set; }
        public string dw { get; set; }
        public string ggxh { get; set; }
        public int IsTreeRoot { get; set; }
        public string PrentCostCode { get; set; }
        public int RoundingNum { get; set; }
        public string sl { get; set; }
        public string spmc { get; set; }
        public string spsm { get; set; }
        public string SysCostSign { get; set; }
    }

    [Table("Tb_HSPR_CorpCostStandard")]
    public class TbHSPRCorpCostStandard
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_CostItem")]
    public class TbHSPRCostItem
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_CostItemBillSetting")]
    public class TbHSPRCostItemBillSetting
    {
        public long BillTypeID { get; set; }
        public string ChangeDate { get; set; }
        public int CommID { get; set; }
        public long CostID { get; set; }
        public string UserCode { get; set; }
        public long UseRepID { get; set; }
    }

    [Table("Tb_HSPR_CostStanSetting")]
    public class TbHSPRCostStanSetting
    {
        /// <summary>
        /// CommID is long here, unlike the int CommID in most other Charges classes, and IID is
        /// int. AuditState is a string, so the class does not fix its allowed values.
        /// </summary>
        public string AuditState { get; set; }
        public string BuildSNum { get; set; }
        public int ChargeCycle { get; set; }
        public long CommID { get; set; }
        public long CorpCostID { get; set; }
        public long CostID { get; set; }
        public long CustID { get; set; }
        public string CustName { get; set; }
        public long CustTypeID { get; set; }
        public long HandID { get; set; }
        public int IID { get; set; }
        public int IsDelete { get; set; }
        public int IsInherit { get; set; }
        public string MeterSign { get; set; }
        public int PayType { get; set; }
        public int RegionSNum { get; set; }
        public long RoomID { get; set; }
        public string RoomSign { get; set; }
        public string SQLEx { get; set; }
        public long StanID { get; set; }
        public string StanSign { get; set; }
    }

    [Table("Tb_HSPR_Fees")]
    public class TbHSPRFees
    {
        public int CommID { get; set; }
        public long CostID { get; set; }
        /// <summary>
        /// DueAmount is decimal, the same type as in TbHSPRAuditingFeesDetail, so amounts copied
        /// between the two need no conversion.
        /// </summary>
        public decimal DueAmount { get; set; }
        public string FeesDueDate { get; set; }
        public string FeesEndDate { get; set; }
        public string FeesStateDate { get; set; }
        public string OrderCode { get; set; }
        public long RoomID { get; set; }
        public string SQLEx { get; set; }
        public long StanID { get; set; }
    }

    [Table("Tb_HSPR_FeesDailyCorpCommiss")]
    public class TbHSPRFeesDailyCorpCommiss
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_FeesReceipts")]
    public class TbHSPRFeesReceipts
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_FeesSurplusSetting")]
    public class TbHSPRFeesSurplusSetting
    {
        /// <summary>
        /// Only two int settings are held and there is no key column, so an instance does not
        /// identify which row it came from.
        /// </summary>
        public int RoundingNum { get; set; }
        public int SurplusGame { get; set; }
    }

    [Table("Tb_HSPR_FeesTransferDaily")]
    public class TbHSPRFeesTransferDaily
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_OffsetPreDetail")]
    public class TbHSPROffsetPreDetail
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_PrecRefundAudit")]
    public class TbHSPRPrecRefundAudit
    {
        public int CommID { get; set; }
        public long CustID { get; set; }
        public long FeesID { get; set; }
        public long PrecID { get; set; }
        public long RoomID { get; set; }
        public string SQLEx { get; set; }
        /// <summary>
        /// SubAmount is decimal and SubDate is a string. PrecID, FeesID, CustID and RoomID are
        /// long, while CommID is int.
        /// </summary>
        public decimal SubAmount { get; set; }
        public string SubDate { get; set; }
        public string SubMemo { get; set; }
        public string SubUserCode { get; set; }
    }

    [Table("Tb_HSPR_RefundFees")]
    public class TbHSPRRefundFees
    {
        /// <summary>
        /// The three CanRefund amounts are strings, unlike the decimal amounts elsewhere here, so
        /// arithmetic on them needs parsing first. IsAudit, IsRefund and IsDelete are ints that
        /// default to 0 when not set.
        /// </summary>
        public string CanRefundAmount { get; set; }
        public string CanRefundLateFeeAmount { get; set; }
        public string CanRefundPrecAmount { get; set; }
        public int CommID { get; set; }
        public long CostID { get; set; }
        public long CustID { get; set; }
        public long FeesID { get; set; }
        public int IsAudit { get; set; }
        public int IsDelete { get; set; }
        public int IsRefund { get; set; }
        public long OffsetIID { get; set; }
        public long RecdID { get; set; }
        public string RefundMemo { get; set; }
        public long RoomID { get; set; }
        public string SQLEx { get; set; }
        public string SubDatatime { get; set; }
        public string SubUserCode { get; set; }
    }
}
