/*
 * Each method is a one-expression forward to a shared helper: Exec for void methods, Table for
 * DataTable readers, Key for the five methods returning long, and Text for the single method
 * returning string. Every call passes the method's own nameof string first, then all parameters in
 * declaration order. The method name and the parameter order together decide what the helper
 * receives. Many _Delete/_Insert pairs take a caller-supplied long IID first, and nothing here
 * links a delete to its insert, so ordering them is the caller's job.
 */
using System;
using System.Data;

namespace BusinessRule
{
    // TWBusinRule：UFVoucher_、UFJDVoucher_ 凭证接口方法与银行通道（TL_、YJF_、YZF_、ZGB_、NCC_）方法
    public partial class TWBusinRule
    {
        /// <summary>
        /// The audit and delete for this prefix both take one long OrderNo, and so do the YJF, YZF
        /// and ZGB pairs below. Only the nameof string tells them apart.
        /// </summary>
        public void NCC_Info_CommAudit(long OrderNo)
            => Exec(nameof(NCC_Info_CommAudit), OrderNo);

        public void NCC_Info_CommDelete(long OrderNo)
            => Exec(nameof(NCC_Info_CommDelete), OrderNo);

        /// <summary>
        /// This pair uses TrxID instead of OrderNo. Since arguments are positional, the name has no
        /// effect on the call.
        /// </summary>
        public void TL_Info_CommAudit(long TrxID)
            => Exec(nameof(TL_Info_CommAudit), TrxID);

        public void TL_Info_CommDelete(long TrxID)
            => Exec(nameof(TL_Info_CommDelete), TrxID);

        /// <summary>
        /// CustWhere is forwarded untouched, and an empty value is not special-cased here.
        /// </summary>
        public DataTable UFJDVoucher_ConfigCust_Filter(string CustWhere)
            => Table(nameof(UFJDVoucher_ConfigCust_Filter), CustWhere);

        public DataTable UFJDVoucher_Entry_Filter(string Where)
            => Table(nameof(UFJDVoucher_Entry_Filter), Where);

        /// <summary>
        /// The long result is whatever Key returns, passed back directly. Its eight inputs go in
        /// order, with the three date values as strings and PreparedDate last.
        /// </summary>
        public long UFJDVoucher_Head_BatchInsUpdateDue(string OrganCode, int CommID, string UserCode, string EditBeginDate, string EditEndDate, string SelCostType, string PushType, string PreparedDate)
            => Key(nameof(UFJDVoucher_Head_BatchInsUpdateDue), OrganCode, CommID, UserCode, EditBeginDate, EditEndDate, SelCostType, PushType, PreparedDate);

        /// <summary>
        /// The only Text call in the class. Its string result comes back uninterpreted, so any
        /// meaning given to its content is decided by the caller.
        /// </summary>
        public string UFJDVoucher_Head_CheckRepeat(string OrganCode, int CommID, int PushSetType, string BeginDate, string EndDate, string StatType)
            => Text(nameof(UFJDVoucher_Head_CheckRepeat), OrganCode, CommID, PushSetType, BeginDate, EndDate, StatType);

        /// <summary>
        /// Takes the same long VID that UFJDVoucher_Head_Refer takes first.
        /// </summary>
        public void UFJDVoucher_Head_Delete(long VID)
            => Exec(nameof(UFJDVoucher_Head_Delete), VID);

        public DataTable UFJDVoucher_Head_Filter(string WhereVid)
            => Table(nameof(UFJDVoucher_Head_Filter), WhereVid);

        /// <summary>
        /// Nine arguments, with PushType in eighth place before PreparedDate. Compared with
        /// UFJDVoucher_Head_InsUpdateJournal just below, the extra PushType shifts PreparedDate
        /// from eighth to ninth.
        /// </summary>
        public long UFJDVoucher_Head_InsUpdateCharge(string OrganCode, int CommID, string UserCode, string EditBeginDate, string EditEndDate, string CostIDs, string ChargeMode, string PushType, string PreparedDate)
            => Key(nameof(UFJDVoucher_Head_InsUpdateCharge), OrganCode, CommID, UserCode, EditBeginDate, EditEndDate, CostIDs, ChargeMode, PushType, PreparedDate);

