/*
 * Handles bank-collection lists: paged search, per-list detail batches, confirming or cancelling a
 * list against its payment channel, and a stored-procedure audit step, chosen by the OpType string
 * in Operate. Every handler reads its parameters from the first row of the passed DataTable, so
 * callers must send at least one row. Searches return EasyUI-style JSON built from the summed
 * count. Save and cancel return "true" or "false". One bank-name case builds a JSON transaction
 * message from the list's records, posts it over HTTP, logs the request and reply to
 * CommitContextYJT, and then sets the list's state from the HTTP status.
 */
using BusinessRule;
using BusinessRule.CallTL;
using DBComTables.House;
using HM.DBUtility;
using Libraries.核心;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// 银行支付
    /// </summary>
    public class BankSurrTLAudit : PubInfo
    {
        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="OpType">操作名称</param>   
        /// <param name="Data">DataRow:参数</param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // Unknown OpType values fall through to default, so the caller gets an empty string
            // rather than an error.
            string jsonstr = string.Empty;

            // Matching is exact and case-sensitive, so "Search" would hit the default branch.
            switch (OpType)
            {
                case "search":
                    jsonstr = SearchBankSurrTLAudit(Data);
                    break;
                case "DetailSearch":
                    jsonstr = DetailSearch(Data);
                    break;
                case "SaveAuditDetail":
                    jsonstr = SaveAuditDetail(Data);
                    break;
                case "CancelAuditDetail":
                    jsonstr = CancelAuditDetail(Data);
                    break;
                case "BankSurrAudit":
                    jsonstr = BankSurrAudit(Data);
                    break;
                default:
                    break;
            }

            return jsonstr;
        }

        /// <summary>
        /// 银行支付
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchBankSurrTLAudit(DataTable Data)
        {
            string flag = string.Empty;
            // Rows[0] throws on an empty table; all handlers below depend on this single parameter
            // row.
            DataRow dr = Data.Rows[0];

            StringBuilder sbWhere = new StringBuilder();
            // Starts from the login community and is replaced only when the request has a CommID
            // that is non-empty and not "0". The replacement selects the connection string further
            // down.
            string iCommID =Bp.LoginCommID;
            if (Data.Columns.Contains("CommID") && !string.IsNullOrEmpty(dr["CommID"].ToString())&&dr["CommID"].ToString()!="0")
            {
                // The value is converted to an integer before formatting, so the WHERE fragment
                // always holds a number even for bad input.
                sbWhere.Append(string.Format(" and CommID = {0}", AppGlobal.StrToInt(dr["CommID"].ToString()).ToString()));
                iCommID = AppGlobal.ChkStr(dr["CommID"].ToString()); 
            }

            if (Data.Columns.Contains("BeginDate1") && !string.IsNullOrEmpty(dr["BeginDate1"].ToString()))
            {
                // datediff(day, X, BeginDate) >= 0 compares whole days only, so a BeginDate late
                // on the same calendar day as X still gives 0 and matches.
                sbWhere.Append(string.Format(" and datediff(day,'{0}',BeginDate) >= 0 ",
                    AppGlobal.ChkStr(dr["BeginDate1"].ToString())));
            }
            if (Data.Columns.Contains("BeginDate2") && !string.IsNullOrEmpty(dr["BeginDate2"].ToString()))
            {
                // With both bounds set this forms an inclusive day range; for example, equal
                // BeginDate1 and BeginDate2 match every row whose BeginDate falls on that one day.
                sbWhere.Append(string.Format(" and datediff(day,'{0}',BeginDate) <= 0 ",
                    AppGlobal.ChkStr(dr["BeginDate2"].ToString())));
            }
            if (Data.Columns.Contains("IsAudit") && !string.IsNullOrEmpty(dr["IsAudit"].ToString()))
            {
                // isnull maps a null IsAudit to 0, so filtering on 0 also returns lists that were
                // never audited.
                sbWhere.Append(" AND isnull(IsAudit,0) = " + AppGlobal.StrToInt(dr["IsAudit"].ToString()).ToString());
            }
            if (Data.Columns.Contains("AuditUser") && !string.IsNullOrEmpty(dr["AuditUser"].ToString()))
            {
                sbWhere.Append(" AND AuditUserName = '" + AppGlobal.ChkStr(dr["AuditUser"].ToString()) + "'");
            }
            if (Data.Columns.Contains("SurrID") && !string.IsNullOrEmpty(dr["SurrID"].ToString()))
            {
                // The same isnull rule applies here, so a SurrID that parses to 0 also matches
                // rows whose SurrID is null.
                sbWhere.Append(" AND isnull(SurrID,0) = " + AppGlobal.StrToLong(dr["SurrID"].ToString()).ToString());
            }
            string iSelect = "";
            if (Data.Columns.Contains("IsSelect"))
            {
                // When the column is absent, iSelect stays empty, which is not "0", so the request
                // takes the else branch below.
                iSelect = dr["IsSelect"].ToString();
            }
            string connStr = "";
            // Only the exact text "0" takes this search path; any other value, including empty,
            // uses iCommID directly.
            if (iSelect == "0")//如果查询
            {
                // A login community that is empty or non-numeric gives a value of 0 or less here
                // and so takes the multi-community branch.
                if (AppGlobal.StrToInt(iCommID) > 0)//点击导航条，从导航条获取小区ID
                {
                    connStr = Burst.GetCommBurstConnectonStr(iCommID, Bp.LoginCorpID);//导航条单小区
                }
                else
                {
                    connStr = Burst.GetCommBurstConnectonStr("601413", Bp.LoginCorpID);//多小区，多小区报表统一给601413使用
                    // The predicate is always false, so the paging call still runs but yields no
                    // rows.
                    sbWhere.Append(" and 1<0 ");//导航条显示全部小区时，默认不显示结果集
                }

            }
            else
            {
                // No positive-ID check is made here; the connection comes from whatever iCommID
                // holds, either the login community or the request's CommID.
                connStr = Burst.GetCommBurstConnectonStr(iCommID, Bp.LoginCorpID);//修改时
            }
            int iTotal = 0;
            int iSumCount = 0;
            // page and rows must exist as columns or the indexer throws. iSumCount, not iTotal,
            // becomes the grid total.
            using (DataTable dt = new TWBusinRule(connStr).HSPR_BankSurr_CutPage(out iTotal, out iSumCount, sbWhere.ToString()
                    , AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString())))
            {
                flag = JSONHelper.DataTableToEasyUiJson(iSumCount, dt);
            }

            return flag;
        }

        /// <summary>
        /// 根据代收清单 查询 详细
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DetailSearch(DataTable Data)
        {
            string flag = string.Empty;
            DataRow dr = Data.Rows[0];

            int iTotal;
            int iSumCount;

            //搜索条件
            StringBuilder sbWhere = new StringBuilder();
            // Unlike the list search, CommID and SurrID are required columns here and the query
            // runs on the main charge connection, not a per-community one.
            sbWhere.Append(string.Format(" and CommID = {0}", AppGlobal.StrToInt(dr["CommID"].ToString()).ToString()));
            sbWhere.Append(string.Format(" and SurrID = {0}", AppGlobal.StrToLong(dr["SurrID"].ToString()).ToString()));

            using (DataTable dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankRecordBatch_CutPage(out iTotal, out iSumCount, sbWhere.ToString()
                , AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString())))
            {
                flag = JSONHelper.DataTableToEasyUiJson(iSumCount, dt);
            }

            return flag;
        }

        /// <summary>
        /// 保存单据信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SaveAuditDetail(DataTable Data)
        {
            // Starts as "true", so a zero TrxID with a zero OrderNo, or an unmatched bank name,
            // returns "true" without changing anything.
            string ret = "true";
            DataRow dr = Data.Rows[0];
            string strBankName = "";
            try
            {
                int CommID = AppGlobal.StrToInt(dr["CommID"].ToString());
                Int64 SurrID = AppGlobal.StrToLong(dr["SurrID"].ToString());
                Int64 TrxID = AppGlobal.StrToLong(dr["TrxID"].ToString());
                strBankName = dr["BankName"].ToString();
                // A positive TrxID takes precedence; OrderNo and BankName are then ignored even
                // when set.
                if (TrxID > 0)
                {
                    // The external record is confirmed first. If that call throws, the local list
                    // update on the next line never runs and the catch logs the failure.
                    new TWBusinRule(ConnectionType.CallTl).TL_Info_CommAudit(TrxID);
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateTrx(CommID, SurrID, TrxID, 1);

                }
                else
                {
                    Int64 OrderNo = AppGlobal.StrToLong(dr["OrderNo"].ToString());
                    // An OrderNo that is missing or converts to 0 skips confirmation altogether.
                    if (OrderNo > 0)//
                    {
                        // Bank names must match these literals exactly; any other name does
                        // nothing in this method.
                        switch (strBankName)
                        {
                            case "易极付":
                                new TWBusinRule(ConnectionType.Yjf).YJF_Info_CommAudit(OrderNo);//通用配置
                                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateOrder(CommID, SurrID, OrderNo, 1);
                                break;
                            case "中国银行":
                                new TWBusinRule(ConnectionType.Zgb).ZGB_Info_CommAudit(OrderNo);
                                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateOrder(CommID, SurrID, OrderNo, 1);
                                break;
                            case "翼支付":
                                new TWBusinRule(ConnectionType.Yzf).YZF_Info_CommAudit(OrderNo);
                                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateOrder(CommID, SurrID, OrderNo, 1);
                                break;
                            case "南昌银行":
                                new TWBusinRule(ConnectionType.Ncc).NCC_Info_CommAudit(OrderNo);//通用配置
                                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateOrder(CommID, SurrID, OrderNo, 1);
                                break;
                            case "银结通在线支付":
                                // This case uses YJTPay's own result. YJTPay catches its own
                                // exceptions and returns "false", so the catch below does not run
                                // for its failures.
                                ret = YJTPay(CommID, SurrID, OrderNo);

                                break;
                            default: break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Quotes are doubled so the message fits inside the SQL literal; "false" goes into
                // Context to mark the entry as an error log.
                new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).ExecuteSql(string.Format("insert into CommitContextYJT (Context,ReturnContext,time) values ('{0}','{1}',getdate())",
                   "false", ("异常支付方式：" + strBankName + "|异常方法：SaveAuditDetail" + "|异常对像：" + e.Source + "|" + "异常消息：" + e.Message).Replace("'", "''")));
                ret = "false";
            }

            return ret;
        }
        /// <summary>
        /// Sends one collection list as a batch message and then records the outcome. The header
        /// comes from the list's record totals and the community's agent settings, and each body
        /// entry comes from a filtered record row. The list's SurrState is set to 2 when the HTTP
        /// status is OK and to 4 otherwise, and on failure the linked fees are released. Returns
        /// "true" only on an OK status.
        /// </summary>
        private string YJTPay(int iCommID, Int64 iSurrID, Int64 iOrderNo)
        {
            // Stays "false" on any exception or non-OK status; only the success branch sets
            // "true".
            string ret = "false";
            try
            {
                header iHeader = new header();
                // An aggregate without GROUP BY always returns one row. With no matching records,
                // count is 0 and a null Amount turns into an empty string through ToString.
                string iparams = string.Format(@"select sum(ActAllDueAmount) as Amount,count(1) as count  from Tb_HSPR_BankRecordBatch where SurrID = {0}", iSurrID);

                DataTable iDt = new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).Query(iparams).Tables[0];
                if (iDt.Rows.Count > 0)
                {
                    iHeader.transactionSize = iDt.Rows[0]["count"].ToString();
                    iHeader.totalAmount = iDt.Rows[0]["Amount"].ToString();
                }

                iparams = string.Format("select * from [dbo].[Tb_HSPR_BankYJTAgentSet] where commid='{0}' and ISNULL(isdelete,0)=0", iCommID);
                DataTable iBankYJTAgentSetDt = new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).Query(iparams).Tables[0];
                // Missing agent settings throw here. The catch below logs the error and returns
                // "false", and no request is sent and no state is changed.
                if (iBankYJTAgentSetDt.Rows.Count <= 0)
                {
                    throw new Exception("小区" + iCommID + "未配置银行信息");
                }
                // If several non-deleted settings rows exist, only the first row returned is used.
                DataRow drBankYJTAgentSet = iBankYJTAgentSetDt.Rows[0];

                iHeader.fileName = "";
                iHeader.referenceFileName = "";

                iHeader.initiateCode = drBankYJTAgentSet["initiateCode"].ToString();
                iHeader.initiateDepositBankNumber = drBankYJTAgentSet["initiateDepositBankNumber"].ToString();
                iHeader.initiateDepositBankAccount = drBankYJTAgentSet["initiateDepositBankAccount"].ToString();

                // Records may map to several clearing codes, but only the first returned row fills
                // receiverCode; it stays empty when nothing maps.
                iparams = string.Format("SELECT ClearBankCode FROM Tb_YJT_BankAllocation WHERE BankCode IN(SELECT BankNo FROM Tb_HSPR_BankRecordBatch WHERE SurrID='{0}' GROUP BY BankNo)", iSurrID);
                iDt = new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).Query(iparams).Tables[0];
                iHeader.receiverCode = "";
                if (iDt.Rows.Count > 0)
                {
                    iHeader.receiverCode = iDt.Rows[0]["ClearBankCode"].ToString();
                }
                iHeader.businessType = "00703";
                iHeader.transactionType = "105301";
                iHeader.messageType = "";
                iHeader.currencyCode = "CNY";
                iHeader.failedSize = "";
                iHeader.failedAmount = "";
                iHeader.responseCode = "";
                iHeader.customizeMessage = "";
                iHeader.customizeMessageLength = "";
                iHeader.mac = "";

                string iparamsBody = string.Format(@"select *  from view_HSPR_BankRecordBatch_Filter where SurrID = {0}", iSurrID);
                DataTable iBodyDt = new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).Query(iparamsBody).Tables[0];
                List<body> BodyList = new List<body>();
                for (int i = 0; i < iBodyDt.Rows.Count; i++)
                {
                    body iBody = new body();
                    // Serial numbers are 100000 plus the row index, so the first body is "100000"
                    // and the third is "100002". They are unique only within one message.
                    iBody.serialNumber = (100000 + i).ToString();
                    // Uses the server's local date at build time, so every entry in one message
                    // has the same entrust date.
                    iBody.entrustDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                    iBody.clearingDate = "";
                    iBody.userNumber = iBodyDt.Rows[i]["BankCustCode"].ToString();
                    iBody.initiateBranchCode = "";
                    iBody.receiverBranchCode = "";
                    iBody.payerAccount = iBodyDt.Rows[i]["BankAccount"].ToString();
                    // payerName is filled from the BankIDs column of the filtered view.
                    iBody.payerName = iBodyDt.Rows[i]["BankIDs"].ToString();
                    iBody.payerContact = "";
                    iBody.agreementNumber = iBodyDt.Rows[i]["BankAgreement"].ToString();
                    iBody.amount = iBodyDt.Rows[i]["ActAllDueAmount"].ToString();
                    iBody.serviceFee = "0";
                    iBody.memo = "";
                    iBody.customizeMessage = "";
                    iBody.customizeMessageLength = "";
                    iBody.processingSerialNumber = "";
                    iBody.responseCode = "";
                    iBody.mac = "";

                    BodyList.Add(iBody);

                }

                message iMessage = new message();
                iMessage.header = iHeader;
                iMessage.body = BodyList;

                transaction iTransaction = new transaction();
                iTransaction.organCode = drBankYJTAgentSet["organCode"].ToString();
                iTransaction.transactionTypeCode = drBankYJTAgentSet["transactionTypeCode"].ToString();
                iTransaction.clearingBankNumber = drBankYJTAgentSet["clearingBankNumber"].ToString();

                // The list's SurrID is sent as text in extraParameter.
                iTransaction.extraParameter = iSurrID.ToString();
                iTransaction.message = iMessage;

                Context contex = new Context();
                contex.clearing = "cfbs";
                contex.transaction = iTransaction;
                // A missing callbackurl setting makes ToString throw a NullReferenceException,
                // which the catch below logs.
                contex.callback = ConfigurationManager.AppSettings["callbackurl"].ToString();
                // Serialized once, so the Content-MD5 header and the posted body come from the
                // same string.
                string PostString = JsonConvert.SerializeObject(contex);

                string url = "/transaction";
                #region
                Dictionary<string, string> headerParams = new Dictionary<string, string>();
                Dictionary<string, string> formParams = new Dictionary<string, string>();
                Dictionary<string, string> bodyParams = new Dictionary<string, string>();
                List<string> excludeHeaders = new List<string>();


                headerParams.Add("Content-Type", "application/json; charset=utf-8");
                headerParams.Add("Accept", "application/json; charset=utf-8");
                // The digest is taken over the UTF-8 bytes of PostString, which matches the
                // charset declared in the Content-Type header.
                headerParams.Add("Content-MD5", MessageDigestUtil.Base64AndMD5(Encoding.UTF8.GetBytes(PostString)));
                headerParams.Add("X-Proxy-BRATAREN-CorpId", "1853");
                bodyParams.Add("", PostString);

                excludeHeaders.Add("X-Proxy-BRATAREN-CorpId");


                #endregion
                string Errors = "";

                string ResultContext = "";
                // 2 is the SurrState written on success; the failure branch switches it to 4.
                int feestype = 2;
                // All four settings are required; any missing key throws before the request is
                // sent.
                string host = ConfigurationManager.AppSettings["yjthost"].ToString();
                string appKey = ConfigurationManager.AppSettings["yjtappKey"].ToString();
                string appSecret = ConfigurationManager.AppSettings["yjtappSecret"].ToString();
                string appStage = ConfigurationManager.AppSettings["yjtAppStage"].ToString();

                using (HttpWebResponse response = HttpUtilYJT.HttpPost(host, url, appStage, appKey, appSecret, 30000, headerParams, formParams, bodyParams, excludeHeaders))
                {
                    // StatusCode.ToString() yields the enum name, such as "OK" for 200, and the
                    // check below depends on that text.
                    Errors = response.StatusCode.ToString();
                    System.IO.Stream responseStream = response.GetResponseStream();
                    System.IO.StreamReader strd = new System.IO.StreamReader(responseStream, System.Text.Encoding.GetEncoding("utf-8"));
                    ResultContext = strd.ReadToEnd();
                }



                // The request and reply are logged before any state change, so the exchange is
                // recorded even if the updates that follow fail.
                new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).ExecuteSql(string.Format("insert into CommitContextYJT (Context,ReturnContext,time) values ('{0}','{1}',getdate())", PostString.Replace("'", "''"), (ResultContext + "|返回状态:" + Errors).Replace("'", "''")
                    ));

                // Any status name other than "OK", for example "Created" for 201, is treated as a
                // failure.
                if (Errors != "OK")
                {
                    feestype = 4;
                    // This update matches on OrderNo only, not on community or SurrID.
                    string iparamsOrder = string.Format("update Tb_HSPR_BankSurr set IsAudit=1,SurrState={0} where OrderNo={1}", feestype, iOrderNo);
                    new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).ExecuteSql(iparamsOrder);
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateOrder(iCommID, iSurrID, iOrderNo, 1);

                    // Clears IsBank on every fee linked to this SurrID through the record detail
                    // table, so those fees are released after a failed send.
                    iparamsOrder = " update Tb_HSPR_Fees set IsBank=0 from Tb_HSPR_Fees as f inner join tb_HSPR_BankRecordDetail as d on f.FeesID = d.FeesID  where d.SurrID = " + iSurrID.ToString();

                    new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).ExecuteSql(iparamsOrder);
                }
                else
                {
                    string iparamsOrder = string.Format("update Tb_HSPR_BankSurr set IsAudit=1,SurrState={0} where OrderNo={1}", feestype, iOrderNo);
                    new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).ExecuteSql(iparamsOrder);
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateOrder(iCommID, iSurrID, iOrderNo, 1);

                    // Only this branch makes the method report success.
                    ret = "true";
                }


            }
            catch (Exception e)
            {
                // The exception message is logged and ret keeps "false"; updates that already ran
                // before the exception are not rolled back.
                new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).ExecuteSql(string.Format("insert into CommitContextYJT (Context,ReturnContext,time) values ('{0}','{1}',getdate())",
                    "false", ("异常方法：" + e.Message + "|" + "异常对像：" + e.Source + "|" + "异常消息：" + e.Message).Replace("'", "''")));

            }

            return ret;
        }
        /// <summary>
        /// 取消单据信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CancelAuditDetail(DataTable Data)
        {
            // Starts as "true". The bare catch below replaces it with "false" and does not log the
            // exception.
            string ret = "true";
            DataRow dr = Data.Rows[0];

            try
            {
                int CommID = AppGlobal.StrToInt(dr["CommID"].ToString());
                Int64 SurrID = AppGlobal.StrToLong(dr["SurrID"].ToString());
                Int64 TrxID = AppGlobal.StrToLong(dr["TrxID"].ToString());
                string strBankName = dr["BankName"].ToString();
                // The local state is set to -2 before the external delete, which is the reverse of
                // the save order. If the delete then throws, the local change remains and "false"
                // is returned.
                if (TrxID > 0)
                {
                   
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateTrx(CommID, SurrID, TrxID, -2);
                    new TWBusinRule(ConnectionType.CallTl).TL_Info_CommDelete(TrxID);
                    //银行支付 退回到 待支付才删除
                }
                else
                {
                    // An OrderNo of 0 leaves the list untouched and still returns "true".
                    Int64 OrderNo = AppGlobal.StrToLong(dr["OrderNo"].ToString());
                    if (OrderNo > 0)
                    {
                        switch (strBankName)
                        {
                            case "易极付":
                                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateOrder(CommID, SurrID, OrderNo, -2);
                                new TWBusinRule(ConnectionType.Yjf).YJF_Info_CommDelete(OrderNo);//通用配置
                                break;
                            case "中国银行":
                                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateOrder(CommID, SurrID, OrderNo, -2);
                                new TWBusinRule(ConnectionType.Zgb).ZGB_Info_CommDelete(OrderNo);
                                break;
                            case "翼支付":
                                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateOrder(CommID, SurrID, OrderNo, -2);
                                new TWBusinRule(ConnectionType.Yzf).YZF_Info_CommDelete(OrderNo);
                                //银行支付 退回到 待支付才删除
                                break;
                            case "南昌银行":
                                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateOrder(CommID, SurrID, OrderNo, -2);
                                new TWBusinRule(ConnectionType.Ncc).NCC_Info_CommDelete(OrderNo);//通用配置
                                break;
                            // Unlike saving, an unmatched bank name here still sets the local
                            // state to -2, so lists from any channel can be cancelled.
                            default:
                                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_BankSurr_UpdateOrder(CommID, SurrID, OrderNo, -2);
                                break;
                        }
                    }
                }
            }
            catch
            {
                ret = "false";
            }

            return ret;
        }
        private string BankSurrAudit(DataTable Data)
        {
            DataRow dr = Data.Rows[0];

            // A missing column leaves an empty string, which is still passed to the typed
            // parameter below.
            string SurrID = "";
            if (Data.Columns.Contains("SurrID"))
            {
                SurrID = dr["SurrID"].ToString();
            }
            string IsAuditOK = "";
            if (Data.Columns.Contains("IsAuditOK"))
            {
                IsAuditOK = dr["IsAuditOK"].ToString();
            }

            string str = "";

            int iResult;
            string strout = string.Empty;
            SqlParameter[] sqlParams = new SqlParameter[]
            {

                            new SqlParameter("@SurrID", SqlDbType.BigInt),
                            new SqlParameter("@IsAuditOK", SqlDbType.Int),
                            new SqlParameter("@AuditUserCode", SqlDbType.VarChar, 50),
                            new SqlParameter("@UserRoles", SqlDbType.VarChar, 1000),
                            new SqlParameter("@CommID", SqlDbType.Int),
                            new SqlParameter("@IsAudit", SqlDbType.Int,4,ParameterDirection.Output,true,0,0,string.Empty,DataRowVersion.Default,null),
                            };
            sqlParams[0].Value = SurrID;
            sqlParams[1].Value = IsAuditOK;
            sqlParams[2].Value = Bp.LoginUserCode.ToString();
            // Single quotes are stripped from the role list before it is passed to the procedure.
            sqlParams[3].Value = Bp.LoginRoles.Replace("'", ""); ;
            // The community comes from the login session, not from the request row.
            sqlParams[4].Value = AppGlobal.StrToInt(Bp.LoginCommID);

            DbHelperSQLP db = new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main);

            db.RunProcedure("Proc_HSPR_BankSurrAudit", sqlParams, out iResult);

            // If the procedure leaves the output unset, the value is DBNull and ToString gives an
            // empty string.
            str = sqlParams[5].Value.ToString();
            return str;
        }
    }
}
