// DBComTables.Charges 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.Charges
{
    [Table("Tb_HSPR_AuditCorpCostItem")]
    public class TbHSPRAuditCorpCostItem
    {
    }

    [Table("Tb_HSPR_AuditCorpCostItemFees")]
    public class TbHSPRAuditCorpCostItemFees
    {
    }

    [Table("Tb_HSPR_AuditCorpCostItemWaiv")]
    public class TbHSPRAuditCorpCostItemWaiv
    {
    }

    [Table("Tb_HSPR_AuditingFees")]
    public class TbHSPRAuditingFees
    {
        public int AuditID { get; set; }
        public int AuditType { get; set; }
        public string BCreDate { get; set; }
        public string BCreRange { get; set; }
        public string BCreUserCode { get; set; }
        public int CommID { get; set; }
        public long CostID { get; set; }
        public int CreateType { get; set; }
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
        public string AccountsDueDate { get; set; }
        public long AuditID { get; set; }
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
        public string SQLEx { get; set; }
        public string StanFormula { get; set; }
        public int StanID { get; set; }
        public string StanMemo { get; set; }
    }

    [Table("Tb_HSPR_AuditingSet")]
    public class TbHSPRAuditingSet
    {
    }

    [Table("Tb_HSPR_AutoFeeSet")]
    public class TbHSPRAutoFeeSet
    {
        public int CommID { get; set; }
    }

    [Table("Tb_HSPR_BankAgentSet")]
    public class TbHSPRBankAgentSet
    {
        public int CommID { get; set; }
        public string OrganCode { get; set; }
    }

    [Table("Tb_HSPR_BankECOAgentSet")]
    public class TbHSPRBankECOAgentSet
    {
        public string ECOUserPass { get; set; }
        public string HashEncrypt { get; set; }
    }

    [Table("Tb_HSPR_BankGSBAgentSet")]
    public class TbHSPRBankGSBAgentSet
    {
        public string HashEncrypt { get; set; }
    }

    [Table("Tb_HSPR_BankJSBAgentSet")]
    public class TbHSPRBankJSBAgentSet
    {
        public string HashEncrypt { get; set; }
    }

    [Table("Tb_HSPR_BankNCCAgentSet")]
    public class TbHSPRBankNCCAgentSet
    {
        public string HashEncrypt { get; set; }
        public string MerchantKey { get; set; }
    }

    [Table("Tb_HSPR_BankTLAgentSet")]
    public class TbHSPRBankTLAgentSet
    {
        public string HashEncrypt { get; set; }
    }

    [Table("Tb_HSPR_BankYZFAgentSet")]
    public class TbHSPRBankYZFAgentSet
    {
        public string HashEncrypt { get; set; }
        public string YZFUserPass { get; set; }
    }

    [Table("Tb_HSPR_BankZGBAgentSet")]
    public class TbHSPRBankZGBAgentSet
    {
        public string HashEncrypt { get; set; }
    }

    [Table("Tb_HSPR_ChargeType")]
    public class TbHSPRChargeType
    {
        public int CommID { get; set; }
    }

    [Table("Tb_HSPR_CommissionStan")]
    public class TbHSPRCommissionStan
    {
        public string AddTime { get; set; }
        public string AddUser { get; set; }
        public string UpdateTime { get; set; }
        public string UpdateUser { get; set; }
    }

    [Table("Tb_HSPR_CorpCostItem")]
    public class TbHSPRCorpCostItem
    {
        public long CorpCostID { get; set; }
        public string CostCode { get; set; }
        public int DelinDay { get; set; }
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
        public int ChargeCycle { get; set; }
        public long CommID { get; set; }
        public long CustID { get; set; }
        public long HandID { get; set; }
        public int IID { get; set; }
        public int IsInherit { get; set; }
        public string MeterSign { get; set; }
        public int PayType { get; set; }
        public long RoomID { get; set; }
        public string SQLEx { get; set; }
        public long StanID { get; set; }
    }

    [Table("Tb_HSPR_Fees")]
    public class TbHSPRFees
    {
        public int CommID { get; set; }
        public long CostID { get; set; }
        public decimal DueAmount { get; set; }
        public string FeesDueDate { get; set; }
        public string FeesEndDate { get; set; }
        public string FeesStateDate { get; set; }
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
        public decimal SubAmount { get; set; }
        public string SubDate { get; set; }
        public string SubMemo { get; set; }
        public string SubUserCode { get; set; }
    }

    [Table("Tb_HSPR_RefundFees")]
    public class TbHSPRRefundFees
    {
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
