/*
 * Builds one run of a company fee statistic for the communities listed in strCommIDs. It registers
 * a run code, prepares cost and room lists under a fresh temporary code, then walks each community
 * through fixed steps: due, paid and advance-paid amounts, offset and waiver reversals, pre-paid
 * receipts, prepayment balances, a second balance pass, prepayment differences and a surplus. Each
 * step runs a filter procedure once per write-type code. It writes each returned row through
 * MultiInsUpdate, keyed by community (or 0 when gathered), write type, cost ID, standard ID, code
 * and amount suffix. A final update call ends the run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DBUtility;
using KernelDev;
using TWTools;
using DBComTables;
using DBComTables.Sys;
using DBComTables.Exa;
using System.Collections.Concurrent; 
using Newtonsoft.Json;

namespace Libraries
{
    public partial class MultiFeesColligateStatist : PubInfo
    {
        /// <summary>
        /// Takes no parameters and returns nothing. Its inputs come from instance fields such as
        /// strCommIDs, strCorpCostIDs, strRoomIDs, strUserCode, the two fee-due and two charge date
        /// strings, iIsGather, iListType, iFeesDateType and iIsPrec. Its results leave only through
        /// the twRule procedures. Progress goes to BaseRunProcProcess.Current before each query, so
        /// the shared iProcIndex counter must advance in step with the work done.
        /// </summary>
        private void GetMultiFeesCorpColligateSec()
        {
            // A new GUID is made on every call, so each run gets its own code. The same value is
            // handed to Statist_Del as the last statement, so the registration made next is
            // removed only when the method runs to its end.
            strStatCode = System.Guid.NewGuid().ToString();
            // Registers the run under the new code with iCorpID and strUserCode before any other
            // work starts. The statistic tables are not touched before this call.
            AppGlobal.Statist_Insert(strStatCode, iCorpID, 0, strUserCode, "公司综合统计");

            // strCommName is read from each community row. strProcDesc is rebuilt before every
            // progress update from the step name, the current write-type code and the current
            // amount suffix.
            string strCommName, strProcDesc;
            // iProcIndex is the progress position. It starts at 0 and is only ever increased
            // between steps, never reset, so it keeps counting across communities.
            int iProcIndex = 0;
            int iPropertyIndex = 0;
            int iWriteType = 0;
            // decValue is scratch space for the amount of the row being written. It is overwritten
            // before every write, including the commission writes that reuse it after the main
            // amount.
            decimal decValue;
            decValue = 0;

            // A second GUID, separate from the run code. It is passed with strTempUserCode to
            // InsCostID, InsRoomID and every filter procedure below, so the lists built here and
            // the later queries all use one code pair.
            string strTempCode = System.Guid.NewGuid().ToString();
            // The temporary user code is a copy of strUserCode. The delete call, the list builders
            // and every filter receive this copy, while every MultiInsUpdate write and the final
            // update receive strUserCode itself.
            string strTempUserCode = strUserCode;
            int iCommID = 0;
            int iType = 0;

            // These filter values are never assigned again after their declaration. Every filter
            // procedure therefore receives zero IDs, a zero date flag and empty ID and code lists.
            // Narrowing a query means setting them here, before the community loop.
            int iSubjectID = 0;
            long iFilterCorpStanID = 0, iFilterInAccountID = 0;
            int iFeesDate = 0;
            long iCommCostID = 0, iInAccountID2 = 0;
            string strFilterIDs = "", strFilterCodes = "";

            // iIsProperty is read from each row of the paid, offset, waiver and pre-paid receipt
            // results. It picks between a per-cost write (0) and adding the amount to a per-code
            // property total (any other value).
            int iIsProperty = 0;
            string strWriteType = "";
            // These IDs are read fresh from each result row before its writes. The same variables
            // are then cleared to 0 for summary and surplus writes, so a step must set them before
            // its first write.
            long iCorpCostID = 0, iCorpStanID = 0, iInAccountID = 0;
            int iAccountWay = 0, iSourceType = 0;
            // decLateFeeAmount is shared by all steps and is only set to zero where declared, in
            // the balance and advance-receipt steps, and by the rows that read a late fee.
            decimal decLateFeeAmount = 0, decOffsetLateFeeAmount = 0;
            // Holds the surplus for the community being processed. It is set to 0 before each
            // surplus query, so a community with no surplus row writes 0, not the previous
            // community's amount.
            decimal decSumSurplusAmount = 0;

            //刷新基础表
            BusinessRule.TWBusinRule twRule = new BusinessRule.TWBusinRule(SQLConnStr);

            // Runs before the cost and room lists are built and before any filter query, and
            // receives only the temporary user code, not the temporary code. Moving it after
            // InsCostID or InsRoomID would change what those calls leave behind for the queries.
            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiDeleteMain(strTempUserCode);

            //先将全公司单位成本 插入公式中去  再处理小区相关的单位成本
            InsCostID(strCommIDs, strCorpCostIDs, strTempUserCode, strTempCode, SQLConnStr);
            // Builds the room list under the same temporary user code and temporary code as the
            // cost list. The community loop needs it to already be in place when its filter
            // procedures run.
            AppGlobal.InsRoomID(strRoomIDs, strTempUserCode, strTempCode, SQLConnStr);
            
            // Base condition for the community query. Only rows with IsDelete = 0 are loaded,
            // whether or not a community list was given.
            string strSQLEx = " and IsDelete = 0 ";
            // An empty strCommIDs adds no CommID condition, so every row with IsDelete = 0 is
            // loaded. A null value passes this test, becomes "" through the ?? below, parses to
            // nothing and yields "in (0)".
            if (strCommIDs != "")
            {
                List<string> lstCommIDs = new List<string>();
                // Each comma-separated token is trimmed of spaces and then of single quotes before
                // parsing. For example, "'12', 7,abc" keeps 12 and 7 and drops abc, and the list
                // becomes "12,7".
                foreach (string strID in (strCommIDs ?? "").Split(','))
                {
                    long lCommID;
                    // Only tokens that parse as a long are kept. Each kept value is re-emitted
                    // with long.ToString(), so nothing but digits and an optional minus sign
                    // reaches the SQL text.
                    if (long.TryParse(strID.Trim().Trim('\''), out lCommID))
                    {
                        lstCommIDs.Add(lCommID.ToString());
                    }
                }
                // When no token parses, the list becomes "0". For example, "x,y" gives " and
                // IsDelete = 0  and CommID in (0) ", which selects only a community whose ID is 0.
                strSQLEx = strSQLEx + " and CommID in (" + (lstCommIDs.Count > 0 ? string.Join(",", lstCommIDs) : "0") + ") ";
            }

            System.Data.DataTable dt;

            // The condition travels through the SQLEx property of the table object, which is
            // passed by reference to the community filter. The returned table drives the main
            // loop, one pass per row.
            TbHSPRCommunity tb = new TbHSPRCommunity();
            tb.SQLEx = strSQLEx;
            dt = twRule.HSPR_Community_Base_Filter(ref tb);

            //写入统计表
            int iTotalIndex = dt.Rows.Count * 11 + 1;
            decimal decTotal = Convert.ToDecimal(iTotalIndex);

            //应收处理
            decimal decDueAmount = 0;
            decimal decOffsetDueAmount = 0;
            decimal decWaivDueAmount = 0;
            string strPaidAmount;
            // One full pass per community. Every filter below receives this community's iCommID,
            // while the key written with each row comes from the row itself or is 0 when
            // gathering.
            foreach (DataRow drComm in dt.Rows)
            {
                //小区处理
                iCommID = AppGlobal.StrToInt(drComm["CommID"].ToString());
                strCommName = drComm["CommName"].ToString();

                // The due step runs three codes, all under the "_DueAmount" suffix. Neither the
                // codes nor the suffix are changed inside this loop.
                string[] strWriteTypes1 = { "Fe", "Fef", "Fab" };
                iWriteType = 0;
                strPaidAmount = "_DueAmount";
                foreach (string strType in strWriteTypes1)
                {
                    strWriteType = strType;
                    strProcDesc = "MultiDueFilter[" + strWriteType + strPaidAmount + "]";
                    // iProcIndex is not increased inside this loop, so all three due codes report
                    // the same position. It moves on only once the whole due step is done.
                    BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);

                    iWriteType = 0;
                    // Of all the filter procedures here, only this one is passed strRoomStates.
                    // The paid, offset, waiver and balance filters do not receive it.
                    DataTable dtDueFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiDueFilter(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes
                            , strRoomStates, iListType, iFeesDateType, strWriteType, strTempUserCode, strTempCode);

                    // Due rows have no IsProperty branch: every row is written against its own
                    // CorpCostID and CorpStanID, with write type 0.
                    foreach (DataRow drDueFilter in dtDueFilter.Rows)
                    {
                        //判断是否按小区生成统计
                        if (iIsGather == 0)
                        {
                            iType = AppGlobal.StrToInt(drDueFilter["CommID"].ToString());
                        }
                        else
                        {
                            iType = 0;//公司合计 部门统计
                        }

                        iCorpCostID = AppGlobal.StrToLong(drDueFilter["CorpCostID"].ToString());
                        iCorpStanID = AppGlobal.StrToLong(drDueFilter["CorpStanID"].ToString());

                        // SumDueAmount is written under the current code with the "_DueAmount"
                        // suffix. For example, code "Fef" gives the pair "Fef" and "_DueAmount".
                        decValue = AppGlobal.StrToDec(drDueFilter["SumDueAmount"].ToString());
                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                        , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                        , strWriteType, strPaidAmount, decValue);

                        // A nonzero CommisionCostID triggers a second write. It puts that ID in
                        // the cost slot, uses 0 as the standard ID, and writes SumCommissDueAmount
                        // from the same row under the same code and suffix.
                        iInAccountID = AppGlobal.StrToLong(drDueFilter["CommisionCostID"].ToString());
                        if (iInAccountID != 0)
                        {
                            //Value1
                            decValue = AppGlobal.StrToDec(drDueFilter["SumCommissDueAmount"].ToString());//委托收费金额
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                            , strWriteType, strPaidAmount, decValue);
                        }
                    }
                    // Each result table is disposed as soon as its rows have been written. The
                    // next code then gets a new table from its own query.
                    dtDueFilter.Dispose();
                }
                // Advances progress once after all three due codes. The paid step below reports
                // one position higher.
                iProcIndex++;

                // Eight codes, each run through a paid query, a property summary write and an
                // advance-paid query, all under the "_PaidAmount" suffix.
                string[] strWriteTypes = { "Fe_Ccd", "Fef_Ccd", "Fab_Ccd", "Fab_Cc", "Fe_Ced", "Feb_Ced", "Fe_Ce" ,"Feb_Ce" };
                iWriteType = 0;
                strPaidAmount = "_PaidAmount";
                foreach (string strType in strWriteTypes)
                {
                    strWriteType = strType;


                    strProcDesc = "MultiPaidFilter[" + strWriteType + strPaidAmount + "]";
                    BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);

                    // Set back to 0 at the start of each code because the summary write at the end
                    // of the previous code left it at 2.
                    iWriteType = 0;
                    //应收已收
                    DataTable dtPaidFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPaidFilter(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                            , strWriteType, strTempUserCode, strTempCode);
                    // Rows with IsProperty 0 are written per cost and standard. All other rows are
                    // only summed into decDueAmount for the write type 2 summary after the loop.
                    foreach (DataRow drPaidFilter in dtPaidFilter.Rows)
                    {
                        iIsProperty = AppGlobal.StrToInt(drPaidFilter["IsProperty"].ToString());
                        if (iIsProperty == 0)
                        {
                            //Paid收费
                            if (iIsGather == 0)
                            {
                                iType = AppGlobal.StrToInt(drPaidFilter["CommID"].ToString());
                            }
                            else
                            {
                                iType = 0;//公司合计 部门统计
                            }
                            iCorpCostID = AppGlobal.StrToLong(drPaidFilter["CorpCostID"].ToString());
                            iCorpStanID = AppGlobal.StrToLong(drPaidFilter["CorpStanID"].ToString());
                            //Value1
                            decValue = AppGlobal.StrToDec(drPaidFilter["SumPaidAmount"].ToString());
                            // The amount is written with write type 0 against the row's cost and
                            // standard IDs.
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                            , strWriteType, strPaidAmount, decValue);

                            //Value2
                            decLateFeeAmount = AppGlobal.StrToDec(drPaidFilter["SumLateFeeAmount"].ToString());
                            // The late fee goes out as a separate write with write type 1 and both
                            // IDs 0. Late fees are therefore keyed only by community, code and
                            // suffix, not by cost or standard.
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, 1, 0, 0
                                            , strWriteType, strPaidAmount, decLateFeeAmount);

                            // For rows with a commission cost, the commission amount goes under
                            // that ID with write type 0. The commission late fee goes as another
                            // write type 1 row with zero IDs.
                            iInAccountID = AppGlobal.StrToLong(drPaidFilter["CommisionCostID"].ToString());
                            if (iInAccountID != 0)
                            {
                                //Value1
                                decValue = AppGlobal.StrToDec(drPaidFilter["SumCommissPaidAmount"].ToString());//委托收费金额
                                decLateFeeAmount = AppGlobal.StrToDec(drPaidFilter["SumCommissLateFeeAmount"].ToString());//委托收费滞纳金
                                twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                                , strWriteType, strPaidAmount, decValue);
                                //Value2
                                twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                , strChargeDate1, strChargeDate2, 1, 0, 0
                                                , strWriteType, strPaidAmount, decLateFeeAmount);
                            }
                        }
                        else
                        {
                            // Property rows are not written one by one. For example, two rows
                            // paying 100 and 50, one of them with a commission amount of 20, add
                            // up to decDueAmount = 170.
                            decValue = AppGlobal.StrToDec(drPaidFilter["SumPaidAmount"].ToString());
                            decDueAmount += decValue;

                            iInAccountID = AppGlobal.StrToLong(drPaidFilter["CommisionCostID"].ToString());
                            if (iInAccountID != 0)
                            {
                                decValue = AppGlobal.StrToDec(drPaidFilter["SumCommissPaidAmount"].ToString());
                                decDueAmount += decValue;
                            }
                        }
                    }
                    dtPaidFilter.Dispose();

                    // The property total is written once per code with write type 2 and zero cost
                    // and standard IDs. That keeps it apart from the per-cost rows of the same
                    // code and suffix.
                    iWriteType = 2;
                    iCorpCostID = 0;
                    iCorpStanID = 0;
                    // decDueAmount is set to zero after each summary write, so the value written
                    // here includes only the property rows of this write type.
                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                            , strWriteType, strPaidAmount, decDueAmount);
                    decDueAmount = 0;

                    // The advance-paid query runs for the same code and suffix right after the
                    // property summary, so its rows share the "_PaidAmount" key with the paid
                    // rows.
                    strProcDesc = "MultiAdvancePaidFilter[" + strWriteType + strPaidAmount + "]";
                    BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);

                    // Must be set back to 0 here. Without it the advance-paid rows would be
                    // written with the 2 left by the summary write.
                    iWriteType = 0;
                    //预交收费
                    DataTable dtPaidFilter2 = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiAdvancePaidFilter(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                            , strWriteType, strTempUserCode, strTempCode);
                    // Advance-paid rows have no IsProperty check. Each row is written per cost and
                    // standard together with a write type 1 late-fee row, like the non-property
                    // paid rows.
                    foreach (DataRow drPaidFilter2 in dtPaidFilter2.Rows)
                    {
                        if (iIsGather == 0)
                        {
                            iType = AppGlobal.StrToInt(drPaidFilter2["CommID"].ToString());
                        }
                        else
                        {
                            iType = 0;//公司合计 部门统计
                        }
                        iCorpCostID = AppGlobal.StrToLong(drPaidFilter2["CorpCostID"].ToString());
                        iCorpStanID = AppGlobal.StrToLong(drPaidFilter2["CorpStanID"].ToString());
                        //Value1
                        decValue = AppGlobal.StrToDec(drPaidFilter2["SumPaidAmount"].ToString());
                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                        , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                        , strWriteType, strPaidAmount, decValue);
                        //Value2
                        decLateFeeAmount = AppGlobal.StrToDec(drPaidFilter2["SumLateFeeAmount"].ToString());
                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                        , strChargeDate1, strChargeDate2, 1, 0, 0
                                        , strWriteType, strPaidAmount, decLateFeeAmount);

                        // Same commission pattern as the paid rows: the commission amount goes
                        // under the commission cost ID with standard 0, and its late fee goes as a
                        // write type 1 row with zero IDs.
                        iInAccountID = AppGlobal.StrToLong(drPaidFilter2["CommisionCostID"].ToString());
                        if (iInAccountID != 0)
                        {
                            decValue = AppGlobal.StrToDec(drPaidFilter2["SumCommissPaidAmount"].ToString());//委托收费金额
                            decLateFeeAmount = AppGlobal.StrToDec(drPaidFilter2["SumCommissLateFeeAmount"].ToString());//委托收费滞纳金
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                            , strWriteType, strPaidAmount, decValue);
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                , strChargeDate1, strChargeDate2, 1, 0, 0
                                , strWriteType, strPaidAmount, decLateFeeAmount);
                        }
                    }
                    dtPaidFilter2.Dispose();
                }
                // Advances progress once after all eight paid codes. The offset and waiver steps
                // that follow report from here.
                iProcIndex++;


                //冲应收 按月份进行差异化统计   冲预存收 不需要进行差异化统计 所以Value1被冲预收款金额的年月日统计
                for (int j = 0; j <= 1; j++)
                {
                    int iPropertyIndex2 = j;//0——非物业预存收入 1——物业预存收入

                    // The same eight codes as the paid step, now under the "_PrecAmount" suffix.
                    // Each code runs an offset query, an offset-delete query and one write type 2
                    // summary.
                    string[] strWriteTypes4 = { "Fe_Ccd", "Fef_Ccd", "Fab_Ccd", "Fab_Cc", "Fe_Ced", "Feb_Ced", "Fe_Ce" ,"Feb_Ce" };
                    iWriteType = 0;
                    strPaidAmount = "_PrecAmount";
                    foreach (string strType in strWriteTypes4)
                    {
                        strWriteType = strType;

                        strProcDesc = "MultiPrecOffsetFilter[" + strWriteType + strPaidAmount + "]";
                        BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);

                        // Set back to 0 for each code, since the summary write at the end of the
                        // previous code set it to 2.
                        iWriteType = 0;
                        //多次反冲
                        DataTable dtOffsetFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPrecOffsetFilter(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex2);
                        // Rows with IsProperty 0 are written per cost. Other rows add their offset
                        // amount and any commission offset amount into decOffsetDueAmount.
                        foreach (DataRow drOffsetFilter in dtOffsetFilter.Rows)
                        {
                            iIsProperty = AppGlobal.StrToInt(drOffsetFilter["IsProperty"].ToString());
                            if (iIsProperty == 0)
                            {
                                if (iIsGather == 0)
                                {
                                    iType = AppGlobal.StrToInt(drOffsetFilter["CommID"].ToString());
                                }
                                else
                                {
                                    iType = 0;//公司合计 部门统计
                                }
                                iCorpCostID = AppGlobal.StrToLong(drOffsetFilter["CorpCostID"].ToString());
                                iCorpStanID = AppGlobal.StrToLong(drOffsetFilter["CorpStanID"].ToString());
                                //Value1
                                decValue = AppGlobal.StrToDec(drOffsetFilter["SumOffsetAmount"].ToString());
                                decOffsetLateFeeAmount = AppGlobal.StrToDec(drOffsetFilter["SumOffsetLateFeeAmount"].ToString());
                                // IsAutoPrec picks the suffix. With 0, the amount and late fee go
                                // under "_PrecAmount". With 1, they go under "_PrecPayOffAmount".
                                // With any other value, nothing is written for the row, though its
                                // commission amounts can still be.
                                int iIsAutoPrec = AppGlobal.StrToInt(drOffsetFilter["IsAutoPrec"].ToString()); ;

                                if (iIsAutoPrec == 0)
                                {

                                    // Amount with write type 0 against cost and standard, followed
                                    // by the late fee as a write type 1 row with zero IDs, both
                                    // under the current code.
                                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                                            , strWriteType, strPaidAmount, decValue);
                                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                            , strChargeDate1, strChargeDate2, 1, 0, 0
                                                            , strWriteType, strPaidAmount, decOffsetLateFeeAmount);
                                }

                                if (iIsAutoPrec == 1)
                                {

                                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                                            , strWriteType, "_PrecPayOffAmount", decValue);
                                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                            , strChargeDate1, strChargeDate2, 1, 0, 0
                                                            , strWriteType, "_PrecPayOffAmount", decOffsetLateFeeAmount);
                                }

                                // The commission write uses the same IsAutoPrec choice as the main
                                // amount, read again from the same row, with the commission ID in
                                // the cost slot and standard 0.
                                iInAccountID = AppGlobal.StrToLong(drOffsetFilter["CommisionCostID"].ToString());
                                if (iInAccountID != 0)
                                {
                                    //Value1
                                    decValue = AppGlobal.StrToDec(drOffsetFilter["SumCommissOffsetAmount"].ToString());
                                    decOffsetLateFeeAmount = AppGlobal.StrToDec(drOffsetFilter["SumCommissOffsetLateFeeAmount"].ToString());

                                    iIsAutoPrec = AppGlobal.StrToInt(drOffsetFilter["IsAutoPrec"].ToString()); ;

                                    if (iIsAutoPrec == 0)
                                    {
                                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                                , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                                                , strWriteType, strPaidAmount, decValue);
                                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                                , strChargeDate1, strChargeDate2, 1, 0, 0
                                                                , strWriteType, strPaidAmount, decOffsetLateFeeAmount);
                                    }

                                    if (iIsAutoPrec == 1)
                                    {
                                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                                , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                                                , strWriteType, "_PrecPayOffAmount", decValue);
                                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                                , strChargeDate1, strChargeDate2, 1, 0, 0
                                                                , strWriteType, "_PrecPayOffAmount", decOffsetLateFeeAmount);
                                    }
                                }
                            }
                            else
                            {
                                // Property offsets are only summed here. The commission offset is
                                // added when the row has a commission cost, and the whole total is
                                // written once after the delete query.
                                decValue = AppGlobal.StrToDec(drOffsetFilter["SumOffsetAmount"].ToString());
                                decOffsetDueAmount += decValue;

                                iInAccountID = AppGlobal.StrToLong(drOffsetFilter["CommisionCostID"].ToString());
                                if (iInAccountID != 0)
                                {
                                    decValue = AppGlobal.StrToDec(drOffsetFilter["SumCommissOffsetAmount"].ToString());
                                    decOffsetDueAmount += decValue;
                                }
                            }
                        }
                        dtOffsetFilter.Dispose();

                        // The delete query runs for the same code and property index, and its rows
                        // are written under the same suffix as the offsets. Their amounts are
                        // negated, so each deleted offset cancels the one already written.
                        strProcDesc = "MultiPrecOffsetDelFilter[" + strWriteType + strPaidAmount + "]";
                        BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);

                        // Still 0 from the start of this code; it is set again because the summary
                        // write type 2 comes only after this query.
                        iWriteType = 0;
                        //多次反冲删除
                        DataTable dtOffsetDelFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPrecOffsetDelFilter(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex2);
                        foreach (DataRow drOffsetFilter in dtOffsetDelFilter.Rows)
                        {
                            iIsProperty = AppGlobal.StrToInt(drOffsetFilter["IsProperty"].ToString());
                            if (iIsProperty == 0)
                            {
                                if (iIsGather == 0)
                                {
                                    iType = AppGlobal.StrToInt(drOffsetFilter["CommID"].ToString());
                                }
                                else
                                {
                                    iType = 0;//公司合计 部门统计
                                }
                                iCorpCostID = AppGlobal.StrToLong(drOffsetFilter["CorpCostID"].ToString());
                                iCorpStanID = AppGlobal.StrToLong(drOffsetFilter["CorpStanID"].ToString());
                                //Value1
                                decValue = 0 - AppGlobal.StrToDec(drOffsetFilter["SumOffsetAmount"].ToString());
                                decOffsetLateFeeAmount = AppGlobal.StrToDec(drOffsetFilter["SumOffsetLateFeeAmount"].ToString());

                                // The delete path applies the same IsAutoPrec rule: 0 writes under
                                // "_PrecAmount", 1 under "_PrecPayOffAmount", and other values
                                // write nothing for this row.
                                int iIsAutoPrec = AppGlobal.StrToInt(drOffsetFilter["IsAutoPrec"].ToString()); ;
                                if (iIsAutoPrec == 0)
                                {
                                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                                            , strWriteType, strPaidAmount, decValue);
                                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                            , strChargeDate1, strChargeDate2, 1, 0, 0
                                                            , strWriteType, strPaidAmount, decOffsetLateFeeAmount);
                                }
                                if (iIsAutoPrec == 1)
                                {
                                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                                            , strWriteType, "_PrecPayOffAmount", decValue);
                                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                            , strChargeDate1, strChargeDate2, 1, 0, 0
                                                            , strWriteType, "_PrecPayOffAmount", decOffsetLateFeeAmount);
                                }

                                iInAccountID = AppGlobal.StrToLong(drOffsetFilter["CommisionCostID"].ToString());
                                if (iInAccountID != 0)
                                {
                                    //Value1
                                    decValue = 0 - AppGlobal.StrToDec(drOffsetFilter["SumCommissOffsetAmount"].ToString());
                                    decOffsetLateFeeAmount = AppGlobal.StrToDec(drOffsetFilter["SumCommissOffsetLateFeeAmount"].ToString());

                                    if (iIsAutoPrec == 0)
                                    {
                                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                                , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                                                , strWriteType, strPaidAmount, decValue);
                                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                                , strChargeDate1, strChargeDate2, 1, 0, 0
                                                                , strWriteType, strPaidAmount, decOffsetLateFeeAmount);
                                    }
                                    if (iIsAutoPrec == 1)
                                    {
                                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                                , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                                                , strWriteType, "_PrecPayOffAmount", decValue);
                                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                                , strChargeDate1, strChargeDate2, 1, 0, 0
                                                                , strWriteType, "_PrecPayOffAmount", decOffsetLateFeeAmount);
                                    }
                                }
                            }
                            else
                            {
                                // Negated property amounts go into the same total as the offsets
                                // above. For example, property offsets of 200 and 50 with a delete
                                // of 50 give decOffsetDueAmount = 200 + 50 - 50 = 200.
                                decValue = 0 - AppGlobal.StrToDec(drOffsetFilter["SumOffsetAmount"].ToString());
                                decOffsetDueAmount += decValue;

                                iInAccountID = AppGlobal.StrToLong(drOffsetFilter["CommisionCostID"].ToString());
                                if (iInAccountID != 0)
                                {
                                    decValue = 0 - AppGlobal.StrToDec(drOffsetFilter["SumCommissOffsetAmount"].ToString());
                                    decOffsetDueAmount += decValue;
                                }
                            }
                        }
                        dtOffsetDelFilter.Dispose();

                        // The net property offset for this code is written with write type 2 and
                        // zero IDs, and the total is then set back to 0 so the next code starts
                        // clean.
                        iWriteType = 2;
                        iCorpCostID = 0;
                        iCorpStanID = 0;
                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                                , strWriteType, strPaidAmount, decOffsetDueAmount);
                        decOffsetDueAmount = 0;
                    }
                    // Advances progress after the offset step, once in each of the two passes.
                    iProcIndex++;


                    //冲预存收
                    string[] strWriteTypes5 = { "Fe_Ccd", "Fef_Ccd", "Fab_Ccd", "Fab_Cc", "Fe_Ced", "Feb_Ced", "Fe_Ce","Feb_Ce" };
                    iWriteType = 0;
                    strPaidAmount = "_WaivAmount";
                    foreach (string strType in strWriteTypes5)
                    {
                        strWriteType = strType;

                        strProcDesc = "MultiWaivOffsetFilter[" + strWriteType + strPaidAmount + "]";
                        BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);

                        // Set back to 0 for each code after the previous code's summary left it at
                        // 2.
                        iWriteType = 0;
                        //冲预存收指减免
                        DataTable dtOffsetFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiWaivOffsetFilter(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex2);
                        // Waiver rows read no late fee and have no IsAutoPrec choice. Only the
                        // amount, and the commission amount when present, is written with write
                        // type 0.
                        foreach (DataRow drOffsetFilter in dtOffsetFilter.Rows)
                        {
                            iIsProperty = AppGlobal.StrToInt(drOffsetFilter["IsProperty"].ToString());
                            if (iIsProperty == 0)
                            {
                                if (iIsGather == 0)
                                {
                                    iType = AppGlobal.StrToInt(drOffsetFilter["CommID"].ToString());
                                }
                                else
                                {
                                    iType = 0;//公司合计 部门统计
                                }
                                iCorpCostID = AppGlobal.StrToLong(drOffsetFilter["CorpCostID"].ToString());
                                iCorpStanID = AppGlobal.StrToLong(drOffsetFilter["CorpStanID"].ToString());
                                //Value1
                                decValue = AppGlobal.StrToDec(drOffsetFilter["SumOffsetAmount"].ToString());
                                twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                        , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                                        , strWriteType, strPaidAmount, decValue);

                                iInAccountID = AppGlobal.StrToLong(drOffsetFilter["CommisionCostID"].ToString());
                                if (iInAccountID != 0)
                                {
                                    //Value1
                                    decValue = AppGlobal.StrToDec(drOffsetFilter["SumCommissOffsetAmount"].ToString());
                                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                            , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                                            , strWriteType, strPaidAmount, decValue);
                                }
                            }
                            else
                            {
                                // Property waiver rows are summed into decWaivDueAmount, including
                                // the commission waiver amount when the row has a commission cost.
                                decValue = AppGlobal.StrToDec(drOffsetFilter["SumOffsetAmount"].ToString());
                                decWaivDueAmount += decValue;

                                iInAccountID = AppGlobal.StrToLong(drOffsetFilter["CommisionCostID"].ToString());
                                if (iInAccountID != 0)
                                {
                                    decValue = AppGlobal.StrToDec(drOffsetFilter["SumCommissOffsetAmount"].ToString());
                                    decWaivDueAmount += decValue;
                                }
                            }
                        }
                        dtOffsetFilter.Dispose();

                        strProcDesc = "MultiWaivOffsetDelFilter[" + strWriteType + strPaidAmount + "]";
                        BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);

                        // The waiver-delete query uses the same code and property index as the
                        // waiver query above. Its amounts are negated so they subtract from the
                        // waivers.
                        iWriteType = 0;
                        //反冲删除指减免
                        DataTable dtOffsetDelFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiWaivOffsetDelFilter(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex2);
                        foreach (DataRow drOffsetFilter in dtOffsetDelFilter.Rows)
                        {
                            iIsProperty = AppGlobal.StrToInt(drOffsetFilter["IsProperty"].ToString());
                            if (iIsProperty == 0)
                            {
                                if (iIsGather == 0)
                                {
                                    iType = AppGlobal.StrToInt(drOffsetFilter["CommID"].ToString());
                                }
                                else
                                {
                                    iType = 0;//公司合计 部门统计
                                }
                                iCorpCostID = AppGlobal.StrToLong(drOffsetFilter["CorpCostID"].ToString());
                                iCorpStanID = AppGlobal.StrToLong(drOffsetFilter["CorpStanID"].ToString());
                                //Value1
                                decValue = 0 - AppGlobal.StrToDec(drOffsetFilter["SumOffsetAmount"].ToString());

                                twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                        , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                                        , strWriteType, strPaidAmount, decValue);

                                iInAccountID = AppGlobal.StrToLong(drOffsetFilter["CommisionCostID"].ToString());
                                if (iInAccountID != 0)
                                {
                                    //Value1
                                    decValue = 0 - AppGlobal.StrToDec(drOffsetFilter["SumCommissOffsetAmount"].ToString());
                                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                            , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                                            , strWriteType, strPaidAmount, decValue);
                                }
                            }
                            else
                            {
                                // Negated property amounts reduce the same total. Waivers of 40
                                // and a delete of 10 give decWaivDueAmount = 30.
                                decValue = 0 - AppGlobal.StrToDec(drOffsetFilter["SumOffsetAmount"].ToString());
                                decWaivDueAmount += decValue;

                                iInAccountID = AppGlobal.StrToLong(drOffsetFilter["CommisionCostID"].ToString());
                                if (iInAccountID != 0)
                                {
                                    decValue = 0 - AppGlobal.StrToDec(drOffsetFilter["SumCommissOffsetAmount"].ToString());
                                    decWaivDueAmount += decValue;
                                }
                            }
                        }
                        dtOffsetDelFilter.Dispose();

                        // The net property waiver for the code is written with write type 2 and
                        // zero IDs, and the total is then cleared for the next code.
                        iWriteType = 2;
                        iCorpCostID = 0;
                        iCorpStanID = 0;
                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                                , strWriteType, strPaidAmount, decWaivDueAmount);
                        decWaivDueAmount = 0;
                    }
                    iProcIndex++;


                    iProcIndex++;

                    // Pre-paid receipts cover only two codes, under the "_PrecPaidAmount" suffix.
                    // This step has no delete query and no summary write.
                    string[] strWriteTypes6 = { "Fab_Ccd", "Feb_Ced" };
                    iWriteType = 0;
                    strPaidAmount = "_PrecPaidAmount";
                    foreach (string strType in strWriteTypes6)
                    {
                        strWriteType = strType;

                        strProcDesc = "MultiPrecReceFilter[" + strWriteType + strPaidAmount + "]";
                        DataTable dtPrecReceFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPrecReceFilter(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex2);
                        // Only rows with IsProperty 0 are written. Rows with any other value are
                        // neither written nor summed in this step.
                        foreach (DataRow drPrecReceFilter in dtPrecReceFilter.Rows)
                        {
                            iIsProperty = AppGlobal.StrToInt(drPrecReceFilter["IsProperty"].ToString());
                            if (iIsProperty == 0)
                            {
                                if (iIsGather == 0)
                                {
                                    iType = AppGlobal.StrToInt(drPrecReceFilter["CommID"].ToString());
                                }
                                else
                                {
                                    iType = 0;//公司合计 部门统计
                                }
                                iCorpCostID = AppGlobal.StrToLong(drPrecReceFilter["CorpCostID"].ToString());
                                iCorpStanID = AppGlobal.StrToLong(drPrecReceFilter["CorpStanID"].ToString());
                                //Value1
                                decValue = AppGlobal.StrToDec(drPrecReceFilter["SumPaidAmount"].ToString());
                                twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                                , strWriteType, strPaidAmount, decValue);

                                // The row does not read a late fee column here, so the late fee
                                // is set to zero.
                                decLateFeeAmount = 0;
                                twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                        , strChargeDate1, strChargeDate2, 1, 0, 0
                                                        , strWriteType, strPaidAmount, decLateFeeAmount);

                                // The commission amount is written under the commission cost ID,
                                // followed by a zero late fee as a write type 1 row.
                                iInAccountID = AppGlobal.StrToLong(drPrecReceFilter["CommisionCostID"].ToString());
                                if (iInAccountID != 0)
                                {
                                    //Value1
                                    decValue = AppGlobal.StrToDec(drPrecReceFilter["SumCommissPaidAmount"].ToString());
                                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                            , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                                            , strWriteType, strPaidAmount, decValue);

                                    twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                            , strChargeDate1, strChargeDate2, 1, 0, 0
                                                            , strWriteType, strPaidAmount, decLateFeeAmount);
                                }
                            }
                        }
                        dtPrecReceFilter.Dispose();
                    }
                    // Advances progress after the pre-paid receipt step, at the end of each of the
                    // two passes.
                    iProcIndex++;
                }

                //预存余额
                iWriteType = 0;
                iCorpStanID = 0;
                strPaidAmount = "_PrecPayAmount";
                for (int j = 0; j <= 1; j++)
                {
                    iPropertyIndex = j;//0——非物业预存收入 1——物业预存收入 全公司的统计走余额表

                    #region 总统计
                    // The "Now" total is queried and written once per pass under "_PrecPayAmount",
                    // before the per-code queries.
                    strWriteType = "Now";
                    strProcDesc = "MultiPayPrecAccountStat[" + strWriteType + strPaidAmount + "]";
                    BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);
                    DataTable dtPayPrecFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecAccountStat(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                        , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                        , strWriteType, strTempUserCode, strTempCode, iPropertyIndex);

                    // All rows are written with no IsProperty branch. The suffix is
                    // "_PrecPayAmount" and the write type stays 0 throughout this step.
                    foreach (DataRow drPayPrecFilter in dtPayPrecFilter.Rows)
                    {
                        if (iIsGather == 0)
                        {
                            iType = AppGlobal.StrToInt(drPayPrecFilter["CommID"].ToString());
                        }
                        else
                        {
                            iType = 0;//公司合计 部门统计
                        }
                        iCorpCostID = AppGlobal.StrToLong(drPayPrecFilter["CorpCostID"].ToString());
                        iCorpStanID = AppGlobal.StrToLong(drPayPrecFilter["CorpStanID"].ToString());
                        //Value1
                        decValue = AppGlobal.StrToDec(drPayPrecFilter["SumPaidAmount"].ToString());
                        decLateFeeAmount = 0;
                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                        , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                        , strWriteType, strPaidAmount, decValue);

                        iInAccountID = AppGlobal.StrToLong(drPayPrecFilter["CommisionCostID"].ToString());
                        // Rows without a cost ID never get a commission write, even if they carry
                        // a commission cost. For example, CorpCostID 0 with CommisionCostID 9
                        // writes only the main amount.
                        if (iCorpCostID == 0)
                        {
                            iInAccountID = 0;
                        }
                        if (iInAccountID != 0)
                        {
                            //Value1
                            decValue = AppGlobal.StrToDec(drPayPrecFilter["SumCommissPaidAmount"].ToString());//委托支出金额
                            decLateFeeAmount = 0;
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                            , strWriteType, strPaidAmount, decValue);
                        }
                    }
                    dtPayPrecFilter.Dispose();
                    #endregion

                    #region 预交
                    // Three codes. For each one the paid and refund rows go under
                    // "_PrecPayAmount", and the offset and offset-delete rows go under
                    // "_OffsetPayAmount".
                    string[] strWriteTypes7 = { "Ccd", "Cd", "Ced" };
                    foreach (string strType in strWriteTypes7)
                    {
                        strWriteType = strType;
                        // Reset at the top of each code because the offset queries of the previous
                        // code left the suffix at "_OffsetPayAmount".
                        strPaidAmount = "_PrecPayAmount";

                        strProcDesc = "MultiPayPrecPaidStat[" + strWriteType + strPaidAmount + "]";
                        BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);
                        DataTable dtPayPrecPaidFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecPaidStat(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex);

                        foreach (DataRow drPayPrecPaidFilter in dtPayPrecPaidFilter.Rows)
                        {
                            if (iIsGather == 0)
                            {
                                iType = AppGlobal.StrToInt(drPayPrecPaidFilter["CommID"].ToString());
                            }
                            else
                            {
                                iType = 0;//公司合计 部门统计
                            }
                            iCorpCostID = AppGlobal.StrToLong(drPayPrecPaidFilter["CorpCostID"].ToString());
                            iCorpStanID = AppGlobal.StrToLong(drPayPrecPaidFilter["CorpStanID"].ToString());
                            //Value1
                            decValue = AppGlobal.StrToDec(drPayPrecPaidFilter["SumPaidAmount"].ToString());
                            decLateFeeAmount = 0;
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                            , strWriteType, strPaidAmount, decValue);

                            iInAccountID = AppGlobal.StrToLong(drPayPrecPaidFilter["CommisionCostID"].ToString());
                            if (iCorpCostID == 0)
                            {
                                iInAccountID = 0;
                            }
                            if (iInAccountID != 0)
                            {
                                //Value1
                                decValue = AppGlobal.StrToDec(drPayPrecPaidFilter["SumCommissPaidAmount"].ToString());//委托支出金额
                                decLateFeeAmount = 0;
                                twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                                , strWriteType, strPaidAmount, decValue);
                            }
                        }
                        dtPayPrecPaidFilter.Dispose();

                        strPaidAmount = "_PrecPayAmount";
                        strProcDesc = "MultiPayPrecRefundStat[" + strWriteType + strPaidAmount + "]";
                        BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);
                        // Refund rows are written with the sign they come with, under the same
                        // suffix as the paid rows, with no negation in this step.
                        DataTable dtPayPrecRefundFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecRefundStat(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex);

                        foreach (DataRow drPayPrecRefundFilter in dtPayPrecRefundFilter.Rows)
                        {
                            if (iIsGather == 0)
                            {
                                iType = AppGlobal.StrToInt(drPayPrecRefundFilter["CommID"].ToString());
                            }
                            else
                            {
                                iType = 0;//公司合计 部门统计
                            }
                            iCorpCostID = AppGlobal.StrToLong(drPayPrecRefundFilter["CorpCostID"].ToString());
                            iCorpStanID = AppGlobal.StrToLong(drPayPrecRefundFilter["CorpStanID"].ToString());
                            //Value1
                            decValue = AppGlobal.StrToDec(drPayPrecRefundFilter["SumPaidAmount"].ToString());
                            decLateFeeAmount = 0;
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                            , strWriteType, strPaidAmount, decValue);

                            iInAccountID = AppGlobal.StrToLong(drPayPrecRefundFilter["CommisionCostID"].ToString());
                            if (iCorpCostID == 0)
                            {
                                iInAccountID = 0;
                            }
                            if (iInAccountID != 0)
                            {
                                //Value1
                                decValue = AppGlobal.StrToDec(drPayPrecRefundFilter["SumCommissPaidAmount"].ToString());//委托支出金额
                                decLateFeeAmount = 0;
                                twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                                , strWriteType, strPaidAmount, decValue);
                            }
                        }
                        dtPayPrecRefundFilter.Dispose();

                        // The offset query of the same code writes under "_OffsetPayAmount". The
                        // cost and commission rules are the same as for the paid rows above.
                        strPaidAmount = "_OffsetPayAmount";
                        strProcDesc = "MultiPayOffsetPreStat[" + strWriteType + strPaidAmount + "]";
                        BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);
                        DataTable dtPayPrecOffsetPreFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPayOffsetPreStat(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex);

                        foreach (DataRow drPayPrecOffsetPreFilter in dtPayPrecOffsetPreFilter.Rows)
                        {
                            if (iIsGather == 0)
                            {
                                iType = AppGlobal.StrToInt(drPayPrecOffsetPreFilter["CommID"].ToString());
                            }
                            else
                            {
                                iType = 0;//公司合计 部门统计
                            }
                            iCorpCostID = AppGlobal.StrToLong(drPayPrecOffsetPreFilter["CorpCostID"].ToString());
                            iCorpStanID = AppGlobal.StrToLong(drPayPrecOffsetPreFilter["CorpStanID"].ToString());
                            //Value1
                            decValue = AppGlobal.StrToDec(drPayPrecOffsetPreFilter["SumPaidAmount"].ToString());
                            decLateFeeAmount = 0;
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                            , strWriteType, strPaidAmount, decValue);

                            iInAccountID = AppGlobal.StrToLong(drPayPrecOffsetPreFilter["CommisionCostID"].ToString());
                            if (iCorpCostID == 0)
                            {
                                iInAccountID = 0;
                            }
                            if (iInAccountID != 0)
                            {
                                //Value1
                                decValue = AppGlobal.StrToDec(drPayPrecOffsetPreFilter["SumCommissPaidAmount"].ToString());//委托支出金额
                                decLateFeeAmount = 0;
                                twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                                , strWriteType, strPaidAmount, decValue);
                            }
                        }
                        dtPayPrecOffsetPreFilter.Dispose();

                        strPaidAmount = "_OffsetPayAmount";
                        strProcDesc = "MultiPayOffsetPreDelStat[" + strWriteType + strPaidAmount + "]";
                        BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);
                        DataTable dtPayPrecOffsetPreDelFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPayOffsetPreDelStat(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex);

                        foreach (DataRow drPayPrecOffsetPreDelFilter in dtPayPrecOffsetPreDelFilter.Rows)
                        {
                            if (iIsGather == 0)
                            {
                                iType = AppGlobal.StrToInt(drPayPrecOffsetPreDelFilter["CommID"].ToString());
                            }
                            else
                            {
                                iType = 0;//公司合计 部门统计
                            }
                            iCorpCostID = AppGlobal.StrToLong(drPayPrecOffsetPreDelFilter["CorpCostID"].ToString());
                            iCorpStanID = AppGlobal.StrToLong(drPayPrecOffsetPreDelFilter["CorpStanID"].ToString());
                            //Value1
                            decValue = 0 - AppGlobal.StrToDec(drPayPrecOffsetPreDelFilter["SumPaidAmount"].ToString());
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                            , strWriteType, strPaidAmount, decValue);

                            iInAccountID = AppGlobal.StrToLong(drPayPrecOffsetPreDelFilter["CommisionCostID"].ToString());
                            if (iCorpCostID == 0)
                            {
                                iInAccountID = 0;
                            }
                            if (iInAccountID != 0)
                            {
                                //Value1
                                decValue = 0 - AppGlobal.StrToDec(drPayPrecOffsetPreDelFilter["SumCommissPaidAmount"].ToString());//委托支出金额
                                twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                                , strChargeDate1, strChargeDate2, iWriteType, iInAccountID, 0
                                                , strWriteType, strPaidAmount, decValue);
                            }
                        }
                        dtPayPrecOffsetPreDelFilter.Dispose();
                    }
                    #endregion
                }//for(int j=0;j<=1;j++)
                #region 过程数据——战略分析使用
                //取预存余额
                iPropertyIndex = 0;
                iCorpCostID = 0;
                strPaidAmount = "_PrecPayAmount";
                strWriteType = "Now";
                
                strProcDesc = "MultiPayPrecAccountStats[" + strWriteType + strPaidAmount + "]";
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);
                DataTable dtPayPrecsFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecAccountStats(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex);

                // Here the write type depends on the row, and commission amounts are not written
                // at all.
                foreach (DataRow drPayPrecsFilter in dtPayPrecsFilter.Rows)
                {
                    //总统计
                    if (iIsGather == 0)
                    {
                        iType = AppGlobal.StrToInt(drPayPrecsFilter["CommID"].ToString());
                    }
                    else
                    {
                        iType = 0;//公司合计 部门统计
                    }
                    iCorpCostID = AppGlobal.StrToLong(drPayPrecsFilter["CorpCostID"].ToString());
                    iCorpStanID = AppGlobal.StrToLong(drPayPrecsFilter["CorpStanID"].ToString());
                    // A positive cost ID gives write type 0. Zero or negative gives 3, still
                    // written with the row's own cost and standard values. For example, CorpCostID
                    // 0 writes type 3 with cost ID 0.
                    if (iCorpCostID > 0)
                    {
                        iWriteType = 0;
                    }
                    else
                    {
                        iWriteType = 3;
                    }
                    //Value1
                    decValue = AppGlobal.StrToDec(drPayPrecsFilter["SumPaidAmount"].ToString());
                    
                    // Zero amounts are skipped in this region, so a cost with nothing to report
                    // leaves no row behind, unlike the balance step above, which writes zeros.
                    if (decValue != 0)
                    {
                        twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                        , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                        , strWriteType, strPaidAmount, decValue);
                    }
                }
                dtPayPrecsFilter.Dispose();


                // The same three codes as the balance step. For each one the paid rows go under
                // "_PrecPayAmount" and the offset and offset-delete rows under "_OffsetPayAmount".
                string[] strWriteTypes8 = { "Ccd", "Cd", "Ced" };                
                foreach (string strType in strWriteTypes8)
                {
                    strWriteType = strType;
                    strPaidAmount = "_PrecPayAmount";
                    strProcDesc = "MultiPayPrecPaidStats[" + strWriteType + strPaidAmount + "]";
                    BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);
                    DataTable dtPayPrecPaidsFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPayPrecPaidStats(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex);

                    foreach (DataRow drPayPrecPaidsFilter in dtPayPrecPaidsFilter.Rows)
                    {
                        //总统计
                        if (iIsGather == 0)
                        {
                            iType = AppGlobal.StrToInt(drPayPrecPaidsFilter["CommID"].ToString());
                        }
                        else
                        {
                            iType = 0;//公司合计 部门统计
                        }
                        iCorpCostID = AppGlobal.StrToLong(drPayPrecPaidsFilter["CorpCostID"].ToString());
                        iCorpStanID = AppGlobal.StrToLong(drPayPrecPaidsFilter["CorpStanID"].ToString());
                        // Same rule as the "Now" total: cost ID above 0 gives write type 0,
                        // otherwise 3.
                        if (iCorpCostID > 0)
                        {
                            iWriteType = 0;
                        }
                        else
                        {
                            iWriteType = 3;
                        }
                        //Value1
                        decValue = AppGlobal.StrToDec(drPayPrecPaidsFilter["SumPaidAmount"].ToString());                 

                        if (decValue != 0)
                        {
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                            , strWriteType, strPaidAmount, decValue);
                        }
                    }
                    dtPayPrecPaidsFilter.Dispose();

                    strPaidAmount = "_OffsetPayAmount";
                    strProcDesc = "MultiPayOffsetPreStats[" + strWriteType + strPaidAmount + "]";
                    BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);
                    DataTable dtPayPrecOffsetPresFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPayOffsetPreStats(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex);

                    foreach (DataRow drPayPrecOffsetPresFilter in dtPayPrecOffsetPresFilter.Rows)
                    {
                        //总统计
                        if (iIsGather == 0)
                        {
                            iType = AppGlobal.StrToInt(drPayPrecOffsetPresFilter["CommID"].ToString());
                        }
                        else
                        {
                            iType = 0;//公司合计 部门统计
                        }
                        iCorpCostID = AppGlobal.StrToLong(drPayPrecOffsetPresFilter["CorpCostID"].ToString());
                        iCorpStanID = AppGlobal.StrToLong(drPayPrecOffsetPresFilter["CorpStanID"].ToString());
                        // Offset rows also choose write type 0 or 3 by cost ID and skip zero
                        // amounts.
                        if (iCorpCostID > 0)
                        {
                            iWriteType = 0;
                        }
                        else
                        {
                            iWriteType = 3;
                        }
                        //Value1
                        decValue = AppGlobal.StrToDec(drPayPrecOffsetPresFilter["SumPaidAmount"].ToString());
                        
                        if (decValue != 0)
                        {
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                            , strWriteType, strPaidAmount, decValue);
                        }
                    }
                    dtPayPrecOffsetPresFilter.Dispose();

                    strPaidAmount = "_OffsetPayAmount";
                    strProcDesc = "MultiPayOffsetPreDelStats[" + strWriteType + strPaidAmount + "]";
                    BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);
                    DataTable dtPayPrecOffsetPreDelsFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPayOffsetPreDelStats(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode, iPropertyIndex);

                    foreach (DataRow drPayPrecOffsetPreDelsFilter in dtPayPrecOffsetPreDelsFilter.Rows)
                    {
                        //总统计
                        if (iIsGather == 0)
                        {
                            iType = AppGlobal.StrToInt(drPayPrecOffsetPreDelsFilter["CommID"].ToString());
                        }
                        else
                        {
                            iType = 0;//公司合计 部门统计
                        }
                        iCorpCostID = AppGlobal.StrToLong(drPayPrecOffsetPreDelsFilter["CorpCostID"].ToString());
                        iCorpStanID = AppGlobal.StrToLong(drPayPrecOffsetPreDelsFilter["CorpStanID"].ToString());
                        if (iCorpCostID > 0)
                        {
                            iWriteType = 0;
                        }
                        else
                        {
                            iWriteType = 3;
                        }
                        //Value1
                        decValue = 0 - AppGlobal.StrToDec(drPayPrecOffsetPreDelsFilter["SumPaidAmount"].ToString());
                        
                        if (decValue != 0)
                        {
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                            , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                            , strWriteType, strPaidAmount, decValue);
                        }
                    }
                    dtPayPrecOffsetPreDelsFilter.Dispose();
                }
              #endregion

                // Advances progress after the balance and second balance passes, so the difference
                // step reports the next position.
                iProcIndex++;

                //统计差异
                iWriteType = 3;
                strProcDesc = "MultiPrecFilter";
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);
                //计算预存收入金额
                decimal decSumPrecPaidAmount = 0;
                decimal decSumPrecRefundAmount = 0;
                // strWriteType still holds the last code of the three-code loop above when it is
                // passed here. Reordering that list changes what this query receives.
                DataTable dtPrecFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiPrecFilter(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode);
                foreach (DataRow drPrecFilter in dtPrecFilter.Rows)
                {
                    if (iIsGather == 0)
                    {
                        iType = AppGlobal.StrToInt(drPrecFilter["CommID"].ToString());
                    }
                    else
                    {
                        iType = 0;//公司合计 部门统计
                    }
                    iCorpCostID = AppGlobal.StrToLong(drPrecFilter["CorpCostID"].ToString());
                    iCorpStanID = AppGlobal.StrToLong(drPrecFilter["CorpStanID"].ToString());
                    iAccountWay = AppGlobal.StrToInt(drPrecFilter["AccountWay"].ToString());
                    iSourceType = AppGlobal.StrToInt(drPrecFilter["SourceType"].ToString());

                    // The standard ID just read is replaced with 0, so both prepayment writes
                    // below carry no standard ID, only the cost ID.
                    iCorpStanID = 0;
                    // Only rows with SourceType 0 are written. Within them, only the PreCosts and
                    // PreRefund account ways produce a write, and any other account way is
                    // ignored.
                    if (iSourceType == 0)
                    {
                        if (iCorpCostID > 0)
                        {
                            iWriteType = 0;
                        }
                        else
                        {
                            iWriteType = 3;
                        }


                        // Prepaid amounts are written as read, under "Fab_Ccd" with the
                        // "_PrecPaidAmount" suffix, using write type 0 or 3 chosen by the cost ID.
                        if (iAccountWay == TypeRule.TWAccountWay.PreCosts)
                        {
                            decSumPrecPaidAmount = AppGlobal.StrToDec(drPrecFilter["SumPrecAmount"].ToString());
                            strWriteType = "Fab_Ccd";
                            strPaidAmount = "_PrecPaidAmount";
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                        , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                        , strWriteType, strPaidAmount, decSumPrecPaidAmount);
                        }

                        if (iAccountWay == TypeRule.TWAccountWay.PreRefund)
                        {
                            decSumPrecRefundAmount = AppGlobal.StrToDec(drPrecFilter["SumPrecAmount"].ToString());
                            // Refunds are made negative whatever sign they arrive with. For
                            // example, both 80 and -80 are written as -80 under the same "Fab_Ccd"
                            // and "_PrecPaidAmount" key as the prepaid amounts.
                            decSumPrecRefundAmount = 0 - Math.Abs(decSumPrecRefundAmount);
                            strWriteType = "Fab_Ccd";
                            strPaidAmount = "_PrecPaidAmount";
                            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                        , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                        , strWriteType, strPaidAmount, decSumPrecRefundAmount);
                        }
                    }
                }//foreach (DataRow drPrecFilter in dtPrecFilter.Rows)
                dtPrecFilter.Dispose();

                // The progress text uses the code and suffix left by the last prepaid or refund
                // row. With no such row, it uses "Ced" and "_OffsetPayAmount" from the balance
                // region.
                strProcDesc = "MultiSurplusFilter[" + strWriteType + strPaidAmount + "]";
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);
                // The surplus uses write type 5 with zero cost and standard IDs. The query
                // receives an empty code, set just below.
                iWriteType = 5;
                iCorpCostID = 0;
                iCorpStanID = 0;

                strWriteType = "";

                DataTable dtSurplusFilter = twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiSurplusFilter(iCommID, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2, iSubjectID
                                            , iFilterCorpStanID, iFilterInAccountID, iFeesDate, iCommCostID, iInAccountID2, strFilterIDs, strFilterCodes, iListType, iFeesDateType
                                            , strWriteType, strTempUserCode, strTempCode);
                // Only the first row of the surplus result is used. With no rows,
                // decSumSurplusAmount is zero.
                decSumSurplusAmount = 0;
                if (dtSurplusFilter.Rows.Count > 0)
                {
                    DataRow drSurplusFilter = dtSurplusFilter.Rows[0];

                    //多计算的预存余额
                    decSumSurplusAmount = AppGlobal.StrToDec(drSurplusFilter["SumSurplusAmount"].ToString());
                }
                dtSurplusFilter.Dispose();

                strWriteType = "Fe_Ccd";
                strPaidAmount = "_PaidAmount";
                // The surplus is written as an iWriteType 5 row with zero IDs under "Fe_Ccd" /
                // "_PaidAmount". iType is set from the current community, or 0 when gathering.
                if (iIsGather == 0)
                {
                    iType = iCommID;
                }
                else
                {
                    iType = 0;//公司合计 部门统计
                }
                // Unlike the balance statistics, this write happens even when the surplus is 0, so
                // each community pass always ends with a surplus row.
                twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiInsUpdate(iType, strUserCode, strFeeDueDate1, strFeeDueDate2
                                    , strChargeDate1, strChargeDate2, iWriteType, iCorpCostID, iCorpStanID
                                    , strWriteType, strPaidAmount, decSumSurplusAmount);

                // Advances progress after the surplus, ending this community's pass. The next
                // community continues counting from here.
                iProcIndex++;
            }//foreach (DataRow drComm in dt.Rows)

            // Releases the community table once every community has been processed. Nothing after
            // this point reads it.
            dt.Dispose();

            // Called once, after every community has been written, with the same user code and
            // date range as the writes. iIsPrec is passed only to this call.
            strProcDesc = "MultiUpdateStatist";
            BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iProcIndex, iTotalIndex, strProcDesc);
            twRule.HSPR_FeesCorpCommissColligateSecStatist_MultiUpdateStatist(strUserCode, strFeeDueDate1, strFeeDueDate2
                                , strChargeDate1, strChargeDate2, iIsPrec);

            // Removes the run registered at the start with the same code. This is the last step,
            // and it is reached only if every earlier call returns normally.
            AppGlobal.Statist_Del(strStatCode);

        }
    }
}