        /// <summary>
        /// Like the charge variant but without PushType, so PreparedDate is the eighth argument.
        /// </summary>
        public long UFJDVoucher_Head_InsUpdateJournal(string OrganCode, int CommID, string UserCode, string EditBeginDate, string EditEndDate, string CostIDs, string ChargeMode, string PreparedDate)
            => Key(nameof(UFJDVoucher_Head_InsUpdateJournal), OrganCode, CommID, UserCode, EditBeginDate, EditEndDate, CostIDs, ChargeMode, PreparedDate);

        /// <summary>
        /// VID, BillDate and BODY pass in that order. BillDate is a string, so no date parsing
        /// happens here.
        /// </summary>
        public void UFJDVoucher_Head_Refer(long VID, string BillDate, string BODY)
            => Exec(nameof(UFJDVoucher_Head_Refer), VID, BillDate, BODY);

        /// <summary>
        /// PushSetType is an int, matching the shape of UFVoucher_PushHead_SearchNoPeriod below.
        /// </summary>
        public DataTable UFJDVoucher_Head_SearchNoPeriod(string OrganCode, int CommID, int PushSetType)
            => Table(nameof(UFJDVoucher_Head_SearchNoPeriod), OrganCode, CommID, PushSetType);

        public DataTable UFJDVoucher_Journal_Filter(string Where)
            => Table(nameof(UFJDVoucher_Journal_Filter), Where);

        public void UFJDVoucher_SendCust_Delete(long SendID)
            => Exec(nameof(UFJDVoucher_SendCust_Delete), SendID);

        public DataTable UFJDVoucher_SendCust_Filter(string WhereVid)
            => Table(nameof(UFJDVoucher_SendCust_Filter), WhereVid);

        /// <summary>
        /// Unlike the Head insert-update methods, this insert is void, so no long value comes back
        /// through Key.
        /// </summary>
        public void UFJDVoucher_SendCust_Insert(string OrganCorp, int CommID, string UserCode, string SynchCode, string BODY)
            => Exec(nameof(UFJDVoucher_SendCust_Insert), OrganCorp, CommID, UserCode, SynchCode, BODY);

        /// <summary>
        /// Has the same three-value shape as UFJDVoucher_Head_Refer, keyed by SendID instead of
        /// VID.
        /// </summary>
        public void UFJDVoucher_SendCust_Refer(long SendID, string BillDate, string BODY)
            => Exec(nameof(UFJDVoucher_SendCust_Refer), SendID, BillDate, BODY);

        /// <summary>
        /// OrganCorp, CommID and SynchCode lead, followed by the three names. Reordering any of
        /// them changes which value lands in each position.
        /// </summary>
        public void UFJDVoucher_SendCust_UpdateSynch(string OrganCorp, int CommID, string SynchCode, string UFCustName, string CustTypeName, string UFCorpName)
            => Exec(nameof(UFJDVoucher_SendCust_UpdateSynch), OrganCorp, CommID, SynchCode, UFCustName, CustTypeName, UFCorpName);

        public void UFVoucher_Account_Delete(long IID)
            => Exec(nameof(UFVoucher_Account_Delete), IID);

        /// <summary>
        /// The IID is supplied by the caller as the first argument, so this insert receives the id
        /// rather than producing one.
        /// </summary>
        public void UFVoucher_Account_Insert(long IID, string OrganCode, int CommID, string CompanyCode, string CompanyName, string UFCorpID)
            => Exec(nameof(UFVoucher_Account_Insert), IID, OrganCode, CommID, CompanyCode, CompanyName, UFCorpID);

        public void UFVoucher_AccountSubject_Delete(long IID)
            => Exec(nameof(UFVoucher_AccountSubject_Delete), IID);

        public void UFVoucher_AccountSubject_Insert(long IID, string OrganCode, int CommID, string AccountSubjectCode, string AccountSubjectName, string AccountSubjectID)
            => Exec(nameof(UFVoucher_AccountSubject_Insert), IID, OrganCode, CommID, AccountSubjectCode, AccountSubjectName, AccountSubjectID);

        public void UFVoucher_AccSubj_Delete(long IID)
            => Exec(nameof(UFVoucher_AccSubj_Delete), IID);

        /// <summary>
        /// Twelve arguments go through positionally. CommID is ninth here, after IsEnd and IsCash,
        /// whereas most inserts in this file put it third.
        /// </summary>
        public void UFVoucher_AccSubj_Insert(long IID, string OrganCode, string SubjType, string SubjCode, string SubjName, string DispName, int IsEnd, int IsCash, int CommID, string SubjectTypeID, string SubjectID, string UFCorpID)
            => Exec(nameof(UFVoucher_AccSubj_Insert), IID, OrganCode, SubjType, SubjCode, SubjName, DispName, IsEnd, IsCash, CommID, SubjectTypeID, SubjectID, UFCorpID);

