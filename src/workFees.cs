/*
 * Runs a batch fee calculation from public fields that a caller sets before invoking dowork; the
 * caller then reads State, Percent and ResultsOmit. dowork inserts an auditing batch header and,
 * when bIsAuditing is false, pre-audits it. It then clears the user's earlier result rows. For
 * each row of myDataSet.Tables[0], it calls the detail insert once per month or per quarter of the
 * row's charge cycle and records a success or failure result each time. When bIsAuditing is false
 * it finally audits each detail ID between the batch's minimum and maximum.
 */
using System;
using System.Text;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Security;
using ELBELIA.Model;
using ELBELIA.DBUtility;

namespace Libraries
{
    public class workFees
    {
        /// <summary>
        /// 0 until dowork ends; set to 2 when the run completes and 3 when an exception is caught.
        /// </summary>
        public int State = 0;
        /// <summary>
        /// Progress as a whole percentage, updated per data row and per audited ID, and reset to 0
        /// when dowork exits.
        /// </summary>
        public int Percent = 0;
        public System.DateTime StartTime;
        public System.DateTime FinishTime;
        public System.DateTime ErrorTime;
        public bool Result = false;
        /// <summary>
        /// dowork appends one line of success and failure counts per run and never clears it, so
        /// repeated runs accumulate lines.
        /// </summary>
        public System.Text.StringBuilder ResultsOmit = new System.Text.StringBuilder("");
        public string ErrMsg;
        public string ReqPath;
        public string HitResult = "";
        public string SQLConnStr;
        public int iCommID;
        /// <summary>
        /// iCreYear1 and iCreMonth1 give the single accounting month; both the lower and upper
        /// bounds of the run are derived from them.
        /// </summary>
        public int iCreYear1;
        public int iCreMonth1;
        /// <summary>
        /// When false, the run pre-audits the batch and audits every detail afterwards.
        /// </summary>
        public bool bIsAuditing;
        /// <summary>
        /// dowork resets this to 0 at the start and sets it to 1 only when the audit phase begins.
        /// </summary>
        public int iFlagAudit;
        public string UserCode;
        public string UserRoles;

        /// <summary>
        /// These names only build the range description stored on the batch header, except CostIDs,
        /// which also decides the create type.
        /// </summary>
        public string BuildNames;
        public string CustTypeName;
        public string CostIDs;
        public string CostNames;


