/*
 * Builds the daily fee-report data. It calls stored-procedure wrappers on TWBusinRule over the
 * Bp.ContionString_Burst_Charge_Main connection, and it also builds SQL filter fragments used to
 * read that data back. GetDaliyCommissBills walks the bill-use rows in the order they arrive and
 * folds adjacent bill numbers into ranges, writing one summary row per group. GetDaliyCommissRece
 * clears and rebuilds the receipt tables in a fixed order of inserts, per-item updates and refund
 * adjustments. GetDailyCommissDetailSQL and GetReceSQL return " and ..." clauses that begin with a
 * space, and quoted text passes through EscapeSqlText. The methods share class members such as
 * iCommID, strSearchUserCode, strUserCode, the date range and the filter values.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using BusinessRule;


namespace Libraries
{
    /// <summary>
    /// 统计报表公共函数
    /// </summary>
    public partial class FeesNotices : PubInfo
    {
        #region 函数

        /// <summary>
        /// 日报统计表
        /// </summary>
        private void GetDaliyCommissBills()
        {
            //清除零散数据
            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyCommiss_Bill_DeleteMain(iCommID, strSearchUserCode);

            // When the collector is the "all" key it is cleared to empty before the filter call.
            // This changes the class member itself, so any later use of strUserCode on this
            // instance sees "" instead of the key.
            if (strUserCode == AppGlobal.KeyAll)
            {
                strUserCode = "";
            }
            // The grouping loop below only merges rows that sit next to each other in this table,
            // so the row order returned here decides which bill numbers form a range.
            DataTable dtBillList = new TWBusinRule(Bp.ContionString_Burst_Charge_Main)
                .HSPR_BillUse_SegFilter(iCommID, strStartDate, strEndDate, strUserCode,strRangeType);

            // These hold the values of the row being read.
            long iBillTypeID = 0;
            string strBillsSign = "";
            decimal DecPrice = 0;
            int iBillUseCase = 0;
            int iIsRevo = 0;
            
            // These hold the key of the group now open. iOldIsRevo starts at -1 and the others at
            // 0, so the tests further down can tell "no group yet" from a real group.
            long iOldBillTypeID = 0;
            int iOldBillUseCase = 0;
            int iOldIsRevo = -1;
            
            // strOldBillsSign is the first bill number of the current run and strEndBillsSign the
            // last one seen. strNextBillsSign is the number GetAddBillsSign expects to follow the
            // last one, and a run only continues if the next row carries exactly that number.
            string strOldBillsSign = "";
            string strEndBillsSign = "";
            string strNextBillsSign = "";
            // Collects the runs of the open group as text, each ending in ";". A single bill gives
            // "A;" and a run gives "A-B;", so one group can read "A-B;D;".
            System.Text.StringBuilder strSign = new System.Text.StringBuilder("");
            // OldDecPrice sums PaidAmount and iBillNum counts rows for the open group. Both are
            // reset only when a summary row is written.
            decimal OldDecPrice = 0;
            int iBillNum = 0;
            foreach (DataRow dr in dtBillList.Rows)
            {
                //记录票据
                iBillTypeID = AppGlobal.StrToLong(dr["BillTypeID"].ToString());
                strBillsSign = dr["BillsSign"].ToString();
                DecPrice = AppGlobal.StrToDec(dr["PaidAmount"].ToString());
                iBillUseCase = AppGlobal.StrToInt(dr["BillUseCase"].ToString());
                iIsRevo = AppGlobal.StrToInt(dr["IsRevo"].ToString());

                // Folds every positive use case other than 4 into 1, so groups key on 0, 1 and 4
                // (negatives pass through unchanged). Example: a row with use case 2 or 3 is
                // grouped as 1, while 4 stays 4.
                if (iBillUseCase > 0 && iBillUseCase != 4)
                {
                    iBillUseCase = 1;
                }

                //处理票据
                if (iOldBillTypeID != iBillTypeID || strNextBillsSign != strBillsSign || iBillUseCase != iOldBillUseCase || iIsRevo != iOldIsRevo)
                {
                    // Closes the previous run into strSign. On the first row strOldBillsSign is
                    // still "", so nothing is appended.
                    if (strOldBillsSign != "" && strEndBillsSign != "")
                    {
                        // A run that started and ended on the same number is written as a single
                        // number, not as "A-A".
                        if (strOldBillsSign == strEndBillsSign)
                        {
                            strSign.Append(strOldBillsSign + ";");
                        }
                        else
                        {
                            strSign.Append(strOldBillsSign + "-" + strEndBillsSign + ";");
                        }
                    }

                    // A summary row is written only when the group key changed, not for a mere gap
                    // in numbering; a gap just starts a new run inside the same group. The "!= 0"
                    // and "!= -1" tests stop the initial placeholder values from causing an insert
                    // on the first row.
                    if ((iOldBillTypeID != iBillTypeID && iOldBillTypeID != 0) || (iOldBillUseCase != iBillUseCase && iOldBillUseCase != 0) || (iOldIsRevo != iIsRevo && iOldIsRevo != -1))
                    {
                        // The insert receives the previous group's key together with its count,
                        // sum and range text. The current row has not been counted yet, because
                        // counting happens after this block.
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyCommiss_Bill_Insert(iCommID, strSearchUserCode, strStartDate, strEndDate, iOldBillTypeID, iBillNum, OldDecPrice, iOldBillUseCase, iOldIsRevo, strSign.ToString());
                        // Resetting here lets the current row start a fresh group.
                        iBillNum = 0;
                        OldDecPrice = 0;
                        strSign = new System.Text.StringBuilder("");
                    }

                    // The current row becomes the start of the new run and the key of the open
                    // group.
                    iOldBillTypeID = iBillTypeID;
                    strOldBillsSign = strBillsSign;
                    iOldBillUseCase = iBillUseCase;
                    iOldIsRevo = iIsRevo;
                }

                // Runs for every row, including the first of a new run. It moves the run end
                // forward, works out the number that must follow, and adds the row to the count
                // and sum.
                strEndBillsSign = strBillsSign;
                strNextBillsSign = AppGlobal.GetAddBillsSign(strBillsSign);
                iBillNum++;
                OldDecPrice += DecPrice;
            }

            //处理最后一行
            if (strOldBillsSign != "" && strEndBillsSign != "")
            {
                // After the loop the last run is still open, so it is closed here in the same way
                // as inside the loop. With an empty table strOldBillsSign stays "", and the whole
                // final block, including the insert, is skipped.
                if (strOldBillsSign == strEndBillsSign)
                {
                    strSign.Append(strOldBillsSign + ";");
                }
                else
                {
                    strSign.Append(strOldBillsSign + "-" + strEndBillsSign + ";");
                }

                //处理零散的数据
                if (iOldBillTypeID != 0)
                {
                    // Writes the last group. This is skipped when the group's bill type is 0, in
                    // which case its count and sum are not stored.
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyCommiss_Bill_Insert(iCommID, strSearchUserCode, strStartDate, strEndDate, iOldBillTypeID, iBillNum, OldDecPrice, iOldBillUseCase, iOldIsRevo, strSign.ToString());
                    iBillNum = 0;
                    OldDecPrice = 0;
                    strSign = new System.Text.StringBuilder("");
                }
            }

            dtBillList.Dispose();
        }

        /// <summary>
        /// 获取日报SQL语句
        /// </summary>
        /// <returns></returns>
        private string GetDailyCommissDetailSQL()
        {
            //得到查询SQL语句
            string strSearchUserCode = "";
            // These locals share their names with class members, so inside this method the values
            // read from the saved record are used, not the members. If no record matches, the
            // defaults stay: empty strings, 0 for the IDs, and DailyType 0.
            string strTitle = "";
            string strStartDate = "";
            string strEndDate = "";
            string strRegion = "";
            string strBuild = "";
            string strUserCode = "";
            string strChargeMode = "";
            long iCustTypeID = 0;
            string strCustTypeName = "";
            long iChargeTypeID = 0;
            string strChargeTypeName = "";
            int iDailyType = 0;
            string strPeriod = "";
            int iYear = 0;
            int iMonth = 0;
            long iCostID = 0;
            string strUserName = "";
            int iBuildSNum = 0;
            int iRegionSNum = 0;
            int iAccountWay = 0;

            // Reads the saved daily record by CommID and DailyID. strDailyID passes through
            // StrToLong, so only a number is placed into this SQL text.
            string strSQL = " and CommID = " + iCommID.ToString() + " and DailyID = " + AppGlobal.StrToLong(strDailyID).ToString() + " ";
            DataTable dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main)
                .HSPR_FeesDailyCommiss_Filter(strSQL);
            // Only the first matching row is read.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                strSearchUserCode = dr["SearchUserCode"].ToString();
                strStartDate = dr["StartDate"].ToString();
                strEndDate = dr["EndDate"].ToString();
                iDailyType = AppGlobal.StrToInt(dr["DailyType"].ToString());
                strPeriod = dr["Period"].ToString();
                iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                strUserCode = dr["UserCode"].ToString();
                iAccountWay = AppGlobal.StrToInt(dr["AccountWay"].ToString());
                iCustTypeID = AppGlobal.StrToLong(dr["CustTypeID"].ToString());
                iChargeTypeID = AppGlobal.StrToLong(dr["ChargeTypeID"].ToString());
                iBuildSNum = AppGlobal.StrToInt(dr["BuildSNum"].ToString());
                iRegionSNum = AppGlobal.StrToInt(dr["RegionSNum"].ToString());
                strChargeMode = dr["ChargeMode"].ToString();
                strCustTypeName = dr["CustTypeName"].ToString();
                strChargeTypeName = dr["ChargeTypeName"].ToString();
                strRegion = dr["RegionName"].ToString();
                strBuild = dr["BuildName"].ToString();
                strUserName = dr["UserName"].ToString();
            }
            dt.Dispose();

            //显示条件
            strTitle = "时间从 " + strStartDate + " 到 " + strEndDate;

            // A condition is added to the title only when it is set and is not the "all" key. The
            // customer-type and charge-type names are checked only for being empty.
            if (strRegion != AppGlobal.KeyAll && strRegion != "")
            {
                strTitle = strTitle + " 组团区域:" + strRegion;
            }

            if (strBuild != AppGlobal.KeyAll && strBuild != "")
            {
                strTitle = strTitle + " 楼宇:" + strBuild;
            }

            if (strUserName != AppGlobal.KeyAll && strUserName != "")
            {
                strTitle = strTitle + " 收款人:" + strUserName;
            }

            if (strChargeMode != AppGlobal.KeyAll && strChargeMode != "")
            {
                strTitle = strTitle + " 收款方式:" + strChargeMode;
            }

            if (strCustTypeName != "")
            {
                strTitle = strTitle + " 客户类别:" + strCustTypeName;
            }

            if (strChargeTypeName != "")
            {
                strTitle = strTitle + " 收费类型:" + strChargeTypeName;
            }

            // For DailyType 0 the period text is turned into a date to get the year and month.
            // Every other type clears them, so no year or month condition is added.
            if (iDailyType == 0)
            {
                DateTime dt1 = AppGlobal.GetPeriodDate(strPeriod);
                iYear = dt1.Year;
                iMonth = dt1.Month;
            }
            else
            {
                iYear = 0;
                iMonth = 0;
            }

            // strSQL starts over here as the clause for the detail rows that belong to the stored
            // SearchUserCode, replacing the lookup clause used above.
            strSQL = "  and CommID = " + iCommID.ToString() + " and SearchUserCode = '" + EscapeSqlText(strSearchUserCode) + "' ";
            if (iDailyType == 0)
            {
                //实收或预交
                strSQL = strSQL + " and DailyType = 0 and (FlagType = 1 or FlagType = 2 or FlagType = 3 or FlagType = 6)  ";

                // The year and month are added only when both are non-zero. A period that resolves
                // to January 1900 is matched as CYear = 0 and CMonth = 0 instead of the literal
                // values.
                if (iYear != 0 && iMonth != 0)
                {
                    if (iYear == 1900 && iMonth == 1)
                    {
                        strSQL = strSQL + " and CYear = 0 and CMonth = 0 ";
                    }
                    else
                    {
                        strSQL = strSQL + " and CYear = " + iYear.ToString() + " and CMonth = " + iMonth.ToString() + " ";
                    }
                }
            }
            else
            {
                // Each report type picks a set of FlagType values. Types 1 to 8 filter on detail
                // DailyType 0. Types 9 to 13 and 25 to 28 filter on their own DailyType. Types 20
                // and 22 map to 9 or 10, and type 21 maps to 11 or 12. Types not listed here (such
                // as 14 to 19, 23 or 24) add no DailyType or FlagType condition at all.
                if (iDailyType == 1 || iDailyType == 3)
                {
                    //仅含补缴实收类型
                    strSQL = strSQL + " and DailyType = 0 and (FlagType = 1 or FlagType = 2 ) ";
                }

                if (iDailyType == 2)
                {
                    //仅替票的预交
                    strSQL = strSQL + " and DailyType = 0 and (FlagType = 3  or FlagType = 6) ";
                }

                if (iDailyType == 4)
                {
                    //包括实收预交
                    strSQL = strSQL + " and DailyType = 0 and (FlagType = 1 or FlagType = 2 or FlagType = 3 or FlagType = 6) ";
                }
                
                if (iDailyType == 5)
                {
                    //仅含补缴实收类型
                    strSQL = strSQL + " and DailyType = 0 and (FlagType = 1 or FlagType = 2) ";
                }

                if (iDailyType == 6)
                {
                    //仅替票的预交
                    strSQL = strSQL + " and DailyType = 0 and (FlagType = 3  or FlagType = 6) ";
                }

                if (iDailyType == 7)
                {
                    //实收+预收
                    strSQL = strSQL + " and DailyType = 0 and (FlagType = 1 or FlagType = 2 or FlagType = 3) ";
                }
                
                if (iDailyType == 8)
                {
                    //实收+预收-表过滤
                    strSQL = strSQL + " and DailyType = 0 and (FlagType = 1 or FlagType = 3) ";
                    // Type 8 further limits the rows to those with IsProperty = 1, on top of its
                    // FlagType set.
                    strSQL = strSQL + " and IsProperty = 1 ";
                }

                if (iDailyType == 9 || iDailyType == 10 || iDailyType == 13)
                {
                    //应收
                    strSQL = strSQL + " and DailyType = " + iDailyType.ToString() + "  and FlagType = 4 ";
                }

                if (iDailyType == 11 || iDailyType == 12)
                {
                    //退款
                    strSQL = strSQL + " and DailyType = " + iDailyType.ToString() + "  and (FlagType = 5 or FlagType = 6) ";
                }

                 if (iDailyType == 20 || iDailyType == 22)
                {
                    //应收-账务调整
                    strSQL = strSQL + " and (DailyType = 9 or DailyType = 10)  and FlagType = 4 ";
                }

                 if (iDailyType == 21)
                 {
                     //退款-账务调整
                     strSQL = strSQL + " and (DailyType = 11 or DailyType = 12)  and (FlagType = 5 or FlagType = 6) ";
                 }

                 if (iDailyType == 25)
                 {
                     strSQL = strSQL + " and DailyType = " + iDailyType.ToString() + "  and FlagType = 6 ";
                 }

                 if (iDailyType == 26)
                 {
                     //表现行差
                     strSQL = strSQL + " and DailyType = " + iDailyType.ToString() + "  and FlagType = 6 ";
                 }

                 if (iDailyType == 27)
                 {
                     //计量调整
                     strSQL = strSQL + " and DailyType = " + iDailyType.ToString() + "  and (FlagType = 7 or FlagType = 8) ";
                 }

                 if (iDailyType == 28)
                 {
                     //退款调整
                     strSQL = strSQL + " and DailyType = " + iDailyType.ToString() + "  and (FlagType = 9 or FlagType = 10) ";
                 }
            }

            // A cost filter is added only for a positive CostID, so 0 or a negative value means
            // all costs.
            if (iCostID > 0)
            {
                strSQL = strSQL + " and CostID = " + iCostID.ToString() + " ";
            }

            return strSQL;
        }
        #endregion


        /// <summary>
        /// 报表的统计
        /// </summary>
        private void GetDaliyCommissRece()
        {
            //----------------------------------#计算统计#------------------------------------
            string strStatistID = Guid.NewGuid().ToString();

            // Registers this run under a new GUID, and Statist_Del removes it at the end. If any
            // call in between throws, the removal is not reached, because there is no try/finally.
            AppGlobal.Statist_Insert(strStatistID, AppGlobal.StrToInt(Bp.LoginCorpID), iCommID, strUserCode, "收款日报-按收费票据");

            //清除旧数据
            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_DeleteMain(iCommID, strSearchUserCode);

            //建立基础数据
            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_CreItem(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);

            // Read right after CreItem, so it lists the base item rows just built for this search
            // user. Its SNum values drive the per-item updates later on. Note that CommID is
            // written as a quoted value in this filter.
            DataTable dtDReceItem = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceItem_Filter(" and CommID = '" + iCommID.ToString() + "' and SearchUserCode = '" + EscapeSqlText(strSearchUserCode) + "'");

            //统计实收(点部)
            if (strRangeType == "" || strRangeType == "1")
            {
                //实收(实收)
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_PaidInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                
                //实收(预付款)
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_AdvancePaidInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);

                //收取预交
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_PrecInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
            }

            //预交退款(点部)
            if (strRangeType == "" || strRangeType == "2")
            {
                //预交退款(收款方式) 
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_RefundInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);

                //预交退款(预收冲抵)
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_RefundPrecInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
            }

            //实收作废统计(点部)
            if (strRangeType == "" || strRangeType == "1")
            {
                //实收作废(实收)
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_PaidDelInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                
                //实收作废(预付款)
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_AdvancePaidDelInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);

                //实收作废(转滞纳金)
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_BillUseDelInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                
                //实收作废(收取预交)
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_PrecDelInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
            }


            //详细(实收  : DailyType = 1)
            if (strRangeType == "" || strRangeType == "1")
            {
                //实收(实收)
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetail_PaidInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);

                // The same insert runs twice, with the last argument set to 0 and then 1, covering
                // both variants of that procedure.
                for (int i = 0; i <= 1; i++)
                {
                    //实收(实收[应收冲抵]逻辑)
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetail_PaidPrecInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState, i);
                }

                //实收(预付款 )
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetail_AdvancePaidInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);

                //预收(收取预交)
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetail_PrecInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState, 0);


                // For each item, the main and detail tables are updated in pairs, in this order:
                // plain paid, paid-prec for both variants 0 and 1, advance, and prec. This step
                // needs the inserts above to have run first, and every row of dtDReceItem causes
                // ten calls.
                foreach (DataRow drDReceItem in dtDReceItem.Rows)
                {
                    //更新出真正付款方式
                    int iSNum = AppGlobal.StrToInt(drDReceItem["SNum"].ToString());
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_UpdateNew(iCommID, iSNum, strSearchUserCode);
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetail_UpdateNew(iCommID, iSNum, strSearchUserCode);

                    for (int i = 0; i <= 1; i++)
                    {
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_HSPR_FeesDailyRecePaidPrec_UpdateNew(iCommID, iSNum, i, strSearchUserCode);

                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetailPaidPrec_UpdateNew(iCommID, iSNum, i, strSearchUserCode);
                    }

                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceAdvance_UpdateNew(iCommID, iSNum, strSearchUserCode);
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetailAdvance_UpdateNew(iCommID, iSNum, strSearchUserCode);

                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_HSPR_FeesDailyRecePrec_UpdateNew(iCommID, iSNum, strSearchUserCode);

                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetailPrec_UpdateNew(iCommID, iSNum, strSearchUserCode);
                }

                //处理实收部分
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetail_PerSurplusUpdateNew(iCommID, strSearchUserCode);

                //处理实收(预付款)部分
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetailPaidPrec_PerSurplusUpdateNew(iCommID, strSearchUserCode);
                // The surplus passes run once, after the per-item loop, so they see the values
                // that loop has just written.
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetailAdvance_PerSurplusUpdateNew(iCommID, strSearchUserCode);
            }

            //详细(预交退款)  : DailyType = 2
            if (strRangeType == "" || strRangeType == "2")
            {
                // The refund rows are inserted first, then read back by the filter below, and each
                // one is then applied as a negative adjustment.
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetail_RefundInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);

                DataTable dtR = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetail_RefundFilter(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);

                foreach (DataRow dr in dtR.Rows)
                {
                    long iReceID = AppGlobal.StrToLong(dr["ReceID"].ToString());
                    long iRecdID = AppGlobal.StrToLong(dr["RecdID"].ToString());
                    int iDailyType = AppGlobal.StrToInt(dr["DailyType"].ToString());
                    int iSNum = AppGlobal.StrToInt(dr["SNum"].ToString());
                    // The amount is made negative whatever its stored sign: a ChargeAmount of 120
                    // or of -120 both give decPrice2 = -120.
                    decimal decPrice = System.Math.Abs(AppGlobal.StrToDec(dr["ChargeAmount"].ToString()));
                    decimal decPrice2 = 0 - decPrice;

                    // The same negative amount is applied to both the main table and the detail
                    // table, keyed by receipt, detail, type and SNum.
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_InsUpdate(iCommID, strSearchUserCode, iReceID, iDailyType, iSNum, decPrice2);
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetail_InsUpdate(iCommID, strSearchUserCode, iReceID, iRecdID, iDailyType, iSNum, decPrice2);
                }
                dtR.Dispose();

                // Repeats the insert, filter and negate steps for refunds that were offset against
                // prepayments.
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetail_RefundPrecInsert(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);

                DataTable dtRP = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetail_RefundPrecFilter(iCommID, strSearchUserCode, strUserCode, strChargeMode, iCustTypeID, iChargeTypeID, strStartDate.ToString(), strEndDate.ToString(), AppGlobal.KeyAll, iBuildSNum, iRegionSNum, iRoomState);
                foreach (DataRow dr in dtRP.Rows)
                {
                    long iReceID = AppGlobal.StrToLong(dr["ReceID"].ToString());
                    long iRecdID = AppGlobal.StrToLong(dr["RecdID"].ToString());
                    int iDailyType = AppGlobal.StrToInt(dr["DailyType"].ToString());
                    int iSNum = AppGlobal.StrToInt(dr["SNum"].ToString());
                    // As above, 35.5 or -35.5 becomes -35.5 before it is passed to both InsUpdate
                    // calls.
                    decimal decPrice = System.Math.Abs(AppGlobal.StrToDec(dr["ChargeAmount"].ToString()));
                    decimal decPrice2 = 0 - decPrice;

                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_InsUpdate(iCommID, strSearchUserCode, iReceID, iDailyType, iSNum, decPrice2);
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyReceDetail_InsUpdate(iCommID, strSearchUserCode, iReceID, iRecdID, iDailyType, iSNum, decPrice2);
                }
                dtRP.Dispose();
            }


            //更新主表有效数据(付款方式求和)
            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDailyRece_Update(iCommID, strSearchUserCode);

            //----------------------------------#结束统计#------------------------------------
            AppGlobal.Statist_Del(strStatistID);
        }


        /// <summary>
        /// Builds the clause for reading receipt rows. It always restricts to CommID and to the
        /// logged-in user (Bp.LoginUserCode) as SearchUserCode, then adds optional filters from the
        /// class members.
        /// </summary>
        private string GetReceSQL(string strSQL)
        {
            //得到查询SQL语句
            strSQL = "  and CommID = " + iCommID.ToString() + " and SearchUserCode = '" + EscapeSqlText(Bp.LoginUserCode) + "' ";

            //楼宇
            if (iBuildSNum != 0)
            {
                // A building or region SNum of 0 means no filter on that field.
                strSQL = strSQL + " and BuildSNum = " + iBuildSNum.ToString();
            }
            //组团
            if (iRegionSNum != 0)
            {
                strSQL = strSQL + " and RegionSNum = " + iRegionSNum.ToString();
            }

            //收款人
            if (strUserCode != AppGlobal.KeyAll && strUserCode != "")
            {
                // The collector and payment mode are filtered only when they are set and are not
                // the "all" key; their text is quote-escaped.
                strSQL = strSQL + " and UserCode = '" + EscapeSqlText(strUserCode) + "' ";
            }

            //收款方式
            if (strChargeMode != AppGlobal.KeyAll && strChargeMode != "")
            {
                strSQL = strSQL + " and ChargeMode = '" + EscapeSqlText(strChargeMode) + "' ";
            }

            // IsDel is compared by its text form, so only a value that prints as "0" selects rows
            // that are not deleted; any other value selects deleted rows. isnull counts a NULL
            // IsDelete as 0.
            if (IsDel .ToString ()== "0")
            {
                strSQL += " and isnull(IsDelete,0) = 0 ";
            }
            else
            {
                strSQL += " and isnull(IsDelete,0) = 1 ";
            }

            return strSQL;
        }

		

        /// <summary>
        /// 统计收费员交款日报
        /// </summary>
        private void GetTransferDaily()
        {
            //----------------------------------#计算统计#------------------------------------

            //加入统计表
            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesTransferDaily_Start(AppGlobal.StrToInt(Bp.LoginCommID), strUserCode, Bp.LoginUserCode, strStartDate, strEndDate);

            //处理加帐(包括作废、退费)
            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesTransferDaily_Process_1(AppGlobal.StrToInt(Bp.LoginCommID), strUserCode, Bp.LoginUserCode, 
                strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate);

            //处理转帐
            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesTransferDaily_Process_2(AppGlobal.StrToInt(Bp.LoginCommID), strUserCode, Bp.LoginUserCode, 
                strChargeMode, iCustTypeID, iChargeTypeID, strStartDate, strEndDate);

            //统计完成
            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesTransferDaily_End(AppGlobal.StrToInt(Bp.LoginCommID), strUserCode, Bp.LoginUserCode);
            //----------------------------------#结束统计#------------------------------------

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Returns "" for null and doubles each single quote, so "a'b" becomes "a''b" and stays
            // inside the '...' literal it is placed in.
            return value == null ? "" : value.Replace("'", "''");
        }


    }
}
