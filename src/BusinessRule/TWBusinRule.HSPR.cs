/*
 * Exposes each wrapper as one expression-bodied line that passes its own name, taken through
 * nameof, plus its arguments in declaration order to one of six helpers. The helper depends on the
 * result the wrapper needs: Exec when nothing comes back, Table for a DataTable, Page for a
 * DataTable plus two counts through out parameters, Key for a numeric result, Text for a string
 * and Exists for a yes/no answer. No wrapper keeps state, checks its input or calls another
 * wrapper, so callers decide any order of calls. Because the name string comes from nameof,
 * renaming a method changes the string its helper receives. Reordering parameters changes which
 * value lands at each position. Several check methods negate Exists, so for them true means the
 * helper reported nothing found.
 */
using System;
using System.Data;

namespace BusinessRule
{
    // TWBusinRule：HSPR_ 各方法（房屋、客户、车位、报事、合同、银行代收等）
    public partial class TWBusinRule
    {
        /// <summary>
        /// Hands the row to Table as a plain argument, not by ref. The ref in the signature only
        /// forces callers to supply an assignable variable rather than a literal or property, and
        /// this body never reassigns it. The DataTable that comes back is whatever Table returns,
        /// null included, with no filtering added here.
        /// </summary>
        public DataTable HSPR_AdvertisingRegional_Base_Filter(ref DBComTables.HSPR.TbHSPRAdvertisingRegional row)
            => Table(nameof(HSPR_AdvertisingRegional_Base_Filter), row);

        /// <summary>
        /// Returns nothing and adds no check of its own. Any outcome, including a missing
        /// ArrearsID, has to show up through Exec itself; a value of zero or a negative id is
        /// forwarded unchanged.
        /// </summary>
        public void HSPR_ArrearsReason_Base_Delete(long ArrearsID)
            => Exec(nameof(HSPR_ArrearsReason_Base_Delete), ArrearsID);

        /// <summary>
        /// Page must assign both out values before it returns normally, so PageCount and Counts are
        /// always set when this method returns. PageIndex and PageSize go through untouched: index
        /// 3 with size 20 reaches Page as 3 and 20, and zero or negative values are not caught
        /// here. StrCondition is forwarded verbatim, null or empty included.
        /// </summary>
        public DataTable HSPR_ArrearsReason_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_ArrearsReason_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// Returns Key's result as a long without change. The three date parameters are strings, so
        /// no parsing or format check happens here; whatever text the caller builds is exactly what
        /// Key receives, in the order CommID, EditBeginDate, EditEndDate, CutEndDate, OptCode,
        /// ReasonType.
        /// </summary>
        public long HSPR_ArrearsReason_InsertAuto(int CommID, string EditBeginDate, string EditEndDate, string CutEndDate, string OptCode, string ReasonType)
            => Key(nameof(HSPR_ArrearsReason_InsertAuto), CommID, EditBeginDate, EditEndDate, CutEndDate, OptCode, ReasonType);

        /// <summary>
        /// Shares its exact parameter list with the InheritUpdate, RoomStateUpdate and
        /// TelephoneUpdate wrappers below. Only the name string passed to Exec tells them apart, so
        /// calling the wrong one compiles cleanly and sends the same five values under a different
        /// name.
        /// </summary>
        public void HSPR_ArrearsReasonDetail_AreaUpdate(long ArrearsID, int CommID, string EditBeginDate, string EditEndDate, string CutEndDate)
            => Exec(nameof(HSPR_ArrearsReasonDetail_AreaUpdate), ArrearsID, CommID, EditBeginDate, EditEndDate, CutEndDate);

