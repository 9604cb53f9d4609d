/*
 * Generates, lists and submits push headers and their entries. For "DueCre" and "ChargeCre",
 * TWBusinRule creates or updates a header for a date range and cost ids; the header is then read
 * back to build a comma-joined status reply. "LoadPushHead" and "LoadPushEntry" page through
 * header and entry views, and "PushSub" submits a header with a bill date and memo, then reports
 * its push status. "SearchNoPeriod" returns the rows from UFVoucher_PushHead_SearchNoPeriod, and
 * "delete" removes a header by PushID. Each database call builds a new TWBusinRule on
 * Bp.ContionString_Burst_Charge_Main.
 */
using System;
using System.Data;
using System.Text;
using Dapper;
using BusinessRule;
using Model;
namespace Libraries
{
    public class UFNCPushFees : PubInfo
    {
        /// <summary>
        /// 凭证推送数据操作
        /// </summary>
        BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {
            string strMsg = "";
            EasyUiTree Tree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Data.Rows[0] is read up front, so an empty request table throws for every OpType; an
            // unmatched OpType returns the empty strMsg.
            DataRow drow = Data.Rows[0];
            System.Text.StringBuilder strB = new StringBuilder();
            string id = "";
            switch (OpType)
            {
                case "DueCre":
                    strMsg = PushDueCre(Data);
                    break;
                case "ChargeCre":
                    strMsg = PushChargeCre(Data);
                    break;
                case "PushSub":
                    strMsg = PushSub(Data);
                    break;
                case "LoadPushEntry"://列表分录数据

                    strMsg = LoadPushEntry(Data);
                    break;
                case "LoadPushHead"://列表表头数据

                    strMsg = LoadPushHead(Data);
                    break;
                case "SearchNoPeriod":

                    strMsg = SearchNoPeriod(Data);
                    break;
                case "delete":

                    id = "";
                    // Only delete reads PushID at this level; the other branches read their own
                    // columns from the same first row.
                    if (Data.Columns.Contains("PushID")) { id = drow["PushID"].ToString(); }
                    long ll_Id = AppGlobal.StrToLong(id);
                    // A parsed PushID above zero is required; otherwise no call is made and the
                    // reply reports nothing to delete.
                    if (ll_Id > 0)
                    {
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_PushHead_Delete(ll_Id);
                        strMsg = "true|删除成功";
                    }
                    else
                    {
                        strMsg = "false|没有要删除的数据!";
                    }
                    break;
            }
            return strMsg;
        }
        #region 应付

