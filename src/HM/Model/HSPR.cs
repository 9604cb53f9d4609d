/*
 * Row classes for the housing-service tables: move-in registrations and agreement templates, owner
 * cards, VAT and tax-rate settings, refund-application details and renovation records. Each class
 * is a bare property set, and several serve as type arguments to BllTable<T> in HM.BLL.HSPR.
 * Value-type properties are nullable except the int keys ChangeId and ReleaseGoodsID, so unset
 * properties stay null; this matters to AddDetail, which leaves null columns out of the insert.
 */
using System;

namespace HM.Model.HSPR
{
    /// <summary>表 Tb_CheckIn_Register 的行（收楼登记）</summary>
    public class Tb_CheckIn_Register
    {
        public string ID { get; set; }
        public long? RoomID { get; set; }
        public DateTime? CollectFloorDate { get; set; }
        public int? State { get; set; }
        public string Reason { get; set; }
        public string ReasonType { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? CommID { get; set; }
        public string HouseName { get; set; }
        public string OwnerName { get; set; }
        public string DevelopmentCompany { get; set; }
        public DateTime? MakeDate { get; set; }
        /// <summary>
        /// KeyCount, GateKey and DoorKey are stored independently; nothing here keeps KeyCount
        /// equal to the other two.
        /// </summary>
        public int? KeyCount { get; set; }
        public int? GateKey { get; set; }
        public int? DoorKey { get; set; }
        public int? HouseQualityNum { get; set; }
        public int? HousingUseNum { get; set; }
        public string OtherTransferInformation { get; set; }
        public string AgreementOwnerAutograph { get; set; }
        public string AgreementAgentAutograph { get; set; }
        public DateTime? AgreementOwnerAutographDate { get; set; }
        public DateTime? AgreementAgentAutographDate { get; set; }
    }

    /// <summary>表 Tb_HSPR_CommunityVATSetting 的行（项目增值税设置）</summary>
    public class Tb_HSPR_CommunityVATSetting
    {
        public string VATCode { get; set; }
        public int? CommID { get; set; }
        /// <summary>
        /// Bll_Tb_HSPR_Community.GetListJoin reads VATCode and VATType from this table for each
        /// project, matched on CommID.
        /// </summary>
        public int? VATType { get; set; }
    }