        public void UFVoucher_Auxiliary_Delete(long IID)
            => Exec(nameof(UFVoucher_Auxiliary_Delete), IID);

        /// <summary>
        /// Twenty-one arguments: IID, OrganCode and CommID, then five code/name pairs, then eight
        /// further name values ending with AuxBuildName.
        /// </summary>
        public void UFVoucher_Auxiliary_Insert(long IID, string OrganCode, int CommID, string Auxiliary1Code, string Auxiliary1Name, string Auxiliary2Code, string Auxiliary2Name, string Auxiliary3Code, string Auxiliary3Name, string Auxiliary4Code, string Auxiliary4Name, string Auxiliary5Code, string Auxiliary5Name, string AuxCustName, string AuxRoomName, string AuxPeriodName, string AuxYearName, string AuxTaxName, string AuxCostTypeName, string AuxCostType3Name, string AuxBuildName)
            => Exec(nameof(UFVoucher_Auxiliary_Insert), IID, OrganCode, CommID, Auxiliary1Code, Auxiliary1Name, Auxiliary2Code, Auxiliary2Name, Auxiliary3Code, Auxiliary3Name, Auxiliary4Code, Auxiliary4Name, Auxiliary5Code, Auxiliary5Name, AuxCustName, AuxRoomName, AuxPeriodName, AuxYearName, AuxTaxName, AuxCostTypeName, AuxCostType3Name, AuxBuildName);

        public void UFVoucher_BankAccount_Delete(long IID)
            => Exec(nameof(UFVoucher_BankAccount_Delete), IID);

        public void UFVoucher_BankAccount_Insert(long IID, string OrganCode, int CommID, string BankAccountID, string BankAccountCode, string BankAccountName, string BankAccountPID)
            => Exec(nameof(UFVoucher_BankAccount_Insert), IID, OrganCode, CommID, BankAccountID, BankAccountCode, BankAccountName, BankAccountPID);

        public void UFVoucher_BankType_Delete(long IID)
            => Exec(nameof(UFVoucher_BankType_Delete), IID);

        /// <summary>
        /// The last value is NcID, while sibling inserts end with a ...ID field. All are plain
        /// strings forwarded in order.
        /// </summary>
        public void UFVoucher_BankType_Insert(long IID, string OrganCode, int CommID, string BankTypeCode, string BankTypeName, string NcID)
            => Exec(nameof(UFVoucher_BankType_Insert), IID, OrganCode, CommID, BankTypeCode, BankTypeName, NcID);

        public void UFVoucher_BusiClass_Delete(long IID)
            => Exec(nameof(UFVoucher_BusiClass_Delete), IID);

        public void UFVoucher_BusiClass_Insert(long IID, string OrganCode, int CommID, string BusiClassCode, string BusiClassName, string BusiClassID)
            => Exec(nameof(UFVoucher_BusiClass_Insert), IID, OrganCode, CommID, BusiClassCode, BusiClassName, BusiClassID);

        public void UFVoucher_CashAccount_Delete(long IID)
            => Exec(nameof(UFVoucher_CashAccount_Delete), IID);

        public void UFVoucher_CashAccount_Insert(long IID, string OrganCode, int CommID, string CashAccountCode, string CashAccountName, string CashAccountID)
            => Exec(nameof(UFVoucher_CashAccount_Insert), IID, OrganCode, CommID, CashAccountCode, CashAccountName, CashAccountID);

        public void UFVoucher_CashFlow_Delete(long IID)
            => Exec(nameof(UFVoucher_CashFlow_Delete), IID);

        /// <summary>
        /// CommID sits sixth, after IsEnd, so it does not share the third position most inserts
        /// here use.
        /// </summary>
        public void UFVoucher_CashFlow_Insert(long IID, string OrganCode, string CashFlowCode, string CashFlowName, int IsEnd, int CommID, string CashFlowPID, string CashFlowID)
            => Exec(nameof(UFVoucher_CashFlow_Insert), IID, OrganCode, CashFlowCode, CashFlowName, IsEnd, CommID, CashFlowPID, CashFlowID);

        public void UFVoucher_ChargeMode_Delete(long IID)
            => Exec(nameof(UFVoucher_ChargeMode_Delete), IID);

