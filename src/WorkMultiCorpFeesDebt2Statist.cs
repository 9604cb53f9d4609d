/*
 * Runs a long multi-community arrears and aging statistic for one user and reports progress as it
 * goes. The caller fills the public fields (connection string, user, company, community and cost
 * lists, due-date window, cutoff date) and then calls Dowork. Dowork clears earlier results and
 * records the chosen cost items through InsCostID. For each community it splits the due-date
 * window into yearly periods handled by FeesDebtsStaticProcess, then builds aging figures with
 * FeesDebtsSecStaticToYear and merges them. Every step is a call through TWBusinRule, and all
 * helpers advance the shared counter k so BaseRunProcProcess shows one progress bar against a
 * precomputed total.
 */
using BusinessRule;
using DBUtility;
using System;
using System.Collections.Generic;
using System.Web.Configuration;
using System.Web;
using System.Data;
using DBComTables.Sys;

namespace Libraries
{
    /// <summary>
    /// 
    //********************************************************************
    /// 功能说明:小区管理统计后台处理工作流程类
    //********************************************************************
    /// </summary>
    public class WorkMultiCorpFeesDebt2Statist
    {
        /// <summary>
        /// 起始时间
        /// </summary>
        /// <seealso cref="/"/>
        public DateTime StartTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        /// <seealso cref="/"/>
        public DateTime FinishTime;
        /// <summary>
        /// 错误时间
        /// </summary>
        /// <seealso cref="/"/>
        public DateTime ErrorTime;
        /// <summary>
        /// 进度值
        /// </summary>
        /// <seealso cref="/"/>
        public int Percent = 0;
        /// <summary>
        /// 操作结果 
        /// </summary>
        /// <seealso cref="/"/>
        public bool Result = false;
        /// <summary>
        /// 操作是否成功
        /// </summary>
        /// <seealso cref="/"/>
        public bool IsOK = false;
        /// <summary>
        /// 进程状态
        /// 0:等待
        /// 1:运行
        //2:完成
        //3:错误
        /// </summary>
        /// <seealso cref="/"/>
        public int State = 0;
        /// <summary>
        /// 数据库连接
        /// </summary>
        /// <seealso cref="/"/>
        public string SQLConnStr;
        /// <summary>
        /// 操作用户
        /// </summary>
        /// <seealso cref="/"/>
        public string strUserCode;
        /// <summary>
        /// Company ID registered with the statistic and with the progress tracker.
        /// </summary>
        public int iCorpID;
        /// <summary>
        /// Comma-separated community IDs; empty means every community with IsDelete = 0. Only
        /// integer entries survive ToIdList when the community query is built.
        /// </summary>
        public string strCommIDs;
        /// <summary>
        /// Comma-separated company cost item IDs. InsCostID records them, and they are passed
        /// unchanged to the aging and merge steps.
        /// </summary>
        public string strCorpCostIDs;
        public string strCostNames;
        /// <summary>
        /// Room-state filter passed unchanged to the aging and merge steps.
        /// </summary>
        public string strRoomStates;
        /// <summary>
        /// Start of the due-date window. Together with FeeDueDate2 it sets both the yearly periods
        /// and TzYears, which feeds the progress total.
        /// </summary>
        public string FeeDueDate1;
        public string FeeDueDate2;
        /// <summary>
        /// Cutoff date, passed to every arrears step as that day at 23:59:59.
        /// </summary>
        public string CutEndDate;
        /// <summary>
        /// Passed through to the arrears steps as iFeesDateType.
        /// </summary>
        public int FeesDateType;
        public string strCommNames;
        public string strCostName;
        /// <summary>
        /// 数据量
        /// </summary>
        /// <seealso cref="/"/>
        public int DataCount;
        /// <summary>
        /// Exception message stored when Dowork fails.
        /// </summary>
        public string ErrMsg;
        /// <summary>
        /// Request path passed to AppGlobal.LogError with any failure.
        /// </summary>
        public string ReqPath;

