/*
 * Exposes the fee, daily-report and arrears-statistics operations of TWBusinRule as one-line
 * wrappers around shared helpers. Each method passes its own name, taken with nameof, and then its
 * parameters in declared order. The helper is chosen by return type: Table for DataTable results,
 * Exec when nothing is returned, Key for a long, Text for a string, Exists for a bool, and Page
 * for paged tables with two out counts. No method here keeps state, checks, converts or reorders
 * an argument, so the helper receives exactly what the caller supplied. Because the name string
 * comes from nameof, renaming a method changes what the helper is given, and reordering parameters
 * changes what lands in each position.
 */
using System;
using System.Data;

namespace BusinessRule
{
    // TWBusinRule：HSPR_Fees* 各方法（费用、日报、欠费统计）
    public partial class TWBusinRule
    {
        /// <summary>
        /// Takes row by ref but hands it to Table as an ordinary argument. This body never assigns
        /// row, so the caller's variable is not reassigned by the wrapper itself. The DataTable
        /// returned is whatever Table builds from the method name and row.
        /// </summary>
        public DataTable HSPR_Fees_Base_Filter(ref DBComTables.Charges.TbHSPRFees row)
            => Table(nameof(HSPR_Fees_Base_Filter), row);

        /// <summary>
        /// Forwards row the same way as the filter above: ref on the way in, plain on the way on.
        /// Nothing is returned, so a caller needing anything produced by the insert must read it
        /// back some other way; this body writes nothing into row.
        /// </summary>
        public void HSPR_Fees_Base_Insert(ref DBComTables.Charges.TbHSPRFees row)
            => Exec(nameof(HSPR_Fees_Base_Insert), row);

        /// <summary>
        /// IsPast defaults to 0, so callers that omit it send 0 as the sixth argument. DelDate
        /// stays a DateTime rather than the string dates most methods in this file take, so no date
        /// formatting happens here. DelType is passed as a bare int with no range check.
        /// </summary>
        public void HSPR_Fees_DeleteReasons(long FeesID, DateTime DelDate, string UserCode, string ChangeMemo, int DelType, int IsPast = 0)
            => Exec(nameof(HSPR_Fees_DeleteReasons), FeesID, DelDate, UserCode, ChangeMemo, DelType, IsPast);

