/*
 * Serves SMS screens: paged searches over accepted, sent, customer, info and limit data, upkeep of
 * limit and info records, re-queuing of already sent messages, and replying to an accepted
 * message. Operate dispatches on OpType; each search builds a condition string that begins with
 * the login organization filter, inlines values from the first row of Data, hands it to a
 * TWBusinRule or BaseGetData method and serializes the result to JSON. ReSend and AcceptReply both
 * write rows through Sms_MaySend_Insert, with a message code made from BulidAutoDateCode, the user
 * code and a six-digit counter. Write operations answer "true" or "false", and Operate disposes
 * Data after a normal dispatch.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Data;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using BusinessRule;
using DBUtility;
using DBComTables.Sms;

namespace Libraries
{
    /// <summary>
    /// Groups all SMS operations behind the single Operate override from PubInfo; every helper is
    /// private and reached only through the OpType switch.
    /// </summary>
    public class SMS : PubInfo
    {
        /// <summary>
        /// 短信操作调转
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // An unknown OpType falls through the switch and answers an empty string.
            string rev = string.Empty;
            switch (OpType)
            {
                // Every branch reads Rows[0] of Data, so Data must hold at least one row.
                case "SendReadSearch":
                    rev = SendReadSearch(Data);
                    break;
                case "AcceptSearch":
                    rev = AcceptSearch(Data);
                    break;
                case "CustCanSearch":
                    rev = CustCanSearch(Data);
                    break;
                case "SmsInfoSearch":
                    rev = SmsInfoSearch(Data);
                    break;
                case "HasSendSearch":
                    rev = HasSendSearch(Data);
                    break;
                case "DeleteSmsInfo":
                    rev = DeleteSmsInfo(Data);
                    break;

                case "SmsLimitSearch":
                    rev = SmsLimitSearch(Data);
                    break;
                case "DeleteLimitSmsInfo":
                    try
                    {
                        // Only the IID column is read; a missing column or an empty table throws
                        // inside the try and answers "false".
                        new TWBusinRule(Bp.LoginSQLConnStr).Sms_Limit_Base_Delete(AppGlobal.StrToLong(Data.Rows[0]["IID"].ToString()));
                        rev = "true";
                    }
                    catch
                    {
                        rev = "false";
                    }
                    break;
                case "InsertSmsLimitInfo":
                    try
                    {
                        DataRow dr = Data.Rows[0];
                        TbSmsLimit mTbSmsLimit = new TbSmsLimit();
                        // OrganCode always comes from Bp.LoginOrganCorp and never from the
                        // request; each other field is set only when its column exists and is
                        // non-empty, so absent fields keep TbSmsLimit's own defaults.
                        mTbSmsLimit.OrganCode = Bp.LoginOrganCorp;
                        if (Data.Columns.Contains("IID") && !string.IsNullOrEmpty(dr["IID"].ToString()))
                        {
                            mTbSmsLimit.IID = AppGlobal.StrToLong(dr["IID"].ToString());
                        }
                        if (Data.Columns.Contains("CommID") && !string.IsNullOrEmpty(dr["CommID"].ToString()))
                        {
                            mTbSmsLimit.CommID = AppGlobal.StrToInt(dr["CommID"].ToString());
                        }
                        if (Data.Columns.Contains("startDate") && !string.IsNullOrEmpty(dr["startDate"].ToString()))
                        {
                            mTbSmsLimit.StartDate = dr["startDate"].ToString();
                        }
                        if (Data.Columns.Contains("endDate") && !string.IsNullOrEmpty(dr["endDate"].ToString()))
                        {
                            mTbSmsLimit.EndDate = dr["endDate"].ToString();
                        }
                        if (Data.Columns.Contains("Counts") && !string.IsNullOrEmpty(dr["Counts"].ToString()))
                        {
                            mTbSmsLimit.Counts = AppGlobal.StrToInt(dr["Counts"].ToString());
                        }
                        new TWBusinRule(Bp.LoginSQLConnStr).Sms_Limit_Base_Insert(ref mTbSmsLimit);
                        rev = "true";
                    }
                    catch
                    {
                        rev = "false";
                    }
                    break;
                case "EditSmsLimitInfo":
                    try
                    {
                        DataRow dr = Data.Rows[0];
                        TbSmsLimit mTbSmsLimit = new TbSmsLimit();
                        // Same field mapping as InsertSmsLimitInfo, IID included, but handed to
                        // Sms_Limit_Base_Update.
                        mTbSmsLimit.OrganCode = Bp.LoginOrganCorp;
                        if (Data.Columns.Contains("IID") && !string.IsNullOrEmpty(dr["IID"].ToString()))
                        {
                            mTbSmsLimit.IID = AppGlobal.StrToLong(dr["IID"].ToString());
                        }
                        if (Data.Columns.Contains("CommID") && !string.IsNullOrEmpty(dr["CommID"].ToString()))
                        {
                            mTbSmsLimit.CommID = AppGlobal.StrToInt(dr["CommID"].ToString());
                        }
                        if (Data.Columns.Contains("startDate") && !string.IsNullOrEmpty(dr["startDate"].ToString()))
                        {
                            mTbSmsLimit.StartDate = dr["startDate"].ToString();
                        }
                        if (Data.Columns.Contains("endDate") && !string.IsNullOrEmpty(dr["endDate"].ToString()))
                        {
                            mTbSmsLimit.EndDate = dr["endDate"].ToString();
                        }
                        if (Data.Columns.Contains("Counts") && !string.IsNullOrEmpty(dr["Counts"].ToString()))
                        {
                            mTbSmsLimit.Counts = AppGlobal.StrToInt(dr["Counts"].ToString());
                        }
                        new TWBusinRule(Bp.LoginSQLConnStr).Sms_Limit_Base_Update(ref mTbSmsLimit);
                        rev = "true";
                    }
                    catch
                    {
                        rev = "false";
                    }
                    break;
                case "InsertSmsInfo":
                    // ToModel runs outside the try, so a mapping failure propagates to the caller
                    // instead of answering "false"; the organization code is then forced to the
                    // login value.
                    TbSmsInfo mTbSmsInfo = (TbSmsInfo)BaseModel<TbSmsInfo>.ToModel(Data.Rows[0]);
                    mTbSmsInfo.OrganCode = Bp.LoginOrganCorp;
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Sms_Info_Base_Insert(ref mTbSmsInfo);
                        rev = "true";
                    }
                    catch
                    {
                        rev = "false";
                    }
                    break;
                case "EditSmsInfo":
                    TbSmsInfo mtTbSmsInfo = (TbSmsInfo)BaseModel<TbSmsInfo>.ToModel(Data.Rows[0]);
                    mtTbSmsInfo.OrganCode = Bp.LoginOrganCorp;
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Sms_Info_Base_Update(ref mtTbSmsInfo);
                        rev = "true";
                    }
                    catch
                    {
                        rev = "false";
                    }
                    break;
                case "HasSendCount":
                    rev = HasSendMsgCount(Data);
                    break;
                case "ReSend":
                    rev = ReSend(Data);
                    break;
                case "AcceptReply":
                    rev = AcceptReply(Data);
                    break;
            }
            // Data is disposed only after a branch returns normally; exceptions from the search
            // helpers, which have no try of their own, leave before this line.
            Data.Dispose();
            return rev;
        }

        /// <summary>
        /// 根据查询条件获取基础信息表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string AcceptSearch(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strData = string.Empty;
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // The organization condition is always present; nYear1, nMonth1, page and rows are
            // read without a column check, so they are required, and StrToInt turns them into
            // numbers before they are used.
            strSql.Append(string.Format(" and OrganCode = '{0}'", Bp.LoginOrganCorp));
            strSql.Append(string.Format(@" And year(RequestDate) = {0} and month(RequestDate) = {1} ", AppGlobal.StrToInt(dr["nYear1"].ToString()), AppGlobal.StrToInt(dr["nMonth1"].ToString())));
            // A CommID of "0" is treated like an empty one and adds no community filter.
            if (Data.Columns.Contains("CommID") && !string.IsNullOrEmpty(dr["CommID"].ToString()) && dr["CommID"].ToString() != "0")
            {
                strSql.Append(string.Format(" and CommID = {0} ", AppGlobal.StrToInt(dr["CommID"].ToString())));
            }
            if (Data.Columns.Contains("Mobile") && !string.IsNullOrEmpty(dr["Mobile"].ToString()))
            {
                strSql.Append(string.Format(" And Mobile like '%{0}%'", AppGlobal.ChkStr(dr["Mobile"].ToString().Trim())));
            }
            if (Data.Columns.Contains("Message") && !string.IsNullOrEmpty(dr["Message"].ToString()))
            {
                strSql.Append(string.Format(" And Message like '%{0}%'", AppGlobal.ChkStr(dr["Message"].ToString().Trim())));
            }
            if (Data.Columns.Contains("IsReply") && !string.IsNullOrEmpty(dr["IsReply"].ToString()))
            {
                // isnull maps a missing IsReply to 0, so an IsReply of "0" matches both null and 0
                // rows.
                strSql.Append(string.Format(" and isnull(IsReply,0) = {0}", AppGlobal.StrToInt(dr["IsReply"].ToString())));
            }
            int recordCount, pageCount;
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sms_Accept_CutPage(out recordCount, out pageCount, strSql.ToString(), AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString()));
            // Only the page table is serialized; the recordCount and pageCount outputs are not
            // part of the returned JSON.
            strData = JSONHelper.FromDataTable(dt);
            return strData;
        }

        /// <summary>
        /// 根据查询条件获取基础信息表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SendReadSearch(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strData = string.Empty;
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append(string.Format(" and OrganCode = '{0}'", Bp.LoginOrganCorp));
            if (Data.Columns.Contains("CommIDs") && !string.IsNullOrEmpty(dr["CommIDs"].ToString()))
            {
                // Unlike AcceptSearch, a CommIDs value of "0" is not skipped here and filters on
                // CommID = 0.
                strSql.Append(string.Format(" and CommID = {0} ", AppGlobal.StrToInt(dr["CommIDs"].ToString())));
            }
            if (Data.Columns.Contains("Mobile") && !string.IsNullOrEmpty(dr["Mobile"].ToString()))
            {
                strSql.Append(string.Format(" And Mobile like '%{0}%'", AppGlobal.ChkStr(dr["Mobile"].ToString().Trim())));
            }
            if (Data.Columns.Contains("Message") && !string.IsNullOrEmpty(dr["Message"].ToString()))
            {
                strSql.Append(string.Format(" And Message like '%{0}%'", AppGlobal.ChkStr(dr["Message"].ToString().Trim())));
            }
            if (Data.Columns.Contains("UserName") && !string.IsNullOrEmpty(dr["UserName"].ToString()))
            {
                strSql.Append(string.Format(" And UserName like '%{0}%'", AppGlobal.ChkStr(dr["UserName"].ToString().Trim())));
            }
            int recordCount, pageCount;
            using (DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sms_Send_CutPage(out recordCount, out pageCount, strSql.ToString(), AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString())))
            {
                strData = JSONHelper.FromDataTable(dt);
            }
            return strData;
        }

        /// <summary>
        /// 根据查询条件获取基础信息表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CustCanSearch(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strData = string.Empty;
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // The organization condition uses like with a trailing %, so any OrganCode that begins
            // with the login value matches.
            strSql.Append(string.Format(" and OrganCode like '{0}%'", Bp.LoginOrganCorp));
            if (Data.Columns.Contains("CommIDs") && !string.IsNullOrEmpty(dr["CommIDs"].ToString()) && dr["CommIDs"].ToString() != "0")
            {
                strSql.Append(string.Format(" and CommID = {0} ", AppGlobal.StrToInt(dr["CommIDs"].ToString())));
            }
            // The start and end month/day inputs build a birthday window; "0" or empty means that
            // bound is not set, and every birthday condition also excludes values at or before the
            // fixed cutoff in the SQL.
            if (Data.Columns.Contains("nMonth") && !string.IsNullOrEmpty(dr["nMonth"].ToString()) && dr["nMonth"].ToString() != "0")
            {
                strSql.Append(string.Format(@"  and BirthDay > '1900-1-1' and month(BirthDay) >= {0} ", AppGlobal.StrToInt(dr["nMonth"].ToString())));
            }
            if (Data.Columns.Contains("nDay") && !string.IsNullOrEmpty(dr["nDay"].ToString()) && dr["nDay"].ToString() != "0")
            {
                // The start month is read again so the day bound can be tied to it; it is 0 when
                // nMonth is absent, and then the day bound applies to every month.
                int startMonth = Data.Columns.Contains("nMonth") ? AppGlobal.StrToInt(dr["nMonth"].ToString()) : 0;
                if (startMonth != 0)
                {
                    // With a start month the day only constrains that month: nMonth 3 and nDay 15
                    // give month >= 3 and (month > 3 or day >= 15), i.e. from month 3 day 15
                    // onward.
                    strSql.Append(string.Format(@"  and BirthDay > '1900-1-1' and (month(BirthDay) > {1} or day(BirthDay) >= {0}) ", AppGlobal.StrToInt(dr["nDay"].ToString()), startMonth));
                }
                else
                {
                    strSql.Append(string.Format(@"  and BirthDay > '1900-1-1' and day(BirthDay) >= {0} ", AppGlobal.StrToInt(dr["nDay"].ToString())));
                }
            }

            if (Data.Columns.Contains("endnMonth") && !string.IsNullOrEmpty(dr["endnMonth"].ToString()) && dr["endnMonth"].ToString() != "0")
            {
                strSql.Append(string.Format(@"  and BirthDay > '1900-1-1' and month(BirthDay) <= {0} ", AppGlobal.StrToInt(dr["endnMonth"].ToString())));
            }
            if (Data.Columns.Contains("endnDay") && !string.IsNullOrEmpty(dr["endnDay"].ToString()) && dr["endnDay"].ToString() != "0")
            {
                int endMonth = Data.Columns.Contains("endnMonth") ? AppGlobal.StrToInt(dr["endnMonth"].ToString()) : 0;
                if (endMonth != 0)
                {
                    // Mirror of the start bound: endnMonth 5 and endnDay 10 give month <= 5 and
                    // (month < 5 or day <= 10), so together with the start example the window runs
                    // from month 3 day 15 through month 5 day 10.
                    strSql.Append(string.Format(@"  and BirthDay > '1900-1-1' and (month(BirthDay) < {1} or day(BirthDay) <= {0}) ", AppGlobal.StrToInt(dr["endnDay"].ToString()), endMonth));
                }
                else
                {
                    strSql.Append(string.Format(@"  and BirthDay > '1900-1-1' and day(BirthDay) <= {0} ", AppGlobal.StrToInt(dr["endnDay"].ToString())));
                }
            }

            // Text filters are trimmed before matching, and a value made only of spaces adds no
            // condition.
            if (Data.Columns.Contains("Telephone") && !string.IsNullOrEmpty(dr["Telephone"].ToString().Trim()))
            {
                strSql.Append(string.Format(" And Telephone like '%{0}%'", AppGlobal.ChkStr(dr["Telephone"].ToString().Trim())));
            }
            if (Data.Columns.Contains("CustName") && !string.IsNullOrEmpty(dr["CustName"].ToString().Trim()))
            {
                strSql.Append(string.Format(" And CustName like '%{0}%'", AppGlobal.ChkStr(dr["CustName"].ToString().Trim())));
            }
            if (Data.Columns.Contains("RoomSigns") && !string.IsNullOrEmpty(dr["RoomSigns"].ToString().Trim()))
            {
                strSql.Append(string.Format(" And RoomSigns like '%{0}%'", AppGlobal.ChkStr(dr["RoomSigns"].ToString().Trim())));
            }
            int recordCount, pageCount;
            using (DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sms_CustCan_CutPage(out recordCount, out pageCount, strSql.ToString(), AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString())))
            {
                strData = JSONHelper.FromDataTable(dt);
            }
            return strData;
        }

        /// <summary>
        /// 短信信息根据条件查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SmsInfoSearch(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strData = string.Empty;
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append(string.Format(" and OrganCode = '{0}'", Bp.LoginOrganCorp));
            if (Data.Columns.Contains("CommID") && !string.IsNullOrEmpty(dr["CommID"].ToString()) && dr["CommID"].ToString() != "0")
            {
                // Rows with a null or 0 CommID are returned alongside the chosen community's rows;
                // "0" or empty adds no community condition at all.
                strSql.Append(string.Format(" and (CommID = {0} or isnull(CommID,0) = 0) ", AppGlobal.StrToInt(dr["CommID"].ToString())));
            }
            if (Data.Columns.Contains("InfoTitle") && !string.IsNullOrEmpty(dr["InfoTitle"].ToString().Trim()))
            {
                strSql.Append(string.Format(" And InfoTitle like '%{0}%'", AppGlobal.ChkStr(dr["InfoTitle"].ToString().Trim())));
            }

            int recordCount, pageCount;
            using (DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sms_Info_CutPage(out recordCount, out pageCount, strSql.ToString(), AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString())))
            {
                strData = JSONHelper.FromDataTable(dt);
            }
            return strData;
        }

        /// <summary>
        /// 删除短信发送设置
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DeleteSmsInfo(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strData = "true";
            try
            {
                // A missing IID column throws inside the try and answers "false"; an empty table
                // throws earlier, before the try.
                new TWBusinRule(Bp.LoginSQLConnStr).Sms_Info_Base_Delete(AppGlobal.StrToLong(dr["IID"].ToString()));
            }
            catch
            {
                strData = "false";
            }
            return strData;
        }

        /// <summary>
        /// 获取已发送条数
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string HasSendMsgCount(DataTable Data)
        {
            string strData = string.Empty;
            // Uses the same HasSendSQL condition string as HasSendSearch and ReSend, so the count
            // is taken over the same filter.
            string strSql = HasSendSQL(Data);
            using (DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sms_HasSend_FilterCounts(strSql))
            {
                strData = JSONHelper.FromDataTable(dt);
            }
            return strData;
        }

        /// <summary>
        /// Builds the condition shared by the sent-message count, listing and re-send; every column
        /// it reads is optional, so a row with none of them yields only the organization condition.
        /// </summary>
        private string HasSendSQL(DataTable Data)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            DataRow dr = Data.Rows[0];
            strSql.Append(string.Format(" and OrganCode = '{0}'", Bp.LoginOrganCorp));
            if (Data.Columns.Contains("CommID") && !string.IsNullOrEmpty(dr["CommID"].ToString()) && dr["CommID"].ToString() != "0")
            {
                strSql.Append(string.Format(" and CommID = {0}", AppGlobal.StrToInt(dr["CommID"].ToString())));
            }
            if (Data.Columns.Contains("StartDate") && Data.Columns.Contains("EndDate") && !string.IsNullOrEmpty(dr["StartDate"].ToString()) && !string.IsNullOrEmpty(dr["EndDate"].ToString()))
            {
                // The date range applies only when StartDate and EndDate are both present and
                // non-empty; it is widened to 00:00:00 of the start day and 23:59:59 of the end
                // day, so between includes both whole days.
                string strBeginDate = AppGlobal.StrToDate(dr["StartDate"].ToString()).ToString("yyyy-MM-dd 00:00:00");
                string strEndDate = AppGlobal.StrToDate(dr["EndDate"].ToString()).ToString("yyyy-MM-dd 23:59:59");
                strSql.Append(string.Format(" And SendDate between '{0}' and '{1}' ", strBeginDate, strEndDate));
            }
            if (Data.Columns.Contains("CustName") && !string.IsNullOrEmpty(dr["CustName"].ToString().Trim()))
            {
                strSql.Append(string.Format(" And CustName like '%{0}%'", AppGlobal.ChkStr(dr["CustName"].ToString().Trim())));
            }
            if (Data.Columns.Contains("RoomSigns") && !string.IsNullOrEmpty(dr["RoomSigns"].ToString().Trim()))
            {
                strSql.Append(string.Format(" And RoomSigns like '%{0}%'", AppGlobal.ChkStr(dr["RoomSigns"].ToString().Trim())));
            }
            if (Data.Columns.Contains("Mobile") && !string.IsNullOrEmpty(dr["Mobile"].ToString()))
            {
                strSql.Append(string.Format(" And Mobile like '%{0}%'", AppGlobal.ChkStr(dr["Mobile"].ToString().Trim())));
            }
            if (Data.Columns.Contains("Message") && !string.IsNullOrEmpty(dr["Message"].ToString()))
            {
                strSql.Append(string.Format(" And Message like '%{0}%'", AppGlobal.ChkStr(dr["Message"].ToString().Trim())));
            }
            if (Data.Columns.Contains("UserName") && !string.IsNullOrEmpty(dr["UserName"].ToString()))
            {
                strSql.Append(string.Format(" And UserName like '%{0}%'", AppGlobal.ChkStr(dr["UserName"].ToString().Trim())));
            }
            if (Data.Columns.Contains("ErrMsg") && !string.IsNullOrEmpty(dr["ErrMsg"].ToString()))
            {
                strSql.Append(string.Format(" And ErrMsg like '%{0}%'", AppGlobal.ChkStr(dr["ErrMsg"].ToString().Trim())));
            }
            return strSql.ToString();
        }

        /// <summary>
        /// 短信限制设置
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SmsLimitSearch(DataTable Data)
        {
            string strData = string.Empty;
            DataRow dr = Data.Rows[0];
            int recordCount, pageCount;
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append(string.Format(" and OrganCode = '{0}'", Bp.LoginOrganCorp));
            if (Data.Columns.Contains("CommName") && !string.IsNullOrEmpty(dr["CommName"].ToString()))
            {
                // CommName is matched anywhere in the name; unlike the other text filters it is
                // not trimmed first.
                strSql.Append(string.Format(" And CommName like '%{0}%'", AppGlobal.ChkStr(dr["CommName"].ToString())));
            }
            using (DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sms_Limit_CutPage(out recordCount, out pageCount, strSql.ToString(), AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString())))
            {
                strData = JSONHelper.FromDataTable(dt);
            }
            return strData;
        }
        /// <summary>
        /// 已发送信息查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string HasSendSearch(DataTable Data)
        {
            string strData = string.Empty;
            DataSet dsTemp = new DataSet();
            DataRow dr = Data.Rows[0];
            int recordCount, pageCount;
            string strSql = HasSendSQL(Data);
            string tableName = "view_Sms_HasSend_Filter";
            // Unlike the other SMS searches, this one pages through BaseGetData.GetList on
            // view_Sms_HasSend_Filter, ordered and keyed on CutID, and answers grid JSON.
            dsTemp = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strSql.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "CutID", 0, tableName, "CutID");
            strData = JSONHelper.ToEasyUiGrid(dsTemp);
            return strData;
        }

        /// <summary>
        /// 已发送短信重新发送
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string ReSend(DataTable Data)
        {
            string strData = string.Empty;
            string strSql = string.Format(" and OrganCode = '{0}' and UserCode = '{1}'", Bp.LoginOrganCorp, Bp.LoginUserCode);
            try
            {
                //删除临时表数据
                new TWBusinRule(Bp.LoginSQLConnStr).Sms_MaySend_DeleteMain(strSql);
                // Clearing runs before any insert, under the organization and user condition built
                // above; an exception anywhere in this block answers "false", and rows inserted
                // before it are not removed by this method.
                string MaySendCode = new TWBusinRule().BulidAutoDateCode(3) + Bp.LoginUserCode;//自动编码
                string strFilter = HasSendSQL(Data);
                long AutoID = 0;
                long roomID = 0;
                string message = string.Empty;
                string realSmsCode = string.Empty;
                string sCodeFormat = "000000";
                // The filter call takes no page arguments, and each row it returns is considered
                // for re-queuing.
                using (DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Sms_HasSend_Filter(strFilter))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        string mobile = row["Mobile"].ToString();
                        message = row["Message"].ToString();
                        // Rows with an empty Message are skipped and do not advance AutoID, so
                        // message codes stay consecutive.
                        if (!string.IsNullOrEmpty(message))
                        {
                            AutoID++;
                            // The counter is left-padded to six digits: AutoID 1 gives
                            // Substring(1, 5) = "00000" plus "1" = "000001", and AutoID 42 gives
                            // "0000" plus "42" = "000042".
                            string MsgCode = MaySendCode + sCodeFormat.Substring(1, sCodeFormat.Length - AutoID.ToString().Length) + AutoID.ToString();
                            int MsgLen = AppGlobal.StrToInt(row["MsgLen"].ToString());
                            // The re-queued row keeps the sent row's community, customer, mobile,
                            // message and MsgLen, with roomID 0 and an empty realSmsCode; unlike
                            // AcceptReply, ReSend does not call Sms_Send_BatchIns afterwards.
                            new TWBusinRule(Bp.LoginSQLConnStr).Sms_MaySend_Insert(Bp.LoginOrganCorp, AppGlobal.StrToInt(row["CommID"].ToString()), AppGlobal.StrToLong(row["CustID"].ToString()), roomID, mobile, message, realSmsCode, Bp.LoginUserCode, MsgCode, MsgLen);
                        }
                        if (AutoID >= 1000000)
                        {
                            MaySendCode = new TWBusinRule().BulidAutoDateCode(3) + Bp.LoginUserCode;
                        }
                    }
                }
                strData = "true";
            }
            catch
            {
                strData = "false";
            }
            return strData;
        }

        //回复短信
        private string AcceptReply(DataTable Data)
        {
            string strData = "true";
            DataRow dr = Data.Rows[0];
            try
            {
                //执行更新回复表状态
                string strSMSID = dr["SMSID"].ToString();
                string strReplyMsg = dr["ReplyMsg"].ToString().Trim();
                string strUserCode = Bp.LoginUserCode;
                // SMSID, ReplyMsg, Mobile and CommID are read without column checks; a missing one
                // throws inside the try and answers "false".
                new TWBusinRule(Bp.LoginSQLConnStr).Sms_Accept_Reply(strSMSID, strReplyMsg, strUserCode);
                //插入临时数据
                string mobile = dr["Mobile"].ToString();
                string organCode = Bp.LoginOrganCorp;
                int commID = AppGlobal.StrToInt(dr["CommID"].ToString());
                long custID = 0;
                long roomID = 0;
                // The login CorpID selects the SMS account whose WayType and LimitNum decide how
                // the reply is split into parts.
                int corpID = AppGlobal.StrToInt(Bp.LoginCorpID);
                string realSmsCode = "";
                string smsLimit = "60";
                string accountNode = "";//账户节点
                DBComTables.BackSys.TbSystemSmsAccount jSmsaccount = new DBComTables.BackSys.TbSystemSmsAccount();
                jSmsaccount.SQLEx = " and CorpID = " + corpID + " ";
                // Only the first account row is used; with no row, accountNode stays empty and
                // smsLimit stays "60".
                DataTable dtAccount = new TWBusinRule().System_SmsAccount_Base_Filter(ref jSmsaccount);
                if (dtAccount.Rows.Count > 0)
                {
                    accountNode = dtAccount.Rows[0]["WayType"].ToString();
                    smsLimit = dtAccount.Rows[0]["LimitNum"].ToString();
                }
                dtAccount.Dispose();
                int limitConut = AppGlobal.StrToInt(smsLimit);
                //移动
                if (accountNode == "1")
                {
                    // A per-message length of 0 from the account is replaced by a default chosen
                    // from WayType: 63 for "1", 65 for "7", and 60 for any other value through the
                    // check below.
                    if (limitConut == 0)
                    {
                        limitConut = 63;
                    }
                }
                //联通、电信
                if (accountNode == "7")
                {
                    if (limitConut == 0)
                    {
                        limitConut = 65;
                    }
                }
                // A non-zero LimitNum from the account is kept as is, whatever the WayType.
                if (limitConut == 0)
                {
                    limitConut = 60;
                }
                long AutoID = 1;
                string sCodeFormat = "000000";
                string MaySendCode = new TWBusinRule().BulidAutoDateCode(3) + strUserCode;//自动编码
                // Only one message is written, so the counter is fixed at 1 and the code ends in
                // "000001".
                string MsgCode = MaySendCode + sCodeFormat.Substring(1, sCodeFormat.Length - AutoID.ToString().Length) + AutoID.ToString();
                //处理条数
                int mesLen = strReplyMsg.Length;
                // Parts are the reply length divided by the per-message length, rounded up: 130
                // characters at 63 gives 2.06, so MsgLen is 3; an empty reply gives 0.
                double len = Convert.ToDouble(mesLen / Convert.ToDouble(limitConut));
                int msgLength = Convert.ToInt32(Math.Ceiling(len));
                int MsgLen = msgLength;
                // The reply row is inserted with customer and room IDs of 0, and Sms_Send_BatchIns
                // is then called for the organization and user.
                new TWBusinRule(Bp.LoginSQLConnStr).Sms_MaySend_Insert(organCode, commID, custID, roomID, mobile, strReplyMsg, realSmsCode, strUserCode, MsgCode, MsgLen);
                //短信写入队列
                new TWBusinRule(Bp.LoginSQLConnStr).Sms_Send_BatchIns(organCode, strUserCode);
            }
            catch
            {
                strData = "false";
            }
            return strData;
        }
    }
}
