/*
 * Serves the payment report screens: it creates, submits, lists, loads, deletes and audits payment
 * reports, and lists periods that have not yet been paid in. Operate reads OpType and passes the
 * whole request table to one private handler, and every handler reads its inputs from row 0 by
 * optional column name. Command handlers call TWBusinRule procedures and return "true|..." or
 * "false|..." strings, while query handlers return EasyUI grid JSON. FeesPaymentCre returns the
 * new PayID, which is the key that the submit, Load*, delete and audit handlers filter or act on.
 * Most grid handlers also write their SQL filter into Bp.LoginExcelSQL, so that member holds
 * whichever filter was built last.
 */
using System;
using System.Data;
using System.Web;
using Ms.BusinessRule.PublicFunctions;
using Model;
using BLL;
using KernelDev;
using System.Text;
using System.Collections.Generic;
using Dapper;
using Libraries.核心;
using BusinessRule;
using System.Linq;

namespace Libraries
{
    /// <summary>
    /// 交款报表
    /// </summary>
    public class FeesPayment : PubInfo
    {
        /// <summary>
        /// 操作方式
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        public override string Operate(string OpType, System.Data.DataTable Data)
        {
            // Stays "" when OpType matches no case, so the caller gets an empty string for an
            // unknown operation.
            string result = "";

            EasyUiTree EasyUiTree = new EasyUiTree();
            System.Data.DataSet ds = new DataSet();

            // Row 0 is read before dispatch, so a Data table with no rows throws here, even for
            // handlers such as SearchUserNoPeriod that read nothing from the request.
            DataRow dr = Data.Rows[0];
            StringBuilder tStrBuilder = new StringBuilder();

            // OpType is compared exactly and case-sensitively, and each handler's string is
            // returned unchanged.
            switch (OpType)
            {
                case "FeesPaymentCre"://生成交款报表
                    result = FeesPaymentCre(Data);
                    break;
                case "FeesPaymentSub"://交款报表提交
                    result = FeesPaymentSub(Data);
                    break;
                case "SearchUserNoPeriod"://查询交款报表用户

                    result = SearchUserNoPeriod(Data);
                    break;
                case "LoadPayment"://加载数据
                    result = LoadPayment(Data);
                    break;
                case "LoadBill":
                    result = LoadBill(Data);
                    break;
                case "LoadRece":
                    result = LoadRece(Data);
                    break;
                case "LoadDetail":
                    result = LoadDetail(Data);
                    break;
                case "LoadConSign":
                    result = LoadConSign(Data);
                    break;
                case "FeesPaymentSearch":
                    result = FeesPaymentSearch(Data);
                    break;
                case "FeesPaymentList"://加载个人审核界面的数据
                    result = FeesPaymentList(Data);
                    break;
                case "FeesPaymentDelete":
                    result = FeesPaymentDelete(Data);
                    break;
                case "FeesPaymentAudit":
                    result = FeesPaymentAudit(Data);
                    break;

                //非标准
                case "FeesPaySearchNoPeriodList"://查询交款报表-缴款期间-查询当前时间之前未交款
                    result = FeesPaySearchNoPeriodList(Data);
                    break;
                case "SearchNoPeriodUserUpdateList"://查询交款报表-未交款一览表
                    result = SearchNoPeriodUserUpdateList(Data);
                    break;
                case "SearchNoPeriodDetailList"://查询交款报表-未交款一览表-明细查询
                    result = SearchNoPeriodDetailList(Data);
                    break;
            }
            return result;
        }
        #region 交款报表
        /// <summary>
        /// 交款报表生成
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesPaymentCre(System.Data.DataTable Data)
        {
            // Only the dates and the memo come from the request; the community and the user come
            // from the login.
            DataRow dr = Data.Rows[0];
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            string UserCode = Bp.LoginUserCode;
            string BeginDate = "";
            // A missing date column leaves the date as "", which still goes to the check procedure
            // unchanged.
            if (Data.Columns.Contains("EditBeginDate"))
            {
                BeginDate = dr["EditBeginDate"].ToString();
            }
            string EndDate = "";
            if (Data.Columns.Contains("EditEndDate"))
            {
                EndDate = dr["EditEndDate"].ToString();
            }
            string PayMemo = "";

            string StarDate = BeginDate;
            string EndevDate = EndDate;
            if (Data.Columns.Contains("PayMemo"))
            {
                PayMemo = dr["PayMemo"].ToString();
            }

            // This one flag has three uses: it becomes the 0/1 argument of the check, it decides
            // whether error messages start with the login user name, and it is passed on to the
            // worker.
            bool bIsAuditing = AppGlobal.GetIsAuditing(CommID, TypeRule.TWAuditType.PaymentApply, Bp.ContionString_Burst_Charge_Main);//判定地点是否需要审核
            int iIsAuditing = 0;
            if (bIsAuditing)
            {
                iIsAuditing = 1;
            }

            string result = "";
            //判定开始时间与结束时间的范围是否已经被交款报表建立
            string State = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesPayment_Check(CommID, StarDate, EndevDate, iIsAuditing, UserCode);

            // HSPR_FeesPayment_Check returns a state code, and only "1", "2" and "3" are rejected,
            // each with its own "false|" message. Any other value, including an unexpected one,
            // goes on to create the report.
            if (State == "1")//开始时间与结束时间的范围被交款报表建立
            {
                if (bIsAuditing)
                {
                    result = "false|" + Bp.LoginUserName + "," + StarDate + "到" + EndevDate + "期间内已经交款申请！";
                }
                else
                {
                    result = "false|" + StarDate + "到" + EndevDate + "期间内已经交款申请！";
                }

                return result;
            }
            else if (State == "2")//期间超过现在时间
            {
                if (bIsAuditing)
                {
                    result = "false|" + Bp.LoginUserName + "," + StarDate + "到" + EndevDate + "期间超过现在时间！";
                }
                else
                {
                    result = "false|" + StarDate + "到" + EndevDate + "期间超过现在时间！";
                }

                return result;
            }
            else if (State == "3")//开始时间大于等于结束时间
            {
                if (bIsAuditing)
                {
                    result = "false|" + Bp.LoginUserName + "," + StarDate + "到" + EndevDate + "期间错误！";
                }
                else
                {
                    result = "false|" + StarDate + "到" + EndevDate + "期间错误！";
                }

                return result;
            }
            else
            {
                // The worker is configured field by field, so every field must be set before
                // dowork runs. It writes into the main charge database using the same period that
                // was just checked.
                workFeesPayment work = new workFeesPayment();
                work.SQLConnStr = Bp.ContionString_Burst_Charge_Main;
                work.CommID = CommID;
                work.UserCode = UserCode;
                work.BeginDate = StarDate;
                work.EndDate = EndevDate;
                work.PayMemo = PayMemo.ToString();
                work.bIsAuditing = bIsAuditing;
                work.dowork();
                // Only a worker State of 2 counts as success; any other value returns the generic
                // failure.
                if (work.State == 2)
                {
                    // The new report is read back by PayID so the reply carries the stored dates,
                    // amount and PayDate. For PayID 57 the reply is
                    // "true|<message>,57,<BeginDate>,<EndDate>,<PayAmount>,<PayDate>", split by
                    // commas after the pipe.
                    string Filter = " and PayID = " + work.PayID.ToString() + " ";
                    DataTable dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesPayment_Filter(Filter);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow drSelect = dt.Rows[0];
                        return "true|生成成功," + work.PayID.ToString() + "," + drSelect["BeginDate"].ToString() + "," + drSelect["EndDate"].ToString() + "," + drSelect["PayAmount"].ToString() + "," + drSelect["PayDate"].ToString();
                    }
                    else
                    {
                        // If the read-back finds no row, the result is failure even though the
                        // worker reported success.
                        return "false|生成失败";
                    }
                }
                else
                {
                    return "false|生成失败";
                }
            }

        }
        /// <summary>
        /// 交款报表提交
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesPaymentSub(System.Data.DataTable Data)
        {
            // Any exception in the block, from parsing or from a procedure, returns the failure
            // string. Nothing in this method reverses payment-method rows that were already
            // written.
            try
            {


                DataRow dr = Data.Rows[0];

                string PayID = "";
                if (Data.Columns.Contains("PayID"))
                {
                    PayID = dr["PayID"].ToString();
                }
                // When PayID is missing the string is "". If it parses to 0, the payment-method
                // loop is skipped, but the two refer calls below still run with that value.
                Int64 iPayID = AppGlobal.StrToLong(PayID.ToString());

                string PayMemo = "";
                if (Data.Columns.Contains("PayMemo"))
                {
                    PayMemo = dr["PayMemo"].ToString();
                }
                string sPayMemo = PayMemo.ToString();

                int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                string hiPaymentMethods = "";
                if (Data.Columns.Contains("hiPaymentMethods"))
                {
                    hiPaymentMethods = dr["hiPaymentMethods"].ToString();
                }
                string sPaymentMethods = hiPaymentMethods.ToString();//格式(10000|100.11,40001|100.11)

                if (iPayID != 0)
                {
                    if (sPaymentMethods != "")
                    {
                        // Traced example: "10000|100.11,40001|100.11" makes two InsUpdate calls,
                        // one with method "10000" and one with method "40001", each with amount
                        // 100.11.
                        string[] sPaymentMethodsArr = sPaymentMethods.Split(new char[] { ',' });
                        foreach (string item in sPaymentMethodsArr)
                        {
                            // Empty items, such as those left by a trailing comma, are skipped. An
                            // item without '|' has no index 1, so the read throws and the catch
                            // returns failure.
                            if (item != "")
                            {
                                string[] sPaymentMethodArr = item.Split(new char[] { '|' });
                                string ksPaymentMethod = sPaymentMethodArr[0];
                                decimal kPaymentAmount = AppGlobal.StrToDec(sPaymentMethodArr[1]);
                                // Payment-method rows are written through Bp.LoginSQLConnStr,
                                // while the refer calls below use
                                // Bp.ContionString_Burst_Charge_Main.
                                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_FeesPaymentMethod_InsUpdate(CommID, iPayID, ksPaymentMethod, kPaymentAmount);
                            }
                        }
                    }
                }

                // Refer runs before ReferReceipts, and both run only after every method row is
                // written. If ReferReceipts throws, Refer has already run, yet the caller is told
                // the submit failed.
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesPayment_Refer(iPayID, sPayMemo);//提交
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesPayment_ReferReceipts(iPayID);//提交
                return "true|交款报表提交成功";
            }
            catch
            {
                return "false|交款报表提交失败";
            }
        }
        /// <summary>
        /// 查询交款报表用户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchUserNoPeriod(System.Data.DataTable Data)
        {
            // Unlike the other handlers, this one takes nothing from Data; its input is the login
            // community and user.
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            bool bIsAuditing = AppGlobal.GetIsAuditing(CommID, TypeRule.TWAuditType.PaymentApply, Bp.ContionString_Burst_Charge_Main);
            DataTable dt;
            // With auditing on, the search covers only the login user's unpaid periods; otherwise
            // it covers the whole community.
            if (bIsAuditing)
            {
                dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesPayment_SearchUserNoPeriod(CommID, Bp.LoginUserCode);
            }
            else
            {
                dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesPayment_SearchNoPeriod(CommID);
            }

            // The grid total is simply the number of rows returned.
            return JSONHelper.DataTableToEasyUiJson(dt.Rows.Count, dt);
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private string LoadPayment(System.Data.DataTable Data)
        {
            // LoadBill, LoadRece, LoadDetail and LoadConSign follow this same pattern; only the
            // view name and the sort column change.
            string PayID = "";
            DataRow dr = Data.Rows[0];
            if (Data.Columns.Contains("PayID"))
            {
                PayID = dr["PayID"].ToString();
            }


            string CommID = "";
            if (Data.Columns.Contains("CommID"))
            {
                CommID = dr["CommID"].ToString();
            }

            // CommID falls back to the login community when the column is missing or StrToInt
            // gives 0.
            if (AppGlobal.StrToInt(CommID) == 0)
            {
                CommID = Bp.LoginCommID;
            }

            // PayID is turned into a long before it goes into the filter, so only a number reaches
            // the SQL text: "57" becomes " and PayID = 57 ".
            long result = AppGlobal.StrToLong(PayID);
            string sFilter = " and PayID = " + result.ToString() + " ";
            // With no PayID the filter becomes the always-false " and 1<0", which gives an empty
            // grid instead of a filter on whatever StrToLong returns for "".
            if (PayID == "")
            {
                sFilter = " and 1<0";
            }
            // Overwrites whatever filter an earlier handler stored in this member.
            Bp.LoginExcelSQL = sFilter;
            int Page, Total;
            string viewName = "view_HSPR_FeesPayment_FeesDailyCorpCommiss_Filter";
            string SQLConnStr = "";
            if (AppGlobal.StrToInt(CommID) > 0)
            {
                // If the community lookup throws, the exception is swallowed and SQLConnStr stays
                // "", and that empty string is what GetList receives.
                try
                {
                    SQLConnStr = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
                }
                catch (Exception)
                {
                }
            }

            // The request must have "page" and "rows" columns, because reading a missing column
            // throws. Results are sorted by DailySNum with IID as key, and the Page and Total
            // outputs are not used.
            System.Data.DataSet ds = BaseGetData.GetList(SQLConnStr, out Page, out Total, sFilter.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "DailySNum", 0, viewName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private string LoadBill(System.Data.DataTable Data)
        {
            string PayID = "";
            DataRow dr = Data.Rows[0];
            if (Data.Columns.Contains("PayID"))
            {
                PayID = dr["PayID"].ToString();
            }

            string CommID = "";
            if (Data.Columns.Contains("CommID"))
            {
                CommID = dr["CommID"].ToString();
            }

            if (AppGlobal.StrToInt(CommID) == 0)
            {
                CommID = Bp.LoginCommID;
            }

            long result = AppGlobal.StrToLong(PayID);
            string sFilter = " and PayID = " + result.ToString() + " ";
            if (PayID == "")
            {
                sFilter = " and 1<0";
            }
            Bp.LoginExcelSQL = sFilter;
            int Page, Total;
            // Same flow as LoadPayment, reading the bill view for the report.
            string viewName = "view_HSPR_FeesPayment_Bill_Filter";
            string SQLConnStr = "";
            if (AppGlobal.StrToInt(CommID) > 0)
            {
                try
                {
                    SQLConnStr = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
                }
                catch (Exception)
                {
                }
            }

            // Sorted and keyed on IID.
            System.Data.DataSet ds = BaseGetData.GetList(SQLConnStr, out Page, out Total, sFilter.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 0, viewName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private string LoadRece(System.Data.DataTable Data)
        {
            string PayID = "";
            DataRow dr = Data.Rows[0];
            if (Data.Columns.Contains("PayID"))
            {
                PayID = dr["PayID"].ToString();
            }

            string CommID = "";
            if (Data.Columns.Contains("CommID"))
            {
                CommID = dr["CommID"].ToString();
            }

            if (AppGlobal.StrToInt(CommID) == 0)
            {
                CommID = Bp.LoginCommID;
            }

            long result = AppGlobal.StrToLong(PayID);
            string sFilter = " and PayID = " + result.ToString() + " ";
            if (PayID == "")
            {
                sFilter = " and 1<0";
            }
            Bp.LoginExcelSQL = sFilter;
            int Page, Total;
            // Same flow as LoadPayment, reading the receipts view.
            string viewName = "view_HSPR_FeesPayment_FeesReceipts_Filter";
            string SQLConnStr = "";
            if (AppGlobal.StrToInt(CommID) > 0)
            {
                try
                {
                    SQLConnStr = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
                }
                catch (Exception)
                {
                }
            }
            // Sorted by BillsSign with IID as key, like LoadDetail and LoadConSign.
            System.Data.DataSet ds = BaseGetData.GetList(SQLConnStr, out Page, out Total, sFilter.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "BillsSign", 0, viewName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private string LoadDetail(System.Data.DataTable Data)
        {
            string PayID = "";
            DataRow dr = Data.Rows[0];
            if (Data.Columns.Contains("PayID"))
            {
                PayID = dr["PayID"].ToString();
            }

            string CommID = "";
            if (Data.Columns.Contains("CommID"))
            {
                CommID = dr["CommID"].ToString();
            }

            if (AppGlobal.StrToInt(CommID) == 0)
            {
                CommID = Bp.LoginCommID;
            }

            long result = AppGlobal.StrToLong(PayID);
            string sFilter = " and PayID = " + result.ToString() + " ";
            if (PayID == "")
            {
                sFilter = " and 1<0";
            }
            Bp.LoginExcelSQL = sFilter;
            int Page, Total;
            // Same flow as LoadPayment, reading the fee-detail view.
            string viewName = "view_HSPR_FeesPayment_FeesDetail_Filter";
            string SQLConnStr = "";
            if (AppGlobal.StrToInt(CommID) > 0)
            {
                try
                {
                    SQLConnStr = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
                }
                catch (Exception)
                {
                }
            }
            System.Data.DataSet ds = BaseGetData.GetList(SQLConnStr, out Page, out Total, sFilter.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "BillsSign", 0, viewName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        /// <returns></returns>
        private string LoadConSign(System.Data.DataTable Data)
        {
            string PayID = "";
            DataRow dr = Data.Rows[0];
            if (Data.Columns.Contains("PayID"))
            {
                PayID = dr["PayID"].ToString();
            }


            // Here the filter is built before CommID is resolved; the two steps do not depend on
            // each other, so their order does not change the result.
            long result = AppGlobal.StrToLong(PayID);
            string sFilter = " and PayID = " + result.ToString() + " ";
            if (PayID == "")
            {
                sFilter = " and 1<0";
            }

            string CommID = "";
            if (Data.Columns.Contains("CommID"))
            {
                CommID = dr["CommID"].ToString();
            }

            if (AppGlobal.StrToInt(CommID) == 0)
            {
                CommID = Bp.LoginCommID;
            }

            Bp.LoginExcelSQL = sFilter;
            int Page, Total;
            // Same flow as LoadPayment, reading the consignment view.
            string viewName = "view_HSPR_FeesPayment_FeesConSign_Filter";
            string SQLConnStr = "";
            if (AppGlobal.StrToInt(CommID) > 0)
            {
                try
                {
                    SQLConnStr = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
                }
                catch (Exception)
                {
                }
            }

            System.Data.DataSet ds = BaseGetData.GetList(SQLConnStr, out Page, out Total, sFilter.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "BillsSign", 0, viewName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 交款报表查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesPaymentSearch(System.Data.DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string BeginDate = "";
            string EndDate = "";
            if (Data.Columns.Contains("EditBeginDate"))
            {
                BeginDate = dr["EditBeginDate"].ToString();
            }
            if (Data.Columns.Contains("EditEndDate"))
            {
                EndDate = dr["EditEndDate"].ToString();
            }
            string StarDate = BeginDate;
            string EndevDate = EndDate;

            string IsAccount = "";
            if (Data.Columns.Contains("IsAccount"))
            {
                IsAccount = dr["IsAccount"].ToString();
            }

            string IsGather = "";
            if (Data.Columns.Contains("IsGather"))
            {
                IsGather = dr["IsGather"].ToString();
            }


            // The base filter keeps rows of the login community that are not deleted and are
            // submitted. isnull makes a NULL flag count as 0, so an unset IsRefer is treated as
            // not submitted.
            string Filter = "  and CommID = " + Bp.LoginCommID + " and isnull(IsDelete,0) = 0 and isnull(IsRefer,0) = 1 ";
            // Each flag is added only when sent, and it goes through StrToInt first: IsAccount "1"
            // adds " and isnull(IsAccount,0) = 1 ".
            if (IsAccount.ToString() != "")
            {
                Filter = Filter + " and isnull(IsAccount,0) = " + AppGlobal.StrToInt(IsAccount).ToString() + " ";
            }
            if (IsGather.ToString() != "")
            {
                Filter = Filter + " and isnull(IsGather,0) = " + AppGlobal.StrToInt(IsGather).ToString() + " ";
            }

            // The date range is used only when both ends are given, and it tests PayDate with
            // BETWEEN, which includes both ends. Doubling any single quote keeps each value inside
            // its SQL literal.
            if (!string.IsNullOrEmpty(StarDate) && !string.IsNullOrEmpty(EndevDate))
            {
                Filter = Filter + " AND PayDate BETWEEN '" + StarDate.Replace("'", "''") + "' AND '" + EndevDate.Replace("'", "''") + "'  ";
            }

            Bp.LoginExcelSQL = Filter;
            int Page, Total;
            string viewName = "view_HSPR_FeesPayment_Filter";
            // Queries through Bp.LoginSQLConnStr, not a per-community connection, sorted and keyed
            // by PayID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out Page, out Total, Filter.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "PayID", 0, viewName, "PayID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 加载个人审核界面的数据
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesPaymentList(System.Data.DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string BeginDate = "";
            string EndDate = "";
            if (Data.Columns.Contains("EditBeginDate"))
            {
                BeginDate = dr["EditBeginDate"].ToString();
            }
            if (Data.Columns.Contains("EditEndDate"))
            {
                EndDate = dr["EditEndDate"].ToString();
            }
            string CommID = "";
            if (Data.Columns.Contains("CommID"))
            {
                CommID = dr["CommID"].ToString();
            }

            string StarDate = BeginDate;
            string EndevDate = EndDate;

            string IsAccount = "";
            if (Data.Columns.Contains("IsAccount"))
            {
                IsAccount = dr["IsAccount"].ToString();
            }

            string IsGather = "";
            if (Data.Columns.Contains("IsGather"))
            {
                IsGather = dr["IsGather"].ToString();
            }


            // Same deleted and submitted conditions as FeesPaymentSearch, but the community scope
            // is decided below.
            string Filter = " and isnull(IsDelete,0) = 0 and isnull(IsRefer,0) = 1 ";
            // A nonzero CommID limits the list to that community. Otherwise the list takes every
            // community whose OrganCode starts with Bp.LoginOrganCorp, through LIKE '<prefix>%'.
            if (AppGlobal.StrToInt(CommID) != 0)
            {
                Filter = Filter + " and CommID = " + AppGlobal.StrToInt(CommID).ToString() + " ";
            }
            else
            {
                Filter = Filter + " and OrganCode like '" + Bp.LoginOrganCorp + "%' ";
            }

            if (IsAccount.ToString() != "")
            {
                Filter = Filter + " and isnull(IsAccount,0) = " + AppGlobal.StrToInt(IsAccount).ToString() + " ";
            }
            if (IsGather.ToString() != "")
            {
                Filter = Filter + " and isnull(IsGather,0) = " + AppGlobal.StrToInt(IsGather).ToString() + " ";
            }
            // Both dates are needed. Unlike FeesPaymentSearch, this tests the report's own period,
            // so only reports that lie wholly inside the range match. For a range from the 1st to
            // the 31st, a report running from the 25th to the 5th of the next month is left out.
            if (StarDate != "" && EndevDate != "")
            {
                if (StarDate != "")
                {
                    Filter = Filter + " and BeginDate >= '" + StarDate.Replace("'", "''") + "' ";
                }
                if (EndevDate != "")
                {
                    Filter = Filter + " and EndDate <= '" + EndevDate.Replace("'", "''") + "' ";
                }
            }

            Bp.LoginExcelSQL = Filter;
            int Page, Total;
            string viewName = "view_HSPR_FeesPayment_Filter";
            // Sorted and keyed by PayID, like the search grid.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out Page, out Total, Filter.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "PayID", 0, viewName, "PayID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 交款报表删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesPaymentDelete(System.Data.DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string PayID = "";
            if (Data.Columns.Contains("PayID"))
            {
                PayID = dr["PayID"].ToString();
            }

            // A failure to resolve the connection, or any exception from either delete procedure,
            // returns "false|删除失败".
            try
            {
                string CommID = "";
                if (Data.Columns.Contains("CommID"))
                {
                    CommID = dr["CommID"].ToString();
                }

                if (AppGlobal.StrToInt(CommID) == 0)
                {
                    CommID = Bp.LoginCommID;
                }
                string SQLConnStr = "";
                if (AppGlobal.StrToInt(CommID) > 0)
                {
                    try
                    {
                        // A failed lookup is swallowed, so the delete procedures may receive an
                        // empty connection string. They then throw, and the outer catch reports
                        // the failure.
                        SQLConnStr = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
                    }
                    catch (Exception)
                    {
                    }
                }

                // The report is deleted first and its receipts second, both keyed by the same
                // parsed PayID on the same connection. If the second call throws, the first has
                // already run.
                new TWBusinRule(SQLConnStr).HSPR_FeesPayment_Delete(AppGlobal.StrToLong(PayID));
                new TWBusinRule(SQLConnStr).HSPR_FeesPayment_DeleteReceipts(AppGlobal.StrToLong(PayID));
                return "true|删除成功";
            }
            catch
            {
                return "false|删除失败";
            }
        }
        /// <summary>
        /// 审核
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesPaymentAudit(System.Data.DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string PayID = "";
            if (Data.Columns.Contains("PayID"))
            {
                PayID = dr["PayID"].ToString();
            }

            string PayMemo = "";
            if (Data.Columns.Contains("PayMemo"))
            {
                PayMemo = dr["PayMemo"].ToString();
            }

            string AuditType = "";
            if (Data.Columns.Contains("AuditType"))// 0 特约报表  1 非特约报表
            {
                AuditType = dr["AuditType"].ToString();
            }

            // Audit defaults to 1 when the request has no Audit column, and that value is the last
            // argument of the audit procedure.
            int Audit = 1;
            if (Data.Columns.Contains("Audit"))
            {
                Audit = AppGlobal.StrToInt(dr["Audit"].ToString());
            }


            string CommID = "";
            if (Data.Columns.Contains("CommID"))
            {
                CommID = dr["CommID"].ToString();
            }

            if (AppGlobal.StrToInt(CommID) == 0)
            {
                CommID = Bp.LoginCommID;
            }

            try
            {
                Int64 iPayID = AppGlobal.StrToLong(PayID.ToString());
                string sPayMemo = PayMemo.ToString();
                // AuditType is parsed with StrToInt, so a missing column passes whatever StrToInt
                // returns for "".
                int iAuditType = AppGlobal.StrToInt(AuditType.ToString());
                string SQLConnStr = "";
                if (AppGlobal.StrToInt(CommID) > 0)
                {
                    try
                    {
                        SQLConnStr = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
                    }
                    catch (Exception)
                    {
                    }
                }
                // The audit is recorded under the login user code, not a user taken from the
                // request.
                new TWBusinRule(SQLConnStr).HSPR_FeesPayment_Audit(iPayID, sPayMemo, Bp.LoginUserCode, iAuditType, Audit);
                return "true|审核成功";
            }
            catch (Exception)
            {
                return "false|审核失败";
            }
        }
        #endregion

        #region 查询交款报表-缴款期间-查询当前时间之前未交款
        /// <summary>
        /// 查询交款报表-缴款期间-查询当前时间之前未交款
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesPaySearchNoPeriodList(System.Data.DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string CommID = "";
            if (Data.Columns.Contains("CommID"))
            {
                CommID = dr["CommID"].ToString();
            }

            // With no CutEndDate column, the cut-off is the server's current time in the form
            // yyyy-MM-dd HH:mm:ss.
            string CutEndDate = "";
            if (Data.Columns.Contains("CutEndDate"))
            {
                CutEndDate = dr["CutEndDate"].ToString();
            }
            else
            {
                CutEndDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            }

            int iCommID = AppGlobal.StrToInt(CommID.ToString());
            // The corporation argument of the amount procedures is Bp.LoginOrganCorp, while the
            // database list below is selected by Bp.LoginCorpID.
            string sCorpID = Bp.LoginOrganCorp;
            // The auditing flag is computed once, with an empty community and the login
            // connection, and is applied to every database queried below.
            bool bIsAuditing = AppGlobal.GetIsAuditing("", TypeRule.TWAuditType.PaymentApply, Bp.LoginSQLConnStr);  //判断地点是否需要审计：缴款报表为地点级别审核确认，而不是 赠送或调账

            IEnumerable<BurstModel> burstModelList = null;
            //首先查询总部局数据库信息
            using (IDbConnection Conn = new System.Data.SqlClient.SqlConnection(AppKDev.AppWebSettings("SQLContionString").ToString()))
            {
                // Dapper binds CorpID as a parameter and buffers the rows by default, so the list
                // can still be enumerated after the using block closes the connection.
                burstModelList = Conn.Query<BurstModel>("SELECT * FROM Tb_System_Burst WHERE CorpID=@CorpID AND BurstType='CHARGE'", new { CorpID = Bp.LoginCorpID });
            }

            // With no charge databases configured, the reply is an empty grid.
            if (burstModelList == null || burstModelList.Count() == 0)
            {
                return JSONHelper.DataTableToEasyUiJson(new DataTable());
            }

            DataTable dataTable = null;
            foreach (var item in burstModelList)
            {
                // Builds one connection string per database from that row's IP, database name,
                // user and password fields, with fixed timeout and pooling settings.
                var dataBaseConn = "Connect Timeout=100;Connection Lifetime=60;Max Pool Size=2048;Min Pool Size=0;Pooling=true;" +
                    "data source=" + item.DataBaseIp + ";initial catalog=" + item.DataBaseName + ";PWD=" + item.DataBasePwd +
                    ";persist security info=False;user id=" + item.DataBaseUser + ";packet size=4096";

                DataTable thisDt;
                // The same procedure runs against each database; with auditing on, the per-user
                // variant runs instead.
                if (bIsAuditing)
                {
                    thisDt = new TWBusinRule(dataBaseConn).HSPR_FeesPayment_SearchUserNoPeriodAmount(iCommID, sCorpID, CutEndDate);
                }
                else
                {
                    thisDt = new TWBusinRule(dataBaseConn).HSPR_FeesPayment_SearchNoPeriodAmount(iCommID, sCorpID, CutEndDate);
                }
                if (thisDt != null && thisDt.Rows.Count > 0)
                {
                    // The first non-empty result supplies the schema through Clone, and later rows
                    // are copied by ItemArray, which goes by position. Every database must
                    // therefore return the same columns in the same order, or Rows.Add throws or
                    // puts values in the wrong columns.
                    if (dataTable == null) dataTable = thisDt.Clone();
                    for (int i = 0; i < thisDt.Rows.Count; i++)
                    {
                        dataTable.Rows.Add(thisDt.Rows[i].ItemArray);
                    }
                }
            }

            // If every database returned nothing, the reply is again an empty grid.
            if (dataTable == null)
            {
                return JSONHelper.DataTableToEasyUiJson(new DataTable());
            }

            DataView dv = dataTable.DefaultView;
            // Sorting by BeginDate interleaves rows from different databases in date order, so the
            // merged table must have a BeginDate column.
            dv.Sort = " BeginDate asc ";

            // The total is the merged row count; the sorted copy is what gets serialized.
            return JSONHelper.DataTableToEasyUiJson(dataTable.Rows.Count, dv.ToTable());
        }
        #endregion

        #region 查询交款报表-未交款一览表
        /// <summary>
        /// 查询交款报表-未交款一览表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchNoPeriodUserUpdateList(System.Data.DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string CommID = "";
            if (Data.Columns.Contains("CommID"))
            {
                CommID = dr["CommID"].ToString();
            }

            string BeginDate = "";
            if (Data.Columns.Contains("BeginDate"))
            {
                BeginDate = dr["BeginDate"].ToString();
            }

            string EndDate = "";
            if (Data.Columns.Contains("EndDate"))
            {
                EndDate = dr["EndDate"].ToString();
            }

            string ChargeMode = "";
            if (Data.Columns.Contains("ChargeMode"))
            {
                ChargeMode = dr["ChargeMode"].ToString();
            }


            int iCommID = AppGlobal.StrToInt(CommID.ToString());
            string sBeginDate = BeginDate.ToString();
            string sEndDate = EndDate.ToString();
            string sChargeMode = ChargeMode;
            string sFilter = "时间从 " + sBeginDate + " 到 " + sEndDate;

            // The main charge connection is used unless CommID is sent. Unlike the Load* handlers,
            // this lookup is not wrapped in a try, so its exception reaches the caller of Operate.
            string SQLConnStr = Bp.ContionString_Burst_Charge_Main;
            if (CommID != "")
            {
                SQLConnStr = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
            }

            // Auditing is decided on the chosen connection, so it can differ from one community to
            // another.
            bool bIsAuditing = AppGlobal.GetIsAuditing("", TypeRule.TWAuditType.PaymentApply, SQLConnStr);  //判断地点是否需要审计：缴款报表为地点级别审核确认，而不是 赠送或调账
            DataTable dt;
            if (bIsAuditing)
            {
                dt = new TWBusinRule(SQLConnStr).HSPR_FeesPayment_SearchUserNoPeriodUser_Update(iCommID, sBeginDate, sEndDate, sChargeMode);
            }
            else
            {
                dt = new TWBusinRule(SQLConnStr).HSPR_FeesPayment_SearchNoPeriodUser_Update(iCommID, sBeginDate, sEndDate, sChargeMode);
            }

            // A new row is built as a total line, using the result table's schema.
            DataRow drM = dt.NewRow();
            decimal iPayAmount = 0;

            // The sum covers every returned row, and a DBNull PayAmount makes Convert.ToDecimal
            // throw. Example: amounts 100.00 and 50.50 give a total of 150.50.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                iPayAmount = iPayAmount + Convert.ToDecimal(dt.Rows[i]["PayAmount"]);
            }

            // The total row gets a label in CommName and a UserCode of 999999. With the ascending
            // sort below, it lands at the end whenever the real user codes sort lower.
            drM["CommName"] = "金额合计";
            drM["PayAmount"] = iPayAmount;
            drM["UserCode"] = 999999;
            dt.Rows.Add(drM);

            DataView dv = dt.DefaultView;
            dv.Sort = " UserCode asc ";
            // The reported count includes the total row.
            return JSONHelper.DataTableToEasyUiJson(dt.Rows.Count, dv.ToTable());
        }
        #endregion

        #region 查询交款报表-未交款一览表-明细查询
        /// <summary>
        /// 查询交款报表-未交款一览表-明细查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchNoPeriodDetailList(System.Data.DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string CommID = "";
            if (Data.Columns.Contains("CommID"))
            {
                CommID = dr["CommID"].ToString();
            }

            string BeginDate = "";
            if (Data.Columns.Contains("BeginDate"))
            {
                BeginDate = dr["BeginDate"].ToString();
            }

            string EndDate = "";
            if (Data.Columns.Contains("EndDate"))
            {
                EndDate = dr["EndDate"].ToString();
            }

            string UserCode = "";
            if (Data.Columns.Contains("UserCode"))
            {
                UserCode = dr["UserCode"].ToString();
            }


            int iCommID = AppGlobal.StrToInt(CommID.ToString());
            string sUserCode = UserCode.ToString();
            string sBeginDate = BeginDate.ToString();
            string sEndDate = EndDate.ToString();

            // Same connection choice as SearchNoPeriodUserUpdateList: the main charge database, or
            // the community's database when CommID is sent, with no try around the lookup.
            string SQLConnStr = Bp.ContionString_Burst_Charge_Main;
            if (CommID != "")
            {
                SQLConnStr = 核心.Burst.GetCommBurstConnectonStr(CommID, Bp.LoginCorpID);
            }

            // The auditing flag again selects the per-user or the community-wide detail procedure;
            // both take the requested UserCode and date range.
            bool bIsAuditing = AppGlobal.GetIsAuditing("", TypeRule.TWAuditType.PaymentApply, SQLConnStr);  //判断地点是否需要审计：缴款报表为地点级别审核确认，而不是 赠送或调账
            DataTable dt;
            if (bIsAuditing)
            {
                dt = new TWBusinRule(SQLConnStr).HSPR_FeesPayment_SearchUserNoPeriodDetail(iCommID, sUserCode, sBeginDate, sEndDate);
            }
            else
            {
                dt = new TWBusinRule(SQLConnStr).HSPR_FeesPayment_SearchNoPeriodDetail(iCommID, sUserCode, sBeginDate, sEndDate);
            }

            DataView dv = dt.DefaultView;
            // Detail rows are ordered by ReceID ascending, and the count is the number of rows
            // returned.
            dv.Sort = " ReceID asc ";
            return JSONHelper.DataTableToEasyUiJson(dt.Rows.Count, dv.ToTable());
        }
        #endregion


    }
}