        /// <summary>
        /// Page fills PageCount and Counts; this body only passes them on as out arguments, so both
        /// are assigned when the call returns normally. StrCondition goes through as raw text,
        /// followed by PageIndex, PageSize and ViewName. Only the trailing ViewName separates this
        /// from HSPR_FeesDetail_ZGYH_Recon_CutPage.
        /// </summary>
        public DataTable HSPR_Fees_MultiSearch_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string ViewName)
            => Page(nameof(HSPR_Fees_MultiSearch_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize, ViewName);

        /// <summary>
        /// Keyed only by the string ArrearsTypeCode. A null or empty code reaches Exec unchanged
        /// because nothing here inspects it.
        /// </summary>
        public void HSPR_FeesArrearsType_Base_Delete(string ArrearsTypeCode)
            => Exec(nameof(HSPR_FeesArrearsType_Base_Delete), ArrearsTypeCode);

        /// <summary>
        /// The row type comes from the Customer namespace, not Charges like the fee rows above.
        /// Like every ref-row wrapper in this file, the row is forwarded as a plain argument and is
        /// never reassigned here.
        /// </summary>
        public void HSPR_FeesArrearsType_Base_Insert(ref DBComTables.Customer.TbHSPRFeesArrearsType row)
            => Exec(nameof(HSPR_FeesArrearsType_Base_Insert), row);

        /// <summary>
        /// Takes the same row type as the insert above, so one populated TbHSPRFeesArrearsType can
        /// feed either call. Only the name string tells the two apart.
        /// </summary>
        public void HSPR_FeesArrearsType_Base_Update(ref DBComTables.Customer.TbHSPRFeesArrearsType row)
            => Exec(nameof(HSPR_FeesArrearsType_Base_Update), row);

        /// <summary>
        /// The whole condition arrives as one string named SQL and is forwarded untouched. Building
        /// that text correctly is entirely the caller's job.
        /// </summary>
        public DataTable HSPR_FeesChange_Filter(string SQL)
            => Table(nameof(HSPR_FeesChange_Filter), SQL);

        /// <summary>
        /// Takes a single string EndDate, while the year variant below takes two due-date and two
        /// charge-date bounds. CommID is an int here, as in the other clear-rate calls.
        /// </summary>
        public void HSPR_FeesClearRate_InsUpdateBefMonth(int CommID, string UserCode, string EndDate)
            => Exec(nameof(HSPR_FeesClearRate_InsUpdateBefMonth), CommID, UserCode, EndDate);

        /// <summary>
        /// Has exactly the same six parameters as HSPR_FeesClearRate_UpdateRate, so both accept one
        /// set of values. Which operation runs is decided only by the name string.
        /// </summary>
        public void HSPR_FeesClearRate_InsUpdateBefYear(int CommID, string UserCode, string FeeDueDate1, string FeeDueDate2, string ChargeDate1, string ChargeDate2)
            => Exec(nameof(HSPR_FeesClearRate_InsUpdateBefYear), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2);

        /// <summary>
        /// Takes only CommID and UserCode, so whatever it clears is scoped by those two values
        /// alone, with no date range.
        /// </summary>
        public void HSPR_FeesClearRate_MultiDeleteMain(int CommID, string UserCode)
            => Exec(nameof(HSPR_FeesClearRate_MultiDeleteMain), CommID, UserCode);

        /// <summary>
        /// The date bounds are strings, so their format is whatever the caller produces. This layer
        /// neither parses them nor orders them, and FeeDueDate1 may even exceed FeeDueDate2.
        /// </summary>
        public void HSPR_FeesClearRate_UpdateRate(int CommID, string UserCode, string FeeDueDate1, string FeeDueDate2, string ChargeDate1, string ChargeDate2)
            => Exec(nameof(HSPR_FeesClearRate_UpdateRate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2);

        /// <summary>
        /// Uses the 18-argument filter list shared by many methods below: CommID, two fee-due and
        /// two charge date bounds, RegionSNums, long CustTypeID and ChargeTypeID, RoomState,
        /// SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, string TagType,
        /// OptUserCode and OptCode. Most are object, so any value, including null or DBNull,
        /// compiles and passes through unconverted.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiAdvancePaidFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiAdvancePaidFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode);

        /// <summary>
        /// Takes OptUserCode, the same value the filters receive next to last, rather than a
        /// UserCode. It is paired with CommID only.
        /// </summary>
        public void HSPR_FeesCommissColligateStatist_MultiDeleteMain(object CommID, object OptUserCode)
            => Exec(nameof(HSPR_FeesCommissColligateStatist_MultiDeleteMain), CommID, OptUserCode);

        /// <summary>
        /// Same 18 arguments in the same order as the advance-paid filter. Adding a parameter to
        /// one of these filters means mirroring it in that method's positional list, or the helper
        /// sees a shorter list.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiDueFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiDueFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode);

        /// <summary>
        /// Shares the 18-argument list. CustTypeID and ChargeTypeID are the only long-typed
        /// members, so callers holding those IDs as strings must convert them before calling.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiExpenseFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiExpenseFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode);

        /// <summary>
        /// Identical argument list to the expense filter directly above; the two calls differ only
        /// by the name passed to Table.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiExpenseRedoFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiExpenseRedoFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode);

        /// <summary>
        /// Takes one prebuilt Where string instead of the 18 typed arguments its siblings use. The
        /// text is passed on exactly as given.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiFilter(string Where)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiFilter), Where);

        /// <summary>
        /// Returns the long that Key yields for this name and these arguments. The order is CommID,
        /// UserCode, the four date bounds, int Tag, long CostID, long StanID, TagType, TagField and
        /// decimal PaidAmount. PaidAmount stays decimal, so no rounding happens in this layer.
        /// </summary>
        public long HSPR_FeesCommissColligateStatist_MultiInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int Tag, long CostID, long StanID, string TagType, string TagField, decimal PaidAmount)
            => Key(nameof(HSPR_FeesCommissColligateStatist_MultiInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, Tag, CostID, StanID, TagType, TagField, PaidAmount);

        /// <summary>
        /// Another user of the 18-argument filter list. TagType is the single typed string among
        /// the trailing three, while OptUserCode and OptCode stay object.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPaidFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPaidFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode);

        /// <summary>
        /// Appends an int Flag as the 19th argument. Its companion ending in Stats appends Step in
        /// that position instead, so swapping the two calls changes the meaning of the last value.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPayOffsetPreDelStat(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Flag)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPayOffsetPreDelStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Flag);

        /// <summary>
        /// Same first 18 arguments as the Stat version above, with Step as the 19th. Step has no
        /// default, so every caller must choose a value.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPayOffsetPreDelStats(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Step)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPayOffsetPreDelStats), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Step);

        /// <summary>
        /// 18 shared arguments plus Flag. Flag and the Stats variant's Step are both plain ints, so
        /// the compiler cannot catch one being passed where the other was meant.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPayOffsetPreStat(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Flag)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPayOffsetPreStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Flag);

        /// <summary>
        /// Pairs with the PreStat call above and takes Step in the 19th position. Apart from the
        /// name string, nothing else differs.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPayOffsetPreStats(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Step)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPayOffsetPreStats), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Step);

        /// <summary>
        /// Ends with Flag. The precision of the long CustTypeID and ChargeTypeID is kept as is
        /// because no conversion happens here.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPayPrecAccountStat(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Flag)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPayPrecAccountStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Flag);

        /// <summary>
        /// The Step-terminated companion of the account stat above. It shares all preceding 18
        /// arguments in the same order.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPayPrecAccountStats(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Step)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPayPrecAccountStats), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Step);

        /// <summary>
        /// Uses the Flag-terminated 19-argument form. Table is called with the same values the
        /// caller passed, and nothing is defaulted.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPayPrecPaidStat(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Flag)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPayPrecPaidStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Flag);

        /// <summary>
        /// Step-terminated form of the paid stat above. A null in any object argument is forwarded
        /// as null.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPayPrecPaidStats(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Step)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPayPrecPaidStats), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Step);

        /// <summary>
        /// Ends with Flag. Unlike the account and paid stats, this file has no Step-terminated
        /// Stats counterpart for it.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPayPrecRefundStat(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Flag)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPayPrecRefundStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Flag);

        /// <summary>
        /// Plain 18-argument form with no trailing flag or step. Callers moving between this and
        /// the Flag-taking precision filters must add or drop that last value.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPrecFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPrecFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode);

        /// <summary>
        /// 18 shared arguments followed by Flag. It matches the offset filter below parameter for
        /// parameter.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPrecOffsetDelFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Flag)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPrecOffsetDelFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Flag);

        /// <summary>
        /// Takes only the 18 shared arguments, unlike the offset-delete filter above, which adds
        /// Flag.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPrecOffsetDelStat(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPrecOffsetDelStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode);

        /// <summary>
        /// Ends with Flag, exactly like the offset-delete filter; the two differ only by name.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPrecOffsetFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Flag)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPrecOffsetFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Flag);

        /// <summary>
        /// No trailing Flag, mirroring the offset-delete stat. ListType and FeesDateType are
        /// object, so enum or int values box without conversion.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPrecOffsetStat(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPrecOffsetStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode);

        /// <summary>
        /// Uses the plain 18-argument list. RoomState is object here, whereas the daily commission
        /// filters below type it as int.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPreCostsFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPreCostsFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode);

        /// <summary>
        /// Ends with Flag. SelCustID and SelRoomID are object, so one ID, a list string or null all
        /// compile.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPrecReceFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Flag)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPrecReceFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Flag);

        /// <summary>
        /// Ends with Flag and has the same signature as the refund filter further down.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPrecRefundFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Flag)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPrecRefundFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Flag);

        /// <summary>
        /// Takes only the 18 shared arguments. Its row-level companion,
        /// HSPR_FeesCommissColligateStatistDetail_MultiPrecStatInsUpdate, uses a different argument
        /// order.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiPrecStat(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiPrecStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode);

        /// <summary>
        /// Ends with Flag. The long-typed CustTypeID and ChargeTypeID sit in positions seven and
        /// eight.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiRefundFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Flag)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiRefundFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Flag);

        /// <summary>
        /// Plain 18-argument form. Nothing here guarantees TagType is non-null, since it is
        /// forwarded as given.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiSurplusFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiSurplusFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode);

        /// <summary>
        /// Takes CommID, UserCode, the four date bounds and an object IsPrec, all untyped. It is
        /// the only statistic updater in this group and returns nothing.
        /// </summary>
        public void HSPR_FeesCommissColligateStatist_MultiUpdateStatist(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object IsPrec)
            => Exec(nameof(HSPR_FeesCommissColligateStatist_MultiUpdateStatist), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, IsPrec);

        /// <summary>
        /// Ends with Flag; its parameter list matches the waiver-offset filter below.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiWaivOffsetDelFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Flag)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiWaivOffsetDelFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Flag);

        /// <summary>
        /// Ends with Flag. This and the delete variant above are the last 19-argument filters in
        /// the non-corporate group.
        /// </summary>
        public DataTable HSPR_FeesCommissColligateStatist_MultiWaivOffsetFilter(object CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object ListType, object FeesDateType, string TagType, object OptUserCode, object OptCode, int Flag)
            => Table(nameof(HSPR_FeesCommissColligateStatist_MultiWaivOffsetFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, RegionSNums, CustTypeID, ChargeTypeID, RoomState, SelCustID, SelRoomID, BuildSNums, CarparkIDs, ListType, FeesDateType, TagType, OptUserCode, OptCode, Flag);

        /// <summary>
        /// Row-level updater with 29 arguments in a different order from the filters: CommID,
        /// UserCode, the date bounds, SelCustID, SelRoomID, BuildSNums, CarparkIDs, then
        /// RegionSNums, which the filters place right after the dates, then the long IDs,
        /// RoomState, int AccountType, OptUserCode, OptCode, CostID, StanID, ListType,
        /// FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag and
        /// string Path.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiAdvancePaidInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiAdvancePaidInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Same 29 arguments as the advance-paid updater. Copying a call from a filter without
        /// moving RegionSNums after CarparkIDs would shift every value that follows.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiDueInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiDueInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Uses the 29-argument detail list. Path is the final string and is forwarded even when
        /// null.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiExpenseInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiExpenseInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Identical signature to the expense updater above. CostID and StanID are both long here.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiExpenseRedoInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiExpenseRedoInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Follows the 29-argument detail order. StandingAccountID is a long placed between Tag and
        /// CommTag.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiPaidInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiPaidInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Extends the detail list with int AccountWay and int SourceType after LateTag and before
        /// Path, giving 31 arguments. Path stays last, so a caller adapted from a 29-argument
        /// sibling must insert the two ints before it.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiPrecInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, int AccountWay, int SourceType, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiPrecInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, AccountWay, SourceType, Path);

        /// <summary>
        /// Adds int PrecWay between LateTag and Path, for 30 arguments. It matches the offset
        /// updater below exactly.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetDelInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, int PrecWay, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetDelInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, PrecWay, Path);

        /// <summary>
        /// Adds PrecWay before Path, as the delete variant does. Step, LateTag and PrecWay are
        /// three adjacent ints, so their order is easy to transpose unnoticed.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, int PrecWay, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, PrecWay, Path);

        /// <summary>
        /// Back to the plain 29-argument detail list with no PrecWay, unlike the offset updaters
        /// just above.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetStatDelInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetStatDelInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Same 29 arguments as the stat-delete updater. AccountType precedes OptUserCode in both.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetStatInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetStatInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Uses the plain 29-argument detail order. Tag is an int placed after TagField.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiPreCostsInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiPreCostsInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// StanID is an int here, while most detail updaters take it as long, so a long StanID must
        /// be narrowed before calling. All other positions follow the 29-argument order.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiPrecReceInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, int StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiPrecReceInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Also takes StanID as an int, like the receipt updater above. Everything else matches the
        /// 29-argument order.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiPrecRefundInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, int StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiPrecRefundInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Returns to a long StanID. It is the row-level counterpart of the 18-argument
        /// MultiPrecStat filter, but its argument order differs.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiPrecStatInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiPrecStatInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Plain 29-argument detail list. CommTag is an int and follows StandingAccountID.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiRefundInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiRefundInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Same 29 arguments as the waiver-offset updater below; only the name string differs.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiWaivOffsetDelInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiWaivOffsetDelInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Last detail updater in the group, using the 29-argument order with Path at the end.
        /// </summary>
        public void HSPR_FeesCommissColligateStatistDetail_MultiWaivOffsetInsUpdate(object CommID, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object SelCustID, object SelRoomID, object BuildSNums, object CarparkIDs, object RegionSNums, long CustTypeID, long ChargeTypeID, object RoomState, int AccountType, object OptUserCode, object OptCode, long CostID, long StanID, object ListType, object FeesDateType, string TagType, string TagField, int Tag, long StandingAccountID, int CommTag, int Step, int LateTag, string Path)
            => Exec(nameof(HSPR_FeesCommissColligateStatistDetail_MultiWaivOffsetInsUpdate), CommID, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SelCustID, SelRoomID, BuildSNums, CarparkIDs, RegionSNums, CustTypeID, ChargeTypeID, RoomState, AccountType, OptUserCode, OptCode, CostID, StanID, ListType, FeesDateType, TagType, TagField, Tag, StandingAccountID, CommTag, Step, LateTag, Path);

        /// <summary>
        /// Returns the long that Key yields for ReceID and UserCode. The delete call below takes
        /// the same two parameters.
        /// </summary>
        public long HSPR_FeesConSign_Confirm(long ReceID, string UserCode)
            => Key(nameof(HSPR_FeesConSign_Confirm), ReceID, UserCode);

        /// <summary>
        /// Same parameters as the confirm call above, but returns nothing. Calling one does not
        /// invoke the other.
        /// </summary>
        public void HSPR_FeesConSign_Delete(long ReceID, string UserCode)
            => Exec(nameof(HSPR_FeesConSign_Delete), ReceID, UserCode);

        /// <summary>
        /// Starts the corporate secondary-statistics set with 18 arguments: int CommID, four object
        /// date bounds, int SubjectID, long FilterCorpStanID and FilterInAccountID, int FeesDate,
        /// long CommCostID and InAccountID2, string FilterIDs and FilterCodes, object ListType and
        /// FeesDateType, then string WriteType, TempUserCode and TempCode. CommID is an int here,
        /// while the non-corporate statistics take it as object.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiAdvancePaidFilter(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiAdvancePaidFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode);

        /// <summary>
        /// Scoped only by TempUserCode, with no CommID, so any clearing it triggers is not narrowed
        /// by community here.
        /// </summary>
        public void HSPR_FeesCorpCommissColligateSecStatist_MultiDeleteMain(string TempUserCode)
            => Exec(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiDeleteMain), TempUserCode);

        /// <summary>
        /// Inserts object RoomStates after FilterCodes, making 19 arguments; it is the only
        /// corporate filter here that does. Every later position shifts by one compared with the
        /// advance-paid filter.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiDueFilter(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object RoomStates, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiDueFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, RoomStates, ListType, FeesDateType, WriteType, TempUserCode, TempCode);

        /// <summary>
        /// Takes a single prebuilt Where string, like the non-corporate MultiFilter, and forwards
        /// it unchanged.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiFilter(string Where)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiFilter), Where);

        /// <summary>
        /// Differs from the non-corporate MultiInsUpdate: it returns nothing, starts with int Type,
        /// and takes PaidAmount as a string with a decimal OffsetLateFeeAmount after it. The order
        /// is Type, UserCode, the date bounds, int WriteType1, long CorpCostID, long CorpStanID,
        /// string WriteType2, PaidAmount, OffsetLateFeeAmount.
        /// </summary>
        public void HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(int Type, object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int WriteType1, long CorpCostID, long CorpStanID, string WriteType2, string PaidAmount, decimal OffsetLateFeeAmount)
            => Exec(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate), Type, UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, WriteType1, CorpCostID, CorpStanID, WriteType2, PaidAmount, OffsetLateFeeAmount);

        /// <summary>
        /// Uses the 18-argument corporate list without RoomStates. FilterIDs and FilterCodes are
        /// strings and are passed as given.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPaidFilter(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPaidFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode);

        /// <summary>
        /// 18 corporate arguments plus int PropertyIndex. Unlike the non-corporate Stat/Stats
        /// pairs, which split Flag and Step, both corporate variants end with PropertyIndex.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPayOffsetPreDelStat(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPayOffsetPreDelStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex);

        /// <summary>
        /// Same 19 arguments as the Stat call above, PropertyIndex included. The two are told apart
        /// only by name.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPayOffsetPreDelStats(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPayOffsetPreDelStats), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex);

        /// <summary>
        /// Ends with PropertyIndex. SubjectID is an int in sixth position, right after the date
        /// bounds.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPayOffsetPreStat(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPayOffsetPreStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex);

        /// <summary>
        /// Identical parameter list to the PreStat call above.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPayOffsetPreStats(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPayOffsetPreStats), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex);

        /// <summary>
        /// Ends with PropertyIndex. The long InAccountID2 directly follows the long CommCostID.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecAccountStat(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecAccountStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex);

        /// <summary>
        /// Same arguments as the account stat above, with PropertyIndex last.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecAccountStats(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecAccountStats), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex);

        /// <summary>
        /// Ends with PropertyIndex. The string FeesDateType position holds an object, so the
        /// caller's value type is kept.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecPaidStat(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecPaidStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex);

        /// <summary>
        /// Matches the paid stat above parameter for parameter.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecPaidStats(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecPaidStats), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex);

        /// <summary>
        /// Ends with PropertyIndex. There is no Stats companion for it in this file.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecRefundStat(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecRefundStat), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex);

        /// <summary>
        /// Plain 18-argument corporate list with no trailing index.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPrecFilter(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPrecFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode);

        /// <summary>
        /// Ends with PropertyIndex2 rather than PropertyIndex. Both are ints in the 19th slot, so
        /// the name is the only hint about which value belongs there.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPrecOffsetDelFilter(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex2)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPrecOffsetDelFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex2);

        /// <summary>
        /// Also ends with PropertyIndex2 and matches the offset-delete filter exactly.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPrecOffsetFilter(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex2)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPrecOffsetFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex2);

        /// <summary>
        /// Ends with PropertyIndex2 like the other corporate precision offset and receipt filters.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiPrecReceFilter(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex2)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiPrecReceFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex2);

        /// <summary>
        /// Plain 18-argument corporate form. TempUserCode and TempCode are the last two strings.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiSurplusFilter(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiSurplusFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode);

        /// <summary>
        /// Unlike the non-corporate updater, it takes no CommID: only UserCode, the four date
        /// bounds and object IsPrec.
        /// </summary>
        public void HSPR_FeesCorpCommissColligateSecStatist_MultiUpdateStatist(object UserCode, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, object IsPrec)
            => Exec(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiUpdateStatist), UserCode, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, IsPrec);