        public void UFVoucher_ChargeMode_Insert(long IID, string OrganCode, int CommID, string ChargeModeCode, string ChargeModeName, string ChargeModeID)
            => Exec(nameof(UFVoucher_ChargeMode_Insert), IID, OrganCode, CommID, ChargeModeCode, ChargeModeName, ChargeModeID);

        /// <summary>
        /// The Config deletes are keyed by a long ConfigID, and the matching Config inserts take no
        /// id at all.
        /// </summary>
        public void UFVoucher_ConfigAccountSubject_Delete(long ConfigID)
            => Exec(nameof(UFVoucher_ConfigAccountSubject_Delete), ConfigID);

        /// <summary>
        /// No IID is passed. TaxRate travels as a decimal, so it is not rounded or converted at
        /// this layer.
        /// </summary>
        public void UFVoucher_ConfigAccountSubject_Insert(string OrganCode, int CommID, long CorpCostID, int SubjectSetType, string AccountSubjectID, string AccountSubjectID2, string BusiClassID, decimal TaxRate, string TaxAccountSubjectID)
            => Exec(nameof(UFVoucher_ConfigAccountSubject_Insert), OrganCode, CommID, CorpCostID, SubjectSetType, AccountSubjectID, AccountSubjectID2, BusiClassID, TaxRate, TaxAccountSubjectID);

        public void UFVoucher_ConfigChargeMode_Delete(long ConfigID)
            => Exec(nameof(UFVoucher_ConfigChargeMode_Delete), ConfigID);

        /// <summary>
        /// Ten arguments, with the decimal TaxRate in seventh place and CashAccountID last.
        /// </summary>
        public void UFVoucher_ConfigChargeMode_Insert(string OrganCode, int CommID, string ChargeMode, string ChargeModeID, string BusiClassID, string AccountSubjectID, decimal TaxRate, string TaxAccountSubjectID, string BankAccountID, string CashAccountID)
            => Exec(nameof(UFVoucher_ConfigChargeMode_Insert), OrganCode, CommID, ChargeMode, ChargeModeID, BusiClassID, AccountSubjectID, TaxRate, TaxAccountSubjectID, BankAccountID, CashAccountID);

        public void UFVoucher_ConfigCustFiles_Delete(long ConfigID)
            => Exec(nameof(UFVoucher_ConfigCustFiles_Delete), ConfigID);

        /// <summary>
        /// CustID is a long and CustFilesID a string. Both follow OrganCode and CommID.
        /// </summary>
        public void UFVoucher_ConfigCustFiles_Insert(string OrganCode, int CommID, long CustID, string CustFilesID)
            => Exec(nameof(UFVoucher_ConfigCustFiles_Insert), OrganCode, CommID, CustID, CustFilesID);

        public void UFVoucher_ConfigCustType_Delete(long ConfigID)
            => Exec(nameof(UFVoucher_ConfigCustType_Delete), ConfigID);

        /// <summary>
        /// Internal is an int forwarded as given, and no mapping to bool happens here.
        /// </summary>
        public void UFVoucher_ConfigCustType_Insert(string OrganCode, int CommID, long CustTypeID, int Internal)
            => Exec(nameof(UFVoucher_ConfigCustType_Insert), OrganCode, CommID, CustTypeID, Internal);

        public void UFVoucher_ConfigOrganization_Delete(long ConfigID)
            => Exec(nameof(UFVoucher_ConfigOrganization_Delete), ConfigID);

        public void UFVoucher_ConfigOrganization_Insert(string OrganCode, int CommID, string Organization, string OrganizationID, string CustFilesID)
            => Exec(nameof(UFVoucher_ConfigOrganization_Insert), OrganCode, CommID, Organization, OrganizationID, CustFilesID);

        public void UFVoucher_Corp_Delete(long IID)
            => Exec(nameof(UFVoucher_Corp_Delete), IID);

        public void UFVoucher_Corp_Insert(long IID, string OrganCode, int CommID, string UFCorpID, string UFCorpCode, string UFCorpName, string UFCorpPID)
            => Exec(nameof(UFVoucher_Corp_Insert), IID, OrganCode, CommID, UFCorpID, UFCorpCode, UFCorpName, UFCorpPID);

        public void UFVoucher_CurrType_Delete(long IID)
            => Exec(nameof(UFVoucher_CurrType_Delete), IID);

        public void UFVoucher_CurrType_Insert(long IID, string OrganCode, int CommID, string CurrTypeCode, string CurrTypeName, string CurrTypeID)
            => Exec(nameof(UFVoucher_CurrType_Insert), IID, OrganCode, CommID, CurrTypeCode, CurrTypeName, CurrTypeID);