        /// <summary>
        /// Same shape as the plain ArrearsReason paging call, except that ViewSearchFlag2 is
        /// appended after PageSize. Page therefore receives four trailing values instead of three,
        /// with the flag string last.
        /// </summary>
        public DataTable HSPR_ArrearsReasonDetail_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string ViewSearchFlag2)
            => Page(nameof(HSPR_ArrearsReasonDetail_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize, ViewSearchFlag2);

        /// <summary>
        /// Each plural-named parameter is a single string forwarded unchanged. Nothing here splits,
        /// trims or validates the text, so any list separator is whatever the caller puts in.
        /// </summary>
        public void HSPR_ArrearsReasonDetail_DebtsCutCutInsert(long ArrearsID, int CommID, string BuildSNums, string RegionSNums, string CostIDs, string RoomStates)
            => Exec(nameof(HSPR_ArrearsReasonDetail_DebtsCutCutInsert), ArrearsID, CommID, BuildSNums, RegionSNums, CostIDs, RoomStates);

        /// <summary>
        /// Parameters match the AreaUpdate wrapper above one for one. The dates remain strings and
        /// are not parsed before Exec gets them.
        /// </summary>
        public void HSPR_ArrearsReasonDetail_InheritUpdate(long ArrearsID, int CommID, string EditBeginDate, string EditEndDate, string CutEndDate)
            => Exec(nameof(HSPR_ArrearsReasonDetail_InheritUpdate), ArrearsID, CommID, EditBeginDate, EditEndDate, CutEndDate);

        public void HSPR_ArrearsReasonDetail_RoomStateUpdate(long ArrearsID, int CommID, string EditBeginDate, string EditEndDate, string CutEndDate)
            => Exec(nameof(HSPR_ArrearsReasonDetail_RoomStateUpdate), ArrearsID, CommID, EditBeginDate, EditEndDate, CutEndDate);

        public void HSPR_ArrearsReasonDetail_TelephoneUpdate(long ArrearsID, int CommID, string EditBeginDate, string EditEndDate, string CutEndDate)
            => Exec(nameof(HSPR_ArrearsReasonDetail_TelephoneUpdate), ArrearsID, CommID, EditBeginDate, EditEndDate, CutEndDate);

        /// <summary>
        /// WhereSql is passed through verbatim, so the text the caller builds is exactly what Exec
        /// receives. UpIs is the last argument, after ViewSearchFlag2, and no range check is
        /// applied to it here.
        /// </summary>
        public void HSPR_ArrearsReasonDetail_UpdateAllIsSel(string WhereSql, string ViewSearchFlag2, int UpIs)
            => Exec(nameof(HSPR_ArrearsReasonDetail_UpdateAllIsSel), WhereSql, ViewSearchFlag2, UpIs);

        /// <summary>
        /// Forwards a single row id and an int flag. Any value of IsNoPay, not only 0 or 1, reaches
        /// Exec unchanged.
        /// </summary>
        public void HSPR_ArrearsReasonDetail_UpdateIsSel(long Iid, int IsNoPay)
            => Exec(nameof(HSPR_ArrearsReasonDetail_UpdateIsSel), Iid, IsNoPay);

        /// <summary>
        /// Ten arguments go by position, and eight of them are strings. Swapping two of those
        /// string parameters, such as Measures and Remark, would still compile while handing Exec
        /// different values. FollowUpDate and PlanYear stay text, unparsed.
        /// </summary>
        public void HSPR_ArrearsReasonDetailNew_UpdateSel_Plan(long ArrearsID, string ArrearsTypeCode, string Measures, string Remark, string PlanYear, int CommID, string UserCode, string UserName, string FollowUpContent, string FollowUpDate)
            => Exec(nameof(HSPR_ArrearsReasonDetailNew_UpdateSel_Plan), ArrearsID, ArrearsTypeCode, Measures, Remark, PlanYear, CommID, UserCode, UserName, FollowUpContent, FollowUpDate);

        /// <summary>
        /// Deletes by a single long id through Exec. No existence or use check runs before the
        /// call.
        /// </summary>
        public void HSPR_AuditCorpCostItem_Base_Delete(long AuditID)
            => Exec(nameof(HSPR_AuditCorpCostItem_Base_Delete), AuditID);

        /// <summary>
        /// Unlike the AuditingFees insert further down, which goes through Key and returns a long,
        /// this insert goes through Exec and returns nothing, so callers get no generated key from
        /// it.
        /// </summary>
        public void HSPR_AuditCorpCostItem_Base_Insert(ref DBComTables.Charges.TbHSPRAuditCorpCostItem row)
            => Exec(nameof(HSPR_AuditCorpCostItem_Base_Insert), row);

        public void HSPR_AuditCorpCostItem_Base_Update(ref DBComTables.Charges.TbHSPRAuditCorpCostItem row)
            => Exec(nameof(HSPR_AuditCorpCostItem_Base_Update), row);

        /// <summary>
        /// The parameter named Item is a long id and is forwarded alone to Exec.
        /// </summary>
        public void HSPR_AuditCorpCostItemFees_Base_Delete(long Item)
            => Exec(nameof(HSPR_AuditCorpCostItemFees_Base_Delete), Item);

        public void HSPR_AuditCorpCostItemFees_Base_Insert(ref DBComTables.Charges.TbHSPRAuditCorpCostItemFees row)
            => Exec(nameof(HSPR_AuditCorpCostItemFees_Base_Insert), row);

        public void HSPR_AuditCorpCostItemFees_Base_Update(ref DBComTables.Charges.TbHSPRAuditCorpCostItemFees row)
            => Exec(nameof(HSPR_AuditCorpCostItemFees_Base_Update), row);

        /// <summary>
        /// Same pattern as the other AuditCorpCostItem deletes: one long id forwarded alone, with
        /// no check before the call.
        /// </summary>
        public void HSPR_AuditCorpCostItemWaiv_Base_Delete(long AuditID)
            => Exec(nameof(HSPR_AuditCorpCostItemWaiv_Base_Delete), AuditID);

        public void HSPR_AuditCorpCostItemWaiv_Base_Insert(ref DBComTables.Charges.TbHSPRAuditCorpCostItemWaiv row)
            => Exec(nameof(HSPR_AuditCorpCostItemWaiv_Base_Insert), row);

        public void HSPR_AuditCorpCostItemWaiv_Base_Update(ref DBComTables.Charges.TbHSPRAuditCorpCostItemWaiv row)
            => Exec(nameof(HSPR_AuditCorpCostItemWaiv_Base_Update), row);

        public void HSPR_AuditingConFees_Delete(long IID)
            => Exec(nameof(HSPR_AuditingConFees_Delete), IID);

        /// <summary>
        /// All seventeen values go by position. Swapping two parameters of the same type, such as
        /// FeesStateDate and FeesStateDate_1 or UserCode and UserName, compiles silently and
        /// changes what Exec gets. The DateTime parameters cannot be null; an unset one arrives as
        /// DateTime.MinValue. DueAmount is a decimal, so its exact value passes through.
        /// </summary>
        public void HSPR_AuditingConFees_Insert(int CommID, long ContID, long CostID, long CustID, long RoomID, DateTime FeesStateDate, DateTime FeesStateDate_1, DateTime FeesEndDate, decimal DueAmount, DateTime FeesDueDate, string FeesMemo, string UserCode, int IsAudit, string UserName, DateTime AddDate, string StanMemo, string Memo)
            => Exec(nameof(HSPR_AuditingConFees_Insert), CommID, ContID, CostID, CustID, RoomID, FeesStateDate, FeesStateDate_1, FeesEndDate, DueAmount, FeesDueDate, FeesMemo, UserCode, IsAudit, UserName, AddDate, StanMemo, Memo);

        /// <summary>
        /// Result and Roles are forwarded without interpretation. No mapping from Result codes to
        /// meaning happens in this layer.
        /// </summary>
        public void HSPR_AuditingFees_Audit(long AuditID, int Result, string UserCode, string Roles)
            => Exec(nameof(HSPR_AuditingFees_Audit), AuditID, Result, UserCode, Roles);

        /// <summary>
        /// The row goes through Key, and Key's value comes back as a long. This lets a caller
        /// obtain a numeric result from the insert, which the Exec-based inserts in this class
        /// cannot provide.
        /// </summary>
        public long HSPR_AuditingFees_Base_Insert(ref DBComTables.Charges.TbHSPRAuditingFees row)
            => Key(nameof(HSPR_AuditingFees_Base_Insert), row);

        public void HSPR_AuditingFeesDetail_Audit(long IID, long AuditID)
            => Exec(nameof(HSPR_AuditingFeesDetail_Audit), IID, AuditID);

        /// <summary>
        /// Filters using the row's contents. The row is not passed by ref to Table, even though the
        /// wrapper signature takes it by ref.
        /// </summary>
        public DataTable HSPR_AuditingFeesDetail_Base_Filter(ref DBComTables.Charges.TbHSPRAuditingFeesDetail row)
            => Table(nameof(HSPR_AuditingFeesDetail_Base_Filter), row);

        public void HSPR_AuditingFeesDetail_Base_Insert(ref DBComTables.Charges.TbHSPRAuditingFeesDetail row)
            => Exec(nameof(HSPR_AuditingFeesDetail_Base_Insert), row);

        /// <summary>
        /// Despite the Count in its name, the result is the DataTable from Table, not a number.
        /// Callers read any count out of the returned rows themselves.
        /// </summary>
        public DataTable HSPR_AuditingFeesDetail_FilterCount(long AuditId)
            => Table(nameof(HSPR_AuditingFeesDetail_FilterCount), AuditId);

        /// <summary>
        /// Takes CommID and UserCode and forwards both to Exec. The same pair begins the Insert
        /// below.
        /// </summary>
        public void HSPR_AuditingFeesResult_Delete(int CommID, string UserCode)
            => Exec(nameof(HSPR_AuditingFeesResult_Delete), CommID, UserCode);

        /// <summary>
        /// Eleven positional arguments. CycleStartYear and CycleStartMonth are adjacent ints, so
        /// exchanging them compiles and sends swapped values. CalcBeginDate and Status are plain
        /// strings.
        /// </summary>
        public void HSPR_AuditingFeesResult_Insert(int CommID, string UserCode, string CustName, string RoomSign, string CalcTypeName, string StanName, int CycleStartYear, int CycleStartMonth, string CalcBeginDate, string Status, int IsSuccess)
            => Exec(nameof(HSPR_AuditingFeesResult_Insert), CommID, UserCode, CustName, RoomSign, CalcTypeName, StanName, CycleStartYear, CycleStartMonth, CalcBeginDate, Status, IsSuccess);

        public void HSPR_AuditingLeaseConFees_Delete(long IID)
            => Exec(nameof(HSPR_AuditingLeaseConFees_Delete), IID);

        /// <summary>
        /// SqlEx is forwarded as given. Nothing here inspects or alters the text before Table
        /// receives it.
        /// </summary>
        public DataTable HSPR_AuditingLeaseConFeesDetail_Filter(string SqlEx)
            => Table(nameof(HSPR_AuditingLeaseConFeesDetail_Filter), SqlEx);

        public void HSPR_AuditingSet_Base_Insert(ref DBComTables.Charges.TbHSPRAuditingSet row)
            => Exec(nameof(HSPR_AuditingSet_Base_Insert), row);

        public void HSPR_AuditingSet_Base_Update(ref DBComTables.Charges.TbHSPRAuditingSet row)
            => Exec(nameof(HSPR_AuditingSet_Base_Update), row);

        /// <summary>
        /// The two int flags are the only arguments; neither a CommID nor a row is passed.
        /// </summary>
        public void HSPR_AuditingSet_IncidentDealSet(int IsCoordinate, int IsDisp)
            => Exec(nameof(HSPR_AuditingSet_IncidentDealSet), IsCoordinate, IsDisp);

        /// <summary>
        /// Keyed by an int CommID rather than a long row id, unlike most deletes here.
        /// </summary>
        public void HSPR_AutoFeeSet_Base_Delete(int CommID)
            => Exec(nameof(HSPR_AutoFeeSet_Base_Delete), CommID);

        public void HSPR_AutoFeeSet_Base_Insert(ref DBComTables.Charges.TbHSPRAutoFeeSet row)
            => Exec(nameof(HSPR_AutoFeeSet_Base_Insert), row);

        public void HSPR_AutoFeeSet_Base_Update(ref DBComTables.Charges.TbHSPRAutoFeeSet row)
            => Exec(nameof(HSPR_AutoFeeSet_Base_Update), row);

        /// <summary>
        /// Follows the standard paging shape. The out values are set by Page, and the page numbers
        /// are forwarded unchanged.
        /// </summary>
        public DataTable HSPR_Bank_JiaoTongPay(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_Bank_JiaoTongPay), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// Each bank agent settings family here (ECO, GSB, JSB, NCC, TL, YZF, ZGB) repeats the
        /// Delete by long IID, Insert and Update by ref row, and CutPage pattern. They differ only
        /// in the row type and the name string sent to the helper.
        /// </summary>
        public void HSPR_BankAgentSet_Base_Delete(long IID)
            => Exec(nameof(HSPR_BankAgentSet_Base_Delete), IID);

        public void HSPR_BankAgentSet_Base_Insert(ref DBComTables.Charges.TbHSPRBankAgentSet row)
            => Exec(nameof(HSPR_BankAgentSet_Base_Insert), row);

        public DataTable HSPR_BankAgentSet_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_BankAgentSet_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public DataTable HSPR_BankCustDetail_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_BankCustDetail_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public DataTable HSPR_BankCustSurr_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_BankCustSurr_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void HSPR_BankECOAgentSet_Base_Delete(long IID)
            => Exec(nameof(HSPR_BankECOAgentSet_Base_Delete), IID);

        public void HSPR_BankECOAgentSet_Base_Insert(ref DBComTables.Charges.TbHSPRBankECOAgentSet row)
            => Exec(nameof(HSPR_BankECOAgentSet_Base_Insert), row);

        public void HSPR_BankECOAgentSet_Base_Update(ref DBComTables.Charges.TbHSPRBankECOAgentSet row)
            => Exec(nameof(HSPR_BankECOAgentSet_Base_Update), row);

        public DataTable HSPR_BankECOAgentSet_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_BankECOAgentSet_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// Nine arguments. VFeesStateDate, VFeesEndDate and VBankBeginDate are strings and reach
        /// Exec unparsed. IsInTime and IsLateFee are ints and are forwarded as given, without any
        /// limit to 0 or 1.
        /// </summary>
        public void HSPR_BankFeesSearch_InsUpdate(int CommID, string UserCode, string BankName1, string VBankNo, int IsInTime, string VFeesStateDate, string VFeesEndDate, int IsLateFee, string VBankBeginDate)
            => Exec(nameof(HSPR_BankFeesSearch_InsUpdate), CommID, UserCode, BankName1, VBankNo, IsInTime, VFeesStateDate, VFeesEndDate, IsLateFee, VBankBeginDate);

        /// <summary>
        /// The SQL string is forwarded verbatim together with IsNoPay. This layer builds or checks
        /// none of it.
        /// </summary>
        public void HSPR_BankFeesSearch_UpdateAllIsPay(string SQL, int IsNoPay)
            => Exec(nameof(HSPR_BankFeesSearch_UpdateAllIsPay), SQL, IsNoPay);

        /// <summary>
        /// The single-row form of the call above: one long IID and the same int flag.
        /// </summary>
        public void HSPR_BankFeesSearch_UpdateIsPay(long IID, int IsNoPay)
            => Exec(nameof(HSPR_BankFeesSearch_UpdateIsPay), IID, IsNoPay);

        public void HSPR_BankGSBAgentSet_Base_Delete(long IID)
            => Exec(nameof(HSPR_BankGSBAgentSet_Base_Delete), IID);

        public void HSPR_BankGSBAgentSet_Base_Insert(ref DBComTables.Charges.TbHSPRBankGSBAgentSet row)
            => Exec(nameof(HSPR_BankGSBAgentSet_Base_Insert), row);

        public void HSPR_BankGSBAgentSet_Base_Update(ref DBComTables.Charges.TbHSPRBankGSBAgentSet row)
            => Exec(nameof(HSPR_BankGSBAgentSet_Base_Update), row);

        public DataTable HSPR_BankGSBAgentSet_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_BankGSBAgentSet_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void HSPR_BankJSBAgentSet_Base_Delete(long IID)
            => Exec(nameof(HSPR_BankJSBAgentSet_Base_Delete), IID);

        public void HSPR_BankJSBAgentSet_Base_Insert(ref DBComTables.Charges.TbHSPRBankJSBAgentSet row)
            => Exec(nameof(HSPR_BankJSBAgentSet_Base_Insert), row);

        public void HSPR_BankJSBAgentSet_Base_Update(ref DBComTables.Charges.TbHSPRBankJSBAgentSet row)
            => Exec(nameof(HSPR_BankJSBAgentSet_Base_Update), row);

        public DataTable HSPR_BankJSBAgentSet_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_BankJSBAgentSet_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// Unlike the sibling agent-set deletes, which take a long IID, this one takes a string Id.
        /// Callers therefore pass text, and an empty or null string is forwarded unchanged.
        /// </summary>
        public void HSPR_BankKFTAgentSetBrowseDelete(string Id)
            => Exec(nameof(HSPR_BankKFTAgentSetBrowseDelete), Id);

        public void HSPR_BankNCCAgentSet_Base_Delete(long IID)
            => Exec(nameof(HSPR_BankNCCAgentSet_Base_Delete), IID);

        public void HSPR_BankNCCAgentSet_Base_Insert(ref DBComTables.Charges.TbHSPRBankNCCAgentSet row)
            => Exec(nameof(HSPR_BankNCCAgentSet_Base_Insert), row);

        public void HSPR_BankNCCAgentSet_Base_Update(ref DBComTables.Charges.TbHSPRBankNCCAgentSet row)
            => Exec(nameof(HSPR_BankNCCAgentSet_Base_Update), row);

        public DataTable HSPR_BankNCCAgentSet_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_BankNCCAgentSet_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void HSPR_BankNoPay_Base_Delete(long IID)
            => Exec(nameof(HSPR_BankNoPay_Base_Delete), IID);

        /// <summary>
        /// Its row type comes from the ScanName group rather than Charges. It is still handed to
        /// Exec in the same way, without ref.
        /// </summary>
        public void HSPR_BankNoPay_Base_Insert(ref DBComTables.ScanName.TbHSPRBankNoPay row)
            => Exec(nameof(HSPR_BankNoPay_Base_Insert), row);

        public DataTable HSPR_BankRecordBatch_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_BankRecordBatch_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void HSPR_BankSurr_Base_Delete(long SurrID)
            => Exec(nameof(HSPR_BankSurr_Base_Delete), SurrID);

        /// <summary>
        /// Returns Text's string without change and does not turn it into a yes/no. Callers must
        /// interpret the content themselves, and a null from Text would pass straight through.
        /// </summary>
        public string HSPR_BankSurr_CheckDelete(long SurrID)
            => Text(nameof(HSPR_BankSurr_CheckDelete), SurrID);

        public DataTable HSPR_BankSurr_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_BankSurr_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// Shares its shape with UpdateTrx below except for the third argument. OrderNo here and
        /// TrxID there are both long, so calling the wrong wrapper compiles cleanly.
        /// </summary>
        public void HSPR_BankSurr_UpdateOrder(int CommID, long SurrID, long OrderNo, int AuditState)
            => Exec(nameof(HSPR_BankSurr_UpdateOrder), CommID, SurrID, OrderNo, AuditState);

        public void HSPR_BankSurr_UpdateTrx(int CommID, long SurrID, long TrxID, int AuditState)
            => Exec(nameof(HSPR_BankSurr_UpdateTrx), CommID, SurrID, TrxID, AuditState);

        public void HSPR_BankTLAgentSet_Base_Delete(long IID)
            => Exec(nameof(HSPR_BankTLAgentSet_Base_Delete), IID);

        public void HSPR_BankTLAgentSet_Base_Insert(ref DBComTables.Charges.TbHSPRBankTLAgentSet row)
            => Exec(nameof(HSPR_BankTLAgentSet_Base_Insert), row);

        public void HSPR_BankTLAgentSet_Base_Update(ref DBComTables.Charges.TbHSPRBankTLAgentSet row)
            => Exec(nameof(HSPR_BankTLAgentSet_Base_Update), row);

        public DataTable HSPR_BankTLAgentSet_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_BankTLAgentSet_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void HSPR_BankYZFAgentSet_Base_Delete(long IID)
            => Exec(nameof(HSPR_BankYZFAgentSet_Base_Delete), IID);

        public void HSPR_BankYZFAgentSet_Base_Insert(ref DBComTables.Charges.TbHSPRBankYZFAgentSet row)
            => Exec(nameof(HSPR_BankYZFAgentSet_Base_Insert), row);

        public void HSPR_BankYZFAgentSet_Base_Update(ref DBComTables.Charges.TbHSPRBankYZFAgentSet row)
            => Exec(nameof(HSPR_BankYZFAgentSet_Base_Update), row);

        public DataTable HSPR_BankYZFAgentSet_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_BankYZFAgentSet_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void HSPR_BankZGBAgentSet_Base_Delete(long IID)
            => Exec(nameof(HSPR_BankZGBAgentSet_Base_Delete), IID);

        public void HSPR_BankZGBAgentSet_Base_Insert(ref DBComTables.Charges.TbHSPRBankZGBAgentSet row)
            => Exec(nameof(HSPR_BankZGBAgentSet_Base_Insert), row);

        public void HSPR_BankZGBAgentSet_Base_Update(ref DBComTables.Charges.TbHSPRBankZGBAgentSet row)
            => Exec(nameof(HSPR_BankZGBAgentSet_Base_Update), row);

        public DataTable HSPR_BankZGBAgentSet_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_BankZGBAgentSet_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// BillTypeID is a long here but an int in SelRece_Insert, so a value taken from one cannot
        /// always go into the other without a cast.
        /// </summary>
        public DataTable HSPR_BillUse_GetFirstBillsSign(int CommID, long BillTypeID, string BillsSign, string UserCode)
            => Table(nameof(HSPR_BillUse_GetFirstBillsSign), CommID, BillTypeID, BillsSign, UserCode);

        /// <summary>
        /// StartDate and EndDate are strings, and RangeType is forwarded as text with no check on
        /// its content.
        /// </summary>
        public DataTable HSPR_BillUse_SegFilter(int CommID, string StartDate, string EndDate, string UserCode, string RangeType)
            => Table(nameof(HSPR_BillUse_SegFilter), CommID, StartDate, EndDate, UserCode, RangeType);

        public void HSPR_BillUse_SelRece_DeleteMain(int CommID, string UserCode)
            => Exec(nameof(HSPR_BillUse_SelRece_DeleteMain), CommID, UserCode);

        /// <summary>
        /// Nine positional arguments. BillUserCode and UserCode are both strings next to other
        /// strings, so keeping their order matters. IsSel is an int forwarded as given.
        /// </summary>
        public void HSPR_BillUse_SelRece_Insert(int CommID, int SourceType, long ReceID, int BillTypeID, string BillUserCode, string BillsSign, int IsSel, string UserCode, string SelCode)
            => Exec(nameof(HSPR_BillUse_SelRece_Insert), CommID, SourceType, ReceID, BillTypeID, BillUserCode, BillsSign, IsSel, UserCode, SelCode);

        public void HSPR_Building_Base_Delete(long ID)
            => Exec(nameof(HSPR_Building_Base_Delete), ID);

        public DataTable HSPR_Building_Base_Filter(ref DBComTables.House.TbHSPRBuilding row)
            => Table(nameof(HSPR_Building_Base_Filter), row);

        public void HSPR_Building_Base_Insert(ref DBComTables.House.TbHSPRBuilding row)
            => Exec(nameof(HSPR_Building_Base_Insert), row);

        public void HSPR_Building_Base_Update(ref DBComTables.House.TbHSPRBuilding row)
            => Exec(nameof(HSPR_Building_Base_Update), row);

        /// <summary>
        /// Negates Exists. If Exists reports true for the id, this returns false; if it reports
        /// false, this returns true. Callers therefore read true as nothing found for the id.
        /// </summary>
        public bool HSPR_Building_CheckDel(long ID)
            => !Exists(nameof(HSPR_Building_CheckDel), ID);

        /// <summary>
        /// Not negated, unlike CheckDel above: true here is exactly what Exists returns. BuildSNum
        /// is typed object, so any value, boxed or not, compiles and reaches Exists without a type
        /// check.
        /// </summary>
        public bool HSPR_Building_CheckSNum(int CommID, long ID, object BuildSNum)
            => Exists(nameof(HSPR_Building_CheckSNum), CommID, ID, BuildSNum);

        /// <summary>
        /// Takes a string BuildSNums, while the older TreeFilter below takes a single int
        /// BuildSNum. The two wrappers are therefore not interchangeable at the call site.
        /// </summary>
        public DataTable HSPR_Building_NewTreeFilter(int CommID, string BuildSNums)
            => Table(nameof(HSPR_Building_NewTreeFilter), CommID, BuildSNums);

        public DataTable HSPR_Building_TreeFilter(int CommID, int BuildSNum)
            => Table(nameof(HSPR_Building_TreeFilter), CommID, BuildSNum);

        /// <summary>
        /// Deletes by CarparkID through Exec, with no use check first.
        /// </summary>
        public void HSPR_Carpark_Base_Delete(long CarparkID)
            => Exec(nameof(HSPR_Carpark_Base_Delete), CarparkID);

        public DataTable HSPR_Carpark_Base_Filter(ref DBComTables.KernelDev.TbHSPRCarpark row)
            => Table(nameof(HSPR_Carpark_Base_Filter), row);

        public void HSPR_Carpark_Base_Insert(ref DBComTables.KernelDev.TbHSPRCarpark row)
            => Exec(nameof(HSPR_Carpark_Base_Insert), row);

        public void HSPR_Carpark_Base_Update(ref DBComTables.KernelDev.TbHSPRCarpark row)
            => Exec(nameof(HSPR_Carpark_Base_Update), row);

        /// <summary>
        /// Standard paging. PageCount and Counts come from Page.
        /// </summary>
        public DataTable HSPR_Carpark_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_Carpark_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// CommID is the only filter passed; no paging or condition string is involved.
        /// </summary>
        public DataTable HSPR_CarPark_TreeFilter(int CommID)
            => Table(nameof(HSPR_CarPark_TreeFilter), CommID);

        /// <summary>
        /// The parameter named Str is a long and is forwarded alone to Exec.
        /// </summary>
        public void HSPR_ChargeType_Base_Delete(long Str)
            => Exec(nameof(HSPR_ChargeType_Base_Delete), Str);

        public void HSPR_ChargeType_Base_Insert(ref DBComTables.Charges.TbHSPRChargeType row)
            => Exec(nameof(HSPR_ChargeType_Base_Insert), row);

        public void HSPR_ChargeType_Base_Update(ref DBComTables.Charges.TbHSPRChargeType row)
            => Exec(nameof(HSPR_ChargeType_Base_Update), row);

        /// <summary>
        /// Sends only CommID. The call returns nothing to show what, if anything, changed.
        /// </summary>
        public void HSPR_ChargeTypeSearch_InsUpdate(int CommID)
            => Exec(nameof(HSPR_ChargeTypeSearch_InsUpdate), CommID);

        /// <summary>
        /// The CommActivities and CommActivitiesMessage calls key by string ids rather than long
        /// ones. Null or empty strings pass straight to Exec.
        /// </summary>
        public void HSPR_CommActivities_Delete(string ActivitiesID)
            => Exec(nameof(HSPR_CommActivities_Delete), ActivitiesID);

        public void HSPR_CommActivities_Insert(ref DBComTables.HSPR.TbHSPRCommActivities row)
            => Exec(nameof(HSPR_CommActivities_Insert), row);

        public void HSPR_CommActivities_IsRun(string ActivitiesID)
            => Exec(nameof(HSPR_CommActivities_IsRun), ActivitiesID);

        public void HSPR_CommActivities_Shield(string ActivitiesID)
            => Exec(nameof(HSPR_CommActivities_Shield), ActivitiesID);

        public void HSPR_CommActivities_Update(ref DBComTables.HSPR.TbHSPRCommActivities row)
            => Exec(nameof(HSPR_CommActivities_Update), row);

        public void HSPR_CommActivitiesMessage_Delete(string MsgCode)
            => Exec(nameof(HSPR_CommActivitiesMessage_Delete), MsgCode);

        public void HSPR_CommActivitiesMessage_Shield(string MsgCode)
            => Exec(nameof(HSPR_CommActivitiesMessage_Shield), MsgCode);

        /// <summary>
        /// CSID is a long and is forwarded alone to Exec.
        /// </summary>
        public void HSPR_CommissionStan_Delete(long CSID)
            => Exec(nameof(HSPR_CommissionStan_Delete), CSID);

        public void HSPR_CommissionStan_Insert(ref DBComTables.Charges.TbHSPRCommissionStan row)
            => Exec(nameof(HSPR_CommissionStan_Insert), row);

        public void HSPR_CommissionStan_Update(ref DBComTables.Charges.TbHSPRCommissionStan row)
            => Exec(nameof(HSPR_CommissionStan_Update), row);

        /// <summary>
        /// ScopeCode is a string key and is forwarded alone to Exec.
        /// </summary>
        public void HSPR_CommSocialScope_Delete(string ScopeCode)
            => Exec(nameof(HSPR_CommSocialScope_Delete), ScopeCode);

        public void HSPR_Community_Base_Delete(int CommID)
            => Exec(nameof(HSPR_Community_Base_Delete), CommID);

        public DataTable HSPR_Community_Base_Filter(ref DBComTables.Sys.TbHSPRCommunity row)
            => Table(nameof(HSPR_Community_Base_Filter), row);

        public void HSPR_Community_Base_Update(ref DBComTables.Sys.TbHSPRCommunity row)
            => Exec(nameof(HSPR_Community_Base_Update), row);

        public void HSPR_Community_ChargesMode_InsUpdate(int CommID, int ChargesMode)
            => Exec(nameof(HSPR_Community_ChargesMode_InsUpdate), CommID, ChargesMode);

        /// <summary>
        /// Negated like the other CheckUse wrappers. A true from Exists becomes false here, so true
        /// means Exists found no use of the CommID.
        /// </summary>
        public bool HSPR_Community_CheckUse(int CommID)
            => !Exists(nameof(HSPR_Community_CheckUse), CommID);

        /// <summary>
        /// ParkingName and ParkingURL are forwarded as plain strings. No URL format check happens
        /// in this layer.
        /// </summary>
        public void HSPR_Community_ParkingMode_InsUpdate(int CommID, string ParkingName, string ParkingURL)
            => Exec(nameof(HSPR_Community_ParkingMode_InsUpdate), CommID, ParkingName, ParkingURL);

        /// <summary>
        /// Despite its plural name, Ids is a single long. BosomType is the third, int argument.
        /// </summary>
        public void HSPR_CommunityBosom_DeleteMostly(int CommID, long Ids, int BosomType)
            => Exec(nameof(HSPR_CommunityBosom_DeleteMostly), CommID, Ids, BosomType);

        public DataTable HSPR_CommunityBuss_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_CommunityBuss_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// Id is a string here, while the related CommunityBuss calls take ref rows.
        /// </summary>
        public void HSPR_CommunityBuss_Delete(string Id)
            => Exec(nameof(HSPR_CommunityBuss_Delete), Id);

        public DataTable HSPR_CommunityBuss_Filter(ref DBComTables.GeoCharge.TbHSPRCommunityBuss row)
            => Table(nameof(HSPR_CommunityBuss_Filter), row);

        public void HSPR_CommunityBuss_Insert(ref DBComTables.GeoCharge.TbHSPRCommunityBuss row)
            => Exec(nameof(HSPR_CommunityBuss_Insert), row);

        public void HSPR_CommunityBuss_Update(ref DBComTables.GeoCharge.TbHSPRCommunityBuss row)
            => Exec(nameof(HSPR_CommunityBuss_Update), row);

        /// <summary>
        /// The CommunityCircle, CommunityInfo and CommunitySurvey families mostly key deletes and
        /// shield calls by string ids. Their inserts and updates take ref rows that Exec receives
        /// without ref.
        /// </summary>
        public void HSPR_CommunityCircle_Delete(string CircleID)
            => Exec(nameof(HSPR_CommunityCircle_Delete), CircleID);

        public void HSPR_CommunityCircle_Insert(ref DBComTables.HSPR.TbHSPRCommunityCircle row)
            => Exec(nameof(HSPR_CommunityCircle_Insert), row);

        public void HSPR_CommunityCircle_Update(ref DBComTables.HSPR.TbHSPRCommunityCircle row)
            => Exec(nameof(HSPR_CommunityCircle_Update), row);

        public void HSPR_CommunityInfo_Delete(string InfoID)
            => Exec(nameof(HSPR_CommunityInfo_Delete), InfoID);

        public void HSPR_CommunityInfo_Insert(ref DBComTables.HSPR.TbHSPRCommunityInfo row)
            => Exec(nameof(HSPR_CommunityInfo_Insert), row);

        public void HSPR_CommunityInfo_Shield(string InfoID)
            => Exec(nameof(HSPR_CommunityInfo_Shield), InfoID);

        public void HSPR_CommunityInfo_Update(ref DBComTables.HSPR.TbHSPRCommunityInfo row)
            => Exec(nameof(HSPR_CommunityInfo_Update), row);

        public void HSPR_CommunityServiceMatching_Delete(long ScID)
            => Exec(nameof(HSPR_CommunityServiceMatching_Delete), ScID);

        public void HSPR_CommunityServiceMatching_Insert(ref DBComTables.BasicInfo.TbHSPRCommunityServiceMatching row)
            => Exec(nameof(HSPR_CommunityServiceMatching_Insert), row);

        public void HSPR_CommunityServiceMatching_Update(ref DBComTables.BasicInfo.TbHSPRCommunityServiceMatching row)
            => Exec(nameof(HSPR_CommunityServiceMatching_Update), row);

        /// <summary>
        /// SurveyID is a string here, but CommunitySurvey_Shield below takes a long SurveyID. The
        /// same logical id therefore needs a different type depending on which call is made.
        /// </summary>
        public void HSPR_CommunitySurvey_Delete(string SurveyID)
            => Exec(nameof(HSPR_CommunitySurvey_Delete), SurveyID);

        public void HSPR_CommunitySurvey_Insert(ref DBComTables.HSPR.TbHSPRSurvey row)
            => Exec(nameof(HSPR_CommunitySurvey_Insert), row);

        /// <summary>
        /// Takes a long id, unlike the string-based CommunitySurvey_Delete above.
        /// </summary>
        public void HSPR_CommunitySurvey_Shield(long SurveyID)
            => Exec(nameof(HSPR_CommunitySurvey_Shield), SurveyID);

        public void HSPR_CommunitySurvey_Update(ref DBComTables.HSPR.TbHSPRSurvey row)
            => Exec(nameof(HSPR_CommunitySurvey_Update), row);

        public void HSPR_Contract_Base_Delete(long ContID)
            => Exec(nameof(HSPR_Contract_Base_Delete), ContID);

        public DataTable HSPR_Contract_Base_Filter(ref DBComTables.HSPR.TbHSPRContract row)
            => Table(nameof(HSPR_Contract_Base_Filter), row);

        /// <summary>
        /// Passes six scalars to Table and returns its DataTable; no calculation happens in this
        /// layer. FeesDueDate, FeesStateDate and FeesEndDate are adjacent DateTime values, so
        /// swapping any two compiles silently. ContPrice keeps its exact decimal value.
        /// </summary>
        public DataTable HSPR_Contract_Calc(int PayType, int PayPeriod, DateTime FeesDueDate, DateTime FeesStateDate, DateTime FeesEndDate, decimal ContPrice)
            => Table(nameof(HSPR_Contract_Calc), PayType, PayPeriod, FeesDueDate, FeesStateDate, FeesEndDate, ContPrice);

        /// <summary>
        /// Negated: returns true when Exists reports nothing for ContID, and false when it reports
        /// a match.
        /// </summary>
        public bool HSPR_Contract_CheckDel_Fee(long ContID)
            => !Exists(nameof(HSPR_Contract_CheckDel_Fee), ContID);

        public DataTable HSPR_ContractSetting_Base_Filter(ref DBComTables.HSPR.TbHSPRContractSetting row)
            => Table(nameof(HSPR_ContractSetting_Base_Filter), row);

        /// <summary>
        /// ContTypeCode is a string key, forwarded alone.
        /// </summary>
        public void HSPR_ContractType_Base_Delete(string ContTypeCode)
            => Exec(nameof(HSPR_ContractType_Base_Delete), ContTypeCode);

        public void HSPR_ContractType_Base_Insert(ref DBComTables.HSPR.TbHSPRContractType row)
            => Exec(nameof(HSPR_ContractType_Base_Insert), row);

        public void HSPR_ContractType_Base_Update(ref DBComTables.HSPR.TbHSPRContractType row)
            => Exec(nameof(HSPR_ContractType_Base_Update), row);

        public void HSPR_CorpCostItem_Base_Delete(long CorpCostID)
            => Exec(nameof(HSPR_CorpCostItem_Base_Delete), CorpCostID);

        public void HSPR_CorpCostItem_Base_Insert(ref DBComTables.Charges.TbHSPRCorpCostItem row)
            => Exec(nameof(HSPR_CorpCostItem_Base_Insert), row);

        public void HSPR_CorpCostItem_Base_Update(ref DBComTables.Charges.TbHSPRCorpCostItem row)
            => Exec(nameof(HSPR_CorpCostItem_Base_Update), row);

        /// <summary>
        /// Same inverted sense as the other CheckUse wrappers. False means Exists found a match for
        /// CorpCostID.
        /// </summary>
        public bool HSPR_CorpCostItem_CheckUse(long CorpCostID)
            => !Exists(nameof(HSPR_CorpCostItem_CheckUse), CorpCostID);

        /// <summary>
        /// Sends only the name string, with no arguments, so the returned table does not depend on
        /// any caller input.
        /// </summary>
        public DataTable HSPR_CorpCostItem_GetAllNodes()
            => Table(nameof(HSPR_CorpCostItem_GetAllNodes));

        /// <summary>
        /// Six positional values. CostGeneType, IsHis and IsShowRelationCardCost are ints forwarded
        /// as given, and Search_CostName may be null or empty without any check here.
        /// </summary>
        public DataTable HSPR_CorpCostItem_GetCommNodes(int CommID, string Search_CostName, string CostType, int CostGeneType, int IsHis, int IsShowRelationCardCost)
            => Table(nameof(HSPR_CorpCostItem_GetCommNodes), CommID, Search_CostName, CostType, CostGeneType, IsHis, IsShowRelationCardCost);

        public DataTable HSPR_CorpCostStandard_Base_Filter(ref DBComTables.Charges.TbHSPRCorpCostStandard row)
            => Table(nameof(HSPR_CorpCostStandard_Base_Filter), row);

        /// <summary>
        /// The parameter named CorpCostID is the long forwarded alone to Exec.
        /// </summary>
        public void HSPR_CorpIncidentType_Delete(long CorpCostID)
            => Exec(nameof(HSPR_CorpIncidentType_Delete), CorpCostID);

        public DataTable HSPR_CorpIncidentType_Filter(ref DBComTables.HSPR.TbHSPRCorpIncidentType row)
            => Table(nameof(HSPR_CorpIncidentType_Filter), row);

        public DataTable HSPR_CorpIncidentType_GetAllNodes()
            => Table(nameof(HSPR_CorpIncidentType_GetAllNodes));

        public void HSPR_CorpIncidentType_Insert(ref DBComTables.HSPR.TbHSPRCorpIncidentType row)
            => Exec(nameof(HSPR_CorpIncidentType_Insert), row);

        public void HSPR_CorpIncidentType_Update(ref DBComTables.HSPR.TbHSPRCorpIncidentType row)
            => Exec(nameof(HSPR_CorpIncidentType_Update), row);

        /// <summary>
        /// StartDate and EndDate are strings, unparsed. OrganCode comes first and CommId second, in
        /// that order.
        /// </summary>
        public DataTable HSPR_CorpResourceStatist_ForDeskTop(string OrganCode, int CommId, string StartDate, string EndDate)
            => Table(nameof(HSPR_CorpResourceStatist_ForDeskTop), OrganCode, CommId, StartDate, EndDate);

        public DataTable HSPR_CostItem_Base_Filter(ref DBComTables.Charges.TbHSPRCostItem row)
            => Table(nameof(HSPR_CostItem_Base_Filter), row);

        /// <summary>
        /// Not negated: returns Exists unchanged. CostIDs is one string, forwarded as written.
        /// </summary>
        public bool HSPR_CostItem_CheckIsCre(int CommID, string CostIDs)
            => Exists(nameof(HSPR_CostItem_CheckIsCre), CommID, CostIDs);

        public DataTable HSPR_CostItem_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_CostItem_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// DuePlotDate is an int rather than a date or string, and it is forwarded without any
        /// range check.
        /// </summary>
        public void HSPR_CostItem_UpdateDuePlot(long CostID, int CommID, int DuePlotDate)
            => Exec(nameof(HSPR_CostItem_UpdateDuePlot), CostID, CommID, DuePlotDate);

        public void HSPR_CostItemBillSetting_Insert(ref DBComTables.Charges.TbHSPRCostItemBillSetting row)
            => Exec(nameof(HSPR_CostItemBillSetting_Insert), row);

        /// <summary>
        /// OptUserCode and OptCode are both strings placed side by side, so their order must match
        /// the declaration.
        /// </summary>
        public void HSPR_CostItemOpt_CorpInsert(int CommID, long CorpCostID, string OptUserCode, string OptCode)
            => Exec(nameof(HSPR_CostItemOpt_CorpInsert), CommID, CorpCostID, OptUserCode, OptCode);

        /// <summary>
        /// Keyed only by OptUserCode. No CommID is passed.
        /// </summary>
        public void HSPR_CostItemOpt_DeleteMain(string OptUserCode)
            => Exec(nameof(HSPR_CostItemOpt_DeleteMain), OptUserCode);

        public DataTable HSPR_CostStandard_Base_Filter(ref DBComTables.Management.TbHSPRCostStandard row)
            => Table(nameof(HSPR_CostStandard_Base_Filter), row);

        /// <summary>
        /// BathSQL is forwarded verbatim to Exec.
        /// </summary>
        public void HSPR_CostStanSetting_Base_AllAudit(string BathSQL)
            => Exec(nameof(HSPR_CostStanSetting_Base_AllAudit), BathSQL);

        /// <summary>
        /// Audit, Cancel and Delete for cost standard settings each take one long IID and differ
        /// only in the name string passed to Exec.
        /// </summary>
        public void HSPR_CostStanSetting_Base_Audit(long IID)
            => Exec(nameof(HSPR_CostStanSetting_Base_Audit), IID);

        public void HSPR_CostStanSetting_Base_Cancel(long IID)
            => Exec(nameof(HSPR_CostStanSetting_Base_Cancel), IID);

        public void HSPR_CostStanSetting_Base_Delete(long IID)
            => Exec(nameof(HSPR_CostStanSetting_Base_Delete), IID);

        public DataTable HSPR_CostStanSetting_Base_Filter(ref DBComTables.Charges.TbHSPRCostStanSetting row)
            => Table(nameof(HSPR_CostStanSetting_Base_Filter), row);

        public void HSPR_CostStanSetting_Base_Insert(ref DBComTables.Charges.TbHSPRCostStanSetting row)
            => Exec(nameof(HSPR_CostStanSetting_Base_Insert), row);

        public void HSPR_CostStanSetting_Base_Update(ref DBComTables.Charges.TbHSPRCostStanSetting row)
            => Exec(nameof(HSPR_CostStanSetting_Base_Update), row);

        /// <summary>
        /// Seven positional arguments, with SQLEx last. CustTypeID and CarparkID are adjacent
        /// longs, and LiveType and ParkArea are adjacent ints, so each pair can be swapped without
        /// a compile error.
        /// </summary>
        public DataTable HSPR_CostStanSetting_RoomSQlFilter(int CommID, long CustTypeID, long CarparkID, int LiveType, int ParkArea, string ParkType, string SQLEx)
            => Table(nameof(HSPR_CostStanSetting_RoomSQlFilter), CommID, CustTypeID, CarparkID, LiveType, ParkArea, ParkType, SQLEx);

        /// <summary>
        /// The first parameter is named Comm but is the same int community value other wrappers
        /// call CommID. CalcBeginDate stays a string.
        /// </summary>
        public void HSPR_CostStanSetting_UpdateCalcBeginDate(int Comm, long CustID, long RoomID, long StanID, long HandID, string CalcBeginDate)
            => Exec(nameof(HSPR_CostStanSetting_UpdateCalcBeginDate), Comm, CustID, RoomID, StanID, HandID, CalcBeginDate);

        public DataTable HSPR_CreditGrade_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_CreditGrade_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public DataTable HSPR_CreditGradeSet_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_CreditGradeSet_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public DataTable HSPR_Customer_Base_Filter(ref DBComTables.House.TbHSPRCustomer row)
            => Table(nameof(HSPR_Customer_Base_Filter), row);

        /// <summary>
        /// Adds a long named Where after the row. Exec receives the row and then that long.
        /// </summary>
        public void HSPR_Customer_Base_TempInsert(ref DBComTables.House.TbHSPRCustomer row, long Where)
            => Exec(nameof(HSPR_Customer_Base_TempInsert), row, Where);

        /// <summary>
        /// IsHis is an int forwarded as given, with no restriction to 0 or 1 here.
        /// </summary>
        public DataTable HSPR_Customer_FilterDebt(int CommID, long CustId, int IsHis)
            => Table(nameof(HSPR_Customer_FilterDebt), CommID, CustId, IsHis);

        public DataTable HSPR_Customer_LiveFilter(ref DBComTables.House.TbHSPRCustomer row)
            => Table(nameof(HSPR_Customer_LiveFilter), row);

        public DataTable HSPR_Customer_LiveHis_Filter(ref DBComTables.House.TbHSPRCustomer row)
            => Table(nameof(HSPR_Customer_LiveHis_Filter), row);

        /// <summary>
        /// The Sql string is forwarded verbatim to Table.
        /// </summary>
        public DataTable HSPR_Customer_SearchCustIDByRoomID(string Sql)
            => Table(nameof(HSPR_Customer_SearchCustIDByRoomID), Sql);

        public void HSPR_Customer_UpdateCustType(int CommID, long CustID, long CustTypeID)
            => Exec(nameof(HSPR_Customer_UpdateCustType), CommID, CustID, CustTypeID);

        /// <summary>
        /// RoomSigns and RoomCount are sent independently. Nothing here checks that the count
        /// matches the content of the string.
        /// </summary>
        public void HSPR_Customer_UpdateRoomSigns(int CommID, long CustID, string RoomSigns, int RoomCount)
            => Exec(nameof(HSPR_Customer_UpdateRoomSigns), CommID, CustID, RoomSigns, RoomCount);

        public DataTable HSPR_CustomerInterests_Filter(ref DBComTables.House.TbHSPRCustomerInterests row)
            => Table(nameof(HSPR_CustomerInterests_Filter), row);

        public DataTable HSPR_CustomerLive_Base_AllFilter(ref DBComTables.House.TbHSPRCustomerLive row)
            => Table(nameof(HSPR_CustomerLive_Base_AllFilter), row);

        public DataTable HSPR_CustomerLive_Base_Filter(ref DBComTables.House.TbHSPRCustomerLive row)
            => Table(nameof(HSPR_CustomerLive_Base_Filter), row);

        public DataTable HSPR_CustomerLive_Base_HisFilter(ref DBComTables.House.TbHSPRCustomerLive row)
            => Table(nameof(HSPR_CustomerLive_Base_HisFilter), row);

        public void HSPR_CustomerLive_Base_Update(ref DBComTables.House.TbHSPRCustomerLive row)
            => Exec(nameof(HSPR_CustomerLive_Base_Update), row);

        /// <summary>
        /// SQLEx sits between CommID and IsHis and is forwarded unchanged.
        /// </summary>
        public DataTable HSPR_CustomerLive_TreeFilter(int CommID, string SQLEx, int IsHis)
            => Table(nameof(HSPR_CustomerLive_TreeFilter), CommID, SQLEx, IsHis);

        /// <summary>
        /// UserCode is an int here, unlike the string user codes in most other wrappers, so callers
        /// must supply a number. The three relet and stay dates and ModifyDate are strings.
        /// </summary>
        public void HSPR_CustomerLive_UpdateDate(long LiveID, string StartDate, string EndDate, string ReletDate, int UserCode, string ModifyDate)
            => Exec(nameof(HSPR_CustomerLive_UpdateDate), LiveID, StartDate, EndDate, ReletDate, UserCode, ModifyDate);

        public DataTable HSPR_CustomerMeter_FilterType(int CommID, int MeterType)
            => Table(nameof(HSPR_CustomerMeter_FilterType), CommID, MeterType);

        /// <summary>
        /// Sends CommID and RoomID only, in that order.
        /// </summary>
        public void HSPR_CustomerMeter_StanUpdate(int CommID, long RoomID)
            => Exec(nameof(HSPR_CustomerMeter_StanUpdate), CommID, RoomID);

        /// <summary>
        /// IsDelLive is an int forwarded unchanged after CustID.
        /// </summary>
        public DataTable HSPR_CustomerRoomSigns_Seach(long CustID, int IsDelLive)
            => Table(nameof(HSPR_CustomerRoomSigns_Seach), CustID, IsDelLive);

        /// <summary>
        /// OldCustTypeID and CustTypeID are adjacent longs. Their order decides which value Exec
        /// treats as old and which as new, and a swap compiles silently.
        /// </summary>
        public void HSPR_CustTypeChange_Ins(int CommID, long CustID, long OldCustTypeID, long CustTypeID, string UserCode)
            => Exec(nameof(HSPR_CustTypeChange_Ins), CommID, CustID, OldCustTypeID, CustTypeID, UserCode);

        public void HSPR_DataTransfer_Base_Delete(long TranID)
            => Exec(nameof(HSPR_DataTransfer_Base_Delete), TranID);

        public DataTable HSPR_DataTransfer_Base_Filter(ref DBComTables.House.TbHSPRDataTransfer row)
            => Table(nameof(HSPR_DataTransfer_Base_Filter), row);

        public void HSPR_DataTransfer_Base_Insert(ref DBComTables.House.TbHSPRDataTransfer row)
            => Exec(nameof(HSPR_DataTransfer_Base_Insert), row);

        public void HSPR_DataTransfer_Base_Update(ref DBComTables.House.TbHSPRDataTransfer row)
            => Exec(nameof(HSPR_DataTransfer_Base_Update), row);

        /// <summary>
        /// Standard paging: both outs are assigned by Page.
        /// </summary>
        public DataTable HSPR_DataTransfer_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_DataTransfer_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void HSPR_Dismantling_Delete(long DismantlingID)
            => Exec(nameof(HSPR_Dismantling_Delete), DismantlingID);

        /// <summary>
        /// IID is typed object, so any value compiles here and reaches Exec without a type check.
        /// </summary>
        public void HSPR_ElegantDemeanor_Delete(object IID)
            => Exec(nameof(HSPR_ElegantDemeanor_Delete), IID);

        public DataTable HSPR_ElegantDemeanor_Filter(ref DBComTables.HSPR.TbHSPRElegantDemeanor row)
            => Table(nameof(HSPR_ElegantDemeanor_Filter), row);

        public void HSPR_ElegantDemeanor_Insert(ref DBComTables.HSPR.TbHSPRElegantDemeanor row)
            => Exec(nameof(HSPR_ElegantDemeanor_Insert), row);

        /// <summary>
        /// Eight positional values, mostly strings. IdList and Flag are free-form text, and
        /// StrCommID is an int despite its prefix.
        /// </summary>
        public void HSPR_EstateCognizance_SaveAllRecords(string Sqlwhere, string StrOpType, string Flag, string IdList, string Creator, string CognizanceDate, int StrCommID, string StrRecordState)
            => Exec(nameof(HSPR_EstateCognizance_SaveAllRecords), Sqlwhere, StrOpType, Flag, IdList, Creator, CognizanceDate, StrCommID, StrRecordState);

        public DataTable HSPR_HandFees_Base_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_HandFees_Base_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void HSPR_HandoverType_Base_Delete(string Code)
            => Exec(nameof(HSPR_HandoverType_Base_Delete), Code);

        public DataTable HSPR_HandoverType_Base_Filter(ref DBComTables.ProHandover.TbHSPRHandoverType row)
            => Table(nameof(HSPR_HandoverType_Base_Filter), row);

        public void HSPR_HandoverType_Base_Insert(ref DBComTables.ProHandover.TbHSPRHandoverType row)
            => Exec(nameof(HSPR_HandoverType_Base_Insert), row);

        public void HSPR_HandoverType_Base_Update(ref DBComTables.ProHandover.TbHSPRHandoverType row)
            => Exec(nameof(HSPR_HandoverType_Base_Update), row);

        /// <summary>
        /// Besides HoldID, three strings go through unchanged, including a time value kept as text.
        /// </summary>
        public void HSPR_Household_Base_Delete(long HoldID, string DeleteHouseHoldReasons, string DeleteHouseHoldBackTime, string DeleteHouseHoldBackUser)
            => Exec(nameof(HSPR_Household_Base_Delete), HoldID, DeleteHouseHoldReasons, DeleteHouseHoldBackTime, DeleteHouseHoldBackUser);

        public DataTable HSPR_Household_Base_Filter(ref DBComTables.House.TbHSPRHousehold row)
            => Table(nameof(HSPR_Household_Base_Filter), row);

        public void HSPR_HousingInsp_Base_Delete(long InspID)
            => Exec(nameof(HSPR_HousingInsp_Base_Delete), InspID);

        public DataTable HSPR_HousingInsp_Base_Filter(ref DBComTables.House.TbHSPRHousingInsp row)
            => Table(nameof(HSPR_HousingInsp_Base_Filter), row);

        public void HSPR_HousingInsp_Base_Insert(ref DBComTables.House.TbHSPRHousingInsp row)
            => Exec(nameof(HSPR_HousingInsp_Base_Insert), row);

        public void HSPR_HousingInsp_Base_Update(ref DBComTables.House.TbHSPRHousingInsp row)
            => Exec(nameof(HSPR_HousingInsp_Base_Update), row);

        public void HSPR_HousingProj_Base_Delete(long ProjID)
            => Exec(nameof(HSPR_HousingProj_Base_Delete), ProjID);

        public DataTable HSPR_HousingProj_Base_Filter(ref DBComTables.House.TbHSPRHousingProj row)
            => Table(nameof(HSPR_HousingProj_Base_Filter), row);

        public void HSPR_HousingProj_Base_Insert(ref DBComTables.House.TbHSPRHousingProj row)
            => Exec(nameof(HSPR_HousingProj_Base_Insert), row);

        public void HSPR_HousingProj_Base_Update(ref DBComTables.House.TbHSPRHousingProj row)
            => Exec(nameof(HSPR_HousingProj_Base_Update), row);

        public DataTable HSPR_HousingProj_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_HousingProj_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// nameof yields the method name exactly as spelled, including the repeated HSPR_ prefix,
        /// and that is the string Exec receives. Step and SNum are ints forwarded unchecked.
        /// </summary>
        public void HSPR_HSPR_FeesDailyRecePaidPrec_UpdateNew(int CommID, int SNum, int Step, string SearchUserCode)
            => Exec(nameof(HSPR_HSPR_FeesDailyRecePaidPrec_UpdateNew), CommID, SNum, Step, SearchUserCode);

        /// <summary>
        /// Same naming pattern as above, without the Step argument.
        /// </summary>
        public void HSPR_HSPR_FeesDailyRecePrec_UpdateNew(int CommID, int SNum, string SearchUserCode)
            => Exec(nameof(HSPR_HSPR_FeesDailyRecePrec_UpdateNew), CommID, SNum, SearchUserCode);

        /// <summary>
        /// DeleteDate is a DateTime and cannot be null; DeleteReasons, DispMan and DeleteUserCode
        /// are strings passed in order.
        /// </summary>
        public void HSPR_IncidentAccept_Delete(long IncidentID, DateTime DeleteDate, string DeleteReasons, string DispMan, string DeleteUserCode)
            => Exec(nameof(HSPR_IncidentAccept_Delete), IncidentID, DeleteDate, DeleteReasons, DispMan, DeleteUserCode);

        public void HSPR_IncidentAccept_EqUpdate(ref DBComTables.HSPR.TbHSPRIncidentAccept row)
            => Exec(nameof(HSPR_IncidentAccept_EqUpdate), row);

        public DataTable HSPR_IncidentAccept_Filter(ref DBComTables.HSPR.TbHSPRIncidentAccept row)
            => Table(nameof(HSPR_IncidentAccept_Filter), row);

        /// <summary>
        /// Returns Key's result as a long, so callers receive a numeric value from this insert.
        /// Most incident inserts here return nothing.
        /// </summary>
        public long HSPR_IncidentAccept_Insert(ref DBComTables.HSPR.TbHSPRIncidentAccept row)
            => Key(nameof(HSPR_IncidentAccept_Insert), row);

        /// <summary>
        /// Ten positional values, eight of them strings. DealSituation, CustComments,
        /// ServiceQuality and ArticlesFacilities sit side by side, so a swap compiles while
        /// changing what Exec receives.
        /// </summary>
        public void HSPR_IncidentAccept_Oral_FastEnd(long IncidentID, int CommID, DateTime MainEndDate, string Signatory, string DealSituation, string CustComments, string ServiceQuality, string ArticlesFacilities, string IncidentMemo, string FinishUser)
            => Exec(nameof(HSPR_IncidentAccept_Oral_FastEnd), IncidentID, CommID, MainEndDate, Signatory, DealSituation, CustComments, ServiceQuality, ArticlesFacilities, IncidentMemo, FinishUser);

        public void HSPR_IncidentAccept_Update(ref DBComTables.HSPR.TbHSPRIncidentAccept row)
            => Exec(nameof(HSPR_IncidentAccept_Update), row);

        public void HSPR_IncidentAccept_UpdateEmergencyDegree(ref DBComTables.HSPR.TbHSPRIncidentAccept row)
            => Exec(nameof(HSPR_IncidentAccept_UpdateEmergencyDegree), row);

        public void HSPR_IncidentAcceptChange_Insert(ref DBComTables.HSPR.TbHSPRIncidentAcceptChange row)
            => Exec(nameof(HSPR_IncidentAcceptChange_Insert), row);

        /// <summary>
        /// Takes CommID first and IncidentID second, the reverse of several incident calls that put
        /// IncidentID first.
        /// </summary>
        public void HSPR_IncidentAcceptDeal_Delete(int CommID, long IncidentID)
            => Exec(nameof(HSPR_IncidentAcceptDeal_Delete), CommID, IncidentID);

        /// <summary>
        /// TyperId is a long between IncidentID and UserCode.
        /// </summary>
        public void HSPR_IncidentAcceptDeal_Insert(int CommID, long IncidentID, long TyperId, string UserCode)
            => Exec(nameof(HSPR_IncidentAcceptDeal_Insert), CommID, IncidentID, TyperId, UserCode);

        public void HSPR_IncidentAcceptObject_Delete(long ObjectID)
            => Exec(nameof(HSPR_IncidentAcceptObject_Delete), ObjectID);

        /// <summary>
        /// Takes the IncidentID rather than the ObjectID that the single Delete above uses.
        /// </summary>
        public void HSPR_IncidentAcceptObject_DeleteALL(long IncidentID)
            => Exec(nameof(HSPR_IncidentAcceptObject_DeleteALL), IncidentID);

        public void HSPR_IncidentAcceptObject_Insert(ref DBComTables.HSPR.TbHSPRIncidentAcceptObject row)
            => Exec(nameof(HSPR_IncidentAcceptObject_Insert), row);

        public DataTable HSPR_IncidentAcceptType_Filter(ref DBComTables.Burst.InsertAccount.TbHSPRIncidentAcceptType row)
            => Table(nameof(HSPR_IncidentAcceptType_Filter), row);

        /// <summary>
        /// Returns Text's string unchanged. DispType is typed object, so any value compiles and is
        /// forwarded without a type check.
        /// </summary>
        public string HSPR_IncidentAssigned_GetCoordinateNum(int CommID, object DispType, string CodeType)
            => Text(nameof(HSPR_IncidentAssigned_GetCoordinateNum), CommID, DispType, CodeType);

        /// <summary>
        /// Update, Update2 and Conversion_Update all take the same ref TbHSPRIncidentAccept row.
        /// Only the name string differs, so picking the wrong one compiles cleanly.
        /// </summary>
        public void HSPR_IncidentAssigned_Update(ref DBComTables.HSPR.TbHSPRIncidentAccept row)
            => Exec(nameof(HSPR_IncidentAssigned_Update), row);

        public void HSPR_IncidentAssigned_Update2(ref DBComTables.HSPR.TbHSPRIncidentAccept row)
            => Exec(nameof(HSPR_IncidentAssigned_Update2), row);

        public void HSPR_IncidentAssignedConversion_Update(ref DBComTables.HSPR.TbHSPRIncidentAccept row)
            => Exec(nameof(HSPR_IncidentAssignedConversion_Update), row);

        /// <summary>
        /// Nine positional values. The last, CloseSituation, is typed object. UserCode and
        /// LastUserCode, and UserName and LastUser, are string pairs whose order must be kept.
        /// </summary>
        public void HSPR_IncidentCancleCut_Update(long IncidentID, int CommidId, string BackReasons, string UserCode, string UserName, DateTime LastTime, string LastUserCode, string LastUser, object CloseSituation)
            => Exec(nameof(HSPR_IncidentCancleCut_Update), IncidentID, CommidId, BackReasons, UserCode, UserName, LastTime, LastUserCode, LastUser, CloseSituation);

        /// <summary>
        /// Same layout as CancleCut above, but ends with an object DealSituation, and nameof gives
        /// this method's own name.
        /// </summary>
        public void HSPR_IncidentCancleFinish_Update(long IncidentID, int CommidId, string BackReasons, string UserCode, string UserName, DateTime LastTime, string LastUserCode, string LastUser, object DealSituation)
            => Exec(nameof(HSPR_IncidentCancleFinish_Update), IncidentID, CommidId, BackReasons, UserCode, UserName, LastTime, LastUserCode, LastUser, DealSituation);

        public void HSPR_IncidentCloseDeal_Update(ref DBComTables.HSPR.TbHSPRIncidentAccept row)
            => Exec(nameof(HSPR_IncidentCloseDeal_Update), row);

        public void HSPR_IncidentCoordinate_Insert(ref DBComTables.HSPR.TbHSPRIncidentCoordinate row)
            => Exec(nameof(HSPR_IncidentCoordinate_Insert), row);

        public void HSPR_IncidentCrew_Delete(long CrewID)
            => Exec(nameof(HSPR_IncidentCrew_Delete), CrewID);

        public void HSPR_IncidentCrew_Insert(ref DBComTables.HSPR.TbHSPRIncidentCrew row)
            => Exec(nameof(HSPR_IncidentCrew_Insert), row);

        public void HSPR_IncidentCrew_Update(ref DBComTables.HSPR.TbHSPRIncidentCrew row)
            => Exec(nameof(HSPR_IncidentCrew_Update), row);

        public void HSPR_IncidentCrewType_Delete(long TypeID)
            => Exec(nameof(HSPR_IncidentCrewType_Delete), TypeID);

        public DataTable HSPR_IncidentCrewType_Filter(ref DBComTables.HSPR.TbHSPRIncidentCrewType row)
            => Table(nameof(HSPR_IncidentCrewType_Filter), row);

        public void HSPR_IncidentCrewType_Insert(ref DBComTables.HSPR.TbHSPRIncidentCrewType row)
            => Exec(nameof(HSPR_IncidentCrewType_Insert), row);

        public void HSPR_IncidentCrewType_Update(ref DBComTables.HSPR.TbHSPRIncidentCrewType row)
            => Exec(nameof(HSPR_IncidentCrewType_Update), row);

        /// <summary>
        /// Update and Update1 take the same row type and differ only in the name string passed to
        /// Exec.
        /// </summary>
        public void HSPR_IncidentDeal_Update(ref DBComTables.HSPR.TbHSPRIncidentAccept row)
            => Exec(nameof(HSPR_IncidentDeal_Update), row);

        public void HSPR_IncidentDeal_Update1(ref DBComTables.HSPR.TbHSPRIncidentAccept row)
            => Exec(nameof(HSPR_IncidentDeal_Update1), row);

        public void HSPR_IncidentLocation_Delete(long LocationID)
            => Exec(nameof(HSPR_IncidentLocation_Delete), LocationID);

        public void HSPR_IncidentLocation_Insert(ref DBComTables.HSPR.TbHSPRIncidentLocation row)
            => Exec(nameof(HSPR_IncidentLocation_Insert), row);

        public void HSPR_IncidentLocation_Update(ref DBComTables.HSPR.TbHSPRIncidentLocation row)
            => Exec(nameof(HSPR_IncidentLocation_Update), row);

        public void HSPR_IncidentObject_Insert(ref DBComTables.HSPR.TbHSPRIncidentObject row)
            => Exec(nameof(HSPR_IncidentObject_Insert), row);

        public void HSPR_IncidentObject_Update(ref DBComTables.HSPR.TbHSPRIncidentObject row)
            => Exec(nameof(HSPR_IncidentObject_Update), row);

        /// <summary>
        /// Standard paging for phrases. The counts come back through Page.
        /// </summary>
        public DataTable HSPR_IncidentPhrases_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_IncidentPhrases_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void HSPR_IncidentPhrases_Delete(long IncidentContentID)
            => Exec(nameof(HSPR_IncidentPhrases_Delete), IncidentContentID);

        public void HSPR_IncidentPhrases_Insert(ref DBComTables.HSPR.TbHSPRIncidentPhrases row)
            => Exec(nameof(HSPR_IncidentPhrases_Insert), row);

        public void HSPR_IncidentRegional_Delete(long RegionalID)
            => Exec(nameof(HSPR_IncidentRegional_Delete), RegionalID);

        public DataTable HSPR_IncidentRegional_Filter(ref DBComTables.HSPR.TbHSPRIncidentRegional row)
            => Table(nameof(HSPR_IncidentRegional_Filter), row);

        public void HSPR_IncidentRegional_Insert(ref DBComTables.HSPR.TbHSPRIncidentRegional row)
            => Exec(nameof(HSPR_IncidentRegional_Insert), row);

        public void HSPR_IncidentRegional_Update(ref DBComTables.HSPR.TbHSPRIncidentRegional row)
            => Exec(nameof(HSPR_IncidentRegional_Update), row);

        public void HSPR_IncidentRemindersInfo_Insert(ref DBComTables.HSPR.TbHSPRIncidentRemindersInfo row)
            => Exec(nameof(HSPR_IncidentRemindersInfo_Insert), row);

        public void HSPR_IncidentRemindersInfo_Update(ref DBComTables.HSPR.TbHSPRIncidentRemindersInfo row)
            => Exec(nameof(HSPR_IncidentRemindersInfo_Update), row);

        /// <summary>
        /// TmpIID is the long forwarded alone to Exec.
        /// </summary>
        public void HSPR_IncidentReply_Delete(long TmpIID)
            => Exec(nameof(HSPR_IncidentReply_Delete), TmpIID);

        public DataTable HSPR_IncidentReply_Filter(ref DBComTables.HSPR.TbHSPRIncidentReply row)
            => Table(nameof(HSPR_IncidentReply_Filter), row);

        /// <summary>
        /// Uses Key and returns its value as a long, unlike the other reply calls, which return
        /// nothing.
        /// </summary>
        public long HSPR_IncidentReply_Insert(ref DBComTables.HSPR.TbHSPRIncidentReply row)
            => Key(nameof(HSPR_IncidentReply_Insert), row);

        public void HSPR_IncidentReply_ResultUpdate(ref DBComTables.HSPR.TbHSPRIncidentReply row)
            => Exec(nameof(HSPR_IncidentReply_ResultUpdate), row);

        public void HSPR_IncidentReply_Update(ref DBComTables.HSPR.TbHSPRIncidentReply row)
            => Exec(nameof(HSPR_IncidentReply_Update), row);

        /// <summary>
        /// Iid is typed object while ReplyMemo is a string. The object parameter accepts any value
        /// at compile time.
        /// </summary>
        public void HSPR_IncidentReply_UpdateMemo(object Iid, string ReplyMemo)
            => Exec(nameof(HSPR_IncidentReply_UpdateMemo), Iid, ReplyMemo);

        public DataTable HSPR_IncidentType_Filter(ref DBComTables.HSPR.TbHSPRIncidentType row)
            => Table(nameof(HSPR_IncidentType_Filter), row);

        /// <summary>
        /// CorpTypeID is object-typed, like its ProcessPost counterpart below.
        /// </summary>
        public void HSPR_IncidentTypeAssignedPost_Delete(object CorpTypeID)
            => Exec(nameof(HSPR_IncidentTypeAssignedPost_Delete), CorpTypeID);

        public DataTable HSPR_IncidentTypeAssignedPost_Filter(ref DBComTables.HSPR.TbHSPRIncidentTypeAssignedPost row)
            => Table(nameof(HSPR_IncidentTypeAssignedPost_Filter), row);

        public void HSPR_IncidentTypeAssignedPost_Insert(ref DBComTables.HSPR.TbHSPRIncidentTypeAssignedPost row)
            => Exec(nameof(HSPR_IncidentTypeAssignedPost_Insert), row);

        public void HSPR_IncidentTypeProcessPost_Delete(object CorpTypeID)
            => Exec(nameof(HSPR_IncidentTypeProcessPost_Delete), CorpTypeID);

        public DataTable HSPR_IncidentTypeProcessPost_Filter(ref DBComTables.HSPR.TbHSPRIncidentTypeProcessPost row)
            => Table(nameof(HSPR_IncidentTypeProcessPost_Filter), row);

        public void HSPR_IncidentTypeProcessPost_Insert(ref DBComTables.HSPR.TbHSPRIncidentTypeProcessPost row)
            => Exec(nameof(HSPR_IncidentTypeProcessPost_Insert), row);

        public void HSPR_IncidentTypeWarning_Delete(long WarningID)
            => Exec(nameof(HSPR_IncidentTypeWarning_Delete), WarningID);

        /// <summary>
        /// Returns the long from Key. The WarningRule calls below take a long ID, but nothing here
        /// ties that ID to this result.
        /// </summary>
        public long HSPR_IncidentTypeWarning_Insert(ref DBComTables.HSPR.TbHSPRIncidentTypeWarning row)
            => Key(nameof(HSPR_IncidentTypeWarning_Insert), row);

        /// <summary>
        /// Takes one long ID and forwards it to Exec.
        /// </summary>
        public void HSPR_IncidentTypeWarningRule_DeleteALL(long ID)
            => Exec(nameof(HSPR_IncidentTypeWarningRule_DeleteALL), ID);

        public void HSPR_IncidentTypeWarningRule_Insert(ref DBComTables.HSPR.TbHSPRIncidentTypeWarningRule row)
            => Exec(nameof(HSPR_IncidentTypeWarningRule_Insert), row);

        public void HSPR_IncidentUpdateDispManUserCode(long IncidentID, int CommID, string DispMan, string UserCode)
            => Exec(nameof(HSPR_IncidentUpdateDispManUserCode), IncidentID, CommID, DispMan, UserCode);

        /// <summary>
        /// The single string Oaadd is forwarded to Table unchanged.
        /// </summary>
        public DataTable HSPR_IncidentWarningPush_Filter(string Oaadd)
            => Table(nameof(HSPR_IncidentWarningPush_Filter), Oaadd);

        public void HSPR_LeaseContract_Base_Delete(long ContID)
            => Exec(nameof(HSPR_LeaseContract_Base_Delete), ContID);

        public DataTable HSPR_LeaseContract_Base_Filter(ref DBComTables.HSPR.TbHSPRLeaseContract row)
            => Table(nameof(HSPR_LeaseContract_Base_Filter), row);

        /// <summary>
        /// Negated: true when Exists reports nothing for ContID. FilterAuditing below is not
        /// negated, so the two boolean results for the same ContID read in opposite senses.
        /// </summary>
        public bool HSPR_LeaseContract_CheckDel_Fee(long ContID)
            => !Exists(nameof(HSPR_LeaseContract_CheckDel_Fee), ContID);

        /// <summary>
        /// Returns Exists directly. True here means a match was reported, the opposite convention
        /// from CheckDel_Fee above.
        /// </summary>
        public bool HSPR_LeaseContract_FilterAuditing(long ContID)
            => Exists(nameof(HSPR_LeaseContract_FilterAuditing), ContID);

        /// <summary>
        /// Eight positional values. CustIDString is typed long, and StartDate, EndDate and
        /// ReletDate are strings whose order must match the declaration.
        /// </summary>
        public void HSPR_LeaseContract_ReletDetailInsert(int CommID, long LeaseCotID, long RoomID, long CustIDString, string StartDate, string EndDate, string ReletDate, string UserCode)
            => Exec(nameof(HSPR_LeaseContract_ReletDetailInsert), CommID, LeaseCotID, RoomID, CustIDString, StartDate, EndDate, ReletDate, UserCode);

        public DataTable HSPR_LeaseContract_RoomSignsSeach(long ContID, int IsDelLive)
            => Table(nameof(HSPR_LeaseContract_RoomSignsSeach), ContID, IsDelLive);

        public void HSPR_LeaseContract_SubmitAudit(int CommID, long ContID)
            => Exec(nameof(HSPR_LeaseContract_SubmitAudit), CommID, ContID);

        /// <summary>
        /// RoomSigns and RoomCount are sent separately, as in the customer variant, with no
        /// consistency check between them.
        /// </summary>
        public void HSPR_LeaseContract_UpdateRoomSigns(int CommID, long ContID, string RoomSigns, int RoomCount)
            => Exec(nameof(HSPR_LeaseContract_UpdateRoomSigns), CommID, ContID, RoomSigns, RoomCount);

        /// <summary>
        /// IsAudit is an int forwarded unchanged. AuditDate is a DateTime, so it cannot be null.
        /// </summary>
        public void HSPR_LeaseContractNew_Audit(long ContID, int IsAudit, string UserCode, DateTime AuditDate)
            => Exec(nameof(HSPR_LeaseContractNew_Audit), ContID, IsAudit, UserCode, AuditDate);

        public DataTable HSPR_LeaseContractSetting_Base_Filter(ref DBComTables.HSPR.TbHSPRLeaseContractSetting row)
            => Table(nameof(HSPR_LeaseContractSetting_Base_Filter), row);

        public DataTable HSPR_LeaseDeductSetting_Base_Filter(ref DBComTables.HSPR.TbHSPRLeaseDeductSetting row)
            => Table(nameof(HSPR_LeaseDeductSetting_Base_Filter), row);

        public DataTable HSPR_LeaseDeductSettingCondition_Base_Filter(ref DBComTables.Customer.TbHSPRLeaseDeductSettingCondition row)
            => Table(nameof(HSPR_LeaseDeductSettingCondition_Base_Filter), row);

        public void HSPR_LeaseEngage_Base_Delete(long EngageID)
            => Exec(nameof(HSPR_LeaseEngage_Base_Delete), EngageID);

        /// <summary>
        /// Each parameter carries a 1 suffix. BDate1 and EDate1 are adjacent DateTime values, so
        /// their order must be kept.
        /// </summary>
        public DataTable HSPR_LeaseEngage_FilterMonth(int CommID1, DateTime BDate1, DateTime EDate1, long ContID1)
            => Table(nameof(HSPR_LeaseEngage_FilterMonth), CommID1, BDate1, EDate1, ContID1);

        public void HSPR_LeaseEngageCalculate_Base_Delete(long CalculateID)
            => Exec(nameof(HSPR_LeaseEngageCalculate_Base_Delete), CalculateID);

        public DataTable HSPR_LeaseEngageCalculate_Base_Filter(ref DBComTables.Customer.TbHSPRLeaseEngageCalculate row)
            => Table(nameof(HSPR_LeaseEngageCalculate_Base_Filter), row);

        /// <summary>
        /// The FeesDebtsCutSearch wrappers largely share the leading CommID, UserCode, BeginDate,
        /// EndDate, CutDate and FeesDateType arguments, with the dates as strings. Nothing in these
        /// wrappers enforces an order among the calls, so any required sequence has to be kept by
        /// callers.
        /// </summary>
        public void HSPR_New_FeesDebtsCutSearch_AdvancePaidUpdate(int CommID, string UserCode, string BeginDate, string EndDate, string CutDate, int FeesDateType)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearch_AdvancePaidUpdate), CommID, UserCode, BeginDate, EndDate, CutDate, FeesDateType);

        /// <summary>
        /// Takes only UserCode and ViewFlag, with no CommID or dates.
        /// </summary>
        public void HSPR_New_FeesDebtsCutSearch_End(string UserCode, string ViewFlag)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearch_End), UserCode, ViewFlag);

        /// <summary>
        /// Adds StatDate as a seventh string after FeesDateType.
        /// </summary>
        public void HSPR_New_FeesDebtsCutSearch_InitDueFees(int CommID, string UserCode, string BeginDate, string EndDate, string CutDate, int FeesDateType, string StatDate)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearch_InitDueFees), CommID, UserCode, BeginDate, EndDate, CutDate, FeesDateType, StatDate);

        /// <summary>
        /// The four Offset wrappers add an int Step after FeesDateType. They forward it unchanged,
        /// so Step 0 and negative values reach Exec as they are.
        /// </summary>
        public void HSPR_New_FeesDebtsCutSearch_OffsetPreDelUpdate(int CommID, string UserCode, string BeginDate, string EndDate, string CutDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearch_OffsetPreDelUpdate), CommID, UserCode, BeginDate, EndDate, CutDate, FeesDateType, Step);

        public void HSPR_New_FeesDebtsCutSearch_OffsetPreUpdate(int CommID, string UserCode, string BeginDate, string EndDate, string CutDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearch_OffsetPreUpdate), CommID, UserCode, BeginDate, EndDate, CutDate, FeesDateType, Step);

        public void HSPR_New_FeesDebtsCutSearch_OffsetWaivDelUpdate(int CommID, string UserCode, string BeginDate, string EndDate, string CutDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearch_OffsetWaivDelUpdate), CommID, UserCode, BeginDate, EndDate, CutDate, FeesDateType, Step);

        public void HSPR_New_FeesDebtsCutSearch_OffsetWaivUpdate(int CommID, string UserCode, string BeginDate, string EndDate, string CutDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearch_OffsetWaivUpdate), CommID, UserCode, BeginDate, EndDate, CutDate, FeesDateType, Step);

        public void HSPR_New_FeesDebtsCutSearch_PaidUpdate(int CommID, string UserCode, string BeginDate, string EndDate, string CutDate, int FeesDateType)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearch_PaidUpdate), CommID, UserCode, BeginDate, EndDate, CutDate, FeesDateType);

        public void HSPR_New_FeesDebtsCutSearch_PrecPaidUpdate(int CommID, string UserCode, string BeginDate, string EndDate, string CutDate, int FeesDateType)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearch_PrecPaidUpdate), CommID, UserCode, BeginDate, EndDate, CutDate, FeesDateType);

        public void HSPR_New_FeesDebtsCutSearch_RoomStateUpdate(int CommID, string UserCode, string BeginDate, string EndDate, string CutDate, int FeesDateType)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearch_RoomStateUpdate), CommID, UserCode, BeginDate, EndDate, CutDate, FeesDateType);

        /// <summary>
        /// row defaults to null, so callers may omit it, and Exec then receives a null second
        /// argument. Unlike most row parameters here, this one is not ref.
        /// </summary>
        public void HSPR_New_FeesDebtsCutSearch_Run(string UserCode, DBComTables.House.HSPR_New_FeesDebtsCutSearch_Param row = null)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearch_Run), UserCode, row);

        public void HSPR_New_FeesDebtsCutSearch_UpdateStatist(int CommID, string UserCode, string BeginDate, string EndDate, string CutDate)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearch_UpdateStatist), CommID, UserCode, BeginDate, EndDate, CutDate);

        /// <summary>
        /// The Nine-suffixed calls carry no date range. Most take CommID and UserCode, and the
        /// Nine_End wrapper takes only UserCode.
        /// </summary>
        public void HSPR_New_FeesDebtsCutSearchNine_DeleteMain(int CommID, string UserCode)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearchNine_DeleteMain), CommID, UserCode);

        public void HSPR_New_FeesDebtsCutSearchNine_End(string UserCode)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearchNine_End), UserCode);

        /// <summary>
        /// RoomStates and CorpCostIDs are single strings, forwarded as written.
        /// </summary>
        public void HSPR_New_FeesDebtsCutSearchNine_InsInitFees(int CommID, string UserCode, string RoomStates, string CorpCostIDs)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearchNine_InsInitFees), CommID, UserCode, RoomStates, CorpCostIDs);

        public void HSPR_New_FeesDebtsCutSearchNine_UpdateStatist(int CommID, string UserCode)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearchNine_UpdateStatist), CommID, UserCode);

        public void HSPR_New_FeesDebtsCutSearchNine_Year_Update(int CommID, string UserCode, string RoomStates, string CorpCostIDs)
            => Exec(nameof(HSPR_New_FeesDebtsCutSearchNine_Year_Update), CommID, UserCode, RoomStates, CorpCostIDs);

        /// <summary>
        /// Standard paging.
        /// </summary>
        public DataTable HSPR_NTW_Buss_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_NTW_Buss_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public DataTable HSPR_NTW_Order_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_NTW_Order_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public DataTable HSPR_OffsetPreDetail_Base_Filter(ref DBComTables.Charges.TbHSPROffsetPreDetail row)
            => Table(nameof(HSPR_OffsetPreDetail_Base_Filter), row);

        /// <summary>
        /// Passes UserCode with the ParkID, unlike most deletes, which take an id alone.
        /// </summary>
        public void HSPR_Parking_Base_Delete(long ParkID, string UserCode)
            => Exec(nameof(HSPR_Parking_Base_Delete), ParkID, UserCode);

        /// <summary>
        /// Both this and HSPR_Parking_Insert take the same ref row type and return Key's long. Only
        /// the name string sent to Key differs.
        /// </summary>
        public long HSPR_Parking_Base_Insert(ref DBComTables.HSPR.TbHSPRParking row)
            => Key(nameof(HSPR_Parking_Base_Insert), row);

        /// <summary>
        /// ChargeCycle and UserCode follow the row, so Exec receives three values.
        /// </summary>
        public void HSPR_Parking_Base_Update(ref DBComTables.HSPR.TbHSPRParking row, int ChargeCycle, string UserCode)
            => Exec(nameof(HSPR_Parking_Base_Update), row, ChargeCycle, UserCode);

        /// <summary>
        /// CommID and ParkID are typed object here, so values of any type compile. ContSubDate and
        /// ActualSubDate are strings.
        /// </summary>
        public void HSPR_Parking_Base_Update_ContSub_Actual_Date(object CommID, object ParkID, string ContSubDate, string ActualSubDate)
            => Exec(nameof(HSPR_Parking_Base_Update_ContSub_Actual_Date), CommID, ParkID, ContSubDate, ActualSubDate);

        /// <summary>
        /// Five positional values. ParkID, CustID and RoomID are adjacent longs, so a swap compiles
        /// silently.
        /// </summary>
        public void HSPR_Parking_Base_Update_Tmp(int CommID, long ParkID, long CustID, long RoomID, string PropertyRight)
            => Exec(nameof(HSPR_Parking_Base_Update_Tmp), CommID, ParkID, CustID, RoomID, PropertyRight);

        public long HSPR_Parking_Insert(ref DBComTables.HSPR.TbHSPRParking row)
            => Key(nameof(HSPR_Parking_Insert), row);

        public void HSPR_Parking_UpdateResideType(long ParkID, int NewResideType)
            => Exec(nameof(HSPR_Parking_UpdateResideType), ParkID, NewResideType);

        public void HSPR_ParkingCancel_Base_Insert(ref DBComTables.HSPR.TbHSPRParkingCancel row)
            => Exec(nameof(HSPR_ParkingCancel_Base_Insert), row);

        public void HSPR_ParkingCarSignHand_Delete(long CarSignID)
            => Exec(nameof(HSPR_ParkingCarSignHand_Delete), CarSignID);

        /// <summary>
        /// Parkid, StanID and PayType are forwarded in that order, and none of them is checked.
        /// </summary>
        public void HSPR_ParkingCostSetting(long Parkid, long StanID, int PayType)
            => Exec(nameof(HSPR_ParkingCostSetting), Parkid, StanID, PayType);

        public DataTable HSPR_ParkingHand_Base_Filter(ref DBComTables.HSPR.TbHSPRParkingHand row)
            => Table(nameof(HSPR_ParkingHand_Base_Filter), row);

        /// <summary>
        /// Both ints come after the row. The third value is PayType here but IsAudit in the Update
        /// below, so the two calls are not interchangeable despite matching types.
        /// </summary>
        public void HSPR_ParkingHand_Base_Insert(ref DBComTables.HSPR.TbHSPRParkingHand row, int ChargeCycle, int PayType)
            => Exec(nameof(HSPR_ParkingHand_Base_Insert), row, ChargeCycle, PayType);

        public void HSPR_ParkingHand_Base_Update(ref DBComTables.HSPR.TbHSPRParkingHand row, int ChargeCycle, int IsAudit)
            => Exec(nameof(HSPR_ParkingHand_Base_Update), row, ChargeCycle, IsAudit);

        /// <summary>
        /// Seventeen positional values, sixteen of them strings after HandID. Any two adjacent
        /// strings, such as BankName and BankCode, can be swapped without a compile error, changing
        /// what Exec stores.
        /// </summary>
        public void HSPR_ParkingHand_UpdateBank(long HandID, string BankName, string BankCode, string BankProvince, string BankCity, string DelegateUnitCode, string DateSigning, string BusinessTypes, string BankNo, string BankInfo, string BankIDs, string BankAgreement, string BankAccount, string BankPaperName, string BankPaperCode, string BankMobilePhone, string BankCustCode)
            => Exec(nameof(HSPR_ParkingHand_UpdateBank), HandID, BankName, BankCode, BankProvince, BankCity, DelegateUnitCode, DateSigning, BusinessTypes, BankNo, BankInfo, BankIDs, BankAgreement, BankAccount, BankPaperName, BankPaperCode, BankMobilePhone, BankCustCode);

        public void HSPR_ParkingLendCancel_Base_Insert(ref DBComTables.HSPR.TbHSPRParkingLendCancel row)
            => Exec(nameof(HSPR_ParkingLendCancel_Base_Insert), row);

        /// <summary>
        /// SQLEx is forwarded verbatim to Table.
        /// </summary>
        public DataTable HSPR_ParkingSel_Base_Filter(string SQLEx)
            => Table(nameof(HSPR_ParkingSel_Base_Filter), SQLEx);

        /// <summary>
        /// The parameter named ParkingTypeID is the long forwarded alone.
        /// </summary>
        public void HSPR_ParkingSpaces_Delete(long ParkingTypeID)
            => Exec(nameof(HSPR_ParkingSpaces_Delete), ParkingTypeID);

        public DataTable HSPR_ParkingSpaces_Filter(ref DBComTables.KernelDev.TbHSPRParkingSpaces row)
            => Table(nameof(HSPR_ParkingSpaces_Filter), row);

        public void HSPR_ParkingSpaces_Insert(ref DBComTables.KernelDev.TbHSPRParkingSpaces row)
            => Exec(nameof(HSPR_ParkingSpaces_Insert), row);

        public void HSPR_ParkingSpaces_Update(ref DBComTables.KernelDev.TbHSPRParkingSpaces row)
            => Exec(nameof(HSPR_ParkingSpaces_Update), row);

        /// <summary>
        /// Standard paging.
        /// </summary>
        public DataTable HSPR_PreCosts_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_PreCosts_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public DataTable HSPR_PreCostsFees_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_PreCostsFees_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void HSPR_PrecRefundAudit_Delete(long RefundID)
            => Exec(nameof(HSPR_PrecRefundAudit_Delete), RefundID);

        public DataTable HSPR_PrecRefundAudit_Filter(ref DBComTables.Charges.TbHSPRPrecRefundAudit row)
            => Table(nameof(HSPR_PrecRefundAudit_Filter), row);

        /// <summary>
        /// Returns Key's value as a long.
        /// </summary>
        public long HSPR_PrecRefundAudit_Insert(ref DBComTables.Charges.TbHSPRPrecRefundAudit row)
            => Key(nameof(HSPR_PrecRefundAudit_Insert), row);

        /// <summary>
        /// ResideType is an int key here, unlike the long ids of most deletes.
        /// </summary>
        public void HSPR_PropertyResideType_Base_Delete(int ResideType)
            => Exec(nameof(HSPR_PropertyResideType_Base_Delete), ResideType);

        public void HSPR_PropertyResideType_Base_Insert(ref DBComTables.CommittedCharges.TbHSPRPropertyResideType row)
            => Exec(nameof(HSPR_PropertyResideType_Base_Insert), row);

        public void HSPR_PropertyResideType_Base_Update(ref DBComTables.CommittedCharges.TbHSPRPropertyResideType row)
            => Exec(nameof(HSPR_PropertyResideType_Base_Update), row);

        /// <summary>
        /// SetID is an int key, forwarded alone.
        /// </summary>
        public void HSPR_PropertyRightTaxSet_Base_Delete(int SetID)
            => Exec(nameof(HSPR_PropertyRightTaxSet_Base_Delete), SetID);

        public void HSPR_PropertyRightTaxSet_Base_Insert(ref DBComTables.Customer.TbHSPRPropertyRightTaxSet row)
            => Exec(nameof(HSPR_PropertyRightTaxSet_Base_Insert), row);

        public void HSPR_PropertyRightTaxSet_Base_Update(ref DBComTables.Customer.TbHSPRPropertyRightTaxSet row)
            => Exec(nameof(HSPR_PropertyRightTaxSet_Base_Update), row);

        /// <summary>
        /// Not negated: true is whatever Exists reports. Date and Date2 are strings, unparsed.
        /// </summary>
        public bool HSPR_RecknoFees_Check(int CommID, string Date, string Date2)
            => Exists(nameof(HSPR_RecknoFees_Check), CommID, Date, Date2);

        public void HSPR_RefundFees_Base_Delete(long RefundID)
            => Exec(nameof(HSPR_RefundFees_Base_Delete), RefundID);

        public DataTable HSPR_RefundFees_Base_Filter(ref DBComTables.Charges.TbHSPRRefundFees row)
            => Table(nameof(HSPR_RefundFees_Base_Filter), row);

        /// <summary>
        /// Returns Key's long result, which has the same type as the RefundID that the Delete above
        /// takes.
        /// </summary>
        public long HSPR_RefundFees_Base_Insert(ref DBComTables.Charges.TbHSPRRefundFees row)
            => Key(nameof(HSPR_RefundFees_Base_Insert), row);

        /// <summary>
        /// Iid comes second, after CommID. IsAudit is last and is forwarded as given.
        /// </summary>
        public void HSPR_RefundFees_UpdateAudit(int CommID, long Iid, string UserCode, string Roles, int IsAudit)
            => Exec(nameof(HSPR_RefundFees_UpdateAudit), CommID, Iid, UserCode, Roles, IsAudit);

        /// <summary>
        /// Eight positional values. RateCustID and RateRoomID are adjacent longs, and BillsSignID
        /// and CostIDsID are strings despite their Id suffixes.
        /// </summary>
        public DataTable HSPR_RefundFeesDetail_Cre(int CommID, long RateCustID, long RateRoomID, string BillsSignID, string BeginDate, string EndDate, string CostIDsID, int BusinessType)
            => Table(nameof(HSPR_RefundFeesDetail_Cre), CommID, RateCustID, RateRoomID, BillsSignID, BeginDate, EndDate, CostIDsID, BusinessType);

        public void HSPR_Region_Base_Delete(long ID)
            => Exec(nameof(HSPR_Region_Base_Delete), ID);

        public DataTable HSPR_Region_Base_Filter(ref DBComTables.House.TbHSPRRegion row)
            => Table(nameof(HSPR_Region_Base_Filter), row);

        public void HSPR_Region_Base_Insert(ref DBComTables.House.TbHSPRRegion row)
            => Exec(nameof(HSPR_Region_Base_Insert), row);

        public void HSPR_Region_Base_Update(ref DBComTables.House.TbHSPRRegion row)
            => Exec(nameof(HSPR_Region_Base_Update), row);

        /// <summary>
        /// Ids is a single long value.
        /// </summary>
        public void HSPR_RenoCust_Base_Delete(long Ids)
            => Exec(nameof(HSPR_RenoCust_Base_Delete), Ids);

        public DataTable HSPR_RenoCust_Base_Filter(ref DBComTables.HSPR.TbHSPRRenoCust row)
            => Table(nameof(HSPR_RenoCust_Base_Filter), row);

        /// <summary>
        /// The AcceptDelete and AuditDelete calls take int ids, narrower than the long ids used
        /// across most of this class.
        /// </summary>
        public void HSPR_RenoCustAccept_Base_Delete(int IID)
            => Exec(nameof(HSPR_RenoCustAccept_Base_Delete), IID);

        public void HSPR_RenoCustAudit_Base_Delete(int Id)
            => Exec(nameof(HSPR_RenoCustAudit_Base_Delete), Id);

        /// <summary>
        /// Filter is forwarded verbatim to Table.
        /// </summary>
        public DataTable HSPR_Room_AllFilter(string Filter)
            => Table(nameof(HSPR_Room_AllFilter), Filter);

        public DataTable HSPR_Room_Base_Filter(ref DBComTables.House.TbHSPRRoom row)
            => Table(nameof(HSPR_Room_Base_Filter), row);

        public DataTable HSPR_Room_NewTreeCheckFilter(int CommID, string BuildSNums)
            => Table(nameof(HSPR_Room_NewTreeCheckFilter), CommID, BuildSNums);

        /// <summary>
        /// Takes a single int BuildSNum, while the NewTreeCheckFilter above takes a string
        /// BuildSNums.
        /// </summary>
        public DataTable HSPR_Room_TreeCheckFilter(int CommID, int BuildSNum)
            => Table(nameof(HSPR_Room_TreeCheckFilter), CommID, BuildSNum);

        /// <summary>
        /// FieldValue is a long and follows UpRoomID.
        /// </summary>
        public void HSPR_Room_UpdateChargeType(long UpRoomID, long FieldValue)
            => Exec(nameof(HSPR_Room_UpdateChargeType), UpRoomID, FieldValue);

        public void HSPR_Room_UpdateResideType(long RoomID, int NewResideType)
            => Exec(nameof(HSPR_Room_UpdateResideType), RoomID, NewResideType);

        /// <summary>
        /// The only argument is RoomID, which suggests it works on all adjunct rows for that room
        /// at once.
        /// </summary>
        public void HSPR_RoomAdjunct_Base_DeleteMain(long RoomID)
            => Exec(nameof(HSPR_RoomAdjunct_Base_DeleteMain), RoomID);

        /// <summary>
        /// Takes the row without ref, so callers may pass any expression of that type, not only a
        /// variable.
        /// </summary>
        public void HSPR_RoomAdjunct_Base_Insert(DBComTables.House.TbHSPRRoomAdjunct row)
            => Exec(nameof(HSPR_RoomAdjunct_Base_Insert), row);

        public void HSPR_RoomRentalSetting_Insert(ref DBComTables.HSPR.TbHSPRRoomRentalSetting row)
            => Exec(nameof(HSPR_RoomRentalSetting_Insert), row);

        public void HSPR_RoomState_Delete(int RoomState)
            => Exec(nameof(HSPR_RoomState_Delete), RoomState);

        /// <summary>
        /// Sends only the name string. The cast narrows Key's result, which other wrappers return
        /// as long, to int, so a value outside the int range cannot come back unchanged; depending
        /// on the checked context it wraps or throws.
        /// </summary>
        public int HSPR_RoomState_GetMaxNum()
            => (int)Key(nameof(HSPR_RoomState_GetMaxNum));

        public void HSPR_RoomState_Insert(ref DBComTables.House.TbHSPRRoomState row)
            => Exec(nameof(HSPR_RoomState_Insert), row);

        /// <summary>
        /// Narrows Key's result to int like GetMaxNum, with the same range limit. ChangeDate is a
        /// DateTime and cannot be null; ChageMemo is forwarded as spelled.
        /// </summary>
        public int HSPR_RoomState_InsUpdate(int CommID, long RoomID, int NewRoomState, string UserCode, string ChageMemo, DateTime ChangeDate)
            => (int)Key(nameof(HSPR_RoomState_InsUpdate), CommID, RoomID, NewRoomState, UserCode, ChageMemo, ChangeDate);

        public void HSPR_RoomState_Update(ref DBComTables.House.TbHSPRRoomState row)
            => Exec(nameof(HSPR_RoomState_Update), row);

        /// <summary>
        /// The Insert takes its row without ref, but the matching Update below takes one by ref.
        /// </summary>
        public void HSPR_RoomStateComm_Insert(DBComTables.House.TbHSPRRoomStateComm row)
            => Exec(nameof(HSPR_RoomStateComm_Insert), row);

        public void HSPR_RoomStateComm_Update(ref DBComTables.House.TbHSPRRoomStateComm row)
            => Exec(nameof(HSPR_RoomStateComm_Update), row);

        public void HSPR_ServPerson_Base_Delete(long PersonID)
            => Exec(nameof(HSPR_ServPerson_Base_Delete), PersonID);

        public void HSPR_ServPerson_Base_Insert(ref DBComTables.BasicInfo.TbHSPRServPerson row)
            => Exec(nameof(HSPR_ServPerson_Base_Insert), row);

        public void HSPR_ServPerson_Base_Update(ref DBComTables.BasicInfo.TbHSPRServPerson row)
            => Exec(nameof(HSPR_ServPerson_Base_Update), row);

        public void HSPR_WatchArrangements_Delete(long WatchID)
            => Exec(nameof(HSPR_WatchArrangements_Delete), WatchID);

        public void HSPR_WatchArrangements_Insert(ref DBComTables.HSPR.TbHSPRWatchArrangements row)
            => Exec(nameof(HSPR_WatchArrangements_Insert), row);

        public void HSPR_WatchArrangements_Update(ref DBComTables.HSPR.TbHSPRWatchArrangements row)
            => Exec(nameof(HSPR_WatchArrangements_Update), row);

        /// <summary>
        /// nameof gives a string starting with Proc_, unlike the HSPR_ names used elsewhere, and
        /// that is the exact string Exec receives. BeginDate and CloseDate are strings, and
        /// IgnoreMinAmt is an int forwarded unchanged.
        /// </summary>
        public void Proc_HSPR_RefundMultiAudit_Cre(int CommID, long CustID, long RoomID, string BeginDate, string CloseDate, string Memo, string Costids, int IgnoreMinAmt)
            => Exec(nameof(Proc_HSPR_RefundMultiAudit_Cre), CommID, CustID, RoomID, BeginDate, CloseDate, Memo, Costids, IgnoreMinAmt);
    }
}