        /// <summary>
        /// Ends with PropertyIndex2 and shares its signature with the waiver-offset filter below.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiWaivOffsetDelFilter(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex2)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiWaivOffsetDelFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex2);

        /// <summary>
        /// Last corporate filter, with PropertyIndex2 as the 19th argument.
        /// </summary>
        public DataTable HSPR_FeesCorpCommissColligateSecStatist_MultiWaivOffsetFilter(int CommID, object FeeDueDate1, object FeeDueDate2, object ChargeDate1, object ChargeDate2, int SubjectID, long FilterCorpStanID, long FilterInAccountID, int FeesDate, long CommCostID, long InAccountID2, string FilterIDs, string FilterCodes, object ListType, object FeesDateType, string WriteType, string TempUserCode, string TempCode, int PropertyIndex2)
            => Table(nameof(HSPR_FeesCorpCommissColligateSecStatist_MultiWaivOffsetFilter), CommID, FeeDueDate1, FeeDueDate2, ChargeDate1, ChargeDate2, SubjectID, FilterCorpStanID, FilterInAccountID, FeesDate, CommCostID, InAccountID2, FilterIDs, FilterCodes, ListType, FeesDateType, WriteType, TempUserCode, TempCode, PropertyIndex2);

        /// <summary>
        /// Uses the 10-argument daily shape: int CommID, ChargeKindCode, KeyAll1, int CostID, long
        /// CostTypeID, StartDate, EndDate, KeyAll2, int NewItem, int IsMultiEntry. CostID is an int
        /// here, while many other calls in this file take it as long.
        /// </summary>
        public DataTable HSPR_FeesDaily_AdvanceModeDetailFilter(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry)
            => Table(nameof(HSPR_FeesDaily_AdvanceModeDetailFilter), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry);

        /// <summary>
        /// Needs only CommID and a string date range; the bounds are not parsed or compared here.
        /// </summary>
        public DataTable HSPR_FeesDaily_ExpenseFilter(int CommID, string StartDate, string EndDate)
            => Table(nameof(HSPR_FeesDaily_ExpenseFilter), CommID, StartDate, EndDate);

        /// <summary>
        /// Same 10 arguments as the advance mode-detail filter. There is no IsTrade at the end.
        /// </summary>
        public DataTable HSPR_FeesDaily_ModeDetailFilter(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry)
            => Table(nameof(HSPR_FeesDaily_ModeDetailFilter), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry);

        /// <summary>
        /// Appends int IsTrade to the 10-argument daily shape, giving 11.
        /// </summary>
        public DataTable HSPR_FeesDaily_ModePreAutoFilter(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int IsTrade)
            => Table(nameof(HSPR_FeesDaily_ModePreAutoFilter), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, IsTrade);

        /// <summary>
        /// Plain 10-argument daily shape without IsTrade, in contrast to the ModePre filters around
        /// it.
        /// </summary>
        public DataTable HSPR_FeesDaily_ModePreDetailFilter(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry)
            => Table(nameof(HSPR_FeesDaily_ModePreDetailFilter), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry);

        /// <summary>
        /// 10 daily arguments plus IsTrade, the same as the auto variant above.
        /// </summary>
        public DataTable HSPR_FeesDaily_ModePreFilter(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int IsTrade)
            => Table(nameof(HSPR_FeesDaily_ModePreFilter), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, IsTrade);

        /// <summary>
        /// Adds IsTrade after IsMultiEntry. NewItem and IsMultiEntry are plain ints with no
        /// defaults.
        /// </summary>
        public DataTable HSPR_FeesDaily_ModeRefundFilter(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int IsTrade)
            => Table(nameof(HSPR_FeesDaily_ModeRefundFilter), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, IsTrade);

        /// <summary>
        /// The third argument is ChargerID where most daily filters take KeyAll1, and the eighth is
        /// a single KeyAll; IsTrade comes last. The positions match the other shapes, so the helper
        /// sees the same slot count.
        /// </summary>
        public DataTable HSPR_FeesDaily_ModeSecFilter(int CommID, string ChargeKindCode, string ChargerID, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll, int NewItem, int IsMultiEntry, int IsTrade)
            => Table(nameof(HSPR_FeesDaily_ModeSecFilter), CommID, ChargeKindCode, ChargerID, CostID, CostTypeID, StartDate, EndDate, KeyAll, NewItem, IsMultiEntry, IsTrade);

        /// <summary>
        /// Same parameters as the secondary mode filter above, including ChargerID in third place.
        /// </summary>
        public DataTable HSPR_FeesDaily_ModeSecPreFilter(int CommID, string ChargeKindCode, string ChargerID, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll, int NewItem, int IsMultiEntry, int IsTrade)
            => Table(nameof(HSPR_FeesDaily_ModeSecPreFilter), CommID, ChargeKindCode, ChargerID, CostID, CostTypeID, StartDate, EndDate, KeyAll, NewItem, IsMultiEntry, IsTrade);

        /// <summary>
        /// 10 daily arguments plus IsTrade.
        /// </summary>
        public DataTable HSPR_FeesDaily_PrecAutoFilter(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int IsTrade)
            => Table(nameof(HSPR_FeesDaily_PrecAutoFilter), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, IsTrade);

        /// <summary>
        /// Matches the auto variant above parameter for parameter.
        /// </summary>
        public DataTable HSPR_FeesDaily_PrecFilter(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int IsTrade)
            => Table(nameof(HSPR_FeesDaily_PrecFilter), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, IsTrade);