        public void UFVoucher_Cust_Delete(long IID)
            => Exec(nameof(UFVoucher_Cust_Delete), IID);

        /// <summary>
        /// Eleven arguments, with CommID eighth and the string CustID last.
        /// </summary>
        public void UFVoucher_Cust_Insert(long IID, string OrganCode, string AreaCode, string AreaName, string CustCode, string CustName, string CustShortName, int CommID, string UFCorpID, string CustTypeID, string CustID)
            => Exec(nameof(UFVoucher_Cust_Insert), IID, OrganCode, AreaCode, AreaName, CustCode, CustName, CustShortName, CommID, UFCorpID, CustTypeID, CustID);

        public void UFVoucher_CustFiles_Delete(long IID)
            => Exec(nameof(UFVoucher_CustFiles_Delete), IID);

        public void UFVoucher_CustFiles_Insert(long IID, string OrganCode, int CommID, string CustFilesCode, string CustFilesName, string CustFilesID)
            => Exec(nameof(UFVoucher_CustFiles_Insert), IID, OrganCode, CommID, CustFilesCode, CustFilesName, CustFilesID);

        /// <summary>
        /// Keyed by CustTypeID alone, with no OrganCode or CommID, like
        /// UFVoucher_SubjectType_Delete.
        /// </summary>
        public void UFVoucher_CustType_Delete(long CustTypeID)
            => Exec(nameof(UFVoucher_CustType_Delete), CustTypeID);

        /// <summary>
        /// Takes no OrganCode or CommID, only the type id, code, name and parent value.
        /// </summary>
        public void UFVoucher_CustType_Insert(long CustTypeID, string CustTypeCode, string CustTypeName, string CustTypePID)
            => Exec(nameof(UFVoucher_CustType_Insert), CustTypeID, CustTypeCode, CustTypeName, CustTypePID);

        public void UFVoucher_Dept_Delete(long IID)
            => Exec(nameof(UFVoucher_Dept_Delete), IID);

        public void UFVoucher_Dept_Insert(long IID, string OrganCode, int CommID, string DepCode, string DepName)
            => Exec(nameof(UFVoucher_Dept_Insert), IID, OrganCode, CommID, DepCode, DepName);

        public void UFVoucher_Dsign_Delete(long IID)
            => Exec(nameof(UFVoucher_Dsign_Delete), IID);

        /// <summary>
        /// CommID is the last of the five arguments here, after DsignName.
        /// </summary>
        public void UFVoucher_Dsign_Insert(long IID, string OrganCode, string DsignSeq, string DsignName, int CommID)
            => Exec(nameof(UFVoucher_Dsign_Insert), IID, OrganCode, DsignSeq, DsignName, CommID);

        public void UFVoucher_Fitemss_Delete(long IID)
            => Exec(nameof(UFVoucher_Fitemss_Delete), IID);

        public void UFVoucher_Fitemss_Insert(long IID, string OrganCode, int CommID, string FitemssCode, string FitemssName, string FitemCode)
            => Exec(nameof(UFVoucher_Fitemss_Insert), IID, OrganCode, CommID, FitemssCode, FitemssName, FitemCode);

        public void UFVoucher_GoodsType_Delete(long IID)
            => Exec(nameof(UFVoucher_GoodsType_Delete), IID);

        public void UFVoucher_GoodsType_Insert(long IID, string OrganCode, int CommID, string GoodsTypeCode, string GoodsTypeName, string GoodsTypeID)
            => Exec(nameof(UFVoucher_GoodsType_Insert), IID, OrganCode, CommID, GoodsTypeCode, GoodsTypeName, GoodsTypeID);

        public void UFVoucher_Organization_Delete(long IID)
            => Exec(nameof(UFVoucher_Organization_Delete), IID);

        public void UFVoucher_Organization_Insert(long IID, string OrganCode, int CommID, string OrganizationCode, string OrganizationName, string OrganizationID)
            => Exec(nameof(UFVoucher_Organization_Insert), IID, OrganCode, CommID, OrganizationCode, OrganizationName, OrganizationID);

        public void UFVoucher_PushHead_Delete(long PushID)
            => Exec(nameof(UFVoucher_PushHead_Delete), PushID);

        public DataTable UFVoucher_PushHead_Filter(string WhereSql)
            => Table(nameof(UFVoucher_PushHead_Filter), WhereSql);