        /// <summary>
        /// Tables[0] must supply StanID, RoomID, CustID, CostID, HandID, MeterSign, StanFormula,
        /// CalcBeginDate, CustName, RoomSign, CostName, StanName and ChargeCycle for each row.
        /// </summary>
        public DataSet myDataSet;
        public int DataCount;
        public void dowork()
        {
            try
            {

                // The row count is kept as a decimal so the percentage division below is not
                // integer division; with zero rows the loop never divides.
                long iCount1 = System.Convert.ToInt64(myDataSet.Tables[0].Rows.Count);
                decimal iCount = System.Convert.ToDecimal(iCount1);
                int iCurrCount = 0;

                iFlagAudit = 0;
                int iSuccessful = 0;
                int iTotalFailed = 0;
                // Year times 100 plus month turns a month into an integer that grows with time,
                // because the month never exceeds 12. Both bounds start from the same month.
                int iCreDate1 = iCreYear1 * 100 + iCreMonth1;
                int iCreDate2 = iCreYear1 * 100 + iCreMonth1;

                long iAuditId = 0;
                long iDetailID = 0;
                int iCreType = 0;
                long iCostID = 0;

                string strCustName = "";
                string strRoomSign = "";
                string strCalcTypeName = "";
                string strStanName = "";

                int iCycleStartYear = iCreYear1;
                int iCycleStartMonth = iCreMonth1;
                int iStanCalcType = 0;

                //生成类型
                if (CostIDs == "")
                {
                    iCreType = 1;
                }
                else
                {
                    string[] strArr = CostIDs.Split(',');
                    if (strArr.Length == 1)
                    {
                        iCostID = AppGlobal.StrToLong(strArr[0]);
                    }
                    if (strArr.Length > 1)
                    {
                        iCreType = 3;
                        iCostID = 0;
                    }
                }

                //生成范围
                string strVar = "";
                // The description joins the building, category and cost labels with "/" in that
                // order, skipping any that are empty.
                if (BuildNames != "")
                {
                    if (strVar != "") { strVar = strVar + "/楼宇：" + BuildNames; }
                    else { strVar = "楼宇：" + BuildNames; }
                }
                if (CustTypeName != "")
                {
                    if (strVar != "") { strVar = strVar + "/类别：" + CustTypeName; }
                    else { strVar = "类别：" + CustTypeName; }
                }
                if (CostNames != "")
                {
                    if (strVar != "") { strVar = strVar + "/费用：" + CostNames; }
                    else { strVar = "费用：" + CostNames; }//费用类型
                }
                // Texts over 250 characters keep the first 250 and gain a suffix, so the stored
                // range can slightly exceed 250.
                if (strVar.Length > 250)
                {
                    strVar = strVar.Substring(0, 250) + "...等";
                }


                //插入父表
                DBComTables.Charges.TbHSPRAuditingFees tbAuditingModel = new DBComTables.Charges.TbHSPRAuditingFees();
                // AuditID is 0 before the insert, and the returned iAuditId ties every detail,
                // pre-audit and final audit to this batch.
                tbAuditingModel.AuditID = 0;
                tbAuditingModel.AuditType = TypeRule.TWAuditType.AllFees;
                tbAuditingModel.BCreUserCode = UserCode;
                tbAuditingModel.BCreDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                tbAuditingModel.BCreRange = strVar;
                tbAuditingModel.CommID = iCommID;
                tbAuditingModel.CostID = iCostID;
                tbAuditingModel.CreYear = iCreYear1;
                tbAuditingModel.CreMonth = iCreMonth1;
                tbAuditingModel.CreYear1 = iCreYear1;
                tbAuditingModel.CreMonth1 = iCreMonth1;
                // The second year and month repeat the first, so the header records a single-month
                // range.
                tbAuditingModel.CreYear2 = iCreYear1;
                tbAuditingModel.CreMonth2 = iCreMonth1;
                tbAuditingModel.CreateType = iCreType;
                iAuditId = new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFees_Base_Insert(ref tbAuditingModel);


                //执行提前审核
                if (!bIsAuditing)
                {
                    int isPre = 1;
                    new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFees_Audit(iAuditId, isPre, UserCode, UserRoles);
                }

                //删除计算结果
                new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFeesResult_Delete(iCommID, UserCode);

                int index1 = 0;
                foreach (DataRow r_loopData in myDataSet.Tables[0].Rows)
                {
                    index1 = index1 + 1;
                    // These values are reset for each row because the inner loops advance the
                    // cycle month, year and iStanCalcType.
                    iCreDate1 = iCreYear1 * 100 + iCreMonth1;
                    iCreDate2 = iCreYear1 * 100 + iCreMonth1;
                    iCycleStartYear = iCreYear1;
                    iCycleStartMonth = iCreMonth1;
                    iStanCalcType = 0;

                    long iStanID = AppGlobal.StrToLong(r_loopData["StanID"].ToString());
                    long iRoomID = AppGlobal.StrToLong(r_loopData["RoomID"].ToString());
                    long iCustID = AppGlobal.StrToLong(r_loopData["CustID"].ToString());
                    iCostID = AppGlobal.StrToLong(r_loopData["CostID"].ToString());
                    long iHandID = AppGlobal.StrToLong(r_loopData["HandID"].ToString());
                    string strMeterSign = r_loopData["MeterSign"].ToString();

                    //长租公寓
                    string strStanFormula = r_loopData["StanFormula"].ToString();

                    string strCalcBeginDate = r_loopData["CalcBeginDate"].ToString(); //具体日期

                    strCustName = r_loopData["CustName"].ToString();
                    strRoomSign = r_loopData["RoomSign"].ToString();
                    strCalcTypeName = r_loopData["CostName"].ToString();
                    strStanName = r_loopData["StanName"].ToString();



                    int iCreDateTemp = iCreDate1;
                    // With a calc begin date and no meter sign, the cycle starts at that date's
                    // month. Since both bounds equal the batch month, only a begin date in that
                    // same month passes; any other month is recorded as a failure and the row is
                    // skipped.
                    if ((strCalcBeginDate != "") && (strMeterSign == ""))
                    {
                        DateTime? d3 = AppGlobal.StrToDate(strCalcBeginDate);
                        iCycleStartYear = d3.Value.Year;
                        iCycleStartMonth = d3.Value.Month;

                        iCreDateTemp = iCycleStartYear * 100 + iCycleStartMonth;
                        if ((iCreDateTemp < iCreDate1) || (iCreDateTemp > iCreDate2))
                        {
                            iTotalFailed = iTotalFailed + 1;
                            string strStatusTemp = "失败:未在入账月份范围(" + iCreYear1.ToString() + "年" + iCreMonth1.ToString().PadLeft(2, '0') + "月到" + iCreYear1.ToString() + "年" + iCreMonth1.ToString().PadLeft(2, '0') + "月)内;";
                            new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFeesResult_Insert(iCommID, UserCode, strCustName, strRoomSign, strCalcTypeName, strStanName, iCycleStartYear, iCycleStartMonth, AppGlobal.StrDateToDate(strCalcBeginDate), strStatusTemp, 0);
                            continue;
                        }
                    }

                    //长租公寓一次多个季度
                    if ((strStanFormula == TypeRule.TWStanFormula.QuarterFixed) || (strStanFormula == TypeRule.TWStanFormula.QuarterBuildArea) || (strStanFormula == TypeRule.TWStanFormula.QuarterInteriorArea) || (strStanFormula == TypeRule.TWStanFormula.QuarterGardenArea) || (strStanFormula == TypeRule.TWStanFormula.QuarterParkArea))
                    {
                        // Tracing ChargeCycle 6 from month 11: calls are made at month 11 with 6
                        // and month 2 of the next year with 3. The temp month becomes 5 of that
                        // year, past the end bound, so the outer loop stops.
                        while (iCreDateTemp <= iCreDate2)
                        {

                            int iChargeCycle = AppGlobal.StrToInt(r_loopData["ChargeCycle"].ToString());
                            string strStatus = "";

                            // A ChargeCycle of zero or less records one failure and leaves the
                            // loop for this row.
                            if (iChargeCycle > 0)
                            {
                                //按季度
                                while (iChargeCycle > 0)
                                {
                                    int iDetailIDTemp = 0;
                                    //执行计算
                                    strStatus = new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFeesDetail_InsUpdate(iAuditId, iCommID, iCustID, iRoomID, iCostID, iStanID, iHandID, strMeterSign, iCycleStartYear, iCycleStartMonth, iChargeCycle, iStanCalcType, out iDetailIDTemp);


                                    // Only an out value of 1 counts as success. Any other value
                                    // records a failure with the status text returned by the
                                    // insert.
                                    if (iDetailIDTemp == 1)
                                    {
                                        iSuccessful = iSuccessful + 1;
                                        strStatus = "成功!" + strStatus;
                                        new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFeesResult_Insert(iCommID, UserCode, strCustName, strRoomSign, strCalcTypeName, strStanName, iCycleStartYear, iCycleStartMonth, "", strStatus, 1);
                                    }
                                    else
                                    {
                                        iTotalFailed = iTotalFailed + 1;
                                        new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFeesResult_Insert(iCommID, UserCode, strCustName, strRoomSign, strCalcTypeName, strStanName, iCycleStartYear, iCycleStartMonth, "", strStatus, 0);
                                    }

                                    iCycleStartMonth = iCycleStartMonth + 3;
                                    if (iCycleStartMonth > 12) { iCycleStartMonth = iCycleStartMonth - 12; iCycleStartYear = iCycleStartYear + 1; }

                                    iChargeCycle = iChargeCycle - 3;
                                }
                            }
                            else
                            {
                                iTotalFailed = iTotalFailed + 1;
                                strStatus = "失败:无固定周期不在此计算;";
                                new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFeesResult_Insert(iCommID, UserCode, strCustName, strRoomSign, strCalcTypeName, strStanName, iCycleStartYear, iCycleStartMonth, "", strStatus, 0);
                                break;
                            }
                            // iStanCalcType grows by 3 per outer pass and is passed to later
                            // detail calls for the same row.
                            iStanCalcType = iStanCalcType + 3;
                            iCreDateTemp = iCycleStartYear * 100 + iCycleStartMonth;
                        }
                    }
                    else
                    {
                        // Monthly cycles make one call per month. ChargeCycle 3 from month 12
                        // calls at months 12, 1 and 2, passing 3, 2 and 1, with the year rolling
                        // over after month 12.
                        while (iCreDateTemp <= iCreDate2)
                        {
                            int iChargeCycle = AppGlobal.StrToInt(r_loopData["ChargeCycle"].ToString());
                            string strStatus = "";

                            if (iChargeCycle > 0)
                            {
                                //按月
                                while (iChargeCycle > 0)
                                {
                                    int iDetailIDTemp = 0;
                                    //执行计算
                                    strStatus = new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFeesDetail_InsUpdate(iAuditId, iCommID, iCustID, iRoomID, iCostID, iStanID, iHandID, strMeterSign, iCycleStartYear, iCycleStartMonth, iChargeCycle, iStanCalcType, out iDetailIDTemp);

                                    if (iDetailIDTemp == 1)
                                    {
                                        iSuccessful = iSuccessful + 1;
                                        strStatus = "成功!" + strStatus;
                                        new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFeesResult_Insert(iCommID, UserCode, strCustName, strRoomSign, strCalcTypeName, strStanName, iCycleStartYear, iCycleStartMonth, "", strStatus, 1);
                                    }
                                    else
                                    {
                                        iTotalFailed = iTotalFailed + 1;
                                        new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFeesResult_Insert(iCommID, UserCode, strCustName, strRoomSign, strCalcTypeName, strStanName, iCycleStartYear, iCycleStartMonth, "", strStatus, 0);
                                    }

                                    iCycleStartMonth = iCycleStartMonth + 1;
                                    if (iCycleStartMonth > 12) { iCycleStartMonth = iCycleStartMonth - 12; iCycleStartYear = iCycleStartYear + 1; }

                                    iChargeCycle = iChargeCycle - 1;
                                }
                            }
                            else
                            {
                                iTotalFailed = iTotalFailed + 1;
                                strStatus = "无固定周期不在此计算";
                                new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFeesResult_Insert(iCommID, UserCode, strCustName, strRoomSign, strCalcTypeName, strStanName, iCycleStartYear, iCycleStartMonth, "", strStatus, 0);
                                break;
                            }
                            iStanCalcType = iStanCalcType + 1;
                            iCreDateTemp = iCycleStartYear * 100 + iCycleStartMonth;
                        }
                    }

                    iCurrCount = index1;
                    // Progress is the share of rows processed. For 1 of 3 rows, 33.33 converts to
                    // 33, since Convert.ToInt32 rounds a decimal to the nearest whole number.
                    Percent = System.Convert.ToInt32((decimal)index1 / iCount * 100);


                }

                // The summary totals cover every row, including those skipped for falling outside
                // the month.
                ResultsOmit.Append("成功数量：" + iSuccessful.ToString() + "\t失败数量：" + iTotalFailed.ToString() + "\r\n");
                //执行提前审核

                if (!bIsAuditing)
                {
                    iFlagAudit = 1;

                    //计算最大最小

                    long iTatol = 0; long iMinID = 0; long iMaxID = 0;
                    // The filter query yields Counts, MinIID and MaxIID for this batch. With no
                    // row returned, all three stay 0, so the loop below runs once with ID 0 and
                    // skips it.
                    DataTable CalcDateTableTemp = new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFeesDetail_FilterCount(iAuditId);
                    if (CalcDateTableTemp.Rows.Count > 0)
                    {
                        DataRow r_TempData = CalcDateTableTemp.Rows[0];
                        iTatol = AppGlobal.StrToLong(r_TempData["Counts"].ToString());
                        iMinID = AppGlobal.StrToLong(r_TempData["MinIID"].ToString());
                        iMaxID = AppGlobal.StrToLong(r_TempData["MaxIID"].ToString());
                    }
                    CalcDateTableTemp.Dispose();


                    iCount1 = iMaxID - iMinID;
                    // The denominator becomes the ID span, forced to 1 when min equals max to
                    // avoid dividing by zero. iCurrCount carries on from the data-row count.
                    iCount = System.Convert.ToDecimal(iCount1); if (iCount == 0) { iCount = 1; }

                    // Each integer from MinIID to MaxIID is audited together with iAuditId; only
                    // ID 0 is skipped.
                    for (iDetailID = iMinID; iDetailID <= iMaxID; iDetailID++)
                    {
                        iCurrCount = iCurrCount + 1;
                        if (iDetailID != 0)
                        {
                            new BusinessRule.TWBusinRule(SQLConnStr).HSPR_AuditingFeesDetail_Audit(iDetailID, iAuditId);
                        }
                        Percent = System.Convert.ToInt32((decimal)iCurrCount / iCount * 100);
                    }
                }
                // Reached only when no exception was thrown, so State 2 means every step above
                // completed.
                State = 2; //载入完成

            }
            catch (Exception ex)
            {
                // The error is logged with ReqPath, and its message and time are kept for the
                // caller, who sees State 3.
                AppGlobal.LogError(ex, ReqPath);
                ErrMsg = ex.Message;
                ErrorTime = System.DateTime.Now;
                Percent = 0;
                State = 3;

            }
            finally
            {
                // This runs on both paths, so Percent always ends at 0 and callers must use State
                // to tell success from failure.
                FinishTime = System.DateTime.Now;
                Percent = 0;
            }
        }

    }
}
