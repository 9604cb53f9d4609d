/*
 * Handles the refund workflow for the logged-in community (Bp.LoginCommID): Operate takes an
 * operation name and a request DataTable whose first row holds the fields, runs one private
 * handler and returns its string. Query handlers build a SQL filter fragment made of " and ..."
 * clauses and pass it to DBUtility.BaseGetData.GetList or a BusinessRule.TWBusinRule filter, then
 * return EasyUI grid JSON. The change handlers return "true|..." or "false|message". Refund
 * applications own detail rows linked by RFAID: AddRefundFeesApplyDetail creates them,
 * AddRefundFeesApply validates amounts, inserts one refund record per detail and writes the new
 * RefundID back, and the cancel and delete handlers remove those records again by RefundID.
 * Business types 1 and 3 map to refund-fee records and types 2 and 4 to prepaid refund audit
 * records throughout.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBComTables.Charges;

namespace Libraries
{
    /// <summary>
    /// 退款相关操作
    /// </summary>
    public class RefundFees : PubInfo
    {
        /// <summary>
        /// Each recognised OpType value calls exactly one handler with the same Data table; the
        /// handler's string is returned unchanged to the caller.
        /// </summary>
        public override string Operate(string OpType, System.Data.DataTable Data)
        {
            string Result = "";
            Model.EasyUiTree easyUiTree = new Model.EasyUiTree();
            DataSet ds = new DataSet();
            string strMsg = "";

            // The first row is read before the switch, so a Data table with no rows throws here
            // whatever the OpType is.
            DataRow dr = Data.Rows[0];
            StringBuilder sbSQL = new StringBuilder();
            switch (OpType)
            {
                case "RefundFeesDetail"://查询“费用退款”可退款明细

                    Result = RefundFeesDetail(Data);
                    break;
                case "RefundPreCosts"://查询“预收款退款”可退款明细

                    Result = RefundPreCosts(Data);
                    break;
                case "RefundMultiAuditSearch"://多岗位退款审核查询

                    Result = RefundMultiAuditSearch(Data);
                    break;
                case "RefundFeesAudit"://查询费用退款审核

                    Result = RefundFeesAudit(Data);
                    break;
                case "PrecRefundAudit"://查询预收款退款审核

                    Result = PrecRefundAudit(Data);
                    break;
                case "RefundReceipts"://生成退费收据

                    Result = RefundReceipts(Data);
                    break;
                case "RefundFeesLoadData"://退款单查询

                    Result = RefundFeesLoadData(Data);
                    break;
                case "GetRefundFeesApply"://查询退款申请单

                    Result = GetRefundFeesApply(Data);
                    break;

                // DeleRefundFeesApply and DeleteRefundFeesApply are different operations: this one
                // ends by deleting the application header through bllRefundApply.Delete, while
                // DeleteRefundFeesApply removes the linked refund records and detail rows but
                // leaves the header.
                case "DeleRefundFeesApply"://删除退款申请单

                    Result = DeleRefundFeesApply(Data);
                    break;
                case "AddRefundFeesApply"://修改退款申请单

                    Result = AddRefundFeesApply(Data);
                    break;
                case "CancelRefundFeesApply"://撤销退款申请单

                    Result = CancelRefundFeesApply(Data);
                    break;
                case "DeleteRefundFeesApply":///删除退款申请方法

                    Result = DeleteRefundFeesApply(Data);
                    break;
                case "DeleteRefundFeesApplyDetail":///删除退款明细方法

                    Result = DeleteRefundFeesApplyDetail(Data);
                    break;
                case "AddRefundFeesApplyDetail"://添加退款明细方法

                    Result = AddRefundFeesApplyDetail(Data);
                    break;
                case "GetRefundFeesApplyDetail"://获取退款明细方法

                    Result = GetRefundFeesApplyDetail(Data);
                    break;
                // Unlike GetRefundFeesApplyDetail, which selects detail rows by the application ID
                // (RFAID), the NEW variant selects from a view by RefundID.
                case "GetRefundFeesApplyDetailNEW":///获取退款明细方法

                    Result = GetRefundFeesApplyDetailNEW(Data);
                    break;
                case "DeleteRefundFile"://删除退款附件方法

                    Result = DeleteRefundFile(Data);
                    break;
                // An unrecognised OpType reaches this branch and Operate returns the empty string
                // it started with.
                default:
                    break;
            }

            return Result;
        }

        #region 费用退款

        #region 查询“费用退款”可退款明细
        /// <summary>
        /// Lists the refundable fee items for one customer or room by calling
        /// HSPR_RefundFeesDetail_Cre with the community, ids, receipt sign, cost ids, a period and
        /// the business type. Every input column is optional; a missing column leaves its value as
        /// the empty string.
        /// </summary>
        private string RefundFeesDetail(DataTable Data)
        {
            DataRow dr = Data.Rows[0];

            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);//小区编号
            string strCustID = "";//客户编号
            if (Data.Columns.Contains("CustID"))
            {
                strCustID = dr["CustID"].ToString();
            }
            string strRoomID = "";//楼房编号
            if (Data.Columns.Contains("RoomID"))
            {
                strRoomID = dr["RoomID"].ToString();
            }
            string strBillsSign = "";//收据备查单位
            if (Data.Columns.Contains("BillsSign"))
            {
                strBillsSign = dr["BillsSign"].ToString();
            }
            string strCostIDs = "";//费用名称
            if (Data.Columns.Contains("CostIDs"))
            {
                strCostIDs = dr["CostIDs"].ToString();
            }
            string strBeginTime = "";//起始期间日期
            if (Data.Columns.Contains("EditBeginDate"))
            {
                strBeginTime = dr["EditBeginDate"].ToString();
            }
            string strEndTime = "";//截止期间日期
            if (Data.Columns.Contains("EditEndDate"))
            {
                strEndTime = dr["EditEndDate"].ToString();
            }
            string strdllorText = "";////操作类型
            if (Data.Columns.Contains("BusinessType"))
            {
                strdllorText = dr["BusinessType"].ToString();
            }

            long strRateCustID = AppGlobal.StrToLong(strCustID);//客户编号
            long strRateRoomID = AppGlobal.StrToLong(strRoomID);//楼房编号

            string strBillsSignID = strBillsSign;//收据备查单位
            string strBeginDate = strBeginTime;//起始期间日期
            // With no start date given, the period opens at a fixed early date, so in effect only
            // the end of the period limits the search.
            if (strBeginTime == "")
            {
                strBeginDate = "2010-1-1 00:00:00";
            }
            string strEndDate = strEndTime;//截止期间日期
            // With no end date given, the period ends at 23:59:59 of the current day: the date
            // part comes from DateTime.Now formatted as yyyy-MM-dd and the time is appended as
            // text.
            if (strEndTime == "")
            {
                strEndDate = System.DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";
            }
            string strCostIDsID = strCostIDs;//费用名称s
            // BusinessType is sent to the procedure as an integer; the same code also selects the
            // receipt page in RefundReceipts, where 1 means fee refunds and 2 prepaid refunds.
            int iBusinessType = AppGlobal.StrToInt(strdllorText);//操作类型

            // The procedure result is not paged here; every row it returns goes into the reply.
            BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
            DataTable dtResult = twBusiness.HSPR_RefundFeesDetail_Cre(iCommID, strRateCustID, strRateRoomID, strBillsSignID, strBeginDate, strEndDate, strCostIDsID, iBusinessType);

            // The total sent to the grid is the row count of the unpaged table, so the client sees
            // one page holding every row.
            return JSONHelper.DataTableToEasyUiJson(dtResult.Rows.Count, dtResult);
        }
        #endregion



        #region 查询“预收款退款”可退款明细
        /// <summary>
        /// Lists prepaid balances that can be refunded. It reads the customer and room from the
        /// CustID2 and RoomID2 columns, which are different names from the ones the other handlers
        /// read.
        /// </summary>
        private string RefundPreCosts(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);//小区编号
            string strCustID = "";//客户编号
            if (Data.Columns.Contains("CustID2"))
            {
                strCustID = dr["CustID2"].ToString();
            }
            string strRoomID = "";//楼房编号
            if (Data.Columns.Contains("RoomID2"))
            {
                strRoomID = dr["RoomID2"].ToString();
            }

            // The base filter keeps rows of the current community whose FeesCount is null or zero
            // and whose PrecAmount is above zero.
            string SQLEx = "  and CommID = " + Bp.LoginCommID + " and isnull(FeesCount,0) = 0 and isnull(PrecAmount,0)>0 ";
            // With neither a room nor a customer given, the filter requires CustID = 0 and RoomID
            // = 0. Only rows with zero ids can match, so the full list of the community is never
            // returned.
            if (strRoomID.ToString() == "" && strCustID.ToString() == "")
            {
                SQLEx += " and CustID = 0 and RoomID = 0 ";
            }
            else
            {
                if (strRoomID.ToString() != "")
                {
                    // Ids go through StrToLong and back to text before they are added to the SQL,
                    // so only the converted number enters the clause and never the raw request
                    // text.
                    SQLEx = SQLEx + " and RoomID = " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
                }
                if (strCustID.ToString() != "")
                {
                    SQLEx = SQLEx + " and CustID = " + AppGlobal.StrToLong(strCustID).ToString() + " ";
                }
            }
            int intTotal;
            int intTotalPage;
            string tbNames = "view_HSPR_PreCosts_Filter";
            // The request must carry page and rows columns with numeric values; Convert.ToInt32
            // throws on a missing, null or non-numeric value. Rows are ordered by PrecID, which is
            // also the key column.
            DataSet ds = DBUtility.BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out intTotalPage, out intTotal, SQLEx.ToString(),
                                                        System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()),
                                                        "PrecID", 0, tbNames, "PrecID");


            DataTable dtResult = ds.Tables[0];
            dtResult.DefaultView.Sort = "CostSNum asc";

            // The total here is intTotal reported by GetList, the count over the whole filter, so
            // the grid can page across all matches and not only the rows returned.
            return JSONHelper.DataTableToEasyUiJson(intTotal, dtResult);
        }
        #endregion
        #region 多岗位退款审核查询
        /// <summary>
        /// Builds the multi-post audit list for one customer. It runs
        /// Proc_HSPR_RefundMultiAudit_Cre, pages through view_HSPR_RefundMultiAudit_Filter and adds
        /// a display column that shows each row's audit state together with its progress.
        /// </summary>
        private string RefundMultiAuditSearch(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);//小区编号
            string strCustID = "";//客户编号
            if (Data.Columns.Contains("CustID"))
            {
                strCustID = dr["CustID"].ToString();
            }
            string strRoomID = "";//楼房编号
            if (Data.Columns.Contains("RoomID"))
            {
                strRoomID = dr["RoomID"].ToString();
            }
            long iCustID = AppGlobal.StrToLong(strCustID);//客户编号
            long iRoomID = AppGlobal.StrToLong(strRoomID);//楼房编号
            string SQLEx = "";
            // The procedure call and the IsAudit filter only happen when a customer id converts to
            // a non-zero value. Without one, the impossible clause 1<0 makes the query return no
            // rows.
            if (iCustID != 0)
            {
                // The procedure always gets a wide fixed date window, an empty cost-id list and
                // IgnoreMinAmt 0, so in practice only the community, customer and room narrow it.
                string startDate = AppGlobal.CheckDateTime("1980", "1", "1", "0", "0", "0");
                string endDate = AppGlobal.CheckDateTime("2050", "12", "31", "23", "59", "0");
                string beginDate = startDate;
                string closeDate = endDate;
                string strdllor = Bp.LoginRoles.Replace("'", "");
                string costids = "";
                int IgnoreMinAmt = 0;


                BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                // The return value of this call is not kept; the rows shown in the reply come from
                // the GetList query on the view that follows.
                twBusiness.Proc_HSPR_RefundMultiAudit_Cre(iCommID, iCustID, iRoomID, beginDate, closeDate, "", costids, IgnoreMinAmt);

                string strIsAudit = "";
                if (Data.Columns.Contains("IsAudit"))
                {
                    strIsAudit = dr["IsAudit"].ToString();
                }//审核状态

                // An IsAudit value in the request adds an exact match on the audit flag, with a
                // null flag counted as 0. Without it, rows in every audit state are listed.
                if (strIsAudit != "")
                {
                    SQLEx += " And isnull(IsAudit,0) = " + AppGlobal.StrToInt(strIsAudit).ToString();
                }
            }
            else
            {
                // The clause 1<0 is never true, so the view query still runs but matches nothing.
                SQLEx = " and 1<0";

            }
            int intTotal;
            int intTotalPage;
            string tbNames = "view_HSPR_RefundMultiAudit_Filter";
            DataSet ds = DBUtility.BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out intTotalPage, out intTotal, SQLEx.ToString(),
                                                        System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()),
                                                        "IID", 1, tbNames,
                                                        "IID");


            // Copy gives a separate table, so adding the IsAuditNames column does not change the
            // table held in ds.
            DataTable dtSearch = ds.Tables[0].Copy();
            dtSearch.Columns.Add("IsAuditNames", typeof(string));
            // The view rows must contain IsAudit, IsRefund, HasAuditCount, HasCount and
            // RefundRoleCodes columns, or the indexer throws.
            foreach (DataRow drSearch in dtSearch.Rows)
            {
                int iIsAudit = AppGlobal.StrToInt(drSearch["IsAudit"].ToString());
                int iIsRefund = AppGlobal.StrToInt(drSearch["IsRefund"].ToString());
                int iHasAuditCount = AppGlobal.StrToInt(drSearch["HasAuditCount"].ToString());
                int iHasCount = AppGlobal.StrToInt(drSearch["HasCount"].ToString());

                string strRefundRoleCodes = drSearch["RefundRoleCodes"].ToString();

                // Whether the current user may audit is checked against all of Bp.LoginRoles as
                // is, not against the quote-stripped copy made earlier.
                bool IsMayAudit = GetIsMayAudit(Bp.LoginRoles, strRefundRoleCodes);

                // The progress text counts audited posts against all posts: for example
                // HasAuditCount 1 and HasCount 3 give "(1/3)".
                string strBL = "(" + iHasAuditCount.ToString() + "/" + iHasCount.ToString() + ")";

                // IsAudit 1 shows as passed and 2 as rejected, without progress. Any other value
                // counts as pending and shows the progress text.
                if (iIsAudit == 1)
                {
                    drSearch["IsAuditNames"] = "已通过";
                }
                else if (iIsAudit == 2)
                {
                    drSearch["IsAuditNames"] = "未通过";
                }
                else
                {

                    // A pending row reads "not audited" with its progress when the user holds the
                    // current post's role, and "previous post not audited" with its progress when
                    // the user does not.
                    if (IsMayAudit)
                    {
                        drSearch["IsAuditNames"] = "未审核" + strBL;
                    }
                    else
                    {
                        drSearch["IsAuditNames"] = "前一岗位未审核" + strBL;
                    }
                }



            }
            return JSONHelper.DataTableToEasyUiJson(intTotal, dtSearch);
        }

        /// <summary>
        /// Decides whether the user roles in strRoles include the role of the first pending audit
        /// step. RefundRoleCodes is a list of "role,flag" entries joined by "|", and the first
        /// entry whose flag is "0" names that role.
        /// </summary>
        private bool GetIsMayAudit(string strRoles, string RefundRoleCodes)
        {
            bool IsMayAudit = false;
            if (strRoles != "" && RefundRoleCodes != "")
            {
                string[] Delim = new string[] { "|" };
                // Splitting keeps empty entries (StringSplitOptions.None), and every entry checked
                // before a match must contain a comma. An entry without one makes arrData2[1]
                // throw IndexOutOfRangeException.
                string[] arrData = RefundRoleCodes.Split(Delim, StringSplitOptions.None);

                string strFirstRole = "";
                // The loop stops at the first entry flagged "0". For "A,1|B,0|C,0" the role is B,
                // and C is never looked at.
                for (int i = 0; i < arrData.Length; i++)
                {
                    string[] Delim2 = new string[] { ",", };
                    string[] arrData2 = arrData[i].Split(Delim2, StringSplitOptions.None);
                    // A flag other than "0" means that step is skipped when looking for the
                    // pending role. If no entry has the flag "0", strFirstRole stays empty and the
                    // result is false.
                    if (arrData2[1] == "0")
                    {
                        strFirstRole = arrData2[0];
                        break;
                    }
                }

                // The role must occur in strRoles at an index above 0. With roles "'X','B'" and
                // role B, IndexOf gives 6 and the result is true; a match at index 0 does not
                // count.
                if (strFirstRole != "" && strRoles.IndexOf(strFirstRole) > 0)
                {
                    IsMayAudit = true;
                }
            }
            else
            {
                // An empty role-code list means there is no audit chain, so the user may audit. An
                // empty role string together with a non-empty code list gives false.
                if (RefundRoleCodes == "")
                {
                    IsMayAudit = true;
                }

            }
            return IsMayAudit;
        }

        #endregion

        #region 查询费用退款审核
        /// <summary>
        /// Lists fee refunds that passed audit but are not yet refunded, for a customer and
        /// optionally a room, through HSPR_RefundFees_Base_Filter.
        /// </summary>
        private string RefundFeesAudit(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);//小区编号
            string strCustID = "";//客户编号
            if (Data.Columns.Contains("CustID"))
            {
                strCustID = dr["CustID"].ToString();
            }
            string strRoomID = "";//楼房编号
            if (Data.Columns.Contains("RoomID"))
            {
                strRoomID = dr["RoomID"].ToString();
            }
            // The base filter keeps rows that are not deleted, have IsAudit = 1 and have IsRefund
            // null or 0; the current community is always required.
            string SQLEx = "  and CommID = " + iCommID.ToString() + " and IsDelete = 0 and IsAudit = 1 and isnull(IsRefund,0) = 0 ";
            string aCustID = strCustID.ToString();
            // A missing customer becomes 0, so the CustID clause is always added and a request
            // without a customer only matches rows whose CustID is 0.
            if (strCustID.ToString() == "")
            {
                aCustID = "0";
            }
            SQLEx = SQLEx + " and CustID = " + AppGlobal.StrToLong(aCustID).ToString() + " ";

            if (strRoomID.ToString() != "")
            {
                SQLEx = SQLEx + " and RoomID = " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            }
            // The TbHSPRRefundFees object only carries the SQLEx filter here and is passed to the
            // filter call by ref.
            TbHSPRRefundFees TB = new TbHSPRRefundFees();
            TB.SQLEx = SQLEx;

            BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
            DataTable dtResult = twBusiness.HSPR_RefundFees_Base_Filter(ref TB);
            // Rows that were found are serialised straight from the table, and no total count is
            // passed.
            if (dtResult.Rows.Count > 0)
            {
                return JSONHelper.DataTableToEasyUiJson(dtResult);
            }
            else
            {
                // An empty result is not serialised from dtResult. The reply is instead built from
                // a DataSet that BaseFun.GetEasyUiDs fills from a new
                // M_view_HSPR_RefundFees_Filter model.
                Model.M_view_HSPR_RefundFees_Filter model = new Model.M_view_HSPR_RefundFees_Filter();
                DataSet ds = new DataSet();
                BaseFun.GetEasyUiDs<Model.M_view_HSPR_RefundFees_Filter>(model, ref ds);
                return JSONHelper.ToEasyUiGrid(ds);
            }
        }
        #endregion

        #region 查询预收款退款审核
        /// <summary>
        /// Follows the same steps as RefundFeesAudit, but queries prepaid refund audit records
        /// through TbHSPRPrecRefundAudit and HSPR_PrecRefundAudit_Filter and builds its empty reply
        /// from the matching view model.
        /// </summary>
        private string PrecRefundAudit(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);//小区编号
            string strCustID = "";//客户编号
            if (Data.Columns.Contains("CustID"))
            {
                strCustID = dr["CustID"].ToString();
            }
            string strRoomID = "";//楼房编号
            if (Data.Columns.Contains("RoomID"))
            {
                strRoomID = dr["RoomID"].ToString();
            }
            // The status clauses are the same as for fee refunds: not deleted, audited and not yet
            // refunded.
            string SQLEx = "  and CommID = " + iCommID.ToString() + " and IsDelete = 0 and IsAudit = 1 and isnull(IsRefund,0) = 0 ";
            long iCustID = AppGlobal.StrToLong(strCustID);
            string aCustID = strCustID.ToString();
            if (strCustID.ToString() == "")
            {
                aCustID = "0";
            }
            SQLEx = SQLEx + " and CustID = " + AppGlobal.StrToLong(aCustID).ToString() + " ";

            if (strRoomID.ToString() != "")
            {
                SQLEx = SQLEx + " and RoomID = " + AppGlobal.StrToLong(strRoomID).ToString() + " ";
            }
            TbHSPRPrecRefundAudit TB = new TbHSPRPrecRefundAudit();
            TB.SQLEx = SQLEx;

            BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
            // Whether rows were found or not decides which of the two reply paths below is used,
            // as in RefundFeesAudit.
            DataTable dtResult = twBusiness.HSPR_PrecRefundAudit_Filter(ref TB);
            if (dtResult.Rows.Count > 0)
            {
                return JSONHelper.DataTableToEasyUiJson(dtResult);
            }
            else
            {
                Model.M_view_HSPR_PrecRefundAudit_Filter model = new Model.M_view_HSPR_PrecRefundAudit_Filter();
                DataSet ds = new DataSet();
                BaseFun.GetEasyUiDs<Model.M_view_HSPR_PrecRefundAudit_Filter>(model, ref ds);
                return JSONHelper.ToEasyUiGrid(ds);
            }
        }
        #endregion

        #region 生成退费收据
        /// <summary>
        /// Issues a refund receipt. It copies the request fields and session values into a
        /// workRefundReceipts object, runs dowork, and returns "true|page" or "false|message"
        /// depending on its State.
        /// </summary>
        private string RefundReceipts(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            workRefundReceipts refundreceipts = new workRefundReceipts();

            string strRefundIDS = "";//退款编号s
            // SelReturn holds the selected refund ids as a single string, which is passed on as is
            // in strRefundIDS.
            if (Data.Columns.Contains("SelReturn"))
            {
                strRefundIDS = dr["SelReturn"].ToString();
            }
            string strRefundMode = "";//退款方式
            if (Data.Columns.Contains("hiChargeMode"))
            {
                strRefundMode = dr["hiChargeMode"].ToString();
            }
            string strBillType = "";//收据种类
            if (Data.Columns.Contains("BillType"))
            {
                strBillType = dr["BillType"].ToString();
            }
            string strBillsSign = "";//收据备查单位
            if (Data.Columns.Contains("BillsSign"))
            {
                strBillsSign = dr["BillsSign"].ToString();
            }
            string strDrawMoneyMan = "";//领款人
            if (Data.Columns.Contains("DrawMoneyMan"))
            {
                strDrawMoneyMan = dr["DrawMoneyMan"].ToString();
            }
            string strDrawIdentityCard = "";//身份证号码
            if (Data.Columns.Contains("DrawIdentityCard"))
            {
                strDrawIdentityCard = dr["DrawIdentityCard"].ToString();
            }
            string strHandleMan = "";//经手人
            if (Data.Columns.Contains("HandleMan"))
            {
                strHandleMan = dr["HandleMan"].ToString();
            }
            string strAcceptMan = "";//验收人
            if (Data.Columns.Contains("AcceptMan"))
            {
                strAcceptMan = dr["AcceptMan"].ToString();
            }
            string strdllorText = "";//操作类型
            if (Data.Columns.Contains("hiBusinessType"))
            {
                strdllorText = dr["hiBusinessType"].ToString();
            }
            string strMemo = "";//备注
            if (Data.Columns.Contains("Memo"))
            {
                strMemo = dr["Memo"].ToString();
            }

            // The refund ids are not parsed or checked here; dowork receives the string exactly as
            // the client sent it.
            string strID = strRefundIDS;

            refundreceipts.SQLConnStr = Bp.ContionString_Burst_Charge_Main;
            refundreceipts.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            refundreceipts.strRefundIDS = strID;         //退款编号s
            refundreceipts.strRefundMode = strRefundMode.ToString();           //退款方式
            refundreceipts.iBillTypeID = AppGlobal.StrToLong(strBillType.ToString());        //收据种类
            refundreceipts.strUserCode = Bp.LoginUserCode;        //操作者编号
            refundreceipts.strBillsSign = strBillsSign;       //收据备查单位
            refundreceipts.strDrawMoneyMan = strDrawMoneyMan;      //领款人
            refundreceipts.strDrawIdentityCard = strDrawIdentityCard;  //身份证号
            refundreceipts.strHandleMan = strHandleMan;        //经手人
            refundreceipts.strAcceptMan = strAcceptMan;        //验收人
            refundreceipts.strMemo = strMemo;              //备注
            refundreceipts.iBusinessType = AppGlobal.StrToInt(strdllorText);   //退款类型
            // dowork reads the properties set above, so every one of them must be assigned before
            // this call.
            refundreceipts.dowork();
            // Only State 2 counts as success. Any other state returns "false|" followed by
            // HitResult.
            if (refundreceipts.State == 2)
            {
                string strUrl = "";
                // Business type 1 gets the fee refund receipt page with the new receipt id in
                // iiReceID.
                if (refundreceipts.iBusinessType == 1)
                {
                    strUrl = "RefundFeesReceiptBrowse.aspx？ReceID=" + refundreceipts.iiReceID.ToString();
                }
                // Business type 2 gets the prepaid receipt page, which is also given ReceiptType 3
                // and the login community. For any other type the reply is "true|" with an empty
                // page.
                if (refundreceipts.iBusinessType == 2)
                {
                    strUrl = "PreCostsReceiptBrowse.aspx？ReceiptType=3＆ReceID=" + refundreceipts.iiReceID.ToString() + "＆CommID=" + Bp.LoginCommID;
                }
                return "true" + "|" + strUrl;
            }
            else
            {
                // HitResult is passed through unchanged after the "|" separator.
                return "false" + "|" + refundreceipts.HitResult;
            }
        }
        #endregion

        #region 退款单查询
        /// <summary>
        /// Lists refund records of the current community that are not deleted, optionally narrowed
        /// to one contract (RecdID) or one offset (OffsetIID), using
        /// view_HSPR_RefundFees_Audit_Filter.
        /// </summary>
        private string RefundFeesLoadData(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // RecdID and OffsetIID stay 0 when their column is missing, and 0 adds no clause, so
            // both filters are optional.
            long RecdID = 0;//合同编号
            if (Data.Columns.Contains("RecdID"))
            {
                RecdID = AppGlobal.StrToLong(dr["RecdID"].ToString());
            }

            long OffsetIID = 0;//冲销编号
            if (Data.Columns.Contains("OffsetIID"))
            {
                OffsetIID = AppGlobal.StrToLong(dr["OffsetIID"].ToString());
            }
            int intTotal;
            int intTotalPage;
            // Unlike the other queries, the community id is added here as the raw session string,
            // without conversion to a number.
            string SQLEx = " And CommID = " + Bp.LoginCommID + " and IsDelete = 0  ";
            if (RecdID != 0)
            {
                SQLEx = SQLEx + " And RecdID = " + RecdID.ToString() + " ";
            }
            if (OffsetIID != 0)
            {
                SQLEx = SQLEx + " And OffsetIID = " + OffsetIID.ToString() + " ";
            }


            string tbNames = "view_HSPR_RefundFees_Audit_Filter";
            // This handler reads paging from Pages and PageSize through StrToInt, where the others
            // read page and rows through Convert.ToInt32; a client must send these names for this
            // operation.
            DataSet ds = DBUtility.BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out intTotalPage, out intTotal, SQLEx.ToString(),
                                                        AppGlobal.StrToInt(dr["Pages"].ToString()), AppGlobal.StrToInt(dr["PageSize"].ToString()),
                                                        "RefundID", 0, tbNames, "RefundID");

            // The reply is ToEasyUiGrid over the whole DataSet, not DataTableToEasyUiJson with
            // intTotal.
            return JSONHelper.ToEasyUiGrid(ds);


        }
        #endregion


        #region 查询退款申请单
        /// <summary>
        /// Searches refund applications of the current community in
        /// View_HSPR_RefundFeesApply_Filter. Each filter applies only when its column exists and is
        /// not blank.
        /// </summary>
        private string GetRefundFeesApply(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int stiCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            string SQLEx = " and CommID=" + stiCommID.ToString();//查询sql
            // CustID goes through StrToLong. The text filters that follow are quoted instead, with
            // every single quote doubled so that the value stays inside the SQL string literal.
            if (Data.Columns.Contains("CustID") && !string.IsNullOrWhiteSpace(dr["CustID"].ToString()))
            {
                SQLEx += " and CustID=" + AppGlobal.StrToLong(dr["CustID"].ToString()).ToString();//用户编号
            }
            if (Data.Columns.Contains("RecNum") && !string.IsNullOrWhiteSpace(dr["RecNum"].ToString()))
            {
                // RecNum, UserName and AuditingState must match exactly; there is no partial
                // matching.
                SQLEx += " and RecNum='" + dr["RecNum"].ToString().Replace("'", "''") + "'";//登记号
            }
            if (Data.Columns.Contains("UserName") && !string.IsNullOrWhiteSpace(dr["UserName"].ToString()))
            {
                SQLEx += " and UserName='" + dr["UserName"].ToString().Replace("'", "''") + "'";//客户姓名
            }
            if (Data.Columns.Contains("AuditingState") && !string.IsNullOrWhiteSpace(dr["AuditingState"].ToString()))
            {
                SQLEx += " and AuditingState='" + dr["AuditingState"].ToString().Replace("'", "''") + "'";//当前状态
            }
            string stradBeginDate = "";//起始期间
            if (Data.Columns.Contains("EditBeginDate") && !string.IsNullOrWhiteSpace(dr["EditBeginDate"].ToString()))
            {
                stradBeginDate = dr["EditBeginDate"].ToString();
            }
            string stradEndDate = "";//终止期间
            if (Data.Columns.Contains("EditEndDate") && !string.IsNullOrWhiteSpace(dr["EditEndDate"].ToString()))
            {
                stradEndDate = dr["EditEndDate"].ToString();
            }
            // The WorkStartDate range is only applied when both ends are given; with only one end
            // given, no date filter is used. SQL BETWEEN includes both ends.
            if (stradBeginDate != "" && stradEndDate != "")
            {
                SQLEx += " and WorkStartDate between '" + stradBeginDate.Replace("'", "''") + "'  and  '" + stradEndDate.Replace("'", "''") + "'";//起始时间和结束时间
            }
            int intTotal;//总记录数
            int intTotalPage;//总页数
            string tbNames = "View_HSPR_RefundFeesApply_Filter";//选择表名
            // Results are ordered by WorkStartDate with order flag 1, with ID as the key column,
            // and paged by the request's page and rows.
            DataSet ds = DBUtility.BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out intTotalPage, out intTotal, SQLEx.ToString(),
                System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()), "WorkStartDate", 1, tbNames, "ID");//执行查询方法
            return JSONHelper.ToEasyUiGrid(ds);
        }
        #endregion

        #region 添加退款明细方法
        /// <summary>
        /// Adds detail rows to the refund application named by ID. The rows come as a JSON array in
        /// hiDGrid, and each is stored with a new GUID and RefundID 0 until AddRefundFeesApply
        /// links it to a refund record.
        /// </summary>
        private string AddRefundFeesApplyDetail(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string result = "false|失败";
            try
            {

                HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply bllRefundApply = new HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply();
                string stridata = "";//退款申请单明细数据
                string strid = "";//编号
                // A missing or blank hiDGrid leaves stridata empty before it is passed to
                // JsonToDataTable.
                if (Data.Columns.Contains("hiDGrid") && !string.IsNullOrWhiteSpace(dr["hiDGrid"].ToString()))
                {
                    stridata = dr["hiDGrid"].ToString();
                }
                if (Data.Columns.Contains("ID") && !string.IsNullOrWhiteSpace(dr["ID"].ToString()))
                {
                    strid = dr["ID"].ToString();
                }
                // Every row of the JSON array must carry all the columns read below, or the
                // indexer throws and the catch returns failure.
                DataTable dtResult = JSONHelper.JsonToDataTable(stridata);//将返回data数据转成datatable
                // One model object is reused for all rows; each pass overwrites every field,
                // including a new GUID, before AddDetail is called.
                HM.Model.HSPR.Tb_HSPR_RefundFeesApplyDetail addDetail = new HM.Model.HSPR.Tb_HSPR_RefundFeesApplyDetail();
                foreach (DataRow drResult in dtResult.Rows)
                {
                    // Every detail gets a fresh GUID as its ID; the application ID goes into
                    // RFAID, which is what GetRefundFeesApplyDetail later searches on.
                    addDetail.ID = Guid.NewGuid().ToString();//编号
                    addDetail.RFAID = strid;//关联退款申请编号
                    addDetail.RoomSign = drResult["RoomSign"].ToString();//房屋备查号
                    addDetail.CostName = drResult["CostName"].ToString();//费用名称
                    addDetail.FeeDueYearMonth = drResult["FeeDueYearMonth"].ToString();//费用年月
                    addDetail.FeesStateDate = drResult["FeesStateDate"].ToString();//期间起始(账单)
                    addDetail.FeesEndDate = drResult["FeesEndDate"].ToString();//期间截止(账单)
                    addDetail.ChargeDate = drResult["ChargeDate"].ToString();//收据日期
                    addDetail.UserName = drResult["UserName"].ToString();//客户姓名
                    addDetail.BillsSign = drResult["BillsSign"].ToString();//收据备查单位
                    addDetail.ChargeAmount = AppGlobal.StrToDec(drResult["ChargeAmount"].ToString());//收款金额
                    addDetail.LateFeeAmount = AppGlobal.StrToDec(drResult["LateFeeAmount"].ToString());//收款滞纳金
                    int businessType = AppGlobal.StrToInt(drResult["BusinessType"].ToString());
                    // For business type 2 the refundable total is taken from ChargeAmount; for
                    // every other type it comes from CanRefundAllAmount.
                    if (businessType == 2)
                    {
                        addDetail.CanRefundAllAmount = AppGlobal.StrToDec(drResult["ChargeAmount"].ToString());//合计(金额)
                    }
                    else
                    {
                        addDetail.CanRefundAllAmount = AppGlobal.StrToDec(drResult["CanRefundAllAmount"].ToString());//合计(金额)
                    }
                    addDetail.isCanRefundAmount = AppGlobal.StrToDec(drResult["isCanRefundAmount"].ToString());//退款金额
                    addDetail.CanRefundLateFeeAmount = AppGlobal.StrToDec(drResult["CanRefundLateFeeAmount"].ToString());//比冲减滞纳金
                    // RefundID 0 marks a detail that has no refund record yet; AddRefundFeesApply
                    // replaces it with the id returned by the insert.
                    addDetail.RefundID = 0;//退款编号
                    addDetail.CreateDate = AppGlobal.StrToDate(DateTime.Now.ToString());//添加时间

                    addDetail.BusinessType = businessType;
                    addDetail.RecdID = AppGlobal.StrToLong(drResult["RecdID"].ToString());//合同编号

                    long PrecID = 0;//预收编号
                    // For every type except 4, PrecID is looked up from the row's FeesID: the
                    // first prepaid fee record with IsCharge 0 and IsPrec 1, using page 1 and size
                    // 1. If none is found it stays 0.
                    if (businessType != 4)
                    {
                        string PrecSQLEx = " and isnull(IsCharge,0) = 0 and isnull(IsPrec,0) = 1 and FeesID = " + AppGlobal.StrToLong(drResult["FeesID"].ToString()).ToString() + " ";
                        int intTotal;//总记录数
                        int intTotalPage;//总页数
                        DataTable PrecdtSearch = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_PreCostsFees_CutPage(out intTotalPage, out intTotal, PrecSQLEx, 1, 1);
                        if (PrecdtSearch.Rows.Count > 0)
                        {
                            PrecID = AppGlobal.StrToLong(PrecdtSearch.Rows[0]["PrecID"].ToString());
                        }
                    }
                    else
                    {
                        // Type 4 rows bring their own PrecID, and their FeesID is not read at all.
                        PrecID = AppGlobal.StrToLong(drResult["PrecID"].ToString());
                    }
                    addDetail.PrecID = PrecID;//预收编号
                    addDetail.CostType = drResult["CostType"].ToString();//回收类型
                    addDetail.CostID = AppGlobal.StrToLong(drResult["CostID"].ToString());//费用编号
                    addDetail.ReceID = AppGlobal.StrToLong(drResult["ReceID"].ToString());//收据编号
                    addDetail.CustID = AppGlobal.StrToLong(drResult["CustID"].ToString());//客户编号
                    addDetail.RoomID = AppGlobal.StrToLong(drResult["RoomID"].ToString());//楼房编号

                    long FeesID = 0;//费用编号
                    // FeesID stays 0 for type 4, so the FeesID column of those rows is never read.
                    if (businessType != 4)
                    {
                        FeesID = AppGlobal.StrToLong(drResult["FeesID"].ToString());//账单编号
                    }
                    addDetail.FeesID = FeesID;
                    // Each row is written on its own with AddDetail. This method does not remove
                    // details already added by earlier rows if a later row fails.
                    bllRefundApply.AddDetail(addDetail, Bp.ContionString_Burst_Charge_Main);//执行添加明细方法
                }
                // GetRefundFeesApplyDetail reads the same ID from Data, so the reply lists every
                // detail of this application, including the ones just added.
                string strDetailList = GetRefundFeesApplyDetail(Data);//获取添加好的明细数据
                result = "true" + "|" + strDetailList;
            }
            catch (Exception)
            {

                // Any exception, such as a missing column or a failed insert, yields "false|失败"
                // and gives no further cause.
                result = "false" + "|" + "失败";
            }
            return result;
        }
        #endregion

        #region 获取退款明细方法
        /// <summary>
        /// Returns the detail rows of one application from Tb_HSPR_RefundFeesApplyDetail, matched
        /// on RFAID and ordered by CreateDate.
        /// </summary>
        private string GetRefundFeesApplyDetail(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strid = "";//编号
            if (Data.Columns.Contains("ID") && !string.IsNullOrWhiteSpace(dr["ID"].ToString()))
            {
                strid = dr["ID"].ToString();
            }
            // The application id is quoted and its single quotes are doubled; a missing ID
            // searches for RFAID equal to the empty string.
            string SQLEx = " and RFAID='" + strid.Replace("'", "''") + "'";//查询sql
            int intTotal;//总记录数
            int intTotalPage;//总页数
            string tbNames = "Tb_HSPR_RefundFeesApplyDetail";//查询表名
            // Page 1 and size 100 are fixed values in the positions where other callers pass the
            // request's page and rows, so the request itself does not set paging here.
            DataSet ds = DBUtility.BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out intTotalPage, out intTotal, SQLEx.ToString(), 1, 100, "CreateDate", 1, tbNames, "ID");//执行查询方法
            return JSONHelper.ToEasyUiGrid(ds);
        }
        #endregion

        #region 获取退款明细方法NEW
        /// <summary>
        /// Lists detail rows from View_HSPR_RefundFeesApplyDetail_Filter by community and RefundID,
        /// with the same fixed paging and ordering as GetRefundFeesApplyDetail.
        /// </summary>
        private string GetRefundFeesApplyDetailNEW(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strCommID = Bp.LoginCommID;//小区编号
            // A CommID sent by the client only decides whether the community clause is added; the
            // number written into that clause always comes from Bp.LoginCommID.
            if (Data.Columns.Contains("CommID") && !string.IsNullOrWhiteSpace(dr["CommID"].ToString()))
            {
                strCommID = dr["CommID"].ToString();
            }
            string strRefundID = "";//退款记录编号
            if (Data.Columns.Contains("RefundID") && !string.IsNullOrWhiteSpace(dr["RefundID"].ToString()))
            {
                strRefundID = dr["RefundID"].ToString();
            }
            string SQLEx = "";//查询sql
            if (strCommID != "")
            {
                // Because strCommID starts as the login community, this clause is added whenever
                // that session value is not empty.
                SQLEx += " and CommID=" + AppGlobal.StrToLong(Bp.LoginCommID).ToString();
            }
            if (strRefundID != "")
            {
                SQLEx += " and RefundID=" + AppGlobal.StrToLong(strRefundID).ToString();
            }
            int intTotal;//总记录数
            int intTotalPage;//总页数
            string tbNames = "View_HSPR_RefundFeesApplyDetail_Filter";//查询表名
            DataSet ds = DBUtility.BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out intTotalPage, out intTotal, SQLEx.ToString(), 1, 100, "CreateDate", 1, tbNames, "ID");//执行查询方法
            return JSONHelper.ToEasyUiGrid(ds);
        }
        #endregion


        /// <summary>
        /// Submits the application's details for refund in two passes over AllData. The first pass
        /// checks every row and returns a "false|..." message at the first failure. Only when all
        /// rows pass does the second pass insert one refund record per row and update its detail.
        /// </summary>
        private string AddRefundFeesApply(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string result = "false|失败";

            string strResult = "";
            string sqlEx = "";
            try
            {
                // AllData is read without checking that the column exists; if it is missing the
                // indexer throws and the catch returns "false|修改失败".
                DataTable dtResult = JSONHelper.JsonToDataTable(dr["AllData"].ToString());

                string strId = "";
                if (Data.Columns.Contains("ID") && !string.IsNullOrWhiteSpace(dr["ID"].ToString()))
                {
                    strId = dr["ID"].ToString();
                }

                // The validation pass writes nothing, so a rejected row leaves all rows of the
                // request unsaved.
                foreach (DataRow drData in dtResult.Rows)
                {
                    long iReceID = 0;
                    long iPrecID = 0;
                    long iRecdID = 0;
                    int iBusinessType = 0;
                    iReceID = AppGlobal.StrToLong(drData["ReceID"].ToString());
                    iPrecID = AppGlobal.StrToLong(drData["PrecID"].ToString());
                    iRecdID = AppGlobal.StrToLong(drData["RecdID"].ToString());
                    iBusinessType = AppGlobal.StrToInt(drData["BusinessType"].ToString());
                    string strCanRefundAllAmount = drData["CanRefundAllAmount"].ToString();
                    string strChargeAmount = drData["ChargeAmount"].ToString();
                    string strisCanRefundAmount = drData["isCanRefundAmount"].ToString();
                    string strLateFeeAmount = drData["LateFeeAmount"].ToString();
                    string strCostType = drData["CostType"].ToString();
                    string strCanRefundLateFeeAmount = drData["CanRefundLateFeeAmount"].ToString();
                    string strCostID = drData["CostID"].ToString();
                    string strCustID = drData["CustID"].ToString();
                    string strRoomID = drData["RoomID"].ToString();
                    string strFeesID = drData["FeesID"].ToString();
                    string strAllDataID = drData["ID"].ToString();


                    // Only types 1, 3 and 4 are validated; type 2 and unknown types pass without
                    // checks.
                    switch (iBusinessType)
                    {
                        case 1:
                            // Type 1: a fees receipt with this ReceID and IsRefer = 1 means a void
                            // request was already submitted, and the refund is refused.
                            sqlEx = " and ReceID = " + iReceID.ToString() + " and IsRefer = 1";
                            TbHSPRFeesReceipts TB = new TbHSPRFeesReceipts();
                            TB.SQLEx = sqlEx;

                            BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                            DataTable dtReceipts = twBusiness.HSPR_FeesReceipts_Base_Filter(ref TB);
                            // twBusiness is declared in this case, but all sections of a switch
                            // share one scope, so the later cases assign a new instance to it
                            // instead of declaring it again.
                            if (dtReceipts.Rows.Count > 0)
                            {
                                result = "false|已提交作废申请，不能退款！";
                                return result;
                            }
                            decimal CanRefundAmount = 0;
                            decimal CanRefundLateFeeAmount = 0;
                            decimal TotalRefundLateFeeAmount = 0;
                            decimal TotalRefundAmount = 0;
                            TbHSPRRefundFees TB2 = new TbHSPRRefundFees();
                            // Sums the amounts of every refund record that is not deleted for the
                            // same contract (RecdID), so earlier refunds count toward the limits
                            // below.
                            TB2.SQLEx = " And isnull(RecdID,0) =" + iRecdID.ToString() + " and IsDelete = 0  ";
                            twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                            DataTable DetaildtResult = twBusiness.HSPR_RefundFees_Base_Filter(ref TB2);
                            foreach (DataRow RefundItem in DetaildtResult.Rows)
                            {
                                CanRefundAmount += AppGlobal.StrToDec(RefundItem["CanRefundAmount"].ToString());
                                CanRefundLateFeeAmount += AppGlobal.StrToDec(RefundItem["CanRefundLateFeeAmount"].ToString());
                            }
                            DetaildtResult.Dispose();


                            // Previous refunds plus this request must not exceed the amount
                            // charged: for example 300 refunded before plus 250 now gives 550,
                            // which is above a ChargeAmount of 500 and is refused.
                            TotalRefundAmount = CanRefundAmount + AppGlobal.StrToDec(strCanRefundAllAmount);
                            TotalRefundLateFeeAmount = CanRefundLateFeeAmount + AppGlobal.StrToDec(strCanRefundLateFeeAmount);
                            if (TotalRefundAmount > AppGlobal.StrToDec(strChargeAmount))
                            {
                                result = "false|输入金额大于收款金额！";
                                return result;
                            }
                            // The late-fee part is checked the same way, comparing earlier
                            // late-fee refunds plus this one with the LateFeeAmount collected.
                            if (TotalRefundLateFeeAmount > AppGlobal.StrToDec(strLateFeeAmount))
                            {
                                result = "false|输入合同违约金金额大于收款合同违约金金额！";
                                return result;
                            }

                            //判断不能退款情况
                            if (strCostType == "3")
                            {
                                // Cost type "3" items may not refund any late fee; any non-zero
                                // late-fee amount is refused.
                                if (AppGlobal.StrToDec(strCanRefundLateFeeAmount) != 0)
                                {
                                    result = "false|暂收类费用不能退合同违约金！";
                                    return result;
                                }
                            }
                            break;
                        case 3:
                            // Type 3: the row's RecdID is used as the offset IID, and an offset
                            // record with that IID marked deleted means the offset was revoked, so
                            // the refund is refused.
                            sqlEx = " and IID = " + iRecdID.ToString() + " and IsDelete = 1";
                            TbHSPROffsetPreDetail TBOffsetPreDetail = new TbHSPROffsetPreDetail();
                            TBOffsetPreDetail.SQLEx = sqlEx;
                            twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                            DataTable dtResultOffsetPreDetail = twBusiness.HSPR_OffsetPreDetail_Base_Filter(ref TBOffsetPreDetail);
                            if (dtResultOffsetPreDetail.Rows.Count > 0)
                            {
                                result = "false|已撤销冲抵，不能退款！";
                                return result;
                            }

                            decimal DTotalRefundPrecAmount = 0;
                            decimal DTotalAmount = 0;
                            TbHSPRRefundFees DTbHSPRRefundFees = new TbHSPRRefundFees();
                            // Earlier prepaid refunds are found by OffsetIID, which is where the
                            // insert pass stores a type 3 row's RecdID.
                            DTbHSPRRefundFees.SQLEx = " And isnull(OffsetIID,0) = " + iRecdID.ToString() + " and IsDelete = 0  ";
                            twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                            DataTable DdtResult = twBusiness.HSPR_RefundFees_Base_Filter(ref DTbHSPRRefundFees);
                            foreach (DataRow RefundItem in DdtResult.Rows)
                            {
                                DTotalRefundPrecAmount += AppGlobal.StrToDec(RefundItem["CanRefundPrecAmount"].ToString());
                            }
                            DdtResult.Dispose();


                            // For example 100 already refunded from the offset plus 50 requested
                            // gives 150, which must not exceed the row's ChargeAmount.
                            DTotalAmount = DTotalRefundPrecAmount + AppGlobal.StrToDec(strCanRefundAllAmount);
                            if (DTotalAmount > AppGlobal.StrToDec(strChargeAmount))
                            {
                                result = "false|输入金额大于冲抵金额！";
                                return result;
                            }
                            break;
                        case 4:
                            // Type 4 compares the requested CanRefundAllAmount with
                            // isCanRefundAmount: asking for 80 with a limit of 60 gives
                            // "false|超过最大限额(60)！".
                            decimal ChargeAmount = AppGlobal.StrToDec(strisCanRefundAmount);
                            decimal isCanRefundAmount = AppGlobal.StrToDec(strCanRefundAllAmount);
                            if (isCanRefundAmount > ChargeAmount)
                            {
                                result = "false|超过最大限额(" + strisCanRefundAmount.ToString() + ")！";
                                return result;
                            }
                            break;
                        default:
                            break;
                    }





                }


                // The insert pass runs only after every row has passed validation. A failure here
                // leaves the records already inserted for earlier rows in place.
                foreach (DataRow drData in dtResult.Rows)
                {
                    long iiiID = 0;
                    long iReceID = 0;
                    long iPrecID = 0;
                    long iRecdID = 0;
                    long iOffsetID = 0;
                    int iBusinessType = 0;

                    iReceID = AppGlobal.StrToLong(drData["ReceID"].ToString());
                    iPrecID = AppGlobal.StrToLong(drData["PrecID"].ToString());
                    iRecdID = AppGlobal.StrToLong(drData["RecdID"].ToString());
                    iBusinessType = AppGlobal.StrToInt(drData["BusinessType"].ToString());
                    // For type 2 a non-zero RecdID is used as the prepaid id and RecdID becomes 0,
                    // so PrecID in the row is replaced.
                    if (iBusinessType == 2)
                    {
                        if (iRecdID != 0)
                        {
                            iPrecID = iRecdID;
                            iRecdID = 0;
                        }
                    }
                    // For type 3 a non-zero RecdID becomes the offset id, so the refund record
                    // gets RecdID 0 and OffsetIID set, which matches the OffsetIID lookup used in
                    // validation.
                    if (iBusinessType == 3)
                    {
                        if (iRecdID != 0)
                        {
                            iOffsetID = iRecdID;
                            iRecdID = 0;
                        }
                    }

                    string strCanRefundAllAmount = drData["CanRefundAllAmount"].ToString();
                    string strChargeAmount = drData["ChargeAmount"].ToString();
                    string strisCanRefundAmount = drData["isCanRefundAmount"].ToString();
                    string strLateFeeAmount = drData["LateFeeAmount"].ToString();
                    string strCostType = drData["CostType"].ToString();
                    string strCanRefundLateFeeAmount = drData["CanRefundLateFeeAmount"].ToString();
                    string strCostID = drData["CostID"].ToString();
                    string strCustID = drData["CustID"].ToString();
                    string strRoomID = drData["RoomID"].ToString();
                    string strFeesID = drData["FeesID"].ToString();
                    string strAllDataID = drData["ID"].ToString();
                    // The new record's id goes into iiiID. Types outside 1 to 4 insert nothing and
                    // leave iiiID at 0, and their detail is still updated with RefundID 0.
                    switch (iBusinessType)
                    {
                        case 1:
                            TbHSPRRefundFees TB = new TbHSPRRefundFees();
                            TB.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                            TB.RecdID = iRecdID;
                            TB.CostID = AppGlobal.StrToLong(strCostID);
                            TB.CustID = AppGlobal.StrToLong(strCustID);
                            TB.RoomID = AppGlobal.StrToLong(strRoomID);
                            TB.FeesID = AppGlobal.StrToLong(strFeesID);
                            TB.OffsetIID = iOffsetID;
                            TB.IsRefund = 0;
                            TB.IsDelete = 0;
                            TB.IsAudit = 0;
                            TB.SubDatatime = DateTime.Now.ToString();
                            TB.SubUserCode = Bp.LoginUserCode;
                            TB.RefundMemo = "";
                            // Type 1 records carry the requested amount in CanRefundAmount and the
                            // late-fee part in CanRefundLateFeeAmount, both stored as text.
                            TB.CanRefundAmount = AppGlobal.StrToDec(strCanRefundAllAmount).ToString();
                            TB.CanRefundLateFeeAmount = AppGlobal.StrToDec(strCanRefundLateFeeAmount).ToString();
                            BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                            iiiID = twBusiness.HSPR_RefundFees_Base_Insert(ref TB);
                            break;
                        case 2:
                            TbHSPRPrecRefundAudit TB2 = new TbHSPRPrecRefundAudit();
                            TB2.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                            TB2.CustID = AppGlobal.StrToLong(strCustID);
                            TB2.RoomID = AppGlobal.StrToLong(strRoomID);
                            TB2.PrecID = iPrecID;
                            TB2.SubAmount = AppGlobal.StrToDec(strCanRefundAllAmount);
                            TB2.SubDate = DateTime.Now.ToString();
                            TB2.SubUserCode = Bp.LoginUserCode;
                            TB2.SubMemo = "";
                            TB2.FeesID = AppGlobal.StrToLong(strFeesID);
                            twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                            iiiID = twBusiness.HSPR_PrecRefundAudit_Insert(ref TB2);
                            break;
                        case 3:
                            TbHSPRRefundFees TB3 = new TbHSPRRefundFees();
                            TB3.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                            TB3.RecdID = iRecdID;
                            TB3.CostID = AppGlobal.StrToLong(strCostID);
                            TB3.CustID = AppGlobal.StrToLong(strCustID);
                            TB3.RoomID = AppGlobal.StrToLong(strRoomID);
                            TB3.FeesID = AppGlobal.StrToLong(strFeesID);
                            TB3.OffsetIID = iOffsetID;
                            TB3.IsRefund = 0;
                            TB3.IsDelete = 0;
                            TB3.IsAudit = 0;
                            TB3.SubDatatime = DateTime.Now.ToString();
                            TB3.SubUserCode = Bp.LoginUserCode;
                            TB3.RefundMemo = "";
                            // Type 3 stores the amount in CanRefundPrecAmount, the field that the
                            // offset validation adds up, and its late-fee part is always "0".
                            TB3.CanRefundPrecAmount = AppGlobal.StrToDec(strCanRefundAllAmount).ToString();
                            TB3.CanRefundLateFeeAmount = "0";
                            twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                            iiiID = twBusiness.HSPR_RefundFees_Base_Insert(ref TB3);
                            break;
                        case 4:
                            TbHSPRPrecRefundAudit TB4 = new TbHSPRPrecRefundAudit();
                            TB4.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                            TB4.CustID = AppGlobal.StrToLong(strCustID);
                            TB4.RoomID = AppGlobal.StrToLong(strRoomID);
                            // Type 4 records do not get FeesID, unlike type 2, which matches
                            // AddRefundFeesApplyDetail leaving FeesID at 0 for type 4.
                            TB4.PrecID = iPrecID;
                            TB4.SubAmount = AppGlobal.StrToDec(strCanRefundAllAmount);
                            TB4.SubDate = DateTime.Now.ToString();
                            TB4.SubUserCode = Bp.LoginUserCode;
                            TB4.SubMemo = "";

                            twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                            iiiID = twBusiness.HSPR_PrecRefundAudit_Insert(ref TB4);

                            break;
                        default:
                            break;
                    }

                    // The detail row named by the row's ID is updated with the new RefundID, which
                    // is what the cancel and delete handlers later use to find the record.
                    HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply BllTWBusinRule = new HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply();
                    HM.Model.HSPR.Tb_HSPR_RefundFeesApplyDetail Model = new HM.Model.HSPR.Tb_HSPR_RefundFeesApplyDetail();
                    Model.ID = strAllDataID;
                    Model.RefundID = iiiID;
                    Model.CanRefundAllAmount = AppGlobal.StrToDec(strCanRefundAllAmount);
                    Model.CanRefundLateFeeAmount = AppGlobal.StrToDec(strCanRefundLateFeeAmount);
                    // Type 2 details set the remaining refundable amount to 0 once submitted.
                    if (iBusinessType == 2)
                    {
                        Model.isCanRefundAmount = 0;
                    }
                    else
                    {
                        // Other types keep what remains: isCanRefundAmount minus the refund minus
                        // the late-fee refund, for example 500 − 200 − 20 = 280.
                        Model.isCanRefundAmount = AppGlobal.StrToDec(strisCanRefundAmount) - AppGlobal.StrToDec(strCanRefundAllAmount) - AppGlobal.StrToDec(strCanRefundLateFeeAmount);
                    }
                    BllTWBusinRule.UpdateDetail(Model, Bp.ContionString_Burst_Charge_Main);



                }

                // The reply lists the application's details again, so the client sees each
                // detail's updated RefundID and amounts.
                string SQLEx = " and RFAID='" + strId.Replace("'", "''") + "'";//查询sql
                int intTotal;//总记录数
                int intTotalPage;//总页数
                string tbNames = "Tb_HSPR_RefundFeesApplyDetail";//查询表名
                DataSet ds = DBUtility.BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out intTotalPage, out intTotal, SQLEx.ToString(), 1, 100, "CreateDate", 1, tbNames, "ID");//执行查询方法
                strResult = JSONHelper.ToEasyUiGrid(ds);
                result = "true" + "|" + strResult;
            }



            catch (Exception)
            {

                // Any exception in either pass gives "false|修改失败"; records written before the
                // exception are not undone here.
                result = "false" + "|" + "修改失败";
            }
            return result;
        }

        #region 撤销退款申请单
        /// <summary>
        /// Undoes the submission of the detail rows in AllData. For each row it deletes the linked
        /// refund record by RefundID and business type, then calls the BLL cancel with that
        /// RefundID, and finally returns the application's details.
        /// </summary>
        private string CancelRefundFeesApply(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string result = "false|撤销失败";

            string strResult = "";

            try
            {
                HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply BllTWBusinRule = new HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply();
                string strId = "";
                if (Data.Columns.Contains("ID") && !string.IsNullOrWhiteSpace(dr["ID"].ToString()))
                {
                    strId = dr["ID"].ToString();
                }
                // Each AllData row needs RefundID and BusinessType; ID is only used for the
                // listing in the reply.
                DataTable dtResult = JSONHelper.JsonToDataTable(dr["AllData"].ToString());

                foreach (DataRow drResult in dtResult.Rows)
                {
                    long RefundID = AppGlobal.StrToLong(drResult["RefundID"].ToString());
                    int iBusinessType = AppGlobal.StrToInt(drResult["BusinessType"].ToString());
                    // Types 1 and 3 delete a refund-fee record and types 2 and 4 a prepaid refund
                    // audit record; any other type deletes neither, and only the BLL cancel below
                    // runs.
                    if (iBusinessType == 1 || iBusinessType == 3)
                    {
                        BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                        twBusiness.HSPR_RefundFees_Base_Delete(RefundID);
                    }
                    if (iBusinessType == 2 || iBusinessType == 4)
                    {
                        BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                        twBusiness.HSPR_PrecRefundAudit_Delete(RefundID);
                    }
                    // The BLL cancel runs for every row, including rows whose RefundID converts to
                    // 0.
                    BllTWBusinRule.CancelRefundFeesApply(RefundID.ToString(), Bp.ContionString_Burst_Charge_Main);
                }

                string SQLEx = " and RFAID='" + strId.Replace("'", "''") + "'";//查询sql
                int intTotal;//总记录数
                int intTotalPage;//总页数
                string tbNames = "Tb_HSPR_RefundFeesApplyDetail";//查询表名
                // The reply listing uses Bp.LoginSQLConnStr, while the deletes above use the
                // charge connection.
                DataSet ds = DBUtility.BaseGetData.GetList(Bp.LoginSQLConnStr, out intTotalPage, out intTotal, SQLEx.ToString(), 1, 100, "CreateDate", 1, tbNames, "ID");//执行查询方法
                strResult = JSONHelper.ToEasyUiGrid(ds);
                result = "true" + "|" + strResult;
            }

            catch (Exception)
            {

                result = "false" + "|" + "撤销失败";
            }
            return result;
        }
        #endregion

        #region 删除退款申请方法
        /// <summary>
        /// Deletes the records linked to every detail in AllData as CancelRefundFeesApply does,
        /// then deletes all detail rows of the application named by ID. The application row itself
        /// is kept.
        /// </summary>
        private string DeleteRefundFeesApply(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string result = "false|删除失败";
            try
            {
                HM.Model.HSPR.Tb_HSPR_RefundFeesApplyDetail model = new HM.Model.HSPR.Tb_HSPR_RefundFeesApplyDetail();
                HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply bllRefundApply = new HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply();
                string strId = "";
                if (Data.Columns.Contains("ID") && !string.IsNullOrWhiteSpace(dr["ID"].ToString()))
                {
                    strId = dr["ID"].ToString();
                }
                DataTable dtResult = JSONHelper.JsonToDataTable(dr["AllData"].ToString());
                foreach (DataRow drResult in dtResult.Rows)
                {
                    long RefundID = AppGlobal.StrToLong(drResult["RefundID"].ToString());
                    int iBusinessType = AppGlobal.StrToInt(drResult["BusinessType"].ToString());
                    if (iBusinessType == 1 || iBusinessType == 3)
                    {
                        BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                        twBusiness.HSPR_RefundFees_Base_Delete(RefundID);
                    }
                    if (iBusinessType == 2 || iBusinessType == 4)
                    {
                        BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                        twBusiness.HSPR_PrecRefundAudit_Delete(RefundID);
                    }
                    // The BLL cancel runs for each RefundID before any detail rows are deleted.
                    bllRefundApply.CancelRefundFeesApply(RefundID.ToString(), Bp.ContionString_Burst_Charge_Main);
                }

                // Detail rows are deleted by application id only after every linked record has
                // been handled; an exception earlier in the loop skips this step.
                bllRefundApply.DeleteDetail(strId, Bp.ContionString_Burst_Charge_Main);
                result = "true" + "|" + "删除成功";

            }
            catch (Exception)
            {

                result = "false" + "|" + "删除失败";
            }
            return result;
        }
        #endregion

        #region 删除退款附件方法
        /// <summary>
        /// Deletes one attachment by its AdjunctCode and answers a plain "true" or "false", without
        /// the "|message" form used elsewhere.
        /// </summary>
        private string DeleteRefundFile(DataTable Data)
        {
            string result = "true";
            try
            {
                HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply bllRefundApply = new HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply();
                DataRow dr = Data.Rows[0];
                string strId = "";
                if (Data.Columns.Contains("AdjunctCode") && !string.IsNullOrWhiteSpace(dr["AdjunctCode"].ToString()))
                {
                    strId = dr["AdjunctCode"].ToString();
                }
                // The first argument is always the empty string, and the attachment is chosen only
                // by strId.
                bllRefundApply.DeleteAdjunct("", strId, Bp.ContionString_Burst_Charge_Main);
            }
            catch (Exception)
            {

                // Any exception from reading the row or from DeleteAdjunct turns the result into
                // "false".
                result = "false";
            }

            return result;
        }
        #endregion
        #region 删除退款明细方法
        /// <summary>
        /// Deletes the details of the application named by ApplyID, together with their refund
        /// records. A saved application must be in the state 未启动 (not started); an application that
        /// was never saved has its details removed without any check.
        /// </summary>
        private string DeleteRefundFeesApplyDetail(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string result = "false|删除失败";

            try
            {
                HM.Model.HSPR.Tb_HSPR_RefundFeesApplyDetail model = new HM.Model.HSPR.Tb_HSPR_RefundFeesApplyDetail();
                HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply bllRefundApply = new HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply();
                string strId = "";
                if (Data.Columns.Contains("ApplyID") && !string.IsNullOrWhiteSpace(dr["ApplyID"].ToString()))
                {
                    strId = dr["ApplyID"].ToString();
                }
                //首先验证这条数据是否被保存
                string strWhere = "ID='" + strId.Replace("'", "''") + "'";
                // If the application row exists, it was already saved, and its AuditingState
                // decides whether deleting is allowed.
                DataTable dtResult = bllRefundApply.GetList(strWhere, Bp.ContionString_Burst_Charge_Main).Tables[0];
                if (dtResult.Rows.Count > 0)//已经保存
                {
                    DataRow drResult = dtResult.Rows[0];
                    string AuditingState = drResult["AuditingState"].ToString();//当前状态

                    // Any state other than 未启动 leaves the initial "false|删除失败" result, and nothing
                    // is deleted.
                    if (AuditingState == "未启动")//只有未启动状态的数据可以删除
                    {
                        DataTable DetaildtResult = bllRefundApply.GetDetailList("RFAID='" + strId.Replace("'", "''") + "'", Bp.ContionString_Burst_Charge_Main).Tables[0];
                        if (dtResult.Rows.Count > 0)
                        {
                            foreach (DataRow drDates in DetaildtResult.Rows)
                            {
                                long RefundID = AppGlobal.StrToLong(drDates["RefundID"].ToString());
                                int iBusinessType = AppGlobal.StrToInt(drDates["BusinessType"].ToString());
                                if (iBusinessType == 1 || iBusinessType == 3)
                                {
                                    BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                                    twBusiness.HSPR_RefundFees_Base_Delete(RefundID);
                                }
                                if (iBusinessType == 2 || iBusinessType == 4)
                                {
                                    BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                                    twBusiness.HSPR_PrecRefundAudit_Delete(RefundID);
                                }
                            }
                            bllRefundApply.DeleteDetail(strId, Bp.ContionString_Burst_Charge_Main);
                        }
                        result = "true" + "|" + "删除成功";//返回
                    }
                }
                else//未保存
                {
                    // With no saved header, details found by RFAID still have their refund records
                    // deleted by type, and then the details themselves. Finding no details still
                    // counts as success.
                    DataTable DetaildtResult = bllRefundApply.GetDetailList("RFAID='" + strId.Replace("'", "''") + "'", Bp.ContionString_Burst_Charge_Main).Tables[0];
                    if (DetaildtResult.Rows.Count > 0)
                    {
                        foreach (DataRow drDates in DetaildtResult.Rows)
                        {
                            long RefundID = AppGlobal.StrToLong(drDates["RefundID"].ToString());
                            int iBusinessType = AppGlobal.StrToInt(drDates["BusinessType"].ToString());
                            if (iBusinessType == 1 || iBusinessType == 3)
                            {
                                BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                                twBusiness.HSPR_RefundFees_Base_Delete(RefundID);
                            }
                            if (iBusinessType == 2 || iBusinessType == 4)
                            {
                                BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                                twBusiness.HSPR_PrecRefundAudit_Delete(RefundID);
                            }
                        }
                        bllRefundApply.DeleteDetail(strId, Bp.ContionString_Burst_Charge_Main);
                    }
                    // The unsaved branch reports success even when no detail rows were found.
                    result = "true" + "|" + "删除成功";
                }

            }

            catch (Exception)
            {

                result = "false" + "|" + "删除失败";
            }
            return result;
        }
        #endregion

        #region 删除退款申请单
        /// <summary>
        /// Deletes a whole refund application: for each of its details it calls the BLL cancel and
        /// deletes the refund record, then deletes the application row by ID. It returns a plain
        /// "true" or "false".
        /// </summary>
        private string DeleRefundFeesApply(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string result = "false";
            try
            {
                string strId = "";
                if (Data.Columns.Contains("ID") && !string.IsNullOrWhiteSpace(dr["ID"].ToString()))
                {
                    strId = dr["ID"].ToString();
                }
                HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply bllRefundApply = new HM.BLL.HSPR.Bll_Tb_HSPR_RefundFeesApply();


                // The details are read from View_HSPR_RefundFeesApply_Detail_Filter with a direct
                // query on Id, with the id quoted and its single quotes doubled.
                DataTable dt01 = new HM.DBUtility.DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).Query("select * from View_HSPR_RefundFeesApply_Detail_Filter where Id='" + strId.Replace("'", "''") + "'").Tables[0];
                if (dt01.Rows.Count > 0)
                {
                    foreach (DataRow drDates in dt01.Rows)
                    {
                        DataRow dateItem = drDates;
                        string strRefundID = dateItem["RefundID"].ToString();
                        // In this handler the BLL cancel runs before the record is deleted, the
                        // reverse of the order used in CancelRefundFeesApply.
                        bllRefundApply.CancelRefundFeesApply(strRefundID.ToString(), Bp.ContionString_Burst_Charge_Main);
                        long RefundID = AppGlobal.StrToLong(strRefundID);
                        int iBusinessType = AppGlobal.StrToInt(dateItem["BusinessType"].ToString());
                        BusinessRule.TWBusinRule twBusiness = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                        // Types 2 and 4 delete a prepaid refund audit record; every other type,
                        // not only 1 and 3, deletes a refund-fee record.
                        if (iBusinessType == 2 || iBusinessType == 4)
                        {
                            twBusiness.HSPR_PrecRefundAudit_Delete(RefundID);
                        }
                        else
                        {
                            twBusiness.HSPR_RefundFees_Base_Delete(RefundID);
                        }
                    }
                }
                // The application row is deleted even when the view returned no details.
                bllRefundApply.Delete(strId);
                result = "true";

            }
            catch (Exception)
            {

                // Any exception, including one from a single detail, gives "false"; deletions
                // already made for earlier details are not undone here.
                result = "false";
            }
            return result;
        }
        #endregion
        #endregion
    }
}
