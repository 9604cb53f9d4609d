//
//	费用管理：综合统计
//
using System;
using System.Data;
using System.Web;
using BusinessRule;
using Dapper;
using DapperExtensions;

namespace Libraries
{
    /// <summary>
    /// 费用管理：综合统计
    /// </summary> 
    public partial class MultiFeesColligateStatist : PubInfo
    { 
        /// <summary>
        /// Runs the whole composite fee statistic for one community as a fixed chain of phases. The
        /// order is: due, paid and advance paid, then two passes (flag 0 and 1) of offset, waiver,
        /// refund, transfer-in and transfer refund. After those come two passes of prepayment
        /// figures, prepayment totals, expense, prepayment rows, debts and surplus, and a final
        /// single update. Filter inputs come from fields of the partial class. k is the running
        /// progress step and DataCount the total shown by the progress display.
        /// </summary>
        private void SetMultiFeesColligateStatist(int k, int DataCount)
        {
            // A fresh GUID per call, so two runs never share a key. Statist_Insert registers it
            // before any work is done, and Statist_Del removes it in the catch and finally blocks,
            // so the registration lasts only as long as this call.
            string Key = Guid.NewGuid().ToString();
            // strOptCode is a field and is overwritten with a new GUID on every call. The three
            // ID-list inserts and every filter call below receive it together with strOptUserCode.
            // The lists inserted in this run therefore travel under the same pair of values that
            // the filters later pass.
            strOptCode = Guid.NewGuid().ToString();

             try
             {            
                // Sits inside the try, so a failure while registering the key also reaches the
                // catch block that logs it.
                AppGlobal.Statist_Insert(Key, iCorpID, iCommID, strOptUserCode, "综合统计");

                // All working variables are declared once and shared by every phase. Each phase
                // sets the values it passes before calling, but any variable a phase does not set
                // keeps whatever the previous phase left in it. Keep this in mind when reordering
                // or removing phases.
                int iTag = 0;
                long lStandingAccountID = 0;
                int iCommTag = 0;
                int iLateTag = 0;
                int i = 0;
                string sPath = "";
                string sTag;

                decimal dCounts = Convert.ToDecimal(DataCount); 
                
                int iSourceType = 0;
                int iAccountWay =0;
                int iAccountType =0;

                string sTagType="";
                string sTagField="";
                long lCostID =0;
                long lStanID =0; 
                
                decimal nDueAmount =0;
                decimal nLateFeeAmount =0;
                long lCommisionCostID =0; 

                decimal nPaidAmount=0;
                decimal nRefundAmount=0;
                decimal nSurplusAmount=0; 
                decimal nPaidFee=0;
                decimal nRefundFee=0;
                decimal nWaivAmount=0;

                decimal nExpenseAccount=0;
                decimal nPrecOffsetAmount=0;
                int iPrecWay =0;
                decimal nPrecFeeAmount=0;

                decimal nFa_Ccd=0;
                decimal nFa_Cc=0;
                decimal nFa_C=0;

                decimal nFb_Ccd=0;
                decimal nFb_Cc=0;
                decimal nFb_C=0; 
                
                // Each k++ followed by UpdateProcess reports one progress step against DataCount.
                // Counting every increment, the method advances k twenty times, so a caller
                // passing k = 0 sees steps 1 through 20. k is an int parameter, so the caller's
                // own variable is not changed.
                k++;
                // Progress is reported under Bp.LoginUserCode with an empty message, the same for
                // every step in the method.
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");  

                // Re-zeroes the shared working values before the first phase, so the first
                // MultiInsUpdate call starts from known defaults rather than from anything set
                // while declaring.
                iTag = 0;
                iAccountType = 0;
                iPrecWay = 0;
                sTagType="";
                sTagField="";
                sPath="";
                lCostID =0;
                lCommisionCostID =0; 
                lStanID  =0;

                nDueAmount =0;
                nLateFeeAmount =0;
                nPaidAmount=0;
                nRefundAmount=0;
                nSurplusAmount=0;
                nPaidFee=0;
                nRefundFee=0;
                nWaivAmount=0;
                nExpenseAccount=0;
                nPrecOffsetAmount=0;
                nPrecFeeAmount=0;
                nFa_C=0;
                nFb_C=0;

                iAccountWay =0;
                iSourceType =0;

                // A single business-rule instance built on SQLConnStr serves all reads and writes
                // of the run. Every filter, summary write and detail write below goes through this
                // one object.
                TWBusinRule dsTWBusinRule = new TWBusinRule(SQLConnStr);

                // Called before any figure is written, with the community ID and the operator user
                // code. It therefore acts on this operator's rows for this community ahead of the
                // new inserts.
                dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiDeleteMain(iCommID,strOptUserCode);

                k++;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");  

                // Passes the cost and standard ID lists together with strOptUserCode and
                // strOptCode. The filters below take the same two codes, so this insert and the
                // two that follow must finish before any filter runs.
                AppGlobal.InsCostID(strCostIDs,strStanIDs,strOptUserCode, strOptCode, SQLConnStr);

                k++;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");  

                // Same pattern for the room ID list, again under strOptUserCode and strOptCode.
                AppGlobal.InsRoomID(strRoomIDs,strOptUserCode, strOptCode, SQLConnStr);     

                k++;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");  

                // Same pattern for the parking-space ID list. After this step all three ID lists
                // are in place for the filters, and the progress step that follows is step 5 when
                // k started at 0.
                AppGlobal.InsParkID(strParkIDs,strOptUserCode, strOptCode, SQLConnStr);

                k++;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");

                //// 应收-计算    
                i = 0;
                // The due phase walks three account types. Every later phase uses a five-item list
                // instead, so the types written for "_DueAmount" differ from those written for
                // paid, offset, waiver, refund and expense figures.
                string[] sArrRec = new string[]{ "Fa", "Fab", "Fb" };  //// 收款账户类型

                iTag = 0;
                // The field suffix sent with each account type. MultiInsUpdate receives type and
                // suffix as separate arguments, for example type "Fa" with "_DueAmount".
                sTagField = "_DueAmount";                        

                // One filter call per account type, so the due filter runs three times, each time
                // with the current type in sTagType.
                foreach (string sRec in sArrRec)
                {
                    sTagType = sRec;

                    // iTag is reset for every type and again for every row. In this phase every
                    // write uses 0, for main and commission amounts alike.
                    iTag = 0;

                    // Returns rows carrying the columns read below: CostID, StanID, SumDueAmount,
                    // CommisionCostID and SumCommissDueAmount. An empty table simply skips the row
                    // loop for that type.
                    DataTable dsCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiDueFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);

                    foreach (DataRow dr in dsCheck.Rows)
                    {
                        // Cell values are read as text and converted through StrToLong and
                        // StrToDec. How empty or null cells turn into numbers is decided by those
                        // helpers, here and in every phase below.
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString()); 
                        lStanID = AppGlobal.StrToLong(dr["StanID"].ToString());                            
                        nDueAmount = AppGlobal.StrToDec(dr["SumDueAmount"].ToString()); 
                        iTag = 0;
   
                        // Writes the due amount for this cost and standard. The returned long is
                        // the key for the optional detail write; a return of 0 means no detail row
                        // follows.
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID, lStanID, sTagType,sTagField,nDueAmount);

                        // Both conditions must hold: a nonzero value from the summary write and
                        // the IsDetail switch. With IsDetail false, the whole method writes
                        // summary figures only.
                        if((lStandingAccountID!=0)&&(IsDetail==true))
                        {
                            iCommTag = 0;
                            iLateTag = 0;
                            iAccountType = 0;
                            // sPath records which branch produced a detail row. With k passed in
                            // as 0, the due phase runs at k = 5. A main row then gives
                            // "k=5,C=0,L=0,P=0,H=0", and the commission row below gives
                            // "k=5,C=1,L=0,P=0,H=0".
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                     + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            // The detail call repeats all filter inputs, then adds the cost and
                            // standard IDs, the tag values, the ID returned by the summary write
                            // and sPath. This lets each detail row be matched to the summary write
                            // it follows.
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiDueInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                        }
                        // A nonzero commission cost ID adds a second write for the same row. That
                        // write uses the commission amount, with the commission cost ID as cost
                        // and 0 as standard.
                        lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID    
                        if((lCommisionCostID!=0))
                        { 
                            // nDueAmount is overwritten with the commission sum. The main amount
                            // has already been written by this point, so nothing is lost.
                            nDueAmount = AppGlobal.StrToDec(dr["SumCommissDueAmount"].ToString()); 
                            iTag = 0;

                            // Same call as the main write, but with lCommisionCostID as cost and a
                            // literal 0 as standard.
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2, iTag,lCommisionCostID,0,sTagType, sTagField, nDueAmount);       

                            if((lStandingAccountID!=0)&&(IsDetail==true))
                            {
                                // iCommTag = 1, which becomes C=1 in sPath, marks the detail row
                                // as coming from the commission branch.
                                iCommTag = 1;
                                iLateTag = 0;
                                iAccountType = 0;
                                sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                ////佣金
                                dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiDueInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCommisionCostID, 0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                            }
                        }

                    }
                    // Each table is disposed right after its rows are read, inside the type loop.
                    // At most one filter result of this phase is held at a time.
                    dsCheck.Dispose();
                }

                // Step 6 when k started at 0. The paid phase that follows records k=6 in every
                // sPath it builds.
                k++;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");  

                //// 实收 - 计算
                i =0;

                // Five account types, used from here on by the paid, offset, waiver, refund,
                // transfer and expense phases.
                string[] sArrPaid = new string[] {"Fa_Ccd", "Fab_Ccd", "Fb_Ccd", "Fa_Cc", "Fab_Cc"};  //// 收款账户类型

                iTag = 0;
                // Paid, late-fee and commission figures of this phase, including advance rows, all
                // go to the "_PaidAmount" field of the current account type. They are told apart
                // only by iTag and cost ID.
                sTagField = "_PaidAmount";
                foreach (string sPaid in sArrPaid)
                {
                    sTagType = sPaid;
                    // nPaidFee collects the paid sums of rows whose IsProperty is not 0, for the
                    // current account type only. It is reset for each type and written once after
                    // that type's rows.
                    nPaidFee = 0;

                    iTag = 0;
                    // The paid filter returns CostID, StanID, IsProperty, SumPaidAmount,
                    // SumLateFeeAmount, CommisionCostID and the two commission sums.
                    DataTable dsCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPaidFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);

                    foreach (DataRow dr in dsCheck.Rows)
                    {                    
                        iAccountType = AppGlobal.StrToInt(dr["IsProperty"].ToString());               //1：物业费 0：自用
                        // Rows with IsProperty 0 are written one by one with their cost and
                        // standard. Any other value, not just 1, falls to the else branch, where
                        // the row is only added to nPaidFee.
                        if(iAccountType == 0)  
                        {    
                            lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                            lStanID = AppGlobal.StrToLong(dr["StanID"].ToString());
                            nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());             //实收到账

                            // Read now but written in a separate call below, with iTag 1 instead
                            // of 0.
                            nLateFeeAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());     //滞纳金

                            iTag = 0;

                            // First of up to four writes per row. They are: main paid amount (iTag
                            // 0), main late fee (iTag 1), and, when a commission ID is present,
                            // commission paid amount (iTag 0) and commission late fee (iTag 1).
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType,sTagField,nPaidAmount);

                            if((lStandingAccountID!=0)&&(IsDetail==true))
                            {
                                iCommTag = 0;
                                iLateTag = 0;
                                // iAccountType is still 0 from the row here, so P=0 appears. With
                                // k starting at 0, this gives "k=6,C=0,L=0,P=0,H=0".
                                sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPaidInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID,lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                            } 
                            
                            // Late-fee writes use iTag 1 with cost and standard both 0. The
                            // summary write for a late fee therefore carries no cost ID, only the
                            // account type and field.
                            iTag = 1;

                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag, 0,0,sTagType,sTagField,nLateFeeAmount);

                            if((lStandingAccountID!=0)&&(IsDetail==true))
                            {
                                iCommTag = 0;
                                iLateTag = 1;
                                // L=1 marks the late-fee detail, for example
                                // "k=6,C=0,L=1,P=0,H=0". The detail call also receives cost and
                                // standard 0.
                                sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPaidInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,0,0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                            }           

                            // Read only after the two main writes, so a row without a commission
                            // ID still writes its main paid amount and late fee.
                            lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                            if((lCommisionCostID!=0))
                            {
                                // nPaidAmount and nLateFeeAmount are overwritten with the
                                // commission sums. The main values were already written, so this
                                // reuse is safe.
                                nPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());             //实收到账

                                nLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());     //滞纳金

                                iTag = 0;

                                // Commission paid amount under the commission cost ID, with
                                // standard 0 and iTag 0.
                                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID,0,sTagType,sTagField,nPaidAmount);

                                if((lStandingAccountID!=0)&&(IsDetail==true))
                                {
                                    iCommTag = 1;
                                    iLateTag = 0;
                                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPaidInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCommisionCostID,0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                }

                                // Commission late fee, again with cost and standard 0 and iTag 1.
                                // In the summary write it looks the same as the main late fee;
                                // only the detail's iCommTag = 1 separates them.
                                iTag = 1;

                                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag, 0,0, sTagType,sTagField,nLateFeeAmount);

                                if((lStandingAccountID!=0)&&(IsDetail==true))
                                {
                                    iCommTag = 1;
                                    iLateTag = 1;
                                    // C=1 and L=1 together mark the commission late-fee detail,
                                    // for example "k=6,C=1,L=1,P=0,H=0".
                                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPaidInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,0,0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                }           
                            } 
                        } 
                        else
                        {
                            // Only the paid sums are added; the late-fee columns of these rows are
                            // not read. For example, rows of 100 and 50, the second with a
                            // commission sum of 20, give nPaidFee = 170.
                            nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());    
                            nPaidFee += nPaidAmount;

                            // The commission sum is added only when the commission cost ID is
                            // nonzero. A zero ID leaves nPaidFee with the main amount alone.
                            lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                            if((lCommisionCostID!=0))
                            {
                                nPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());    
                                nPaidFee += nPaidAmount;
                            }
                        }
                        
                    }
                    dsCheck.Dispose();

                    // The summed figure goes out with iTag 2 and cost and standard 0, once per
                    // account type.
                    iTag = 2;

                    lCostID = 0;
                    lStanID = 0;

                    // Called even when no row fell into the else branch. In that case nPaidFee is
                    // 0, and 0 is written for the type.
                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag, lCostID,lStanID,sTagType,sTagField,nPaidFee);

                    // Two detail calls share the ID from the total write, one with C=0 and one
                    // with C=1, both with P=1. The detail side thus records main and commission
                    // parts under that single total.
                    if((lStandingAccountID!=0)&&(IsDetail==true))
                    {
                        iCommTag = 0;
                        iLateTag = 0;
                        // iAccountType is set to 1 explicitly because the value left from the row
                        // loop may be 0, or the loop may not have run at all.
                        iAccountType = 1;
                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPaidInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                        iCommTag = 1;
                        iLateTag = 0;
                        iAccountType = 1;
                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPaidInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                    }

                    iTag = 0;
                    // Advance payments of the same account type. Rows are not split by IsProperty,
                    // so every row is written individually with iTag 0 and 1, and nothing is added
                    // to nPaidFee.
                    DataTable dsAdvanceCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiAdvancePaidFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);
                    foreach (DataRow dr in dsAdvanceCheck.Rows)
                    {                    
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        lStanID = AppGlobal.StrToLong(dr["StanID"].ToString());
                        
                        // Advance rows use the same paid and late-fee column names as the paid
                        // filter, and they go to the same "_PaidAmount" field.
                        nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());             //实收到账

                        nLateFeeAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString()); //滞纳金

                        iTag = 0;
                        // Main advance amount, iTag 0, with cost and standard from the row.
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,lCostID, lStanID,sTagType,sTagField,nPaidAmount);

                        if((lStandingAccountID!=0)&&(IsDetail==true))
                        {
                            iCommTag = 0;
                            iLateTag = 0;
                            // iAccountType is set to 0 for the detail because this loop does not
                            // read IsProperty. Whatever the paid loop left in the variable is not
                            // used.
                            iAccountType = 0;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            // Advance detail rows go through their own call,
                            // MultiAdvancePaidInsUpdate, which takes the same argument layout as
                            // the paid detail call.
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiAdvancePaidInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                        } 
                        
                        iTag = 1;

                        // Advance late fee, iTag 1 with cost and standard 0, like the paid late
                        // fee.
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, 0,0,sTagType,sTagField,nLateFeeAmount);

                        if((lStandingAccountID!=0)&&(IsDetail==true))
                        {
                            iCommTag = 0;
                            iLateTag = 1;
                            iAccountType = 0;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiAdvancePaidInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,0, 0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                        }     

                        // Commission handling for advance rows mirrors the paid rows: two extra
                        // writes when the commission cost ID is nonzero.
                        lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                        if((lCommisionCostID!=0))
                        {
                            nPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());             //实收到账

                            nLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString()); //滞纳金

                            iTag = 0;
                            // Commission advance amount under the commission cost ID with standard
                            // 0.
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,lCommisionCostID, 0,sTagType,sTagField,nPaidAmount);

                            if((lStandingAccountID!=0)&&(IsDetail==true))
                            {
                                iCommTag = 1;
                                iLateTag = 0;
                                iAccountType = 0;
                                sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiAdvancePaidInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCommisionCostID,0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                            } 
                            
                            iTag = 1;

                            // Commission advance late fee, iTag 1, cost and standard 0; the detail
                            // below carries C=1 and L=1.
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, 0,0,sTagType,sTagField,nLateFeeAmount);

                            if((lStandingAccountID!=0)&&(IsDetail==true))
                            {
                                iCommTag = 1;
                                iLateTag = 1;
                                iAccountType = 0;
                                sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiAdvancePaidInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,0,0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                            }     
                        } 
                    }
                    // After the advance rows, the next account type begins. nPaidFee is reset at
                    // the top of the loop, so advance amounts never enter the per-type total.
                    dsAdvanceCheck.Dispose();
                }

                // Step 7 when k started at 0, reported once after all five paid types are done.
                k++;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");  

                // Two passes, with iFlag 0 and 1. iFlag goes to every filter in the pass and is
                // copied into i, which appears as H in sPath. Each pass advances k four times, so
                // with k starting at 0 the passes run at steps 8 to 11 and 12 to 15.
                for(int iFlag=0;iFlag<=1;iFlag++)
                {
                    // First step of the pass. The offset phase of the first pass records k=8 and
                    // the one of the second pass records k=12.
                    k++;
                    BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");

                    i = iFlag;

                    //// 首付款 - 计算                            
                    string[] sArrPrec = new string[] {"Fa_Ccd", "Fab_Ccd", "Fb_Ccd", "Fa_Cc", "Fab_Cc"};  //// 收款账户类型

                    iTag = 0;
                    // Offset amounts go to "_PrecAmount" unless IsAutoPrec sends them to
                    // "_PrecPayOffAmount", a field name written literally in the calls below.
                    sTagField = "_PrecAmount";
                    foreach (string sPrec in sArrPrec)
                    {
                        sTagType = sPrec;
                        // nPrecOffsetAmount is reset per type. It receives both the offset and the
                        // deleted-offset sums of rows whose IsProperty is not 0, so it ends as a
                        // net figure.
                        nPrecOffsetAmount = 0;

                        iTag = 0;
                        sTag = Convert.ToString(k) + "_HSPR_FeesCommissColligateStatist_MultiPrecOffsetFilter";
                        // The offset filter takes iFlag as its last argument. Its rows carry
                        // SumOffsetAmount, SumOffsetLateFeeAmount, IsAutoPrec, CommisionCostID and
                        // the two commission offset sums.
                        DataTable dsCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPrecOffsetFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                        foreach (DataRow dr in dsCheck.Rows)                            
                        {
                            iAccountType = AppGlobal.StrToInt(dr["IsProperty"].ToString());
                            // As in the paid phase, only IsProperty 0 rows are written one by one;
                            // all others are summed in the else branch.
                            if(iAccountType == 0)  
                            {    
                                lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                                lStanID = AppGlobal.StrToLong(dr["StanID"].ToString());
                                nPaidAmount = AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());            
                                nLateFeeAmount = AppGlobal.StrToDec(dr["SumOffsetLateFeeAmount"].ToString());     //滞纳金

                                // IsAutoPrec chooses the target field. With 1, the amount goes to
                                // "_PrecPayOffAmount" with no detail row; any other value writes
                                // to "_PrecAmount" and may add a detail row. The conditions are
                                // complementary, so each amount is written exactly once.
                                iPrecWay = AppGlobal.StrToInt(dr["IsAutoPrec"].ToString());  

                                // 首付款转收抵扣
                                if (iPrecWay!=1)
                                {
                                    iTag = 0;
                                    // Main offset amount, iTag 0, with the row's cost and
                                    // standard.
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,lCostID,lStanID,sTagType,sTagField,nPaidAmount);

                                    if((lStandingAccountID!=0)&&(IsDetail==true))
                                    {
                                        iCommTag = 0;
                                        iLateTag = 0;
                                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                        // Unlike the paid detail, the offset detail call also
                                        // receives iPrecWay, so the detail side knows which
                                        // IsAutoPrec value applied.
                                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID,lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iPrecWay,sPath);
                                    }
                                }
                                if (iPrecWay==1)
                                {
                                    iTag = 0;
                                    // The pay-off branch writes a summary figure only. No sPath is
                                    // built and no detail call is made, whatever IsDetail holds.
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,lCostID,lStanID,sTagType,"_PrecPayOffAmount",nPaidAmount);
                                }

                                //// 滞纳金                            
                                if (iPrecWay!=1)
                                {
                                    iTag = 1;
                                    // Offset late fee, iTag 1 with cost and standard 0, following
                                    // the same two-way split on IsAutoPrec.
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, 0, 0 ,sTagType,sTagField,nLateFeeAmount);

                                    if((lStandingAccountID!=0)&&(IsDetail==true))
                                    {
                                        iCommTag = 0;
                                        iLateTag = 1;
                                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,0, 0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iPrecWay, sPath);
                                    }     
                                }
                                if (iPrecWay==1)
                                {
                                    iTag = 1;
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, 0, 0 ,sTagType,"_PrecPayOffAmount",nLateFeeAmount);
                                }

                                // Commission offset figures follow the same split. Each commission
                                // write uses the commission cost ID and standard 0.
                                lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID    
                                if((lCommisionCostID!=0))
                                { 
                                    //// 首付款转收抵扣
                                    nPaidAmount = AppGlobal.StrToDec(dr["SumCommissOffsetAmount"].ToString());            
                                    nLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissOffsetLateFeeAmount"].ToString());     //滞纳金

                                    // Re-reads IsAutoPrec from the same row, so the commission
                                    // amounts take the same branch as the main amounts.
                                    iPrecWay = AppGlobal.StrToInt(dr["IsAutoPrec"].ToString());  

                                    if (iPrecWay!=1)
                                    {
                                        iTag = 0;
                                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,lCommisionCostID, 0,sTagType,sTagField,nPaidAmount);

                                        if((lStandingAccountID!=0)&&(IsDetail==true))
                                        {
                                            iCommTag = 1;
                                            iLateTag = 0;
                                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCommisionCostID,0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iPrecWay, sPath);
                                        }
                                    }
                                    if (iPrecWay==1)
                                    {
                                        iTag = 0;
                                        // Commission pay-off amount to "_PrecPayOffAmount" under
                                        // the commission cost ID, summary only.
                                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,lCommisionCostID, 0,sTagType,"_PrecPayOffAmount",nPaidAmount);
                                    }

                                    //// 滞纳金                            
                                    if (iPrecWay!=1)
                                    {
                                        iTag = 1;
                                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,0,0, sTagType,sTagField,nLateFeeAmount);

                                        if((lStandingAccountID!=0)&&(IsDetail==true))
                                        {
                                            iCommTag = 1;
                                            iLateTag = 1;
                                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,0,0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iPrecWay, sPath);
                                        }     
                                    }
                                    if (iPrecWay==1)
                                    {
                                        iTag = 1;
                                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, 0, 0 ,sTagType,"_PrecPayOffAmount",nLateFeeAmount);
                                    }

                                }
                            }
                            else  {
                                // For other rows only the offset sums are added, whatever
                                // IsAutoPrec holds. The late-fee columns are not read, so they
                                // never reach the per-type total.
                                nPaidAmount = AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());
                                nPrecOffsetAmount += nPaidAmount;

                                lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID    
                                if((lCommisionCostID!=0))
                                {
                                    nPaidAmount = AppGlobal.StrToDec(dr["SumCommissOffsetAmount"].ToString());
                                    nPrecOffsetAmount += nPaidAmount;
                                }
                            }    

                        }
                        dsCheck.Dispose();

                        // 首付款转收抵扣
                        iTag = 0;

                        sTag = Convert.ToString(k) + "_HSPR_FeesCommissColligateStatist_MultiPrecOffsetDelFilter"; 
                        // The deleted-offset filter returns the same columns as the offset filter.
                        // Its amounts are applied with the opposite sign so that they cancel
                        // earlier offsets.
                        DataTable dsDelCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPrecOffsetDelFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                        foreach (DataRow dr in dsDelCheck.Rows)                            
                        {
                            iAccountType = AppGlobal.StrToInt(dr["IsProperty"].ToString());
                            if(iAccountType == 0)  
                            {    
                                lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                                lStanID = AppGlobal.StrToLong(dr["StanID"].ToString());
                                // The offset sum is negated, so a deleted offset of 30 is written
                                // as −30 and nets against a +30 from the offset filter in the same
                                // field. Only the offset amount is negated; the late-fee value is
                                // passed as read.
                                nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());            
                                nLateFeeAmount = AppGlobal.StrToDec(dr["SumOffsetLateFeeAmount"].ToString());     //滞纳金
                               
                                iPrecWay = AppGlobal.StrToInt(dr["IsAutoPrec"].ToString());  

                                // 首付款转收抵扣
                                if (iPrecWay!=1)
                                {
                                    iTag = 0;
                                    // Main deleted-offset amount, iTag 0, to "_PrecAmount".
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,lCostID,lStanID,sTagType,sTagField,nPaidAmount);

                                    if((lStandingAccountID!=0)&&(IsDetail==true))
                                    {
                                        iCommTag = 0;
                                        iLateTag = 0;
                                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                        // Deleted-offset details go through the Del variant of the
                                        // detail call, with the same arguments as the offset
                                        // detail.
                                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetDelInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID,lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iPrecWay,sPath);
                                    }
                                }
                                if (iPrecWay==1)
                                {
                                    iTag = 0;
                                    // Pay-off branch for deleted offsets, again summary only, with
                                    // the negated amount.
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,lCostID,lStanID,sTagType,"_PrecPayOffAmount",nPaidAmount);
                                }

                                //// 滞纳金                            
                                if (iPrecWay!=1)
                                {
                                    iTag = 1;
                                    // Deleted-offset late fee, iTag 1 with cost and standard 0.
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, 0, 0 ,sTagType,sTagField,nLateFeeAmount);

                                    if((lStandingAccountID!=0)&&(IsDetail==true))
                                    {
                                        iCommTag = 0;
                                        iLateTag = 1;
                                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetDelInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,0,0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iPrecWay, sPath);
                                    }     
                                }
                                if (iPrecWay==1)
                                {
                                    iTag = 1;
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, 0, 0 ,sTagType,"_PrecPayOffAmount",nLateFeeAmount);
                                }

                                lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID    
                                if((lCommisionCostID!=0))
                                { 
                                    //// 首付款转收抵扣
                                    nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumCommissOffsetAmount"].ToString());            
                                    nLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissOffsetLateFeeAmount"].ToString());     //滞纳金

                                    if (iPrecWay!=1)
                                    {
                                        iTag = 0;
                                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,lCommisionCostID, 0,sTagType,sTagField,nPaidAmount);

                                        if((lStandingAccountID!=0)&&(IsDetail==true))
                                        {
                                            iCommTag = 1;
                                            iLateTag = 0;
                                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetDelInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCommisionCostID,0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iPrecWay, sPath);
                                        }
                                    }
                                    if (iPrecWay==1)
                                    {
                                        iTag = 0;
                                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,lCommisionCostID, 0,sTagType,"_PrecPayOffAmount",nPaidAmount);
                                    }

                                    //// 滞纳金                            
                                    if (iPrecWay!=1)
                                    {
                                        iTag = 1;
                                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,0,0, sTagType,sTagField,nLateFeeAmount);

                                        if((lStandingAccountID!=0)&&(IsDetail==true))
                                        {
                                            iCommTag = 1;
                                            iLateTag = 1;
                                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                    + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();

                                            sTag = Convert.ToString(k) + "_HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetDelInsUpdate"; 
                                            // Commission deleted-offset late-fee detail, marked
                                            // C=1 and L=1.
                                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetDelInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,0,0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iPrecWay,sPath);
                                        }     
                                    }
                                    if (iPrecWay==1)
                                    {
                                        iTag = 1;
                                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, 0, 0 ,sTagType,"_PrecPayOffAmount",nLateFeeAmount);
                                    }

                                }
                            }
                            else  {
                                // Negated before adding. With offsets of 200 and deletions of 50
                                // in the else branch, nPrecOffsetAmount ends at 200 − 50 = 150 for
                                // that type.
                                nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());
                                nPrecOffsetAmount += nPaidAmount;

                                lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID    
                                if((lCommisionCostID!=0))
                                {
                                    nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumCommissOffsetAmount"].ToString());
                                    nPrecOffsetAmount += nPaidAmount;
                                }
                            }    
                        }
                        dsDelCheck.Dispose();

                        // The net total goes out with iTag 2 and cost and standard 0, one write
                        // per type even when it is 0.
                        iTag = 2;

                        lCostID = 0;
                        lStanID = 0;

                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, lCostID,lStanID,sTagType,sTagField,nPrecOffsetAmount);

                        // Four detail calls share the total's ID: offset detail with C=0 and C=1,
                        // then deleted-offset detail with C=0 and C=1. All four use P=1 and an
                        // iPrecWay of 0.
                        if((lStandingAccountID!=0)&&(IsDetail==true))
                        {
                            iCommTag = 0;
                            iLateTag = 0;
                            iAccountType = 1;
                            iPrecWay = 0;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iPrecWay,sPath);
                            iCommTag = 1;
                            iLateTag = 0;
                            iAccountType = 1;
                            iPrecWay = 0;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iPrecWay,sPath);
                            iCommTag = 0;
                            iLateTag = 0;
                            iAccountType = 1;
                            iPrecWay = 0;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetDelInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iPrecWay,sPath);
                            iCommTag = 1;
                            iLateTag = 0;
                            iAccountType = 1;
                            iPrecWay = 0;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetDelInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iPrecWay,sPath);
                        }

                    }

                    // Second step of the pass. The waiver phase records k=9 in the first pass and
                    // k=13 in the second.
                    k++;
                    BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");  

                    //// 收费减免 - 计算
                    i=iFlag;

                    string[] sArrWaiv = new string[] {"Fa_Ccd", "Fab_Ccd", "Fb_Ccd", "Fa_Cc", "Fab_Cc"};  //// 收款账户类型

                    iTag = 0;
                    // Waiver figures go to "_WaivAmount". No late-fee column is read in this
                    // phase, so every per-row write uses iTag 0.
                    sTagField = "_WaivAmount";

                    foreach (string sWaiv in sArrWaiv)
                    {
                        sTagType = sWaiv;
                        // nWaivAmount is reset per type and nets waivers against deleted waivers
                        // for rows whose IsProperty is not 0.
                        nWaivAmount = 0;

                        iTag = 0;
                        // The waiver filter takes iFlag. Its rows carry SumOffsetAmount and
                        // SumCommissOffsetAmount with CostID, StanID and CommisionCostID.
                        DataTable dsCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiWaivOffsetFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);

                        foreach (DataRow dr in dsCheck.Rows)   
                        {
                            iAccountType = AppGlobal.StrToInt(dr["IsProperty"].ToString());          //1：物业费 0：自用
                            if(iAccountType == 0)  
                            {    
                                lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                                lStanID = AppGlobal.StrToLong(dr["StanID"].ToString());
                                nPaidAmount = AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());             //发生额

                                iTag = 0;

                                // Main waiver amount under the row's cost and standard.
                                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType,sTagField,nPaidAmount);

                                if((lStandingAccountID!=0)&&(IsDetail==true))
                                {
                                    iCommTag = 0;
                                    iLateTag = 0;
                                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiWaivOffsetInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                }

                                lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID    
                                if((lCommisionCostID!=0))
                                { 
                                    nPaidAmount = AppGlobal.StrToDec(dr["SumCommissOffsetAmount"].ToString());             //发生额

                                    iTag = 0;

                                    // Commission waiver amount under the commission cost ID with
                                    // standard 0; the detail below carries C=1.
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID, 0,sTagType,sTagField,nPaidAmount);
            
                                    if((lStandingAccountID!=0)&&(IsDetail==true))
                                    {
                                        iCommTag = 1;
                                        iLateTag = 0;
                                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiWaivOffsetInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCommisionCostID, 0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                    }
                                }
                            } 
                            else  {
                                nPaidAmount = AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());             //发生额
                                // Only rows with IsProperty other than 0 reach this sum. The
                                // commission part is added as well when its ID is nonzero.
                                nWaivAmount += nPaidAmount;

                                lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID    
                                if((lCommisionCostID!=0))
                                {
                                    nPaidAmount = AppGlobal.StrToDec(dr["SumCommissOffsetAmount"].ToString());             //发生额
                                    nWaivAmount += nPaidAmount;
                                }
                            }    

                        }
                        dsCheck.Dispose();

                        iTag = 0;

                        // The deleted-waiver filter. Its amounts are negated so they cancel
                        // waivers in the same field.
                        DataTable dsDelCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiWaivOffsetDelFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);

                        foreach (DataRow dr in dsDelCheck.Rows)   
                        {
                            iAccountType = AppGlobal.StrToInt(dr["IsProperty"].ToString());          //1：物业费 0：自用
                            if(iAccountType == 0)  
                            {    
                                lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                                lStanID = AppGlobal.StrToLong(dr["StanID"].ToString());
                                // For example, a deleted waiver of 40 is written as −40.
                                nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());

                                iTag = 0;

                                // Negated main amount, iTag 0, with a detail through the Del
                                // variant.
                                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType,sTagField,nPaidAmount);

                                if((lStandingAccountID!=0)&&(IsDetail==true))
                                {
                                    iCommTag = 0;
                                    iLateTag = 0;
                                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiWaivOffsetDelInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                }

                                lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID    
                                if((lCommisionCostID!=0))
                                { 
                                    nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumCommissOffsetAmount"].ToString());

                                    iTag = 0;

                                    // Negated commission amount under the commission cost ID.
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID, 0,sTagType,sTagField,nPaidAmount);

                                    if((lStandingAccountID!=0)&&(IsDetail==true))
                                    {
                                        iCommTag = 1;
                                        iLateTag = 0;
                                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiWaivOffsetDelInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCommisionCostID, 0, iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                    }

                                }
                            }
                            else
                            {
                                // Deleted waivers of rows with IsProperty other than 0 reduce the
                                // total. For example, waivers of 100 and a deletion of 40 leave
                                // nWaivAmount at 60.
                                nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());
                                nWaivAmount += nPaidAmount;
                                lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID    
                                if((lCommisionCostID!=0))
                                {
                                    nPaidAmount =0 - AppGlobal.StrToDec(dr["SumCommissOffsetAmount"].ToString());
                                    nWaivAmount += nPaidAmount;
                                }

                            }

                        }
                        dsDelCheck.Dispose();

                        iTag = 2;

                        lCostID = 0;
                        lStanID = 0;

                        // Net waiver total, iTag 2, cost and standard 0, written once per type.
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, lCostID, lStanID,sTagType,sTagField,nWaivAmount);

                        // As in the offset phase, four detail calls share the total's ID: waiver
                        // C=0 and C=1, then deleted-waiver C=0 and C=1, all with P=1.
                        if((lStandingAccountID!=0)&&(IsDetail==true))
                        {
                            iCommTag = 0;
                            iLateTag = 0;
                            iAccountType = 1;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiWaivOffsetInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                            iCommTag = 1;
                            iLateTag = 0;
                            iAccountType = 1;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiWaivOffsetInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);

                            iCommTag = 0;
                            iLateTag = 0;
                            iAccountType = 1;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiWaivOffsetDelInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                            iCommTag = 1;
                            iLateTag = 0;
                            iAccountType = 1;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiWaivOffsetDelInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                        }

                    }

                    // Third step of the pass. The refund phase records k=10 in the first pass and
                    // k=14 in the second.
                    k++;
                    BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");  

                    //// 实收退款 - 计算     
                    i=iFlag;

                    string[] sArrRe = new string[] {"Fa_Ccd", "Fab_Ccd", "Fb_Ccd", "Fa_Cc", "Fab_Cc"};  //// 收款账户类型

                    iTag = 0;
                    // Refund figures, including late fees, go to "_RefundAmount". The later
                    // transfer-refund phase writes to "_RefundAmount1" instead.
                    sTagField = "_RefundAmount";

                    foreach (string sRe in sArrRe)
                    {
                        sTagType = sRe;
                        // nRefundFee is reset per type and collects refund sums of rows whose
                        // IsProperty is not 0.
                        nRefundFee = 0;

                        iTag = 0;
                        // The refund filter returns SumRefundAmount, SumRefundLateFeeAmount and
                        // their commission counterparts, along with the ID columns.
                        DataTable dsCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiRefundFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                        foreach (DataRow dr in dsCheck.Rows)                            
                        {
                            iAccountType = AppGlobal.StrToInt(dr["IsProperty"].ToString());          //1：物业费 0：自用
                            if(iAccountType == 0)  
                            {    
                                lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                                lStanID = AppGlobal.StrToLong(dr["StanID"].ToString());
                                nRefundAmount = AppGlobal.StrToDec(dr["SumRefundAmount"].ToString());

                                nLateFeeAmount = AppGlobal.StrToDec(dr["SumRefundLateFeeAmount"].ToString());     //滞纳金

                                iTag = 0;

                                // Main refund amount, iTag 0, with cost and standard from the row.
                                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID, sTagType,sTagField,nRefundAmount);

                                if((lStandingAccountID!=0)&&(IsDetail==true))
                                {
                                    iCommTag = 0;
                                    iLateTag = 0;
                                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiRefundInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                }

                                iTag = 1;

                                // Refund late fee, iTag 1 with cost and standard 0, as in the paid
                                // phase.
                                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag, 0,0,sTagType,sTagField,nLateFeeAmount);

                                if((lStandingAccountID!=0)&&(IsDetail==true))
                                {
                                    iCommTag = 0;
                                    iLateTag = 1;
                                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiRefundInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,0, 0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                }           

                                // Commission refund figures add two more writes when the
                                // commission cost ID is nonzero.
                                lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID    
                                if((lCommisionCostID!=0))
                                { 
                                    nRefundAmount = AppGlobal.StrToDec(dr["SumCommissRefundAmount"].ToString());

                                    nLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissRefundLateFeeAmount"].ToString());     //滞纳金

                                    iTag = 0;

                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID, 0,sTagType,sTagField,nRefundAmount);

                                    if((lStandingAccountID!=0)&&(IsDetail==true))
                                    {
                                        iCommTag = 1;
                                        iLateTag = 0;
                                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiRefundInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCommisionCostID,0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                    }

                                    iTag = 1;

                                    // Commission refund late fee, iTag 1, cost and standard 0; the
                                    // detail below is marked C=1 and L=1.
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag,0,0,sTagType,sTagField,nLateFeeAmount);

                                    if((lStandingAccountID!=0)&&(IsDetail==true))
                                    {
                                        iCommTag = 1;
                                        iLateTag = 1;
                                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiRefundInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,0,0,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                    }           
                                } 
                            }
                            else  {
                                // Only refund sums are added here. Late-fee columns of these rows
                                // are not read.
                                nRefundAmount = AppGlobal.StrToDec(dr["SumRefundAmount"].ToString());
                                nRefundFee += nRefundAmount;
                               
                                lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                                if((lCommisionCostID!=0))
                                {
                                    nRefundAmount = AppGlobal.StrToDec(dr["SumCommissRefundAmount"].ToString());
                                    nRefundFee += nRefundAmount;
                                }
                                
                            }

                        }
                        dsCheck.Dispose();

                        iTag = 2;

                        lCostID = 0;
                        lStanID = 0;

                        // Refund total, iTag 2, cost and standard 0, once per type.
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, lCostID,lStanID,sTagType,sTagField,nRefundFee);

                        // Only two detail calls follow the refund total, C=0 and C=1, because this
                        // phase has no deleted-refund counterpart.
                        if((lStandingAccountID!=0)&&(IsDetail==true))
                        {
                            iCommTag = 0;
                            iLateTag = 0;
                            iAccountType = 1;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiRefundInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                            iCommTag = 1;
                            iLateTag = 0;
                            iAccountType = 1;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiRefundInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                        }

                    }

                    // Fourth step of the pass. The transfer-in and transfer-refund phases record
                    // k=11 in the first pass and k=15 in the second.
                    k++;
                    BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");  

                    //// 首付款转收 - 计算   
                    string[] sArrRecPre = new string[] {"Fa_Ccd", "Fab_Ccd", "Fb_Ccd", "Fa_Cc", "Fab_Cc"};  //// 收款账户类型

                    iTag = 0;
                    // The base field is "_PaidAmount", but every call appends "1". Writes
                    // therefore land in "_PaidAmount1", apart from the paid phase's "_PaidAmount".
                    sTagField = "_PaidAmount";
                    foreach (string sPrec1 in sArrRecPre)
                    {
                        sTagType = sPrec1;

                        iTag = 0;
                        sTag = Convert.ToString(k) + "_HSPR_FeesCommissColligateStatist_MultiPrecReceFilter";
                        // The transfer-in filter takes iFlag. Its rows carry SumPaidAmount,
                        // SumLateFeeAmount and the commission sums.
                        DataTable dsCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPrecReceFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                        foreach (DataRow dr in dsCheck.Rows)                            
                        {
                            iAccountType = AppGlobal.StrToInt(dr["IsProperty"].ToString());
                            // Only IsProperty 0 rows are handled. There is no else branch and no
                            // iTag 2 total, so other rows add nothing in this phase.
                            if(iAccountType == 0)  
                            {    
                                // StanID is not read in this phase. Every write passes 0 as
                                // standard.
                                lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());

                                //// 转收
                                nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                                nLateFeeAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());     //滞纳金

                                iTag = 0;

                                // For example, type "Fa_Ccd" with field "_PaidAmount1", under the
                                // row's CostID with iTag 0.
                                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,0,sTagType,sTagField + "1",nPaidAmount);

                                if((lStandingAccountID!=0)&&(IsDetail==true))
                                {
                                    iCommTag = 0;
                                    iLateTag = 0;
                                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                    sTag = Convert.ToString(k) + "_HSPR_FeesCommissColligateStatistDetail_MultiPrecReceInsUpdate";
                                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecReceInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, 0,iListType,iFeesDateType,sTagType,sTagField + "1",iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                }

                                iTag = 1;

                                // Transfer late fee, iTag 1 with cost and standard 0, into
                                // "_PaidAmount1".
                                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, 0,0,sTagType,sTagField + "1",nLateFeeAmount);

                                if((lStandingAccountID!=0)&&(IsDetail==true))
                                {
                                    iCommTag = 0;
                                    iLateTag = 1;
                                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                    sTag = Convert.ToString(k) + "_HSPR_FeesCommissColligateStatistDetail_MultiPrecReceInsUpdate";
                                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecReceInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,0, 0,iListType,iFeesDateType,sTagType,sTagField + "1",iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                }           

                                lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                                if((lCommisionCostID!=0))
                                {
                                    //// 转收
                                    nPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                                    nLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());     //滞纳金

                                    iTag = 0;

                                    // Commission transfer amount under the commission cost ID into
                                    // "_PaidAmount1".
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID, 0,sTagType,sTagField + "1",nPaidAmount);

                                    if((lStandingAccountID!=0)&&(IsDetail==true))
                                    {
                                        iCommTag = 1;
                                        iLateTag = 0;
                                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                        sTag = Convert.ToString(k) + "_HSPR_FeesCommissColligateStatistDetail_MultiPrecReceInsUpdate";
                                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecReceInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCommisionCostID,0,iListType,iFeesDateType,sTagType,sTagField + "1",iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                    }

                                    iTag = 1;

                                    // Commission transfer late fee, iTag 1, cost and standard 0;
                                    // the detail carries C=1 and L=1.
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, 0,0,sTagType,sTagField + "1",nLateFeeAmount);

                                    if((lStandingAccountID!=0)&&(IsDetail==true))
                                    {
                                        iCommTag = 1;
                                        iLateTag = 1;
                                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                        sTag = Convert.ToString(k) + "_HSPR_FeesCommissColligateStatistDetail_MultiPrecReceInsUpdate";
                                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecReceInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,0, 0,iListType,iFeesDateType,sTagType,sTagField + "1",iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                    }           
                                }
                            } 
                        }
                        dsCheck.Dispose();
                    }

                    //// 首付款退款 - 计算   
                    string[] sArrRefundPre = new string[] {"Fa_Ccd", "Fab_Ccd", "Fb_Ccd", "Fa_Cc", "Fab_Cc"};  //// 收款账户类型

                    iTag = 0;
                    // Transfer refunds go to "_RefundAmount1" through the same "1" suffix.
                    sTagField = "_RefundAmount";
                    foreach (string sPrec1 in sArrRefundPre)
                    {
                        sTagType = sPrec1;

                        // The transfer-refund filter uses the same paid and late-fee column names
                        // as the transfer-in filter.
                        DataTable dsCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPrecRefundFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                        foreach (DataRow dr in dsCheck.Rows)                            
                        {
                            iAccountType = AppGlobal.StrToInt(dr["IsProperty"].ToString());
                            if(iAccountType == 0)  
                            {    
                                lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                                //// 转收
                                nPaidAmount = Math.Abs(AppGlobal.StrToDec(dr["SumPaidAmount"].ToString()));
                                nLateFeeAmount = AppGlobal.StrToDec(dr["SumLateFeeAmount"].ToString());     //滞纳金

                                iTag = 0;

                                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,0,sTagType,sTagField + "1",nPaidAmount);

                                if((lStandingAccountID!=0)&&(IsDetail==true))
                                {
                                    iCommTag = 0;
                                    iLateTag = 0;
                                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecRefundInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, 0,iListType,iFeesDateType,sTagType,sTagField + "1",iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                }

                                // The late-fee write here uses iTag 0 and the row's CostID,
                                // whereas the paid and refund phases use iTag 1 with cost 0.
                                iTag = 0;

                                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, lCostID,0,sTagType,sTagField + "1",nLateFeeAmount);

                                if((lStandingAccountID!=0)&&(IsDetail==true))
                                {
                                    iCommTag = 0;
                                    iLateTag = 1;
                                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecRefundInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, 0,iListType,iFeesDateType,sTagType,sTagField + "1",iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                }           

                                lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());
                                if((lCommisionCostID!=0))
                                {
                                    //// 转收
                                    nPaidAmount = Math.Abs(AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString()));
                                    nLateFeeAmount = AppGlobal.StrToDec(dr["SumCommissLateFeeAmount"].ToString());     //滞纳金

                                    iTag = 0;

                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID, 0,sTagType,sTagField + "1",nPaidAmount);

                                    if((lStandingAccountID!=0)&&(IsDetail==true))
                                    {
                                        iCommTag = 1;
                                        iLateTag = 0;
                                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecRefundInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID,0,iListType,iFeesDateType,sTagType,sTagField + "1",iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                    }

                                    iTag = 0;

                                    // Commission late fee under the commission cost ID with iTag
                                    // 0, into "_RefundAmount1".
                                    lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1, strChargeDate2,iTag, lCommisionCostID,0,sTagType,sTagField + "1",nLateFeeAmount);

                                    if((lStandingAccountID!=0)&&(IsDetail==true))
                                    {
                                        iCommTag = 1;
                                        iLateTag = 1;
                                        sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                        dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecRefundInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, 0,iListType,iFeesDateType,sTagType,sTagField + "1",iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                                    }           
                                }
                            } 
                        }
                        dsCheck.Dispose();
                    }
                }

                //// 预付计算
                iTag = 0;
                // lStanID stays 0 through both prepayment sections below, which pass it or a
                // literal 0 as standard.
                lStanID =0;
                // "PayAmount" has no leading underscore. The account types written with it are
                // "NowPrec", "InPrec", "InOffset", "AftPrec" and "AftOffset".
                sTagField = "PayAmount";
                // A second two-pass loop over iFlag. It reports no progress steps, writes no
                // detail rows and builds no sPath; only summary figures come out of it.
                for(int iFlag=0;iFlag<=1;iFlag++)
                {
                    i = iFlag;
                    // An empty type is passed to the account filter. Each write in its loop then
                    // uses "NowPrec".
                    sTagType = "";

                    DataTable dsCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayPrecAccountStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                    foreach (DataRow dr in dsCheck.Rows)
                    {
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        // Each prepayment row writes its paid sum with iTag 0 under the row's
                        // CostID.
                        nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString()); ;
                        nLateFeeAmount = 0;
                        iTag = 0;
                        sTagType="NowPrec";
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,0,sTagType, sTagField,nPaidAmount);

                        lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID
                        // A CostID of 0 suppresses the commission write, even when the row carries
                        // a commission cost ID.
                        if(lCostID == 0)
                        {    
                            lCommisionCostID = 0;
                        }

                        if((lCommisionCostID!=0))
                        { 
                            nPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());             //实收到账
                            nLateFeeAmount = 0;     //滞纳金

                            iTag = 0;
                            sTagType="NowPrec";
                            // Commission prepayment amount under the commission cost ID, with the
                            // same type and field as the main amount.
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID,0,sTagType, sTagField,nPaidAmount);
                        }

                    }
                    dsCheck.Dispose();

                    // iPrecWay 2 is passed as the text "2" to the paid, refund, offset and
                    // deleted-offset filters, whose results go to "InPrec" or "InOffset". The same
                    // four filters run again below with "3", writing to "AftPrec" or "AftOffset".
                    iPrecWay =2;
                    sTagType = Convert.ToString(iPrecWay);

                    DataTable dsCheckPaid = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayPrecPaidStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                    foreach (DataRow dr in dsCheckPaid.Rows)
                    {
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString()); ;
                        nLateFeeAmount = 0;
                        iTag = 0;
                        sTagType="InPrec";
                        // Paid rows of way "2" are written under "InPrec" with iTag 0 and standard
                        // 0.
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,0,sTagType, sTagField,nPaidAmount);

                        lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID
                        if(lCostID == 0)
                        {    
                            lCommisionCostID = 0;
                        }

                        if((lCommisionCostID!=0))
                        { 
                            nPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());             //实收到账
                            nLateFeeAmount = 0;     //滞纳金

                            iTag = 0;
                            sTagType="InPrec";
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID,0,sTagType, sTagField,nPaidAmount);
                        }
                    }

                    dsCheckPaid.Dispose();

                    sTagType = Convert.ToString(iPrecWay);
                    // Refund rows are written to "InPrec" as read, without negation, next to the
                    // paid rows of the same way.
                    DataTable dsCheckRefund = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayPrecRefundStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                    foreach (DataRow dr in dsCheckRefund.Rows)
                    {
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString()); ;
                        nLateFeeAmount = 0;
                        iTag = 0;
                        sTagType="InPrec";
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,0,sTagType, sTagField,nPaidAmount);

                        lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID
                        if(lCostID == 0)
                        {    
                            lCommisionCostID = 0;
                        }

                        if((lCommisionCostID!=0))
                        { 
                            nPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());             //实收到账
                            nLateFeeAmount = 0;     //滞纳金

                            iTag = 0;
                            sTagType="InPrec";
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID,0,sTagType, sTagField,nPaidAmount);
                        }
                    }
                    dsCheckRefund.Dispose();

                    //// 抵扣
                    sTagType = Convert.ToString(iPrecWay);

                    // Offset rows of way "2" go to "InOffset" with the amount as read.
                    DataTable dsCheckOffset = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayOffsetPreStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                    foreach (DataRow dr in dsCheckOffset.Rows)
                    {
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        nLateFeeAmount = 0;
                        iTag = 0;

                        sTagType="InOffset";
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,0,sTagType, sTagField,nPaidAmount);

                        lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID
                        if(lCostID == 0)
                        {    
                            lCommisionCostID = 0;
                        }

                        if((lCommisionCostID!=0))
                        { 
                            nPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                            nLateFeeAmount = 0;     //滞纳金

                            iTag = 0;
                            sTagType="InOffset";
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID,0,sTagType, sTagField,nPaidAmount);
                        }

                    }

                    dsCheckOffset.Dispose();

                    sTagType = Convert.ToString(iPrecWay);
                    DataTable dsCheckOffsetDel = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayOffsetPreDelStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                    foreach (DataRow dr in dsCheckOffsetDel.Rows)
                    {
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        // Deleted offsets are negated, so an offset of 60 followed by a deletion
                        // of 60 nets to 0 in "InOffset".
                        nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        iTag = 0;

                        sTagType="InOffset";
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,0,sTagType, sTagField,nPaidAmount);

                        lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID
                        if(lCostID == 0)
                        {    
                            lCommisionCostID = 0;
                        }

                        if((lCommisionCostID!=0))
                        { 
                            nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());

                            iTag = 0;
                            sTagType="InOffset";
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID,0,sTagType, sTagField,nPaidAmount);
                        }
                    }

                    dsCheckOffsetDel.Dispose();
                    
                    // Switches to way "3". sTagType is reset to "3" before each of the four filter
                    // calls because each row loop overwrites it with a label.
                    iPrecWay =3;
                    sTagType = Convert.ToString(iPrecWay);

                    DataTable dsCheckPaid1 = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayPrecPaidStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                    foreach (DataRow dr in dsCheckPaid1.Rows)
                    {
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString()); ;
                        nLateFeeAmount = 0;
                        iTag = 0;
                        sTagType="AftPrec";
                        // Paid rows of way "3" are written under "AftPrec".
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,0,sTagType, sTagField,nPaidAmount);

                        lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID
                        if(lCostID == 0)
                        {    
                            lCommisionCostID = 0;
                        }
 
                        if((lCommisionCostID!=0))
                        { 
                            nPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());             //实收到账
                            nLateFeeAmount = 0;     //滞纳金

                            iTag = 0;
                            sTagType="AftPrec";
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID,0,sTagType, sTagField,nPaidAmount);
                        }
                    }
                    dsCheckPaid1.Dispose();

                    sTagType = Convert.ToString(iPrecWay);
                    DataTable dsCheckRefund1 = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayPrecRefundStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                    foreach (DataRow dr in dsCheckRefund1.Rows)
                    {
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString()); ;
                        nLateFeeAmount = 0;
                        iTag = 0;
                        sTagType="AftPrec";
                        // Refund rows of way "3" also go to "AftPrec" as read.
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,0,sTagType, sTagField,nPaidAmount);

                        lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID
                        if(lCostID == 0)
                        {    
                            lCommisionCostID = 0;
                        }

                        if((lCommisionCostID!=0))
                        { 
                            nPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());             //实收到账
                            nLateFeeAmount = 0;     //滞纳金

                            iTag = 0;
                            sTagType="AftPrec";
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID,0,sTagType, sTagField,nPaidAmount);
                        }
                    }

                    dsCheckRefund1.Dispose();

                    //// 抵扣
                    sTagType = Convert.ToString(iPrecWay);

                    DataTable dsCheckOffset1 = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayOffsetPreStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                    foreach (DataRow dr in dsCheckOffset1.Rows)
                    {
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        nLateFeeAmount = 0;
                        iTag = 0;

                        sTagType="AftOffset";
                        // Offset rows of way "3" go to "AftOffset".
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,0,sTagType, sTagField,nPaidAmount);

                        lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID
                        if(lCostID == 0)
                        {    
                            lCommisionCostID = 0;
                        }

                        if((lCommisionCostID!=0))
                        { 
                            nPaidAmount = AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());
                            nLateFeeAmount = 0;     //滞纳金

                            iTag = 0;
                            sTagType="AftOffset";
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID,0,sTagType, sTagField,nPaidAmount);
                        }
                    }

                    dsCheckOffset1.Dispose();

                    sTagType = Convert.ToString(iPrecWay);
                    DataTable dsCheckOffsetDel1 = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayOffsetPreDelStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,iFlag);
                    foreach (DataRow dr in dsCheckOffsetDel1.Rows)
                    {
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        // Deleted offsets of way "3" are negated into "AftOffset".
                        nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                        iTag = 0;

                        sTagType="AftOffset";
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,0,sTagType, sTagField,nPaidAmount);

                        lCommisionCostID = AppGlobal.StrToLong(dr["CommisionCostID"].ToString());          //佣金费用项目ID
                        if(lCostID == 0)
                        {    
                            lCommisionCostID = 0;
                        }

                        if((lCommisionCostID!=0))
                        { 
                            nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumCommissPaidAmount"].ToString());

                            iTag = 0;
                            sTagType="AftOffset";
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCommisionCostID,0,sTagType, sTagField,nPaidAmount);
                        }
                    }

                    dsCheckOffsetDel1.Dispose();
                }

                //// 预付汇总
                i = 0;
                // The totals section passes i = 0 as the last argument, so each filter runs once
                // rather than in two flag passes.
                lCostID = 0;
                sTagType = "";

                // The account totals filter, written under "NowPrec".
                DataTable dsAccountStats = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayPrecAccountStats(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,i);
                foreach (DataRow dr in dsAccountStats.Rows)
                {
                    lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    // A positive CostID takes iTag 0; zero or negative takes iTag 3, while still
                    // passing that CostID. For example, CostID 0 with SumPaidAmount 500 writes 500
                    // under iTag 3.
                    if(lCostID > 0)
                    {
                        iTag = 0;
                    }else{
                        iTag = 3;
                    }
                    nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    // Zero sums are skipped here, unlike the per-flag loops above, which write
                    // every row.
                    if(nPaidAmount != 0)
                    {
                        sTagType="NowPrec";
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType, sTagField,nPaidAmount);
                    }
                }
                dsAccountStats.Dispose();

                lCostID = 0;
                // Way "2" totals go to "InPrec" and "InOffset"; way "3" totals below go to
                // "AftPrec" and "AftOffset".
                iPrecWay =2;
                sTagType = Convert.ToString(iPrecWay);

                DataTable dsPaidStats = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayPrecPaidStats(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,i);
                foreach (DataRow dr in dsPaidStats.Rows)
                {
                    lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    if(lCostID > 0)
                    {
                        iTag = 0;
                    }else{
                        iTag = 3;
                    }
                    nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if(nPaidAmount != 0)
                    {
                        sTagType="InPrec";
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType, sTagField,nPaidAmount);
                    }
                }
                dsPaidStats.Dispose();

                sTagType = Convert.ToString(iPrecWay);
                // The offset totals of way "2", written as read into "InOffset".
                DataTable dsOffsetStats = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayOffsetPreStats(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,i);
                foreach (DataRow dr in dsOffsetStats.Rows)
                {
                    lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    if(lCostID > 0)
                    {
                        iTag = 0;
                    }else{
                        iTag = 3;
                    }
                    nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if(nPaidAmount != 0)
                    {
                        sTagType="InOffset";
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType, sTagField,nPaidAmount);
                    }
                }
                dsOffsetStats.Dispose();

                sTagType = Convert.ToString(iPrecWay);
                DataTable dsOffsetDelStats = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayOffsetPreDelStats(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,i);
                foreach (DataRow dr in dsOffsetDelStats.Rows)
                {
                    lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    if(lCostID > 0)
                    {
                        iTag = 0;
                    }else{
                        iTag = 3;
                    }
                    // Deleted-offset totals are negated before the zero check, so a deletion of 25
                    // writes −25 and a deletion of 0 writes nothing.
                    nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if(nPaidAmount != 0)
                    {
                        sTagType="InOffset";
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType, sTagField,nPaidAmount);
                    }
                }
                dsOffsetDelStats.Dispose();

                // Way "3" totals follow the same pattern: paid, offset and negated deleted offset.
                iPrecWay =3;
                sTagType = Convert.ToString(iPrecWay);

                DataTable dsPaidStats1 = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayPrecPaidStats(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,i);
                foreach (DataRow dr in dsPaidStats1.Rows)
                {
                    lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    if(lCostID > 0)
                    {
                        iTag = 0;
                    }else{
                        iTag = 3;
                    }
                    nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if(nPaidAmount != 0)
                    {
                        sTagType="AftPrec";
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType, sTagField,nPaidAmount);
                    }
                }
                dsPaidStats1.Dispose();

                sTagType = Convert.ToString(iPrecWay);
                DataTable dsOffsetStats1 = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayOffsetPreStats(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,i);
                foreach (DataRow dr in dsOffsetStats1.Rows)
                {
                    lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    if(lCostID > 0)
                    {
                        iTag = 0;
                    }else{
                        iTag = 3;
                    }
                    nPaidAmount = AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if(nPaidAmount != 0)
                    {
                        sTagType="AftOffset";
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType, sTagField,nPaidAmount);
                    }
                }
                dsOffsetStats1.Dispose();

                sTagType = Convert.ToString(iPrecWay);
                DataTable dsOffsetDelStats1 = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPayOffsetPreDelStats(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode,i);
                foreach (DataRow dr in dsOffsetDelStats1.Rows)
                {
                    lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    if(lCostID > 0)
                    {
                        iTag = 0;
                    }else{
                        iTag = 3;
                    }
                    nPaidAmount = 0 - AppGlobal.StrToDec(dr["SumPaidAmount"].ToString());
                    if(nPaidAmount != 0)
                    {
                        sTagType="AftOffset";
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType, sTagField,nPaidAmount);
                    }
                }
                dsOffsetDelStats1.Dispose();

                // Step 16 when k started at 0. The expense phase records k=16 in sPath.
                k++;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");  

                //// 应付 - 计算     
                i = 0;
                // The expense phase runs once, outside the flag loop, with i = 0 (H=0) over the
                // same five account types.
                string[] sArrExpense = new string[] {"Fa_Ccd", "Fab_Ccd", "Fb_Ccd", "Fa_Cc", "Fab_Cc"};  //// 收款账户类型

                iTag = 0;
                // Expense figures go to "_ExpenseAmount". There is no IsProperty split, no late
                // fee and no per-type total in this phase.
                sTagField = "_ExpenseAmount";

                foreach (string sExpense in sArrExpense)
                {
                    sTagType = sExpense;

                    iTag = 0;
                    // The expense filter returns CostID, StanID and SumExpenseAccount.
                    DataTable dsCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiExpenseFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);
                    foreach (DataRow dr in dsCheck.Rows)                            
                    {
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        lStanID = AppGlobal.StrToLong(dr["StanID"].ToString());
                        nExpenseAccount = AppGlobal.StrToDec(dr["SumExpenseAccount"].ToString());

                        iTag = 0;

                        // Each expense row is written with iTag 0 under its cost and standard; the
                        // detail below uses P=0.
                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID, sTagType,sTagField,nExpenseAccount);

                        if((lStandingAccountID!=0)&&(IsDetail==true))
                        {
                            iCommTag = 0;
                            iLateTag = 0;
                            iAccountType = 0;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                     + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiExpenseInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                        }

                    }
                    dsCheck.Dispose();

                    iTag = 0;
                    // The redo filter returns the same columns. Its amounts are negated so they
                    // cancel the original expense.
                    DataTable dsRedoCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiExpenseRedoFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);
                    foreach (DataRow dr in dsRedoCheck.Rows)                            
                    {
                        lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                        lStanID = AppGlobal.StrToLong(dr["StanID"].ToString());
                        iTag = 0;

                        // For example, an expense of 300 followed by a redo of 300 nets to 0 in
                        // "_ExpenseAmount".
                        nExpenseAccount = 0 - AppGlobal.StrToDec(dr["SumExpenseAccount"].ToString());

                        lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID, sTagType,sTagField,nExpenseAccount);

                        if((lStandingAccountID!=0)&&(IsDetail==true))
                        {
                            iCommTag = 0;
                            iLateTag = 0;
                            iAccountType = 0;
                            sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                     + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                            // Redo details go through their own detail call,
                            // MultiExpenseRedoInsUpdate.
                            dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiExpenseRedoInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag, sPath);
                        }

                    }
                    dsRedoCheck.Dispose();
                }
    
                // Step 17 when k started at 0. The prepayment-row section records k=17.
                k++;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, "");  

                //// 首付款 - 计算
                i = 0;
                // iTag starts at 3, but every row with SourceType 0 sets it again from its CostID
                // before writing.
                iTag =3;
                nPaidAmount=0;
                nRefundAmount=0;
                
                // MultiPrecFilter takes sTagType, which at this point still holds the last expense
                // type, "Fab_Cc". Reordering sArrExpense changes this argument.
                DataTable dsPrecCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPrecFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);
                foreach (DataRow dr in dsPrecCheck.Rows)                            
                {
                    lCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                    // AccountWay selects the target field and SourceType selects whether the row
                    // is used at all.
                    iAccountWay =AppGlobal.StrToInt(dr["AccountWay"].ToString());
                    iSourceType = AppGlobal.StrToInt(dr["SourceType"].ToString()); 
                    lStanID = 0;

                    // Rows with a SourceType other than 0 are skipped entirely.
                    if(iSourceType == 0)
                    {
                        // Same rule as the totals section: a positive CostID gives iTag 0,
                        // otherwise 3.
                        if(lCostID > 0)
                        {
                            iTag = 0;
                            
                        }else{
                            iTag = 3; 
                        }

                        // The two ifs are independent checks against TypeRule.TWAccountWay
                        // constants. A row matching neither writes nothing.
                        if(iAccountWay == TypeRule.TWAccountWay.PreCosts)  //预交款
                        {
                            nPaidAmount=AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                            sTagType ="Fb_Ccd";
                            sTagField = "_PaidAmount";
                            
                            // Written under type "Fb_Ccd" with field "_PaidAmount1", the same pair
                            // the transfer-in phase writes to.
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType,sTagField + "1",nPaidAmount);

                            if((lStandingAccountID!=0)&&(IsDetail==true))
                            {
                                iCommTag = 0;
                                iLateTag = 0;
                                iAccountType = 0;
                                iSourceType =0;
                                iAccountWay =TypeRule.TWAccountWay.PreCosts;
                                sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                // The prepayment detail call takes iAccountWay and iSourceType in
                                // addition to the usual arguments.
                                dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField + "1",iTag,lStandingAccountID,iCommTag,i,iLateTag,iAccountWay,iSourceType, sPath);
                            }
                        }             

                        if(iAccountWay == TypeRule.TWAccountWay.PreRefund)  ////退首付款
                        {
                            nRefundAmount=AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                            sTagType ="Fb_Ccd";
                            sTagField = "_RefundAmount";
                            // The refund amount is made positive with Math.Abs, so −120 is written
                            // as 120.
                            nRefundAmount =Math.Abs(nRefundAmount);
                            
                            // Written to "_RefundAmount", without the "1" suffix used by the
                            // transfer-refund phase.
                            lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType,sTagField,nRefundAmount);

                            if((lStandingAccountID!=0)&&(IsDetail==true))
                            {
                                iCommTag = 0;
                                iLateTag = 0;
                                iAccountType = 0;
                                iSourceType =0;
                                iAccountWay =TypeRule.TWAccountWay.PreRefund;
                                sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                                        + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                                dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iAccountType, strOptUserCode,strOptCode,lCostID, lStanID,iListType,iFeesDateType,sTagType,sTagField,iTag,lStandingAccountID,iCommTag,i,iLateTag,iAccountWay,iSourceType, sPath);
                            }
                        }
                    }
                    
                }
    
                dsPrecCheck.Dispose();

                //预付方式计算
                i =0;
                // iTag 3 is used by both debt writes below and by all their detail calls.
                iTag =3;
                // An empty type is passed to the pre-costs filter.
                sTagType="";

                DataTable dsPrecCostsCheck = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPreCostsFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);
                // Only the first row is read. An empty result leaves nPrecFeeAmount at 0, the
                // value it was reset to at the start.
                if(dsPrecCostsCheck.Rows.Count>0)
                {
                    DataRow dr = dsPrecCostsCheck.Rows[0];
                    nPrecFeeAmount=AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                }
                dsPrecCostsCheck.Dispose();

                // The four inputs to the debt formula are zeroed, so a filter that returns no rows
                // contributes 0.
                nFa_Ccd=0;
                nFa_Cc=0;
                nFb_Ccd=0;
                nFb_Cc=0;
            
                // Way "2" from MultiPrecStat gives nFa_Cc; way "3" below gives nFb_Cc.
                sTagType="2";

                DataTable dsPrec2 = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPrecStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);
                if(dsPrec2.Rows.Count>0)
                {
                    DataRow dr = dsPrec2.Rows[0];
                    nFa_Cc=AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                }
                dsPrec2.Dispose();

                sTagType="3";

                DataTable dsPrec3 = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPrecStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);
                if(dsPrec3.Rows.Count>0)
                {
                    DataRow dr = dsPrec3.Rows[0];
                    nFb_Cc=AppGlobal.StrToDec(dr["SumPrecAmount"].ToString());
                }
                dsPrec3.Dispose();

                sTagType="2";

                // Way "2" offsets give nFa_Ccd, and the deleted offsets below are subtracted from
                // it.
                DataTable dsPrecOffset2 = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPrecOffsetStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);
                if(dsPrecOffset2.Rows.Count>0)
                {
                    DataRow dr = dsPrecOffset2.Rows[0];
                    nFa_Ccd=AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());
                }
                dsPrecOffset2.Dispose();

                sTagType="2";

                DataTable dsPrecOffset2Del = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPrecOffsetDelStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);
                if(dsPrecOffset2Del.Rows.Count>0)
                {
                    DataRow dr = dsPrecOffset2Del.Rows[0];
                    // For example, offsets of 70 and deleted offsets of 20 leave nFa_Ccd at 50.
                    nFa_Ccd=nFa_Ccd  - AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());
                }
                dsPrecOffset2Del.Dispose();

                sTagType="3";

                // Way "3" offsets give nFb_Ccd, reduced the same way by way "3" deleted offsets.
                DataTable dsPrecOffset3 = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPrecOffsetStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);
                if(dsPrecOffset3.Rows.Count>0)
                {
                    DataRow dr = dsPrecOffset3.Rows[0];
                    nFb_Ccd=AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());
                }
                dsPrecOffset3.Dispose();

                sTagType="3";

                DataTable dsPrecOffset3Del = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiPrecOffsetDelStat(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);
                if(dsPrecOffset3Del.Rows.Count>0)
                {
                    DataRow dr = dsPrecOffset3Del.Rows[0];
                    // For example, offsets of 120 and deleted offsets of 20 leave nFb_Ccd at 100.
                    nFb_Ccd=nFb_Ccd  - AppGlobal.StrToDec(dr["SumOffsetAmount"].ToString());
                }
                dsPrecOffset3Del.Dispose();

                // Worked example: nPrecFeeAmount 1000, nFb_Cc 300 and nFb_Ccd 100 give nFb_C =
                // 1000 − 300 + 100 = 800.
                nFb_C = nPrecFeeAmount - nFb_Cc + nFb_Ccd;
                // nFa_C equals nFb_C − nFa_Cc + nFa_Ccd. Continuing the example with nFa_Cc 200
                // and nFa_Ccd 50: 800 − 200 + 50 = 650.
                nFa_C = nPrecFeeAmount - nFb_Cc + nFb_Ccd - nFa_Cc + nFa_Ccd; 
                                
                lCostID = 0;
                lStanID = 0;
                
                sTagType ="Fa_Ccd";
                sTagField = "_DebtsAmount";
                // Written under type "Fa_Ccd" and field "_DebtsAmount" with iTag 3 and cost and
                // standard 0.
                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType, sTagField,nFa_C);

                // Seven detail calls share the debt's ID, each with its own label: Now, AftPrec,
                // AftOffset, AftOffsetDel, InPrec, InOffset and InOffsetDel, all suffixed
                // "_Fa_Ccd". Each label goes to a matching pre-costs, stat, offset-stat or
                // offset-stat-del call.
                if((lStandingAccountID!=0)&&(IsDetail==true))
                {
                    iCommTag = 0;
                    iLateTag = 0;
                    iAccountType = 0;
                    // sTagType is overwritten with detail labels here, which is why it is set
                    // again before the "Fb_Ccd" debt write.
                    sTagType="Now_Fa_Ccd";
                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                            + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPreCostsInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2, strChargeDate1,strChargeDate2,iSelCustID, iSelRoomID, strBuildSNums, strCarparkIDs, RegionSNums, iCustTypeID, iChargeTypeID, iRoomState, iAccountType, strOptUserCode, strOptCode, lCostID,lStanID, iListType, iFeesDateType, sTagType, sTagField, iTag, lStandingAccountID, iCommTag, i, iLateTag, sPath);


                    sTagType="AftPrec_Fa_Ccd";
                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                            + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecStatInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2, strChargeDate1,strChargeDate2,iSelCustID, iSelRoomID, strBuildSNums, strCarparkIDs, RegionSNums, iCustTypeID, iChargeTypeID, iRoomState, iAccountType, strOptUserCode, strOptCode, lCostID,lStanID, iListType, iFeesDateType, sTagType, sTagField, iTag, lStandingAccountID, iCommTag, i, iLateTag, sPath);


                    sTagType="AftOffset_Fa_Ccd";
                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                            + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetStatInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2, strChargeDate1,strChargeDate2,iSelCustID, iSelRoomID, strBuildSNums, strCarparkIDs, RegionSNums, iCustTypeID, iChargeTypeID, iRoomState, iAccountType, strOptUserCode, strOptCode, lCostID,lStanID, iListType, iFeesDateType, sTagType, sTagField, iTag, lStandingAccountID, iCommTag, i, iLateTag, sPath);


                    sTagType="AftOffsetDel_Fa_Ccd";
                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                            + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetStatDelInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2, strChargeDate1,strChargeDate2,iSelCustID, iSelRoomID, strBuildSNums, strCarparkIDs, RegionSNums, iCustTypeID, iChargeTypeID, iRoomState, iAccountType, strOptUserCode, strOptCode, lCostID,lStanID, iListType, iFeesDateType, sTagType, sTagField, iTag, lStandingAccountID, iCommTag, i, iLateTag, sPath);


                    sTagType="InPrec_Fa_Ccd";
                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                            + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecStatInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2, strChargeDate1,strChargeDate2,iSelCustID, iSelRoomID, strBuildSNums, strCarparkIDs, RegionSNums, iCustTypeID, iChargeTypeID, iRoomState, iAccountType, strOptUserCode, strOptCode, lCostID,lStanID, iListType, iFeesDateType, sTagType, sTagField, iTag, lStandingAccountID, iCommTag, i, iLateTag, sPath);


                    sTagType="InOffset_Fa_Ccd";
                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                            + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetStatInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2, strChargeDate1,strChargeDate2,iSelCustID, iSelRoomID, strBuildSNums, strCarparkIDs, RegionSNums, iCustTypeID, iChargeTypeID, iRoomState, iAccountType, strOptUserCode, strOptCode, lCostID,lStanID, iListType, iFeesDateType, sTagType, sTagField, iTag, lStandingAccountID, iCommTag, i, iLateTag, sPath);


                    sTagType="InOffsetDel_Fa_Ccd";
                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                            + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetStatDelInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2, strChargeDate1,strChargeDate2,iSelCustID, iSelRoomID, strBuildSNums, strCarparkIDs, RegionSNums, iCustTypeID, iChargeTypeID, iRoomState, iAccountType, strOptUserCode, strOptCode, lCostID,lStanID, iListType, iFeesDateType, sTagType, sTagField, iTag, lStandingAccountID, iCommTag, i, iLateTag, sPath);

                }


                // lCostID and lStanID are still 0, and iTag is still 3, from the "Fa_Ccd" debt
                // write.
                sTagType ="Fb_Ccd";
                sTagField = "_DebtsAmount";
                // nFb_C is written under "Fb_Ccd" with the same field, "_DebtsAmount".
                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType, sTagField,nFb_C);

                // Four detail calls follow for "Fb_Ccd": Now, AftPrec, AftOffset and AftOffsetDel.
                // The In labels are used only for "Fa_Ccd".
                if((lStandingAccountID!=0)&&(IsDetail==true))
                {
                    iCommTag = 0;
                    iLateTag = 0;
                    iAccountType = 0;
                    sTagType="Now_Fb_Ccd";
                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                            + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPreCostsInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2, strChargeDate1,strChargeDate2,iSelCustID, iSelRoomID, strBuildSNums, strCarparkIDs, RegionSNums, iCustTypeID, iChargeTypeID, iRoomState, iAccountType, strOptUserCode, strOptCode, lCostID,lStanID, iListType, iFeesDateType, sTagType, sTagField, iTag, lStandingAccountID, iCommTag, i, iLateTag, sPath);


                    sTagType="AftPrec_Fb_Ccd";
                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                            + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecStatInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2, strChargeDate1,strChargeDate2,iSelCustID, iSelRoomID, strBuildSNums, strCarparkIDs, RegionSNums, iCustTypeID, iChargeTypeID, iRoomState, iAccountType, strOptUserCode, strOptCode, lCostID,lStanID, iListType, iFeesDateType, sTagType, sTagField, iTag, lStandingAccountID, iCommTag, i, iLateTag, sPath);


                    sTagType="AftOffset_Fb_Ccd";
                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                            + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetStatInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2, strChargeDate1,strChargeDate2,iSelCustID, iSelRoomID, strBuildSNums, strCarparkIDs, RegionSNums, iCustTypeID, iChargeTypeID, iRoomState, iAccountType, strOptUserCode, strOptCode, lCostID,lStanID, iListType, iFeesDateType, sTagType, sTagField, iTag, lStandingAccountID, iCommTag, i, iLateTag, sPath);


                    sTagType="AftOffsetDel_Fb_Ccd";
                    sPath = "k=" + k.ToString() + ",C=" + iCommTag.ToString() + ",L=" + iLateTag.ToString() 
                                            + ",P=" + iAccountType.ToString() + ",H=" + i.ToString();
                    dsTWBusinRule.HSPR_FeesCommissColligateStatistDetail_MultiPrecOffsetStatDelInsUpdate(iCommID, strUserCode, strFeeDueDate1,strFeeDueDate2, strChargeDate1,strChargeDate2,iSelCustID, iSelRoomID, strBuildSNums, strCarparkIDs, RegionSNums, iCustTypeID, iChargeTypeID, iRoomState, iAccountType, strOptUserCode, strOptCode, lCostID,lStanID, iListType, iFeesDateType, sTagType, sTagField, iTag, lStandingAccountID, iCommTag, i, iLateTag, sPath);

                }   
              
                // Step 18 when k started at 0, reported before the surplus figure.
                k++;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, ""); 

                //// 盈余 - 计算
                iTag =5;
                // Used together with the iTag of 5 set just above; the surplus write carries no
                // cost or standard ID.
                lCostID = 0;
                lStanID = 0;

                sTagType="";
                // The surplus filter is called with an empty type, and only its first row is read.
                DataTable dsAFTPrec = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiSurplusFilter(iCommID,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,RegionSNums,iCustTypeID,iChargeTypeID,iRoomState,iSelCustID,iSelRoomID,strBuildSNums,strCarparkIDs,iListType,iFeesDateType,sTagType,strOptUserCode,strOptCode);
                if(dsAFTPrec.Rows.Count>0)
                {
                    DataRow dr = dsAFTPrec.Rows[0];
                    // If the filter returns no row, nSurplusAmount stays at 0 from the reset at
                    // the start, and 0 is still written below.
                    nSurplusAmount=AppGlobal.StrToDec(dr["SumSurplusAmount"].ToString());
                }
                dsAFTPrec.Dispose();

                sTagType ="Fa_Ccd";
                sTagField = "_DebtsAmount";
                // Same type and field as the debt write, "Fa_Ccd" with "_DebtsAmount", told apart
                // only by iTag 5 versus 3. No detail row is written.
                lStandingAccountID = dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiInsUpdate(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iTag,lCostID,lStanID,sTagType, sTagField,nSurplusAmount);

                // Step 19. The single MultiUpdateStatist call with iIsPrec then runs after every
                // figure of every phase has been written, and step 20 follows it.
                k++;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, ""); 

                //// 统计
                dsTWBusinRule.HSPR_FeesCommissColligateStatist_MultiUpdateStatist(iCommID,strUserCode,strFeeDueDate1,strFeeDueDate2,strChargeDate1,strChargeDate2,iIsPrec);    

                k++;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, k, DataCount, ""); 
           }
           catch (Exception e)
           {                                
               // The exception is logged and not rethrown, so the caller returns normally and
               // learns of the failure only through the log.
               AppGlobal.LogError(e,"");  
               AppGlobal.Statist_Del(Key);   
               
           }
           finally
           {                
             // Runs on success and on failure alike, so the key registered at the start is removed
             // whether the run completes or throws.
             AppGlobal.Statist_Del(Key);   
           }

                
       } 
             
        
    }
}
