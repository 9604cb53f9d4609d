/*
 * Rebuilds the daily collection report by cost item for one community and search user, and writes
 * its receipt summary. A TWBusinRule bound to Bp.ContionString_Burst_Charge_Main clears and
 * re-seeds the report tables, runs a series of filter queries, and turns every qualifying result
 * row into a summary write (InsUpdate), an item write (ItemInsUpdate) and, when IsSelCb1 is 1, a
 * detail write. strRangeType gates the sections: "" or "1" enables the collection side and "" or
 * "2" enables the refund side. Per-mode amounts are summed into one cost-type-41 row, and receipt
 * rows are grouped into code ranges. The run is bracketed by Statist_Insert and Statist_Del with a
 * shared GUID.
 */
using System;
using System.Linq;

using System.Text;
using System.Data;
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// 业主收费
    /// </summary>
    public partial class FeesNotices : PubInfo
    {
        /// <summary>
        /// 统计 收款日报-按收费项目
        /// </summary>
        private void GetDaliyCommiss()
        {
            //添加并发及日志功能

            string ProRunGUID;
            // A new GUID names this run. The same string is handed to AppGlobal.Statist_Del on the
            // method's last line, so the entry removed there is the one registered on the next
            // line. Keep the variable unchanged in between.
            ProRunGUID = System.Guid.NewGuid().ToString();
            // Registers the run before any table work starts. Bp.LoginCorpID and Bp.LoginCommID
            // are converted with AppGlobal.StrToInt, Bp.LoginUserCode is passed as text, and the
            // report name is the label. If any call below throws, control never reaches
            // Statist_Del at the end of this method.
            AppGlobal.Statist_Insert(ProRunGUID, AppGlobal.StrToInt(Bp.LoginCorpID), AppGlobal.StrToInt(Bp.LoginCommID), Bp.LoginUserCode, "收款日报-按收费项目");

            //删除数据
            TWBusinRule BLLHSPR_FeesDailyCommiss = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);
            // Runs ahead of CreItem and every insert or update below. All of those calls are keyed
            // by the same iCommID and strSearchUserCode pair, so this delete must stay first. The
            // filter values passed here and throughout (iCommID, strUserCode, strChargeMode,
            // dates, building, region, room state) are members of the class, not parameters of
            // this method.
            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_DeleteMain(iCommID, strSearchUserCode);

            //初始化收费明细表,条件过滤
            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_CreItem(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);


            //定义查询值
            int iAccountWay = 0;
            // The locals from here to the end of this block are reused as working slots by every
            // section below. Each section resets or overwrites the ones it passes, so a value set
            // in one loop can still be present when the next section starts.
            int iCommType = 0;
            int iCostType = 0;
            string strComment = "";
            int iCYear = 0;
            int iCMonth = 0;
            int iSCommID = 0;
            int iSpecTypeID = 0;
            // iRowConnect is passed to every detail write and differs per source query. It is 1
            // for the paid pass, 2 for advance-paid, 3 for the two prec-paid passes, 4 for
            // refunds, 5 for prec-refunds, 6 for prepayment rows, 7 and 8 for the two mode-sec
            // passes, 9 and 10 for surplus and surplus-change, and 11 for refund withholding.
            int iRowConnect = 0;
            // iRowCount is 0 for single-query sections. In the two-pass loops it carries the loop
            // index, which is passed to both the filter query and every detail write of that pass.
            // Detail rows from the i = 0 and i = 1 queries therefore differ in this argument.
            int iRowCount = 0;
            // Each result row carries two independent sets of sums. One set is keyed by CostID and
            // the other by CommisionCostID. iCostID and iCommisionCostID hold the current row's
            // two IDs, and each one is written under its own ID only when it is nonzero (except in
            // the non-property branches, where both are forced to 0).
            long iCostID = 0;
            long iCommisionCostID = 0;
            // decPaidAmount, decPlusLateFeeTotal and decMinusLateFeeTotal are the three amount
            // arguments of InsUpdate and ItemInsUpdate, in that order. Sections fill them
            // differently. For example, the prec-paid passes put the paid sum into the middle slot
            // and leave the first at 0.
            decimal decPaidAmount = 0;
            decimal decPreAmount = 0;
            decimal decPlusTotalAmount = 0;
            decimal decMinusTotalAmount = 0;
            decimal decPlusLateFeeTotal = 0;
            decimal decMinusLateFeeTotal = 0;
            decimal decRefundAmount = 0;
            decimal decRefundLateFeeAmount = 0;
            // Running total across every per-charge-mode row written as cost type 40 below. It
            // starts at 0 here, is increased in each mode loop, and is written once as the
            // cost-type-41 row after the mode section. Refund rows add negative values, so they
            // reduce it.
            decimal decTransLateFeeAmount = 0;



            #region 收费最终数据

            // The collection section. It runs when strRangeType is empty or "1", so a value of "2"
            // skips all of it. The same two-value test guards every later section, which is how an
            // empty strRangeType produces both collection and refund rows.
            if (strRangeType == "" || strRangeType == "1")
            {

                //过滤条件  部分缴费 正常到期 合并收费不退方案
                iSCommID = 0;
                // iSCommID and iRowCount are passed unchanged to every detail write of the paid
                // pass. They are set to 0 here so that values left by an earlier run of this
                // section do not leak in.
                iRowCount = 0;

                // Each returned row provides IsProperty, CYear, CMonth, CostID, CommisionCostID,
                // ChargeMode and two pairs of sums (SumPaidAmount/SumLateFeeAmount for the cost
                // column, SumCommissPaidAmount/SumCommissLateFeeAmount for the commission column).
                // All values are read as text and converted with the AppGlobal.StrTo* helpers.
                DataTable ds = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_PaidFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                iCostID = 0;
                iCommisionCostID = 0;

                // Set once before the loop. Nothing inside the loop changes iAccountWay, so every
                // summary and detail write of the paid pass is tagged ChgFee.
                iAccountWay = TypeRule.TWAccountWay.ChgFee;
                foreach (DataRow dr in ds.Rows)
                {
                    // IsProperty selects the branch. With 0, both columns are written under the
                    // row's own CostID and CommisionCostID with cost type 0 and a year-month
                    // comment. With any other value, both columns are written under cost ID 0 with
                    // cost type 8 and the fixed comment "垫付回收".
                    iCommType = AppGlobal.StrToInt(dr["IsProperty"].ToString());
                    iCYear = AppGlobal.StrToInt(dr["CYear"].ToString());
                    iCMonth = AppGlobal.StrToInt(dr["CMonth"].ToString());
                    if (iCommType == 0)
                    {
                        //物业 收费
                        iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        // The row's own ChargeMode goes to ItemInsUpdate and the detail write.
                        // InsUpdate instead always receives the filter value strChargeMode, so the
                        // summary rows are keyed by the selected filter rather than by the row's
                        // mode.
                        strItemChargeMode = dr["ChargeMode"].ToString();
                        decPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        // The plus slot is fixed at 0 in the paid pass. The paid sum takes the
                        // first amount slot and the late fee takes the third, so a row with 120
                        // paid and 6 late fee is written as (120, 0, 6).
                        decPlusLateFeeTotal = 0;
                        decMinusLateFeeTotal = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());

                        // A column is written only if its three amounts do not sum to zero and its
                        // ID is nonzero. Paid 100 with late fee 0 is written. Paid 50 with late
                        // fee -50 sums to 0 and is skipped. A CostID of 0 skips the column even
                        // when money is present.
                        if (decPaidAmount + decPlusLateFeeTotal + decMinusLateFeeTotal != 0 && iCostID != 0)
                        {
                            iCostType = 0;
                            // The comment is the year number, "年", the month number and "月",
                            // concatenated without padding. Month 3 therefore gives "3月", not
                            // "03月", and a row whose CYear or CMonth fails to convert contributes
                            // whatever StrToInt returns.
                            strComment = iCYear.ToString() + "年" + iCMonth.ToString() + "月";
                            #region  收款日报_统计_Item
                            // Summary write for the cost column. Besides the amounts, it receives
                            // the date range and every filter value (charge mode, user, customer
                            // type, charge type, building, region, room state). It also receives
                            // iAccountWay, which the item write does not get.
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                                strComment, decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);

                            #endregion

                            #region ItemInsUpdate
                            // Item write for the same column. It takes the row's charge mode, the
                            // cost ID, the cost type and the comment, plus the three amounts in
                            // the same order as InsUpdate. Every block in this method issues these
                            // two calls in this order: summary first, then item.
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                                decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal);

                            #endregion

                            #region 收款日报_统计_Item（分类型统计，收费）

                            // Detail rows are written only when IsSelCb1 is 1. iSpecTypeID is 0
                            // for the cost column and 1 for the commission column, so the two
                            // detail writes from one result row differ in that argument and in the
                            // ID passed.
                            if (IsSelCb1 == 1)
                            {
                                iSpecTypeID = 0;
                                iRowConnect = 1;
                                // Unlike the summary and item writes, the detail write also
                                // receives iCYear, iCMonth, iCommType, iSCommID, iRowCount and
                                // AppGlobal.KeyAll. The year and month are passed as numbers here
                                // rather than only inside the comment text.
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                    strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                            }
                            #endregion
                        }
                        // The commission column of the same row is processed independently of the
                        // cost column. One result row can therefore produce no writes, one set or
                        // two sets. For example, CostID 7 with 100 paid and CommisionCostID 0
                        // writes only the cost column.
                        iCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        strItemChargeMode = dr["ChargeMode"].ToString();
                        decPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                        decPlusLateFeeTotal = 0;
                        decMinusLateFeeTotal = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());

                        // The same nonzero test as the cost column, applied to the commission sums
                        // and CommisionCostID. The plus slot again stays 0, so the test is
                        // effectively paid plus late fee.
                        if (decPaidAmount + decPlusLateFeeTotal + decMinusLateFeeTotal != 0 && iCommisionCostID != 0)
                        {
                            iCostType = 0;
                            strComment = iCYear.ToString() + "年" + iCMonth.ToString() + "月";
                            #region  收款日报_统计_Item
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCommisionCostID,
                                strComment, decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);

                            #endregion

                            #region ItemInsUpdate
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCommisionCostID, iCostType, strItemChargeMode, strComment,
                                decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal);

                            #endregion

                            #region 收款日报_统计_Item（分类型统计，收费）

                            if (IsSelCb1 == 1)
                            {
                                // iSpecTypeID 1 marks the detail row as coming from the commission
                                // column. iRowConnect stays 1 because the row still belongs to the
                                // paid pass.
                                iSpecTypeID = 1;
                                iRowConnect = 1;
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCommisionCostID,
                                    strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                            }
                            #endregion
                        }
                    }
                    else
                    {
                        // For non-property rows the cost ID is forced to 0 instead of being read
                        // from the row. For that reason the nonzero test below checks only the
                        // amounts and has no ID condition.
                        iCostID = 0;
                        strItemChargeMode = dr["ChargeMode"].ToString();
                        decPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        decPlusLateFeeTotal = 0;
                        decMinusLateFeeTotal = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());
                        if (decPaidAmount + decPlusLateFeeTotal + decMinusLateFeeTotal != 0)
                        {
                            // Cost type 8 with a fixed comment replaces the year-month text. CYear
                            // and CMonth are still read above and still reach the detail write
                            // through iCYear and iCMonth.
                            iCostType = 8;
                            strComment = "垫付回收";
                            #region  收款日报_统计_Item

                            // Both columns of a non-property row reach InsUpdate with cost ID 0
                            // and cost type 8. The two writes differ only in their amounts, and in
                            // their detail rows only through iSpecTypeID.
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                                strComment, decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                            #endregion
                            #region ItemInsUpdate
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                                decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal);
                            #endregion
                            #region 收款日报_统计_Item（分类型统计，收费）

                            if (IsSelCb1 == 1)
                            {
                                iSpecTypeID = 0;
                                iRowConnect = 1;
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                    strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                            }
                            #endregion
                        }
                        // The commission column of a non-property row, handled like the cost
                        // column: ID 0, cost type 8, and a write only when the commission sums are
                        // nonzero.
                        iCommisionCostID = 0;
                        strItemChargeMode = dr["ChargeMode"].ToString();
                        decPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                        decPlusLateFeeTotal = 0;
                        decMinusLateFeeTotal = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());
                        if (decPaidAmount + decPlusLateFeeTotal + decMinusLateFeeTotal != 0)
                        {
                            iCostType = 8;
                            strComment = "垫付回收";
                            #region  收款日报_统计_Item

                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCommisionCostID,
                                strComment, decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                            #endregion
                            #region ItemInsUpdate
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCommisionCostID, iCostType, strItemChargeMode, strComment,
                                decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal);
                            #endregion
                            #region 收款日报_统计_Item（分类型统计，收费）

                            if (IsSelCb1 == 1)
                            {
                                iSpecTypeID = 1;
                                iRowConnect = 1;
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCommisionCostID,
                                    strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                            }
                            #endregion
                        }
                    }

                }
                // The paid result table is not used after its loop, so it is disposed here before
                // the next query is fetched.
                ds.Dispose();

                // The advance-paid pass. Its rows are read without an IsProperty branch, so every
                // row uses its own CostID and CommisionCostID with cost type 0 and the year-month
                // comment. Rows with a zero ID write nothing for that column.
                iRowCount = 0;
                //过滤条件 预缴 作废
                DataTable dt = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_AdvancePaidFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                iCostID = 0;
                iCommisionCostID = 0;
                // ChgFee again applies to every write of this pass. The IDs are reset to 0 first
                // so that a value from the paid pass is not carried into the first row.
                iAccountWay = TypeRule.TWAccountWay.ChgFee;
                foreach (DataRow dr in dt.Rows)
                {
                    iCYear = AppGlobal.StrToInt(dr["CYear"].ToString());
                    iCMonth = AppGlobal.StrToInt(dr["CMonth"].ToString());
                    //物业 收费
                    iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    strItemChargeMode = dr["ChargeMode"].ToString();
                    decPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    decPlusLateFeeTotal = 0;
                    decMinusLateFeeTotal = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());
                    // The same three-slot test as the paid pass: paid sum first, 0 in the plus
                    // slot, late fee third. Both the amount condition and the ID condition must
                    // hold.
                    if (decPaidAmount + decPlusLateFeeTotal + decMinusLateFeeTotal != 0 && iCostID != 0)
                    {
                        iCostType = 0;
                        strComment = iCYear.ToString() + "年" + iCMonth.ToString() + "月";
                        #region  收款日报_统计_Item
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                            strComment, decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion

                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                            decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal);
                        #endregion

                        #region 收款日报_统计_Item（分类型统计，收费）

                        if (IsSelCb1 == 1)
                        {
                            iSpecTypeID = 0;
                            // iRowConnect 2 separates advance-paid detail rows from paid-pass
                            // rows, which otherwise share the same cost type 0 and iSpecTypeID
                            // values.
                            iRowConnect = 2;
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                        }
                        #endregion
                    }

                    // The commission column of the advance-paid row. It is written under
                    // CommisionCostID when its sums are nonzero, with detail iSpecTypeID 1.
                    iCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                    strItemChargeMode = dr["ChargeMode"].ToString();
                    decPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                    decPlusLateFeeTotal = 0;
                    decMinusLateFeeTotal = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());
                    if (decPaidAmount + decPlusLateFeeTotal + decMinusLateFeeTotal != 0 && iCommisionCostID != 0)
                    {
                        iCostType = 0;
                        strComment = iCYear.ToString() + "年" + iCMonth.ToString() + "月";
                        #region  收款日报_统计_Item
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCommisionCostID,
                            strComment, decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion

                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCommisionCostID, iCostType, strItemChargeMode, strComment,
                            decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal);
                        #endregion

                        #region 收款日报_统计_Item（分类型统计，收费）

                        if (IsSelCb1 == 1)
                        {
                            iSpecTypeID = 1;
                            iRowConnect = 2;
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCommisionCostID,
                                strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                        }
                        #endregion
                    }
                }
                // The advance-paid table is disposed before the two-pass loop below fetches new
                // tables.
                dt.Dispose();
                // iSCommID is 0 for both prec-paid passes.
                iSCommID = 0;

                //过滤条件 预缴到期和到期充抵扣
                for (int i = 0; i <= 1; i++)
                {
                    // The loop index goes to PrecPaidFilter and to every detail write as
                    // iRowCount. Two separate tables are fetched (i = 0 and i = 1), and each is
                    // processed with the same rules.
                    iRowCount = i;
                    DataTable dd = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_PrecPaidFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState, iRowCount);
                    iCostID = 0;
                    iCommisionCostID = 0;
                    iAccountWay = TypeRule.TWAccountWay.ChgFee;
                    foreach (DataRow dr in dd.Rows)
                    {
                        iCommType = AppGlobal.StrToInt(dr["IsProperty"].ToString());
                        iCYear = AppGlobal.StrToInt(dr["CYear"].ToString());
                        iCMonth = AppGlobal.StrToInt(dr["CMonth"].ToString());
                        if (iCommType == 0)
                        {
                            //物业 收费
                            iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                            strItemChargeMode = dr["ChargeMode"].ToString();
                            // In this pass the paid sum moves to the middle slot and the first
                            // slot is 0. A row with SumPaidAmount 80 and SumLateFeeAmount 5 is
                            // written as (0, 80, 5), and the test sums to 85, so the row is kept.
                            decPaidAmount = 0;
                            decPlusLateFeeTotal = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                            decMinusLateFeeTotal = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());

                            // A row is kept when its ID is nonzero and the sum of the three slots
                            // is not 0. With the first slot fixed at 0, a row whose paid sum and
                            // late fee cancel (for example 40 and -40) writes nothing.
                            if (decPaidAmount + decPlusLateFeeTotal + decMinusLateFeeTotal != 0 && iCostID != 0)
                            {
                                iCostType = 0;
                                strComment = iCYear.ToString() + "年" + iCMonth.ToString() + "月";
                                #region  收款日报_统计_Item
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                                    strComment, decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                    iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                                #endregion

                                #region ItemInsUpdate
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                                    decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal);
                                #endregion

                                #region 收款日报_统计_Item（分类型统计，收费）

                                if (IsSelCb1 == 1)
                                {
                                    iSpecTypeID = 0;
                                    // iRowConnect 3 is shared by both passes of this loop. Detail
                                    // rows from the two queries are told apart by iRowCount, which
                                    // is 0 or 1.
                                    iRowConnect = 3;
                                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                        strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                                }
                                #endregion
                            }
                            // The commission column uses the same shifted layout: 0, then
                            // SumCommissPaidAmount, then SumCommissLateFeeAmount.
                            iCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                            strItemChargeMode = dr["ChargeMode"].ToString();
                            decPaidAmount = 0;
                            decPlusLateFeeTotal = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                            decMinusLateFeeTotal = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());

                            if (decPaidAmount + decPlusLateFeeTotal + decMinusLateFeeTotal != 0 && iCommisionCostID != 0)
                            {
                                iCostType = 0;
                                strComment = iCYear.ToString() + "年" + iCMonth.ToString() + "月";
                                #region  收款日报_统计_Item
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCommisionCostID,
                                    strComment, decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                    iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                                #endregion

                                #region ItemInsUpdate
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCommisionCostID, iCostType, strItemChargeMode, strComment,
                                    decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal);
                                #endregion

                                #region 收款日报_统计_Item（分类型统计，收费）

                                if (IsSelCb1 == 1)
                                {
                                    iSpecTypeID = 1;
                                    iRowConnect = 3;
                                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCommisionCostID,
                                        strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                                }
                                #endregion
                            }
                        }
                        else
                        {
                            // A non-property row in the prec-paid passes. The cost ID is 0, the
                            // cost type is 8 and the comment is "垫付回收", with the paid sum in the
                            // middle slot as in the property branch above.
                            iCostID = 0;
                            strItemChargeMode = dr["ChargeMode"].ToString();
                            decPaidAmount = 0;
                            decPlusLateFeeTotal = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                            decMinusLateFeeTotal = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());
                            if (decPaidAmount + decPlusLateFeeTotal + decMinusLateFeeTotal != 0)
                            {
                                iCostType = 8;
                                strComment = "垫付回收";
                                #region  收款日报_统计_Item

                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                                    strComment, decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                    iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                                #endregion
                                #region ItemInsUpdate
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                                    decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal);
                                #endregion
                                #region 收款日报_统计_Item（分类型统计，收费）

                                if (IsSelCb1 == 1)
                                {
                                    iSpecTypeID = 0;
                                    iRowConnect = 3;
                                    // The detail write for a non-property prec-paid row. It
                                    // carries cost ID 0, iSpecTypeID 0 and iRowConnect 3, with the
                                    // current pass index as iRowCount.
                                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear,
                                        iCMonth, iCostID,
                                       strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType,
                                       iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                                }
                                #endregion
                            }
                            // The commission column of a non-property prec-paid row, with ID 0 and
                            // cost type 8. Its detail write uses iSpecTypeID 1.
                            iCommisionCostID = 0;
                            strItemChargeMode = dr["ChargeMode"].ToString();
                            decPaidAmount = 0;
                            decPlusLateFeeTotal = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                            decMinusLateFeeTotal = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());
                            if (decPaidAmount + decPlusLateFeeTotal + decMinusLateFeeTotal != 0)
                            {
                                iCostType = 8;
                                strComment = "垫付回收";
                                #region  收款日报_统计_Item

                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCommisionCostID,
                                    strComment, decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                    iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                                #endregion
                                #region ItemInsUpdate
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCommisionCostID, iCostType, strItemChargeMode, strComment,
                                    decPaidAmount, decPlusLateFeeTotal, decMinusLateFeeTotal);
                                #endregion
                                #region 收款日报_统计_Item（分类型统计，收费）

                                if (IsSelCb1 == 1)
                                {
                                    iSpecTypeID = 1;
                                    iRowConnect = 3;
                                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCommisionCostID,
                                        strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                                }
                                #endregion
                            }
                        }
                    }
                    // Each of the two prec-paid tables is disposed at the end of its own pass,
                    // before the next index fetches the next table.
                    dd.Dispose();
                }

            }
            #endregion

            #region 退费最终数据

            // The refund section. It runs when strRangeType is empty or "2", so a value of "1"
            // skips every refund query.
            if (strRangeType == "" || strRangeType == "2")
            {
                //过滤条件  退款
                iSCommID = 0;
                iRowCount = 0;

                // Refund rows carry CYear, CMonth, CostID, CommisionCostID, ChargeMode and refund
                // and refund-late-fee sums for both columns.
                DataTable dsRefund = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_RefundFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                iCostID = 0;
                iCommisionCostID = 0;
                // Every write in this pass is tagged Refund. Year and month are reset to 0 before
                // the loop.
                iAccountWay = TypeRule.TWAccountWay.Refund;
                iCYear = 0;
                iCMonth = 0;
                foreach (DataRow dr in dsRefund.Rows)
                {
                    iCYear = AppGlobal.StrToInt(dr["CYear"].ToString());
                    iCMonth = AppGlobal.StrToInt(dr["CMonth"].ToString());
                    //物业 收费
                    iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    strItemChargeMode = dr["ChargeMode"].ToString();
                    // Refund sums are forced negative whatever sign the stored value has. Both
                    // "150" and "-150" become -150, and 0 stays 0.
                    decRefundAmount = 0 - Math.Abs(AppGlobal.StrToDec(dr["SumRefundAmount"].ToString()));
                    decPreAmount = 0;
                    decRefundLateFeeAmount = 0 - Math.Abs(AppGlobal.StrToDec(dr["SumRefundLateFeeAmount"].ToString()));
                    // The refund amount and the refunded late fee are written as separate rows.
                    // For refund -200 and late fee -10 on CostID 7, this block writes cost type 9
                    // with (-200, 0, 0) and the next block writes cost type 10 with (0, 0, -10).
                    if (decRefundAmount + decPreAmount != 0 && iCostID != 0)
                    {
                        iCostType = 9;
                        // Refund rows carry an empty comment. The year and month are passed only
                        // through the detail write.
                        strComment = "";
                        #region  收款日报_统计_Item
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                            strComment, decRefundAmount, decPreAmount, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion

                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                            decRefundAmount, decPreAmount, 0);
                        #endregion
                    }
                    // The late-fee refund is written under cost type 10 in the third amount slot,
                    // independently of whether a refund amount was written for the same column.
                    if (decRefundLateFeeAmount != 0 && iCostID != 0)
                    {
                        iCostType = 10;
                        strComment = "";
                        #region  收款日报_统计_Item
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                            strComment, 0, 0, decRefundLateFeeAmount, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion

                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                            0, 0, decRefundLateFeeAmount);
                        #endregion
                    }
                    // One detail row per column is written when either refund figure is nonzero.
                    // It uses the current iCostType, which is 10 if a late-fee refund was just
                    // written and otherwise 9.
                    if ((decRefundAmount + decPreAmount) != 0 || decRefundLateFeeAmount != 0)
                    {
                        if (iCostID != 0)
                        {
                            #region 收款日报_统计_Item（分类型统计，退款）
                            if (IsSelCb1 == 1)
                            {
                                iSpecTypeID = 0;
                                // iRowConnect 4 marks refund detail rows. iSpecTypeID 0 marks the
                                // cost column.
                                iRowConnect = 4;
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                    strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                            }
                            #endregion
                        }
                    }

                    // The commission column of the refund row, handled like the cost column: sums
                    // forced negative, cost type 9 for the amount, 10 for the late fee, and one
                    // detail row with iSpecTypeID 1.
                    iCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                    strItemChargeMode = dr["ChargeMode"].ToString();
                    decRefundAmount = 0 - Math.Abs(AppGlobal.StrToDec(dr["SumCommissRefundAmount"].ToString()));
                    decPreAmount = 0;
                    decRefundLateFeeAmount = 0 - Math.Abs(AppGlobal.StrToDec(dr["SumCommissRefundLateFeeAmount"].ToString()));
                    if (decRefundAmount + decPreAmount != 0 && iCommisionCostID != 0)
                    {
                        iCostType = 9;
                        strComment = "";
                        #region  收款日报_统计_Item
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCommisionCostID,
                            strComment, decRefundAmount, decPreAmount, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion

                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCommisionCostID, iCostType, strItemChargeMode, strComment,
                            decRefundAmount, decPreAmount, 0);
                        #endregion
                    }
                    if (decRefundLateFeeAmount != 0 && iCommisionCostID != 0)
                    {
                        iCostType = 10;
                        strComment = "";
                        #region  收款日报_统计_Item
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCommisionCostID,
                            strComment, 0, 0, decRefundLateFeeAmount, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion

                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCommisionCostID, iCostType, strItemChargeMode, strComment,
                            0, 0, decRefundLateFeeAmount);
                        #endregion
                    }
                    if ((decRefundAmount + decPreAmount) != 0 || decRefundLateFeeAmount != 0)
                    {
                        if (iCommisionCostID != 0)
                        {
                            #region 收款日报_统计_Item（分类型统计，退款）
                            if (IsSelCb1 == 1)
                            {
                                iSpecTypeID = 1;
                                iRowConnect = 4;
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCommisionCostID,
                                    strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                            }
                            #endregion
                        }
                    }
                }
                dsRefund.Dispose();

                // Two prec-refund passes follow, fetched with iRowCount 0 and 1 in the same way as
                // the prec-paid loop.
                iSCommID = 0;
                //过滤条件 预收待转退款
                for (int i = 0; i <= 1; i++)
                {
                    iRowCount = i;
                    DataTable dd = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_PrecRefundFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState, iRowCount);
                    iCostID = 0;
                    iCommisionCostID = 0;
                    iAccountWay = TypeRule.TWAccountWay.Refund;
                    iCYear = 0;
                    iCMonth = 0;
                    foreach (DataRow dr in dd.Rows)
                    {
                        iCYear = AppGlobal.StrToInt(dr["CYear"].ToString());
                        iCMonth = AppGlobal.StrToInt(dr["CMonth"].ToString());
                        //物业 收费
                        iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        strItemChargeMode = dr["ChargeMode"].ToString();
                        decRefundAmount = 0;
                        // Here the stored paid sum becomes a negative amount in the middle slot
                        // while the refund slot stays 0. SumPaidAmount 60 is written as (0, -60,
                        // 0) under cost type 11. The late-fee figure is fixed at 0 in this pass.
                        decPreAmount = 0 - Math.Abs(AppGlobal.StrToDec(dr["SumPaidAmount"].ToString()));
                        decRefundLateFeeAmount = 0;
                        if (decRefundAmount + decPreAmount != 0 && iCostID != 0)
                        {
                            // Cost type 11 with an empty comment. The same type is used later by
                            // per-item PreRefund rows from the prepayment query.
                            iCostType = 11;
                            strComment = "";
                            #region  收款日报_统计_Item
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                                strComment, decRefundAmount, decPreAmount, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                            #endregion

                            #region ItemInsUpdate
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                                decRefundAmount, decPreAmount, 0);
                            #endregion
                        }
                        if (decRefundLateFeeAmount != 0 && iCostID != 0)
                        {
                            iCostType = 12;
                            strComment = "";
                            #region  收款日报_统计_Item
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                                strComment, 0, 0, decRefundLateFeeAmount, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                            #endregion

                            #region ItemInsUpdate
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                                0, 0, decRefundLateFeeAmount);
                            #endregion
                        }
                        // The detail condition reduces to the middle-slot amount being nonzero,
                        // because the refund and late-fee figures are both 0 in this pass. The
                        // detail row goes out with cost type 11.
                        if ((decRefundAmount + decPreAmount) != 0 || decRefundLateFeeAmount != 0)
                        {
                            if (iCostID != 0)
                            {
                                #region 收款日报_统计_Item（分类型统计，退款）
                                if (IsSelCb1 == 1)
                                {
                                    iSpecTypeID = 0;
                                    // iRowConnect 5 marks prec-refund detail rows. iRowCount
                                    // carries the pass index.
                                    iRowConnect = 5;
                                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                        strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);

                                }
                                #endregion
                            }
                        }
                        // The commission column uses SumCommissPaidAmount, negated the same way,
                        // and is written under CommisionCostID with cost type 11.
                        iCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        strItemChargeMode = dr["ChargeMode"].ToString();
                        decRefundAmount = 0;
                        decPreAmount = 0 - Math.Abs(AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString()));
                        decRefundLateFeeAmount = 0;
                        if (decRefundAmount + decPreAmount != 0 && iCommisionCostID != 0)
                        {
                            iCostType = 11;
                            strComment = "";
                            #region  收款日报_统计_Item
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCommisionCostID,
                                strComment, decRefundAmount, decPreAmount, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                            #endregion

                            #region ItemInsUpdate
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCommisionCostID, iCostType, strItemChargeMode, strComment,
                                decRefundAmount, decPreAmount, 0);
                            #endregion
                        }
                        if (decRefundLateFeeAmount != 0 && iCommisionCostID != 0)
                        {
                            iCostType = 12;
                            strComment = "";
                            #region  收款日报_统计_Item
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCommisionCostID,
                                strComment, 0, 0, decRefundLateFeeAmount, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                            #endregion

                            #region ItemInsUpdate
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCommisionCostID, iCostType, strItemChargeMode, strComment,
                                0, 0, decRefundLateFeeAmount);
                            #endregion
                        }
                        if ((decRefundAmount + decPreAmount) != 0 || decRefundLateFeeAmount != 0)
                        {
                            if (iCommisionCostID != 0)
                            {
                                #region 收款日报_统计_Item（分类型统计，退款）
                                if (IsSelCb1 == 1)
                                {
                                    iSpecTypeID = 1;
                                    iRowConnect = 5;
                                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCommisionCostID,
                                        strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                                }
                                #endregion
                            }
                        }
                    }
                    // The prec-refund table of the current pass is disposed before the next pass
                    // fetches its own table.
                    dd.Dispose();
                }

                //过滤条件 退款代扣
                iSCommID = 0;
                iRowCount = 0;
                // Refund-withholding rows provide refund sums for both columns. Only the refund
                // amount is used; the late-fee figure is fixed at 0.
                DataTable dsRefundWithhold = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_RefundWithholdFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                iCostID = 0;
                iCommisionCostID = 0;
                iAccountWay = TypeRule.TWAccountWay.Refund;
                iCYear = 0;
                iCMonth = 0;
                foreach (DataRow dr in dsRefundWithhold.Rows)
                {
                    iCYear = AppGlobal.StrToInt(dr["CYear"].ToString());
                    iCMonth = AppGlobal.StrToInt(dr["CMonth"].ToString());
                    //物业 收费
                    iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    strItemChargeMode = dr["ChargeMode"].ToString();
                    // Forced negative as in the main refund pass, then written under cost type 13
                    // in the first slot. A stored 25 is written as (-25, 0, 0).
                    decRefundAmount = 0 - Math.Abs(AppGlobal.StrToDec(dr["SumRefundAmount"].ToString()));
                    decPreAmount = 0;
                    decRefundLateFeeAmount = 0;
                    if (decRefundAmount + decPreAmount != 0 && iCostID != 0)
                    {
                        iCostType = 13;
                        strComment = "";
                        #region  收款日报_统计_Item
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                            strComment, decRefundAmount, decPreAmount, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion

                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                            decRefundAmount, decPreAmount, 0);
                        #endregion
                    }
                    if ((decRefundAmount + decPreAmount) != 0 || decRefundLateFeeAmount != 0)
                    {
                        if (iCostID != 0)
                        {
                            #region 收款日报_统计_Item（分类型统计，退款）
                            if (IsSelCb1 == 1)
                            {
                                iSpecTypeID = 0;
                                // iRowConnect 11 marks withholding detail rows. The detail row is
                                // written when the negative refund is nonzero and the ID is
                                // nonzero.
                                iRowConnect = 11;
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                    strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                            }
                            #endregion
                        }
                    }

                    // The commission column of the withholding row, cost type 13, written under
                    // CommisionCostID. Its detail row uses iSpecTypeID 1.
                    iCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                    strItemChargeMode = dr["ChargeMode"].ToString();
                    decRefundAmount = 0 - Math.Abs(AppGlobal.StrToDec(dr["SumCommissRefundAmount"].ToString()));
                    decPreAmount = 0;
                    decRefundLateFeeAmount = 0;
                    if (decRefundAmount + decPreAmount != 0 && iCommisionCostID != 0)
                    {
                        iCostType = 13;
                        strComment = "";
                        #region  收款日报_统计_Item
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCommisionCostID,
                            strComment, decRefundAmount, decPreAmount, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion

                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCommisionCostID, iCostType, strItemChargeMode, strComment,
                            decRefundAmount, decPreAmount, 0);
                        #endregion
                    }
                    if ((decRefundAmount + decPreAmount) != 0 || decRefundLateFeeAmount != 0)
                    {
                        if (iCommisionCostID != 0)
                        {
                            #region 收款日报_统计_Item（分类型统计，退款）
                            if (IsSelCb1 == 1)
                            {
                                iSpecTypeID = 1;
                                iRowConnect = 11;
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCommisionCostID,
                                    strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                            }
                            #endregion
                        }
                    }
                }
                dsRefundWithhold.Dispose();
            }
            #endregion


            #region 预存最终数据
            // The prepayment section has no outer range test. Each row is checked against
            // strRangeType and its own AccountWay inside the loop, so rows of both kinds come from
            // one query.
            iSCommID = 0;
            iRowCount = 0;
            // Year and month are 0 for the whole prepayment section. Every detail row written from
            // here down to the mode section carries 0 for both.
            iCYear = 0;
            iCMonth = 0;
            iCostID = 0;
            decMinusTotalAmount = 0;
            decPreAmount = 0;
            // Each row carries AccountWay, CostID, ChargeMode and SumPrecAmount. Rows whose
            // AccountWay is neither PreCosts nor PreRefund, or whose side is excluded by
            // strRangeType, produce no writes.
            DataTable dsPrec = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_PrecFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
            foreach (DataRow dr in dsPrec.Rows)
            {
                iAccountWay = AppGlobal.StrToInt(dr["AccountWay"].ToString());
                iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                // A nonzero CostID means a per-item prepayment, written under that cost ID. A zero
                // CostID means an aggregate prepayment, written under cost ID 0 with cost type 25
                // or 26.
                if (iCostID != 0)
                {
                    ///过滤条件 预存项目
                    if (strRangeType == "" || strRangeType == "1")
                    {
                        // Per-item PreCosts rows are written tagged ChgFee, not PreCosts, with
                        // cost type 0 and the comment "单项预存".
                        if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
                        {
                            iAccountWay = TypeRule.TWAccountWay.ChgFee;
                            iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                            strItemChargeMode = dr["ChargeMode"].ToString();
                            decPlusTotalAmount = 0;
                            // The prepaid sum goes into the middle slot with 0 on either side.
                            // SumPrecAmount 500 is written as (0, 500, 0), and a row is kept only
                            // when that sum and the cost ID are both nonzero.
                            decMinusTotalAmount = AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                            decMinusLateFeeTotal = 0;

                            if (decMinusTotalAmount != 0 && iCostID != 0)
                            {
                                iCostType = 0;
                                strComment = "单项预存";
                                #region  收款日报_统计_Item
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                                    strComment, decPlusTotalAmount, decMinusTotalAmount, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                    iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                                #endregion
                                #region ItemInsUpdate
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                                    decPlusTotalAmount, decMinusTotalAmount, decMinusLateFeeTotal);
                                #endregion
                                #region 收款日报_统计_Item（分类型统计，预存）
                                if (IsSelCb1 == 1)
                                {
                                    iSpecTypeID = 0;
                                    iRowConnect = 6;
                                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                        strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType, iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                                }
                                #endregion
                            }
                        }
                    }


                    if (strRangeType == "" || strRangeType == "2")
                    {

                        // Per-item PreRefund rows keep the PreRefund tag and use cost type 11.
                        // SumPrecAmount is used with its stored sign, unlike the refund section,
                        // which forces refund sums negative.
                        if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
                        {
                            iAccountWay = TypeRule.TWAccountWay.PreRefund;
                            iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                            strItemChargeMode = dr["ChargeMode"].ToString();
                            decRefundAmount = 0;
                            decPreAmount = AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                            decRefundLateFeeAmount = 0;
                            if (decPreAmount != 0 && iCostID != 0)
                            {
                                iCostType = 11;
                                strComment = "";
                                #region  收款日报_统计_Item
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                                    strComment, decRefundAmount, decPreAmount, decRefundLateFeeAmount, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                    iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                                #endregion
                                #region ItemInsUpdate
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                                    decRefundAmount, decPreAmount, decRefundLateFeeAmount);
                                #endregion
                                #region 收款日报_统计_Item（分类型统计，预存）
                                if (IsSelCb1 == 1)
                                {
                                    iSpecTypeID = 0;
                                    iRowConnect = 6;
                                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                        strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType,
                                        iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                                }
                                #endregion
                            }
                        }

                    }

                }
                else
                {
                    // Aggregate rows with a zero CostID. There is no nonzero-amount test here, so
                    // a row whose SumPrecAmount is 0 still produces summary and item writes, and a
                    // detail write when IsSelCb1 is 1.
                    if (strRangeType == "" || strRangeType == "1")
                    {
                        if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
                        {
                            // Aggregate PreCosts rows keep the PreCosts tag and use cost type 25
                            // with the comment "综合预存收款". The amount goes in the middle slot.
                            iAccountWay = TypeRule.TWAccountWay.PreCosts;
                            iCostID = 0;
                            strItemChargeMode = dr["ChargeMode"].ToString();
                            decPlusTotalAmount = 0;
                            decMinusTotalAmount = AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                            decMinusLateFeeTotal = 0;
                            #region  收款日报_统计_Item
                            iCostType = 25;
                            strComment = "综合预存收款";
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                                strComment, decPlusTotalAmount, decMinusTotalAmount, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                            #endregion
                            #region ItemInsUpdate
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                                decPlusTotalAmount, decMinusTotalAmount, decMinusLateFeeTotal);
                            #endregion
                            #region 收款日报_统计_Item（分类型统计，预存）
                            if (IsSelCb1 == 1)
                            {
                                iSpecTypeID = 0;
                                iRowConnect = 6;
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                    strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType,
                                    iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                            }
                            #endregion
                        }
                    }


                    if (strRangeType == "" || strRangeType == "2")
                    {
                        // Aggregate PreRefund rows use cost type 26 with the comment "综合预存退款".
                        // SumPrecAmount is passed in the middle slot with its stored sign.
                        if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
                        {
                            iAccountWay = TypeRule.TWAccountWay.PreRefund;
                            iCostID = 0;
                            strItemChargeMode = dr["ChargeMode"].ToString();
                            decRefundAmount = 0;
                            decPreAmount = AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                            decRefundLateFeeAmount = 0;
                            #region  收款日报_统计_Item
                            iCostType = 26;
                            strComment = "综合预存退款";
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                                strComment, decRefundAmount, decPreAmount, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                            #endregion
                            #region ItemInsUpdate
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                                decRefundAmount, decPreAmount, 0);
                            #endregion
                            #region 收款日报_统计_Item（分类型统计，预存）
                            if (IsSelCb1 == 1)
                            {
                                iSpecTypeID = 0;
                                iRowConnect = 6;
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                    strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType,
                                    iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                            }
                            #endregion
                        }
                    }
                }
            }
            dsPrec.Dispose();


            // Auto-prepayment rows, collection side only. iSCommID is 1 for this pass, and it is
            // the only section that passes 1 to the detail writes.
            if (strRangeType == "" || strRangeType == "1")
            {
                iSCommID = 1;
                iRowCount = 0;
                iCYear = 0;
                iCMonth = 0;
                iCostID = 0;
                decMinusTotalAmount = 0;
                decPreAmount = 0;
                DataTable dsPrecAuto = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_PrecAutoFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                foreach (DataRow dr in dsPrecAuto.Rows)
                {
                    iAccountWay = AppGlobal.StrToInt(dr["AccountWay"].ToString());
                    if (AppGlobal.StrToLong(dr["CostID"].ToString()) != 0)
                    {
                        // Every auto-prepayment row is written tagged PreCosts, whatever the row's
                        // own AccountWay is. In the query above, per-item PreCosts rows were
                        // written tagged ChgFee.
                        iAccountWay = TypeRule.TWAccountWay.PreCosts;
                        iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        strItemChargeMode = dr["ChargeMode"].ToString();
                        decPlusTotalAmount = 0;
                        decMinusTotalAmount = AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                        decMinusLateFeeTotal = 0;
                        // Per-item auto-prepayments need both a nonzero amount and a nonzero
                        // CostID. The amount goes in the middle slot under cost type 0 with the
                        // comment "单项预存".
                        if (decMinusTotalAmount != 0 && iCostID != 0)
                        {
                            iCostType = 0;
                            strComment = "单项预存";
                            #region  收款日报_统计_Item
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                                strComment, decPlusTotalAmount, decMinusTotalAmount, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                                iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                            #endregion
                            #region ItemInsUpdate
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                                decPlusTotalAmount, decMinusTotalAmount, decMinusLateFeeTotal);
                            #endregion
                            #region 收款日报_统计_Item（分类型统计，预存）
                            if (IsSelCb1 == 1)
                            {
                                iSpecTypeID = 0;
                                iRowConnect = 6;
                                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                    strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType,
                                    iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                            }
                            #endregion

                        }
                    }
                    else
                    {
                        // Aggregate auto-prepayments under cost ID 0 and cost type 25. As in the
                        // earlier aggregate branch, there is no amount test.
                        iAccountWay = TypeRule.TWAccountWay.PreCosts;
                        iCostID = 0;
                        strItemChargeMode = dr["ChargeMode"].ToString();
                        decPlusTotalAmount = 0;
                        decMinusTotalAmount = AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                        decMinusLateFeeTotal = 0;
                        #region  收款日报_统计_Item
                        iCostType = 25;
                        strComment = "综合预存收款";
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                            strComment, decPlusTotalAmount, decMinusTotalAmount, decMinusLateFeeTotal, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion
                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                            decPlusTotalAmount, decMinusTotalAmount, decMinusLateFeeTotal);
                        #endregion
                        #region 收款日报_统计_Item（分类型统计，预存）
                        if (IsSelCb1 == 1)
                        {
                            iSpecTypeID = 0;
                            iRowConnect = 6;
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType,
                                iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                        }
                        #endregion
                    }

                }
                dsPrecAuto.Dispose();
            }

            if (strRangeType == "" || strRangeType == "1")
            {
                iSCommID = 0;
                iRowCount = 0;
                // Rows paid through a second charge mode. They are written under cost ID 0, cost
                // type 27 and the comment "多种收款方式", tagged ChgFee.
                DataTable dsModeSec = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ModeSecFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                iAccountWay = TypeRule.TWAccountWay.ChgFee;
                foreach (DataRow dr in dsModeSec.Rows)
                {
                    iCostID = 0;
                    strItemChargeMode = dr["ChargeMode"].ToString();
                    decPreAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    // When every charge mode is selected, the summary write gets zeros and only
                    // the item write carries the amount, and no detail row is written. For an
                    // amount of 300: with KeyAll, InsUpdate gets (0, 0, 0) and ItemInsUpdate gets
                    // (300, 0, 0). With a single mode, both get (300, 0, 0) and a detail row
                    // follows.
                    if (strChargeMode == AppGlobal.KeyAll)
                    {
                        #region  收款日报_统计_Item
                        iCostType = 27;
                        strComment = "多种收款方式";
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                            strComment, 0, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion
                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                            decPreAmount, 0, 0);
                        #endregion
                    }
                    else
                    {
                        #region  收款日报_统计_Item
                        iCostType = 27;
                        strComment = "多种收款方式";
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                            strComment, decPreAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion
                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                            decPreAmount, 0, 0);
                        #endregion

                        #region 收款日报_统计_Item（分类型统计，预存）
                        if (IsSelCb1 == 1)
                        {
                            iSpecTypeID = 0;
                            // iRowConnect 7 marks second-mode detail rows from the ChgFee query.
                            iRowConnect = 7;
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType,
                                iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                        }
                        #endregion
                    }


                }
                dsModeSec.Dispose();
                iSCommID = 0;
                iRowCount = 0;
                // The same split applied to second-mode rows from the prepayment query, tagged
                // PreCosts. Its detail rows use iRowConnect 8.
                DataTable dsModeSecPre2 = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ModeSecPreFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                iAccountWay = TypeRule.TWAccountWay.PreCosts;
                foreach (DataRow dr in dsModeSecPre2.Rows)
                {
                    iCostID = 0;
                    strItemChargeMode = dr["ChargeMode"].ToString();
                    decPreAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if (strChargeMode == AppGlobal.KeyAll)
                    {
                        #region  收款日报_统计_Item
                        iCostType = 27;
                        strComment = "多种收款方式";
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                            strComment, 0, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion
                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                            decPreAmount, 0, 0);
                        #endregion

                    }
                    else
                    {
                        #region  收款日报_统计_Item
                        iCostType = 27;
                        strComment = "多种收款方式";
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                            strComment, decPreAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion
                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                            decPreAmount, 0, 0);
                        #endregion
                        #region 收款日报_统计_Item（分类型统计，预存）
                        if (IsSelCb1 == 1)
                        {
                            iSpecTypeID = 0;
                            iRowConnect = 8;
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType,
                                iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                        }
                        #endregion
                    }
                }

                dsModeSecPre2.Dispose();
            }

            if (strRangeType == "" || strRangeType == "1")
            {
                iSCommID = 0;
                iRowCount = 0;
                // Surplus carried forward. A nonzero SumPerSurplus is written in the first slot
                // under cost type 28 with the comment "零头结转合计", tagged Surplus.
                DataTable dsSurplus = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_SurplusFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                iAccountWay = TypeRule.TWAccountWay.Surplus;
                foreach (DataRow dr in dsSurplus.Rows)
                {
                    iCostID = 0;
                    strItemChargeMode = dr["ChargeMode"].ToString();
                    decPreAmount = AppGlobal.StrToDec(dr["SumPerSurplus"].ToString());
                    if (decPreAmount != 0)
                    {
                        #region  收款日报_统计_Item
                        iCostType = 28;
                        strComment = "零头结转合计";
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                            strComment, decPreAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion

                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                            decPreAmount, 0, 0);
                        #endregion

                        #region 收款日报_统计_Item（分类型统计，预存）
                        if (IsSelCb1 == 1)
                        {
                            iSpecTypeID = 0;
                            // iRowConnect 9 marks surplus detail rows.
                            iRowConnect = 9;
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType,
                                iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                        }
                        #endregion
                    }
                }
                dsSurplus.Dispose();

                DataTable dsSurChange = BLLHSPR_FeesDailyCommiss.HSPR_FeesDaily_SurplusChangeFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                iAccountWay = TypeRule.TWAccountWay.Surplus;
                foreach (DataRow dr in dsSurChange.Rows)
                {
                    iCostID = 0;
                    strItemChargeMode = dr["ChargeMode"].ToString();
                    // Surplus-change rows are negated before writing, so 12.5 becomes -12.5. They
                    // share cost type 28 and the same comment as the surplus rows above, which
                    // makes the two sources differ in sign and in iRowConnect (10 here) only.
                    decPreAmount = 0 - AppGlobal.StrToDec(dr["SumPerSurplus"].ToString());
                    if (decPreAmount != 0)
                    {
                        #region  收款日报_统计_Item
                        iCostType = 28;
                        strComment = "零头结转合计";
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCostID,
                            strComment, decPreAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion

                        #region ItemInsUpdate
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ItemInsUpdate(iCommID, strSearchUserCode, iCostID, iCostType, strItemChargeMode, strComment,
                            decPreAmount, 0, 0);
                        #endregion

                        #region 收款日报_统计_Item（分类型统计，预存）
                        if (IsSelCb1 == 1)
                        {
                            iSpecTypeID = 0;
                            iRowConnect = 10;
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissDetail_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, iCYear, iCMonth, iCostID,
                                strItemChargeMode, strUserCode, iCustTypeID, iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState, AppGlobal.KeyAll, iAccountWay, iCommType,
                                iSpecTypeID, iRowConnect, iSCommID, iRowCount);
                        }
                        #endregion
                    }
                }
                dsSurChange.Dispose();
            }

            #endregion



            #region 收款日报_按收款方式统计'在金额分布表_账务处理增加以收款方式科目统计金额表
            // Per-charge-mode breakdown. Each row is written as a cost type 40 summary under cost
            // ID 0, with account way 0 and the row's ChargeMode text in the comment argument. No
            // item or detail writes are made in this section.
            if (strRangeType == "" || strRangeType == "1")
            {
                DataTable dsMode = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ModeFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                foreach (DataRow dr in dsMode.Rows)
                {
                    decPreAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    // decMinusTotalAmount is 0 in these loops, so the written amount equals
                    // decPreAmount.
                    decMinusTotalAmount = 0;
                    // Each mode amount also feeds the running total. For example, mode rows of 100
                    // and 50 followed by a second-mode row of 30 leave the total at 180 before the
                    // advance-mode rows are added.
                    decTransLateFeeAmount += decPreAmount;
                    iAccountWay = 0;
                    #region  收款日报_统计_Item
                    iCostType = 40;
                    strComment = dr["ChargeMode"].ToString();
                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, 0, strComment,
                        decPreAmount - decMinusTotalAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                        iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                    #endregion
                }
                dsMode.Dispose();

                // The second-mode query is fetched again here with the same arguments as earlier.
                // This time its rows become cost type 40 entries and add to the running total.
                DataTable dsModeSec = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ModeSecFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                foreach (DataRow dr in dsModeSec.Rows)
                {
                    decPreAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    decMinusTotalAmount = 0;
                    decTransLateFeeAmount += decPreAmount;
                    iAccountWay = 0;
                    #region  收款日报_统计_Item
                    iCostType = 40;
                    strComment = dr["ChargeMode"].ToString();
                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, 0, strComment,
                        decPreAmount - decMinusTotalAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                        iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                    #endregion
                }
                dsModeSec.Dispose();

                // Advance-paid amounts per mode, added to the total and written as cost type 40 in
                // the same way.
                DataTable dsAdvanceMode = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_AdvanceModeFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                foreach (DataRow dr in dsAdvanceMode.Rows)
                {
                    decPreAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    decMinusTotalAmount = 0;
                    decTransLateFeeAmount += decPreAmount;
                    iAccountWay = 0;
                    #region  收款日报_统计_Item
                    iCostType = 40;
                    strComment = dr["ChargeMode"].ToString();
                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, 0, strComment,
                        decPreAmount - decMinusTotalAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                        iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                    #endregion
                }
                dsAdvanceMode.Dispose();
            }

            // Refund amounts per mode are handled only when the refund side is enabled.
            if (strRangeType == "" || strRangeType == "2")
            {
                DataTable dsModeRefund = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ModeRefundFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                foreach (DataRow dr in dsModeRefund.Rows)
                {
                    // Plain negation here, not Math.Abs as in the refund section: 40 becomes -40,
                    // and a stored -40 becomes 40. The result is added to the total, so refunds
                    // stored as positive reduce it.
                    decPreAmount = 0 - AppGlobal.StrToDec(dr["SumRefundAmount"].ToString());
                    decTransLateFeeAmount += decPreAmount;
                    iAccountWay = 0;
                    #region  收款日报_统计_Item
                    iCostType = 40;
                    strComment = dr["ChargeMode"].ToString();
                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, 0, strComment,
                        decPreAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                        iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                    #endregion
                }
                dsModeRefund.Dispose();
            }



            // Prepayments per mode. There is no outer range test; each row is added only when its
            // AccountWay matches the side that strRangeType enables. SumPrecAmount is added with
            // its stored sign for both PreCosts and PreRefund.
            DataTable dsPre = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ModePreFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
            foreach (DataRow dr in dsPre.Rows)
            {
                iAccountWay = AppGlobal.StrToInt(dr["AccountWay"].ToString());
                decMinusTotalAmount = AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                if (strRangeType == "" || strRangeType == "1")
                {
                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        decTransLateFeeAmount += decMinusTotalAmount;
                        // Account way is reset to 0 for the cost type 40 write, so per-mode rows
                        // are never tagged with the row's own AccountWay.
                        iAccountWay = 0;
                        #region  收款日报_统计_Item
                        iCostType = 40;
                        strComment = dr["ChargeMode"].ToString();
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, 0, strComment,
                            decMinusTotalAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion
                    }
                }
                if (strRangeType == "" || strRangeType == "2")
                {
                    if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        decTransLateFeeAmount += decMinusTotalAmount;
                        iAccountWay = 0;
                        #region  收款日报_统计_Item
                        iCostType = 40;
                        strComment = dr["ChargeMode"].ToString();
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, 0, strComment,
                            decMinusTotalAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion
                    }
                }
            }
            dsPre.Dispose();

            if (strRangeType == "" || strRangeType == "1")
            {
                // Auto-prepayments per mode, collection side only. Every row is counted whatever
                // its AccountWay, and each is written with account way 0.
                DataTable dsPreAuto = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ModePreAutoFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                foreach (DataRow dr in dsPreAuto.Rows)
                {
                    iAccountWay = AppGlobal.StrToInt(dr["AccountWay"].ToString());
                    decMinusTotalAmount = AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                    iAccountWay = TypeRule.TWAccountWay.PreCosts;
                    decTransLateFeeAmount += decMinusTotalAmount;
                    iAccountWay = 0;
                    #region  收款日报_统计_Item
                    iCostType = 40;
                    strComment = dr["ChargeMode"].ToString();
                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, 0, strComment,
                        decMinusTotalAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                        iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                    #endregion
                }
                dsPreAuto.Dispose();
            }


            // The second-mode prepayment query is fetched again. This time each row is filtered by
            // AccountWay and strRangeType before it adds to the total and becomes a cost type 40
            // entry.
            DataTable dsModeSecPre = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_ModeSecPreFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
            foreach (DataRow dr in dsModeSecPre.Rows)
            {
                iAccountWay = AppGlobal.StrToInt(dr["AccountWay"].ToString());
                decPreAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                decMinusTotalAmount = 0;
                if (strRangeType == "" || strRangeType == "1")
                {
                    if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
                    {
                        decTransLateFeeAmount += decPreAmount;
                        iAccountWay = 0;
                        #region  收款日报_统计_Item
                        iCostType = 40;
                        strComment = dr["ChargeMode"].ToString();
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, 0, strComment,
                            decPreAmount - decMinusTotalAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion
                    }
                }
                if (strRangeType == "" || strRangeType == "2")
                {
                    if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
                    {
                        decTransLateFeeAmount += decPreAmount;
                        iAccountWay = 0;
                        #region  收款日报_统计_Item
                        iCostType = 40;
                        strComment = dr["ChargeMode"].ToString();
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, 0, strComment,
                            decPreAmount - decMinusTotalAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                            iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                        #endregion
                    }
                }
            }
            dsModeSecPre.Dispose();

            #endregion

            #region 收款日报_按账户收款方式统计'在金额分布表_账务处理增加以账户及收款方式科目统计金额表

            iAccountWay = 0;
            // One cost type 41 row holds the running total of every per-mode amount accumulated
            // above. With strRangeType "2", only refund and PreRefund amounts reach it; for
            // example, refund rows of 40 and 10 give -50.
            iCostType = 41;
            strComment = "";
            // Written with cost ID 0, an empty comment and account way 0, with the total in the
            // first amount slot.
            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, 0, strComment,
                decTransLateFeeAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);

            if (strRangeType == "" || strRangeType == "1")
            {
                // Per-mode amounts by bank account, collection side only. Each row is written as a
                // cost type 40 summary with its ChargeMode text as the comment.
                DataTable dsModeBankAccount = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissBankAccount_ModeFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                foreach (DataRow dr in dsModeBankAccount.Rows)
                {
                    decPreAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    decMinusTotalAmount = 0;
                    decTransLateFeeAmount += decPreAmount;
                    iAccountWay = 0;
                    #region  收款日报_统计_Item
                    iCostType = 40;
                    strComment = dr["ChargeMode"].ToString();
                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, 0, strComment,
                        decPreAmount - decMinusTotalAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                        iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                    #endregion
                }
                dsModeBankAccount.Dispose();
            }

            if (strRangeType == "" || strRangeType == "1")
            {
                // Bank-account amounts from prepayments, handled the same way as the rows above:
                // cost type 40, account way 0, ChargeMode text as the comment.
                DataTable dsModeBankAccountPre = BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissBankAccountPre_ModeFilter(iCommID, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate, AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                foreach (DataRow dr in dsModeBankAccountPre.Rows)
                {
                    decPreAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    decMinusTotalAmount = 0;
                    decTransLateFeeAmount += decPreAmount;
                    iAccountWay = 0;
                    #region  收款日报_统计_Item
                    iCostType = 40;
                    strComment = dr["ChargeMode"].ToString();
                    BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_InsUpdate(iCommID, strSearchUserCode, strStartDate, strEndDate, iCostType, 0, strComment,
                        decPreAmount - decMinusTotalAmount, 0, 0, iAccountWay, strChargeMode, strUserCode, iCustTypeID,
                        iChargeTypeID, iBuildSNum, iRegionSNum, iRoomState);
                    #endregion
                }
                dsModeBankAccountPre.Dispose();
            }
            #endregion

            #region 收款日报_统计'更新 ,统计日,收费项目日表
            // Runs after every summary and item write above and before the receipt section and the
            // Sec calls.
            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_UpdateDaily(iCommID, strSearchUserCode);
            #endregion

            #region 收据统计
            // Receipt statistics. The bill table is cleared, bill-use rows are fetched,
            // consecutive receipts are grouped into code ranges, and one row per run of equal bill
            // type, use case and IsRevo is inserted.
            for (int i = 0; i < 1; i++)
            {
                //删除数据 发票统计表
                BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_Bill_DeleteMain(iCommID, strSearchUserCode);

                // For the bill-use query, the all-users key becomes an empty string. strUserCode
                // is not a local, so the new value stays in place after this line.
                if (strUserCode == AppGlobal.KeyAll) strUserCode = "";
                // Unlike the report queries, the bill query receives strRangeType directly rather
                // than being skipped by the range tests.
                DataTable dsBillUse = BLLHSPR_FeesDailyCommiss.HSPR_BillUse_SegFilter(iCommID, strStartDate, strEndDate, strUserCode, strRangeType);
                // Group state: iOldBillType, iBillUseCase2 and iBillUseCase2a hold the key of the
                // group being built. strOldUsed holds the code that would continue the current
                // range. iUseNum1 and decBillAmount count and sum the group's rows.
                long iOldBillType = 0;
                decimal decAmount = 0;
                string strOldUsed = "";
                int iUseNum1 = 0;
                int iBillUseCase2 = 0;
                StringBuilder sbBills = new StringBuilder("");
                decimal decBillAmount = 0;

                int iIsRevo = 0;
                long ilBillTypeID = 0;
                string strBillCode = "";
                string strBillCode1 = "";
                // strBillCode1 and strBillCode2 hold the first and last code of the range being
                // built. Both are empty until the first row, so nothing is appended to sbBills on
                // that row.
                string strBillCode2 = "";
                int iBillUseCase1 = 0;
                // The -1 start value lets the first row's IsRevo always count as a change. This
                // opens the first group without triggering an insert.
                int iBillUseCase2a = -1;

                foreach (DataRow dr in dsBillUse.Rows)
                {
                    ilBillTypeID = AppGlobal.StrToLong(dr["BillTypeID"].ToString());
                    strBillCode = dr["BillsSign"].ToString();
                    decAmount = AppGlobal.StrToDec(dr["PaidAmount"].ToString());
                    iBillUseCase1 = AppGlobal.StrToInt(dr["BillUseCase"].ToString());
                    iIsRevo = AppGlobal.StrToInt(dr["IsRevo"].ToString());
                    // Any positive use case other than 4 is folded to 1, so 2 and 3 both group
                    // with 1. Values 0 and 4, and any negative value, stay as read.
                    if (iBillUseCase1 > 0 && iBillUseCase1 != 4)
                    {
                        iBillUseCase1 = 1;//正序
                    }
                    // A receipt starts a new range in any of four cases: its bill type differs
                    // from the previous row, its normalized use case differs, its IsRevo differs,
                    // or its code is not the value GetAddBillsSign derived from the previous code.
                    // The range that just ended is appended to sbBills before the group variables
                    // are reset.
                    if (iOldBillType != ilBillTypeID || strBillCode != strOldUsed || iBillUseCase2 != iBillUseCase1 || iBillUseCase2a != iIsRevo)
                    {
                        // The range that just ended is appended before the group state changes.
                        // Both of its ends must be set, which is never the case on the first row.
                        if (strBillCode1 != "" && strBillCode2 != "")
                        {
                            // A one-receipt range is written as its code followed by ";". A longer
                            // one is written as first code, "-", last code, ";".
                            if (strBillCode1 == strBillCode2)
                            {
                                sbBills.Append(strBillCode1 + ";");
                            }
                            else
                            {
                                sbBills.Append(strBillCode1 + "-" + strBillCode2 + ";");
                            }
                        }
                        // A group row is inserted only when the bill type, the folded use case or
                        // IsRevo changes. A break in the code sequence alone just starts a new
                        // range inside the same group. The != 0 and != -1 tests keep the first row
                        // from inserting an empty group.
                        if ((iOldBillType != ilBillTypeID && iOldBillType != 0)
                            || (iBillUseCase2 != iBillUseCase1 && iBillUseCase2 != 0)
                            || (iBillUseCase2a != iIsRevo && iBillUseCase2a != -1))
                        {
                            // The insert receives the previous group's key, its receipt count, its
                            // summed PaidAmount and the accumulated range text, for example
                            // "C1-C2;C5;".
                            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_Bill_Insert(iCommID, strSearchUserCode, strStartDate, strEndDate, iOldBillType,
                                iUseNum1, decBillAmount, iBillUseCase2, iBillUseCase2a, sbBills.ToString());
                            // The count, amount and text are reset only after an insert. Ranges
                            // split by a code break keep accumulating into the same group.
                            iUseNum1 = 0;
                            decBillAmount = 0;
                            sbBills = new StringBuilder("");
                        }
                        // The new range starts at the current row. Its key fields are stored for
                        // comparison with the next row.
                        iOldBillType = ilBillTypeID;
                        strBillCode1 = strBillCode;
                        iBillUseCase2 = iBillUseCase1;
                        iBillUseCase2a = iIsRevo;

                    }
                    // Updated on every row, so it always holds the last code of the current range.
                    // If GetAddBillsSign("C1") returns "C2", rows C1 and C2 stay in one range; a
                    // following C5 that differs from GetAddBillsSign("C2") starts a new range and
                    // appends "C1-C2;".
                    strBillCode2 = strBillCode;
                    // The value a following row's BillsSign must equal to extend the current
                    // range. It is compared against the next row's code in the break test above.
                    strOldUsed = AppGlobal.GetAddBillsSign(strBillCode);
                    // Every row, including the one that opens a group, is counted and its
                    // PaidAmount added to the group total.
                    iUseNum1 += 1;
                    decBillAmount += decAmount;
                }
                // The last range and group are flushed after the loop. An empty bill-use table
                // leaves both codes empty and inserts nothing.
                if (strBillCode1 != "" && strBillCode2 != "")
                {
                    if (strBillCode1 == strBillCode2)
                    {
                        sbBills.Append(strBillCode1 + ";");
                    }
                    else
                    {
                        sbBills.Append(strBillCode1 + "-" + strBillCode2 + ";");
                    }
                    // The final group is inserted only when its bill type is nonzero, so a table
                    // whose rows all have BillTypeID 0 produces range text but no inserted row.
                    if (iOldBillType != 0)
                    {
                        BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommiss_Bill_Insert(iCommID, strSearchUserCode, strStartDate, strEndDate, iOldBillType,
                             iUseNum1, decBillAmount, iBillUseCase2, iBillUseCase2a, sbBills.ToString());
                        iUseNum1 = 0;
                        decBillAmount = 0;
                        sbBills = new StringBuilder("");
                    }
                }
                dsBillUse.Dispose();
            }
            #endregion


            #region  收款日报_统计_按二种方式分类'数据初始化

            // The four Sec calls run after the daily update and the bill inserts. They use the
            // same iCommID and strSearchUserCode pair as every write above.
            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissSec_InitData(iCommID, strSearchUserCode);
            #endregion
            #region  收款日报_统计_按二种方式分类'更新
            //更新 分类统计收款方式表
            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissSec_UpdateMode(iCommID, strSearchUserCode);
            #endregion

            // Called after HSPR_FeesDailyCommiss_Bill_Insert has written its rows for this
            // community and user.
            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissSec_UpdateBill(iCommID, strSearchUserCode);


            //3、 更新汇总表的用户的二种方式
            BLLHSPR_FeesDailyCommiss.HSPR_FeesDailyCommissSec_UpdateDaily(iCommID, strSearchUserCode);

            // Removes the run registered at the top, using the same GUID. It is reached only if
            // every call above completed without throwing.
            AppGlobal.Statist_Del(ProRunGUID);
        }
    }
}