        /// <summary>
        /// Creates or updates a header through UFVoucher_PushHead_InsUpdateDue and replies with its
        /// stored state. Organ code, community and user come from Bp. EditBeginDate, EditEndDate,
        /// CostIDs and PushMemo come from the request, each empty when its column is absent.
        /// </summary>
        private string PushDueCre(DataTable Data)
        {
            DataRow drow = Data.Rows[0];

            long newid = 0;

            string comOrgancorp = Bp.LoginOrganCode;

            int commid = AppGlobal.StrToInt(Bp.LoginCommID);
            string userCode = Bp.LoginUserCode;

            string sEditBeginDate = "";
            if (Data.Columns.Contains("EditBeginDate")) { sEditBeginDate = drow["EditBeginDate"].ToString(); }
            string sEditEndDate = "";
            if (Data.Columns.Contains("EditEndDate")) { sEditEndDate = drow["EditEndDate"].ToString(); }
            string sCostIDs = "";
            if (Data.Columns.Contains("CostIDs")) { sCostIDs = drow["CostIDs"].ToString(); }
            string sPushMemo = "";
            if (Data.Columns.Contains("PushMemo")) { sPushMemo = drow["PushMemo"].ToString(); }

            newid = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_PushHead_InsUpdateDue(
                comOrgancorp
                , commid

                , userCode
                , sEditBeginDate
                , sEditEndDate
                , sCostIDs
                , sPushMemo
            );

            // A non-positive id from the insert or update means nothing was produced, and "false|"
            // is returned without a read-back.
            if (newid > 0)
            {
                // The header is read back by PushID so the reply carries the stored dates, amount
                // and flags rather than the request values.
                string whereSql = " and PushID = " + newid.ToString() + " ";

                System.Data.DataTable dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_PushHead_Filter(whereSql);
                if (dt.Rows.Count > 0)
                {
                    DataRow drowNew = dt.Rows[0];
                    int isRefer = AppGlobal.StrToInt(drowNew["IsRefer"].ToString());
                    int isSend = AppGlobal.StrToInt(drowNew["IsSend"].ToString());
                    string resultCode = drowNew["ResultCode"].ToString();
                    string resultMessage = drowNew["ResultMessage"].ToString();
                    string resultMessage2 = "";
                    // Status text is chosen as follows. IsSend 1 with ResultCode "1" means
                    // submitted and pushed. IsSend 1 with another code appends ResultMessage as
                    // the push failure. Any other IsSend means submitted and waiting to be pushed.
                    if (isSend == 1)
                    {
                        if (resultCode == "1")
                        {
                            resultMessage2 += "提交成功，推送成功";
                        }
                        else
                        {
                            resultMessage2 += "提交成功，推送失败:" + resultMessage;
                        }
                    }
                    else
                    {
                        resultMessage2 += "提交成功，待推送";
                    }
                    // The payload is comma-joined in this order: id, BeginDate, EndDate,
                    // PushAmount, PushDate, status text. Example: id 57 gives
                    // "57,<begin>,<end>,<amount>,<date>," followed by the status. ResultMessage is
                    // not escaped, but since it comes last, any commas in it fall in the final
                    // field.
                    string Json = newid.ToString()
                            + "," + drowNew["BeginDate"].ToString()
                            + "," + drowNew["EndDate"].ToString()
                            + "," + drowNew["PushAmount"].ToString()
                            + "," + drowNew["PushDate"].ToString()
                            + "," + resultMessage2;
                    // IsRefer 0 means the header is only generated. A referred header is reported
                    // as already generated and submitted, then split by IsSend into pushed or not
                    // yet pushed.
                    if (isRefer == 0)
                    {
                        return "true|生成成功," + Json;
                    }
                    else
                    {
                        if (isSend == 1)
                        {
                            return "true|已经生成并提交已推送," + Json;
                        }
                        else
                        {
                            return "true|已经生成并提交未推送," + Json;
                        }
                    }
                }
                else
                {
                    return "false|生成失败";
                }
            }
            else
            {
                return "false|生成失败";
            }
        }
        #endregion

        #region 收费
        /// <summary>
        /// Same flow as PushDueCre, but the header is created or updated through
        /// UFVoucher_PushHead_InsUpdateCharge. The read-back and the comma-joined reply format are
        /// identical, so a client can parse both replies the same way.
        /// </summary>
        private string PushChargeCre(DataTable Data)
        {
            DataRow drow = Data.Rows[0];

            long newid = 0;

            string comOrgancorp = Bp.LoginOrganCode;

            int commid = AppGlobal.StrToInt(Bp.LoginCommID);
            string userCode = Bp.LoginUserCode;

            string sEditBeginDate = "";
            if (Data.Columns.Contains("EditBeginDate")) { sEditBeginDate = drow["EditBeginDate"].ToString(); }
            string sEditEndDate = "";
            if (Data.Columns.Contains("EditEndDate")) { sEditEndDate = drow["EditEndDate"].ToString(); }
            string sCostIDs = "";
            if (Data.Columns.Contains("CostIDs")) { sCostIDs = drow["CostIDs"].ToString(); }
            string sPushMemo = "";
            if (Data.Columns.Contains("PushMemo")) { sPushMemo = drow["PushMemo"].ToString(); }

            newid = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_PushHead_InsUpdateCharge(
                comOrgancorp
                , commid

                , userCode
                , sEditBeginDate
                , sEditEndDate
                , sCostIDs
                , sPushMemo
            );

            // As in the due path, only a positive id leads to the read-back; otherwise "false|" is
            // returned.
            if (newid > 0)
            {
                string whereSql = " and PushID = " + newid.ToString() + " ";

                System.Data.DataTable dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_PushHead_Filter(whereSql);
                if (dt.Rows.Count > 0)
                {
                    DataRow drowNew = dt.Rows[0];
                    int isRefer = AppGlobal.StrToInt(drowNew["IsRefer"].ToString());
                    int isSend = AppGlobal.StrToInt(drowNew["IsSend"].ToString());
                    string resultCode = drowNew["ResultCode"].ToString();
                    string resultMessage = drowNew["ResultMessage"].ToString();
                    string resultMessage2 = "";
                    if (isSend == 1)
                    {
                        if (resultCode == "1")
                        {
                            resultMessage2 += "提交成功，推送成功";
                        }
                        else
                        {
                            resultMessage2 += "提交成功，推送失败:" + resultMessage;
                        }
                    }
                    else
                    {
                        resultMessage2 += "提交成功，待推送";
                    }
                    string Json = newid.ToString()
                            + "," + drowNew["BeginDate"].ToString()
                            + "," + drowNew["EndDate"].ToString()
                            + "," + drowNew["PushAmount"].ToString()
                            + "," + drowNew["PushDate"].ToString()
                            + "," + resultMessage2;
                    // The reply prefix is chosen from IsRefer and IsSend exactly as in PushDueCre.
                    if (isRefer == 0)
                    {
                        return "true|生成成功," + Json;
                    }
                    else
                    {
                        if (isSend == 1)
                        {
                            return "true|已经生成并提交已推送," + Json;
                        }
                        else
                        {
                            return "true|已经生成并提交未推送," + Json;
                        }
                    }
                }
                else
                {
                    return "false|生成失败";
                }
            }
            else
            {
                return "false|生成失败";
            }
        }