        /// <summary>
        /// Rebuilds the user's selected cost-item list. It first deletes the user's earlier
        /// entries, then inserts one entry per community and cost item pair, tagged with
        /// strOptCode; entries that convert to 0 are skipped.
        /// </summary>
        private void InsCostID(string strCommIDs, string strCorpCostIDs,string strOptUserCode,string strOptCode,string SQLConnStr)
        {
            int iCommID = 0;
            //Delete
            TWBusinRule TWBusin = new BusinessRule.TWBusinRule(SQLConnStr);
            TWBusin.HSPR_CostItemOpt_DeleteMain(strOptUserCode);

            if (strCommIDs != "")
            {
                // Every community is paired with every cost item, so communities "1,2" and costs
                // "10,11" give four inserts.
                string[] strComms = strCommIDs.Split(',');
                foreach (string strCommTemp in strComms)
                {
                    iCommID = AppGlobal.StrToInt(strCommTemp);
                    if (iCommID != 0)
                    {
                        if (strCorpCostIDs != "")
                        {
                            string[] strCosts = strCorpCostIDs.Split(',');
                            foreach (string strCostTemp in strCosts)
                            {
                                long iCorpCostID = AppGlobal.StrToLong(strCostTemp);
                                if (iCorpCostID != 0)
                                {
                                    TWBusin.HSPR_CostItemOpt_CorpInsert(iCommID, iCorpCostID, strOptUserCode, strOptCode);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // With no communities chosen, each cost item is inserted once under community 0.
                iCommID = 0;
                if (strCorpCostIDs != "")
                {
                    string[] strCosts = strCorpCostIDs.Split(',');
                    foreach (string strCostTemp in strCosts)
                    {
                        long iCorpCostID = AppGlobal.StrToLong(strCostTemp);
                        if (iCorpCostID != 0)
                        {
                            TWBusin.HSPR_CostItemOpt_CorpInsert(iCommID, iCorpCostID, strOptUserCode, strOptCode);
                        }
                    }
                }

            }


        }


        /// <summary>
        /// Runs the arrears steps for one community over one period, BD to ED, against the cutoff
        /// date. Each step posts a progress message and then makes its call with the same window:
        /// BD from midnight, and ED and the cutoff up to 23:59:59. The method always adds exactly
        /// 15 to k: four single steps, one silent step, two passes of four, and two at the end.
        /// This is the 15 in Dowork's total.
        /// </summary>
        private void FeesDebtsStaticProcess( string BD, string ED,string CutEndDate,int iFeesDateType, int CommID,string strUserCode, ref int k, int DataCount, string SQLConnStr)
        {
            string strProcess = "";
            string BeginDate = AppGlobal.StrDateToDate(BD) + " 0:00:00";
            string EndDate = AppGlobal.StrDateToDate(ED) + " 23:59:59";
            string strCutEndDate = AppGlobal.StrDateToDate(CutEndDate) + " 23:59:59";
            k++;
            strProcess = "小区:" + CommID.ToString() + " 欠费统计初始化_HSPR_New_FeesDebtsCutSearch_InitDueFees";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
            TWBusinRule TWBusin = new BusinessRule.TWBusinRule(SQLConnStr);
            // The initialization step runs first and is the only one that also receives the
            // current time, as a formatted string.
            TWBusin.HSPR_New_FeesDebtsCutSearch_InitDueFees(CommID, strUserCode, BeginDate, EndDate, strCutEndDate, iFeesDateType, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));

            k++;
            strProcess = "小区:" + CommID.ToString() + " 欠费统计实收_HSPR_New_FeesDebtsCutSearch_PaidUpdate";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
            TWBusin.HSPR_New_FeesDebtsCutSearch_PaidUpdate(CommID, strUserCode, BeginDate, EndDate, strCutEndDate, iFeesDateType);
            k++;
            strProcess = "小区:" + CommID.ToString() + " 欠费统计垫付_HSPR_New_FeesDebtsCutSearch_AdvancePaidUpdate";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
            TWBusin.HSPR_New_FeesDebtsCutSearch_AdvancePaidUpdate(CommID, strUserCode, BeginDate, EndDate, strCutEndDate, iFeesDateType);
            k++;
            strProcess = "小区:" + CommID.ToString() + " 欠费统计预收_HSPR_New_FeesDebtsCutSearch_PrecPaidUpdate";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
            TWBusin.HSPR_New_FeesDebtsCutSearch_PrecPaidUpdate(CommID, strUserCode, BeginDate, EndDate, strCutEndDate, iFeesDateType);

            // Counts one progress step with no message of its own, which keeps the per-period
            // count at 15.
            k++;
            // The four offset and reversal steps run twice, with i set to 0 and then 1 as their
            // last argument.
            for (int i = 0; i < 2; i++)
            {
                k++;
                strProcess = "小区:" + CommID.ToString() + " 欠费统计预交冲抵_HSPR_New_FeesDebtsCutSearch_OffsetPreUpdate";
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
                TWBusin.HSPR_New_FeesDebtsCutSearch_OffsetPreUpdate(CommID, strUserCode, BeginDate, EndDate, strCutEndDate, iFeesDateType, i);

                k++;
                strProcess = "小区:" + CommID.ToString() + " 欠费统计预交冲抵撤销_HSPR_New_FeesDebtsCutSearch_OffsetPreDelUpdate";
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
                TWBusin.HSPR_New_FeesDebtsCutSearch_OffsetPreDelUpdate(CommID, strUserCode, BeginDate, EndDate, strCutEndDate, iFeesDateType, i);

                k++;
                strProcess = "小区:" + CommID.ToString() + " 欠费统计减免冲销_HSPR_New_FeesDebtsCutSearch_OffsetWaivUpdate";
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
                TWBusin.HSPR_New_FeesDebtsCutSearch_OffsetWaivUpdate(CommID, strUserCode, BeginDate, EndDate, strCutEndDate, iFeesDateType, i);

                k++;
                strProcess = "小区:" + CommID.ToString() + " 欠费统计减免冲销撤销_HSPR_New_FeesDebtsCutSearch_OffsetWaivDelUpdate";
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
                TWBusin.HSPR_New_FeesDebtsCutSearch_OffsetWaivDelUpdate(CommID, strUserCode, BeginDate, EndDate, strCutEndDate, iFeesDateType, i);
            }

            k++;
            strProcess = "小区:" + CommID.ToString() + " 欠费统计计算欠费_HSPR_New_FeesDebtsCutSearch_UpdateStatist";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
            // The arrears calculation runs only after all the updates above. The room-state update
            // follows it and shares its progress step.
            TWBusin.HSPR_New_FeesDebtsCutSearch_UpdateStatist(CommID, strUserCode, BeginDate, EndDate, strCutEndDate);
            TWBusin.HSPR_New_FeesDebtsCutSearch_RoomStateUpdate(CommID, strUserCode, BeginDate, EndDate, strCutEndDate, iFeesDateType);
            k++;
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, "截至收费时间" + strCutEndDate + "的欠费生成结束");
        }

        /// <summary>
        /// Builds the aging figures for one community in five steps. It deletes the user's earlier
        /// aging rows, inserts initial fees filtered by room states and cost items, updates by
        /// year, updates totals and finishes. It adds exactly 5 to k, making 6 per community
        /// together with Dowork's own step.
        /// </summary>
        private void FeesDebtsSecStaticToYear(int CommID, string strUserCode,string strRoomStates,string strCorpCostIDs, ref int k, int DataCount, string SQLConnStr)
        {
            string strProcess = "";

            k++;
            strProcess = "小区:" + CommID.ToString() + " 账龄生成初始化_HSPR_New_FeesDebtsCutSearchNine_DeleteMain";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
            TWBusinRule TWBusin = new BusinessRule.TWBusinRule(SQLConnStr);
            TWBusin.HSPR_New_FeesDebtsCutSearchNine_DeleteMain(CommID, strUserCode);

            k++;
            strProcess = "小区:" + CommID.ToString() + " 账龄生成初始化_HSPR_New_FeesDebtsCutSearchNine_InsInitFees";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
            TWBusin.HSPR_New_FeesDebtsCutSearchNine_InsInitFees(CommID, strUserCode, strRoomStates, strCorpCostIDs);

            k++;
            strProcess = "小区:" + CommID.ToString() + " 账龄生成按年份更新_HSPR_New_FeesDebtsCutSearchNine_Year_Update";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
            TWBusin.HSPR_New_FeesDebtsCutSearchNine_Year_Update(CommID, strUserCode, strRoomStates, strCorpCostIDs);


            k++;
            strProcess = "小区:" + CommID.ToString() + " 账龄生成更新合计_HSPR_New_FeesDebtsCutSearchNine_UpdateStatist";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
            TWBusin.HSPR_New_FeesDebtsCutSearchNine_UpdateStatist(CommID, strUserCode);

            k++;
            strProcess = "小区:" + CommID.ToString() + " 账龄生成更新合计_HSPR_New_FeesDebtsCutSearchNine_End";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
            // The finishing call takes only the user code, not the community.
            TWBusin.HSPR_New_FeesDebtsCutSearchNine_End(strUserCode);

        }

        /// <summary>
        /// Normalizes a comma-separated ID list for an SQL IN clause. Each entry is trimmed, kept
        /// only if it parses as an int, and written back as the parsed value. For " 3, x,05" the
        /// result is "3,5". For null, empty, or no valid entry the result is "0", so the clause is
        /// never empty.
        /// </summary>
        private static string ToIdList(string strIDs)
        {
            List<string> ids = new List<string>();
            foreach (string strTemp in (strIDs ?? "").Split(','))
            {
                int iID;
                if (int.TryParse(strTemp.Trim(), out iID))
                    ids.Add(iID.ToString());
            }
            return ids.Count > 0 ? string.Join(",", ids.ToArray()) : "0";
        }

        /// <summary>
        /// 工作主体
        /// </summary>
        /// <seealso cref="/"/>
        public void Dowork()
        {
            try
            {
                // Registers this run under a fresh handle. Statist_Del near the end of the try
                // block removes it, and that line is reached only when every step succeeds.
                string strReqHand = System.Guid.NewGuid().ToString();
                AppGlobal.Statist_Insert(strReqHand, iCorpID, 0, strUserCode, "账龄统计");

                String strProcess = "";
                int k = 0;
                // Second GUID, passed to InsCostID as the operation code on the inserted cost
                // entries.
                string strReqHsprDue = System.Guid.NewGuid().ToString();

                string strOptUserCode = strUserCode;
                DateTime dtFeeDueDate1 = AppGlobal.StrToDate(FeeDueDate1);

                DateTime dtFeeDueDate2 = AppGlobal.StrToDate(FeeDueDate2);


                // Counts the calendar years the window touches. For example, 2021-03-15 to
                // 2023-06-30 gives 2023 - 2021 + 1 = 3, one arrears period per year.
                int TzYears = dtFeeDueDate2.Year - dtFeeDueDate1.Year + 1;

                //小区个数
                string strWhere1 = " and IsDelete = 0 ";
                if (strCommIDs != "")
                    strWhere1 = strWhere1 + " and CommID in (" + ToIdList(strCommIDs) + ") ";
                TbHSPRCommunity HSPRComm = new TbHSPRCommunity();
                HSPRComm.SQLEx = strWhere1;
                DataTable Comms = new TWBusinRule(SQLConnStr).HSPR_Community_Base_Filter(ref HSPRComm);

                // Total progress steps: each community takes 1 for its start, 15 per yearly period
                // and 5 for aging, and 1 more comes after the loop. With 4 communities and 3 years
                // this is 4 × (45 + 6) + 1 = 205. Percent divides k by the decimal copy d, so the
                // ratio is not cut to an integer.
                int DataCount = Comms.Rows.Count * (15 * TzYears + 6) + 1;
                decimal d = Convert.ToDecimal(DataCount);
                BaseRunProcProcess.Current.SetProcess(strUserCode, 0, DataCount, iCorpID, 0);
                strProcess = "按小区分别统计";
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);

                strProcess = "清除历史_HSPR_FeesDebtsCutSearchNine_DeleteMain";
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
                TWBusinRule TWBusin = new BusinessRule.TWBusinRule(SQLConnStr);
                // Clears the user's earlier merged results once, before any community runs.
                TWBusin.HSPR_FeesDebtsCutSearchNine_DeleteMain(strUserCode);

                strProcess = "插入选择的费用";
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
                InsCostID(strCommIDs, strCorpCostIDs, strOptUserCode, strReqHsprDue, SQLConnStr);


                string strViewFlag = AppGlobal.GetViewSearchFlag("", "", "");
                foreach (DataRow row in Comms.Rows)
                {
                    int CommID = AppGlobal.StrToInt(row["CommID"].ToString());
                    strProcess = "小区:" + CommID.ToString();
                    BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
                    strProcess = "初始化_HSPR_New_FeesDebtsCutSearch_Run";
                    BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
                    TWBusinRule TWBusin1 = new BusinessRule.TWBusinRule(SQLConnStr);
                    // Each community starts with this initialization call for the user before its
                    // periods are processed.
                    TWBusin1.HSPR_New_FeesDebtsCutSearch_Run(strUserCode);

                    k++;
                    Percent = Convert.ToInt32(k / d * 100);

                    // Walks the window one calendar year at a time. Only the first period may
                    // start mid-year, and a period starting less than a year before FeeDueDate2
                    // ends at FeeDueDate2. For 2021-03-15 to 2023-06-30 the periods are
                    // 2021-03-15..2021-12-31, 2022-01-01..2022-12-31 and 2023-01-01..2023-06-30.
                    // The comparison is strict, so equal start and end dates give no period.
                    DateTime dtPer = dtFeeDueDate1;
                    while (dtPer < dtFeeDueDate2)
                    {
                        //生成年费
                        int iPyear = dtPer.Year;
                        DateTime pBeginDate = AppGlobal.CheckDate(iPyear, 1, 1);
                        DateTime pEndDate = AppGlobal.CheckDate(iPyear, 12, 31);

                        // When the start lies after 1 January, the period begins at the start date
                        // itself.
                        if (dtPer > pBeginDate)
                            pBeginDate = dtPer;
                        if (dtPer.AddYears(1) > dtFeeDueDate2)
                            pEndDate = dtFeeDueDate2;

                        dtPer = pBeginDate;
                        string strPBeginDate = pBeginDate.ToString("yyyy-MM-dd");
                        string strPEndDate = pEndDate.ToString("yyyy-MM-dd");
                        strProcess = "小区:" + CommID.ToString() + " 按期间段统计欠费(" + strPBeginDate + "-" + strPEndDate + ")";
                        BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
                        FeesDebtsStaticProcess(strPBeginDate, strPEndDate, CutEndDate,FeesDateType, CommID, strUserCode, ref k, DataCount, SQLConnStr);
                        // The next period begins the day after this one ends, so periods never
                        // overlap.
                        dtPer = pEndDate.AddDays(1);
                    }


                    strProcess = "小区:" + CommID.ToString() + " 生成欠费账龄";
                    BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
                    FeesDebtsSecStaticToYear(CommID, strUserCode, strRoomStates, strCorpCostIDs, ref k, DataCount, SQLConnStr);
                    strProcess = "小区:" + CommID.ToString() + " 合并统计数据HSPR_FeesDebtsCutSearchNine_InsUpdate";
                    BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
                    TWBusinRule TWBusinTemp = new BusinessRule.TWBusinRule(SQLConnStr);
                    // Merges this community's aging rows into the combined results, using the same
                    // room states and cost items.
                    TWBusinTemp.HSPR_FeesDebtsCutSearchNine_InsUpdate(CommID, strUserCode, strRoomStates, strCorpCostIDs);




                    strProcess = "结束统计_HSPR_New_FeesDebtsCutSearch_End";
                    BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, strProcess);
                    TWBusinRule TWBusin2 = new BusinessRule.TWBusinRule(SQLConnStr);
                    // Closes the community's run, passing the view flag computed once before the
                    // loop.
                    TWBusin2.HSPR_New_FeesDebtsCutSearch_End(strUserCode, strViewFlag);
                }
                Comms.Dispose();

                // Counts the one step after all communities, which is the "+ 1" in DataCount.
                k++;
                Percent = Convert.ToInt32(k / d * 100);
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, "更新统计_HSPR_FeesDebtsCutSearchNine_UpdateStat");
                TWBusinRule TWBusinA = new BusinessRule.TWBusinRule(SQLConnStr);
                TWBusinA.HSPR_FeesDebtsCutSearchNine_UpdateStat(strUserCode);



                // Reports completion at the full total, whatever value k reached.
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, DataCount, DataCount, "完成");
                AppGlobal.Statist_Del(strReqHand);
                IsOK = true;
                State = 2;
            }
            catch (Exception ex)
            {
                // Posts the error text to the same user's progress with a total of 1, so the
                // tracker shows the failure.
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, 0, 1, "错误_" + ex.Message.ToString());
                AppGlobal.LogError(ex, ReqPath);
                ErrMsg = ex.Message;
                ErrorTime = DateTime.Now;
                Percent = 0;
                // State 3 marks failure and State 2 above marks success; Dowork does not set State
                // 1 itself.
                State = 3;

            }
            finally
            {
                // Runs on success and failure alike: FinishTime is stamped and Percent is reset to
                // 0, so this field never keeps a finished run's last percentage.
                FinishTime = DateTime.Now;
                Percent = 0;
            }
        }
    }
}