    /// <summary>表 Tb_HSPR_CustCard 的行（业户办卡）</summary>
    public class Tb_HSPR_CustCard
    {
        public string Id { get; set; }
        public int? CommID { get; set; }
        public string CustId { get; set; }
        public string HoldId { get; set; }
        public string CardNum { get; set; }
        public string CardType { get; set; }
        public string CardStyle { get; set; }
        public string CardState { get; set; }
        public string IsCardIssuing { get; set; }
        public DateTime? CardDate { get; set; }
        public string AuditingState { get; set; }
        public string Reason { get; set; }
        public string ReasonType { get; set; }
        public string AddCompany { get; set; }
        public DateTime? CreateDate { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_HSPR_CustVATSetting 的行（客户增值税开票信息）</summary>
    public class Tb_HSPR_CustVATSetting
    {
        public string VATCode { get; set; }
        public string VATName { get; set; }
        public string VATNumber { get; set; }
        public string VATAddLinkTel { get; set; }
        public string VATBankAccoutNumber { get; set; }
    }

    /// <summary>表 Tb_HSPR_IncrementDuty 的行（增值税商品信息）</summary>
    public class Tb_HSPR_IncrementDuty
    {
        public string IncrementDutyID { get; set; }
        public int? CommID { get; set; }
        public long? CorpCostID { get; set; }
        public DateTime? StartDate { get; set; }
        public int? IsDelete { get; set; }
        /// <summary>
        /// The columns from spsm to sl keep their database names; sl is the only numeric one, a
        /// decimal?.
        /// </summary>
        public string spsm { get; set; }
        public string spmc { get; set; }
        public string ggxh { get; set; }
        public string dw { get; set; }
        public decimal? sl { get; set; }
    }

    /// <summary>表 Tb_HSPR_RefundFeesApplyDetail 的行（退款申请明细）</summary>
    public class Tb_HSPR_RefundFeesApplyDetail
    {
        public string ID { get; set; }
        /// <summary>
        /// RFAID ties the detail to its refund application, and DeleteDetail removes details by
        /// this value.
        /// </summary>
        public string RFAID { get; set; }
        /// <summary>
        /// UpdateDetail sets RefundID and CancelRefundFeesApply puts it back to 0; a detail added
        /// with RefundID null leaves the column out of the insert.
        /// </summary>
        public long? RefundID { get; set; }
        public int? BusinessType { get; set; }
        public string RoomSign { get; set; }
        public string CostName { get; set; }
        public string CostType { get; set; }
        /// <summary>
        /// The fee period and charge date are held as strings rather than DateTime?, so they keep
        /// the text they were stored with and sort as text.
        /// </summary>
        public string FeeDueYearMonth { get; set; }
        public string FeesStateDate { get; set; }
        public string FeesEndDate { get; set; }
        public string ChargeDate { get; set; }
        public string UserName { get; set; }
        public string BillsSign { get; set; }
        /// <summary>
        /// UpdateDetail rewrites only CanRefundAllAmount, isCanRefundAmount and
        /// CanRefundLateFeeAmount; ChargeAmount and LateFeeAmount keep their inserted values.
        /// </summary>
        public decimal? ChargeAmount { get; set; }
        public decimal? LateFeeAmount { get; set; }
        public decimal? CanRefundAllAmount { get; set; }
        public decimal? isCanRefundAmount { get; set; }
        public decimal? CanRefundLateFeeAmount { get; set; }
        public DateTime? CreateDate { get; set; }
        public long? RecdID { get; set; }
        public long? PrecID { get; set; }
        public long? CostID { get; set; }
        public long? ReceID { get; set; }
        public long? CustID { get; set; }
        public long? RoomID { get; set; }
        public long? FeesID { get; set; }
    }

    /// <summary>表 Tb_HSPR_RenoCustChange 的行（装修信息变更）</summary>
    public class Tb_HSPR_RenoCustChange
    {
        /// <summary>
        /// ChangeId is a non-nullable int, so a new instance carries 0. CommID is a string here,
        /// while most row classes in this file use int?.
        /// </summary>
        public int ChangeId { get; set; }
        public string CommID { get; set; }
        public long? RenoID { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_HSPR_RenoCustReleaseGoods 的行（业主物品放行）</summary>
    public class Tb_HSPR_RenoCustReleaseGoods
    {
        /// <summary>
        /// Same shape as Tb_HSPR_RenoCustChange: a non-nullable int key, a string CommID, a long?
        /// RenoID and IsDelete.
        /// </summary>
        public int ReleaseGoodsID { get; set; }
        public string CommID { get; set; }
        public long? RenoID { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_HSPR_RenoKeys 的行（装修钥匙）</summary>
    public class Tb_HSPR_RenoKeys
    {
        public string KeyId { get; set; }
        public decimal? SurplusKeyNum { get; set; }
    }

    /// <summary>表 Tb_HSPR_RenoKeysBorrow 的行（钥匙借用/归还）</summary>
    public class Tb_HSPR_RenoKeysBorrow
    {
        public string BorrowId { get; set; }
        public string KeyId { get; set; }
        public string BorrowType { get; set; }
        public decimal? BorrowNum { get; set; }
    }

    /// <summary>表 Tb_HSPR_SingleConstruction 的行（单项工程）</summary>
    public class Tb_HSPR_SingleConstruction
    {
        public string SingleConstructionID { get; set; }
        /// <summary>
        /// RenoID is a string here but long? in the renovation change and release-goods rows, so
        /// matching them needs a conversion.
        /// </summary>
        public string RenoID { get; set; }
        public string OrganCode { get; set; }
        public int? CommID { get; set; }
    }

    /// <summary>表 Tb_HSPR_TaxRateSetting 的行（税率设置）</summary>
    public class Tb_HSPR_TaxRateSetting
    {
        public string TaxRateSettingID { get; set; }
        public int? CommID { get; set; }
        public long? CorpCostID { get; set; }
        public decimal? TaxRate { get; set; }
        /// <summary>
        /// StartDate and EndDate are independent nullable values; nothing here prevents overlapping
        /// or reversed periods for the same CommID and CorpCostID.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int? AuditStatus { get; set; }
        public string OperationUserCode { get; set; }
        public DateTime? OperationDate { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_Template_Collection_Agreement 的行（收楼协议模板）</summary>
    public class Tb_Template_Collection_Agreement
    {
        public string ID { get; set; }
        public string Type { get; set; }
        public string TemplateName { get; set; }
        public string Template { get; set; }
        public string Operator { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