        #endregion


        #region 加载表头
        /// <summary>
        /// 加载推送表头
        /// </summary>
        private string LoadPushHead(DataTable Data)
        {
            DataRow drow = Data.Rows[0];
            #region
            string sPushDateBegin = "";
            if (Data.Columns.Contains("EditBeginDate")) { sPushDateBegin = drow["EditBeginDate"].ToString(); }
            string sPushDateEnd = "";
            if (Data.Columns.Contains("EditEndDate")) { sPushDateEnd = drow["EditEndDate"].ToString(); }

            string sPushSetType = "";
            if (Data.Columns.Contains("PushSetType")) { sPushSetType = drow["PushSetType"].ToString(); }
            string sresultCode = "";
            if (Data.Columns.Contains("ResultCode")) { sresultCode = drow["ResultCode"].ToString(); }
            #endregion
            // Rows are scoped to the organ and community. A positive Bp.LoginCommID is matched
            // against isnull(CommID,0); otherwise only rows with CommID exactly 0 match.
            string sWhere = " ";
            string comOrgancorp = Bp.LoginOrganCorp;
            int commid = AppGlobal.StrToInt(Bp.LoginCommID);
            if (commid > 0)
            {
                sWhere += " and isnull(CommID,0) = " + commid.ToString() + " and isnull(OrganCode,'') = '" + comOrgancorp + "' ";
            }
            else
            {
                sWhere += " and CommID = 0 and isnull(OrganCode,'') = '" + comOrgancorp + "' ";
            }
            // Only headers that are not deleted and have IsRefer 1 are listed, so generated but
            // unsubmitted headers from DueCre or ChargeCre do not appear here.
            sWhere += " and isnull(IsDelete,0) = 0 and isnull(IsRefer,0) = 1 ";
            if (sPushSetType != "")
            {
                // PushSetType is parsed to an int before concatenation, so non-numeric input
                // becomes whatever StrToInt returns rather than raw text.
                sWhere += " and PushSetType = " + AppGlobal.StrToInt(sPushSetType).ToString() + " ";
            }
            if (sresultCode != "")
            {
                sWhere += " and ResultCode = '" + sresultCode.Replace("'", "''") + "' ";
            }

            #region
            // The date range applies only when both bounds are given, and BETWEEN includes both
            // ends. Both values go in as quoted literals with single quotes doubled.
            if (!string.IsNullOrEmpty(sPushDateBegin) && !string.IsNullOrEmpty(sPushDateEnd))
            {
                sWhere = sWhere + " AND PushDate BETWEEN '" + sPushDateBegin.Replace("'", "''") + "' AND '" + sPushDateEnd.Replace("'", "''") + "' ";
            }
            // The finished filter is stored in Bp.LoginExcelSQL before the query runs, so every
            // clause must already be appended at this point.
            Bp.LoginExcelSQL = sWhere;

            #endregion

            int allPage;
            int allCount;

            string viewName = "view_UFVoucher_PushHead_Filter";

            // Results are ordered by PushDate; page and rows must be present and numeric.
            DataSet dts = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out allPage, out allCount, sWhere.ToString()
                , Convert.ToInt32(drow["page"])
                , Convert.ToInt32(drow["rows"].ToString())
                , "PushDate", 0, viewName, "IID");

            return JSONHelper.ToEasyUiGrid(dts);
        }

        #endregion

