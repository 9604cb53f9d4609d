/*
 * Handles front-end requests for voucher, cash-journal and customer push records. Each request
 * arrives as the first row of a DataTable, and the result is a "true|..." or "false|..." string or
 * EasyUI grid JSON. Operate resolves the community ID and connection string into fields that every
 * handler shares, then dispatches on the operation name. Generate handlers call a business-rule
 * routine that returns a record ID, then re-read that record to report its state. Submit handlers
 * re-read the stored rows, build a JSON body by string concatenation, hand it to a refer routine
 * and read back the send result. Load handlers build a SQL filter and page through a view.
 */
using Newtonsoft.Json;
using System;
using System.Data;
using System.Text;
using System.Web;

namespace Libraries
{
    public class UFJDPushFees : PubInfo
    {
        /// <summary>
        /// Supplies the login values read below (LoginCommID, LoginCorpID, LoginOrganCode,
        /// LoginOrganCorp, LoginUserCode). Each list loader also writes its last WHERE fragment
        /// into LoginExcelSQL.
        /// </summary>
        BasePage Bp = new BasePage();
        /// <summary>
        /// Set by Operate before the switch. Every TWBusinRule and BaseGetData call in this class
        /// uses it, so the private handlers depend on being reached through Operate.
        /// </summary>
        string ContionString = "";
        /// <summary>
        /// Community ID resolved by Operate. When it is positive, list filters match that CommID;
        /// when it is 0, they match only rows whose CommID is exactly 0.
        /// </summary>
        int CommID = 0;

        /// <summary>
        /// 功能
        /// </summary>
        /// <param name="OpType">操作类型(GetList=获取列表,table=统计表，column=统计列表)</param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // No case sets this when OpType matches nothing, so an unknown operation returns an
            // empty string rather than a false message.
            string strRtn = "";
            EasyUiTree easyui = new EasyUiTree();
            DataSet ds = new DataSet();
            // Only the first row carries parameters. An empty table throws here, before any case
            // runs.
            DataRow dr = Data.Rows[0];
            StringBuilder sb = new StringBuilder();

            //连接字符串处理
            string strCommID = "";
            if (Data.Columns.Contains("CommID"))
            {
                strCommID = dr["CommID"].ToString();
            }
            // A CommID column that is missing or empty leaves strCommID empty, and the next line
            // then falls back to the login community.
            CommID = AppGlobal.StrToInt(strCommID);
            if(CommID == 0) CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            // The main charge database is the default. It is replaced by the community's own
            // connection whenever a nonzero ID is known; for example, CommID 1001 passes "1001"
            // and LoginCorpID to GetCommBurstConnectonStr.
            ContionString = Bp.ContionString_Burst_Charge_Main;
            if (CommID != 0) ContionString = Libraries.核心.Burst.GetCommBurstConnectonStr(CommID.ToString(), Bp.LoginCorpID);

            // Case labels are compared exactly and are case-sensitive, so "Delete" would match
            // nothing while "delete" does.
            switch (OpType)
            {
                case "DueCre":   //生成费用凭证
                    strRtn = PushDueCre(Data);
                    break;
                case "ChargeCre":   //生成收费对账
                    strRtn = PushChargeCre(Data);
                    break;
                case "JournalCre":   //生成资金日报
                    strRtn = PushJournalCre(Data);
                    break;
                case "CustCre":   //生成客户
                    strRtn = PushCustCre(Data);
                    break;
                case "PushSub":   //提交费用凭证
                    strRtn = PushSub(Data);
                    break;
                case "PushSubJournal":   //提交资金日报
                    strRtn = PushSubJournal(Data);
                    break;
                case "PushSubCust":   //提交客户
                    strRtn = PushSubCust(Data);
                    break;
                case "LoadPushHead":   //加载费用凭证
                    strRtn = LoadPushHead(Data);
                    break;
                case "LoadPushEntry":   //加载费用凭证表体
                    strRtn = LoadPushEntry(Data);
                    break;
                case "LoadPushJournal":   //加载资金日报表体
                    strRtn = LoadPushJournal(Data);
                    break;
                case "LoadCust":   //加载客户设置列表
                    strRtn = LoadCust(Data);
                    break;
                case "LoadSendCust":   //加载推送客户列表
                    strRtn = LoadSendCust(Data);
                    break;
                case "SearchNoPeriod":   //查询无核算项目的科目
                    strRtn = SearchNoPeriod(Data);
                    break;
                case "delete":   //删除费用凭证
                    string strVID = "";
                    if (Data.Columns.Contains("VID"))
                    {
                        strVID = dr["VID"].ToString();
                    }
                    // Deletion only happens when VID converts to a positive number. Anything else
                    // returns the false message without opening a business-rule object.
                    Int64 lngVID = AppGlobal.StrToLong(strVID);
                    if (lngVID > 0)
                    {
                        BusinessRule.TWBusinRule brhrt = new BusinessRule.TWBusinRule(ContionString);
                        // The success message is returned as soon as this call comes back; no
                        // follow-up query checks that the head record is gone.
                        brhrt.UFJDVoucher_Head_Delete(lngVID);
                        strRtn = "true|删除成功";
                    }
                    else
                    {
                        strRtn = "false|没有要删除的数据!";
                    }
                    break;
                case "CustDelete":   //删除客户
                    string strSendID = "";
                    if (Data.Columns.Contains("SendID"))
                    {
                        strSendID = dr["SendID"].ToString();
                    }
                    // Same guard as the voucher delete: only a positive SendID reaches
                    // UFJDVoucher_SendCust_Delete.
                    Int64 lngSendID = AppGlobal.StrToLong(strSendID);
                    if (lngSendID > 0)
                    {
                        BusinessRule.TWBusinRule brhrt = new BusinessRule.TWBusinRule(ContionString);
                        brhrt.UFJDVoucher_SendCust_Delete(lngSendID);
                        strRtn = "true|删除成功";
                    }
                    else
                    {
                        strRtn = "false|没有要删除的数据!";
                    }
                    break;
            }
            return strRtn;
        }

        #region 业务查询

