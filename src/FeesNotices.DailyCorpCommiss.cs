/*
 * Builds a daily collection report for one community and date range. It clears the login user's
 * report rows, runs a long series of aggregate queries through one TWBusinRule instance, and
 * writes each figure with HSPR_FeesDailyCorpCommiss_InsUpdateOne, keyed by cost id, charge mode, a
 * group code held in intSingles, and a target column. Group 0 holds per-cost figures and groups 1
 * and 2 hold totals at cost id 0. Group 3 holds Prec rows whose cost id is not positive, group 5
 * holds per-charge-mode detail, and groups 4 and 6 to 10 get zero-amount rows. Local running
 * totals carry amounts from the row loops into the group 1 and 2 writes, and that fixes the order
 * of the stages.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.OleDb;
using System.Data.Sql;
using System.IO.Compression;
using System.Data.SqlClient;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Model;
using BusinessRule;
using Common;
using DBUtility;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Libraries
{
   public partial class FeesNotices : PubInfo
    {
         /// <summary>
         /// Takes no arguments and returns nothing. It reads iCommID, strStartDate and strEndDate
         /// from the instance and the login corp, community and user from Bp, and leaves its result
         /// in the report table. Every query and write below gets the same community and date pair.
         /// The other filter arguments are fixed in the locals that follow, so two runs over
         /// unchanged data issue the same queries in the same order.
         /// </summary>
         private void GetDailyCorpCommiss()
        {
            // A new GUID per run keys the Statist record, so the Statist_Del call at the very end
            // removes only the entry made here. That call is reached only when every query and
            // write in between returns normally. An exception anywhere in the method leaves the
            // entry in place.
            string strStatistID = System.Guid.NewGuid().ToString();
            AppGlobal.Statist_Insert(strStatistID, AppGlobal.StrToInt(Bp.LoginCorpID), AppGlobal.StrToInt(Bp.LoginCommID), Bp.LoginUserCode, "收款日报-缴款日报表");                        
            string strUserCode = Bp.LoginUserCode;
            // Charge kind and charger are both AppGlobal.KeyAll, and cost type, batch, new-item,
            // multi-entry and trade flags stay 0 for the whole run. None of these locals is
            // reassigned. Every query therefore gets identical filter values, apart from the pass
            // index and the stat item that some of them also take.
            string strChargeKindCode=AppGlobal.KeyAll;
            string strChargerID = AppGlobal.KeyAll;
            // strChargeMode and intSingles are set again before each write. Cost-keyed and total
            // writes use an empty mode; only the group 5 detail writes take the ChargeMode value
            // from a query row.
            string strChargeMode = "";
            long lngCostTypeID = 0;
            long lngBtachID = 0;
            int intNewItem = 0;
            int intIsMultiEntry = 0;
            // intStatItem is 2 for the statistics queries that fill the In columns and 3 for those
            // that fill the Aft columns. It is assigned right before each set that uses it.
            int intStatItem = 0;
            // intIsTrade is passed to the paid, advance, Prec paid, Prec refund, refund and Prec
            // filters and to several detail filters. The statistics, offset, ModeDetail,
            // ModePreDetail, AdvanceModeDetail and expense queries are called without it.
            int intIsTrade=0;

            //删日报主表数据
            TWBusinRule htw = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);
            // Must run before any InsUpdateOne call. It removes the report rows kept for this
            // community and user, so figures from an earlier run do not mix with the ones written
            // below. Only the community and user are passed here, not the dates.
            htw.HSPR_FeesDailyCorpCommiss_Base_DeleteMain(iCommID, strUserCode);

            // Per-row flags read from the query results. intIsProperty chooses between a per-cost
            // write and adding to a run total, and intIsPrec with intIsOffFine chooses the offset
            // column. Each flag is reassigned from the row before it is tested, so these starting
            // values never reach a write.
            int intIsProperty = 0;
            int intSingles = 0;
            int intIsPrec = 0;
            int intIsOffFine = 0;

            // lngCostID keys each per-cost write and is set to 0 for the group 1, 2, 4 and 5 to 10
            // writes. lngCommisionCostID is the second cost id that a row's commission amounts are
            // written under; 0 means the row has none. intAccountWay holds the AccountWay column
            // in the Prec loops.
            long lngCostID = 0;
            long lngCommisionCostID = 0;
            int intAccountWay = 0;

            // decAmount, decLateFeeAmount and decTotalMoney are scratch values reloaded from each
            // row right before the write or total they feed. decAmount holds a late fee in the
            // paid loop but an offset or expense amount later on.
            decimal decAmount = 0;
            decimal decLateFeeAmount;
            decimal decTotalMoney = 0;

            // Run totals for rows whose IsProperty flag is nonzero; these rows get no per-cost
            // write of their own. dblOffsetPrec2Amount collects paid amounts, dblPreToChargeAmount
            // collects Prec paid amounts, dblOffsettoRefundAmount collects Prec refund amounts,
            // and dblOffsetRefundAmount collects the late fees of the paid and Prec paid queries.
            // The first three become group 1 columns; the last is part of the group 2
            // ChargeAmount.
            decimal dblPreToChargeAmount = 0;
            decimal dblOffsetPrec2Amount = 0;
            decimal dblOffsettoRefundAmount = 0;
            decimal dblRefundPrecAmount = 0;
            decimal dblOffOffsetPrecAmount = 0;
            decimal dblOffsetRefundAmount = 0;

            // More run totals. dblCurrPrecAmt sums the late fees of IsProperty 0 paid, advance and
            // Prec paid rows. dblOffPreAmt and dblRefundAmountTmp sum offset late fees for
            // IsProperty 0 and nonzero rows, and dblRefundPrecAmount and dblOffLatePreAmt do the
            // same for refund and Prec refund late fees. dblChargeAmountTmp and dblOffRefundAmt
            // sum nonzero-IsProperty offset and refund principal. dblCurrPrecAmt,
            // dblRefundPrecAmount and dblRefundAmountTmp are later reused as per-row values, after
            // their totals are written.
            decimal dblChargeAmountTmp = 0;
            decimal dblRefundAmountTmp = 0;
            decimal dblCurrPrecAmt = 0;
            decimal dblOffPreAmt = 0;
            decimal dblOffPrec= 0;
            decimal dblOffLatePreAmt = 0;
            decimal dblOffRefundAmt = 0;
            decimal dblExpenseAmountTmp = 0;
            decimal dblSurplus = 0;
            decimal dblSurplusTmp = 0;

            // Paid amounts per cost for the date range. lngBtachID is passed only to this query;
            // the later queries pass a literal 0 in that place, which is the same value.
            DataTable dt=htw.HSPR_FeesDailyCommiss_PaidFilter(iCommID, strChargeKindCode,AppGlobal.KeyAll,
                lngBtachID,lngCostTypeID,strStartDate,strEndDate,AppGlobal.KeyAll, intNewItem, intIsMultiEntry,intIsTrade);

            foreach (DataRow dr in dt.Rows)
            {
                intIsProperty = AppGlobal.StrToInt(dr["IsProperty"].ToString());
                // IsProperty 0 rows write their paid amount straight to the cost's ChargeAmount.
                // IsProperty nonzero rows only add to the group 1 and 2 totals and produce no
                // per-cost figure.
                if (intIsProperty == 0)
                {
                     intSingles = 0;
                     strChargeMode = "";
                     lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                     decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                     decAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());
                     // The late fee is not written with the cost. It is added to dblCurrPrecAmt,
                     // which ends up in the group 2 ChargeAmount. For a row with paid 300 and late
                     // fee 12, the cost gets ChargeAmount 300 and the group 2 total grows by 12.
                     dblCurrPrecAmt += decAmount;
                     string cColName = "ChargeAmount";
                     htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                     lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                    // A nonzero CommisionCostID means the row also carries commission figures,
                    // which are written under that second cost id in the same column. Here, unlike
                    // in the statistics and IsProperty 0 offset loops, a CostID of 0 does not
                    // suppress the commission write.
                    if (lngCommisionCostID!=0)
                    {
                        decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                        decLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());
                        dblCurrPrecAmt += decLateFeeAmount;
                        cColName = "ChargeAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                    }
                }
                else
                {                    
                    // Nothing is written per cost in this branch. Paid amounts, commission parts
                    // included, go to dblOffsetPrec2Amount (group 1 ChargeAmount), and late fees
                    // go to dblOffsetRefundAmount (group 2 ChargeAmount).
                    decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString()); 
                    decLateFeeAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());
                    dblOffsetPrec2Amount += decTotalMoney;
                    dblOffsetRefundAmount += decLateFeeAmount;

                    lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                    if (lngCommisionCostID != 0)
                    {
                        decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                        decLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());
                        dblOffsetPrec2Amount += decTotalMoney;
                        dblOffsetRefundAmount += decLateFeeAmount;
                    }
                }
            }
            // Each result table is disposed right after its loop. Nothing reads it afterwards, and
            // each later query returns a new table.
            dt.Dispose(); 

            // Advance payments. There is no IsProperty check here, so every row writes its paid
            // amount to ChargeAmount under its cost. Its late fee, commission part included, goes
            // to dblCurrPrecAmt like the IsProperty 0 paid rows.
            DataTable dtAdv = htw.HSPR_FeesDailyCommiss_AdvancePaidFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry,intIsTrade);
            foreach (DataRow dr in dtAdv.Rows)
            {
                intSingles = 0;
                strChargeMode = "";
                lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                decLateFeeAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());
                dblCurrPrecAmt += decLateFeeAmount;
                string cColName = "ChargeAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                // Commission part of an advance row. It is written under its own cost id to
                // ChargeAmount, with no CostID 0 guard.
                lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                if (lngCommisionCostID != 0)
                {
                    decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                    decLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());
                    dblCurrPrecAmt += decLateFeeAmount;
                    cColName = "ChargeAmount";
                    htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                }
            }
            dtAdv.Dispose();

            //预收转款
            for (int i = 0; i <= 1; i++)
            {
                // The enclosing loop runs this query and the Prec refund query twice, passing 0
                // and then 1 as the last argument. Both passes write into the same columns and add
                // to the same totals. A cost returned by both passes therefore gets one write from
                // each, for example 40 from pass 0 and 25 from pass 1 into its CurrPrecAmount.
                DataTable dtPrePaid = htw.HSPR_FeesDailyCommiss_PrecPaidFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                    0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intIsTrade, i);                
                foreach (DataRow dr in dtPrePaid.Rows)
                {
                    intIsProperty = AppGlobal.StrToInt(dr["IsProperty"].ToString());
                    if (intIsProperty == 0)
                    {
                        intSingles = 0;
                        strChargeMode = "";
                        lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        decLateFeeAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());
                        dblCurrPrecAmt += decLateFeeAmount;
                        // IsProperty 0 rows put their paid amount in CurrPrecAmount rather than
                        // ChargeAmount, keeping Prec payments in a separate column for the same
                        // cost. The late fee still goes into the group 2 ChargeAmount total.
                        string cColName = "CurrPrecAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCommisionCostID != 0)
                        {
                            decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                            decLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());
                            dblCurrPrecAmt += decLateFeeAmount;
                            cColName = "CurrPrecAmount";
                            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                        }
                    }
                    else
                    {
                        decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        decLateFeeAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());
                        // IsProperty nonzero Prec payments go to dblPreToChargeAmount, which later
                        // becomes the group 1 CurrPrecAmount. Their late fees again go to
                        // dblOffsetRefundAmount.
                        dblPreToChargeAmount += decTotalMoney;
                        dblOffsetRefundAmount += decLateFeeAmount;
                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCommisionCostID != 0)
                        {
                            decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                            decLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());
                            dblPreToChargeAmount += decTotalMoney;
                            dblOffsetRefundAmount += decLateFeeAmount;
                        }
                    }
                }
                dtPrePaid.Dispose();

                DataTable dtRef = htw.HSPR_FeesDailyCommiss_PrecRefundFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                    0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intIsTrade, i);
                // Prec refunds for the same pass index. IsProperty 0 rows write RefundPrecAmount
                // under the cost, and the commission part follows the same rule when
                // CommisionCostID is nonzero.
                foreach (DataRow dr in dtRef.Rows)
                {
                    intIsProperty = AppGlobal.StrToInt(dr["IsProperty"].ToString());
                    if (intIsProperty == 0)
                    {
                        intSingles = 0;
                        strChargeMode = "";
                        lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        // Math.Abs makes the written figure positive whatever sign the query
                        // returns, so a SumPaidAmount of -120 is stored as 120 in
                        // RefundPrecAmount. The late fee does not pass through Math.Abs and is
                        // added as returned to dblRefundPrecAmount, part of the group 2
                        // RefundAmount.
                        decTotalMoney =Math.Abs(AppGlobal.StrToDec(dr["SumPaidAmount"].ToString()));
                        decLateFeeAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());
                        dblRefundPrecAmount += decLateFeeAmount;
                        string cColName = "RefundPrecAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCommisionCostID != 0)
                        {
                            decTotalMoney =Math.Abs(AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString()));
                            decLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());
                            dblRefundPrecAmount += decLateFeeAmount;
                            cColName = "RefundPrecAmount";
                            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                        }
                    }
                    else
                    {
                        // For IsProperty nonzero rows, amount and late fee go to
                        // dblOffsettoRefundAmount and dblOffLatePreAmt as the query returns them,
                        // without Math.Abs. A -120 here adds -120 to the total behind the group 1
                        // RefundPrecAmount.
                        decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        decLateFeeAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());
                        dblOffsettoRefundAmount += decTotalMoney;
                        dblOffLatePreAmt += decLateFeeAmount;
                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCommisionCostID != 0)
                        {
                            decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                            decLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());
                            dblOffsettoRefundAmount += decTotalMoney;
                            dblOffLatePreAmt += decLateFeeAmount;
                        }
                    }
                }
                dtRef.Dispose();
            }
           
            for(int i=0;i<=1;i++)
            {
                // Statistics per pass index. These queries write only per-cost columns
                // (NowPrecAmount, InPrecAmount, InOffsetAmount, AftPrecAmount and AftOffsetAmount)
                // and add nothing to the run totals. Their results are written even when the sum
                // is 0, unlike the whole-range statistics further down, which skip zeros.
                DataTable dtOffPreStat = htw.HSPR_FeesDailyCommiss_PrecAccountStat(iCommID, strChargeKindCode,AppGlobal.KeyAll,
                      0, lngCostTypeID,strStartDate,strEndDate,AppGlobal.KeyAll, intNewItem, intIsMultiEntry,i);   
                foreach (DataRow dr in dtOffPreStat.Rows)
                {
                    intSingles = 0;
                    strChargeMode="";
                    lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    decLateFeeAmount = 0;
                    string cColName = "NowPrecAmount";
                    htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                    lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                    // A row with CostID 0 has its commission part dropped. lngCommisionCostID is
                    // cleared, so the next check skips the second write even when the row names a
                    // commission cost. The same guard recurs in every statistics loop of this pass
                    // and in the IsProperty 0 offset branches.
                    if (lngCostID == 0)
                    {
                        lngCommisionCostID = 0;
                    }
                    if (lngCommisionCostID != 0)
                    {
                        decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                        decLateFeeAmount = 0;
                        cColName = "NowPrecAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                    }
                }
                dtOffPreStat.Dispose();

                // Reset to 2 at the top of each pass, because the end of the previous pass left it
                // at 3. The four queries before the next assignment use 2 and write the In
                // columns; the four after it use 3 and write the Aft columns.
                intStatItem = 2;
                    DataTable dtOffPrecPaidStat = htw.HSPR_FeesDailyCommiss_PrecPaidStat(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                         0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intStatItem, i);
                   
                   // Paid statistics for stat item 2 go to InPrecAmount. The per-row steps match
                   // the account loop above: a per-cost write, then the guarded commission write.
                   foreach (DataRow dr in dtOffPrecPaidStat.Rows)
                   {
                       intSingles = 0;
                       strChargeMode = "";
                       lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                       decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                       decLateFeeAmount = 0;
                       string cColName = "InPrecAmount";
                       htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                       lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                       if (lngCostID == 0)
                       {
                           lngCommisionCostID = 0;
                       }
                       if (lngCommisionCostID != 0)
                       {
                           decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                           decLateFeeAmount = 0;
                           cColName = "InPrecAmount";
                           htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                       }
                   }
                   dtOffPrecPaidStat.Dispose();

                   // Refund statistics go to InPrecAmount, the same column as the paid statistics,
                   // and keep the sign the query returns. Within each set, only the
                   // OffsetPreDelStat query is negated.
                   DataTable dtOffPrecRefundStat = htw.HSPR_FeesDailyCommiss_PrecRefundStat(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                       0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intStatItem, i);

                   foreach (DataRow dr in dtOffPrecRefundStat.Rows)
                   {
                       intSingles = 0;
                       strChargeMode="";
                       lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                       decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                       decLateFeeAmount = 0;
                       string cColName = "InPrecAmount";
                       htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCostID == 0)
                        {
                            lngCommisionCostID = 0;
                        }
                        if (lngCommisionCostID != 0)
                        {
                            decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                            decLateFeeAmount = 0;
                            cColName = "InPrecAmount";
                            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                        } 
                    }
                    dtOffPrecRefundStat.Dispose();

                   // Offset statistics for stat item 2 fill InOffsetAmount as returned. The
                   // OffsetPreDelStat query right after feeds the same column with the sign
                   // flipped.
                   DataTable dtOffsetPreStat = htw.HSPR_FeesDailyCommiss_OffsetPreStat(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                       0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intStatItem, i);

                   foreach (DataRow dr in dtOffsetPreStat.Rows)
                   {
                       intSingles = 0;
                       strChargeMode="";
                       lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                       decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                       decLateFeeAmount = 0;
                       string cColName = "InOffsetAmount";
                       htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                    lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                    if (lngCostID == 0)
                    {
                        lngCommisionCostID = 0;
                    }
                    if (lngCommisionCostID != 0)
                    {
                        decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                        decLateFeeAmount = 0;
                        cColName = "InOffsetAmount";
                            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                        }
                    }
                    dtOffsetPreStat.Dispose();

                    DataTable dtOffsetPreDelStat = htw.HSPR_FeesDailyCommiss_OffsetPreDelStat(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                        0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intStatItem, i);

                   foreach (DataRow dr in dtOffsetPreDelStat.Rows)
                   {
                       intSingles = 0;
                       strChargeMode="";
                       lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                       // Reversed offsets are negated before they go into the same InOffsetAmount
                       // column as OffsetPreStat. If OffsetPreStat returns 80 for a cost and this
                       // query returns 30, the cost receives 80 and then -30.
                       decTotalMoney = 0 - AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                       string cColName = "InOffsetAmount";
                       htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                       lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                       if (lngCostID == 0)
                       {
                           lngCommisionCostID = 0;
                       }
                       if (lngCommisionCostID != 0)
                       {
                           decTotalMoney = 0 - AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                           cColName = "InOffsetAmount";
                           htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                       }
                    }
                    dtOffsetPreDelStat.Dispose();

                    // The second set of the same four statistics queries, with stat item 3,
                    // written to the Aft columns. The pairing of queries and the negation of the
                    // Del query mirror the stat item 2 set above.
                    intStatItem = 3;
                    DataTable dtAftOffContactPaid = htw.HSPR_FeesDailyCommiss_PrecPaidStat(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                        0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intStatItem, i);

                    foreach (DataRow dr in dtAftOffContactPaid.Rows)
                    {
                        intSingles = 0;
                        strChargeMode="";
                        lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        decLateFeeAmount = 0;
                        string cColName = "AftPrecAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode,  strUserCode, intSingles, cColName, decTotalMoney);

                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCostID == 0)
                        {
                            lngCommisionCostID = 0;
                        }
                        if (lngCommisionCostID != 0)
                        {
                            decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                            decLateFeeAmount = 0;
                            cColName = "AftPrecAmount";
                            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                        }
                    }
                    dtAftOffContactPaid.Dispose();

                    DataTable dtAftOffPrecRefundStat = htw.HSPR_FeesDailyCommiss_PrecRefundStat(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                        0, lngCostTypeID, strStartDate, strEndDate,AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intStatItem, i);

                    foreach (DataRow dr in dtAftOffPrecRefundStat.Rows)
                    {
                        intSingles = 0;
                        strChargeMode="";
                        lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        decLateFeeAmount = 0;
                        string cColName = "AftPrecAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCostID == 0)
                        {
                            lngCommisionCostID = 0;
                        }
                        if (lngCommisionCostID != 0)
                        {
                            decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                            decLateFeeAmount = 0;
                            cColName = "AftPrecAmount";
                            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                        }
                    }
                    dtAftOffPrecRefundStat.Dispose();

                    DataTable dtAftOffsetPreStat = htw.HSPR_FeesDailyCommiss_OffsetPreStat(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                        0, lngCostTypeID,strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intStatItem, i);

                    foreach (DataRow dr in dtAftOffsetPreStat.Rows)
                    {
                        intSingles = 0;
                        strChargeMode="";
                        lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        decLateFeeAmount = 0;
                        string cColName = "AftOffsetAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCostID == 0)
                        {
                            lngCommisionCostID = 0;
                        }
                        if (lngCommisionCostID != 0)
                        {
                            decTotalMoney = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                            decLateFeeAmount = 0;
                            cColName = "AftOffsetAmount";
                            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                        }
                    }
                    dtAftOffsetPreStat.Dispose();

                    // The Aft reversal query, negated into AftOffsetAmount like its stat item 2
                    // counterpart.
                    DataTable dtAftOffsetPreDelStat = htw.HSPR_FeesDailyCommiss_OffsetPreDelStat(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                        0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll,  intNewItem, intIsMultiEntry, intStatItem, i);

                    foreach (DataRow dr in dtAftOffsetPreDelStat.Rows)
                    {
                        intSingles = 0;
                        strChargeMode="";
                        lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        decTotalMoney = 0 - AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        string cColName = "AftOffsetAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCostID == 0)
                        {
                            lngCommisionCostID = 0;
                        }
                        if (lngCommisionCostID != 0)
                        {
                            decTotalMoney = 0 - AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                            cColName = "AftOffsetAmount";
                            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                        }
                    }
                    dtAftOffsetPreDelStat.Dispose();
            }          

            //预收抵扣(增计预收账户抵扣)
            for (int i = 0; i <= 1; i++)
            {
                // Offsets, run for pass index 0 and 1, with the reversed-offset query in the same
                // pass. Both the amount and the late fee are read from the Offset columns rather
                // than the Paid ones. For IsProperty 0 rows the amount is written per cost, and
                // the late fee goes to dblOffPreAmt, part of the group 2 OffsetPrecAmount.
                DataTable dtOffsetPrec = htw.HSPR_FeesDailyCommiss_OffsetPreFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                      0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, i);
                foreach (DataRow dr in dtOffsetPrec.Rows)
                {
                    intIsProperty = AppGlobal.StrToInt(dr["IsProperty"].ToString());
                    intIsPrec = AppGlobal.StrToInt(dr["IsPrec"].ToString());
                    // The IsSingles column is read into intIsOffFine. Together with IsPrec it
                    // picks one of three offset columns below.
                    intIsOffFine = AppGlobal.StrToInt(dr["IsSingles"].ToString());
                    if (intIsProperty == 0)
                    {
                        intSingles = 0;
                        strChargeMode="";
                        lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        decAmount = AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());
                        decLateFeeAmount = AppGlobal.StrToDec(dr["SumOffsetLateFeeAmount"].ToString());
                        dblOffPrec += decAmount;
                        dblOffPreAmt += decLateFeeAmount;
                        // Column choice: IsPrec 1 wins and gives OffsetPrec3Amount; otherwise
                        // IsSingles 1 gives OffsetPrec1Amount; anything else stays
                        // OffsetPrec2Amount. A row with IsPrec 1 and IsSingles 1 therefore lands
                        // in OffsetPrec3Amount, and its commission part, if written, takes the
                        // same column.
                        string cColName = "OffsetPrec2Amount";
                        if (intIsPrec == 1)
                        {
                              cColName = "OffsetPrec3Amount";
                        }
                        else
                        {
                            if (intIsOffFine == 1)
                            {
                                 cColName = "OffsetPrec1Amount";
                            }
                        }
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decAmount);

                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCostID == 0)
                        {
                            lngCommisionCostID = 0;
                        }
                        if (lngCommisionCostID != 0)
                        {
                            decAmount = AppGlobal.StrToDec(dr["SumCommissOffsetAmount"].ToString());
                            decLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissOffsetLateFeeAmount"].ToString());
                            dblOffPrec += decAmount;
                            dblOffPreAmt += decLateFeeAmount;
                            cColName = "OffsetPrec2Amount";
                            if (intIsPrec == 1)
                            {
                                cColName = "OffsetPrec3Amount";
                            }
                            else
                            {
                                if (intIsOffFine == 1)
                                {
                                    cColName = "OffsetPrec1Amount";
                                }
                            }
                            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decAmount);
                        }
                    }
                    else
                    {
                        // IsProperty nonzero offsets only add to dblChargeAmountTmp (group 1
                        // OffsetPrecAmount) and dblRefundAmountTmp (group 2 OffsetPrecAmount).
                        // There is no CostID 0 check in this branch, so commission amounts are
                        // added whenever CommisionCostID is nonzero.
                        decAmount = AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());
                        decLateFeeAmount = AppGlobal.StrToDec(dr["SumOffsetLateFeeAmount"].ToString());
                        dblChargeAmountTmp += decAmount;
                        dblRefundAmountTmp += decLateFeeAmount;
                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCommisionCostID != 0)
                        {
                            decAmount = AppGlobal.StrToDec(dr["SumCommissOffsetAmount"].ToString());
                            decLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissOffsetLateFeeAmount"].ToString());
                            dblChargeAmountTmp += decAmount;
                            dblRefundAmountTmp += decLateFeeAmount;
                        }
                    }
                }
                dtOffsetPrec.Dispose();

                //冲销预收
                DataTable dtOffsetDelPrec = htw.HSPR_FeesDailyCommiss_OffsetPreDelFilter(iCommID, strChargeKindCode,  AppGlobal.KeyAll,
                    0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll,intNewItem, intIsMultiEntry, i);

                // Reversed offsets read the same IsProperty, IsPrec and IsSingles flags as the
                // offset query. A reversal whose flags match its offset therefore goes to the same
                // column and the same totals.
                foreach (DataRow dr in dtOffsetDelPrec.Rows)
                {
                    intIsProperty = AppGlobal.StrToInt(dr["IsProperty"].ToString());
                    intIsPrec = AppGlobal.StrToInt(dr["IsPrec"].ToString());
                    intIsOffFine = AppGlobal.StrToInt(dr["IsSingles"].ToString());
                    if (intIsProperty == 0)
                    {
                        intSingles = 0;
                        strChargeMode="";
                        lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        // Amount and late fee are both negated and then follow the same column
                        // choice and totals as the offset query. An offset of 100 and a reversal
                        // of 30 on one cost send 100 and -30 to the same column. For IsProperty
                        // nonzero rows the same pair leaves a net 70 in dblChargeAmountTmp.
                        decAmount = 0 - AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());
                        decLateFeeAmount = 0 - AppGlobal.StrToDec(dr["SumOffsetLateFeeAmount"].ToString());
                        dblOffPrec += decAmount;
                        dblOffPreAmt += decLateFeeAmount;
                        string cColName = "OffsetPrec2Amount";

                        if (intIsPrec == 1)
                        {
                            cColName = "OffsetPrec3Amount";
                        }
                        else
                        {
                            if (intIsOffFine == 1)
                            {
                                cColName = "OffsetPrec1Amount";
                            }
                        }
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decAmount);

                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCostID == 0)
                        {
                            lngCommisionCostID = 0;
                        }
                        if (lngCommisionCostID != 0)
                        {
                            decAmount = 0 - AppGlobal.StrToDec(dr["SumCommissOffsetAmount"].ToString());
                            decLateFeeAmount = 0 - AppGlobal.StrToDec(dr["SumCommissOffsetLateFeeAmount"].ToString());
                            dblOffPrec += decAmount;
                            dblOffPreAmt += decLateFeeAmount;
                            cColName = "OffsetPrec2Amount";

                            if (intIsPrec == 1)
                            {
                                cColName = "OffsetPrec3Amount";
                            }
                            else
                            {
                                if (intIsOffFine == 1)
                                {
                                    cColName = "OffsetPrec1Amount";
                                }
                            }
                            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decAmount);
                        }
                    }
                    else
                    {
                        decAmount = 0 - AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());
                        decLateFeeAmount = 0 - AppGlobal.StrToDec(dr["SumOffsetLateFeeAmount"].ToString());
                        dblChargeAmountTmp += decAmount;
                        dblRefundAmountTmp += decLateFeeAmount;
                        lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if (lngCommisionCostID != 0)
                        {
                            decAmount = 0 - AppGlobal.StrToDec(dr["SumCommissOffsetAmount"].ToString());
                            decLateFeeAmount = 0 - AppGlobal.StrToDec(dr["SumCommissOffsetLateFeeAmount"].ToString());
                            dblChargeAmountTmp += decAmount;
                            dblRefundAmountTmp += decLateFeeAmount;
                        }
                    }
                }
                dtOffsetDelPrec.Dispose();
            }    
    
            //退费(含冲销金额)
            DataTable dtRefund = htw.HSPR_FeesDailyCommiss_RefundFilter(iCommID, strChargeKindCode,  AppGlobal.KeyAll,
                0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry,intIsTrade);

            // Refunds. IsProperty 0 rows write SumRefundAmount to the cost's RefundAmount and add
            // the refund late fee to dblRefundPrecAmount. IsProperty nonzero rows feed
            // dblOffRefundAmt (group 1 RefundAmount) and dblOffLatePreAmt (group 2 RefundAmount).
            // Commission parts are handled as in the paid query, with no CostID 0 guard.
            foreach (DataRow dr in dtRefund.Rows)
            {
                intIsProperty = AppGlobal.StrToInt(dr["IsProperty"].ToString());
                if (intIsProperty == 0)
                {
                    intSingles = 0;
                    strChargeMode="";
                    lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    decTotalMoney = AppGlobal.StrToDec(dr["SumRefundAmount"].ToString());
                    decLateFeeAmount = AppGlobal.StrToDec(dr["SumRefundLateFeeAmount"].ToString());
                    dblRefundPrecAmount += decLateFeeAmount;
                    string cColName = "RefundAmount";
                    htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);

                    lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                    if (lngCommisionCostID != 0)
                    {
                        decTotalMoney = AppGlobal.StrToDec(dr["SumCommissRefundAmount"].ToString());
                        decLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissRefundLateFeeAmount"].ToString());
                        dblRefundPrecAmount += decLateFeeAmount;
                        cColName = "RefundAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCommisionCostID, strChargeMode, strUserCode, intSingles, cColName, decTotalMoney);
                    }
                }
                else
                {
                    decTotalMoney = AppGlobal.StrToDec(dr["SumRefundAmount"].ToString());
                    decLateFeeAmount = AppGlobal.StrToDec(dr["SumRefundLateFeeAmount"].ToString());
                    dblOffRefundAmt += decTotalMoney;
                    dblOffLatePreAmt += decLateFeeAmount;
                    lngCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                    if (lngCommisionCostID != 0)
                    {
                        decTotalMoney = AppGlobal.StrToDec(dr["SumCommissRefundAmount"].ToString());
                        decLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissRefundLateFeeAmount"].ToString());
                        dblOffRefundAmt += decTotalMoney;
                        dblOffLatePreAmt += decLateFeeAmount;
                    }
                }            
            }
            dtRefund.Dispose();

            //总计
            lngCostID = 0;
            // Group 1 is written once every loop feeding its totals has finished, under cost id 0
            // and an empty mode. ChargeAmount is written even when its total is 0; the other group
            // 1 columns are written only when their total is nonzero. For example, paid amounts of
            // 500 and 250 on two IsProperty nonzero rows give a group 1 ChargeAmount of 750.
            intSingles = 1;
            strChargeMode="";
            string cColName1 = "ChargeAmount";
            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblOffsetPrec2Amount);

            if (dblChargeAmountTmp != 0)
            {
                cColName1 = "OffsetPrecAmount";
                // dblChargeAmountTmp is the net of nonzero-IsProperty offsets minus their
                // reversals. If they cancel exactly, the column is not written.
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblChargeAmountTmp);
            }
            if (dblOffRefundAmt != 0)
            {
                cColName1 = "RefundAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblOffRefundAmt);
            }
            
            if (dblPreToChargeAmount != 0)
            {
                cColName1 = "CurrPrecAmount";
                // Prec payments of nonzero-IsProperty rows from both pass indexes.
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblPreToChargeAmount);
            }
            if (dblOffsettoRefundAmount != 0)
            {
                cColName1 = "RefundPrecAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblOffsettoRefundAmount);
            }
            if (dblOffOffsetPrecAmount != 0)
            {
                cColName1 = "OffsetPrecDelAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblOffOffsetPrecAmount);
            }
            
            lngCostID = 0;
            // Group 2 gathers late fees, and its ChargeAmount is dblCurrPrecAmt plus
            // dblOffsetRefundAmount. With late fees of 12 on an IsProperty 0 paid row, 3 on an
            // advance row and 4 on an IsProperty nonzero paid row, it gets 12 + 3 + 4 = 19. These
            // writes must stay before the Prec loop below, which overwrites dblCurrPrecAmt and
            // dblRefundPrecAmount with per-row values.
            intSingles = 2;
            strChargeMode="";
            cColName1 = "ChargeAmount";
            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblCurrPrecAmt + dblOffsetRefundAmount);

            // Offset late fees of both IsProperty kinds, with reversals already subtracted. The
            // write happens only when the sum is nonzero. dblRefundAmountTmp is overwritten in the
            // refund detail loop further down, so that loop must stay after this line.
            if (dblOffPreAmt + dblRefundAmountTmp != 0)
            {
                cColName1 = "OffsetPrecAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblOffPreAmt + dblRefundAmountTmp);
            }


            // Refund and Prec refund late fees: dblRefundPrecAmount holds the IsProperty 0 ones
            // and dblOffLatePreAmt the nonzero ones. A net 0 skips the write.
            if (dblRefundPrecAmount + dblOffLatePreAmt != 0)
            {
                cColName1 = "RefundAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblRefundPrecAmount + dblOffLatePreAmt);
            }

            // Prec amounts per cost, where AccountWay decides which column gets the absolute
            // SumPrecAmount. A PreCosts row puts it in CurrPrecAmount. A PreRefund row writes 0 to
            // CurrPrecAmount and the value to RefundPrecAmount. Any other AccountWay writes only
            // CurrPrecAmount 0. For example, PreRefund with SumPrecAmount -50 and CostID 7 writes
            // CurrPrecAmount 0 and RefundPrecAmount 50 under cost 7 in group 0.
            DataTable dtPre = htw.HSPR_FeesDaily_PrecFilter(iCommID, strChargeKindCode,AppGlobal.KeyAll,  0, lngCostTypeID,
                strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intIsTrade);   

            foreach (DataRow dr in dtPre.Rows)
            {
               intAccountWay = AppGlobal.StrToInt(dr["AccountWay"].ToString());
               if (intAccountWay == TypeRule.TWAccountWay.PreCosts)
               {
                   dblCurrPrecAmt = Math.Abs(AppGlobal.StrToDec(dr["SumPrecAmount"].ToString()));
                }
                else
                {
                   dblCurrPrecAmt = 0;
                }
                if (intAccountWay == TypeRule.TWAccountWay.PreRefund)
                {
                    dblRefundPrecAmount = Math.Abs(AppGlobal.StrToDec(dr["SumPrecAmount"].ToString()));
                }
                else
                {
                    dblRefundPrecAmount = 0;
                }
                lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
               // Rows with a positive CostID go to the per-cost group 0. A CostID of 0 or below
               // goes to group 3 under that same id. The same rule is repeated in every remaining
               // Prec and statistics loop.
               if (lngCostID > 0)
                {
                    intSingles = 0;
                }
                else
                {
                    intSingles = 3;
                }
               strChargeMode = "";
               cColName1 = "CurrPrecAmount";
               htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblCurrPrecAmt);

               if (dblRefundPrecAmount != 0)
               {
                   cColName1 = "RefundPrecAmount";
                   // A 0 RefundPrecAmount is skipped here, while the CurrPrecAmount write above
                   // happens for every row, 0 included.
                   htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblRefundPrecAmount);
               }              
            }
            dtPre.Dispose();

            // Automatic Prec entries. SumPrecAmount is written to CurrPrecAmount as returned, with
            // no Math.Abs and no AccountWay test, and it is written even when it is 0.
            DataTable dtPre1 = htw.HSPR_FeesDaily_PrecAutoFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intIsTrade);   
   
           foreach (DataRow dr in dtPre1.Rows)
            {
                intAccountWay = AppGlobal.StrToInt(dr["AccountWay"].ToString());
                dblCurrPrecAmt = AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                if (lngCostID > 0)
                {
                    intSingles = 0;
                }
                else
                {
                    intSingles = 3;
                }
                strChargeMode = "";
                cColName1 = "CurrPrecAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblCurrPrecAmt);
            }
            dtPre1.Dispose();

            lngCostID = 0;
            intSingles = 3;
            strChargeMode="";
            // Statistics over the whole range, without a pass index. Only nonzero sums are
            // written, into the same columns the per-pass statistics used, but a cost id of 0 or
            // below now lands in group 3. The lngCostID and intSingles values set just above are
            // replaced by each row before any write.
            DataTable dtcalc = htw.HSPR_FeesDailyCommiss_PrecAccountStats(iCommID, strChargeKindCode, AppGlobal.KeyAll, 0, lngCostTypeID, strStartDate,
                strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry);
        
            foreach (DataRow dr in dtcalc.Rows)
            {
                lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                if (lngCostID > 0)
                {
                    intSingles = 0;
                }
                else
                {
                    intSingles = 3;
                }
                decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                if (decTotalMoney != 0)
                {
                    cColName1 = "NowPrecAmount";
                    htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decTotalMoney);
                }
            }

            dtcalc.Dispose();

            lngCostID = 0;
            intSingles = 3;
            strChargeMode="";
            // Stat item 2 again selects the In columns. Unlike the per-pass set, this set has no
            // refund statistics query, and no commission part is written for any of its rows.
            intStatItem = 2;

                DataTable rsdtcr = htw.HSPR_FeesDailyCommiss_PrecPaidStats(iCommID, strChargeKindCode,AppGlobal.KeyAll,
                     0, lngCostTypeID,strStartDate, strEndDate,AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intStatItem);

                foreach (DataRow dr in rsdtcr.Rows)
                {
                    lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    if (lngCostID > 0)
                    {
                        intSingles = 0;
                    }
                    else
                    {
                        intSingles = 3;
                    }
                    decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if (decTotalMoney != 0)
                    {
                        cColName1 = "InPrecAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decTotalMoney);
                    }
                }
                rsdtcr.Dispose();

                DataTable dtcalc2 = htw.HSPR_FeesDailyCommiss_OffsetPreStats(iCommID, strChargeKindCode,AppGlobal.KeyAll,
                    0, lngCostTypeID, strStartDate, strEndDate,AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intStatItem);

                foreach (DataRow dr in dtcalc2.Rows)
                {
                    lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    if (lngCostID > 0)
                    {
                        intSingles = 0;
                    }
                    else
                    {
                        intSingles = 3;
                    }
                    decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if (decTotalMoney != 0)
                    {
                        cColName1 = "InOffsetAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decTotalMoney);
                    }
                }
                dtcalc2.Dispose();

                DataTable dtcalc3 = htw.HSPR_FeesDailyCommiss_OffsetPreDelStats(iCommID, strChargeKindCode,AppGlobal.KeyAll,
                    0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intStatItem);
                foreach (DataRow dr in dtcalc3.Rows)
                {
                    lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    if (lngCostID > 0)
                    {
                        intSingles = 0;
                    }
                    else
                    {
                        intSingles = 3;
                    }
                    // Negated like the per-pass reversal queries, so a returned 30 is written as
                    // -30. A 0 sum stays 0 and is skipped by the check below.
                    decTotalMoney = 0 - AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if (decTotalMoney != 0)
                    {
                        cColName1 = "InOffsetAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID,strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decTotalMoney);
                    }
                }
                dtcalc3.Dispose();

                intStatItem = 3;
                // rsdtcr was disposed above and now holds the new table for stat item 3, whose
                // rows go to AftPrecAmount. The two queries that follow repeat the offset and
                // reversal pair for AftOffsetAmount.
                rsdtcr = htw.HSPR_FeesDailyCommiss_PrecPaidStats(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                    0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem,intIsMultiEntry, intStatItem);       

                foreach (DataRow dr in rsdtcr.Rows)
                {
                    lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    if (lngCostID > 0)
                    {
                        intSingles = 0;
                    }
                    else
                    {
                        intSingles = 3;
                    }
                    decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if (decTotalMoney != 0)
                    {
                        cColName1 = "AftPrecAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decTotalMoney);
                    }
                }
                rsdtcr.Dispose();

                DataTable dtcalc4 = htw.HSPR_FeesDailyCommiss_OffsetPreStats(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                    0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intStatItem);
                foreach (DataRow dr in dtcalc4.Rows)
                {
                    lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    if (lngCostID > 0)
                    {
                        intSingles = 0;
                    }
                    else
                    {
                        intSingles = 3;
                    }
                    decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if (decTotalMoney != 0)
                    {
                        cColName1 = "AftOffsetAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decTotalMoney);
                    }
                }
                dtcalc4.Dispose();

                DataTable dtcalc5 = htw.HSPR_FeesDailyCommiss_OffsetPreDelStats(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                    0, lngCostTypeID,strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intStatItem);
                foreach (DataRow dr in dtcalc5.Rows)
                {
                    lngCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    if (lngCostID > 0)
                    {
                        intSingles = 0;
                    }
                    else
                    {
                        intSingles = 3;
                    }
                    decTotalMoney = 0 - AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if (decTotalMoney != 0)
                    {
                        cColName1 = "AftOffsetAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decTotalMoney);
                    }
                }
                dtcalc5.Dispose();

            lngCostID = 0;
            // Group 4 gets a ChargeAmount of 0 under cost id 0 and an empty mode, with no query
            // behind it. The call runs on every report, whatever the data.
            intSingles = 4;
            strChargeMode="";
            cColName1 = "ChargeAmount";
            htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, 0);

            //明细账部分

            DataTable dtCharge = htw.HSPR_FeesDaily_ModeDetailFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll, 0, lngCostTypeID,
                strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry);

            foreach (DataRow dr in dtCharge.Rows)
            {
                // Detail by charge mode. Every write from here up to the group 6 to 10 writes uses
                // cost id 0, group 5 and the row's ChargeMode. Charge amount and late fee are
                // added before writing, so SumChargeAmount 200 and SumLateFeeAmount 15 give 215.
                lngCostID = 0;
                intSingles = 5;
                strChargeMode = dr["ChargeMode"].ToString();
                decTotalMoney = AppGlobal.StrToDec(dr["SumChargeAmount"].ToString());
                decLateFeeAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());
                cColName1 = "ChargeAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decTotalMoney + decLateFeeAmount);
            }

            dtCharge.Dispose();

            DataTable dtPre2 = htw.HSPR_FeesDaily_ModePreDetailFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll, 0, lngCostTypeID,
                strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry);
         
            foreach (DataRow dr in dtPre2.Rows)
            {
                lngCostID = 0;
                intSingles = 5;
                strChargeMode = dr["ChargeMode"].ToString();
                decTotalMoney = AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                decLateFeeAmount = 0;
                dblCurrPrecAmt += decTotalMoney;
                // Rows with an empty ChargeMode are skipped here, so their Prec amount never
                // appears in the detail. The other detail loops write such rows with an empty
                // mode.
                if (strChargeMode!="")
                {
                    cColName1 = "CurrPrecAmount";
                    htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decTotalMoney);
                }
            }
            dtPre2.Dispose();  

            // This query and the next are the only ones given strChargerID, which holds the same
            // AppGlobal.KeyAll value passed elsewhere. decLateFeeAmount is 0, so the written sum
            // is just SumPaidAmount.
            DataTable dtSecDetail = htw.HSPR_FeesDaily_ModeSecFilter(iCommID, strChargeKindCode, strChargerID, 0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll,
                intNewItem, intIsMultiEntry, intIsTrade);

            foreach (DataRow dr in dtSecDetail.Rows)
            {
                lngCostID = 0;
                intSingles = 5;
                strChargeMode = dr["ChargeMode"].ToString();
                decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                decLateFeeAmount = 0;
                cColName1 = "ChargeAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decTotalMoney + decLateFeeAmount);
            }

            dtSecDetail.Dispose();

           
            // ModeSecPreFilter results go to ChargeAmount, the same column as ModeSecFilter, not
            // to CurrPrecAmount.
            DataTable dtSecPreDetail = htw.HSPR_FeesDaily_ModeSecPreFilter(iCommID, strChargeKindCode, strChargerID, 0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll,
                intNewItem, intIsMultiEntry,intIsTrade);
            foreach (DataRow dr in dtSecPreDetail.Rows)
            {
                lngCostID = 0;
                intSingles = 5;
                strChargeMode = dr["ChargeMode"].ToString();
                decTotalMoney = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                decLateFeeAmount = 0;             
                cColName1 = "ChargeAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decTotalMoney + decLateFeeAmount);
            }

            dtSecPreDetail.Dispose();

            // Advance payments by mode, summed with their late fee like the first detail query.
            DataTable dtAdvDetail = htw.HSPR_FeesDaily_AdvanceModeDetailFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                0,lngCostTypeID,strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry);

            foreach (DataRow dr in dtAdvDetail.Rows)
            {
                lngCostID = 0;
                intSingles = 5;
                strChargeMode = dr["ChargeMode"].ToString();
                decTotalMoney = AppGlobal.StrToDec(dr["SumChargeAmount"].ToString());
                decLateFeeAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());
                cColName1 = "ChargeAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decTotalMoney + decLateFeeAmount);
            }
            dtAdvDetail.Dispose();

            DataTable dtPreDetail = htw.HSPR_FeesDaily_ModePreFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll, 0, lngCostTypeID, strStartDate, strEndDate,AppGlobal.KeyAll, intNewItem, intIsMultiEntry,intIsTrade);
   
            foreach (DataRow dr in dtPreDetail.Rows)
            {
                    // Same AccountWay split as the per-cost Prec loop, but per charge mode and
                    // with both columns written every time, zeros included. A PreCosts row with
                    // SumPrecAmount -40 writes CurrPrecAmount 40 and RefundPrecAmount 0.
                    intAccountWay = AppGlobal.StrToInt(dr["AccountWay"].ToString());
                    strChargeMode = dr["ChargeMode"].ToString();
                    if (intAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        dblCurrPrecAmt = Math.Abs(AppGlobal.StrToDec(dr["SumPrecAmount"].ToString()));
                    }
                    else
                    {
                        dblCurrPrecAmt = 0;
                    }
                    if (intAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        dblRefundPrecAmount = Math.Abs(AppGlobal.StrToDec(dr["SumPrecAmount"].ToString()));
                    }
                    else
                    {
                        dblRefundPrecAmount = 0;
                    }

                    lngCostID = 0;
                    intSingles = 5;
                    cColName1 = "CurrPrecAmount";
                    htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblCurrPrecAmt);

                    cColName1 = "RefundPrecAmount";
                    htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblRefundPrecAmount);
            }
            
                dtPreDetail.Dispose();
                
                DataTable dtPreAutoDetail = htw.HSPR_FeesDaily_ModePreAutoFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll,
                    0, lngCostTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry,intIsTrade);

                foreach (DataRow dr in dtPreAutoDetail.Rows)
                {
                  intAccountWay = AppGlobal.StrToInt(dr["AccountWay"].ToString());
                  strChargeMode = dr["ChargeMode"].ToString();
                  intAccountWay = TypeRule.TWAccountWay.PreCosts;
                  // The automatic Prec amount is written as returned, without Math.Abs, mirroring
                  // the per-cost automatic loop.
                  dblCurrPrecAmt = AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());

                  lngCostID = 0;
                  intSingles = 5;
                  cColName1 = "CurrPrecAmount";
                  htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblCurrPrecAmt);
                 }
                 dtPreAutoDetail.Dispose();

                 DataTable dtRefundDetail = htw.HSPR_FeesDaily_ModeRefundFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll, 0, lngCostTypeID,
                     strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intIsTrade);
                foreach (DataRow dr in dtRefundDetail.Rows)
                {
                        lngCostID = 0;
                        intSingles = 5;
                        strChargeMode = dr["ChargeMode"].ToString();
                        // dblRefundAmountTmp is overwritten per row here. Its run total was
                        // already used for the group 2 OffsetPrecAmount, so this loop must stay
                        // after that write.
                        dblRefundAmountTmp = AppGlobal.StrToDec(dr["SumRefundAmount"].ToString());
                        cColName1 = "RefundAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate,lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblRefundAmountTmp);
                }
                dtRefundDetail.Dispose();

                // Expense detail is filtered only by community and dates, so the charge kind, cost
                // type and other filter values used elsewhere do not apply to it. Expenses go to
                // ExpenseAmount per mode, and the redo query below writes the same column negated:
                // an expense of 500 and a redo of 120 send 500 and -120.
                DataTable dtExpenseDetail = htw.HSPR_FeesDaily_ExpenseFilter(iCommID, strStartDate,strEndDate);
                
                foreach (DataRow dr in dtExpenseDetail.Rows)
                {
                        lngCostID = 0;
                        intSingles = 5;
                        strChargeMode = dr["ChargeMode"].ToString();
                        decAmount = AppGlobal.StrToDec(dr["SumExpenseAccount"].ToString());
                        dblExpenseAmountTmp += decAmount;
                        cColName1 = "ExpenseAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decAmount);
                }              
                dtExpenseDetail.Dispose();

                DataTable dtRedoExpenseDetail = htw.HSPR_FeesDaily_RedoExpenseFilter(iCommID, strStartDate, strEndDate);
                foreach (DataRow dr in dtRedoExpenseDetail.Rows)
                {
                        lngCostID = 0;
                        intSingles = 5;
                        strChargeMode = dr["ChargeMode"].ToString();
                        decAmount = 0 - AppGlobal.StrToDec(dr["SumExpenseAccount"].ToString());
                        dblExpenseAmountTmp += decAmount;
                        cColName1 = "ExpenseAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, decAmount);
                }             
                dtRedoExpenseDetail.Dispose();

                DataTable dtSurplusDetail = htw.HSPR_FeesDaily_SurplusFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll, 0, lngCostTypeID,
                    strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry, intIsTrade);
                foreach (DataRow dr in dtSurplusDetail.Rows)
                {
                        lngCostID = 0;
                        intSingles = 5;
                        strChargeMode = dr["ChargeMode"].ToString();
                        // Surplus by mode goes to PerSurplusAmount. The change query below writes
                        // the negated value to the same column, mirroring the expense pair.
                        dblSurplus = AppGlobal.StrToDec(dr["SumPerSurplus"].ToString());
                        dblSurplusTmp += dblSurplus;
                        cColName1 = "PerSurplusAmount";
                        htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblSurplus);
               }

                dtSurplusDetail.Dispose();

                DataTable dtSurplusChangeDetail = htw.HSPR_FeesDaily_SurplusChangeFilter(iCommID, strChargeKindCode, AppGlobal.KeyAll, 0, lngCostTypeID,
                    strStartDate, strEndDate, AppGlobal.KeyAll, intNewItem, intIsMultiEntry,intIsTrade);
                foreach (DataRow dr in dtSurplusChangeDetail.Rows)
                {
                    lngCostID = 0;
                    intSingles = 5;
                    strChargeMode = dr["ChargeMode"].ToString();
                    dblSurplus = 0 - AppGlobal.StrToDec(dr["SumPerSurplus"].ToString());
                    dblSurplusTmp += dblSurplus;
                    cColName1 = "PerSurplusAmount";
                    htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, dblSurplus);
                }

                dtSurplusChangeDetail.Dispose();

              
                lngCostID = 0;
                // Groups 6 to 10 each get one ChargeAmount 0 write under cost id 0 and an empty
                // mode, like group 4, independent of any query.
                intSingles = 6;
                strChargeMode="";
                cColName1 = "ChargeAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, 0);

                lngCostID = 0;
                intSingles = 7;
                strChargeMode="";
                cColName1 = "ChargeAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, 0);

                lngCostID = 0;
                intSingles = 8;
                strChargeMode="";
                cColName1 = "ChargeAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, 0);

                lngCostID = 0;
                intSingles = 9;
                strChargeMode="";
                cColName1 = "ChargeAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, 0);

                lngCostID = 0;
                intSingles = 10;
                strChargeMode="";
                cColName1 = "ChargeAmount";
                htw.HSPR_FeesDailyCorpCommiss_InsUpdateOne(iCommID, strStartDate, strEndDate, lngCostID, strChargeMode, strUserCode, intSingles, cColName1, 0);

                //保留日报单独表数据
                htw.HSPR_FeesDailyCorpCommiss_UpdateDaily(iCommID, strUserCode, strStartDate, strEndDate);

                // Removes the Statist record added at the start, after
                // HSPR_FeesDailyCorpCommiss_UpdateDaily has run with the same community, user and
                // dates.
                AppGlobal.Statist_Del(strStatistID);
            }
           
    }
}