        //加载分录
        private string LoadPushEntry(DataTable Data)
        {
            string whereIID = "";
            DataRow drow = Data.Rows[0];
            if (Data.Columns.Contains("PushID")) { whereIID = drow["PushID"].ToString(); }
            long ll_IID = AppGlobal.StrToLong(whereIID);
            // Example: PushID "57" gives " and PushID = 57 ".
            string sWhere = " and PushID = " + ll_IID.ToString() + " ";
            // The empty check is on the raw string, not on the parsed id. An empty PushID is
            // replaced by the always-false 1<0, so the grid comes back empty.
            if (whereIID == "")
            {
                sWhere = " and 1<0";
            }
            // The entry filter is assigned to Bp.LoginExcelSQL, the same property LoadPushHead
            // sets.
            Bp.LoginExcelSQL = sWhere;
            int allPage;
            int allCount;

            string viewName = "view_UFVoucher_PushEntry_Filter";

            DataSet dts = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out allPage, out allCount, sWhere.ToString()
                , Convert.ToInt32(drow["page"])
                , Convert.ToInt32(drow["rows"].ToString())
                , "Entry_ID", 0, viewName, "IID");

            return JSONHelper.ToEasyUiGrid(dts);
        }

        //提交制单
        private string PushSub(DataTable Data)
        {
            // Any exception, whether from reading the row, the submit call or the read-back, is
            // caught and reported as "false|".
            try
            {
                DataRow drow = Data.Rows[0];
                //制单修改需要更新表体摘要
                //制单修改需要更新制单日期
                string spushID = "";
                if (Data.Columns.Contains("PushID")) { spushID = drow["PushID"].ToString(); }
                // PushID, BillDate and PushMemo default to empty when their columns are absent.
                // The bill date and memo are handed to UFVoucher_PushHead_Refer along with the id.
                long ll_pushID = AppGlobal.StrToLong(spushID.ToString());

                string sbillDate = "";
                if (Data.Columns.Contains("BillDate")) { sbillDate = drow["BillDate"].ToString(); }

                string spushMemo = "";
                if (Data.Columns.Contains("PushMemo")) { spushMemo = drow["PushMemo"].ToString(); }
                string memo = spushMemo.ToString();

                //制单提交
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_PushHead_Refer(ll_pushID
                    , sbillDate
                    , memo
                   );

                // The submit call runs whatever the id is. Only a positive id is then read back; a
                // non-positive one returns the success text directly.
                if (ll_pushID > 0)
                {
                    // The read-back requires IsRefer = 1, so a header the submit did not mark as
                    // referred yields "false|". Example: IsSend 1 with ResultCode "1" gives
                    // "true|" plus submit success followed by push success.
                    string whereSql = " and PushID = " + ll_pushID.ToString() + " and IsRefer = 1 ";

                    System.Data.DataTable dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_PushHead_Filter(whereSql);
                    if (dt.Rows.Count > 0)
                    {
                        DataRow drowNew = dt.Rows[0];
                        string strmsg = "";
                        int isSend = AppGlobal.StrToInt(drowNew["IsSend"].ToString());
                        string resultCode = drowNew["ResultCode"].ToString();
                        string resultMessage = drowNew["ResultMessage"].ToString();

                        if (isSend == 1)
                        {
                            if (resultCode == "1")
                            {
                                strmsg += "，推送成功";
                            }
                            else
                            {
                                strmsg += "，推送失败:" + resultMessage;
                            }
                        }
                        else
                        {
                            strmsg += "，待推送";
                        }
                        return "true|提交成功" + strmsg;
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
        //检查期间匹配
        private string SearchNoPeriod(DataTable Data)
        {
            DataRow drow = Data.Rows[0];
            string comOrgancorp = Bp.LoginOrganCode;

            int commid = AppGlobal.StrToInt(Bp.LoginCommID);
            string sPushSetType = "";
            if (Data.Columns.Contains("PushSetType")) { sPushSetType = drow["PushSetType"].ToString(); }
            // The organ comes from Bp.LoginOrganCode and the community from Bp.LoginCommID; only
            // PushSetType is taken from the request.
            int pushSetType = AppGlobal.StrToInt(sPushSetType);


            DataTable dts = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_PushHead_SearchNoPeriod(comOrgancorp
                , commid
                , pushSetType
               );
            // The row count is passed as the total, so the whole table comes back as one unpaged
            // EasyUI result.
            return JSONHelper.DataTableToEasyUiJson(dts.Rows.Count, dts);
        }



    }
}