        /// <summary>
        /// 加载费用凭证表体
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LoadPushEntry(DataTable Data)
        {
            string VID = "";
            DataRow dr = Data.Rows[0];
            if (Data.Columns.Contains("VID"))
            {
                VID = dr["VID"].ToString();
            }
            // The empty check on the next lines tests the raw string, not lngVID. A VID column
            // that is present but non-numeric still produces a "VID = n" filter from whatever
            // StrToLong returns.
            Int64 lngVID = AppGlobal.StrToLong(VID);
            string strWhere = " and VID = " + lngVID.ToString() + " ";
            if (VID == "")
            {
                // 1<0 is never true, so a missing VID yields an empty grid instead of listing
                // entries from every voucher.
                strWhere = " and 1<0";
            }
            // Every list loader in this class makes this same assignment before querying.
            Bp.LoginExcelSQL = strWhere;

            int totalCount = 0, PageCount = 0;
            string tableName = "view_UFJDVoucher_Entry_Filter";
            // page and rows are required here. A missing column throws, and so does a value
            // Convert.ToInt32 cannot parse. Rows come from the entry view sorted by Entry_ID, with
            // IID as the key column.
            DataSet ds = BaseGetData.GetList(ContionString, out totalCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "Entry_ID", 0, tableName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 加载资金日报表体
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LoadPushJournal(DataTable Data)
        {
            string VID = "";
            DataRow dr = Data.Rows[0];
            if (Data.Columns.Contains("VID"))
            {
                VID = dr["VID"].ToString();
            }
            // Same VID handling as LoadPushEntry: an absent VID becomes the never-true filter.
            Int64 lngVID = AppGlobal.StrToLong(VID);
            string strWhere = " and VID = " + lngVID.ToString() + " ";
            if (VID == "")
            {
                strWhere = " and 1<0";
            }
            Bp.LoginExcelSQL = strWhere;

            int totalCount = 0, PageCount = 0;
            string tableName = "view_UFJDVoucher_Journal_Filter";
            // Journal lines are paged from their own view and sorted by BillID rather than
            // Entry_ID.
            DataSet ds = BaseGetData.GetList(ContionString, out totalCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "BillID", 0, tableName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        #endregion

        #region 方法

        /// <summary>
        /// 获取凭证BODY
        /// </summary>
        /// <param name="DTable"></param>
        /// <returns></returns>
        private string GetVoucherBills(DataTable DTable)
        {
            // Collects one JSON object per row, with commas between them. An empty table leaves it
            // empty, and that makes the method return "".
            StringBuilder sbBills = new StringBuilder("");
            // m counts rows already written, which decides whether a separator follows the current
            // entry. n numbers the auxiliary and cash-flow fields within one entry.
            int m = 0;
            int n = 0;
            string strEntrys = "";
            // Taken from the first row only, so that row's IsCashflow flag decides cash-flow
            // output for every entry in the voucher.
            int iIsCashflow = 0;

            // The voucher header is built from the first row. The remaining rows contribute only
            // entry lines, so all rows are expected to share header values.
            string strheader = "{";
            if (DTable.Rows.Count > 0)
            {
                DataRow drTmp = DTable.Rows[0];
                iIsCashflow = AppGlobal.StrToInt(drTmp["IsCashflow"].ToString());
                // The approval flag is fixed at "0" whatever the data holds.
                strheader += "\"isVerify\":\"" + "0" + "\"";//是否审批标识：0 未审批 1 已审批
                strheader += ",\"isImpCashflow\":\"" + drTmp["IsCashflow"].ToString() + "\"";//现金流量导入标识：1 导入 0 不导入
                // JavaScriptStringEncode escapes quotes, backslashes and control characters in
                // free-text fields. Numeric, date and code fields on neighbouring lines are
                // written without escaping.
                strheader += ",\"companyNumber\":\"" + HttpUtility.JavaScriptStringEncode(drTmp["Company"].ToString()) + "\"";//公司编码
                // PreparedDate fills both bookedDate and bizDate, in whatever text form the
                // column's ToString produces.
                strheader += ",\"bookedDate\":\"" + drTmp["PreparedDate"].ToString() + "\"";//记账日期
                strheader += ",\"bizDate\":\"" + drTmp["PreparedDate"].ToString() + "\"";//业务日期
                strheader += ",\"periodYear\":\"" + drTmp["Fiscal_Year"].ToString() + "\"";//会计年
                strheader += ",\"periodNumber\":\"" + drTmp["Accounting_Period"].ToString() + "\"";//会计期间
                strheader += ",\"voucherType\":\"" + HttpUtility.JavaScriptStringEncode(drTmp["Voucher_Type"].ToString()) + "\"";//凭证类型编码
                strheader += ",\"attaches\":\"" + drTmp["Attachment_Number"].ToString() + "\"";//附件数
                strheader += ",\"description\":\"" + HttpUtility.JavaScriptStringEncode(drTmp["Memo1"].ToString()) + "\"";//凭证摘要
                strheader += ",\"voucherNumber\":\"" + HttpUtility.JavaScriptStringEncode(drTmp["Voucher_ID"].ToString()) + "\"";//凭证号
                strheader += ",\"creator\":\"" + HttpUtility.JavaScriptStringEncode(drTmp["Enter"].ToString()) + "\"";//制单人
                strheader += ",\"poster\":\"" + HttpUtility.JavaScriptStringEncode(drTmp["Cashier"].ToString()) + "\"";//出纳
                strheader += ",\"auditor\":\"" + HttpUtility.JavaScriptStringEncode(drTmp["Checker"].ToString()) + "\"";//审核人
            }

            // Each row becomes one entry of the single voucher. The header is not rebuilt per row.
            foreach (DataRow dr in DTable.Rows)
            {
                m++;

                //辅助项信息
                string strAsst = dr["AsstInfos"].ToString();
                string strAsstInfos = "";
                if (strAsst != "")
                {
                    strAsstInfos = "{";
                    // All auxiliary items of a row go into one object with sequence 1,
                    // distinguished only by the numeric suffix on each field name.
                    strAsstInfos += "\"asstSeq\":\"" + "1" + "\"";//辅助行号
                    strAsstInfos += ",\"bizDate\":\"" + dr["PreparedDate"].ToString() + "\"";//辅助业务日期
                    strAsstInfos += ",\"originalAmount\":\"" + dr["Amount"].ToString() + "\"";//辅助原币金额
                    // Collapsing "||" to "|" first means both single and double separators split
                    // items the same way.
                    string[] strasstArray = strAsst.Replace("||", "|").Split('|');
                    n = 0;
                    foreach (string strasst in strasstArray)
                    {
                        string[] strArray = strasst.Replace("---", "|").Split('|');
                        // n advances even for items skipped by the length check below. So
                        // "A---1---X|bad|C---3---Y" writes suffixes 1 and 3, with no 2.
                        n++;
                        // An item needs type, number and name; anything shorter is dropped
                        // silently. Parts past the third are ignored.
                        if (strArray.Length >= 3)
                        {
                            strAsstInfos += ",\"asstActType" + n.ToString() + "\":\"" + strArray[0] + "\"";//辅助核算类型编码1（参照固定资产等辅助核算项目预置信息）
                            strAsstInfos += ",\"asstActNumber" + n.ToString() + "\":\"" + strArray[1] + "\"";//辅助项编码1
                            strAsstInfos += ",\"asstActName" + n.ToString() + "\":\"" + HttpUtility.JavaScriptStringEncode(strArray[2]) + "\"";//辅助项名称1
                        }
                    }
                    strAsstInfos += "}";
                }


                //现金流量信息
                string strCashFlow = dr["CashFlowInfos"].ToString();
                string strCashFlowInfos = "";
                int iItemflag = 0;
                // Cash-flow lines are written only when this row has CashFlowInfos and the first
                // row's IsCashflow is 1. With any other flag the column is ignored.
                if (strCashFlow != "" && iIsCashflow == 1)
                {
                    // Set whenever this block is entered, so itemflag reads "1" on every cash-flow
                    // object that is written.
                    iItemflag = 1;
                    // Same separators as AsstInfos: items split on "|" after doubling is
                    // collapsed, and fields split on "---".
                    string[] strCashArray = strCashFlow.Replace("||", "|").Split('|');
                    n = 0;
                    foreach (string strCash in strCashArray)
                    {
                        string[] strArray = strCash.Replace("---", "|").Split('|');
                        // At least five fields are needed. For example,
                        // "1---P01---S01---100.00---T" gives oppAccountSeq 1, primaryItem P01,
                        // supplyItem S01, all three amounts 100.00 and type T.
                        if (strArray.Length >= 5)
                        {
                            // Objects are comma-joined within this row's cashFlowInfos array.
                            if (strCashFlowInfos != "") strCashFlowInfos += ",";
                            strCashFlowInfos += "{";
                            strCashFlowInfos += "\"oppAccountSeq\":\"" + strArray[0] + "\"";//对方科目分录
                            strCashFlowInfos += ",\"itemflag\":\"" + iItemflag + "\"";//是否考虑合并抵销
                            strCashFlowInfos += ",\"primaryItem\":\"" + strArray[1] + "\"";//主表项
                            strCashFlowInfos += ",\"supplyItem\":\"" + strArray[2] + "\"";//补充项

                            // Both coefficients are fixed at "0" regardless of input.
                            strCashFlowInfos += ",\"primaryCoef\":\"" + "0" + "\"";//主表项系数
                            strCashFlowInfos += ",\"supplyCoef\":\"" + "0" + "\"";//补充项系数

                            // One amount fills the original, local and report currency values,
                            // which matches the fixed rate of 1.000 set on the entry.
                            strCashFlowInfos += ",\"cashflowAmountOriginal\":\"" + strArray[3] + "\"";//现金流量原币金额
                            strCashFlowInfos += ",\"cashflowAmountLocal\":\"" + strArray[3] + "\"";//现金流量本币金额
                            strCashFlowInfos += ",\"cashflowAmountRpt\":\"" + strArray[3] + "\"";//现金流量报告币金额
                            strCashFlowInfos += ",\"type\":\"" + strArray[4] + "\"";//现金流量明细类型

                            // Fields six to eight, when all present, add one auxiliary triple with
                            // suffix 1. A seventh field on its own is ignored.
                            if (strArray.Length >= 8)
                            {
                                n = 1;
                                strCashFlowInfos += ",\"cashAsstActType" + n.ToString() + "\":\"" + strArray[5] + "\"";//现金流辅助核算类型1
                                strCashFlowInfos += ",\"cashAsstActNumber" + n.ToString() + "\":\"" + strArray[6] + "\"";//现金流辅助核算编码1
                                strCashFlowInfos += ",\"cashAsstActName" + n.ToString() + "\":\"" + HttpUtility.JavaScriptStringEncode(strArray[7]) + "\"";//现金流辅助核算名称1
                            }

                            strCashFlowInfos += "}";
                        }
                    }
                }


                //票据参照
                string strAsso = dr["AssoInfos"].ToString();
                string strAssoInfos = "";
                if (strAsso != "")
                {
                    strAssoInfos = "{";
                    strAssoInfos += "\"assoId\":\"" + dr["AssoInfos"].ToString() + "\"";//票据签发ID
                    strAssoInfos += "}";
                }

                strEntrys = "{";
                strEntrys += "\"entrySeq\":\"" + dr["Entry_ID"].ToString() + "\"";//行号
                strEntrys += ",\"voucherAbstract\":\"" + HttpUtility.JavaScriptStringEncode(dr["Abstract"].ToString()) + "\"";//摘要
                strEntrys += ",\"accountNumber\":\"" + dr["Account_Code"].ToString() + "\"";//科目编码
                // Currency is always RMB at rate 1.000 for every entry. No foreign-currency column
                // is read.
                strEntrys += ",\"currencyNumber\":\"" + "RMB" + "\"";//币种编码
                strEntrys += ",\"localRate\":\"" + "1.000" + "\"";//本币汇率
                decimal decDebit = AppGlobal.StrToDec(dr["Primary_Debit_Amount"].ToString());
                decimal decCredit = AppGlobal.StrToDec(dr["Primary_Credit_Amount"].ToString());
                decimal decOriginal = AppGlobal.StrToDec(dr["Amount"].ToString());
                // Direction defaults to 1 (debit). It becomes -1 only when the credit is nonzero
                // and the debit is zero. For example, debit 0 and credit 250 give -1, debit 100
                // and credit 0 give 1, and both zero or both nonzero stay 1.
                int DC = 1;
                if (decDebit != 0 && decCredit == 0) DC = 1;
                if (decCredit != 0 && decDebit == 0) DC = -1;
                strEntrys += ",\"entryDC\":\"" + DC.ToString() + "\"";//借贷方向
                // originalAmount comes from the Amount column, not from the debit or credit
                // values, so it can differ from them.
                strEntrys += ",\"originalAmount\":\"" + decOriginal.ToString() + "\"";//原币金额
                strEntrys += ",\"qty\":\"" + dr["Credit_Quantity"].ToString() + "\"";//数量
                // Measurement, settlement and cash flags are sent as fixed empty or zero values.
                strEntrys += ",\"measurement\":\"" + "" + "\"";//计量单位编码
                strEntrys += ",\"price\":\"" + dr["Unit_Price"].ToString() + "\"";//单价
                strEntrys += ",\"debitAmount\":\"" + decDebit.ToString() + "\"";//借方金额
                strEntrys += ",\"creditAmount\":\"" + decCredit.ToString() + "\"";//贷方金额
                strEntrys += ",\"bizNumber\":\"" + "" + "\"";//结算码
                strEntrys += ",\"settlementNumber\":\"" + "" + "\"";//结算单号
                strEntrys += ",\"settlementType\":\"" + "" + "\"";//结算方式
                strEntrys += ",\"cussent\":\"" + "0" + "\"";//现金标识

                // Each optional array is added only when its part produced text, so entries
                // without auxiliary, cash-flow or bill data omit those keys entirely.
                if(strAsstInfos != "")
                {
                    strEntrys += ",\"asstInfos\":[" + strAsstInfos + "]";
                }

                if (strCashFlowInfos != "")
                {
                    strEntrys += ",\"cashFlowInfos\":[" + strCashFlowInfos + "]";
                }

                if (strAssoInfos != "")
                {
                    strEntrys += ",\"assoInfos\":[" + strAssoInfos + "]";
                }

                strEntrys += "}";
                sbBills.Append(strEntrys);
                // The comma is added only while m is below the row count. With three rows, commas
                // follow entries 1 and 2 and none follows entry 3.
                if (sbBills.ToString() != "" && m < DTable.Rows.Count)
                {
                    sbBills.Append(",");
                }
            }

            // The entries array is attached to the header even when empty, but the check below
            // discards the whole result in that case.
            strheader += ",\"entrys\":[" + sbBills.ToString() + "]";
            strheader += "}";

            string strRtn = "";
            // An empty table returns "", which PushSub treats as no data and reports without
            // calling the refer routine.
            if (sbBills.ToString() != "")
            {
                strRtn = "{";
                // The envelope carries billType Voucher, sourceFunction TW and a bills array
                // holding exactly one header, so one call produces one voucher.
                strRtn += "\"billType\":\"" + "Voucher" + "\"";  //   单据档案类型编码   非空
                strRtn += ",\"sourceFunction\":\"" + "TW" + "\"";  //   来源单位   非空
                strRtn += ",\"bills\":[" + strheader.ToString() + "]";
                strRtn += "}";
            }

            return strRtn;
        }

        /// <summary>
        /// 获取资金日报BODY
        /// </summary>
        /// <param name="DTable"></param>
        /// <returns></returns>
        private string GetJournalBills(DataTable DTable)
        {
            // Unlike the voucher body, each row here is a separate bill rather than an entry under
            // one shared header.
            StringBuilder sbBills = new StringBuilder("");
            int m = 0;

            foreach (DataRow dr in DTable.Rows)
            {
                m++;
                string strBill = "{";
                // Only Description is escaped in this method. Every other column is written as its
                // raw ToString text.
                strBill += "\"billId\":\"" + dr["BillID"].ToString() + "\"";//资金流水内码
                strBill += ",\"number\":\"" + dr["Number"].ToString() + "\"";//资金流水号
                strBill += ",\"company\":\"" + dr["Company"].ToString() + "\"";//公司
                strBill += ",\"accountBank\":\"" + dr["AccountBank"].ToString() + "\"";//银行账户
                strBill += ",\"currency\":\"" + dr["Currency"].ToString() + "\"";//币种
                strBill += ",\"createDate\":\"" + dr["CreateDate"].ToString() + "\"";//制单日期
                strBill += ",\"period\":\"" + dr["Period"].ToString() + "\"";//记账期间
                strBill += ",\"assisDate\":\"" + dr["AssisDate"].ToString() + "\"";//起息日期
                strBill += ",\"settlementNumber\":\"" + dr["SettlementNumber"].ToString() + "\"";//结算号
                strBill += ",\"isDebit\":\"" + dr["IsDebit"].ToString() + "\"";//借贷方向
                strBill += ",\"amount\":\"" + dr["Amount"].ToString() + "\"";//交易金额
                strBill += ",\"oppAccountView\":\"" + dr["OppAccountView"].ToString() + "\"";//交易对方账户
                strBill += ",\"settlementType\":\"" + dr["SettlementType"].ToString() + "\"";//结算方式
                strBill += ",\"type\":\"" + dr["Type"].ToString() + "\"";//业务类型
                strBill += ",\"oppUnit\":\"" + dr["oppUnit"].ToString() + "\"";//交易对方类型
                strBill += ",\"oppAcctNumber\":\"" + dr["oppAcctNumber"].ToString() + "\"";//交易对方账号
                strBill += ",\"oppBank\":\"" + dr["OppBank"].ToString() + "\"";//交易对方银行
                strBill += ",\"billNumber\":\"" + dr["BillNumber"].ToString() + "\"";//票据号
                strBill += ",\"description\":\"" + HttpUtility.JavaScriptStringEncode(dr["Description"].ToString()) + "\"";//摘要
                strBill += "}";
                sbBills.Append(strBill);
                // The separator rule is the same as in GetVoucherBills: a comma after every row
                // except the last.
                if (sbBills.ToString() != "" && m < DTable.Rows.Count)
                {
                    sbBills.Append(",");
                }
            }

            string strRtn = "";
            // No rows returns "". PushSubJournal then reports no data and skips the refer call.
            if (sbBills.ToString() != "")
            {
                strRtn = "{";
                // Same envelope as the voucher body, with billType Journal.
                strRtn += "\"billType\":\"" + "Journal" + "\"";  //   单据档案类型编码   非空
                strRtn += ",\"sourceFunction\":\"" + "TW" + "\"";  //   来源单位   非空
                strRtn += ",\"bills\":[" + sbBills.ToString() + "]";
                strRtn += "}";
            }

            return strRtn;
        }

        /// <summary>
        /// 获取客户BODY
        /// </summary>
        /// <param name="DTable"></param>
        /// <returns></returns>
        private string GetCustBills(DataTable DTable)
        {
            // Each customer row becomes one bill. Only the customer name is escaped.
            StringBuilder sbBills = new StringBuilder("");
            int m = 0;

            foreach (DataRow dr in DTable.Rows)
            {
                m++;
                string strBill = "{";
                strBill += "\"name\":\"" + HttpUtility.JavaScriptStringEncode(dr["UFCustName"].ToString()) + "\"";//名称
                strBill += ",\"number\":\"" + dr["UFCustCode"].ToString() + "\"";//编码
                strBill += ",\"type\":\"" + dr["CustTypeCode"].ToString() + "\"";//客户类型

                // Each customer carries one entrys element naming its company code, built from the
                // same row.
                string strentrys = "{\"company\":\"" + dr["UFCorpCode"].ToString() + "\"}";
                strBill += ",\"entrys\":[" + strentrys + "]";

                strBill += "}";
                sbBills.Append(strBill);
                if (sbBills.ToString() != "" && m < DTable.Rows.Count)
                {
                    sbBills.Append(",");
                }
            }

            // An empty table returns "". PushCustCre checks for that, but PushSubCust passes the
            // result on as is.
            string strRtn = "";
            if (sbBills.ToString() != "")
            {
                strRtn = "{";
                // Same envelope as the other bodies, with billType customer.
                strRtn += "\"billType\":\"" + "customer" + "\"";  //   单据档案类型编码   非空
                strRtn += ",\"sourceFunction\":\"" + "TW" + "\"";  //   来源单位   非空
                strRtn += ",\"bills\":[" + sbBills.ToString() + "]";
                strRtn += "}";
            }

            return strRtn;
        }

        /// <summary>
        /// 加载客户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LoadCust(DataTable Data)
        {
            // Reads the optional search fields. Missing columns simply leave their filters out.
            DataRow dr = Data.Rows[0];
            string strUFCustName = "";
            if (Data.Columns.Contains("UFCustName"))
            {
                strUFCustName = dr["UFCustName"].ToString();
            }

            string strCustTypeName = "";
            if (Data.Columns.Contains("CustTypeName"))
            {
                strCustTypeName = dr["CustTypeName"].ToString();
            }

            string strUFCorpName = "";
            if (Data.Columns.Contains("UFCorpName"))
            {
                strUFCorpName = dr["UFCorpName"].ToString();
            }

            string strIsSynch = "";
            if (Data.Columns.Contains("IsSynch"))
            {
                strIsSynch = dr["IsSynch"].ToString();
            }

            string strWhere = " ";
            // The organisation filter uses LoginOrganCorp, compared against the OrganCode column.
            // The generate handlers use LoginOrganCode instead.
            string strLoginOrganCorp = Bp.LoginOrganCorp;
            Int32 iCommID = CommID;
            // With a community, NULL CommID counts as 0 via isnull. Without one, the plain "CommID
            // = 0" test excludes rows where CommID is NULL.
            if (iCommID > 0)
            {
                strWhere += " and isnull(CommID,0) = " + iCommID.ToString() + " and isnull(OrganCode,'') = '" + strLoginOrganCorp + "' ";
            }
            else
            {
                strWhere += " and CommID = 0 and isnull(OrganCode,'') = '" + strLoginOrganCorp + "' ";
            }

            // A non-empty IsSynch is converted to an integer, so the value is never quoted into
            // the SQL.
            if (strIsSynch.ToString().Trim() != "")
            {
                strWhere += " and IsSynch = " + AppGlobal.StrToInt(strIsSynch).ToString() + "";
            }

            if (strUFCustName.ToString().Trim() != "")
            {
                // Text filters are passed through ToWildcard, single quotes are doubled, and the
                // result is wrapped in % for a contains match. For example, O'Neil becomes like
                // '%O''Neil%' when ToWildcard leaves the text unchanged.
                strWhere += " And UFCustName like '%" + AppGlobal.ToWildcard(strUFCustName.ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (strCustTypeName.ToString().Trim() != "")
            {
                strWhere += " And CustTypeName like '%" + AppGlobal.ToWildcard(strCustTypeName.ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (strUFCorpName.ToString().Trim() != "")
            {
                strWhere += " And UFCorpName like '%" + AppGlobal.ToWildcard(strUFCorpName.ToString().Trim()).Replace("'", "''") + "%'";
            }
            Bp.LoginExcelSQL = strWhere;

            int totalCount = 0, PageCount = 0;
            string tableName = "view_UFJDVoucher_ConfigCust_Filter";
            // Customer settings are sorted by CommID then CustID, with ConfigID as the key column.
            DataSet ds = BaseGetData.GetList(ContionString, out totalCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "CommID,CustID", 0, tableName, "ConfigID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 提交费用凭证
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string PushSub(DataTable Data)
        {
            // Any exception in the block returns the generic failure text, so the exception detail
            // is not passed back to the caller.
            try
            {
                //数据版本v54,传值和解析
                DataRow dr = Data.Rows[0];
                string strVID = "";
                if (Data.Columns.Contains("VID"))
                {
                    strVID = dr["VID"].ToString();
                }
                Int64 lngVID = AppGlobal.StrToLong(strVID.ToString());

                // BillDate is passed to the refer routine as entered, with no parsing.
                string strBillDate = "";
                if (Data.Columns.Contains("BillDate"))
                {
                    strBillDate = dr["BillDate"].ToString();
                }

                string strOrganCode = "";
                int iCommID = 0;
                string strBeginDate = "";
                string strEndDate = "";
                // This default is overwritten from the head record. It only matters in code paths
                // that return before CheckRepeat.
                int iPushSetType = 1;
                int iStatType = 0;
                string strStatType = "";

                // The head is read first to obtain the organisation, community, period and
                // statistic type that the duplicate check needs.
                string strWhereVid0 = " and VID = " + lngVID.ToString() + " ";
                DataTable DTableHead0 = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_Filter(strWhereVid0);
                if (DTableHead0.Rows.Count > 0)
                {
                    DataRow drHead0 = DTableHead0.Rows[0];
                    strOrganCode = drHead0["OrganCode"].ToString();
                    iCommID = AppGlobal.StrToInt(drHead0["CommID"].ToString());
                    strBeginDate = drHead0["BeginDate"].ToString();
                    strEndDate = drHead0["EndDate"].ToString();
                    iPushSetType = AppGlobal.StrToInt(drHead0["PushSetType"].ToString());
                    iStatType = AppGlobal.StrToInt(drHead0["StatType"].ToString());
                    // StatType is folded into three groups: 11 and 21 become "1", 12 and 22 become
                    // "2", 23 becomes "3", and any other value stays "". For example, 22 is sent
                    // to CheckRepeat as "2".
                    if (iStatType == 21 || iStatType == 11) strStatType = "1";
                    if (iStatType == 22 || iStatType == 12) strStatType = "2";
                    if (iStatType == 23) strStatType = "3";
                }
                else
                {
                    // With no head for this VID, the user is told to generate first, and nothing
                    // is submitted.
                    return "false|无数据，请先生成";
                }
                DTableHead0.Dispose();

                // A non-empty message blocks the submission and is returned after "false|". An
                // empty string lets the flow continue.
                string strCheckMsg = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_CheckRepeat(strOrganCode, iCommID, iPushSetType, strBeginDate, strEndDate, strStatType);
                if (strCheckMsg != "")
                {
                    return "false|" + strCheckMsg;
                }

                string strWhere = " and VID = " + lngVID.ToString() + " ";
                DataTable DTable = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Entry_Filter(strWhere);
                // The body is built from the entry rows stored for this VID, not from the request
                // data.
                string BODY = GetVoucherBills(DTable);
                DTable.Dispose();

                if (BODY != "")
                {
                    // The body and bill date are recorded against this VID. The result is not
                    // taken from the call's return value; it is read back from the head below.
                    new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_Refer(lngVID, strBillDate, BODY);
                }
                else
                {
                    return "false|提交失败:无数据";
                }

                //提交之后查询提交结果
                if (lngVID > 0)
                {
                    // IsRefer = 1 confirms that the refer routine marked the head. If no row
                    // matches, the submission is reported as failed.
                    string strWhereVid = " and VID = " + lngVID.ToString() + " and IsRefer = 1 ";
                    DataTable DTableHead = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_Filter(strWhereVid);
                    if (DTableHead.Rows.Count > 0)
                    {
                        DataRow drHead = DTableHead.Rows[0];
                        string strResult = "";
                        // IsSend 1 with ResultCode "1" is reported as pushed, and with any other
                        // code as failed with ResultMessage attached. Any other IsSend is reported
                        // as awaiting push.
                        Int32 IsSend = AppGlobal.StrToInt(drHead["IsSend"].ToString());
                        string oData = drHead["ResultCode"].ToString();
                        string oResult = drHead["ResultMessage"].ToString();
                        if (IsSend == 1)
                        {
                            if (oData == "1")
                            {
                                strResult += "，推送成功";
                            }
                            else
                            {
                                strResult += "，推送失败:" + oResult;
                            }
                        }
                        else
                        {
                            strResult += "，待推送";
                        }
                        return "true|提交成功" + strResult;
                    }
                    else
                    {
                        return "false|提交失败";
                    }
                }
                else
                {
                    return "true|提交成功";
                }
            }
            catch
            {
                return "false|提交失败";
            }
        }

        /// <summary>
        /// 提交资金日报
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string PushSubJournal(DataTable Data)
        {
            try
            {
                //数据版本v54,传值和解析
                DataRow dr = Data.Rows[0];
                string strVID = "";
                if (Data.Columns.Contains("VID"))
                {
                    strVID = dr["VID"].ToString();
                }
                Int64 lngVID = AppGlobal.StrToLong(strVID.ToString());

                string strBillDate = "";
                if (Data.Columns.Contains("BillDate"))
                {
                    strBillDate = dr["BillDate"].ToString();
                }

                string strOrganCode = "";
                int iCommID = 0;
                string strBeginDate = "";
                string strEndDate = "";
                // Journal pushes default to type 3. strStatType is never mapped here, so
                // CheckRepeat always receives an empty statistic type from this handler.
                int iPushSetType = 3;
                int iStatType = 0;
                string strStatType = "";

                string strWhereVid0 = " and VID = " + lngVID.ToString() + " ";
                DataTable DTableHead0 = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_Filter(strWhereVid0);
                if (DTableHead0.Rows.Count > 0)
                {
                    DataRow drHead0 = DTableHead0.Rows[0];
                    strOrganCode = drHead0["OrganCode"].ToString();
                    iCommID = AppGlobal.StrToInt(drHead0["CommID"].ToString());
                    strBeginDate = drHead0["BeginDate"].ToString();
                    strEndDate = drHead0["EndDate"].ToString();
                    iPushSetType = AppGlobal.StrToInt(drHead0["PushSetType"].ToString());
                    iStatType = AppGlobal.StrToInt(drHead0["StatType"].ToString());
                }
                else
                {
                    return "false|无数据，请先生成";
                }
                DTableHead0.Dispose();

                string strCheckMsg = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_CheckRepeat(strOrganCode, iCommID, iPushSetType, strBeginDate, strEndDate, strStatType);
                if (strCheckMsg != "")
                {
                    return "false|" + strCheckMsg;
                }

                string strWhere = " and VID = " + lngVID.ToString() + " ";
                // The body comes from the journal lines stored for this VID. Each line becomes its
                // own bill through GetJournalBills.
                DataTable DTable = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Journal_Filter(strWhere);
                string BODY = GetJournalBills(DTable);
                DTable.Dispose();

                // The remaining steps match PushSub: an empty body means no data, otherwise refer,
                // then read back with IsRefer = 1.
                if (BODY != "")
                {
                    new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_Refer(lngVID, strBillDate, BODY);
                }
                else
                {
                    return "false|提交失败:无数据";
                }

                //提交之后查询提交结果
                if (lngVID > 0)
                {
                    string strWhereVid = " and VID = " + lngVID.ToString() + " and IsRefer = 1 ";
                    DataTable DTableHead = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_Filter(strWhereVid);
                    if (DTableHead.Rows.Count > 0)
                    {
                        DataRow drHead = DTableHead.Rows[0];
                        string strResult = "";
                        Int32 IsSend = AppGlobal.StrToInt(drHead["IsSend"].ToString());
                        string oData = drHead["ResultCode"].ToString();
                        string oResult = drHead["ResultMessage"].ToString();
                        if (IsSend == 1)
                        {
                            if (oData == "1")
                            {
                                strResult += "，推送成功";
                            }
                            else
                            {
                                strResult += "，推送失败:" + oResult;
                            }
                        }
                        else
                        {
                            strResult += "，待推送";
                        }
                        return "true|提交成功" + strResult;
                    }
                    else
                    {
                        return "false|提交失败";
                    }
                }
                else
                {
                    return "true|提交成功";
                }
            }
            catch
            {
                return "false|提交失败";
            }
        }


        /// <summary>
        /// 提交客户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string PushSubCust(DataTable Data)
        {
            try
            {
                //数据版本v54,传值和解析
                DataRow dr = Data.Rows[0];
                // Customer submissions are keyed by SendID rather than VID and use the send-record
                // table.
                string strSendID = "";
                if (Data.Columns.Contains("SendID"))
                {
                    strSendID = dr["SendID"].ToString();
                }
                Int64 lngSendID = AppGlobal.StrToLong(strSendID.ToString());

                string strBillDate = "";
                if (Data.Columns.Contains("BillDate"))
                {
                    strBillDate = dr["BillDate"].ToString();
                }

                string strSynchCode = "";
                string strWhereVid = " and SendID = " + lngSendID.ToString();
                DataTable DTableHead = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_SendCust_Filter(strWhereVid);
                if (DTableHead.Rows.Count > 0)
                {
                    DataRow drHead2 = DTableHead.Rows[0];
                    // SynchCode links the send record to the customer rows stamped in PushCustCre.
                    strSynchCode = drHead2["SynchCode"].ToString();
                }
                else
                {
                    return "false|查无记录，请生成";
                }
                DTableHead.Dispose();

                // A send record without a SynchCode gets the same message as a missing record.
                if(strSynchCode == "")
                {
                    return "false|查无记录，请生成";
                }

                // Only customers carrying this SynchCode and still unsynchronised (IsSynch NULL or
                // 0) are included.
                string strCustWhere = " and SynchCode = '" + strSynchCode + "' and isnull(IsSynch,0) = 0 ";
                DataTable DTable = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_ConfigCust_Filter(strCustWhere);
                string BODY = GetCustBills(DTable);
                DTable.Dispose();

                // Unlike the voucher and journal submits, the refer call here runs even when BODY
                // is empty.
                new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_SendCust_Refer(lngSendID, strBillDate, BODY);

                //提交之后查询提交结果
                if (lngSendID > 0)
                {
                    // The send record is read back with IsRefer = 1 and reported with the same
                    // pushed, failed or pending wording as the other submits.
                    string strWhereVid2 = " and SendID = " + lngSendID.ToString() + " and IsRefer = 1 ";
                    DataTable DTableHead3 = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_SendCust_Filter(strWhereVid2);
                    if (DTableHead3.Rows.Count > 0)
                    {
                        DataRow drHead = DTableHead3.Rows[0];
                        string strResult = "";
                        Int32 IsSend = AppGlobal.StrToInt(drHead["IsSend"].ToString());
                        string oData = drHead["ResultCode"].ToString();
                        string oResult = drHead["ResultMessage"].ToString();
                        if (IsSend == 1)
                        {
                            if (oData == "1")
                            {
                                strResult += "，推送成功";
                            }
                            else
                            {
                                strResult += "，推送失败:" + oResult;
                            }
                        }
                        else
                        {
                            strResult += "，待推送";
                        }
                        return "true|提交成功" + strResult;
                    }
                    else
                    {
                        return "false|提交失败";
                    }
                }
                else
                {
                    return "true|提交成功";
                }
            }
            catch
            {
                return "false|提交失败";
            }
        }

        /// <summary>
        /// 生成费用凭证
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string PushDueCre(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            Int64 lngVID = 0;
            // The organisation, community and user all come from the session and fields, not from
            // the request row.
            string strLoginOrganCode = Bp.LoginOrganCode;
            Int32 iCommID = CommID;
            string strLoginUserCode = Bp.LoginUserCode;
            string strEditBeginDate = "";
            if (Data.Columns.Contains("EditBeginDate"))
            {
                strEditBeginDate = dr["EditBeginDate"].ToString();
            }
            string strEditEndDate = "";
            if (Data.Columns.Contains("EditEndDate"))
            {
                strEditEndDate = dr["EditEndDate"].ToString();
            }
            string strCostIDs = "";
            if (Data.Columns.Contains("CostIDs"))
            {
                strCostIDs = dr["CostIDs"].ToString();
            }
            string strPushType = "";
            if (Data.Columns.Contains("PushType"))
            {
                strPushType = dr["PushType"].ToString();
            }
            string strSelCostType = "";
            if (Data.Columns.Contains("SelCostType"))
            {
                strSelCostType = dr["SelCostType"].ToString();
            }
            //会计年\月
            string strFYear = "";
            if (Data.Columns.Contains("FYear"))
            {
                strFYear = dr["FYear"].ToString();
            }
            string strFMonth = "";
            if (Data.Columns.Contains("FMonth"))
            {
                strFMonth = dr["FMonth"].ToString();
            }
            int intFYear = AppGlobal.StrToInt(strFYear);
            int intFMonth = AppGlobal.StrToInt(strFMonth);
            // Builds day 1 of FYear/FMonth and formats it as yyyy-MM-dd; for example, FMonth 3
            // gives a date ending in -03-01. Invalid or missing year and month values go through
            // CheckDate, whose handling decides the result.
            string strPreparedDate = AppGlobal.CheckDate(intFYear, intFMonth, 1).ToString("yyyy-MM-dd");

            // Creates or updates the head and its entries for the date range and cost-type
            // selection. A positive return value is the VID; anything else is reported as a
            // generation failure.
            lngVID = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_BatchInsUpdateDue(strLoginOrganCode, iCommID, strLoginUserCode, strEditBeginDate, strEditEndDate, strSelCostType, strPushType, strPreparedDate);

            if (lngVID > 0)
            {
                string strWhereVid = " and VID = " + lngVID.ToString() + " ";
                // The head is re-read so that the reply reflects stored values rather than the
                // request.
                DataTable DTableHead = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_Filter(strWhereVid);
                if (DTableHead.Rows.Count > 0)
                {
                    DataRow drHead = DTableHead.Rows[0];
                    Int32 iIsRefer = AppGlobal.StrToInt(drHead["IsRefer"].ToString());
                    Int32 IsSend = AppGlobal.StrToInt(drHead["IsSend"].ToString());
                    string oData = drHead["ResultCode"].ToString();
                    string oResult = drHead["ResultMessage"].ToString();
                    string strResult = "";
                    // The status text is worded as "submitted" in all three branches, even when
                    // IsRefer is 0.
                    if (IsSend == 1)
                    {
                        if (oData == "1")
                        {
                            strResult += "提交成功，推送成功";
                        }
                        else
                        {
                            strResult += "提交成功，推送失败:" + oResult;
                        }
                    }
                    else
                    {
                        strResult += "提交成功，待推送";
                    }
                    // The comma-joined payload is VID, BeginDate, EndDate, PushAmount,
                    // CreditAmount, DebitAmount, PushDate and status. A comma inside any value,
                    // such as in ResultMessage, shifts the later positions for whoever splits it.
                    string Rtn = lngVID.ToString() + "," + drHead["BeginDate"].ToString() + "," + drHead["EndDate"].ToString() + "," + drHead["PushAmount"].ToString() + "," + drHead["CreditAmount"].ToString() + "," + drHead["DebitAmount"].ToString() + "," + drHead["PushDate"].ToString() + "," + strResult;
                    // IsRefer 0 means the head is newly generated and not yet submitted. Otherwise
                    // the prefix tells whether the earlier submission was already pushed.
                    if (iIsRefer == 0)
                    {
                        return "true|生成成功," + Rtn;
                    }
                    else
                    {
                        if (IsSend == 1)
                        {
                            return "true|已经生成并提交已推送," + Rtn;
                        }
                        else
                        {
                            return "true|已经生成并提交未推送," + Rtn;
                        }
                    }
                }
                else
                {
                    return "false|查无记录";
                }
            }
            else
            {
                return "false|生成失败";
            }
        }

        /// <summary>
        /// 生成收费对账
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string PushChargeCre(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            Int64 lngVID = 0;
            string strLoginOrganCode = Bp.LoginOrganCode;
            Int32 iCommID = CommID;
            string strLoginUserCode = Bp.LoginUserCode;
            string strEditBeginDate = "";
            if (Data.Columns.Contains("EditBeginDate"))
            {
                strEditBeginDate = dr["EditBeginDate"].ToString();
            }
            string strEditEndDate = "";
            if (Data.Columns.Contains("EditEndDate"))
            {
                strEditEndDate = dr["EditEndDate"].ToString();
            }
            string strCostIDs = "";
            if (Data.Columns.Contains("CostIDs"))
            {
                strCostIDs = dr["CostIDs"].ToString();
            }
            string strPushType = "";
            if (Data.Columns.Contains("PushType"))
            {
                strPushType = dr["PushType"].ToString();
            }
            // The charge variant also reads hiChargeMode and passes both CostIDs and the charge
            // mode to its business routine.
            string strhiChargeMode = "";
            if (Data.Columns.Contains("hiChargeMode"))
            {
                strhiChargeMode = dr["hiChargeMode"].ToString();
            }
            //会计年\月
            string strFYear = "";
            if (Data.Columns.Contains("FYear"))
            {
                strFYear = dr["FYear"].ToString();
            }
            string strFMonth = "";
            if (Data.Columns.Contains("FMonth"))
            {
                strFMonth = dr["FMonth"].ToString();
            }
            int intFYear = AppGlobal.StrToInt(strFYear);
            int intFMonth = AppGlobal.StrToInt(strFMonth);
            string strPreparedDate = AppGlobal.CheckDate(intFYear, intFMonth, 1).ToString("yyyy-MM-dd");

            // Same contract as the due version: a positive VID means the head was created or
            // updated, and it is then re-read for the reply.
            lngVID = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_InsUpdateCharge(strLoginOrganCode, iCommID, strLoginUserCode, strEditBeginDate, strEditEndDate, strCostIDs, strhiChargeMode, strPushType, strPreparedDate);

            if (lngVID > 0)
            {
                string strWhereVid = " and VID = " + lngVID.ToString() + " ";
                DataTable DTableHead = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_Filter(strWhereVid);
                if (DTableHead.Rows.Count > 0)
                {
                    DataRow drHead = DTableHead.Rows[0];
                    Int32 iIsRefer = AppGlobal.StrToInt(drHead["IsRefer"].ToString());
                    Int32 IsSend = AppGlobal.StrToInt(drHead["IsSend"].ToString());
                    string oData = drHead["ResultCode"].ToString();
                    string oResult = drHead["ResultMessage"].ToString();
                    string strResult = "";
                    if (IsSend == 1)
                    {
                        if (oData == "1")
                        {
                            strResult += "提交成功，推送成功";
                        }
                        else
                        {
                            strResult += "提交成功，推送失败:" + oResult;
                        }
                    }
                    else
                    {
                        strResult += "提交成功，待推送";
                    }
                    // The payload layout matches PushDueCre, so the client can parse generate
                    // replies from all three voucher kinds the same way.
                    string Rtn = lngVID.ToString() + "," + drHead["BeginDate"].ToString() + "," + drHead["EndDate"].ToString() + "," + drHead["PushAmount"].ToString() + "," + drHead["CreditAmount"].ToString() + "," + drHead["DebitAmount"].ToString() + "," + drHead["PushDate"].ToString() + "," + strResult;
                    if (iIsRefer == 0)
                    {
                        return "true|生成成功," + Rtn;
                    }
                    else
                    {
                        if (IsSend == 1)
                        {
                            return "true|已经生成并提交已推送," + Rtn;
                        }
                        else
                        {
                            return "true|已经生成并提交未推送," + Rtn;
                        }
                    }
                }
                else
                {
                    return "false|查无记录";
                }
            }
            else
            {
                return "false|生成失败";
            }
        }

        /// <summary>
        /// 生成资金日报
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string PushJournalCre(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            Int64 lngVID = 0;
            string strLoginOrganCode = Bp.LoginOrganCode;
            Int32 iCommID = CommID;
            string strLoginUserCode = Bp.LoginUserCode;
            string strEditBeginDate = "";
            if (Data.Columns.Contains("EditBeginDate"))
            {
                strEditBeginDate = dr["EditBeginDate"].ToString();
            }
            string strEditEndDate = "";
            if (Data.Columns.Contains("EditEndDate"))
            {
                strEditEndDate = dr["EditEndDate"].ToString();
            }
            string strCostIDs = "";
            if (Data.Columns.Contains("CostIDs"))
            {
                strCostIDs = dr["CostIDs"].ToString();
            }
            // PushType stays empty and is not passed to the journal routine. Only the date range,
            // CostIDs and charge mode select the journal lines.
            string strPushType = "";
            string strhiChargeMode = "";
            if (Data.Columns.Contains("hiChargeMode"))
            {
                strhiChargeMode = dr["hiChargeMode"].ToString();
            }
            //会计年\月
            string strFYear = "";
            if (Data.Columns.Contains("FYear"))
            {
                strFYear = dr["FYear"].ToString();
            }
            string strFMonth = "";
            if (Data.Columns.Contains("FMonth"))
            {
                strFMonth = dr["FMonth"].ToString();
            }
            int intFYear = AppGlobal.StrToInt(strFYear);
            int intFMonth = AppGlobal.StrToInt(strFMonth);
            string strPreparedDate = AppGlobal.CheckDate(intFYear, intFMonth, 1).ToString("yyyy-MM-dd");

            // The journal head is created under the same VID scheme, so the later submit, load and
            // delete steps work on it by VID like the vouchers.
            lngVID = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_InsUpdateJournal(strLoginOrganCode, iCommID, strLoginUserCode, strEditBeginDate, strEditEndDate, strCostIDs, strhiChargeMode, strPreparedDate);

            if (lngVID > 0)
            {
                string strWhereVid = " and VID = " + lngVID.ToString() + " ";
                DataTable DTableHead = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_Filter(strWhereVid);
                if (DTableHead.Rows.Count > 0)
                {
                    DataRow drHead = DTableHead.Rows[0];
                    Int32 iIsRefer = AppGlobal.StrToInt(drHead["IsRefer"].ToString());
                    Int32 IsSend = AppGlobal.StrToInt(drHead["IsSend"].ToString());
                    string oData = drHead["ResultCode"].ToString();
                    string oResult = drHead["ResultMessage"].ToString();
                    string strResult = "";
                    if (IsSend == 1)
                    {
                        if (oData == "1")
                        {
                            strResult += "提交成功，推送成功";
                        }
                        else
                        {
                            strResult += "提交成功，推送失败:" + oResult;
                        }
                    }
                    else
                    {
                        strResult += "提交成功，待推送";
                    }
                    // Same eight-part payload as the voucher generators.
                    string Rtn = lngVID.ToString() + "," + drHead["BeginDate"].ToString() + "," + drHead["EndDate"].ToString() + "," + drHead["PushAmount"].ToString() + "," + drHead["CreditAmount"].ToString() + "," + drHead["DebitAmount"].ToString() + "," + drHead["PushDate"].ToString() + "," + strResult;
                    if (iIsRefer == 0)
                    {
                        return "true|生成成功," + Rtn;
                    }
                    else
                    {
                        if (IsSend == 1)
                        {
                            return "true|已经生成并提交已推送," + Rtn;
                        }
                        else
                        {
                            return "true|已经生成并提交未推送," + Rtn;
                        }
                    }
                }
                else
                {
                    return "false|查无记录";
                }
            }
            else
            {
                return "false|生成失败";
            }
        }



        /// <summary>
        /// 生成客户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string PushCustCre(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strUFCustName = "";
            if (Data.Columns.Contains("UFCustName"))
            {
                strUFCustName = dr["UFCustName"].ToString();
            }

            string strCustTypeName = "";
            if (Data.Columns.Contains("CustTypeName"))
            {
                strCustTypeName = dr["CustTypeName"].ToString();
            }

            string strUFCorpName = "";
            if (Data.Columns.Contains("UFCorpName"))
            {
                strUFCorpName = dr["UFCorpName"].ToString();
            }

            // Generation is refused while any submitted send record with a SynchCode has a
            // ResultCode other than '1'. This query has no community or organisation filter, and a
            // NULL ResultCode does not satisfy the <> test.
            string strOtherWhere = " and IsRefer = 1 and ISNULL(SynchCode,'') <> '' and Resultcode <> '1' ";
            DataTable DTableHead = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_SendCust_Filter(strOtherWhere);
            if(DTableHead.Rows.Count > 0)
            {
                return "false|有客户记录还在同步中，请删除";
            }
            DTableHead.Dispose();

            string strLoginOrganCorp = Bp.LoginOrganCorp;
            Int32 iCommID = CommID;
            // A fresh batch code made of a 14-digit timestamp plus the first 6 characters of a new
            // GUID, 20 characters in total. It tags this batch's customer rows and its send
            // record.
            string strSynchCode = System.DateTime.Now.ToString("yyyyMMddHHmmss") + System.Guid.NewGuid().ToString().Substring(0,6);

            //先更新为已同步
            new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_SendCust_UpdateSynch(strLoginOrganCorp, iCommID, strSynchCode, strUFCustName, strCustTypeName, strUFCorpName);

            //再开始取次同步的客户记录
            string strWhere = " and SynchCode = '" + strSynchCode + "' and ISNULL(IsSynch,0) = 0 ";
            // Re-reads only the customers stamped with this batch code that are still
            // unsynchronised. That row count is the total reported to the client.
            DataTable DTable = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_ConfigCust_Filter(strWhere);
            int iTotalCount = DTable.Rows.Count;
            string BODY = GetCustBills(DTable);
            // If nothing matched, no send record is inserted and "no record" is returned.
            if (BODY != "")
            {
                // Inserts the send record holding the batch code and the JSON body. The read-back
                // below depends on this row existing.
                new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_SendCust_Insert(strLoginOrganCorp, iCommID, Bp.LoginUserCode, strSynchCode, BODY);
            }
            else
            {
                return "false|查无记录";
            }

            //查询提交结果
            strWhere = " and UserCode = '" + Bp.LoginUserCode + "'";
            if (iCommID > 0)
            {
                strWhere += " and isnull(CommID,0) = " + iCommID.ToString() + " and isnull(OrganCode,'') = '" + strLoginOrganCorp + "' ";
            }
            else
            {
                strWhere += " and CommID = 0 and isnull(OrganCode,'') = '" + strLoginOrganCorp + "' ";
            }
            strWhere += " and SynchCode = '" + strSynchCode + "' ";

            DTable = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_SendCust_Filter(strWhere);
            if (DTable.Rows.Count > 0)
            {
                DataRow drHead = DTable.Rows[0];
                Int64 lngSendID = AppGlobal.StrToLong(drHead["SendID"].ToString());
                Int32 iIsRefer = AppGlobal.StrToInt(drHead["IsRefer"].ToString());
                Int32 IsSend = AppGlobal.StrToInt(drHead["IsSend"].ToString());
                string oData = drHead["ResultCode"].ToString();
                string oResult = drHead["ResultMessage"].ToString();
                string strResult = "";
                if (IsSend == 1)
                {
                    if (oData == "1")
                    {
                        strResult += "提交成功，推送成功";
                    }
                    else
                    {
                        strResult += "提交成功，推送失败:" + oResult;
                    }
                }
                else
                {
                    strResult += "提交成功，待推送";
                }
                // The payload is SendID, customer count, PushDate and status text, comma-joined
                // like the voucher replies.
                string Rtn = lngSendID.ToString() + "," + iTotalCount.ToString() + "," + drHead["PushDate"].ToString() + "," + strResult;
                if (iIsRefer == 0)
                {
                    return "true|生成成功," + Rtn;
                }
                else
                {
                    if (IsSend == 1)
                    {
                        return "true|已经生成并提交已推送," + Rtn;
                    }
                    else
                    {
                        return "true|已经生成并提交未推送," + Rtn;
                    }
                }
            }
            else
            {
                return "false|查无记录";
            }
        }

        /// <summary>
        /// 获取 资金日报 items
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="strValue"></param>
        /// <returns></returns>
        private string GetFItem(string strName, string strValue)
        {
            string strRtn = "";

            // If either input is empty, the result is "".
            if (strName != "" && strValue != "")
            {
                // Existing ASCII commas become full-width commas, so the comma is free to act as
                // the item separator after the bracket boundaries are rewritten. For example,
                // "【a：x】【b：y】" becomes "a：x,b：y".
                strName = strName.Replace(",", "，");
                strName = strName.Replace("】【", ",");
                strName = strName.Replace("【", "");
                strName = strName.Replace("】", "");
                string[] strNameArray = strName.Split(new char[] { ',' });

                // The value replacements turn each item boundary into "," and the text ending an
                // item's name into "---", so each value item reads as name---content.
                strValue = strValue.Replace(",", "，");
                strValue = strValue.Replace("$<$/item$>$$<$item name=\"", ",");
                strValue = strValue.Replace("$<$item name=\"", "");
                strValue = strValue.Replace("$<$/item$>$", "");
                strValue = strValue.Replace("\"$>$", "---");
                string[] strValueArray = strValue.Split(new char[] { ',' });

                // Names and values are paired by position, so their counts must match. Otherwise
                // the result is "".
                if (strNameArray.Length == strValueArray.Length && strValueArray.Length != 0)
                {
                    for (int i = 0; i < strNameArray.Length; i++)
                    {
                        // Names without a full-width colon after the first character are skipped,
                        // and their values are left out of the result.
                        if (strNameArray[i].IndexOf("：") > 0)
                        {
                            // When the name text before the colon equals the value text before
                            // "---", the text after the colon is appended as a third part. For
                            // example, name "a：x" and value "a---1" give "a---1---x". A value with
                            // no "---" makes Substring throw.
                            if (strNameArray[i].Substring(0, strNameArray[i].IndexOf("：")) == strValueArray[i].Substring(0, strValueArray[i].IndexOf("---")))
                            {
                                strValueArray[i] = strValueArray[i] + "---" + strNameArray[i].Substring(strNameArray[i].IndexOf("：") + 1);
                            }
                            if (strRtn != "")
                            {
                                // Items are joined with "||" and parts with "---", the same
                                // separators GetVoucherBills splits AsstInfos on.
                                strRtn = strRtn + "||" + strValueArray[i];
                            }
                            else
                            {
                                strRtn = strValueArray[i];
                            }
                        }

                    }
                }
            }

            return strRtn;
        }

        /// <summary>
        /// 获取 资金日报 cashflow
        /// </summary>
        /// <param name="strCash"></param>
        /// <param name="strAccount_Code"></param>
        /// <returns></returns>
        private string GetFCashFlow(string strCash, string strAccount_Code)
        {
            string strRtn = "";

            // An empty input returns "".
            if (strCash != "")
            {
                // Full-width commas protect any existing commas. The replacements then make ","
                // separate cases and "：" separate the four values inside each case.
                strCash = strCash.Replace(",", "，");
                strCash = strCash.Replace("$<$/cashflowcase$>$$<$cashflowcase$>$", ",");
                strCash = strCash.Replace("$<$/money$>$$<$moneyass$>$", "：");
                strCash = strCash.Replace("$<$/moneyass$>$$<$moneymain$>$", "：");
                strCash = strCash.Replace("$<$/moneymain$>$$<$pk_cashflow$>$", "：");
                strCash = strCash.Replace("$<$money$>$", "");
                strCash = strCash.Replace("$<$/pk_cashflow$>$", "");
                strCash = strCash.Replace("$<$cashflowcase$>$", "");
                strCash = strCash.Replace("$<$/cashflowcase$>$", "");
                string[] strCashArray = strCash.Split(new char[] { ',' });

                if (strCashArray.Length != 0)
                {
                    for (int i = 0; i < strCashArray.Length; i++)
                    {
                        string[] cash = strCashArray[i].ToString().Split(new char[] { '：' });
                        // Cases with fewer than four parts are dropped. cash[1] is never used in
                        // the output.
                        if (cash.Length > 3)
                        {
                            // An empty cash[3] is written as "*".
                            if (cash[3] == "")
                            {
                                cash[3] = "*";
                            }

                            if (strRtn != "")
                            {
                                // Each case becomes
                                // "0---account---cash[3]---*---RMB---cash[0]---cash[2]". For
                                // example, "100：0：100：P01" with account 1001 gives
                                // "0---1001---P01---*---RMB---100---100". Cases are joined with
                                // ",".
                                strRtn = strRtn + ",0---" + strAccount_Code + "---" + cash[3] + "---*---RMB---" + cash[0] + "---" + cash[2];
                            }
                            else
                            {
                                strRtn = "0---" + strAccount_Code + "---" + cash[3] + "---*---RMB---" + cash[0] + "---" + cash[2];
                            }
                        }
                    }
                }
            }

            return strRtn;
        }

        /// <summary>
        /// 加载推送记录列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LoadPushHead(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strEditBeginDate = "";
            if (Data.Columns.Contains("EditBeginDate"))
            {
                strEditBeginDate = dr["EditBeginDate"].ToString();
            }
            string strEditEndDate = "";
            if (Data.Columns.Contains("EditEndDate"))
            {
                strEditEndDate = dr["EditEndDate"].ToString();
            }
            string strPushSetType = "";
            if (Data.Columns.Contains("PushSetType"))
            {
                strPushSetType = dr["PushSetType"].ToString();
            }
            string strResultCode ="";
            if (Data.Columns.Contains("ResultCode"))
            {
                strResultCode = dr["ResultCode"].ToString();
            }
            string strIsDel = "";
            if (Data.Columns.Contains("IsDel"))
            {
                strIsDel = dr["IsDel"].ToString();
            }

            // Scope follows the same rule as LoadCust: the community and LoginOrganCorp, with NULL
            // CommID treated as 0 only when a community is set.
            string strWhere = " ";
            string strLoginOrganCorp = Bp.LoginOrganCorp;
            Int32 iCommID = CommID;
            if (iCommID > 0)
            {
                strWhere += " and isnull(CommID,0) = " + iCommID.ToString() + " and isnull(OrganCode,'') = '" + strLoginOrganCorp + "' ";
            }
            else
            {
                strWhere += " and CommID = 0 and isnull(OrganCode,'') = '" + strLoginOrganCorp + "' ";
            }
            // Only submitted heads (IsRefer 1) are listed. Generated but unsubmitted heads are not
            // shown here.
            strWhere += " and isnull(IsRefer,0) = 1 ";

            if (strPushSetType != "")
            {
                // PushSetType is converted to an integer before it goes into the SQL. ResultCode
                // on the next lines is quoted with single quotes doubled.
                strWhere += " and PushSetType = " + AppGlobal.StrToInt(strPushSetType).ToString() + " ";
            }
            if (strResultCode != "")
            {
                strWhere += " and ResultCode = '" + strResultCode.Replace("'", "''") + "' ";
            }
            // The date range applies only when both ends are given, as an inclusive BETWEEN on
            // PushDate using the text as entered.
            if (!string.IsNullOrEmpty(strEditBeginDate) && !string.IsNullOrEmpty(strEditEndDate))
            {
                strWhere += " AND PushDate BETWEEN '" + strEditBeginDate.Replace("'", "''") + "' AND '" + strEditEndDate.Replace("'", "''") + "' ";
            }
            Bp.LoginExcelSQL = strWhere;

            int totalCount = 0, PageCount = 0;
            // IsDel "1" switches to the history view with the same filter and sort. Any other
            // value reads the current heads.
            if (strIsDel == "1")
            {
                string tableName2 = "view_UFJDVoucher_HeadHis_Filter";
                DataSet ds2 = BaseGetData.GetList(ContionString, out totalCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]),
                    Convert.ToInt32(dr["rows"].ToString()), "PreparedDate", 0, tableName2, "IID");
                return JSONHelper.ToEasyUiGrid(ds2);
            }
            string tableName = "view_UFJDVoucher_Head_Filter";
            DataSet ds = BaseGetData.GetList(ContionString, out totalCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "PreparedDate", 0, tableName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 加载客户推送记录列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LoadSendCust(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strEditBeginDate = "";
            if (Data.Columns.Contains("EditBeginDate"))
            {
                strEditBeginDate = dr["EditBeginDate"].ToString();
            }
            string strEditEndDate = "";
            if (Data.Columns.Contains("EditEndDate"))
            {
                strEditEndDate = dr["EditEndDate"].ToString();
            }
            string strResultCode = "";
            if (Data.Columns.Contains("ResultCode"))
            {
                strResultCode = dr["ResultCode"].ToString();
            }

            string strWhere = " ";
            string strLoginOrganCorp = Bp.LoginOrganCorp;
            Int32 iCommID = CommID;
            if (iCommID > 0)
            {
                strWhere += " and isnull(CommID,0) = " + iCommID.ToString() + " and isnull(OrganCode,'') = '" + strLoginOrganCorp + "' ";
            }
            else
            {
                strWhere += " and CommID = 0 and isnull(OrganCode,'') = '" + strLoginOrganCorp + "' ";
            }
            strWhere += " and isnull(IsRefer,0) = 1 ";

            // Same scope, submitted-only and date rules as LoadPushHead, applied to customer send
            // records sorted by PushDate and keyed by SendID.
            if (strResultCode != "")
            {
                strWhere += " and ResultCode = '" + strResultCode.Replace("'", "''") + "' ";
            }
            if (!string.IsNullOrEmpty(strEditBeginDate) && !string.IsNullOrEmpty(strEditEndDate))
            {
                strWhere += " AND PushDate BETWEEN '" + strEditBeginDate.Replace("'", "''") + "' AND '" + strEditEndDate.Replace("'", "''") + "' ";
            }
            Bp.LoginExcelSQL = strWhere;

            int totalCount = 0, PageCount = 0;

            string tableName = "view_UFJDVoucher_SendCust_Filter";
            DataSet ds = BaseGetData.GetList(ContionString, out totalCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "PushDate", 0, tableName, "SendID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        #endregion

        #region 查询无核算项目的科目

        /// <summary>
        /// 查询无核算项目的科目
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchNoPeriod(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // Uses LoginOrganCode, as the generate handlers do, rather than the LoginOrganCorp
            // that the list filters use.
            string strLoginOrganCode = Bp.LoginOrganCode;
            
            Int32 iCommID = CommID;

            string strPushSetType = "";
            if (Data.Columns.Contains("PushSetType"))
            {
                strPushSetType = dr["PushSetType"].ToString();
            }

            // A missing or empty PushSetType is passed on as whatever StrToInt makes of an empty
            // string.
            int iPushSetType = AppGlobal.StrToInt(strPushSetType);

            DataTable DTable = new BusinessRule.TWBusinRule(ContionString).UFJDVoucher_Head_SearchNoPeriod(strLoginOrganCode, iCommID, iPushSetType);
            // The whole table is returned without paging, and its row count is reported as the
            // total.
            return JSONHelper.DataTableToEasyUiJson(DTable.Rows.Count, DTable);
        }

        #endregion
    }
}