        /// <summary>
        /// Its signature is identical to UFVoucher_PushHead_InsUpdateDue, so the nameof string is
        /// the only thing that differs between the two calls to Key.
        /// </summary>
        public long UFVoucher_PushHead_InsUpdateCharge(string ComOrgancorp, int Commid, string UserCode, string EditBeginDate, string EditEndDate, string CostIDs, string PushMemo)
            => Key(nameof(UFVoucher_PushHead_InsUpdateCharge), ComOrgancorp, Commid, UserCode, EditBeginDate, EditEndDate, CostIDs, PushMemo);

        /// <summary>
        /// Same seven parameters in the same order as the charge variant. Key's long result is
        /// returned unchanged.
        /// </summary>
        public long UFVoucher_PushHead_InsUpdateDue(string ComOrgancorp, int Commid, string UserCode, string EditBeginDate, string EditEndDate, string CostIDs, string PushMemo)
            => Key(nameof(UFVoucher_PushHead_InsUpdateDue), ComOrgancorp, Commid, UserCode, EditBeginDate, EditEndDate, CostIDs, PushMemo);

        /// <summary>
        /// PushID, SbillDate and Memo pass in that order, with the date kept as a string.
        /// </summary>
        public void UFVoucher_PushHead_Refer(long PushID, string SbillDate, string Memo)
            => Exec(nameof(UFVoucher_PushHead_Refer), PushID, SbillDate, Memo);

        /// <summary>
        /// Same three-value shape as UFJDVoucher_Head_SearchNoPeriod, under a different name.
        /// </summary>
        public DataTable UFVoucher_PushHead_SearchNoPeriod(string ComOrgancorp, int Commid, int PushSetType)
            => Table(nameof(UFVoucher_PushHead_SearchNoPeriod), ComOrgancorp, Commid, PushSetType);

        public void UFVoucher_SubjectType_Delete(long SubjectTypeID)
            => Exec(nameof(UFVoucher_SubjectType_Delete), SubjectTypeID);

        /// <summary>
        /// The parent value SubjectTypePID is a string even though SubjectTypeID is a long.
        /// </summary>
        public void UFVoucher_SubjectType_Insert(long SubjectTypeID, string SubjectTypeCode, string SubjectTypeName, string SubjectTypePID)
            => Exec(nameof(UFVoucher_SubjectType_Insert), SubjectTypeID, SubjectTypeCode, SubjectTypeName, SubjectTypePID);

        public void UFVoucher_TradeType_Delete(long IID)
            => Exec(nameof(UFVoucher_TradeType_Delete), IID);

        public void UFVoucher_TradeType_Insert(long IID, string OrganCode, int CommID, string TradeTypeCode, string TradeTypeName, string TradeTypeID)
            => Exec(nameof(UFVoucher_TradeType_Insert), IID, OrganCode, CommID, TradeTypeCode, TradeTypeName, TradeTypeID);

        /// <summary>
        /// Without a prefix, nameof yields just "UpdateIntoBank". SurrID goes first, then four
        /// strings ending with ChargeMode.
        /// </summary>
        public void UpdateIntoBank(long SurrID, string BankNameSel, string BankAccountSel, string ReceMemo, string ChargeMode)
            => Exec(nameof(UpdateIntoBank), SurrID, BankNameSel, BankAccountSel, ReceMemo, ChargeMode);

        /// <summary>
        /// Same single-long shape as the NCC and TL pairs above.
        /// </summary>
        public void YJF_Info_CommAudit(long OrderNo)
            => Exec(nameof(YJF_Info_CommAudit), OrderNo);

        public void YJF_Info_CommDelete(long OrderNo)
            => Exec(nameof(YJF_Info_CommDelete), OrderNo);

        public void YZF_Info_CommAudit(long OrderNo)
            => Exec(nameof(YZF_Info_CommAudit), OrderNo);

        public void YZF_Info_CommDelete(long OrderNo)
            => Exec(nameof(YZF_Info_CommDelete), OrderNo);

        public void ZGB_Info_CommAudit(long OrderNo)
            => Exec(nameof(ZGB_Info_CommAudit), OrderNo);

        /// <summary>
        /// Mirrors ZGB_Info_CommAudit argument for argument, and only the nameof string differs.
        /// </summary>
        public void ZGB_Info_CommDelete(long OrderNo)
            => Exec(nameof(ZGB_Info_CommDelete), OrderNo);
    }
}