        /// <summary>
        /// Same three arguments as HSPR_FeesDaily_ExpenseFilter.
        /// </summary>
        public DataTable HSPR_FeesDaily_RedoExpenseFilter(int CommID, string StartDate, string EndDate)
            => Table(nameof(HSPR_FeesDaily_RedoExpenseFilter), CommID, StartDate, EndDate);

        /// <summary>
        /// Uses the 11-argument commission shape instead of the daily one: CommID, UserCode,
        /// ChargeMode, long CustTypeID, long ChargeTypeID, StartDate, EndDate, KeyAll, int
        /// BuildSNum, int RegionSNum, int RoomState.
        /// </summary>
        public DataTable HSPR_FeesDaily_SurplusChangeFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDaily_SurplusChangeFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Back to the 10-argument daily shape with IsTrade appended, unlike the surplus-change
        /// filter above.
        /// </summary>
        public DataTable HSPR_FeesDaily_SurplusFilter(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int IsTrade)
            => Table(nameof(HSPR_FeesDaily_SurplusFilter), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, IsTrade);

        /// <summary>
        /// First of the 11-argument commission filters. BuildSNum, RegionSNum and RoomState are
        /// single ints here, while the statistics filters take plural object values.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_AdvanceModeFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_AdvanceModeFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Same 11 arguments as the advance mode filter. Callers that hold nothing for a selector
        /// must still supply an int.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_AdvancePaidFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_AdvancePaidFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Takes CommID and SearchUserCode. The bill insert below uses the same pair and adds its
        /// own data.
        /// </summary>
        public void HSPR_FeesDailyCommiss_Bill_DeleteMain(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyCommiss_Bill_DeleteMain), CommID, SearchUserCode);

        /// <summary>
        /// After CommID, SearchUserCode and the date range come long OldBillType, int UseNum1,
        /// decimal BillAmount, int BillUseCase2, int BillUseCase2a and string SbBills. BillAmount
        /// keeps its decimal value because nothing converts it here.
        /// </summary>
        public void HSPR_FeesDailyCommiss_Bill_Insert(int CommID, string SearchUserCode, string StartDate, string EndDate, long OldBillType, int UseNum1, decimal BillAmount, int BillUseCase2, int BillUseCase2a, string SbBills)
            => Exec(nameof(HSPR_FeesDailyCommiss_Bill_Insert), CommID, SearchUserCode, StartDate, EndDate, OldBillType, UseNum1, BillAmount, BillUseCase2, BillUseCase2a, SbBills);

        /// <summary>
        /// Inserts SearchUserCode before UserCode, then follows the commission shape, for 12
        /// arguments. Mixing up the two user codes is not caught by the compiler, since both are
        /// strings.
        /// </summary>
        public void HSPR_FeesDailyCommiss_CreItem(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyCommiss_CreItem), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Takes only CommID and SearchUserCode. Nothing in this class enforces any order between
        /// this, CreItem and the insert/update calls.
        /// </summary>
        public void HSPR_FeesDailyCommiss_DeleteMain(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyCommiss_DeleteMain), CommID, SearchUserCode);

        /// <summary>
        /// Forwards one SQL string unchanged.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_Filter(string SQL)
            => Table(nameof(HSPR_FeesDailyCommiss_Filter), SQL);

        /// <summary>
        /// 18 arguments, with the date range and amounts before the selectors: CommID,
        /// SearchUserCode, StartDate, EndDate, int CostType, long CostID, Comment, decimal
        /// PaidAmount, PlusLateFeeTotal, MinusLateFeeTotal, int AccountWay, ChargeMode, UserCode,
        /// CustTypeID, ChargeTypeID, BuildSNum, RegionSNum, RoomState.
        /// </summary>
        public void HSPR_FeesDailyCommiss_InsUpdate(int CommID, string SearchUserCode, string StartDate, string EndDate, int CostType, long CostID, string Comment, decimal PaidAmount, decimal PlusLateFeeTotal, decimal MinusLateFeeTotal, int AccountWay, string ChargeMode, string UserCode, long CustTypeID, long ChargeTypeID, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyCommiss_InsUpdate), CommID, SearchUserCode, StartDate, EndDate, CostType, CostID, Comment, PaidAmount, PlusLateFeeTotal, MinusLateFeeTotal, AccountWay, ChargeMode, UserCode, CustTypeID, ChargeTypeID, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Takes the three decimal totals used by InsUpdate plus string ItemChargeMode, but no
        /// dates or selectors. CostType here comes after CostID, the reverse of InsUpdate.
        /// </summary>
        public void HSPR_FeesDailyCommiss_ItemInsUpdate(int CommID, string SearchUserCode, long CostID, int CostType, string ItemChargeMode, string Comment, decimal PaidAmount, decimal PlusLateFeeTotal, decimal MinusLateFeeTotal)
            => Exec(nameof(HSPR_FeesDailyCommiss_ItemInsUpdate), CommID, SearchUserCode, CostID, CostType, ItemChargeMode, Comment, PaidAmount, PlusLateFeeTotal, MinusLateFeeTotal);

        /// <summary>
        /// Uses the 11-argument commission shape.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_ModeFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_ModeFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Same 11 arguments. ChargeMode is a string and is forwarded as given.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_ModePreAutoFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_ModePreAutoFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Identical signature to the auto variant above.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_ModePreFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_ModePreFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Commission shape. StartDate and EndDate stay strings.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_ModeRefundFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_ModeRefundFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Takes UserCode in second place, while the daily secondary filter puts ChargerID third.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_ModeSecFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_ModeSecFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Same 11 arguments as the secondary mode filter above.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_ModeSecPreFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_ModeSecPreFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Uses the 10-argument daily shape with Step appended instead of IsTrade.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_OffsetPreDelFilter(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int Step)
            => Table(nameof(HSPR_FeesDailyCommiss_OffsetPreDelFilter), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, Step);

        /// <summary>
        /// Appends int StatItem and then int Step to the daily shape, giving 12 arguments.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_OffsetPreDelStat(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int StatItem, int Step)
            => Table(nameof(HSPR_FeesDailyCommiss_OffsetPreDelStat), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, StatItem, Step);

        /// <summary>
        /// Takes StatItem but no Step, so it has 11 arguments. Dropping Step from a Stat call to
        /// make a Stats call is the whole difference.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_OffsetPreDelStats(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int StatItem)
            => Table(nameof(HSPR_FeesDailyCommiss_OffsetPreDelStats), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, StatItem);

        /// <summary>
        /// Daily shape plus Step, matching the offset-delete filter.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_OffsetPreFilter(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int Step)
            => Table(nameof(HSPR_FeesDailyCommiss_OffsetPreFilter), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, Step);

        /// <summary>
        /// Daily shape plus StatItem and Step, in that order.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_OffsetPreStat(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int StatItem, int Step)
            => Table(nameof(HSPR_FeesDailyCommiss_OffsetPreStat), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, StatItem, Step);

        /// <summary>
        /// Daily shape plus StatItem, without Step.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_OffsetPreStats(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int StatItem)
            => Table(nameof(HSPR_FeesDailyCommiss_OffsetPreStats), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, StatItem);

        /// <summary>
        /// Back to the 11-argument commission shape.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_PaidFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_PaidFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Daily shape with Step and no StatItem, unlike the offset and paid stats.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_PrecAccountStat(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int Step)
            => Table(nameof(HSPR_FeesDailyCommiss_PrecAccountStat), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, Step);

        /// <summary>
        /// The plain 10-argument daily shape, with neither StatItem nor Step.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_PrecAccountStats(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry)
            => Table(nameof(HSPR_FeesDailyCommiss_PrecAccountStats), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry);

        /// <summary>
        /// Commission shape with 11 arguments.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_PrecAutoFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_PrecAutoFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Same as the auto variant above.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_PrecFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_PrecFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Commission shape plus int RowCount, giving 12 arguments.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_PrecPaidFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState, int RowCount)
            => Table(nameof(HSPR_FeesDailyCommiss_PrecPaidFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState, RowCount);

        /// <summary>
        /// Daily shape plus StatItem and Step.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_PrecPaidStat(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int StatItem, int Step)
            => Table(nameof(HSPR_FeesDailyCommiss_PrecPaidStat), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, StatItem, Step);

        /// <summary>
        /// Daily shape plus StatItem only.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_PrecPaidStats(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int StatItem)
            => Table(nameof(HSPR_FeesDailyCommiss_PrecPaidStats), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, StatItem);

        /// <summary>
        /// Commission shape with RowCount appended, like the paid filter above.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_PrecRefundFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState, int RowCount)
            => Table(nameof(HSPR_FeesDailyCommiss_PrecRefundFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState, RowCount);

        /// <summary>
        /// Daily shape plus StatItem and Step, matching the paid stat.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_PrecRefundStat(int CommID, string ChargeKindCode, string KeyAll1, int CostID, long CostTypeID, string StartDate, string EndDate, string KeyAll2, int NewItem, int IsMultiEntry, int StatItem, int Step)
            => Table(nameof(HSPR_FeesDailyCommiss_PrecRefundStat), CommID, ChargeKindCode, KeyAll1, CostID, CostTypeID, StartDate, EndDate, KeyAll2, NewItem, IsMultiEntry, StatItem, Step);

        /// <summary>
        /// 11-argument commission shape.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_RefundFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_RefundFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Same signature as the refund filter above.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_RefundWithholdFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_RefundWithholdFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Commission shape. KeyAll is a single string in eighth place.
        /// </summary>
        public DataTable HSPR_FeesDailyCommiss_SurplusFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommiss_SurplusFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Scoped by CommID and SearchUserCode only.
        /// </summary>
        public void HSPR_FeesDailyCommiss_UpdateDaily(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyCommiss_UpdateDaily), CommID, SearchUserCode);

        /// <summary>
        /// 11-argument commission shape.
        /// </summary>
        public DataTable HSPR_FeesDailyCommissBankAccount_ModeFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommissBankAccount_ModeFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Same arguments as the bank-account mode filter above.
        /// </summary>
        public DataTable HSPR_FeesDailyCommissBankAccountPre_ModeFilter(int CommID, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyCommissBankAccountPre_ModeFilter), CommID, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// 22 arguments: CommID, SearchUserCode, StartDate, EndDate, int CostType, int CYear, int
        /// CMonth, long CostID, ItemChargeMode, UserCode, CustTypeID, ChargeTypeID, BuildSNum,
        /// RegionSNum, RoomState, KeyAll, AccountWay, CommType, SpecTypeID, RowConnect, SCommID and
        /// RowCount. CYear and CMonth are not range-checked here.
        /// </summary>
        public void HSPR_FeesDailyCommissDetail_InsUpdate(int CommID, string SearchUserCode, string StartDate, string EndDate, int CostType, int CYear, int CMonth, long CostID, string ItemChargeMode, string UserCode, long CustTypeID, long ChargeTypeID, int BuildSNum, int RegionSNum, int RoomState, string KeyAll, int AccountWay, int CommType, int SpecTypeID, int RowConnect, int SCommID, int RowCount)
            => Exec(nameof(HSPR_FeesDailyCommissDetail_InsUpdate), CommID, SearchUserCode, StartDate, EndDate, CostType, CYear, CMonth, CostID, ItemChargeMode, UserCode, CustTypeID, ChargeTypeID, BuildSNum, RegionSNum, RoomState, KeyAll, AccountWay, CommType, SpecTypeID, RowConnect, SCommID, RowCount);

        /// <summary>
        /// Forwards one SQL string unchanged.
        /// </summary>
        public DataTable HSPR_FeesDailyCommissItem_Filter(string SQL)
            => Table(nameof(HSPR_FeesDailyCommissItem_Filter), SQL);

        /// <summary>
        /// Forwards one SQL string unchanged, like the item filter above.
        /// </summary>
        public DataTable HSPR_FeesDailyCommissSec_Filter(string SQL)
            => Table(nameof(HSPR_FeesDailyCommissSec_Filter), SQL);

        /// <summary>
        /// Takes CommID and SearchUserCode. The four Sec calls here share exactly this pair, and
        /// this class does not sequence them.
        /// </summary>
        public void HSPR_FeesDailyCommissSec_InitData(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyCommissSec_InitData), CommID, SearchUserCode);

        /// <summary>
        /// Same two arguments as InitData.
        /// </summary>
        public void HSPR_FeesDailyCommissSec_UpdateBill(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyCommissSec_UpdateBill), CommID, SearchUserCode);

        /// <summary>
        /// Same two arguments as the other Sec calls.
        /// </summary>
        public void HSPR_FeesDailyCommissSec_UpdateDaily(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyCommissSec_UpdateDaily), CommID, SearchUserCode);

        /// <summary>
        /// Same two arguments as the other Sec calls.
        /// </summary>
        public void HSPR_FeesDailyCommissSec_UpdateMode(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyCommissSec_UpdateMode), CommID, SearchUserCode);

        /// <summary>
        /// Takes UserCode, while the commission delete calls above take SearchUserCode.
        /// </summary>
        public void HSPR_FeesDailyCorpCommiss_Base_DeleteMain(int CommID, string UserCode)
            => Exec(nameof(HSPR_FeesDailyCorpCommiss_Base_DeleteMain), CommID, UserCode);

        /// <summary>
        /// Ref row forwarded as a plain argument; the body never reassigns row.
        /// </summary>
        public DataTable HSPR_FeesDailyCorpCommiss_Base_Filter(ref DBComTables.Charges.TbHSPRFeesDailyCorpCommiss row)
            => Table(nameof(HSPR_FeesDailyCorpCommiss_Base_Filter), row);

        /// <summary>
        /// Order is CommID, StartDate, EndDate, long CostID, ChargeMode, UserCode, int Singles,
        /// string CColName1, decimal TotalMoney. CColName1 is passed as text with no check.
        /// </summary>
        public void HSPR_FeesDailyCorpCommiss_InsUpdateOne(int CommID, string StartDate, string EndDate, long CostID, string ChargeMode, string UserCode, int Singles, string CColName1, decimal TotalMoney)
            => Exec(nameof(HSPR_FeesDailyCorpCommiss_InsUpdateOne), CommID, StartDate, EndDate, CostID, ChargeMode, UserCode, Singles, CColName1, TotalMoney);

        /// <summary>
        /// Takes CommID, UserCode and a string date range.
        /// </summary>
        public void HSPR_FeesDailyCorpCommiss_UpdateDaily(int CommID, string UserCode, string StartDate, string EndDate)
            => Exec(nameof(HSPR_FeesDailyCorpCommiss_UpdateDaily), CommID, UserCode, StartDate, EndDate);

        /// <summary>
        /// Uses the 12-argument receipt shape: CommID, SearchUserCode, UserCode, then the
        /// commission selectors and dates, ending with BuildSNum, RegionSNum, RoomState.
        /// </summary>
        public void HSPR_FeesDailyRece_AdvancePaidDelInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyRece_AdvancePaidDelInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Same 12 arguments as the DelInsert above. Calling one does not call the other.
        /// </summary>
        public void HSPR_FeesDailyRece_AdvancePaidInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyRece_AdvancePaidInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// 12-argument receipt shape.
        /// </summary>
        public void HSPR_FeesDailyRece_BillUseDelInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyRece_BillUseDelInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// 12-argument receipt shape, the same list as HSPR_FeesDailyCommiss_CreItem.
        /// </summary>
        public void HSPR_FeesDailyRece_CreItem(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyRece_CreItem), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Scoped by CommID and SearchUserCode.
        /// </summary>
        public void HSPR_FeesDailyRece_DeleteMain(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyRece_DeleteMain), CommID, SearchUserCode);

        /// <summary>
        /// Takes long ReceID, int DailyType, int SNum and decimal Price2 after CommID and
        /// SearchUserCode. Price2 is not rounded here.
        /// </summary>
        public void HSPR_FeesDailyRece_InsUpdate(int CommID, string SearchUserCode, long ReceID, int DailyType, int SNum, decimal Price2)
            => Exec(nameof(HSPR_FeesDailyRece_InsUpdate), CommID, SearchUserCode, ReceID, DailyType, SNum, Price2);

        /// <summary>
        /// 12-argument receipt shape.
        /// </summary>
        public void HSPR_FeesDailyRece_PaidDelInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyRece_PaidDelInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Same list as PaidDelInsert above.
        /// </summary>
        public void HSPR_FeesDailyRece_PaidInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyRece_PaidInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// 12-argument receipt shape.
        /// </summary>
        public void HSPR_FeesDailyRece_PrecDelInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyRece_PrecDelInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Same list as PrecDelInsert.
        /// </summary>
        public void HSPR_FeesDailyRece_PrecInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyRece_PrecInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// 12-argument receipt shape.
        /// </summary>
        public void HSPR_FeesDailyRece_RefundInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyRece_RefundInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// 12-argument receipt shape.
        /// </summary>
        public void HSPR_FeesDailyRece_RefundPrecInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyRece_RefundPrecInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Takes only CommID and SearchUserCode, unlike UpdateNew, which also takes SNum.
        /// </summary>
        public void HSPR_FeesDailyRece_Update(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyRece_Update), CommID, SearchUserCode);

        /// <summary>
        /// Order is CommID, SNum, SearchUserCode. That differs from InsUpdate, where SearchUserCode
        /// comes before SNum, and nothing catches a swap because the types differ only between int
        /// and string.
        /// </summary>
        public void HSPR_FeesDailyRece_UpdateNew(int CommID, int SNum, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyRece_UpdateNew), CommID, SNum, SearchUserCode);

        /// <summary>
        /// Same order as the receipt UpdateNew above: SNum before SearchUserCode.
        /// </summary>
        public void HSPR_FeesDailyReceAdvance_UpdateNew(int CommID, int SNum, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyReceAdvance_UpdateNew), CommID, SNum, SearchUserCode);

        /// <summary>
        /// 12-argument receipt shape.
        /// </summary>
        public void HSPR_FeesDailyReceDetail_AdvancePaidInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyReceDetail_AdvancePaidInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Like HSPR_FeesDailyRece_InsUpdate, with a long RecdID inserted after ReceID, for seven
        /// arguments.
        /// </summary>
        public void HSPR_FeesDailyReceDetail_InsUpdate(int CommID, string SearchUserCode, long ReceID, long RecdID, int DailyType, int SNum, decimal Price2)
            => Exec(nameof(HSPR_FeesDailyReceDetail_InsUpdate), CommID, SearchUserCode, ReceID, RecdID, DailyType, SNum, Price2);

        /// <summary>
        /// 12-argument receipt shape.
        /// </summary>
        public void HSPR_FeesDailyReceDetail_PaidInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyReceDetail_PaidInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// 12-argument receipt shape with Step appended.
        /// </summary>
        public void HSPR_FeesDailyReceDetail_PaidPrecInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState, int Step)
            => Exec(nameof(HSPR_FeesDailyReceDetail_PaidPrecInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState, Step);

        /// <summary>
        /// Scoped by CommID and SearchUserCode.
        /// </summary>
        public void HSPR_FeesDailyReceDetail_PerSurplusUpdateNew(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyReceDetail_PerSurplusUpdateNew), CommID, SearchUserCode);

        /// <summary>
        /// Receipt shape plus Step, like PaidPrecInsert.
        /// </summary>
        public void HSPR_FeesDailyReceDetail_PrecInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState, int Step)
            => Exec(nameof(HSPR_FeesDailyReceDetail_PrecInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState, Step);

        /// <summary>
        /// Returns a DataTable while taking the same 12 arguments as the refund insert below.
        /// </summary>
        public DataTable HSPR_FeesDailyReceDetail_RefundFilter(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyReceDetail_RefundFilter), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// 12-argument receipt shape, with no result returned.
        /// </summary>
        public void HSPR_FeesDailyReceDetail_RefundInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyReceDetail_RefundInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Query form with 12 arguments, paired with the insert below.
        /// </summary>
        public DataTable HSPR_FeesDailyReceDetail_RefundPrecFilter(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Table(nameof(HSPR_FeesDailyReceDetail_RefundPrecFilter), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Same 12 arguments as the filter above.
        /// </summary>
        public void HSPR_FeesDailyReceDetail_RefundPrecInsert(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState)
            => Exec(nameof(HSPR_FeesDailyReceDetail_RefundPrecInsert), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState);

        /// <summary>
        /// Order is CommID, SNum, SearchUserCode.
        /// </summary>
        public void HSPR_FeesDailyReceDetail_UpdateNew(int CommID, int SNum, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyReceDetail_UpdateNew), CommID, SNum, SearchUserCode);

        /// <summary>
        /// Scoped by CommID and SearchUserCode.
        /// </summary>
        public void HSPR_FeesDailyReceDetailAdvance_PerSurplusUpdateNew(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyReceDetailAdvance_PerSurplusUpdateNew), CommID, SearchUserCode);

        /// <summary>
        /// SNum comes before SearchUserCode, as in the other UpdateNew calls.
        /// </summary>
        public void HSPR_FeesDailyReceDetailAdvance_UpdateNew(int CommID, int SNum, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyReceDetailAdvance_UpdateNew), CommID, SNum, SearchUserCode);

        /// <summary>
        /// Takes CommID and SearchUserCode.
        /// </summary>
        public void HSPR_FeesDailyReceDetailPaidPrec_PerSurplusUpdateNew(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyReceDetailPaidPrec_PerSurplusUpdateNew), CommID, SearchUserCode);

        /// <summary>
        /// Step sits between SNum and SearchUserCode, giving four arguments. It is the only
        /// UpdateNew here that takes Step.
        /// </summary>
        public void HSPR_FeesDailyReceDetailPaidPrec_UpdateNew(int CommID, int SNum, int Step, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyReceDetailPaidPrec_UpdateNew), CommID, SNum, Step, SearchUserCode);

        /// <summary>
        /// Three arguments, with SNum second.
        /// </summary>
        public void HSPR_FeesDailyReceDetailPrec_UpdateNew(int CommID, int SNum, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailyReceDetailPrec_UpdateNew), CommID, SNum, SearchUserCode);

        /// <summary>
        /// The single parameter is named SQLEx and is forwarded unchanged.
        /// </summary>
        public DataTable HSPR_FeesDailyReceItem_Filter(string SQLEx)
            => Table(nameof(HSPR_FeesDailyReceItem_Filter), SQLEx);

        /// <summary>
        /// 12-argument receipt shape with Step appended.
        /// </summary>
        public void HSPR_FeesDailySysCost_AdvancePaidInsUpdate(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState, int Step)
            => Exec(nameof(HSPR_FeesDailySysCost_AdvancePaidInsUpdate), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState, Step);

        /// <summary>
        /// Scoped by CommID and SearchUserCode.
        /// </summary>
        public void HSPR_FeesDailySysCost_DeleteMain(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailySysCost_DeleteMain), CommID, SearchUserCode);

        /// <summary>
        /// Takes a SQL string plus UserCode, two arguments, while the other filters in this file
        /// take a single text string.
        /// </summary>
        public DataTable HSPR_FeesDailySysCost_Filter(string SQL, string UserCode)
            => Table(nameof(HSPR_FeesDailySysCost_Filter), SQL, UserCode);

        /// <summary>
        /// Receipt shape plus Step.
        /// </summary>
        public void HSPR_FeesDailySysCost_PaidInsUpdate(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState, int Step)
            => Exec(nameof(HSPR_FeesDailySysCost_PaidInsUpdate), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState, Step);

        /// <summary>
        /// Receipt shape plus Step.
        /// </summary>
        public void HSPR_FeesDailySysCost_PaidPrecInsUpdate(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState, int Step)
            => Exec(nameof(HSPR_FeesDailySysCost_PaidPrecInsUpdate), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState, Step);

        /// <summary>
        /// Receipt shape plus Step.
        /// </summary>
        public void HSPR_FeesDailySysCost_PrecInsUpdate(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState, int Step)
            => Exec(nameof(HSPR_FeesDailySysCost_PrecInsUpdate), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState, Step);

        /// <summary>
        /// Receipt shape plus Step.
        /// </summary>
        public void HSPR_FeesDailySysCost_RefundInsUpdate(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState, int Step)
            => Exec(nameof(HSPR_FeesDailySysCost_RefundInsUpdate), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState, Step);

        /// <summary>
        /// Receipt shape plus Step.
        /// </summary>
        public void HSPR_FeesDailySysCost_RefundPrecInsUpdate(int CommID, string SearchUserCode, string UserCode, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate, string KeyAll, int BuildSNum, int RegionSNum, int RoomState, int Step)
            => Exec(nameof(HSPR_FeesDailySysCost_RefundPrecInsUpdate), CommID, SearchUserCode, UserCode, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate, KeyAll, BuildSNum, RegionSNum, RoomState, Step);

        /// <summary>
        /// Takes CommID and SearchUserCode.
        /// </summary>
        public void HSPR_FeesDailySysCost_UpdateStat(int CommID, string SearchUserCode)
            => Exec(nameof(HSPR_FeesDailySysCost_UpdateStat), CommID, SearchUserCode);

        /// <summary>
        /// Uses a six-argument cut-search shape: CommID, string OptCode, EditBeginDate,
        /// EditEndDate, CutEndDate and int FeesDateType. All three dates are strings.
        /// </summary>
        public void HSPR_FeesDebtsCutSearch_AdvancePaidUpdate(int CommID, string OptCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType)
            => Exec(nameof(HSPR_FeesDebtsCutSearch_AdvancePaidUpdate), CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

        /// <summary>
        /// Same six arguments as the advance-paid update above.
        /// </summary>
        public void HSPR_FeesDebtsCutSearch_InsInitFees(int CommID, string OptCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType)
            => Exec(nameof(HSPR_FeesDebtsCutSearch_InsInitFees), CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

        /// <summary>
        /// Cut-search shape with Step appended.
        /// </summary>
        public void HSPR_FeesDebtsCutSearch_OffsetPreDelUpdate(int CommID, string OptCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_FeesDebtsCutSearch_OffsetPreDelUpdate), CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType, Step);

        /// <summary>
        /// Cut-search shape plus Step.
        /// </summary>
        public void HSPR_FeesDebtsCutSearch_OffsetPreUpdate(int CommID, string OptCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_FeesDebtsCutSearch_OffsetPreUpdate), CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType, Step);

        /// <summary>
        /// Cut-search shape plus Step.
        /// </summary>
        public void HSPR_FeesDebtsCutSearch_OffsetWaivDelUpdate(int CommID, string OptCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_FeesDebtsCutSearch_OffsetWaivDelUpdate), CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType, Step);

        /// <summary>
        /// Cut-search shape plus Step.
        /// </summary>
        public void HSPR_FeesDebtsCutSearch_OffsetWaivUpdate(int CommID, string OptCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_FeesDebtsCutSearch_OffsetWaivUpdate), CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType, Step);

        /// <summary>
        /// Six-argument cut-search shape.
        /// </summary>
        public void HSPR_FeesDebtsCutSearch_PaidUpdate(int CommID, string OptCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType)
            => Exec(nameof(HSPR_FeesDebtsCutSearch_PaidUpdate), CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

        /// <summary>
        /// Six-argument cut-search shape.
        /// </summary>
        public void HSPR_FeesDebtsCutSearch_PrecPaidUpdate(int CommID, string OptCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType)
            => Exec(nameof(HSPR_FeesDebtsCutSearch_PrecPaidUpdate), CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

        /// <summary>
        /// Drops FeesDateType, so it takes only five arguments.
        /// </summary>
        public void HSPR_FeesDebtsCutSearch_UpdateStatist(int CommID, string OptCode, string EditBeginDate, string EditEndDate, string CutEndDate)
            => Exec(nameof(HSPR_FeesDebtsCutSearch_UpdateStatist), CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate);

        /// <summary>
        /// Scoped by UserCode alone, with no CommID.
        /// </summary>
        public void HSPR_FeesDebtsCutSearchNine_DeleteMain(string UserCode)
            => Exec(nameof(HSPR_FeesDebtsCutSearchNine_DeleteMain), UserCode);

        /// <summary>
        /// RoomStates and CorpCostIDs arrive as single strings and go through unsplit.
        /// </summary>
        public void HSPR_FeesDebtsCutSearchNine_InsUpdate(int CommID, string UserCode, string RoomStates, string CorpCostIDs)
            => Exec(nameof(HSPR_FeesDebtsCutSearchNine_InsUpdate), CommID, UserCode, RoomStates, CorpCostIDs);

        /// <summary>
        /// Takes only UserCode, like DeleteMain.
        /// </summary>
        public void HSPR_FeesDebtsCutSearchNine_UpdateStat(string UserCode)
            => Exec(nameof(HSPR_FeesDebtsCutSearchNine_UpdateStat), UserCode);

        /// <summary>
        /// Page fills PageCount and Counts. It takes StrCondition, PageIndex and PageSize, but no
        /// ViewName.
        /// </summary>
        public DataTable HSPR_FeesDetail_ZGYH_Recon_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(HSPR_FeesDetail_ZGYH_Recon_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// Returns the string from Text unchanged. Nothing here parses it as a date, so callers
        /// must handle whatever text comes back.
        /// </summary>
        public string HSPR_FeesDueCutSearch_FilterMinDueDate(int CommID, string UserCode)
            => Text(nameof(HSPR_FeesDueCutSearch_FilterMinDueDate), CommID, UserCode);

        /// <summary>
        /// 16 arguments. CustTypeID, ChargeTypeID, RoomState, RoomID and CustID are strings here,
        /// not numbers, and IsFreeze, GetID and NetMac are strings too. Only CommID and the final
        /// FeesDateType are ints.
        /// </summary>
        public void HSPR_FeesDueCutSearch_InsInitFees(int CommID, string UserCode, string BeginDate, string EndDate, string RegionSNums, string CustTypeID, string ChargeTypeID, string RoomState, string RoomID, string CustID, string StanIDs, string ParkIDs, string IsFreeze, string GetID, string NetMac, int FeesDateType)
            => Exec(nameof(HSPR_FeesDueCutSearch_InsInitFees), CommID, UserCode, BeginDate, EndDate, RegionSNums, CustTypeID, ChargeTypeID, RoomState, RoomID, CustID, StanIDs, ParkIDs, IsFreeze, GetID, NetMac, FeesDateType);

        /// <summary>
        /// Order is CommID, UserCode, BeginDate, EndDate, FeesStartDate, FeesDateType, Step.
        /// </summary>
        public void HSPR_FeesDueCutSearchSec_InsInitFees(int CommID, string UserCode, string BeginDate, string EndDate, string FeesStartDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_FeesDueCutSearchSec_InsInitFees), CommID, UserCode, BeginDate, EndDate, FeesStartDate, FeesDateType, Step);

        /// <summary>
        /// Takes CommID and UserCode.
        /// </summary>
        public void HSPR_FeesDueCutSearchSec_Stat(int CommID, string UserCode)
            => Exec(nameof(HSPR_FeesDueCutSearchSec_Stat), CommID, UserCode);

        /// <summary>
        /// Mirrors HSPR_FeesDebtsCutSearch_AdvancePaidUpdate, but the second argument is UserCode
        /// rather than OptCode.
        /// </summary>
        public void HSPR_FeesDueSecCutSearch_AdvancePaidUpdate(int CommID, string UserCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType)
            => Exec(nameof(HSPR_FeesDueSecCutSearch_AdvancePaidUpdate), CommID, UserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

        /// <summary>
        /// 17 arguments with two user codes: UserCode1 second and UserCode2 second to last. Guid is
        /// a string parameter, not System.Guid, and it hides that type name inside this method.
        /// </summary>
        public void HSPR_FeesDueSecCutSearch_InsInitFees(int CommID, string UserCode1, string EditBeginDate, string EditEndDate, string CutEndDate, string RegionSNums, string CustTypeID, string ChargeTypeID, string RoomState, string RoomID, string CustID, string StanIDs, string StrstrCarparkIDs, string IsFreeze, string Guid, string UserCode2, int FeesDateType)
            => Exec(nameof(HSPR_FeesDueSecCutSearch_InsInitFees), CommID, UserCode1, EditBeginDate, EditEndDate, CutEndDate, RegionSNums, CustTypeID, ChargeTypeID, RoomState, RoomID, CustID, StanIDs, StrstrCarparkIDs, IsFreeze, Guid, UserCode2, FeesDateType);

        /// <summary>
        /// Six-argument shape with UserCode, plus Step.
        /// </summary>
        public void HSPR_FeesDueSecCutSearch_OffsetPreDelUpdate(int CommID, string UserCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_FeesDueSecCutSearch_OffsetPreDelUpdate), CommID, UserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType, Step);

        /// <summary>
        /// Same shape plus Step.
        /// </summary>
        public void HSPR_FeesDueSecCutSearch_OffsetPreUpdate(int CommID, string UserCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_FeesDueSecCutSearch_OffsetPreUpdate), CommID, UserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType, Step);

        /// <summary>
        /// Same shape plus Step.
        /// </summary>
        public void HSPR_FeesDueSecCutSearch_OffsetWaivDelUpdate(int CommID, string UserCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_FeesDueSecCutSearch_OffsetWaivDelUpdate), CommID, UserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType, Step);

        /// <summary>
        /// Same shape plus Step.
        /// </summary>
        public void HSPR_FeesDueSecCutSearch_OffsetWaivUpdate(int CommID, string UserCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType, int Step)
            => Exec(nameof(HSPR_FeesDueSecCutSearch_OffsetWaivUpdate), CommID, UserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType, Step);

        /// <summary>
        /// Six-argument shape without Step.
        /// </summary>
        public void HSPR_FeesDueSecCutSearch_PaidUpdate(int CommID, string UserCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType)
            => Exec(nameof(HSPR_FeesDueSecCutSearch_PaidUpdate), CommID, UserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

        /// <summary>
        /// Six-argument shape without Step.
        /// </summary>
        public void HSPR_FeesDueSecCutSearch_PrecPaidUpdate(int CommID, string UserCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType)
            => Exec(nameof(HSPR_FeesDueSecCutSearch_PrecPaidUpdate), CommID, UserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

        /// <summary>
        /// Six-argument shape, the same as the refund update below.
        /// </summary>
        public void HSPR_FeesDueSecCutSearch_RefundNoUpdate(int CommID, string UserCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType)
            => Exec(nameof(HSPR_FeesDueSecCutSearch_RefundNoUpdate), CommID, UserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

        /// <summary>
        /// Six-argument shape.
        /// </summary>
        public void HSPR_FeesDueSecCutSearch_RefundUpdate(int CommID, string UserCode, string EditBeginDate, string EditEndDate, string CutEndDate, int FeesDateType)
            => Exec(nameof(HSPR_FeesDueSecCutSearch_RefundUpdate), CommID, UserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

        /// <summary>
        /// Five arguments, with no FeesDateType.
        /// </summary>
        public void HSPR_FeesDueSecCutSearch_UpdateStatist(int CommID, string UserCode, string EditBeginDate, string EditEndDate, string CutEndDate)
            => Exec(nameof(HSPR_FeesDueSecCutSearch_UpdateStatist), CommID, UserCode, EditBeginDate, EditEndDate, CutEndDate);

        /// <summary>
        /// IID is a string here, while HSPR_FeesOffSet_Delete takes a long IID. Sysdate is a
        /// DateTime and Auditing an int.
        /// </summary>
        public void HSPR_FeesDueTransAuditing(string IID, string UserCode, string UserName, DateTime Sysdate, int Auditing)
            => Exec(nameof(HSPR_FeesDueTransAuditing), IID, UserCode, UserName, Sysdate, Auditing);

        /// <summary>
        /// Takes the same string IID as the auditing call, plus int ReType.
        /// </summary>
        public void HSPR_FeesDueTransCancelSetting(string IID, int ReType)
            => Exec(nameof(HSPR_FeesDueTransCancelSetting), IID, ReType);

        /// <summary>
        /// CommID is a long here, while most calls take an int. FeesID, CustID and OldCustID are
        /// longs; the new and old customer IDs sit side by side, so their order matters.
        /// </summary>
        public void HSPR_FeesDueTransSetting(long CommID, long FeesID, long CustID, long OldCustID, string UserCode, string UserName, DateTime Sysdate, int Auditing)
            => Exec(nameof(HSPR_FeesDueTransSetting), CommID, FeesID, CustID, OldCustID, UserCode, UserName, Sysdate, Auditing);

        /// <summary>
        /// Order is int CommID, long FreezeID, long FeesID1, UserCode, FrzReason. FrzReason is
        /// forwarded even when null.
        /// </summary>
        public void HSPR_FeesFreeze_InFreeze(int CommID, long FreezeID, long FeesID1, string UserCode, string FrzReason)
            => Exec(nameof(HSPR_FeesFreeze_InFreeze), CommID, FreezeID, FeesID1, UserCode, FrzReason);

        /// <summary>
        /// Exactly the same parameters as InFreeze above, so only the name decides freezing or
        /// unfreezing.
        /// </summary>
        public void HSPR_FeesFreeze_UnFreeze(int CommID, long FreezeID, long FeesID1, string UserCode, string FrzReason)
            => Exec(nameof(HSPR_FeesFreeze_UnFreeze), CommID, FreezeID, FeesID1, UserCode, FrzReason);

        /// <summary>
        /// 14 arguments: decimal MeterPrice keeps its precision, CreYear1 and CreMonth1 are
        /// unchecked ints, and CustID and RoomID are longs followed by UploadUserCode and UploadID.
        /// </summary>
        public void HSPR_FeesMeterAdd_Cre(int CommID, string UserCode, int MeterType, decimal MeterPrice, long CostID, int CreYear1, int CreMonth1, int RegionSNum, long CustTypeID, long ChargeTypeID, long CustID, long RoomID, string UploadUserCode, string UploadID)
            => Exec(nameof(HSPR_FeesMeterAdd_Cre), CommID, UserCode, MeterType, MeterPrice, CostID, CreYear1, CreMonth1, RegionSNum, CustTypeID, ChargeTypeID, CustID, RoomID, UploadUserCode, UploadID);

        /// <summary>
        /// Forwards one Query string unchanged.
        /// </summary>
        public DataTable HSPR_FeesMeterAdd_Filter(string Query)
            => Table(nameof(HSPR_FeesMeterAdd_Filter), Query);

        /// <summary>
        /// Returns the bool that Exists yields for CommID and two DateTime values. It does no date
        /// comparison of its own.
        /// </summary>
        public bool HSPR_FeesOffSet_Check(int CommID, DateTime Sysdate, DateTime Change)
            => Exists(nameof(HSPR_FeesOffSet_Check), CommID, Sysdate, Change);

        /// <summary>
        /// Takes a long IID, unlike the string IID of the due-transfer calls.
        /// </summary>
        public void HSPR_FeesOffSet_Delete(long IID)
            => Exec(nameof(HSPR_FeesOffSet_Delete), IID);

        /// <summary>
        /// Ref row forwarded as a plain argument. The same row type serves the update below.
        /// </summary>
        public void HSPR_FeesOffSet_Insert(ref DBComTables.Customer.TbHSPRFeesOffSet row)
            => Exec(nameof(HSPR_FeesOffSet_Insert), row);

        /// <summary>
        /// Same row type and forwarding as the insert above.
        /// </summary>
        public void HSPR_FeesOffSet_Update(ref DBComTables.Customer.TbHSPRFeesOffSet row)
            => Exec(nameof(HSPR_FeesOffSet_Update), row);

        /// <summary>
        /// Order is long PayID, PayMemo, UserCode, int AuditType, int Audit. The two ints are
        /// adjacent, so swapping them is not caught.
        /// </summary>
        public void HSPR_FeesPayment_Audit(long PayID, string PayMemo, string UserCode, int AuditType, int Audit)
            => Exec(nameof(HSPR_FeesPayment_Audit), PayID, PayMemo, UserCode, AuditType, Audit);

        /// <summary>
        /// Returns the string from Text. The range parameters are named StarDate and EndevDate and
        /// are strings, with IsAuditing as an int.
        /// </summary>
        public string HSPR_FeesPayment_Check(int CommID, string StarDate, string EndevDate, int IsAuditing, string UserCode)
            => Text(nameof(HSPR_FeesPayment_Check), CommID, StarDate, EndevDate, IsAuditing, UserCode);

        /// <summary>
        /// Takes only PayID. The receipts delete below is a separate call on the same key.
        /// </summary>
        public void HSPR_FeesPayment_Delete(long PayID)
            => Exec(nameof(HSPR_FeesPayment_Delete), PayID);

        /// <summary>
        /// Same single PayID as HSPR_FeesPayment_Delete, and it is not invoked by that method.
        /// </summary>
        public void HSPR_FeesPayment_DeleteReceipts(long PayID)
            => Exec(nameof(HSPR_FeesPayment_DeleteReceipts), PayID);

        /// <summary>
        /// Forwards the Filter string unchanged.
        /// </summary>
        public DataTable HSPR_FeesPayment_Filter(string Filter)
            => Table(nameof(HSPR_FeesPayment_Filter), Filter);

        /// <summary>
        /// Takes PayID and PayMemo.
        /// </summary>
        public void HSPR_FeesPayment_Refer(long PayID, string PayMemo)
            => Exec(nameof(HSPR_FeesPayment_Refer), PayID, PayMemo);

        /// <summary>
        /// Takes only PayID, the receipt-level companion of Refer.
        /// </summary>
        public void HSPR_FeesPayment_ReferReceipts(long PayID)
            => Exec(nameof(HSPR_FeesPayment_ReferReceipts), PayID);

        /// <summary>
        /// Takes only CommID.
        /// </summary>
        public DataTable HSPR_FeesPayment_SearchNoPeriod(int CommID)
            => Table(nameof(HSPR_FeesPayment_SearchNoPeriod), CommID);

        /// <summary>
        /// CorpID is a string, and CutEndDate is a string date.
        /// </summary>
        public DataTable HSPR_FeesPayment_SearchNoPeriodAmount(int CommID, string CorpID, string CutEndDate)
            => Table(nameof(HSPR_FeesPayment_SearchNoPeriodAmount), CommID, CorpID, CutEndDate);

        /// <summary>
        /// Takes CommID, UserCode and a string date range.
        /// </summary>
        public DataTable HSPR_FeesPayment_SearchNoPeriodDetail(int CommID, string UserCode, string BeginDate, string EndDate)
            => Table(nameof(HSPR_FeesPayment_SearchNoPeriodDetail), CommID, UserCode, BeginDate, EndDate);

        /// <summary>
        /// Despite the Update suffix, it goes through Table and returns a DataTable. It takes
        /// CommID, BeginDate, EndDate and ChargeMode.
        /// </summary>
        public DataTable HSPR_FeesPayment_SearchNoPeriodUser_Update(int CommID, string BeginDate, string EndDate, string ChargeMode)
            => Table(nameof(HSPR_FeesPayment_SearchNoPeriodUser_Update), CommID, BeginDate, EndDate, ChargeMode);

        /// <summary>
        /// Takes CommID and UserCode.
        /// </summary>
        public DataTable HSPR_FeesPayment_SearchUserNoPeriod(int CommID, string UserCode)
            => Table(nameof(HSPR_FeesPayment_SearchUserNoPeriod), CommID, UserCode);

        /// <summary>
        /// Same arguments as the non-user amount search.
        /// </summary>
        public DataTable HSPR_FeesPayment_SearchUserNoPeriodAmount(int CommID, string CorpID, string CutEndDate)
            => Table(nameof(HSPR_FeesPayment_SearchUserNoPeriodAmount), CommID, CorpID, CutEndDate);

        /// <summary>
        /// Same arguments as HSPR_FeesPayment_SearchNoPeriodDetail.
        /// </summary>
        public DataTable HSPR_FeesPayment_SearchUserNoPeriodDetail(int CommID, string UserCode, string BeginDate, string EndDate)
            => Table(nameof(HSPR_FeesPayment_SearchUserNoPeriodDetail), CommID, UserCode, BeginDate, EndDate);

        /// <summary>
        /// Also returns a DataTable despite the Update suffix, with the same four arguments as its
        /// non-user counterpart.
        /// </summary>
        public DataTable HSPR_FeesPayment_SearchUserNoPeriodUser_Update(int CommID, string BeginDate, string EndDate, string ChargeMode)
            => Table(nameof(HSPR_FeesPayment_SearchUserNoPeriodUser_Update), CommID, BeginDate, EndDate, ChargeMode);

        /// <summary>
        /// Takes long PayID, a string KsPaymentMethod and a decimal KPaymentAmount after CommID.
        /// </summary>
        public void HSPR_FeesPaymentMethod_InsUpdate(int CommID, long PayID, string KsPaymentMethod, decimal KPaymentAmount)
            => Exec(nameof(HSPR_FeesPaymentMethod_InsUpdate), CommID, PayID, KsPaymentMethod, KPaymentAmount);

        /// <summary>
        /// Ref row forwarded as a plain argument and never reassigned.
        /// </summary>
        public DataTable HSPR_FeesReceipts_Base_Filter(ref DBComTables.Charges.TbHSPRFeesReceipts row)
            => Table(nameof(HSPR_FeesReceipts_Base_Filter), row);

        /// <summary>
        /// Takes long CustID and RoomID, a string RemitterUnit and an int SourceType.
        /// </summary>
        public DataTable HSPR_FeesReceipts_GetRemitterUnit(int CommID, long CustID, long RoomID, string RemitterUnit, int SourceType)
            => Table(nameof(HSPR_FeesReceipts_GetRemitterUnit), CommID, CustID, RoomID, RemitterUnit, SourceType);

        /// <summary>
        /// Ref row forwarded to Exec, and nothing is returned.
        /// </summary>
        public void HSPR_FeesSurplusSetting_InsUpdate(ref DBComTables.Charges.TbHSPRFeesSurplusSetting row)
            => Exec(nameof(HSPR_FeesSurplusSetting_InsUpdate), row);

        /// <summary>
        /// Ref row forwarded to Table. The daily-transfer calls below take plain values instead.
        /// </summary>
        public DataTable HSPR_FeesTransferDaily_Base_Filter(ref DBComTables.Charges.TbHSPRFeesTransferDaily row)
            => Table(nameof(HSPR_FeesTransferDaily_Base_Filter), row);

        /// <summary>
        /// Takes CommID and two user codes, UserCode1 then UserCode2.
        /// </summary>
        public void HSPR_FeesTransferDaily_End(int CommID, string UserCode1, string UserCode2)
            => Exec(nameof(HSPR_FeesTransferDaily_End), CommID, UserCode1, UserCode2);

        /// <summary>
        /// Eight arguments: CommID, UserCode1, UserCode2, ChargeMode, long CustTypeID, long
        /// ChargeTypeID, StartDate, EndDate.
        /// </summary>
        public void HSPR_FeesTransferDaily_Process_1(int CommID, string UserCode1, string UserCode2, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate)
            => Exec(nameof(HSPR_FeesTransferDaily_Process_1), CommID, UserCode1, UserCode2, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate);

        /// <summary>
        /// Same parameters as Process_1. Nothing here makes one depend on the other.
        /// </summary>
        public void HSPR_FeesTransferDaily_Process_2(int CommID, string UserCode1, string UserCode2, string ChargeMode, long CustTypeID, long ChargeTypeID, string StartDate, string EndDate)
            => Exec(nameof(HSPR_FeesTransferDaily_Process_2), CommID, UserCode1, UserCode2, ChargeMode, CustTypeID, ChargeTypeID, StartDate, EndDate);

        /// <summary>
        /// Takes CommID, both user codes and a string date range. This class does not enforce any
        /// order among Start, Process_1, Process_2 and End; each call stands alone.
        /// </summary>
        public void HSPR_FeesTransferDaily_Start(int CommID, string UserCode1, string UserCode2, string StartDate, string EndDate)
            => Exec(nameof(HSPR_FeesTransferDaily_Start), CommID, UserCode1, UserCode2, StartDate, EndDate);
    }
}
