/*
 * Generates the fee records of one lease contract from its billing settings. CaluFee first loads
 * the contract row and stops with an error message when no qualifying row exists or its pay period
 * is -1. It then walks each setting row of the contract; every row carries its own start, end and
 * due dates, price, quantity, rounding, increase rule and waiver window. For CalcType 0 and 1 the
 * code steps through periods: it raises the price through GetIncrePrice on a month count or an
 * increase date, stretches advance periods by waived days, and prorates part-months by their day
 * count. CalcType 2 takes ready-made rows from HSPR_Contract_Calc. Every fee goes to InsertFee,
 * either one per period or segment or one summed fee when the row's cycle is 0, and the price,
 * increase counters, DueSeconds and Comment are method locals carried from one period, customer
 * and row to the next, so loop order shapes both amounts and due timestamps.
 */
using System;

using DBUtility;
using System.Data;
using System.Data.SqlClient;


using DapperExtensions;
using Dapper;

using DBComTables;
using DBComTables.HSPR;
using BusinessRule;

namespace Libraries
{		
	public partial class RoomRental : PubInfo
    {
        /// <summary>
        /// 计算账单的递增周期
        /// </summary>
        private void CaluFee(long ContID, bool bIsAuditing, ref String ErrorMessage)
        {
            //租赁付款合同明细信息

            string LeaseBeginDate = "";//合同开始日期                      
            // Dates read from the contract and the settings are held as strings and checked
            // against the empty string before use. They are parsed into the DateTime locals
            // declared below before any arithmetic is done. The string forms are what the summed
            // cycle-0 mode finally hands to InsertFee as the fee's due date, start and end.
            string LeaseEndDate = "";                       //合同结束日期
            string PostponeDate = "";//免租期
            string FavBeginDate = "";            //优惠开始日期
            string FavEndDate = "";//优惠结束日期
            // Reassigned from each setting row's DueDate. In the per-customer mode it is also
            // overwritten through ref by GetPeriod for every listed customer before parsing, so
            // its value depends on which loop last touched it.
            string CaluDueDate = "";//计算应收日期
            string CaluStartDate = "";//计算开始日期
            string CaluEndDate = "";//计算截至日期
            string Comment = "";//备注
            // Parsed due date of the current period. After each period it is advanced by AddMonth
            // with DueDay, so each later fee falls due one cycle after the previous one while
            // aiming at the same day of the month.
            DateTime CaluDueDate2 = new DateTime(1900, 1, 1);//计算应收日期
            DateTime CaluStartDate2 = new DateTime(1900, 1, 1);//计算开始日期
            // Start of the window's first period, captured before the loops move CaluStartDate2
            // forward. Actual billing on a one-month cycle compares segment starts with it to find
            // the opening segment and record its amount in FirstAmount.
            DateTime FirstStartDate = new DateTime(1900, 1, 1);//第一期开始日期
            // In the computed branches this is set to the day after the window's last day, making
            // the window half-open. A date equal to it lies outside, and the last billed day is
            // always CaluEndDate2 minus one day. In the CalcType 2 path it keeps the parsed end
            // date itself.
            DateTime CaluEndDate2 = new DateTime(1900, 1, 1);//计算截至日期的次日
            // Bounds of the current segment in actual-occurrence billing. That billing splits each
            // period at GetDivDate boundaries and prices each piece against the day count of its
            // own month.
            DateTime SegStartDate = new DateTime(1900, 1, 1);//分段开始日期
            DateTime SegEndDate = new DateTime(1900, 1, 1);//分段结束日期
            // Date of the next price increase in actual-occurrence billing. It starts IncrePeriod
            // calendar months after the window start and moves IncrePeriod months further each
            // time a segment crossing it has been split and repriced.
            DateTime IncreDate = new DateTime(1900, 1, 1);//下次递增日期
            string WaivBeginDate = "";//减免期开始期
            string WaivEndDate = "";//减免期结束期
            // A value of 1 turns on the waiver adjustment in advance billing. The adjustment
            // pushes a period's exclusive end later by the waived days while the period's charge
            // is still computed from its normal months, so the waived days add no cost.
            int IsWaiv = 0; //是否减免
            // Parsed waiver bounds. The day-count arithmetic below subtracts these DateTime values
            // directly, while the string forms only take part in the enabling test.
            DateTime WaivBeginDate2 = new DateTime(1900, 1, 1);//减免期开始期
            DateTime WaivEndDate2 = new DateTime(1900, 1, 1);//减免期结束期

            //计费方案
            int ContPeriod = 1;//计费周期
            // Day of month the cycle is anchored on, taken from the period start and passed to
            // every AddMonth call so month steps keep aiming at that day. The one-month
            // actual-billing path can re-anchor it to the day after a snapped period end.
            int StartDay = 0;//开始日
            // Day of month of the first due date. Due dates are advanced with it so a due date
            // that shifts in a short month can return to its day later.
            int DueDay = 0;//应收日
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            string UserCode = Bp.LoginUserCode;
            long CustID = 0;//客户ID
            long RoomID = 0;//客户房间ID
            // Copied into ContPeriod when the contract loads. Its value -1 ends the method before
            // any setting row is read.
            int PayPeriod = 0;//缴费周期
            // Chooses between advance billing (0), which charges whole periods up front and
            // applies waivers, and actual-occurrence billing (1), which cuts periods into dated
            // segments, prorates each by days and splits at increase dates. Values other than 0
            // and 1 compute nothing in the CalcType 0 and 1 branches.
            int PayType = 0; //计费类别 0预收 1实际发生收费
            long CostID = 0;//费项ID
            long SetID = 0;//计费设置ID
            string Remark = "";
            // Quantity multiplied into the monthly price by the CalcType 0 formulas. The CalcType
            // 1 formulas use ContPrice alone, treating it as the period's whole amount.
            decimal ContNum = 0;//计费数量
            // Only 0 and 1 are computed in this method and 2 is delegated to HSPR_Contract_Calc. A
            // setting row with any other value produces no fee.
            int CalcType = 0;//0补足模式 1按天计算模式（天/天*月数） 2手工录入
            // Running price. Increases and GetPrice overwrite it in place, so a raise made in one
            // period stays in force for all later periods of the same row. In per-customer mode,
            // the GetPrice call at each customer's window start reloads it.
            decimal ContPrice = 0;//每月价格
            decimal IncreRate = 0;//递增幅度
            int IncreType = 0;//递增方式 连续型 累计型
            // Months between increases. The month-counting scheme compares IncreCount with it, and
            // actual billing also uses it to space IncreDate. In actual billing a value of 0
            // disables the date-based increase through the IncrePeriod > 0 tests.
            int IncrePeriod = 0;//递增周期
            string FeeStartDate = "";
            string FeeEndDate = "";
            string FeeDueDate = "";
            // Added as seconds to every fee's due date and incremented after each fee, so each fee
            // carries one second more than the one generated before it. It is not reset anywhere
            // in the method, so the count runs on across setting rows, customers and periods.
            int DueSeconds = 0;
            // Amount of the fee or period being built. It is reset to 0 before each period, tail
            // or segment and then summed over the months or parts that make it up.
            decimal DueDateAmount = 0;
            // Divisor for proration, set to a month's day count just before each division. Being
            // decimal, an int day count divided by it keeps its fraction: 12 / 30m is 0.4, where
            // int division would give 0 and drop the part-month entirely.
            decimal MonthDayNum = 30.0m;
            // Running total of segments already billed in the current period under CalcType 1
            // actual billing. The period's closing segment is set to ContPrice minus this total,
            // so the segments add up exactly to ContPrice. It is reset to 0 after each period.
            decimal SumAmount = 0;
            // Amount charged for the opening segment under CalcType 0 actual billing. The closing
            // segment is later charged one full month minus this value, so the two partial ends
            // together make exactly one month's charge.
            decimal FirstAmount = 0;
            // Difference that replaces the closing segment's own computed amount in both top-up
            // rules: full month minus FirstAmount, or ContPrice minus SumAmount.
            decimal DiffAmount = 0;
            int MonthIndex = 0;
            // Exclusive end of the current period, which is also where the next period begins.
            // Waiver days move it later before the fee end is derived from it, and the loop
            // conditions compare it with CaluEndDate2.
            DateTime NextDate = new DateTime(1900, 1, 1);
            // Months billed since the last increase in the month-counting scheme. Once it exceeds
            // IncrePeriod the price is raised and IncrePeriod is subtracted. With IncrePeriod 12,
            // months 1 to 12 keep the price, month 13 gets the raised price and the count drops
            // back to 1.
            int IncreCount = 0;
            // A value of 1 together with advance billing sends the row to the per-customer path,
            // which lists customers with GetComputeCust, asks GetPeriod for each customer's
            // window, and ends the setting loop afterwards.
            int IsContinueTime = 0; //计费方式 0按照租赁合同的月份计算 1每月底计算
            // Decimal places handed to AppGlobal.Round. Each setting row replaces this default
            // before any amount is rounded.
            int RoundingNum = 2;//小数位的设置
            DateTime TmpDate;

            //租赁合同
            TbHSPRLeaseContract tb_HSPR_LeaseContract = new TbHSPRLeaseContract();
            tb_HSPR_LeaseContract.SQLEx = " and CommID = " + CommID.ToString() + " and ContID = " + ContID.ToString() + " and isnull(IsDelete,0) = 0 ";
            tb_HSPR_LeaseContract.SQLEx += " and (not LeaseEndDate is null) ";
            tb_HSPR_LeaseContract.SQLEx += " and ((not FavEndDate is null) or (not LeaseBeginDate is null) or (not PostponeDate is null)) ";
            DataTable dt_LeaseContract = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseContract_Base_Filter(ref tb_HSPR_LeaseContract);
            if (dt_LeaseContract.Rows.Count > 0)
            {
                // Only the first returned row is used. The date columns become strings and the pay
                // settings become ints.
                DataRow dr = dt_LeaseContract.Rows[0];

                LeaseBeginDate = AppGlobal.StrDateToDate(dr["LeaseBeginDate"].ToString());//合同开始日期                

                LeaseEndDate = AppGlobal.StrDateToDate(dr["LeaseEndDate"].ToString());   //合同结束日期

                FavBeginDate = AppGlobal.StrDateToDate(dr["FavBeginDate"].ToString());//优惠开始日期                
                FavEndDate = AppGlobal.StrDateToDate(dr["FavEndDate"].ToString());   //优惠结束日期
                PostponeDate = AppGlobal.StrDateToDate(dr["PostponeDate"].ToString());//免租期

                PayPeriod = AppGlobal.StrToInt(dr["PayPeriod"].ToString());
                PayType = AppGlobal.StrToInt(dr["PayType"].ToString());

                IsContinueTime = AppGlobal.StrToInt(dr["IsContinueTime"].ToString());

                // The preferential period's end is moved one day later, so a start taken from it
                // falls on the first day after that period. A preferential end on day 10 gives a
                // start of day 11.
                if (FavEndDate != "")
                {
                    TmpDate = AppGlobal.StrToDate(FavEndDate);
                    TmpDate = TmpDate.AddDays(1);
                    FavEndDate = TmpDate.ToString("yyyy-MM-dd");
                }
                // PayPeriod -1 means the contract is charged by proportion. No fee is generated,
                // and the message asks the caller to enter the fees by hand.
                ContPeriod = PayPeriod;
                if (PayPeriod == -1)
                {
                    ErrorMessage = "计费周期为按比例计费，请手动输入费用！";
                    return;
                }
            }
            else
            {
                // No qualifying contract row: the message reports incomplete start or end dates
                // and nothing is generated.
                ErrorMessage = "合同的开始和结束时间没有填写完整！";
                return;
            }
            // Released once its values have been copied into locals.
            dt_LeaseContract.Dispose();

            // The starting point is LeaseBeginDate, falling back to the shifted preferential end
            // and then to PostponeDate when the earlier ones are empty.
            if (LeaseBeginDate == "")
            {
                if (FavEndDate == "")
                {
                    CaluStartDate = PostponeDate;

                }
                else
                {

                    CaluStartDate = FavEndDate;
                }
            }
            else
            {
                CaluStartDate = LeaseBeginDate;
            }
            // Each check raises the start to a later available date; CompDateDay(a, b) > 0 is read
            // throughout as b lying after a. CaluStartDate ends as the latest of PostponeDate, the
            // shifted preferential end and LeaseBeginDate. With a lease begin on day 1, a postpone
            // date on day 15 and no preferential end, the start becomes day 15.
            if (PostponeDate != "")
            {
                if (AppGlobal.CompDateDay(CaluStartDate, PostponeDate) > 0)
                {
                    CaluStartDate = PostponeDate;
                }
            }
            if (FavEndDate != "")
            {
                if (AppGlobal.CompDateDay(CaluStartDate, FavEndDate) > 0)
                {
                    CaluStartDate = FavEndDate;
                }
            }
            if (LeaseBeginDate != "")
            {
                if (AppGlobal.CompDateDay(CaluStartDate, LeaseBeginDate) > 0)
                {
                    CaluStartDate = LeaseBeginDate;
                }
            }
            // The contract's end date is taken as the last day to bill at contract level.
            CaluEndDate = LeaseEndDate;//计算的截至日期等于结束日期

            // Reads every setting row of the contract. A row names a customer, room and cost item
            // and holds its own window, price, quantity, rounding, increase rule and waiver, and
            // each row is processed independently except for the shared running locals.
            TbHSPRLeaseContractSetting tb_HSPR_LeaseContractSetting = new TbHSPRLeaseContractSetting();
            tb_HSPR_LeaseContractSetting.SQLEx = " and ContID = " + ContID.ToString() + " ";
            DataTable dt_LeaseContractSetting = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseContractSetting_Base_Filter(ref tb_HSPR_LeaseContractSetting);
            foreach (DataRow dr2 in dt_LeaseContractSetting.Rows)
            {
                // Identifiers and pricing for this row; ContPeriod, ContPrice and the increase
                // settings replace whatever the previous row left behind.
                Remark = "";                 
                SetID = AppGlobal.StrToLong(dr2["SetID"].ToString());
                CustID = AppGlobal.StrToLong(dr2["CustID"].ToString());//客户ID
                RoomID = AppGlobal.StrToLong(dr2["RoomID"].ToString());//房间ID
                CostID = AppGlobal.StrToLong(dr2["CostID"].ToString());//费项ID
                RoundingNum = AppGlobal.StrToInt(dr2["RoundingNum"].ToString());//小数位
                ContPeriod = AppGlobal.StrToInt(dr2["ContPeriod"].ToString());//计费周期
                ContNum = AppGlobal.StrToDec(dr2["ContNum"].ToString());
                CalcType = AppGlobal.StrToInt(dr2["CalcType"].ToString());
                ContPrice = AppGlobal.StrToDec(dr2["ContPrice"].ToString());
                IncreType = AppGlobal.StrToInt(dr2["IncreType"].ToString());
                IncreRate = AppGlobal.StrToDec(dr2["IncreRate"].ToString());
                IncrePeriod = AppGlobal.StrToInt(dr2["IncrePeriod"].ToString());
                // The row's own DueDate, BeginDate and EndDate replace the contract-level window
                // for everything this row generates.
                CaluDueDate = AppGlobal.StrDateToDate(dr2["DueDate"].ToString());//计算应收日期                

                CaluStartDate = AppGlobal.StrDateToDate(dr2["BeginDate"].ToString());//计算开始日期               

                CaluEndDate = AppGlobal.StrDateToDate(dr2["EndDate"].ToString());//计算截至日期  

                // Round-tripping through DateTime brings the three dates to the yyyy-MM-dd
                // HH:mm:ss form used by the strings handed to InsertFee in the summed mode.
                CaluDueDate2 = AppGlobal.StrToDate(CaluDueDate);
                CaluStartDate2 = AppGlobal.StrToDate(CaluStartDate);
                CaluEndDate2 = AppGlobal.StrToDate(CaluEndDate);
                CaluDueDate = CaluDueDate2.ToString("yyyy-MM-dd HH:mm:ss");
                CaluStartDate = CaluStartDate2.ToString("yyyy-MM-dd HH:mm:ss");
                CaluEndDate = CaluEndDate2.ToString("yyyy-MM-dd HH:mm:ss");

                // Waiver flag and bounds for this row, parsed and reformatted the same way as the
                // billing window.
                IsWaiv = AppGlobal.StrToInt(dr2["IsWaiv"].ToString());//是否减免
                WaivBeginDate = AppGlobal.StrDateToDate(dr2["WaivBeginDate"].ToString());//减免期开始期
                WaivEndDate = AppGlobal.StrDateToDate(dr2["WaivEndDate"].ToString());//减免期结束期
                WaivBeginDate2 = AppGlobal.StrToDate(WaivBeginDate);
                WaivEndDate2 = AppGlobal.StrToDate(WaivEndDate);
                WaivBeginDate = WaivBeginDate2.ToString("yyyy-MM-dd HH:mm:ss");
                WaivEndDate = WaivEndDate2.ToString("yyyy-MM-dd HH:mm:ss");

                // A row whose start lies after its end is skipped without generating anything, and
                // the loop moves to the next setting row.
                if (AppGlobal.CompDateDay(CaluEndDate, CaluStartDate) > 0) continue;

                // Computed calculation types; any other type falls through to the delegated branch
                // at the end of the loop body.
                if ((CalcType == 0) || (CalcType == 1))
                {
                    // Cycle 0 bills the whole window as a single fee. It reuses the period
                    // machinery on one-month steps and sums every period into TotalAmount instead
                    // of inserting each one.
                    if (ContPeriod == 0)
                    {
                        #region 计费周期为0 整个期间合计一笔费用
                        // PeriodCount starts at 1 and drops by one after each pass. The CalcType 1
                        // branches add only while it is positive, so they contribute ContPrice
                        // once for the whole window, while CalcType 0 adds every month.
                        int PeriodCount = 1;
                        // A MonthPeriod of 1 makes each pass of the summing loops cover one month,
                        // so increases and price changes are checked month by month.
                        int MonthPeriod = 1;
                        decimal TotalAmount = 0;
                        // Per-customer advance mode. Every customer, room and cost item listed by
                        // GetComputeCust is billed over the window GetPeriod returns. All their
                        // amounts go into one TotalAmount, and a single InsertFee follows the
                        // loop.
                        if (IsContinueTime == 1 && PayType == 0)
                        {
                            DataTable dt_ComputeCust = GetComputeCust(ContID);
                            foreach (DataRow drCust in dt_ComputeCust.Rows)
                            {
                                // IDs from the listing replace the setting row's values. The
                                // single insert after the loop uses those of the last listed
                                // entry.
                                CustID = AppGlobal.StrToLong(drCust["CustID"].ToString());
                                RoomID = AppGlobal.StrToLong(drCust["RoomID"].ToString());
                                CostID = AppGlobal.StrToLong(drCust["CostID"].ToString());
                                // GetPeriod overwrites the three window strings through ref. A
                                // customer whose window comes back with any empty part adds
                                // nothing.
                                GetPeriod(ContID, CustID, RoomID, CostID, ref CaluStartDate, ref CaluEndDate, ref CaluDueDate);
                                if (CaluStartDate != "" && CaluEndDate != "" && CaluDueDate != "")
                                {
                                    // Parse the customer's window, with the end moved one day
                                    // forward so the loop tests can treat it as exclusive.
                                    CaluDueDate2 = AppGlobal.StrToDate(CaluDueDate);
                                    CaluStartDate2 = AppGlobal.StrToDate(CaluStartDate);
                                    FirstStartDate = CaluStartDate2;
                                    TmpDate = AppGlobal.StrToDate(CaluEndDate);
                                    CaluEndDate2 = TmpDate.AddDays(1);
                                    if (PayType == 0)//预收
                                    {
                                        // Counters and anchor days restart from this customer's
                                        // window, so one customer's increase count does not carry
                                        // into the next.
                                        IncreCount = 0;
                                        StartDay = CaluStartDate2.Day;
                                        DueDay = CaluDueDate2.Day;
                                        // The first period's exclusive end is one month after the
                                        // start, anchored on the start's day.
                                        NextDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, MonthPeriod);
                                        string PriceBeginDate = "";
                                        // GetPrice, called with true, is handed the window start
                                        // and refs to the increase type, quantity, price and rate.
                                        // Whatever it leaves there replaces the setting row's
                                        // values for this customer.
                                        GetPrice(ContID, CustID, RoomID, CostID, CaluStartDate2.ToString("yyyy-MM-dd HH:mm:ss"), true, ref PriceBeginDate, ref IncreType, ref ContNum, ref ContPrice, ref IncreRate);
                                        // Whole periods: the loop runs while a period's exclusive
                                        // end is strictly before the window's exclusive end. A
                                        // period ending exactly on the window's last day fails
                                        // this test and is billed in the tail block below, whose
                                        // month loop still charges it in full.
                                        while (AppGlobal.CompDateDay(NextDate, CaluEndDate2) > 0)
                                        {
                                            FeeStartDate = CaluStartDate2.ToString("yyyy-MM-dd HH:mm:ss");
                                            int WaivDays = 0;
                                            // Waiver: the waived days that fall inside this period
                                            // push NextDate later. The period grows while its
                                            // charge is still computed from its ordinary months.
                                            if (IsWaiv == 1 && WaivBeginDate != "1900-1-1" && WaivEndDate != "1900-1-1")
                                            {
                                                // The waiver starts on or after the period start:
                                                // count from the waiver start to its end, or up to
                                                // NextDate when the waiver runs past the period.
                                                if (AppGlobal.CompDateDay(CaluStartDate2, WaivBeginDate2) >= 0)
                                                {
                                                    if (AppGlobal.CompDateDay(NextDate, WaivEndDate2) <= 0)
                                                        WaivDays = (WaivEndDate2 - WaivBeginDate2).Days;
                                                    else
                                                        WaivDays = (NextDate - WaivBeginDate2).Days;
                                                }
                                                else
                                                {
                                                    // The waiver began before the period: count from the
                                                    // period start to the waiver end when that end lies
                                                    // after the start.
                                                    if (AppGlobal.CompDateDay(CaluStartDate2, WaivEndDate2) > 0)
                                                        WaivDays = (WaivEndDate2 - CaluStartDate2).Days;
                                                    else
                                                        WaivDays = 0;
                                                }
                                                // A negative count, such as a waiver beginning after
                                                // NextDate, means no waived days.
                                                if (WaivDays < 0)
                                                {
                                                    WaivDays = 0;
                                                }
                                                // When the waived days equal GetMaxDay of the waiver
                                                // start's date, the period is extended by one
                                                // calendar month rather than by days. A 30-day
                                                // waiver starting in a 30-day month therefore adds
                                                // one month even if the next month has 31 days.
                                                if (WaivDays == AppGlobal.GetMaxDay(WaivBeginDate2))
                                                    NextDate = NextDate.AddMonths(1);
                                                else
                                                    NextDate = NextDate.AddDays(WaivDays);
                                            }
                                            // FeeEndDate is the day before NextDate when NextDate
                                            // sits on the anchor day. Otherwise it comes from
                                            // AddMonth with a zero-month step on StartDay.
                                            if (NextDate.Day == StartDay)
                                                FeeEndDate = NextDate.AddDays(-1).ToString();
                                            else
                                                FeeEndDate = AppGlobal.AddMonth(NextDate, StartDay, 0).ToString();
                                            // The due timestamp carries the running seconds
                                            // offset, so fees produced in one call differ in their
                                            // due times.
                                            FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                            DueDateAmount = 0;
                                            // CalcType 0 bills month by month, so a price change
                                            // reported by GetPrice can fall inside any single
                                            // month.
                                            if (CalcType == 0)
                                            {
                                                for (MonthIndex = 0; MonthIndex < MonthPeriod; MonthIndex++)
                                                {
                                                    // Each month runs from the period start plus
                                                    // MonthIndex months up to one month later, and
                                                    // MonthEnd is exclusive.
                                                    DateTime MonthDate = CaluStartDate2.AddMonths(MonthIndex);
                                                    DateTime MonthBegin = MonthDate;
                                                    DateTime MonthEnd = MonthDate.AddMonths(1);
                                                    string PriceDate = MonthBegin.ToString("yyyy-MM-dd HH:mm:ss");
                                                    // Copies of the running price data go to GetPrice;
                                                    // its answers later replace the running values.
                                                    // NewPrice is copied before the increase check, so
                                                    // in the branch without a change date the month
                                                    // takes whatever GetPrice leaves in NewPrice.
                                                    int NewIncreType = IncreType;
                                                    decimal NewPrice = ContPrice;
                                                    decimal NewIncreRate = IncreRate;
                                                    // Count-based increase: the month count passes
                                                    // IncrePeriod every IncrePeriod months. With
                                                    // IncrePeriod 0 the test passes on every month, so
                                                    // GetIncrePrice is called each month.
                                                    IncreCount++;
                                                    if (IncreCount > IncrePeriod)
                                                    {
                                                        ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                        IncreCount -= IncrePeriod;
                                                    }
                                                    // GetPrice, called with false, is asked about this
                                                    // month. A non-empty PriceDate afterwards is taken
                                                    // as the day a new price starts within the month; an
                                                    // empty one leaves the month unsplit.
                                                    GetPrice(ContID, CustID, RoomID, CostID, MonthDate.ToString("yyyy-MM-dd HH:mm:ss"), false, ref PriceDate, ref NewIncreType, ref ContNum, ref NewPrice, ref NewIncreRate);
                                                    if (PriceDate != "")
                                                    {
                                                        // Split the month at the change: BeforeDays run from
                                                        // the month start to the change at the old price,
                                                        // and AfterDays run from the change to the exclusive
                                                        // month end at the new price. A 30-day month
                                                        // changing on day 11 gives 10 old days and 20 new
                                                        // days, each prorated over 30.
                                                        DateTime ChangeDate = AppGlobal.StrToDate(PriceDate);
                                                        int BeforeDays = AppGlobal.CompDateDay(MonthBegin, ChangeDate);
                                                        int AfterDays = AppGlobal.CompDateDay(ChangeDate, MonthEnd);
                                                        int MonthDays = AppGlobal.GetMaxDay(MonthBegin);
                                                        // BeforeDays equal to the month's GetMaxDay count
                                                        // means the change sits at the month end, so the
                                                        // whole month is charged at the old price.
                                                        if (BeforeDays == MonthDays)
                                                        {
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                        }
                                                        else
                                                        {
                                                            // Old-price share of the month: days before the
                                                            // change over the month's day count, times price and
                                                            // quantity, rounded to RoundingNum places.
                                                            MonthDayNum = MonthDays;
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(BeforeDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                        }
                                                        // The new-price part is measured against the month
                                                        // holding the day before MonthEnd. This differs from
                                                        // MonthBegin's month when the period does not start
                                                        // on day 1.
                                                        MonthDays = AppGlobal.GetMaxDay(MonthEnd.AddDays(-1));
                                                        // From here on the new price, type and rate stay in
                                                        // force for the following months of this customer.
                                                        IncreType = NewIncreType;
                                                        ContPrice = NewPrice;
                                                        IncreRate = NewIncreRate;
                                                        // AfterDays of at least the month's day count means
                                                        // the whole month is at the new price.
                                                        if (AfterDays >= MonthDays)
                                                        {
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                        }
                                                        else
                                                        {
                                                            // New-price share: days from the change to the month
                                                            // end over that month's day count, times price and
                                                            // quantity.
                                                            MonthDayNum = MonthDays;
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(AfterDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // No change date: the month is charged whole at the
                                                        // price GetPrice left in NewPrice.
                                                        ContPrice = NewPrice;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // CalcType 1 treats ContPrice as the whole period's
                                                // amount, so the increase count advances by all of
                                                // the period's months at once.
                                                IncreCount += MonthPeriod;
                                                if (IncreCount > IncrePeriod)
                                                {
                                                    ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                    IncreCount -= IncrePeriod;
                                                }
                                                Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                // Only the pass where PeriodCount is still positive
                                                // contributes, which is the first one in this summed
                                                // mode.
                                                if (PeriodCount > 0)
                                                {
                                                    DueDateAmount += AppGlobal.Round(ContPrice, RoundingNum);
                                                }
                                            }
                                            // The period amount joins the single total; in this
                                            // mode nothing is inserted per period.
                                            TotalAmount += DueDateAmount;
                                            // PeriodCount and DueSeconds move on once per period,
                                            // so later passes skip the CalcType 1 additions.
                                            PeriodCount--;
                                            DueSeconds++;
                                            // The next period starts at NextDate when it is on the
                                            // anchor day. Otherwise it starts the day after the
                                            // date AddMonth gives for NextDate's month at
                                            // StartDay.
                                            if (NextDate.Day == StartDay)
                                                CaluStartDate2 = NextDate;
                                            else
                                                CaluStartDate2 = AppGlobal.AddMonth(NextDate, StartDay, 0).AddDays(1);
                                            // The exclusive end and due date both advance one
                                            // cycle, each kept on its own anchor day.
                                            NextDate = AppGlobal.AddMonth(NextDate, StartDay, MonthPeriod);
                                            CaluDueDate2 = AppGlobal.AddMonth(CaluDueDate2, DueDay, MonthPeriod);
                                        }
                                        // Tail: a stub shorter than a full period remains between
                                        // the last whole period and the window's exclusive end.
                                        if (AppGlobal.CompDateDay(CaluStartDate2, CaluEndDate2) > 0)
                                        {
                                            // The stub's exclusive end is the window's exclusive
                                            // end, which the waiver logic below may still push
                                            // later.
                                            NextDate = CaluEndDate2;
                                            FeeStartDate = CaluStartDate2.ToString("yyyy-MM-dd HH:mm:ss");
                                            int WaivDays = 0;
                                            // Same waiver measure as in the whole-period loop, now
                                            // applied to the stub, whose NextDate is the window's
                                            // exclusive end.
                                            if (IsWaiv == 1 && WaivBeginDate != "1900-1-1" && WaivEndDate != "1900-1-1")
                                            {
                                                if (AppGlobal.CompDateDay(CaluStartDate2, WaivBeginDate2) >= 0)
                                                {
                                                    if (AppGlobal.CompDateDay(NextDate, WaivEndDate2) <= 0)
                                                        WaivDays = (WaivEndDate2 - WaivBeginDate2).Days;
                                                    else
                                                        WaivDays = (NextDate - WaivBeginDate2).Days;
                                                }
                                                else
                                                {
                                                    if (AppGlobal.CompDateDay(CaluStartDate2, WaivEndDate2) <= 0)
                                                        WaivDays = (WaivEndDate2 - CaluStartDate2).Days;
                                                    else
                                                        WaivDays = 0;
                                                }
                                                // Negative waiver counts become zero before NextDate
                                                // is moved.
                                                if (WaivDays < 0)
                                                {
                                                    WaivDays = 0;
                                                }
                                                if (WaivDays == AppGlobal.GetMaxDay(WaivBeginDate2))
                                                    NextDate = NextDate.AddMonths(1);
                                                else
                                                    NextDate = NextDate.AddDays(WaivDays);
                                            }
                                            // The stub's fee ends the day before its possibly
                                            // stretched exclusive end.
                                            FeeEndDate = NextDate.AddDays(-1).ToString();
                                            FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                            // TailDate walks whole months from the stub's start;
                                            // whatever is left after the last whole month is
                                            // prorated by days.
                                            DateTime TailDate = CaluStartDate2;
                                            DueDateAmount = 0;
                                            if (CalcType == 0)
                                            {
                                                // When the stub does not start on the anchor day,
                                                // months are counted from the day before the start
                                                // so the boundaries stay on StartDay.
                                                if (CaluStartDate2.Day == StartDay)
                                                    TailDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, 1);
                                                else
                                                    TailDate = AppGlobal.AddMonth(CaluStartDate2.AddDays(-1), StartDay, 1);
                                                // Charge whole months while one more month still
                                                // fits inside the window, at most MonthPeriod of
                                                // them. Mid-month price changes are handled exactly
                                                // as in the main loop.
                                                for (MonthIndex = 0; MonthIndex < MonthPeriod && AppGlobal.CompDateDay(TailDate, CaluEndDate2) >= 0; MonthIndex++)
                                                {
                                                    DateTime MonthDate = CaluStartDate2.AddMonths(MonthIndex);
                                                    DateTime MonthBegin = MonthDate;
                                                    DateTime MonthEnd = MonthDate.AddMonths(1);
                                                    string PriceDate = MonthBegin.ToString("yyyy-MM-dd HH:mm:ss");
                                                    int NewIncreType = IncreType;
                                                    decimal NewPrice = ContPrice;
                                                    decimal NewIncreRate = IncreRate;
                                                    IncreCount++;
                                                    if (IncreCount > IncrePeriod)
                                                    {
                                                        ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                        IncreCount -= IncrePeriod;
                                                    }
                                                    GetPrice(ContID, CustID, RoomID, CostID, MonthDate.ToString("yyyy-MM-dd HH:mm:ss"), false, ref PriceDate, ref NewIncreType, ref ContNum, ref NewPrice, ref NewIncreRate);
                                                    if (PriceDate != "")
                                                    {
                                                        DateTime ChangeDate = AppGlobal.StrToDate(PriceDate);
                                                        int BeforeDays = AppGlobal.CompDateDay(MonthBegin, ChangeDate);
                                                        int AfterDays = AppGlobal.CompDateDay(ChangeDate, MonthEnd);
                                                        int MonthDays = AppGlobal.GetMaxDay(MonthBegin);
                                                        if (BeforeDays == MonthDays)
                                                        {
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                        }
                                                        else
                                                        {
                                                            MonthDayNum = MonthDays;
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(BeforeDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                        }
                                                        MonthDays = AppGlobal.GetMaxDay(MonthEnd.AddDays(-1));
                                                        IncreType = NewIncreType;
                                                        ContPrice = NewPrice;
                                                        IncreRate = NewIncreRate;
                                                        if (AfterDays >= MonthDays)
                                                        {
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                        }
                                                        else
                                                        {
                                                            MonthDayNum = MonthDays;
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(AfterDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        ContPrice = NewPrice;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    // Step the month boundary forward on the anchor day
                                                    // for the next fit test.
                                                    TailDate = AppGlobal.AddMonth(TailDate, StartDay, 1);
                                                }
                                                // TailDate now lies on or past the window's
                                                // exclusive end, so it steps back one month to the
                                                // last boundary inside. A stub of one month and 10
                                                // days charges one full month and leaves TailDate
                                                // one month after the start, with 10 days remaining.
                                                if (AppGlobal.CompDateDay(TailDate, CaluEndDate2) <= 0)
                                                {
                                                    TailDate = AppGlobal.AddMonth(TailDate, StartDay, -1);
                                                }
                                                // The remaining days are charged as a fraction of
                                                // GetMaxDay at TailDate, after one more
                                                // increase-count step. With 10 days left in a 30-day
                                                // month at price 3000 and quantity 1, this adds
                                                // 1000.
                                                int TailDays = AppGlobal.CompDateDay(TailDate, CaluEndDate2);
                                                if (TailDays > 0)
                                                {
                                                    IncreCount++;
                                                    if (IncreCount > IncrePeriod)
                                                    {
                                                        ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                        IncreCount -= IncrePeriod;
                                                    }
                                                    MonthDayNum = AppGlobal.GetMaxDay(TailDate);
                                                    Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                    DueDateAmount += AppGlobal.Round(TailDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                }
                                            }
                                            else
                                            {
                                                // CalcType 1 tail: whole periods are charged at
                                                // ContPrice, and the rest is prorated over one
                                                // month's day count. Every addition is still gated
                                                // by PeriodCount.
                                                if (CaluStartDate2.Day == StartDay)
                                                    TailDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, MonthPeriod);
                                                else
                                                    TailDate = AppGlobal.AddMonth(CaluStartDate2.AddDays(-1), StartDay, MonthPeriod);
                                                // Count whole MonthPeriod steps that fit before the
                                                // window's exclusive end, raising the price by the
                                                // same step count.
                                                while (AppGlobal.CompDateDay(TailDate, CaluEndDate2) >= 0)
                                                {
                                                    IncreCount += MonthPeriod;
                                                    if (IncreCount > IncrePeriod)
                                                    {
                                                        ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                        IncreCount -= IncrePeriod;
                                                    }
                                                    Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                    if (PeriodCount > 0)
                                                    {
                                                        DueDateAmount += AppGlobal.Round(ContPrice, RoundingNum);
                                                    }
                                                    TailDate = AppGlobal.AddMonth(TailDate, StartDay, MonthPeriod);
                                                }
                                                // Step back from the overshooting boundary so the
                                                // leftover days can be measured from inside the
                                                // window.
                                                if (AppGlobal.CompDateDay(TailDate, CaluEndDate2) <= 0)
                                                {
                                                    TailDate = AppGlobal.AddMonth(TailDate, StartDay, -MonthPeriod);
                                                }
                                                int TailDays = AppGlobal.CompDateDay(TailDate, CaluEndDate2);
                                                if (TailDays > 0)
                                                {
                                                    IncreCount += MonthPeriod;
                                                    if (IncreCount > IncrePeriod)
                                                    {
                                                        ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                        IncreCount -= IncrePeriod;
                                                    }
                                                    MonthDayNum = AppGlobal.GetMaxDay(TailDate);
                                                    Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                    if (PeriodCount > 0)
                                                    {
                                                        // Tail proration in CalcType 1 multiplies ContPrice
                                                        // alone, without ContNum.
                                                        DueDateAmount += AppGlobal.Round(TailDays / MonthDayNum * ContPrice, RoundingNum);
                                                    }
                                                }
                                            }
                                            // The stub's amount joins the same single total as the
                                            // whole periods.
                                            TotalAmount += DueDateAmount;
                                            PeriodCount--;
                                            DueSeconds++;
                                        }
                                    }
                                }
                            }
                            // One fee for everything summed above, carrying the last listed
                            // customer's IDs and the window strings GetPeriod last returned. The
                            // break then leaves the settings loop, so later setting rows are not
                            // processed in this mode.
                            InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, CaluDueDate, CaluStartDate, CaluEndDate, TotalAmount, Remark, UserCode, Comment, SetID);
                            break;
                        }
                        // Ordinary cycle-0 mode over the setting row's own window, with the row's
                        // price and no GetPrice lookups.
                        if (CaluStartDate != "" && CaluEndDate != "" && CaluDueDate != "")
                        {
                            CaluDueDate2 = AppGlobal.StrToDate(CaluDueDate);
                            CaluStartDate2 = AppGlobal.StrToDate(CaluStartDate);
                            FirstStartDate = CaluStartDate2;
                            TmpDate = AppGlobal.StrToDate(CaluEndDate);
                            CaluEndDate2 = TmpDate.AddDays(1);
                            // Advance billing for the row: whole one-month periods, then a stub,
                            // all summed into TotalAmount.
                            if (PayType == 0)//预收
                            {
                                IncreCount = 0;
                                StartDay = CaluStartDate2.Day;
                                DueDay = CaluDueDate2.Day;
                                NextDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, MonthPeriod);
                                // Same strict test as the per-customer loop: a month ending
                                // exactly at the window's end is left to the tail block.
                                while (AppGlobal.CompDateDay(NextDate, CaluEndDate2) > 0)
                                {
                                    FeeStartDate = CaluStartDate2.ToString("yyyy-MM-dd HH:mm:ss");
                                    int WaivDays = 0;
                                    // The waiver stretches NextDate the same way as in the
                                    // per-customer loop, lengthening the month without changing
                                    // its charge.
                                    if (IsWaiv == 1 && WaivBeginDate != "1900-1-1" && WaivEndDate != "1900-1-1")
                                    {
                                        if (AppGlobal.CompDateDay(CaluStartDate2, WaivBeginDate2) >= 0)
                                        {
                                            if (AppGlobal.CompDateDay(NextDate, WaivEndDate2) <= 0)
                                                WaivDays = (WaivEndDate2 - WaivBeginDate2).Days;
                                            else
                                                WaivDays = (NextDate - WaivBeginDate2).Days;
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateDay(CaluStartDate2, WaivEndDate2) <= 0)
                                                WaivDays = (WaivEndDate2 - CaluStartDate2).Days;
                                            else
                                                WaivDays = 0;
                                        }
                                        if (WaivDays < 0)
                                        {
                                            WaivDays = 0;
                                        }
                                        // A waiver whose day count equals GetMaxDay of its start's
                                        // month extends the period by one calendar month instead
                                        // of by days.
                                        if (WaivDays == AppGlobal.GetMaxDay(WaivBeginDate2))
                                            NextDate = NextDate.AddMonths(1);
                                        else
                                            NextDate = NextDate.AddDays(WaivDays);
                                    }
                                    // When NextDate is off the anchor day, the AddMonth result
                                    // becomes the end unless it lies after NextDate. In that case
                                    // the day before NextDate is used, so a fee never ends past
                                    // the next period's start.
                                    if (NextDate.Day == StartDay)
                                    {
                                        FeeEndDate = NextDate.AddDays(-1).ToString();
                                    }
                                    else
                                    {
                                        FeeEndDate = AppGlobal.AddMonth(NextDate, StartDay, 0).ToString();
                                        if (AppGlobal.CompDateDay(NextDate, AppGlobal.StrToDate(FeeEndDate)) > 0)
                                        {
                                            FeeEndDate = NextDate.AddDays(-1).ToString();
                                        }
                                    }
                                    FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                    DueDateAmount = 0;
                                    // CalcType 0 here has no price lookups: each of the
                                    // MonthPeriod months adds ContPrice times ContNum after the
                                    // increase check.
                                    if (CalcType == 0)
                                    {
                                        for (MonthIndex = 0; MonthIndex < MonthPeriod; MonthIndex++)
                                        {
                                            IncreCount++;
                                            if (IncreCount > IncrePeriod)
                                            {
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                IncreCount -= IncrePeriod;
                                            }
                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                        }
                                    }
                                    else
                                    {
                                        // CalcType 1 adds ContPrice once, gated by PeriodCount;
                                        // later months only move the increase count.
                                        IncreCount += MonthPeriod;
                                        if (IncreCount > IncrePeriod)
                                        {
                                            ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                            IncreCount -= IncrePeriod;
                                        }
                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                        if (PeriodCount > 0)
                                        {
                                            DueDateAmount += AppGlobal.Round(ContPrice, RoundingNum);
                                        }
                                    }
                                    // Month amount added to the running total; PeriodCount and
                                    // DueSeconds step once per month.
                                    TotalAmount += DueDateAmount;
                                    PeriodCount--;
                                    DueSeconds++;
                                    // Move to the next month's start and push the exclusive end
                                    // and due date one month on.
                                    if (NextDate.Day == StartDay)
                                        CaluStartDate2 = NextDate;
                                    else
                                        CaluStartDate2 = AppGlobal.AddMonth(NextDate, StartDay, 0).AddDays(1);
                                    NextDate = AppGlobal.AddMonth(NextDate, StartDay, MonthPeriod);
                                    CaluDueDate2 = AppGlobal.AddMonth(CaluDueDate2, DueDay, MonthPeriod);
                                }
                                // Stub left after the whole months; it is billed from
                                // CaluStartDate2 to the window's exclusive end.
                                if (AppGlobal.CompDateDay(CaluStartDate2, CaluEndDate2) > 0)
                                {
                                    NextDate = CaluEndDate2;
                                    FeeStartDate = CaluStartDate2.ToString("yyyy-MM-dd HH:mm:ss");
                                    int WaivDays = 0;
                                    // Waiver measure for the stub, with NextDate already set to
                                    // the window's exclusive end.
                                    if (IsWaiv == 1 && WaivBeginDate != "1900-1-1" && WaivEndDate != "1900-1-1")
                                    {
                                        if (AppGlobal.CompDateDay(CaluStartDate2, WaivBeginDate2) >= 0)
                                        {
                                            if (AppGlobal.CompDateDay(NextDate, WaivEndDate2) <= 0)
                                                WaivDays = (WaivEndDate2 - WaivBeginDate2).Days;
                                            else
                                                WaivDays = (NextDate - WaivBeginDate2).Days;
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateDay(CaluStartDate2, WaivEndDate2) <= 0)
                                                WaivDays = (WaivEndDate2 - CaluStartDate2).Days;
                                            else
                                                WaivDays = 0;
                                        }
                                        if (WaivDays < 0)
                                        {
                                            WaivDays = 0;
                                        }
                                        if (WaivDays == AppGlobal.GetMaxDay(WaivBeginDate2))
                                            NextDate = NextDate.AddMonths(1);
                                        else
                                            NextDate = NextDate.AddDays(WaivDays);
                                    }
                                    FeeEndDate = NextDate.AddDays(-1).ToString();
                                    FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                    DateTime TailDate = CaluStartDate2;
                                    DueDateAmount = 0;
                                    // CalcType 0 stub: whole months that fit are charged at the
                                    // full monthly amount, and the leftover days are prorated by
                                    // GetMaxDay at TailDate.
                                    if (CalcType == 0)
                                    {
                                        if (CaluStartDate2.Day == StartDay)
                                            TailDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, 1);
                                        else
                                            TailDate = AppGlobal.AddMonth(CaluStartDate2.AddDays(-1), StartDay, 1);
                                        // Month loop bounded by MonthPeriod and by the window end;
                                        // each month also passes the count-based increase check.
                                        for (MonthIndex = 0; MonthIndex < MonthPeriod && AppGlobal.CompDateDay(TailDate, CaluEndDate2) >= 0; MonthIndex++)
                                        {
                                            IncreCount++;
                                            if (IncreCount > IncrePeriod)
                                            {
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                IncreCount -= IncrePeriod;
                                            }
                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                            TailDate = AppGlobal.AddMonth(TailDate, StartDay, 1);
                                        }
                                        // Step back one month when TailDate sits on or past the
                                        // window end, so TailDays measures only the days left
                                        // inside.
                                        if (AppGlobal.CompDateDay(TailDate, CaluEndDate2) <= 0)
                                        {
                                            TailDate = AppGlobal.AddMonth(TailDate, StartDay, -1);
                                        }
                                        int TailDays = AppGlobal.CompDateDay(TailDate, CaluEndDate2);
                                        // Leftover days counted as one more month for increases
                                        // and charged as a fraction of a month's price times
                                        // quantity.
                                        if (TailDays > 0)
                                        {
                                            IncreCount++;
                                            if (IncreCount > IncrePeriod)
                                            {
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                IncreCount -= IncrePeriod;
                                            }
                                            MonthDayNum = AppGlobal.GetMaxDay(TailDate);
                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            DueDateAmount += AppGlobal.Round(TailDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                        }
                                    }
                                    else
                                    {
                                        // CalcType 1 stub: repeats of MonthPeriod months at
                                        // ContPrice, then a day-prorated remainder, all gated by
                                        // PeriodCount.
                                        if (CaluStartDate2.Day == StartDay)
                                            TailDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, MonthPeriod);
                                        else
                                            TailDate = AppGlobal.AddMonth(CaluStartDate2.AddDays(-1), StartDay, MonthPeriod);
                                        while (AppGlobal.CompDateDay(TailDate, CaluEndDate2) >= 0)
                                        {
                                            IncreCount += MonthPeriod;
                                            if (IncreCount > IncrePeriod)
                                            {
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                IncreCount -= IncrePeriod;
                                            }
                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            if (PeriodCount > 0)
                                            {
                                                DueDateAmount += AppGlobal.Round(ContPrice, RoundingNum);
                                            }
                                            TailDate = AppGlobal.AddMonth(TailDate, StartDay, MonthPeriod);
                                        }
                                        if (AppGlobal.CompDateDay(TailDate, CaluEndDate2) <= 0)
                                        {
                                            TailDate = AppGlobal.AddMonth(TailDate, StartDay, -MonthPeriod);
                                        }
                                        int TailDays = AppGlobal.CompDateDay(TailDate, CaluEndDate2);
                                        // Leftover days in CalcType 1 are prorated against
                                        // ContPrice alone.
                                        if (TailDays > 0)
                                        {
                                            IncreCount += MonthPeriod;
                                            if (IncreCount > IncrePeriod)
                                            {
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                IncreCount -= IncrePeriod;
                                            }
                                            MonthDayNum = AppGlobal.GetMaxDay(TailDate);
                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            if (PeriodCount > 0)
                                            {
                                                DueDateAmount += AppGlobal.Round(TailDays / MonthDayNum * ContPrice, RoundingNum);
                                            }
                                        }
                                    }
                                    // Stub amount joins the single total.
                                    TotalAmount += DueDateAmount;
                                    PeriodCount--;
                                    DueSeconds++;
                                }
                            }
                            // Actual-occurrence billing for cycle 0: periods are cut into segments
                            // at GetDivDate boundaries, each segment is priced against its own
                            // month, and all amounts are summed into TotalAmount.
                            if (PayType == 1)//实际发生收费
                            {
                                IncreCount = 0;
                                StartDay = CaluStartDate2.Day;
                                DueDay = CaluDueDate2.Day;
                                // NextDate starts one month after the window start, and the
                                // increase date starts IncrePeriod months after it.
                                NextDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, MonthPeriod);
                                // The first increase date is IncrePeriod calendar months after the
                                // window start. With a start on day 5 and IncrePeriod 12, it falls
                                // on day 5 twelve months later; segments that cross it are split
                                // there.
                                IncreDate = CaluStartDate2.AddMonths(IncrePeriod);
                                DateTime PeriodBegin, PeriodEnd, SegBegin, SegEnd, SegDate;
                                bool IsLastPeriod = false;
                                // If the first period already reaches past the window's exclusive
                                // end, NextDate is pulled back one period and the period is
                                // flagged as last, so it is cut to end on the window's final day.
                                if (AppGlobal.CompDateDay(NextDate, CaluEndDate2) < 0 && !IsLastPeriod)
                                {
                                    NextDate = AppGlobal.AddMonth(NextDate, StartDay, -MonthPeriod);
                                    IsLastPeriod = true;
                                }
                                if (ContPeriod == 1)
                                {
                                    while (AppGlobal.CompDateDay(NextDate, CaluEndDate2) >= 0)
                                    {
                                        FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                        PeriodBegin = CaluStartDate2;
                                        if (NextDate.Day == StartDay)
                                        {
                                            PeriodEnd = NextDate.AddDays(-1);
                                        }
                                        else
                                        {
                                            PeriodEnd = AppGlobal.AddMonth(NextDate, StartDay, 0);
                                            if (AppGlobal.CompDateDay(NextDate, PeriodEnd) > 0)
                                            {
                                                PeriodEnd = NextDate.AddDays(-1);
                                            }
                                        }
                                        if (IsLastPeriod)
                                        {
                                            PeriodEnd = CaluEndDate2.AddDays(-1);
                                        }
                                        if (AppGlobal.CompDateDay(PeriodEnd, CaluEndDate2) >= 0)
                                        {
                                            PeriodEnd = GetDivDate(PeriodEnd, 0);
                                            if (AppGlobal.CompDateDay(PeriodEnd, CaluEndDate2) < 0)
                                            {
                                                PeriodEnd = CaluEndDate2.AddDays(-1);
                                            }
                                            NextDate = PeriodEnd.AddDays(1);
                                            StartDay = NextDate.Day;
                                        }
                                        SegDate = PeriodBegin;
                                        SegStartDate = PeriodBegin;
                                        while (AppGlobal.CompDateDay(SegDate, PeriodEnd) >= 0)
                                        {
                                            SegEndDate = GetDivDate(SegDate, 0);
                                            if (AppGlobal.CompDateDay(PeriodEnd, SegEndDate) > 0)
                                            {
                                                SegEndDate = PeriodEnd;
                                            }
                                            if (AppGlobal.CompDateDay(SegDate, SegStartDate) >= 0)
                                                FeeStartDate = SegDate.ToString("yyyy-MM-dd HH:mm:ss");
                                            else
                                                FeeStartDate = SegStartDate.ToString("yyyy-MM-dd HH:mm:ss");
                                            if (AppGlobal.CompDateDay(SegEndDate, PeriodEnd) > 0)
                                                FeeEndDate = SegEndDate.ToString("yyyy-MM-dd HH:mm:ss");
                                            else
                                                FeeEndDate = PeriodEnd.ToString("yyyy-MM-dd HH:mm:ss");
                                            SegBegin = AppGlobal.StrToDate(FeeStartDate);
                                            SegEnd = AppGlobal.StrToDate(FeeEndDate);
                                            DueDateAmount = 0;
                                            int SegDays = AppGlobal.CompDateDay(SegBegin, SegEnd) + 1;
                                            int MonthDays = AppGlobal.GetMaxDay(SegBegin);
                                            if (CalcType == 0)
                                            {
                                                if (AppGlobal.CompDateDay(IncreDate, SegEnd) > 0 && IncrePeriod > 0)
                                                {
                                                    int BeforeDays = AppGlobal.CompDateDay(SegBegin, IncreDate);
                                                    int AfterDays = AppGlobal.CompDateDay(IncreDate, SegEnd) + 1;
                                                    if (BeforeDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(BeforeDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                    }
                                                    ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                    if (AfterDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(AfterDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                    }
                                                    IncreDate = IncreDate.AddMonths(IncrePeriod);
                                                }
                                                else
                                                {
                                                    if (SegDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(SegDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                    }
                                                }
                                                if (AppGlobal.CompDateDay(SegBegin, FirstStartDate) == 0)
                                                {
                                                    FirstAmount = DueDateAmount;
                                                }
                                                else if (AppGlobal.CompDateDay(SegEnd, CaluEndDate2.AddDays(-1)) == 0 && FirstAmount < AppGlobal.Round(ContPrice * ContNum, RoundingNum))
                                                {
                                                    DiffAmount = AppGlobal.Round(ContPrice * ContNum, RoundingNum) - FirstAmount;
                                                    DueDateAmount = DiffAmount;
                                                }
                                            }
                                            else
                                            {
                                                if (AppGlobal.CompDateDay(IncreDate, SegEnd) > 0 && IncrePeriod > 0)
                                                {
                                                    int BeforeDays = AppGlobal.CompDateDay(SegBegin, IncreDate);
                                                    int AfterDays = AppGlobal.CompDateDay(IncreDate, SegEnd) + 1;
                                                    if (BeforeDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(BeforeDays / MonthDayNum * ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                    if (AfterDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(AfterDays / MonthDayNum * ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    IncreDate = IncreDate.AddMonths(IncrePeriod);
                                                }
                                                else
                                                {
                                                    if (SegDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(SegDays / MonthDayNum * ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                }
                                                if (AppGlobal.CompDateDay(SegEnd, CaluEndDate2.AddDays(-1)) == 0)
                                                {
                                                    DiffAmount = ContPrice - SumAmount;
                                                    DueDateAmount = DiffAmount;
                                                }
                                                else
                                                {
                                                    SumAmount += DueDateAmount;
                                                }
                                            }
                                            TotalAmount += DueDateAmount;
                                            SegStartDate = SegEndDate.AddDays(1);
                                            SegDate = SegStartDate;
                                            DueSeconds++;
                                        }
                                        if (NextDate.Day == StartDay)
                                            CaluStartDate2 = NextDate;
                                        else
                                            CaluStartDate2 = AppGlobal.AddMonth(NextDate, StartDay, 0).AddDays(1);
                                        NextDate = AppGlobal.AddMonth(NextDate, StartDay, ContPeriod);
                                        CaluDueDate2 = AppGlobal.AddMonth(CaluDueDate2, DueDay, ContPeriod);
                                        SumAmount = 0;
                                        if (AppGlobal.CompDateDay(NextDate, CaluEndDate2) < 0 && !IsLastPeriod)
                                        {
                                            NextDate = AppGlobal.AddMonth(NextDate, StartDay, -ContPeriod);
                                            IsLastPeriod = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Each pass bills one period from CaluStartDate2 to PeriodEnd.
                                    // Unlike advance billing, this loop keeps running while
                                    // NextDate is on or before the window's exclusive end.
                                    while (AppGlobal.CompDateDay(NextDate, CaluEndDate2) >= 0)
                                    {
                                        FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                        PeriodBegin = CaluStartDate2;
                                        // The period ends the day before NextDate when NextDate is
                                        // on the anchor day. Otherwise the AddMonth result is
                                        // used, unless that lies past NextDate.
                                        if (NextDate.Day == StartDay)
                                        {
                                            PeriodEnd = NextDate.AddDays(-1);
                                        }
                                        else
                                        {
                                            PeriodEnd = AppGlobal.AddMonth(NextDate, StartDay, 0);
                                            if (AppGlobal.CompDateDay(NextDate, PeriodEnd) > 0)
                                            {
                                                PeriodEnd = NextDate.AddDays(-1);
                                            }
                                        }
                                        // The last period always ends on the window's final day,
                                        // whatever its length.
                                        if (IsLastPeriod)
                                        {
                                            PeriodEnd = CaluEndDate2.AddDays(-1);
                                        }
                                        // Segments start at the period start; each following
                                        // segment begins the day after the previous one ends.
                                        SegDate = PeriodBegin;
                                        SegStartDate = PeriodBegin;
                                        while (AppGlobal.CompDateDay(SegDate, PeriodEnd) >= 0)
                                        {
                                            // GetDivDate gives the segment's end, which is capped
                                            // at PeriodEnd so a segment never crosses into the
                                            // next period.
                                            SegEndDate = GetDivDate(SegDate, 0);
                                            if (AppGlobal.CompDateDay(PeriodEnd, SegEndDate) > 0)
                                            {
                                                SegEndDate = PeriodEnd;
                                            }
                                            // Both choices take the later start and the earlier
                                            // end. SegDate and SegStartDate always move together,
                                            // so the fee span equals the segment itself.
                                            if (AppGlobal.CompDateDay(SegDate, SegStartDate) >= 0)
                                                FeeStartDate = SegDate.ToString("yyyy-MM-dd HH:mm:ss");
                                            else
                                                FeeStartDate = SegStartDate.ToString("yyyy-MM-dd HH:mm:ss");
                                            if (AppGlobal.CompDateDay(SegEndDate, PeriodEnd) > 0)
                                                FeeEndDate = SegEndDate.ToString("yyyy-MM-dd HH:mm:ss");
                                            else
                                                FeeEndDate = PeriodEnd.ToString("yyyy-MM-dd HH:mm:ss");
                                            // The fee bounds are parsed back so the day counts
                                            // below use exactly what was formatted into the fee
                                            // strings.
                                            SegBegin = AppGlobal.StrToDate(FeeStartDate);
                                            SegEnd = AppGlobal.StrToDate(FeeEndDate);
                                            DueDateAmount = 0;
                                            // The +1 counts both end days: a segment from day 20
                                            // to day 30 is 11 days. MonthDays is GetMaxDay of the
                                            // segment's starting month and serves as the
                                            // full-month yardstick.
                                            int SegDays = AppGlobal.CompDateDay(SegBegin, SegEnd) + 1;
                                            int MonthDays = AppGlobal.GetMaxDay(SegBegin);
                                            if (CalcType == 0)
                                            {
                                                // When the segment ends after IncreDate and
                                                // increases are on, it is split there. BeforeDays,
                                                // before IncreDate, are charged at the old price,
                                                // and AfterDays, from IncreDate through SegEnd, at
                                                // the raised price; then IncreDate moves IncrePeriod
                                                // months on.
                                                if (AppGlobal.CompDateDay(IncreDate, SegEnd) > 0 && IncrePeriod > 0)
                                                {
                                                    int BeforeDays = AppGlobal.CompDateDay(SegBegin, IncreDate);
                                                    int AfterDays = AppGlobal.CompDateDay(IncreDate, SegEnd) + 1;
                                                    // A part whose day count equals MonthDays is charged
                                                    // a whole month; any other part is prorated by its
                                                    // days over MonthDays.
                                                    if (BeforeDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(BeforeDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                    }
                                                    // The raise is applied between the two parts, and
                                                    // the raised price stays in force for every later
                                                    // segment.
                                                    ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                    if (AfterDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(AfterDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                    }
                                                    IncreDate = IncreDate.AddMonths(IncrePeriod);
                                                }
                                                else
                                                {
                                                    // Segment without an increase: a segment as long as
                                                    // its month is charged whole, a shorter one by
                                                    // SegDays / MonthDays. Eleven days of a 30-day month
                                                    // at 3000 with quantity 1 gives 1100.
                                                    if (SegDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(SegDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                    }
                                                }
                                                // Top-up outside the last period: the amount of the
                                                // segment opening the period is remembered. The
                                                // segment closing the period is then charged one
                                                // full month minus it when the opening was short.
                                                // With a full month of 3000 and an opening of 1000,
                                                // the closing segment is charged 2000.
                                                if (!IsLastPeriod)
                                                {
                                                    if (AppGlobal.CompDateDay(SegBegin, PeriodBegin) == 0)
                                                    {
                                                        FirstAmount = DueDateAmount;
                                                    }
                                                    if (AppGlobal.CompDateDay(SegEnd, PeriodEnd) == 0 && FirstAmount < AppGlobal.Round(ContPrice * ContNum, RoundingNum))
                                                    {
                                                        DiffAmount = AppGlobal.Round(ContPrice * ContNum, RoundingNum) - FirstAmount;
                                                        DueDateAmount = DiffAmount;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // CalcType 1: ContPrice is spread over the period by
                                                // dividing by MonthPeriod, which is 1 in this mode,
                                                // and each addition is gated by PeriodCount.
                                                if (AppGlobal.CompDateDay(IncreDate, SegEnd) > 0 && IncrePeriod > 0)
                                                {
                                                    int BeforeDays = AppGlobal.CompDateDay(SegBegin, IncreDate);
                                                    int AfterDays = AppGlobal.CompDateDay(IncreDate, SegEnd) + 1;
                                                    if (BeforeDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        if (PeriodCount > 0)
                                                        {
                                                            DueDateAmount += AppGlobal.Round(ContPrice / MonthPeriod, RoundingNum);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        if (PeriodCount > 0)
                                                        {
                                                            DueDateAmount += AppGlobal.Round(BeforeDays / MonthDayNum * ContPrice / MonthPeriod, RoundingNum);
                                                        }
                                                    }
                                                    // The raise takes effect between the before and
                                                    // after parts of a segment crossing IncreDate.
                                                    ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                    if (AfterDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        if (PeriodCount > 0)
                                                        {
                                                            DueDateAmount += AppGlobal.Round(ContPrice / MonthPeriod, RoundingNum);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        if (PeriodCount > 0)
                                                        {
                                                            DueDateAmount += AppGlobal.Round(AfterDays / MonthDayNum * ContPrice / MonthPeriod, RoundingNum);
                                                        }
                                                    }
                                                    // The next increase date moves one IncrePeriod
                                                    // further on.
                                                    IncreDate = IncreDate.AddMonths(IncrePeriod);
                                                }
                                                else
                                                {
                                                    // Segment without an increase: a whole month or a
                                                    // day-prorated share of ContPrice, added only while
                                                    // PeriodCount is positive.
                                                    if (SegDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        if (PeriodCount > 0)
                                                        {
                                                            DueDateAmount += AppGlobal.Round(ContPrice / MonthPeriod, RoundingNum);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        if (PeriodCount > 0)
                                                        {
                                                            DueDateAmount += AppGlobal.Round(SegDays / MonthDayNum * ContPrice / MonthPeriod, RoundingNum);
                                                        }
                                                    }
                                                }
                                                // Outside the last period, the segment closing the
                                                // period takes ContPrice minus what the period's
                                                // earlier segments took, which absorbs rounding. A
                                                // price of 100 billed as 33.33 and 33.33 leaves
                                                // 33.34 for the closing segment.
                                                if (!IsLastPeriod)
                                                {
                                                    if (AppGlobal.CompDateDay(SegEnd, PeriodEnd) == 0)
                                                    {
                                                        DiffAmount = ContPrice - SumAmount;
                                                        DueDateAmount = DiffAmount;
                                                    }
                                                    else
                                                    {
                                                        SumAmount += DueDateAmount;
                                                    }
                                                }
                                            }
                                            // Segment amount joins the single total; PeriodCount
                                            // drops per segment here, so the CalcType 1 gates pass
                                            // only for the first segment.
                                            TotalAmount += DueDateAmount;
                                            PeriodCount--;
                                            SegStartDate = SegEndDate.AddDays(1);
                                            SegDate = SegStartDate;
                                            DueSeconds++;
                                        }
                                        // The next period starts at NextDate, or the day after the
                                        // AddMonth date when NextDate is off the anchor day.
                                        if (NextDate.Day == StartDay)
                                            CaluStartDate2 = NextDate;
                                        else
                                            CaluStartDate2 = AppGlobal.AddMonth(NextDate, StartDay, 0).AddDays(1);
                                        NextDate = AppGlobal.AddMonth(NextDate, StartDay, MonthPeriod);
                                        CaluDueDate2 = AppGlobal.AddMonth(CaluDueDate2, DueDay, MonthPeriod);
                                        // SumAmount restarts so the next period's closing segment
                                        // is measured only against that period's segments.
                                        SumAmount = 0;
                                        // When the next period would run past the window's
                                        // exclusive end, NextDate steps back one period and the
                                        // period is flagged last, so it is cut at the window end.
                                        // A window of two months and 10 days gives two full
                                        // months, then a last period of 10 days.
                                        if (AppGlobal.CompDateDay(NextDate, CaluEndDate2) < 0 && !IsLastPeriod)
                                        {
                                            NextDate = AppGlobal.AddMonth(NextDate, StartDay, -MonthPeriod);
                                            IsLastPeriod = true;
                                        }
                                    }
                                }
                            }
                        }
                        // One fee for the row's whole window, carrying the window strings and the
                        // total summed by whichever branch ran.
                        InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, CaluDueDate, CaluStartDate, CaluEndDate, TotalAmount, Remark, UserCode, Comment, SetID);
                        #endregion
                    }
                    else
                    {
                        #region 按计费周期逐期生成费用
                        // Per-customer advance mode with a real cycle: every listed customer, room
                        // and cost item gets its own window from GetPeriod, and each period is
                        // inserted as its own fee.
                        if (IsContinueTime == 1 && PayType == 0)
                        {
                            DataTable dt_ComputeCust = GetComputeCust(ContID);
                            foreach (DataRow drCust in dt_ComputeCust.Rows)
                            {
                                CustID = AppGlobal.StrToLong(drCust["CustID"].ToString());
                                RoomID = AppGlobal.StrToLong(drCust["RoomID"].ToString());
                                CostID = AppGlobal.StrToLong(drCust["CostID"].ToString());
                                // A customer whose window strings come back with any empty part
                                // generates no fees.
                                GetPeriod(ContID, CustID, RoomID, CostID, ref CaluStartDate, ref CaluEndDate, ref CaluDueDate);
                                if (CaluStartDate != "" && CaluEndDate != "" && CaluDueDate != "")
                                {
                                    // Parse this customer's window, with the end made exclusive by
                                    // adding one day.
                                    CaluDueDate2 = AppGlobal.StrToDate(CaluDueDate);
                                    CaluStartDate2 = AppGlobal.StrToDate(CaluStartDate);
                                    FirstStartDate = CaluStartDate2;
                                    TmpDate = AppGlobal.StrToDate(CaluEndDate);
                                    CaluEndDate2 = TmpDate.AddDays(1);
                                    if (PayType == 0)//预收
                                    {
                                        // Counters and anchor days restart for each customer.
                                        IncreCount = 0;
                                        StartDay = CaluStartDate2.Day;
                                        DueDay = CaluDueDate2.Day;
                                        // The first period's exclusive end lies ContPeriod months
                                        // after the start.
                                        NextDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, ContPeriod);
                                        string PriceBeginDate = "";
                                        // Loads this customer's price data for the window start
                                        // through ref, replacing the row's price, quantity, type
                                        // and rate.
                                        GetPrice(ContID, CustID, RoomID, CostID, CaluStartDate2.ToString("yyyy-MM-dd HH:mm:ss"), true, ref PriceBeginDate, ref IncreType, ref ContNum, ref ContPrice, ref IncreRate);
                                        // Whole periods strictly before the window's exclusive
                                        // end; an exact final fit is billed by the tail block.
                                        while (AppGlobal.CompDateDay(NextDate, CaluEndDate2) > 0)
                                        {
                                            FeeStartDate = CaluStartDate2.ToString("yyyy-MM-dd HH:mm:ss");
                                            int WaivDays = 0;
                                            // The waiver stretches NextDate by the waived days
                                            // inside this period, or by a month when the count
                                            // equals GetMaxDay of the waiver start's month.
                                            if (IsWaiv == 1 && WaivBeginDate != "1900-1-1" && WaivEndDate != "1900-1-1")
                                            {
                                                if (AppGlobal.CompDateDay(CaluStartDate2, WaivBeginDate2) >= 0)
                                                {
                                                    if (AppGlobal.CompDateDay(NextDate, WaivEndDate2) <= 0)
                                                        WaivDays = (WaivEndDate2 - WaivBeginDate2).Days;
                                                    else
                                                        WaivDays = (NextDate - WaivBeginDate2).Days;
                                                }
                                                else
                                                {
                                                    if (AppGlobal.CompDateDay(CaluStartDate2, WaivEndDate2) <= 0)
                                                        WaivDays = (WaivEndDate2 - CaluStartDate2).Days;
                                                    else
                                                        WaivDays = 0;
                                                }
                                                if (WaivDays < 0)
                                                {
                                                    WaivDays = 0;
                                                }
                                                if (WaivDays == AppGlobal.GetMaxDay(WaivBeginDate2))
                                                    NextDate = NextDate.AddMonths(1);
                                                else
                                                    NextDate = NextDate.AddDays(WaivDays);
                                            }
                                            if (NextDate.Day == StartDay)
                                                FeeEndDate = NextDate.AddDays(-1).ToString();
                                            else
                                                FeeEndDate = AppGlobal.AddMonth(NextDate, StartDay, 0).ToString();
                                            FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                            DueDateAmount = 0;
                                            if (CalcType == 0)
                                            {
                                                // ContPrice is checked for a mid-month change
                                                // through GetPrice in each of the ContPeriod months,
                                                // using the same split as the summed mode.
                                                for (MonthIndex = 0; MonthIndex < ContPeriod; MonthIndex++)
                                                {
                                                    DateTime MonthDate = CaluStartDate2.AddMonths(MonthIndex);
                                                    DateTime MonthBegin = MonthDate;
                                                    DateTime MonthEnd = MonthDate.AddMonths(1);
                                                    string PriceDate = MonthBegin.ToString("yyyy-MM-dd HH:mm:ss");
                                                    int NewIncreType = IncreType;
                                                    decimal NewPrice = ContPrice;
                                                    decimal NewIncreRate = IncreRate;
                                                    IncreCount++;
                                                    if (IncreCount > IncrePeriod)
                                                    {
                                                        ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                        IncreCount -= IncrePeriod;
                                                    }
                                                    GetPrice(ContID, CustID, RoomID, CostID, MonthDate.ToString("yyyy-MM-dd HH:mm:ss"), false, ref PriceDate, ref NewIncreType, ref ContNum, ref NewPrice, ref NewIncreRate);
                                                    if (PriceDate != "")
                                                    {
                                                        // Split at the reported change date: old price
                                                        // before it, new price after, each prorated over its
                                                        // month's day count unless it fills the month.
                                                        DateTime ChangeDate = AppGlobal.StrToDate(PriceDate);
                                                        int BeforeDays = AppGlobal.CompDateDay(MonthBegin, ChangeDate);
                                                        int AfterDays = AppGlobal.CompDateDay(ChangeDate, MonthEnd);
                                                        int MonthDays = AppGlobal.GetMaxDay(MonthBegin);
                                                        if (BeforeDays == MonthDays)
                                                        {
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                        }
                                                        else
                                                        {
                                                            MonthDayNum = MonthDays;
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(BeforeDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                        }
                                                        // The after-part is measured against the month
                                                        // holding the last day before MonthEnd.
                                                        MonthDays = AppGlobal.GetMaxDay(MonthEnd.AddDays(-1));
                                                        IncreType = NewIncreType;
                                                        ContPrice = NewPrice;
                                                        IncreRate = NewIncreRate;
                                                        if (AfterDays >= MonthDays)
                                                        {
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                        }
                                                        else
                                                        {
                                                            MonthDayNum = MonthDays;
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(AfterDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        ContPrice = NewPrice;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // CalcType 1 charges ContPrice once per period and
                                                // advances the increase count by the period's
                                                // months.
                                                IncreCount += ContPeriod;
                                                if (IncreCount > IncrePeriod)
                                                {
                                                    ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                    IncreCount -= IncrePeriod;
                                                }
                                                Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                DueDateAmount += AppGlobal.Round(ContPrice, RoundingNum);
                                            }
                                            // One fee per whole period, stamped with its start,
                                            // derived end, due date and accumulated amount.
                                            InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, FeeDueDate, FeeStartDate, FeeEndDate, DueDateAmount, Remark, UserCode, Comment, SetID);
                                            DueSeconds++;
                                            // Next period start, exclusive end and due date each
                                            // move one cycle on their anchor days.
                                            if (NextDate.Day == StartDay)
                                                CaluStartDate2 = NextDate;
                                            else
                                                CaluStartDate2 = AppGlobal.AddMonth(NextDate, StartDay, 0).AddDays(1);
                                            NextDate = AppGlobal.AddMonth(NextDate, StartDay, ContPeriod);
                                            CaluDueDate2 = AppGlobal.AddMonth(CaluDueDate2, DueDay, ContPeriod);
                                        }
                                        // Stub shorter than a cycle left before the window end; it
                                        // becomes one more fee.
                                        if (AppGlobal.CompDateDay(CaluStartDate2, CaluEndDate2) > 0)
                                        {
                                            NextDate = CaluEndDate2;
                                            FeeStartDate = CaluStartDate2.ToString("yyyy-MM-dd HH:mm:ss");
                                            int WaivDays = 0;
                                            if (IsWaiv == 1 && WaivBeginDate != "1900-1-1" && WaivEndDate != "1900-1-1")
                                            {
                                                if (AppGlobal.CompDateDay(CaluStartDate2, WaivBeginDate2) >= 0)
                                                {
                                                    if (AppGlobal.CompDateDay(NextDate, WaivEndDate2) <= 0)
                                                        WaivDays = (WaivEndDate2 - WaivBeginDate2).Days;
                                                    else
                                                        WaivDays = (NextDate - WaivBeginDate2).Days;
                                                }
                                                else
                                                {
                                                    if (AppGlobal.CompDateDay(CaluStartDate2, WaivEndDate2) <= 0)
                                                        WaivDays = (WaivEndDate2 - CaluStartDate2).Days;
                                                    else
                                                        WaivDays = 0;
                                                }
                                                if (WaivDays < 0)
                                                {
                                                    WaivDays = 0;
                                                }
                                                if (WaivDays == AppGlobal.GetMaxDay(WaivBeginDate2))
                                                    NextDate = NextDate.AddMonths(1);
                                                else
                                                    NextDate = NextDate.AddDays(WaivDays);
                                            }
                                            // The stub's fee ends the day before its possibly
                                            // stretched exclusive end.
                                            FeeEndDate = NextDate.AddDays(-1).ToString();
                                            FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                            DateTime TailDate = CaluStartDate2;
                                            DueDateAmount = 0;
                                            // CalcType 0 stub: up to ContPeriod whole months with
                                            // price-change handling, then the leftover days
                                            // prorated.
                                            if (CalcType == 0)
                                            {
                                                if (CaluStartDate2.Day == StartDay)
                                                    TailDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, 1);
                                                else
                                                    TailDate = AppGlobal.AddMonth(CaluStartDate2.AddDays(-1), StartDay, 1);
                                                for (MonthIndex = 0; MonthIndex < ContPeriod && AppGlobal.CompDateDay(TailDate, CaluEndDate2) >= 0; MonthIndex++)
                                                {
                                                    DateTime MonthDate = CaluStartDate2.AddMonths(MonthIndex);
                                                    DateTime MonthBegin = MonthDate;
                                                    DateTime MonthEnd = MonthDate.AddMonths(1);
                                                    string PriceDate = MonthBegin.ToString("yyyy-MM-dd HH:mm:ss");
                                                    int NewIncreType = IncreType;
                                                    decimal NewPrice = ContPrice;
                                                    decimal NewIncreRate = IncreRate;
                                                    IncreCount++;
                                                    if (IncreCount > IncrePeriod)
                                                    {
                                                        ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                        IncreCount -= IncrePeriod;
                                                    }
                                                    GetPrice(ContID, CustID, RoomID, CostID, MonthDate.ToString("yyyy-MM-dd HH:mm:ss"), false, ref PriceDate, ref NewIncreType, ref ContNum, ref NewPrice, ref NewIncreRate);
                                                    if (PriceDate != "")
                                                    {
                                                        DateTime ChangeDate = AppGlobal.StrToDate(PriceDate);
                                                        int BeforeDays = AppGlobal.CompDateDay(MonthBegin, ChangeDate);
                                                        int AfterDays = AppGlobal.CompDateDay(ChangeDate, MonthEnd);
                                                        int MonthDays = AppGlobal.GetMaxDay(MonthBegin);
                                                        if (BeforeDays == MonthDays)
                                                        {
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                        }
                                                        else
                                                        {
                                                            MonthDayNum = MonthDays;
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(BeforeDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                        }
                                                        MonthDays = AppGlobal.GetMaxDay(MonthEnd.AddDays(-1));
                                                        IncreType = NewIncreType;
                                                        ContPrice = NewPrice;
                                                        IncreRate = NewIncreRate;
                                                        if (AfterDays >= MonthDays)
                                                        {
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                        }
                                                        else
                                                        {
                                                            MonthDayNum = MonthDays;
                                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                            DueDateAmount += AppGlobal.Round(AfterDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        ContPrice = NewPrice;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    TailDate = AppGlobal.AddMonth(TailDate, StartDay, 1);
                                                }
                                                // Step back one month when TailDate lies on or past
                                                // the window end, so TailDays counts only the days
                                                // left inside.
                                                if (AppGlobal.CompDateDay(TailDate, CaluEndDate2) <= 0)
                                                {
                                                    TailDate = AppGlobal.AddMonth(TailDate, StartDay, -1);
                                                }
                                                // Leftover days are charged as a fraction of
                                                // GetMaxDay at TailDate, after one more
                                                // increase-count step.
                                                int TailDays = AppGlobal.CompDateDay(TailDate, CaluEndDate2);
                                                if (TailDays > 0)
                                                {
                                                    IncreCount++;
                                                    if (IncreCount > IncrePeriod)
                                                    {
                                                        ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                        IncreCount -= IncrePeriod;
                                                    }
                                                    MonthDayNum = AppGlobal.GetMaxDay(TailDate);
                                                    Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                    DueDateAmount += AppGlobal.Round(TailDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                }
                                            }
                                            else
                                            {
                                                // CalcType 1 stub: whole cycles at ContPrice, then
                                                // the remaining days prorated against a single
                                                // month's day count.
                                                if (CaluStartDate2.Day == StartDay)
                                                    TailDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, ContPeriod);
                                                else
                                                    TailDate = AppGlobal.AddMonth(CaluStartDate2.AddDays(-1), StartDay, ContPeriod);
                                                while (AppGlobal.CompDateDay(TailDate, CaluEndDate2) >= 0)
                                                {
                                                    IncreCount += ContPeriod;
                                                    if (IncreCount > IncrePeriod)
                                                    {
                                                        ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                        IncreCount -= IncrePeriod;
                                                    }
                                                    Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                    DueDateAmount += AppGlobal.Round(ContPrice, RoundingNum);
                                                    TailDate = AppGlobal.AddMonth(TailDate, StartDay, ContPeriod);
                                                }
                                                if (AppGlobal.CompDateDay(TailDate, CaluEndDate2) <= 0)
                                                {
                                                    TailDate = AppGlobal.AddMonth(TailDate, StartDay, -ContPeriod);
                                                }
                                                int TailDays = AppGlobal.CompDateDay(TailDate, CaluEndDate2);
                                                if (TailDays > 0)
                                                {
                                                    IncreCount += ContPeriod;
                                                    if (IncreCount > IncrePeriod)
                                                    {
                                                        ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                        IncreCount -= IncrePeriod;
                                                    }
                                                    MonthDayNum = AppGlobal.GetMaxDay(TailDate);
                                                    Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                    DueDateAmount += AppGlobal.Round(TailDays / MonthDayNum * ContPrice, RoundingNum);
                                                }
                                            }
                                            // Stub fee inserted with the next seconds offset on
                                            // its due date.
                                            InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, FeeDueDate, FeeStartDate, FeeEndDate, DueDateAmount, Remark, UserCode, Comment, SetID);
                                            DueSeconds++;
                                        }
                                    }
                                }
                            }
                            // Leaves the settings loop after the per-customer pass, so no later
                            // setting row is processed in this mode.
                            break;
                        }
                        // Ordinary per-period mode over the setting row's own window; every period
                        // becomes one fee.
                        if (CaluStartDate != "" && CaluEndDate != "" && CaluDueDate != "")
                        {
                            CaluDueDate2 = AppGlobal.StrToDate(CaluDueDate);
                            CaluStartDate2 = AppGlobal.StrToDate(CaluStartDate);
                            FirstStartDate = CaluStartDate2;
                            TmpDate = AppGlobal.StrToDate(CaluEndDate);
                            CaluEndDate2 = TmpDate.AddDays(1);
                            if (PayType == 0)//预收
                            {
                                // Increase count, anchor day and due day restart from this row's
                                // window.
                                IncreCount = 0;
                                StartDay = CaluStartDate2.Day;
                                DueDay = CaluDueDate2.Day;
                                // The first exclusive end lies ContPeriod months after the start,
                                // anchored on the start's day.
                                NextDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, ContPeriod);
                                // Whole periods strictly before the window's exclusive end; a
                                // period ending exactly on the last day goes to the tail block.
                                while (AppGlobal.CompDateDay(NextDate, CaluEndDate2) > 0)
                                {
                                    FeeStartDate = CaluStartDate2.ToString("yyyy-MM-dd HH:mm:ss");
                                    // This loop measures the waiver in months and days with
                                    // CompDateMonthDay, which fills both counts through ref.
                                    // NextDate is stretched by the months first, then by the days.
                                    int WaivMonths = 0;
                                    int WaivDays = 0;
                                    if (IsWaiv == 1 && WaivBeginDate != "1900-1-1" && WaivEndDate != "1900-1-1")
                                    {
                                        if (AppGlobal.CompDateDay(CaluStartDate2, WaivBeginDate2) >= 0)
                                        {
                                            // A waiver starting on or after the period start is
                                            // measured over its whole span from begin to end,
                                            // without capping at NextDate.
                                            AppGlobal.CompDateMonthDay(WaivBeginDate2, WaivEndDate2, ref WaivMonths, ref WaivDays);
                                        }
                                        else
                                        {
                                            // A waiver begun before the period is measured from
                                            // the period start to the waiver end.
                                            if (AppGlobal.CompDateDay(CaluStartDate2, WaivEndDate2) > 0)
                                                AppGlobal.CompDateMonthDay(CaluStartDate2, WaivEndDate2, ref WaivMonths, ref WaivDays);
                                            else
                                                WaivDays = 0;
                                        }
                                        // Negative month or day counts become zero before NextDate
                                        // is moved.
                                        if (WaivMonths < 0)
                                        {
                                            WaivMonths = 0;
                                        }
                                        if (WaivDays < 0)
                                        {
                                            WaivDays = 0;
                                        }
                                        NextDate = NextDate.AddMonths(WaivMonths).AddDays(WaivDays);
                                    }
                                    // The fee ends the day before NextDate on the anchor day.
                                    // Otherwise the AddMonth date is used, unless it lies after
                                    // NextDate, in which case the day before NextDate is kept.
                                    if (NextDate.Day == StartDay)
                                    {
                                        FeeEndDate = NextDate.AddDays(-1).ToString();
                                    }
                                    else
                                    {
                                        FeeEndDate = AppGlobal.AddMonth(NextDate, StartDay, 0).ToString();
                                        if (AppGlobal.CompDateDay(NextDate, AppGlobal.StrToDate(FeeEndDate)) > 0)
                                        {
                                            FeeEndDate = NextDate.AddDays(-1).ToString();
                                        }
                                    }
                                    FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                    DueDateAmount = 0;
                                    // CalcType 0 charges each of the ContPeriod months at
                                    // ContPrice times ContNum, raising the price whenever the
                                    // month count passes IncrePeriod.
                                    if (CalcType == 0)
                                    {
                                        for (MonthIndex = 0; MonthIndex < ContPeriod; MonthIndex++)
                                        {
                                            IncreCount++;
                                            if (IncreCount > IncrePeriod)
                                            {
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                IncreCount -= IncrePeriod;
                                            }
                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                        }
                                    }
                                    else
                                    {
                                        // CalcType 1 charges ContPrice once for the period; the
                                        // increase count moves by the whole period.
                                        IncreCount += ContPeriod;
                                        if (IncreCount > IncrePeriod)
                                        {
                                            ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                            IncreCount -= IncrePeriod;
                                        }
                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                        DueDateAmount += AppGlobal.Round(ContPrice, RoundingNum);
                                    }
                                    // One fee per whole period with the running seconds offset on
                                    // its due date.
                                    InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, FeeDueDate, FeeStartDate, FeeEndDate, DueDateAmount, Remark, UserCode, Comment, SetID);
                                    DueSeconds++;
                                    // Move to the next period's start, exclusive end and due date.
                                    if (NextDate.Day == StartDay)
                                        CaluStartDate2 = NextDate;
                                    else
                                        CaluStartDate2 = AppGlobal.AddMonth(NextDate, StartDay, 0).AddDays(1);
                                    NextDate = AppGlobal.AddMonth(NextDate, StartDay, ContPeriod);
                                    CaluDueDate2 = AppGlobal.AddMonth(CaluDueDate2, DueDay, ContPeriod);
                                }
                                // Stub shorter than a cycle left before the window end.
                                if (AppGlobal.CompDateDay(CaluStartDate2, CaluEndDate2) > 0)
                                {
                                    NextDate = CaluEndDate2;
                                    FeeStartDate = CaluStartDate2.ToString("yyyy-MM-dd HH:mm:ss");
                                    int WaivDays = 0;
                                    if (IsWaiv == 1 && WaivBeginDate != "1900-1-1" && WaivEndDate != "1900-1-1")
                                    {
                                        if (AppGlobal.CompDateDay(CaluStartDate2, WaivBeginDate2) >= 0)
                                        {
                                            // In this stub both ends of the waiver are counted,
                                            // hence the extra day: a waiver from day 1 to day 10
                                            // yields 10 days.
                                            if (AppGlobal.CompDateDay(NextDate, WaivEndDate2) <= 0)
                                                WaivDays = (WaivEndDate2 - WaivBeginDate2).Days + 1;
                                            else
                                                WaivDays = (NextDate - WaivBeginDate2).Days + 1;
                                        }
                                        else
                                        {
                                            if (AppGlobal.CompDateDay(CaluStartDate2, WaivEndDate2) <= 0)
                                                WaivDays = (WaivEndDate2 - CaluStartDate2).Days + 1;
                                            else
                                                WaivDays = 0;
                                        }
                                        if (WaivDays < 0)
                                        {
                                            WaivDays = 0;
                                        }
                                        // A day count equal to GetMaxDay of the waiver start's
                                        // month extends the stub by one calendar month instead.
                                        if (WaivDays == AppGlobal.GetMaxDay(WaivBeginDate2))
                                            NextDate = NextDate.AddMonths(1);
                                        else
                                            NextDate = NextDate.AddDays(WaivDays);
                                    }
                                    FeeEndDate = NextDate.AddDays(-1).ToString();
                                    FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                    DateTime TailDate = CaluStartDate2;
                                    DueDateAmount = 0;
                                    // CalcType 0 stub: whole months that fit are charged in full,
                                    // then the leftover days are prorated over GetMaxDay at
                                    // TailDate.
                                    if (CalcType == 0)
                                    {
                                        if (CaluStartDate2.Day == StartDay)
                                            TailDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, 1);
                                        else
                                            TailDate = AppGlobal.AddMonth(CaluStartDate2.AddDays(-1), StartDay, 1);
                                        for (MonthIndex = 0; MonthIndex < ContPeriod && AppGlobal.CompDateDay(TailDate, CaluEndDate2) >= 0; MonthIndex++)
                                        {
                                            IncreCount++;
                                            if (IncreCount > IncrePeriod)
                                            {
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                IncreCount -= IncrePeriod;
                                            }
                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                            TailDate = AppGlobal.AddMonth(TailDate, StartDay, 1);
                                        }
                                        // Step back from the overshooting boundary so the leftover
                                        // is measured inside the window.
                                        if (AppGlobal.CompDateDay(TailDate, CaluEndDate2) <= 0)
                                        {
                                            TailDate = AppGlobal.AddMonth(TailDate, StartDay, -1);
                                        }
                                        int TailDays = AppGlobal.CompDateDay(TailDate, CaluEndDate2);
                                        if (TailDays > 0)
                                        {
                                            IncreCount++;
                                            if (IncreCount > IncrePeriod)
                                            {
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                IncreCount -= IncrePeriod;
                                            }
                                            MonthDayNum = AppGlobal.GetMaxDay(TailDate);
                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            DueDateAmount += AppGlobal.Round(TailDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                        }
                                    }
                                    else
                                    {
                                        // CalcType 1 stub: whole cycles at ContPrice, then
                                        // leftover days prorated against ContPrice without
                                        // quantity.
                                        if (CaluStartDate2.Day == StartDay)
                                            TailDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, ContPeriod);
                                        else
                                            TailDate = AppGlobal.AddMonth(CaluStartDate2.AddDays(-1), StartDay, ContPeriod);
                                        while (AppGlobal.CompDateDay(TailDate, CaluEndDate2) >= 0)
                                        {
                                            IncreCount += ContPeriod;
                                            if (IncreCount > IncrePeriod)
                                            {
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                IncreCount -= IncrePeriod;
                                            }
                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            DueDateAmount += AppGlobal.Round(ContPrice, RoundingNum);
                                            TailDate = AppGlobal.AddMonth(TailDate, StartDay, ContPeriod);
                                        }
                                        if (AppGlobal.CompDateDay(TailDate, CaluEndDate2) <= 0)
                                        {
                                            TailDate = AppGlobal.AddMonth(TailDate, StartDay, -ContPeriod);
                                        }
                                        int TailDays = AppGlobal.CompDateDay(TailDate, CaluEndDate2);
                                        if (TailDays > 0)
                                        {
                                            IncreCount += ContPeriod;
                                            if (IncreCount > IncrePeriod)
                                            {
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                IncreCount -= IncrePeriod;
                                            }
                                            MonthDayNum = AppGlobal.GetMaxDay(TailDate);
                                            Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            DueDateAmount += AppGlobal.Round(TailDays / MonthDayNum * ContPrice, RoundingNum);
                                        }
                                    }
                                    // Stub fee, inserted like the whole periods.
                                    InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, FeeDueDate, FeeStartDate, FeeEndDate, DueDateAmount, Remark, UserCode, Comment, SetID);
                                    DueSeconds++;
                                }
                            }
                            // Actual-occurrence billing per period: each period is cut into
                            // segments, each segment is priced against its own month, and every
                            // segment is inserted as its own fee.
                            if (PayType == 1)//实际发生收费
                            {
                                IncreCount = 0;
                                StartDay = CaluStartDate2.Day;
                                DueDay = CaluDueDate2.Day;
                                // NextDate starts one cycle after the start, and the first
                                // increase date IncrePeriod calendar months after it.
                                NextDate = AppGlobal.AddMonth(CaluStartDate2, StartDay, ContPeriod);
                                IncreDate = CaluStartDate2.AddMonths(IncrePeriod);
                                DateTime PeriodBegin, PeriodEnd, SegBegin, SegEnd, SegDate;
                                // IsSplit marks that the segment just built ended before its
                                // period's end. The next segment of the same period then gets a
                                // due date one cycle later.
                                int IsSplit = 0;
                                bool IsLastPeriod = false;
                                // A first period that already reaches past the window's exclusive
                                // end is pulled back and flagged last, so it ends on the window's
                                // final day.
                                if (AppGlobal.CompDateDay(NextDate, CaluEndDate2) < 0 && !IsLastPeriod)
                                {
                                    NextDate = AppGlobal.AddMonth(NextDate, StartDay, -ContPeriod);
                                    IsLastPeriod = true;
                                }
                                // One-month cycle: a period end may be snapped to a GetDivDate
                                // boundary, and the anchor day is moved to match.
                                if (ContPeriod == 1)
                                {
                                    // Runs while NextDate is on or before the window's exclusive
                                    // end.
                                    while (AppGlobal.CompDateDay(NextDate, CaluEndDate2) >= 0)
                                    {
                                        FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                        PeriodBegin = CaluStartDate2;
                                        // The period end is the day before NextDate, or the
                                        // AddMonth date when that does not pass NextDate.
                                        if (NextDate.Day == StartDay)
                                        {
                                            PeriodEnd = NextDate.AddDays(-1);
                                        }
                                        else
                                        {
                                            PeriodEnd = AppGlobal.AddMonth(NextDate, StartDay, 0);
                                            if (AppGlobal.CompDateDay(NextDate, PeriodEnd) > 0)
                                            {
                                                PeriodEnd = NextDate.AddDays(-1);
                                            }
                                        }
                                        // The last period always ends on the window's final day.
                                        if (IsLastPeriod)
                                        {
                                            PeriodEnd = CaluEndDate2.AddDays(-1);
                                        }
                                        // A period end not past the window's exclusive end is
                                        // moved to the boundary GetDivDate gives for it. If that
                                        // lands beyond the exclusive end, it is set to the
                                        // window's last day, and StartDay is re-anchored to the
                                        // day after so the following periods begin on that
                                        // boundary.
                                        if (AppGlobal.CompDateDay(PeriodEnd, CaluEndDate2) >= 0)
                                        {
                                            PeriodEnd = GetDivDate(PeriodEnd, 0);
                                            if (AppGlobal.CompDateDay(PeriodEnd, CaluEndDate2) < 0)
                                            {
                                                PeriodEnd = CaluEndDate2.AddDays(-1);
                                            }
                                            NextDate = PeriodEnd.AddDays(1);
                                            StartDay = NextDate.Day;
                                        }
                                        SegDate = PeriodBegin;
                                        SegStartDate = PeriodBegin;
                                        while (AppGlobal.CompDateDay(SegDate, PeriodEnd) >= 0)
                                        {
                                            // GetDivDate gives the segment's end, capped at
                                            // PeriodEnd.
                                            SegEndDate = GetDivDate(SegDate, 0);
                                            if (AppGlobal.CompDateDay(PeriodEnd, SegEndDate) > 0)
                                            {
                                                SegEndDate = PeriodEnd;
                                            }
                                            if (AppGlobal.CompDateDay(SegDate, SegStartDate) >= 0)
                                                FeeStartDate = SegDate.ToString("yyyy-MM-dd HH:mm:ss");
                                            else
                                                FeeStartDate = SegStartDate.ToString("yyyy-MM-dd HH:mm:ss");
                                            // A segment ending before PeriodEnd is a split, and
                                            // the flag is set for the due-date step after its
                                            // insert.
                                            if (AppGlobal.CompDateDay(SegEndDate, PeriodEnd) > 0)
                                            {
                                                FeeEndDate = SegEndDate.ToString("yyyy-MM-dd HH:mm:ss");
                                                IsSplit = 1;
                                            }
                                            else
                                            {
                                                FeeEndDate = PeriodEnd.ToString("yyyy-MM-dd HH:mm:ss");
                                            }
                                            SegBegin = AppGlobal.StrToDate(FeeStartDate);
                                            SegEnd = AppGlobal.StrToDate(FeeEndDate);
                                            DueDateAmount = 0;
                                            // SegDays counts both end days; MonthDays is GetMaxDay
                                            // of the segment's starting month.
                                            int SegDays = AppGlobal.CompDateDay(SegBegin, SegEnd) + 1;
                                            int MonthDays = AppGlobal.GetMaxDay(SegBegin);
                                            if (CalcType == 0)
                                            {
                                                // A segment ending after IncreDate, with increases
                                                // on, is split there: old price before it, raised
                                                // price from it, and then IncreDate moves
                                                // IncrePeriod months on.
                                                if (AppGlobal.CompDateDay(IncreDate, SegEnd) > 0 && IncrePeriod > 0)
                                                {
                                                    int BeforeDays = AppGlobal.CompDateDay(SegBegin, IncreDate);
                                                    int AfterDays = AppGlobal.CompDateDay(IncreDate, SegEnd) + 1;
                                                    if (BeforeDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(BeforeDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                    }
                                                    ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                    if (AfterDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(AfterDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                    }
                                                    IncreDate = IncreDate.AddMonths(IncrePeriod);
                                                }
                                                else
                                                {
                                                    // A segment as long as its month is charged whole; a
                                                    // shorter one pays SegDays / MonthDays of price
                                                    // times quantity.
                                                    if (SegDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(SegDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                    }
                                                }
                                                // Top-up across the whole window: the segment
                                                // starting at FirstStartDate records its amount. The
                                                // segment ending on the window's last day is charged
                                                // one full month minus it when the first was short,
                                                // so the two partial ends sum to one month.
                                                if (AppGlobal.CompDateDay(SegBegin, FirstStartDate) == 0)
                                                {
                                                    FirstAmount = DueDateAmount;
                                                }
                                                else if (AppGlobal.CompDateDay(SegEnd, CaluEndDate2.AddDays(-1)) == 0 && FirstAmount < AppGlobal.Round(ContPrice * ContNum, RoundingNum))
                                                {
                                                    DiffAmount = AppGlobal.Round(ContPrice * ContNum, RoundingNum) - FirstAmount;
                                                    DueDateAmount = DiffAmount;
                                                }
                                            }
                                            else
                                            {
                                                // CalcType 1 divides ContPrice by ContPeriod, which
                                                // is 1 on this path, so each full month is charged
                                                // ContPrice.
                                                if (AppGlobal.CompDateDay(IncreDate, SegEnd) > 0 && IncrePeriod > 0)
                                                {
                                                    int BeforeDays = AppGlobal.CompDateDay(SegBegin, IncreDate);
                                                    int AfterDays = AppGlobal.CompDateDay(IncreDate, SegEnd) + 1;
                                                    if (BeforeDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(BeforeDays / MonthDayNum * ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                    if (AfterDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(AfterDays / MonthDayNum * ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    IncreDate = IncreDate.AddMonths(IncrePeriod);
                                                }
                                                else
                                                {
                                                    if (SegDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(SegDays / MonthDayNum * ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                }
                                                // The segment ending on the window's last day takes
                                                // ContPrice minus the earlier segments of its
                                                // period; every other segment adds to SumAmount.
                                                if (AppGlobal.CompDateDay(SegEnd, CaluEndDate2.AddDays(-1)) == 0)
                                                {
                                                    DiffAmount = ContPrice - SumAmount;
                                                    DueDateAmount = DiffAmount;
                                                }
                                                else
                                                {
                                                    SumAmount += DueDateAmount;
                                                }
                                            }
                                            // Each segment is written as its own fee with the
                                            // current due date.
                                            InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, FeeDueDate, FeeStartDate, FeeEndDate, DueDateAmount, Remark, UserCode, Comment, SetID);
                                            SegStartDate = SegEndDate.AddDays(1);
                                            SegDate = SegStartDate;
                                            DueSeconds++;
                                            // After a split segment the due date moves one cycle
                                            // on, so the rest of the same period falls due with
                                            // the next cycle; the flag is then cleared.
                                            if (IsSplit == 1)
                                            {
                                                CaluDueDate2 = AppGlobal.AddMonth(CaluDueDate2, DueDay, ContPeriod);
                                                FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                                IsSplit = 0;
                                            }
                                        }
                                        // The next period starts at NextDate or after the AddMonth
                                        // date, and NextDate and the due date move one cycle
                                        // further.
                                        if (NextDate.Day == StartDay)
                                            CaluStartDate2 = NextDate;
                                        else
                                            CaluStartDate2 = AppGlobal.AddMonth(NextDate, StartDay, 0).AddDays(1);
                                        NextDate = AppGlobal.AddMonth(NextDate, StartDay, ContPeriod);
                                        CaluDueDate2 = AppGlobal.AddMonth(CaluDueDate2, DueDay, ContPeriod);
                                        // SumAmount restarts for the next period's CalcType 1
                                        // top-up.
                                        SumAmount = 0;
                                        // Step back and flag the final period when the next one
                                        // would overrun the window.
                                        if (AppGlobal.CompDateDay(NextDate, CaluEndDate2) < 0 && !IsLastPeriod)
                                        {
                                            NextDate = AppGlobal.AddMonth(NextDate, StartDay, -ContPeriod);
                                            IsLastPeriod = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Multi-month cycles: no end snapping, and every segment
                                    // inside a period is still inserted separately with the
                                    // period's due date.
                                    while (AppGlobal.CompDateDay(NextDate, CaluEndDate2) >= 0)
                                    {
                                        FeeDueDate = CaluDueDate2.AddSeconds(DueSeconds).ToString();
                                        PeriodBegin = CaluStartDate2;
                                        // The period end comes from NextDate as on the one-month
                                        // path, and the last period is cut at the window's final
                                        // day.
                                        if (NextDate.Day == StartDay)
                                        {
                                            PeriodEnd = NextDate.AddDays(-1);
                                        }
                                        else
                                        {
                                            PeriodEnd = AppGlobal.AddMonth(NextDate, StartDay, 0);
                                            if (AppGlobal.CompDateDay(NextDate, PeriodEnd) > 0)
                                            {
                                                PeriodEnd = NextDate.AddDays(-1);
                                            }
                                        }
                                        if (IsLastPeriod)
                                        {
                                            PeriodEnd = CaluEndDate2.AddDays(-1);
                                        }
                                        // Segments walk from the period start, each ending at its
                                        // GetDivDate boundary or at PeriodEnd, whichever comes
                                        // first.
                                        SegDate = PeriodBegin;
                                        SegStartDate = PeriodBegin;
                                        while (AppGlobal.CompDateDay(SegDate, PeriodEnd) >= 0)
                                        {
                                            SegEndDate = GetDivDate(SegDate, 0);
                                            if (AppGlobal.CompDateDay(PeriodEnd, SegEndDate) > 0)
                                            {
                                                SegEndDate = PeriodEnd;
                                            }
                                            if (AppGlobal.CompDateDay(SegDate, SegStartDate) >= 0)
                                                FeeStartDate = SegDate.ToString("yyyy-MM-dd HH:mm:ss");
                                            else
                                                FeeStartDate = SegStartDate.ToString("yyyy-MM-dd HH:mm:ss");
                                            if (AppGlobal.CompDateDay(SegEndDate, PeriodEnd) > 0)
                                                FeeEndDate = SegEndDate.ToString("yyyy-MM-dd HH:mm:ss");
                                            else
                                                FeeEndDate = PeriodEnd.ToString("yyyy-MM-dd HH:mm:ss");
                                            SegBegin = AppGlobal.StrToDate(FeeStartDate);
                                            SegEnd = AppGlobal.StrToDate(FeeEndDate);
                                            DueDateAmount = 0;
                                            // Inclusive segment length and the day count of its
                                            // starting month drive the whole-or-prorated choice
                                            // below.
                                            int SegDays = AppGlobal.CompDateDay(SegBegin, SegEnd) + 1;
                                            int MonthDays = AppGlobal.GetMaxDay(SegBegin);
                                            if (CalcType == 0)
                                            {
                                                // Increase split inside the segment: both parts are
                                                // prorated unless they match the month's day count,
                                                // and IncreDate then moves on.
                                                if (AppGlobal.CompDateDay(IncreDate, SegEnd) > 0 && IncrePeriod > 0)
                                                {
                                                    int BeforeDays = AppGlobal.CompDateDay(SegBegin, IncreDate);
                                                    int AfterDays = AppGlobal.CompDateDay(IncreDate, SegEnd) + 1;
                                                    if (BeforeDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(BeforeDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                    }
                                                    ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                    if (AfterDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(AfterDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                    }
                                                    IncreDate = IncreDate.AddMonths(IncrePeriod);
                                                }
                                                else
                                                {
                                                    // A segment without an increase is charged a whole
                                                    // month when it fills its month, otherwise a
                                                    // day-prorated share.
                                                    if (SegDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice * ContNum, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(SegDays / MonthDayNum * ContPrice * ContNum, RoundingNum);
                                                    }
                                                }
                                                // Top-up per period except the last: the segment
                                                // starting the period records FirstAmount, and the
                                                // segment ending the period is charged one full
                                                // month minus it when the opening was short.
                                                if (!IsLastPeriod)
                                                {
                                                    if (AppGlobal.CompDateDay(SegBegin, PeriodBegin) == 0)
                                                    {
                                                        FirstAmount = DueDateAmount;
                                                    }
                                                    if (AppGlobal.CompDateDay(SegEnd, PeriodEnd) == 0 && FirstAmount < AppGlobal.Round(ContPrice * ContNum, RoundingNum))
                                                    {
                                                        DiffAmount = AppGlobal.Round(ContPrice * ContNum, RoundingNum) - FirstAmount;
                                                        DueDateAmount = DiffAmount;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // CalcType 1 spreads the period's ContPrice over its
                                                // months: each month-long part gets ContPrice /
                                                // ContPeriod, and shorter parts are prorated by
                                                // days. A price of 900 over a 3-month period gives
                                                // 300 per full month.
                                                if (AppGlobal.CompDateDay(IncreDate, SegEnd) > 0 && IncrePeriod > 0)
                                                {
                                                    int BeforeDays = AppGlobal.CompDateDay(SegBegin, IncreDate);
                                                    int AfterDays = AppGlobal.CompDateDay(IncreDate, SegEnd) + 1;
                                                    if (BeforeDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(BeforeDays / MonthDayNum * ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                    if (AfterDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(AfterDays / MonthDayNum * ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    IncreDate = IncreDate.AddMonths(IncrePeriod);
                                                }
                                                else
                                                {
                                                    if (SegDays == MonthDays)
                                                    {
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                    else
                                                    {
                                                        MonthDayNum = MonthDays;
                                                        Comment = "Num:" + ContNum.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                        DueDateAmount += AppGlobal.Round(SegDays / MonthDayNum * ContPrice / ContPeriod, RoundingNum);
                                                    }
                                                }
                                                // Outside the last period, the segment closing the
                                                // period takes ContPrice minus what earlier segments
                                                // took, so the period totals exactly ContPrice.
                                                if (!IsLastPeriod)
                                                {
                                                    if (AppGlobal.CompDateDay(SegEnd, PeriodEnd) == 0)
                                                    {
                                                        DiffAmount = ContPrice - SumAmount;
                                                        DueDateAmount = DiffAmount;
                                                    }
                                                    else
                                                    {
                                                        SumAmount += DueDateAmount;
                                                    }
                                                }
                                            }
                                            // Each segment becomes one fee; the seconds offset
                                            // keeps its due timestamp after the previous fee's.
                                            InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, FeeDueDate, FeeStartDate, FeeEndDate, DueDateAmount, Remark, UserCode, Comment, SetID);
                                            SegStartDate = SegEndDate.AddDays(1);
                                            SegDate = SegStartDate;
                                            DueSeconds++;
                                        }
                                        // The next period start is derived from NextDate and the
                                        // anchor day.
                                        if (NextDate.Day == StartDay)
                                            CaluStartDate2 = NextDate;
                                        else
                                            CaluStartDate2 = AppGlobal.AddMonth(NextDate, StartDay, 0).AddDays(1);
                                        // The next exclusive end is measured one cycle after the
                                        // day following PeriodEnd.
                                        NextDate = PeriodEnd.AddDays(1);
                                        NextDate = AppGlobal.AddMonth(NextDate, StartDay, ContPeriod);
                                        // The due date moves one cycle and SumAmount restarts.
                                        CaluDueDate2 = AppGlobal.AddMonth(CaluDueDate2, DueDay, ContPeriod);
                                        SumAmount = 0;
                                        // When the next period would overrun the window, it steps
                                        // back and is flagged last. With cycle 3 over 7 months,
                                        // periods start at months 0 and 3, and a last period runs
                                        // from month 6 to the end.
                                        if (AppGlobal.CompDateDay(NextDate, CaluEndDate2) < 0 && !IsLastPeriod)
                                        {
                                            NextDate = AppGlobal.AddMonth(NextDate, StartDay, -ContPeriod);
                                            IsLastPeriod = true;
                                        }
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
                else
                {

                    // CalcType 2: periods and amounts come from HSPR_Contract_Calc, and each
                    // returned row becomes one fee inserted as given.
                    if (CalcType == 2)
                    {
                        DataTable DataTable2 = new DataTable();

                        // The call receives the pay type, the cycle, the parsed due, start and end
                        // dates, and the price. CaluEndDate2 here is the row's parsed end date
                        // itself, not the day after.
                        DataTable2 = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Contract_Calc(PayType, ContPeriod, CaluDueDate2, CaluStartDate2, CaluEndDate2, ContPrice);

                        foreach (DataRow dr3 in DataTable2.Rows)
                        {
                            // Fee dates and amount are copied straight from the returned columns,
                            // without the rounding or increase steps used in the computed
                            // branches.
                            FeeDueDate = dr3["CaluDueDate"].ToString();
                            FeeStartDate = dr3["CaluStartDate"].ToString();
                            FeeEndDate = dr3["CaluEndDate"].ToString();
                            DueDateAmount = AppGlobal.StrToDec(dr3["DueAmount"].ToString());
                            // Comment is not reassigned on this path, so these fees carry the
                            // value it last received earlier in this call.
                            InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, FeeDueDate, FeeStartDate, FeeEndDate, DueDateAmount, Remark, UserCode, Comment, SetID);
                        }
                        DataTable2.Dispose();
                    }
                }
            }
            // The settings table is released after the last row or after a break out of
            // per-customer mode.
            dt_LeaseContractSetting.Dispose();
        }
    }
}
