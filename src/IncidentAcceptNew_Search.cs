/*
 * Builds paged incident search queries from a single row of request parameters and returns the
 * requested page as a string. Operate is the entry point: it switches on OpType and hands the
 * whole parameter table to the handler of the same name. Each search handler reads Data.Rows[0],
 * uses Columns.Contains to check every optional parameter, and appends an "and ..." SQL fragment
 * to one StringBuilder for each non-empty value, so an absent or blank parameter leaves that field
 * unfiltered. An IsMore flag chooses between a short basic set of parameters and a wider advanced
 * set. The finished filter, with the page and rows values, then goes to a paging helper.
 */
using BLL;
using Common;
using Dapper;
using DapperExtensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using HM.DBUtility;

namespace Libraries
{
    public partial class IncidentAcceptNew_Search : PubInfo
    {
        /// <summary>
        /// OpType is matched exactly and case-sensitively against the case labels, and the method
        /// returns whatever string the chosen handler builds. The Data table is passed on
        /// unchanged, so each handler decides which columns of its first row it reads.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string resultJson = "";
            EasyUiTree eeu = new EasyUiTree();

            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            StringBuilder strAndFilter = new StringBuilder();
            switch (OpType)
            {
                case "IncidentPoolSearch":
                    resultJson = IncidentPoolSearch(Data);
                    break;
                case "IncidentVerbalSearch":
                    resultJson = IncidentVerbalSearch(Data);
                    break;
                case "IncidentSupplementarySearch":
                    resultJson = IncidentSupplementarySearch(Data);
                    break;
                case "IncidentVerbalPushSearch":
                    resultJson = IncidentVerbalPushSearch(Data);
                    break;
                case "IncidentWrittenSearch":
                    resultJson = IncidentWrittenSearch(Data);
                    break;
                case "IncidentCloseSearch":
                    resultJson = IncidentCloseSearch(Data);
                    break;
                case "IncidentReplySearch":
                    resultJson = IncidentReplySearch(Data);
                    break;
                case "IncidentReplySearchNew":
                    resultJson = IncidentReplySearchNew(Data);
                    break;
                case "IncidentSearch":
                    resultJson = IncidentSearch(Data);
                    break;
                case "IncidentReminders":
                    resultJson = IncidentReminders(Data);
                    break;
                case "SelectForwardList":
                    resultJson = SelectForwardList(Data);
                    break;
                case "SelectTransmitList":
                    resultJson = SelectTransmitList(Data);
                    break;
                case "IncidentFees":
                    resultJson = IncidentFees(Data);
                    break;
                case "SelectCloseBackList":
                    resultJson = SelectCloseBackList(Data);
                    break;
                case "SelectReplyList":
                    resultJson = SelectReplyList(Data);
                    break;
                case "SelectReplyBackList":
                    resultJson = SelectReplyBackList(Data);
                    break;
                case "SelectKPIList":
                    resultJson = SelectKPIList(Data);
                    break;
                case "IncidentReminderList":
                    resultJson = IncidentReminderList(Data);
                    break;
                case "IncidentCancelColsed":
                    resultJson = IncidentCancelColsed(Data);
                    break;
                case "IncidentCancelFinish":
                    resultJson = IncidentCancelFinish(Data);
                    break;
                case "IncidentPrintBlankList":
                    resultJson = IncidentPrintBlankList(Data);
                    break;
                case "JudeAssignedPost":
                    resultJson = JudeAssignedPost(Data);
                    break;
                case "IncidentTransmitSearch":
                    resultJson = IncidentTransmitSearch(Data);
                    break;
                case "SelectForwardListNew":
                    resultJson = SelectForwardListNew(Data);
                    break;
                case "GetDynamicsColumn":
                    resultJson = GetDynamicsColumn(Data);
                    break;
                case "IncidentReminderListNew":
                    resultJson = IncidentReminderListNew(Data);
                    break;
                case "IncidentTransmitSearchNew":
                    resultJson = IncidentTransmitSearchNew(Data);
                    break;
                case "IncidentCancelFinishNew":
                    resultJson = IncidentCancelFinishNew(Data);
                    break;
                case "IncidentCancelColsedNew":
                    resultJson = IncidentCancelColsedNew(Data);
                    break;
                case "IncidentCRMSearch":
                    resultJson = IncidentCRMSearch(Data);
                    break;
                case "GetAssistUser":
                    resultJson = GetAssistUser(Data);
                    break;
                // An OpType that is not listed raises no error: the method returns the empty
                // string that resultJson started with, and callers must read that as "no result".
                default: break;
            }
            return resultJson;
        }

        private string GetAssistUser(DataTable Data)
        {
            string resultJson = "";
            DataRow dr = Data.Rows[0];
            StringBuilder strAndFilter = new StringBuilder();
            if (Bp.LoginCommID != "0")
            {
                strAndFilter.Append(string.Format("  AND projectCode in (select code from external_project_mapping where cust_code = '{0}') ", Bp.LoginCommID));
            }

            DataTable list = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strAndFilter.ToString()).Tables[0];
            return resultJson;
        }
        /// <summary>
        /// Builds the filter for the CRM incident view from the first row of Data and returns one
        /// page of view_HSPR_IncidentNewCRM_Search_Filter, sorted on IncidentNum and keyed on
        /// IncidentID, as EasyUI grid JSON. Data must hold at least one row with page and rows
        /// columns that convert to integers, or the row access or Convert.ToInt32 throws. The
        /// conditions fall into three groups: a project restriction taken from the login, a basic
        /// or advanced block chosen by IsMore, and the IsClose state and date ranges, which apply
        /// in either mode.
        /// </summary>
        private string IncidentCRMSearch(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            StringBuilder strAndFilter = new StringBuilder();
            // Unless Bp.LoginCommID is "0", rows are limited to the projectCode values that
            // external_project_mapping lists for that cust_code. A value of "0" leaves projects
            // unrestricted.
            if (Bp.LoginCommID != "0")
            {
                strAndFilter.Append(string.Format("  AND projectCode in (select code from external_project_mapping where cust_code = '{0}') ", Bp.LoginCommID));
            }
            string DrFees = "";
            string DispType = "";
            string IncidentSource = "";//报事来源
            string BigCorpTypeID = "";//报事类别
            // IsMore stays 0 when the column is missing, and AppGlobal.StrToInt converts the text
            // when it is present. Only a result of exactly 0 selects the basic block. Any other
            // number selects the advanced block, whose columns mostly carry a 1 suffix.
            int IsMore = 0;
            if (dr.Table.Columns.Contains("IsMore"))//板块条件
            {
                IsMore = AppGlobal.StrToInt(dr["IsMore"].ToString());
            }
            // Basic mode reads the unsuffixed columns IsTousu, DrFees, RoleNames, IncidentSource
            // and BigCorpTypeID. In this method the local DrFees holds the IsTousu value and
            // DispType holds the DrFees value.
            if (IsMore == 0)
            {
                if (dr.Table.Columns.Contains("IsTousu"))
                {
                    DrFees = dr["IsTousu"].ToString();
                }
                if (DrFees != "")
                {
                    // IsTousu is compared as text against isnull(IsTousu,0), so rows with a null
                    // IsTousu match a request value of "0".
                    strAndFilter.Append(" and isnull(IsTousu,0) ='" + DrFees + "'");
                }
                //我的应收费
                if (dr.Table.Columns.Contains("DrFees"))
                {
                    DispType = dr["DrFees"].ToString();
                }
                // DrFees works as a switch on DueAmount. "0" keeps rows with nothing due, counting
                // null as 0. "1" keeps rows with a positive amount. Any other non-empty value adds
                // no condition.
                if (DispType != "")
                {
                    if (DispType == "0")
                    {
                        strAndFilter.Append(" and isnull(DueAmount,0) = 0 ");
                    }
                    else if (DispType == "1")
                    {
                        strAndFilter.Append(" and isnull(DueAmount,0) > 0 ");
                    }
                }
                if (Data.Columns.Contains("RoleNames"))
                {
                    if (!string.IsNullOrEmpty(dr["RoleNames"].ToString()))
                    {
                        // The role text is matched as a substring of UserName after SqlText. For
                        // example, "desk" keeps every row whose UserName contains desk anywhere.
                        strAndFilter.Append(" and UserName like '%" + SqlText(dr["RoleNames"]?.ToString()) + "%'");
                    }
                }
                if (dr.Table.Columns.Contains("IncidentSource"))
                {
                    IncidentSource = dr["IncidentSource"].ToString();
                }
                if (IncidentSource != "")
                {
                    // IncidentSource is an exact match. The same condition is built in the
                    // advanced block from IncidentSource1.
                    strAndFilter.Append(" and IncidentSource = '" + IncidentSource + "' ");
                }
                if (Data.Columns.Contains("BigCorpTypeID"))
                {
                    BigCorpTypeID = dr["BigCorpTypeID"].ToString();
                }
                if (BigCorpTypeID != "")
                {
                    // Trim removes brackets, commas and quotes only from the two ends of the
                    // value. For example, "[3,5]" becomes "3,5" before SqlNumberList builds the IN
                    // list, while characters inside the value reach SqlNumberList unchanged.
                    strAndFilter.Append(" and BigCorpTypeID in (" + SqlNumberList(BigCorpTypeID.Trim('[', ']', ',', '\'', '"')) + ") ");
                }
            }
            else
            {
                // Advanced mode reads the 1-suffixed twins of the basic columns (RoleNames1,
                // BigCorpTypeID1, IncidentSource1, IsTousu1 and DrFees1) and matches them by the
                // same rules. It also adds the extra detail filters that follow.
                if (Data.Columns.Contains("RoleNames1"))
                {
                    if (!string.IsNullOrEmpty(dr["RoleNames1"].ToString()))
                    {
                        strAndFilter.Append(" and UserName like '%" + SqlText(dr["RoleNames1"]?.ToString()) + "%'");
                    }
                }
                if (Data.Columns.Contains("BigCorpTypeID1"))
                {
                    BigCorpTypeID = dr["BigCorpTypeID1"].ToString();
                }
                if (BigCorpTypeID != "")
                {
                    strAndFilter.Append(" and BigCorpTypeID in (" + SqlNumberList(BigCorpTypeID.Trim('[', ']', ',', '\'', '"')) + ") ");
                }
                if (dr.Table.Columns.Contains("IncidentSource1"))
                {
                    IncidentSource = dr["IncidentSource1"].ToString();
                }
                if (IncidentSource != "")
                {
                    strAndFilter.Append(" and IncidentSource = '" + IncidentSource + "' ");
                }


                string Duty = "";
                if (dr.Table.Columns.Contains("Duty"))
                {
                    Duty = dr["Duty"].ToString();
                }
                if (Duty != "")
                {
                    // Duty is an exact text match. Duty is only read in advanced mode; the basic
                    // block never filters on it.
                    strAndFilter.Append(" and Duty ='" + Duty + "'");
                }
                if (dr.Table.Columns.Contains("IsTousu1"))
                {
                    DrFees = dr["IsTousu1"].ToString();
                }
                if (DrFees != "")
                {
                    strAndFilter.Append(" and isnull(IsTousu,0) ='" + DrFees + "'");
                }
                //我的应收费
                if (dr.Table.Columns.Contains("DrFees1"))
                {
                    DispType = dr["DrFees1"].ToString();
                }
                if (DispType != "")
                {
                    if (DispType == "0")
                    {
                        strAndFilter.Append(" and isnull(DueAmount,0) = 0 ");
                    }
                    else if (DispType == "1")
                    {
                        // As in basic mode, only "0" and "1" produce a DueAmount condition. Any
                        // other non-empty DrFees1 value adds nothing.
                        strAndFilter.Append(" and isnull(DueAmount,0) > 0 ");
                    }
                }
                string IncidentNum = "";
                if (dr.Table.Columns.Contains("IncidentNum"))
                {
                    IncidentNum = dr["IncidentNum"].ToString();
                }
                if (IncidentNum != "")
                {
                    // IncidentNum is an exact match, unlike the substring match used for UserName.
                    // The value is passed through SqlText first.
                    strAndFilter.Append(" and IncidentNum='" + SqlText(IncidentNum) + "'");
                }
                string CoordinateNum = "";
                if (dr.Table.Columns.Contains("CoordinateNum"))
                {
                    CoordinateNum = dr["CoordinateNum"].ToString();
                }
                if (CoordinateNum != "")
                {
                    strAndFilter.Append(" and CoordinateNum='" + CoordinateNum + "'");
                }
                string CloseGoBackTime = "";
                if (dr.Table.Columns.Contains("CloseGoBackTime"))
                {
                    CloseGoBackTime = dr["CloseGoBackTime"].ToString();
                }
                // CloseGoBackTime acts as a yes/no switch. "0" keeps rows where the value is null
                // or zero, and any other non-empty text keeps rows where it is non-zero.
                if (CloseGoBackTime != "")
                {
                    if (CloseGoBackTime == "0")
                    {
                        strAndFilter.Append(" and isnull(CloseGoBackTime,0)=0 ");
                    }
                    else
                    {
                        strAndFilter.Append(" and isnull(CloseGoBackTime,0)!=0 ");
                    }
                }
                // The hiInfoSource parameter filters the IncidentMode column, not a column with
                // its own name.
                string IncidentMode = "";
                if (dr.Table.Columns.Contains("hiInfoSource"))
                {
                    IncidentMode = dr["hiInfoSource"].ToString();
                }
                if (IncidentMode != "")
                {
                    strAndFilter.Append(" and IncidentMode='" + IncidentMode + "'");
                }
                string RegionSNum = "";
                if (dr.Table.Columns.Contains("RegionSNum"))
                {
                    RegionSNum = dr["RegionSNum"].ToString();
                }
                if (RegionSNum != "")
                {
                    strAndFilter.Append(" and RegionSNum='" + RegionSNum + "'");
                }
                string BuildSNum = "";
                if (dr.Table.Columns.Contains("BuildSNum"))
                {
                    BuildSNum = dr["BuildSNum"].ToString();
                }
                // A BuildSNum equal to the fixed literal in this condition is skipped like an
                // empty one, so that choice leaves buildings unfiltered.
                if (BuildSNum != "" && BuildSNum != "全部")
                {
                    strAndFilter.Append(" and BuildSNum='" + BuildSNum + "'");
                }
                if (Data.Columns.Contains("RoomID"))
                {
                    if (!string.IsNullOrEmpty(dr["RoomID"].ToString()))
                    {
                        strAndFilter.Append(" and RoomID = '" + SqlText(dr["RoomID"].ToString()) + "' ");
                    }
                }
                if (Data.Columns.Contains("CustID"))
                {
                    if (!string.IsNullOrEmpty(dr["CustID"].ToString()))
                    {
                        strAndFilter.Append(" and CustID = '" + dr["CustID"].ToString() + "' ");
                    }
                }
                if (Data.Columns.Contains("Phone"))
                {
                    if (!string.IsNullOrEmpty(dr["Phone"].ToString()))
                    {
                        strAndFilter.Append(" and Phone = '" + dr["Phone"].ToString() + "' ");
                    }
                }
                string IncidentPlace = "";
                if (dr.Table.Columns.Contains("IncidentPlace"))
                {
                    IncidentPlace = dr["IncidentPlace"].ToString();
                }
                // An IncidentPlace equal to the fixed caption literal counts as no selection and
                // adds no condition.
                if (IncidentPlace != "" && IncidentPlace != "报事位置")
                {
                    strAndFilter.Append(" and IncidentPlace = '" + IncidentPlace + "' ");
                }
                if (Data.Columns.Contains("RegionalPlace"))
                {
                    if (!string.IsNullOrEmpty(dr["RegionalPlace"].ToString()))
                    {
                        strAndFilter.Append(" and RegionalPlace = '" + dr["RegionalPlace"].ToString() + "' ");
                    }
                }
                string EqId = "";
                if (dr.Table.Columns.Contains("EqId"))
                {
                    EqId = dr["EqId"].ToString();
                }
                // Here EqId is used as a flag, not an ID. "0" keeps rows with no equipment,
                // meaning a null or empty EqId. Any other non-empty value keeps rows whose EqId is
                // non-empty.
                if (EqId != "")
                {
                    if (EqId == "0")
                    {
                        strAndFilter.Append(" and ISNULL(EqId,'')='' ");
                    }
                    else
                    {
                        strAndFilter.Append(" and EqId<>''");
                    }
                }
                string MacRoName = "";
                if (Data.Columns.Contains("MacRoName"))
                {
                    MacRoName = dr["MacRoName"].ToString();
                }
                if (MacRoName != "")
                {
                    strAndFilter.Append("  and MacRoName='" + MacRoName + "'");
                }
                if (dr.Table.Columns.Contains("IsBeoverdue"))
                {
                    if (!string.IsNullOrEmpty(dr["IsBeoverdue"].ToString()))
                    {
                        strAndFilter.Append(" and IsBeoverdue = '" + dr["IsBeoverdue"].ToString() + "' ");
                    }
                }
                if (dr.Table.Columns.Contains("OverdueReason"))
                {
                    if (!string.IsNullOrEmpty(dr["OverdueReason"].ToString()))
                    {
                        strAndFilter.Append(" and OverdueReason = '" + dr["OverdueReason"].ToString() + "' ");
                    }
                }
                // The overdue-hours comparison needs three things: a non-empty Operat, an
                // IsBeoverdueHour that is neither empty nor "0", and IsSqlComparison accepting
                // Operat. For example, Operat ">" with IsBeoverdueHour "24" appends "and
                // IsBeoverdueHour > " followed by SqlNumber("24"). If any of the three is missing,
                // no hour condition is added.
                if (dr.Table.Columns.Contains("Operat"))
                {
                    if (!string.IsNullOrEmpty(dr["Operat"].ToString()))
                    {
                        if (dr.Table.Columns.Contains("IsBeoverdueHour"))
                        {
                            if (!string.IsNullOrEmpty(dr["IsBeoverdueHour"].ToString()) && dr["IsBeoverdueHour"].ToString() != "0" && IsSqlComparison(dr["Operat"].ToString()))
                            {
                                strAndFilter.Append(" and IsBeoverdueHour " + dr["Operat"].ToString() + " " + SqlNumber(dr["IsBeoverdueHour"].ToString()) + " ");
                            }
                        }
                    }
                }

                if (dr.Table.Columns.Contains("CloseType"))
                {
                    if (!string.IsNullOrEmpty(dr["CloseType"].ToString()))
                    {
                        // CloseType is compared as text against isnull(CloseType,0), so a request
                        // of "0" also matches rows where CloseType is null.
                        strAndFilter.Append(" and isnull(CloseType,0) = '" + dr["CloseType"].ToString() + "' ");
                    }
                }
                // AdmiMan, DispMan, DealMan and CloseMan are exact matches in this method. Each
                // one applies only when its column exists and is non-empty.
                if (dr.Table.Columns.Contains("AdmiMan"))
                {
                    if (!string.IsNullOrEmpty(dr["AdmiMan"].ToString()))
                    {
                        strAndFilter.Append(" and AdmiMan= '" + dr["AdmiMan"].ToString() + "' ");
                    }
                }
                if (dr.Table.Columns.Contains("DispMan"))
                {
                    if (!string.IsNullOrEmpty(dr["DispMan"].ToString()))
                    {
                        strAndFilter.Append(" and DispMan= '" + dr["DispMan"].ToString() + "' ");
                    }
                }
                if (dr.Table.Columns.Contains("DealMan"))
                {
                    if (!string.IsNullOrEmpty(dr["DealMan"].ToString()))
                    {
                        strAndFilter.Append(" and DealMan= '" + dr["DealMan"].ToString() + "' ");
                    }
                }
                if (dr.Table.Columns.Contains("CloseMan"))
                {
                    if (!string.IsNullOrEmpty(dr["CloseMan"].ToString()))
                    {
                        strAndFilter.Append(" and CloseMan= '" + dr["CloseMan"].ToString() + "' ");
                    }
                }
            }
            // From here on the conditions apply in both modes. IsClose adds two conditions
            // together: ReplyDate must be null and isnull(IsClose,0) must equal
            // SqlNumber(IsClose). A request of "1" therefore keeps only rows with IsClose 1 and no
            // ReplyDate.
            string IsClose = "";
            if (dr.Table.Columns.Contains("IsClose"))//报事状态
            {
                IsClose = dr["IsClose"].ToString();
            }
            if (IsClose != "")
            {
                strAndFilter.Append(" and ReplyDate IS  NULL and ISNULL(IsClose,0) = " + SqlNumber(IsClose) + " ");
            }

            // Each date range below follows one pattern: the column ending in 1 gives a lower
            // bound with >=, and the column ending in 2 gives an upper bound. Either bound may be
            // sent alone, and each is appended as the quoted text the caller sent.
            string IncidentDate1 = "";//发生时间
            if (dr.Table.Columns.Contains("IncidentDate1"))
            {
                IncidentDate1 = dr["IncidentDate1"].ToString();
            }
            string IncidentDate2 = "";
            if (dr.Table.Columns.Contains("IncidentDate2"))
            {
                IncidentDate2 = dr["IncidentDate2"].ToString();
            }
            if (IncidentDate1 != "")
            {
                strAndFilter.Append(" and IncidentDate >='" + SqlText(IncidentDate1) + " '");
            }
            if (IncidentDate2 != "")
            {
                strAndFilter.Append(" and IncidentDate <='" + SqlText(IncidentDate2) + "'");
            }
            string ReserveDate1 = "";
            if (Data.Columns.Contains("ReserveDate1"))
            {
                ReserveDate1 = dr["ReserveDate1"].ToString();
            }
            string ReserveDate2 = "";
            if (Data.Columns.Contains("ReserveDate2"))
            {
                ReserveDate2 = dr["ReserveDate2"].ToString();
            }
            if (ReserveDate1 != "")
            {
                // Reservation dates come from ReserveDate1 and ReserveDate2. Both bounds are
                // inclusive.
                strAndFilter.Append(" and ReserveDate >='" + ReserveDate1 + " '");
            }
            if (ReserveDate2 != "")
            {
                strAndFilter.Append(" and ReserveDate <='" + ReserveDate2 + "'");
            }

            string ReceivingDate1 = "";//接报时间
            if (dr.Table.Columns.Contains("ReceivingDate1"))
            {
                ReceivingDate1 = dr["ReceivingDate1"].ToString();
            }
            string ReceivingDate2 = "";
            if (dr.Table.Columns.Contains("ReceivingDate2"))
            {
                ReceivingDate2 = dr["ReceivingDate2"].ToString();
            }
            if (ReceivingDate1 != "")
            {
                strAndFilter.Append(" and ReceivingDate >='" + ReceivingDate1 + " '");
            }
            if (ReceivingDate2 != "")
            {
                strAndFilter.Append(" and ReceivingDate <='" + ReceivingDate2 + "'");
            }

            string ArriveData1 = "";//要求到达时间
            if (dr.Table.Columns.Contains("ArriveData1"))
            {
                ArriveData1 = dr["ArriveData1"].ToString();
            }
            string ArriveData2 = "";
            if (dr.Table.Columns.Contains("ArriveData2"))
            {
                ArriveData2 = dr["ArriveData2"].ToString();
            }
            if (ArriveData1 != "")
            {
                // ArriveData is filtered on the column of that exact name, with both bounds
                // inclusive.
                strAndFilter.Append(" and ArriveData >= '" + ArriveData1 + "'");
            }
            if (ArriveData2 != "")
            {
                strAndFilter.Append(" and ArriveData <= '" + ArriveData2 + "'");
            }
            string CloseTime1 = "";//完成时间
            if (dr.Table.Columns.Contains("CloseTime1"))
            {
                CloseTime1 = dr["CloseTime1"].ToString();
            }
            string CloseTime2 = "";
            if (dr.Table.Columns.Contains("CloseTime2"))
            {
                CloseTime2 = dr["CloseTime2"].ToString();
            }
            if (CloseTime1 != "")
            {
                strAndFilter.Append(" and CloseTime >='" + CloseTime1 + " '");
            }
            if (CloseTime2 != "")
            {
                strAndFilter.Append(" and CloseTime <='" + CloseTime2 + "'");
            }
            string ReplyDate1 = "";//回访时间
            if (dr.Table.Columns.Contains("ReplyDate1"))
            {
                ReplyDate1 = dr["ReplyDate1"].ToString();
            }
            string ReplyDate2 = "";
            if (dr.Table.Columns.Contains("ReplyDate2"))
            {
                ReplyDate2 = dr["ReplyDate2"].ToString();
            }
            if (ReplyDate1 != "")
            {
                strAndFilter.Append(" and ReplyDate >='" + ReplyDate1 + " '");
            }
            if (ReplyDate2 != "")
            {
                strAndFilter.Append(" and ReplyDate <='" + ReplyDate2 + "'");
            }

            string DispDate1 = "";//派单时间
            if (dr.Table.Columns.Contains("DispDate1"))
            {
                DispDate1 = dr["DispDate1"].ToString();
            }
            string DispDate2 = "";
            if (dr.Table.Columns.Contains("DispDate2"))
            {
                DispDate2 = dr["DispDate2"].ToString();
            }

            // DispDate is bounded the same way, with both ends inclusive.
            if (DispDate1 != "")
            {
                strAndFilter.Append(" and DispDate >='" + DispDate1 + " '");
            }
            if (DispDate2 != "")
            {
                strAndFilter.Append(" and DispDate <='" + DispDate2 + "'");
            }
            //计划完成时间
            string MainEndDate1 = "";
            if (dr.Table.Columns.Contains("MainEndDate1"))
            {
                MainEndDate1 = dr["MainEndDate1"].ToString();
            }
            string MainEndDate2 = "";
            if (dr.Table.Columns.Contains("MainEndDate2"))
            {
                MainEndDate2 = dr["MainEndDate2"].ToString();
            }
            // MainEndDate is the only range in this method with an exclusive upper bound (<), so a
            // row equal to MainEndDate2 is left out.
            if (MainEndDate1 != "")
            {
                strAndFilter.Append(" and MainEndDate >='" + MainEndDate1 + "'");
            }
            if (MainEndDate2 != "")
            {
                strAndFilter.Append(" and MainEndDate <'" + MainEndDate2 + "'");
            }

            // The finished filter goes to BaseGetData.GetList together with the page number and
            // page size from the row, IncidentNum as the sort column, the view name and IncidentID
            // as the key. JSONHelper.ToEasyUiGrid then turns the returned DataSet into the result
            // string.
            DataSet list = BaseGetData.GetList(Bp.LoginSQLConnStr, out int filteredResultsCount, out int totalResultsCount, strAndFilter.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IncidentNum", 1,
                                                               "view_HSPR_IncidentNewCRM_Search_Filter", "IncidentID");
            return JSONHelper.ToEasyUiGrid(list);
        }
        /// <summary>
        /// 报事审核
        /// </summary>
        private string IncidentPoolSearch(DataTable Data)
        {
            // Builds the filter for the review list and returns what GetPrimaryDBList produces for
            // the requested page. Data needs at least one row with page and rows columns that
            // convert to integers. Every condition after the fixed base is optional, except
            // DrClass, which is always constrained.
            DataRow dr = Data.Rows[0];

            StringBuilder strAndFilter = new StringBuilder();

            // The fixed base keeps only rows with IsDelete 0, CommID equal to Bp.LoginCommID, and
            // a DealState that is null or 0.
            strAndFilter.AppendFormat("  and IsDelete = 0     And CommID = {0} and  isnull(DealState,0) = 0 ", Bp.LoginCommID.ToString());
            string IncidentSource = "";//报事来源
            string BigCorpTypeID = "";//报事类别
            string IncidentPlace = "";//问题位置
            string Duty = "";//报事责任
            string MacRoName = "";//故障位置
            string EqId = "";//设备编号
            string IsTousu = "", IncidentNum = "", CoordinateNum = "";//投诉
            string RoomSign = "";
            string IncidentBeginTime = "";
            string IncidentEndTime = "";
            string ReserveStartDate = "";
            string ReserveEndDate = "";
            string IsMores = "";
            string DispType = "";//派单方式
            string CustNames = "";//业主
            string Phone = "";//手机号
            string SelClass = "";
            if (Data.Columns.Contains("IsMore"))
            {
                IsMores = dr["IsMore"].ToString();
            }
            if (Data.Columns.Contains("DrDispType"))
            {
                DispType = dr["DrDispType"].ToString();//派单方式
            }
            // DrDispType is a two-way switch. "0" keeps rows whose DispType is null or 0, and any
            // other non-empty value keeps rows whose DispType is above 0. This differs from the
            // CRM search, where only "1" filters.
            if (DispType != "")
            {
                if (DispType == "0")
                {
                    strAndFilter.Append(" and isnull( DispType,0)=0");
                }
                else
                {
                    strAndFilter.Append(" and isnull( DispType,0)>0");
                }
            }
            if (Data.Columns.Contains("IncidentDate1") && !string.IsNullOrWhiteSpace(dr["IncidentDate1"].ToString()))
            {
                IncidentBeginTime = dr["IncidentDate1"].ToString();
            }
            if (Data.Columns.Contains("IncidentDate2") && !string.IsNullOrWhiteSpace(dr["IncidentDate2"].ToString()))
            {
                IncidentEndTime = dr["IncidentDate2"].ToString();
            }
            // The incident date range applies only when both ends are present and not whitespace,
            // as an inclusive BETWEEN. A single bound on its own is ignored.
            if (IncidentBeginTime != "" && IncidentEndTime != "")
            {
                strAndFilter.Append(" and IncidentDate between '" + IncidentBeginTime + "' and '" + IncidentEndTime + "'");
            }
            //预约时间
            if (Data.Columns.Contains("ReserveEndDate"))
            {
                ReserveEndDate = dr["ReserveEndDate"].ToString();
            }
            if (Data.Columns.Contains("ReserveStartDate"))
            {
                ReserveStartDate = dr["ReserveStartDate"].ToString();
            }
            // Unlike the incident range, reservation bounds apply one by one: ReserveStartDate is
            // inclusive and ReserveEndDate is exclusive.
            if (ReserveStartDate != "")
            {
                strAndFilter.Append(" and ReserveDate >= '" + ReserveStartDate + "'");
            }
            if (ReserveEndDate != "")
            {
                strAndFilter.Append(" and ReserveDate < '" + ReserveEndDate + "'");
            }
            // The mode flag is compared as text after Trim. Only "0" selects the basic columns, so
            // a missing or empty IsMore column leads to the advanced block; this is the reverse of
            // IncidentCRMSearch. Both branches mostly fill the shared variables IncidentSource,
            // IncidentPlace, Duty, BigCorpTypeID and IsTousu, which become conditions once, after
            // the branch.
            if (IsMores.Trim() == "0")
            {
                if (Data.Columns.Contains("IsTousu"))
                {
                    IsTousu = dr["IsTousu"].ToString();//投诉
                }
                if (Data.Columns.Contains("IncidentSource"))
                {
                    IncidentSource = dr["IncidentSource"].ToString();//报事来源
                }

                if (Data.Columns.Contains("Duty"))
                {
                    Duty = dr["Duty"].ToString();//报事责任
                }
                if (Data.Columns.Contains("BigCorpTypeID"))
                {
                    BigCorpTypeID = dr["BigCorpTypeID"].ToString();//报事类别
                }
                if (Data.Columns.Contains("IncidentPlace"))
                {
                    IncidentPlace = dr["IncidentPlace"].ToString();//报事位置
                }
            }
            else
            {
                // Advanced mode fills the shared variables from other columns: IncidentSource1,
                // IncidentPlace1, Duty1, TypeID and IsTousu1. It applies its extra filters right
                // away.
                if (Data.Columns.Contains("IncidentNum"))//报事编号
                {
                    IncidentNum = dr["IncidentNum"].ToString();
                }
                if (IncidentNum != "")
                {
                    strAndFilter.Append(" and IncidentNum = '" + SqlText(IncidentNum) + "'");
                }

                if (Data.Columns.Contains("CoordinateNum"))//报事协同编号
                {
                    CoordinateNum = dr["CoordinateNum"].ToString();
                }
                if (CoordinateNum != "")
                {
                    strAndFilter.Append(" and CoordinateNum = '" + CoordinateNum + "'");
                }

                // SelClass is read only in this branch. In basic mode the DrClass condition below
                // therefore always falls back to DrClass = 1.
                if (dr.Table.Columns.Contains("SelClass"))//模糊
                {
                    SelClass = dr["SelClass"].ToString();
                }
                string hiInfoSources = "";
                if (dr.Table.Columns.Contains("hiInfoSource"))
                {
                    hiInfoSources = dr["hiInfoSource"].ToString();
                }
                if (hiInfoSources != "")
                {
                    strAndFilter.Append(" and IncidentMode='" + hiInfoSources + "'");
                }
                if (Data.Columns.Contains("IncidentSource1"))//报事来源
                {
                    IncidentSource = dr["IncidentSource1"].ToString();
                }
                string RegionSNums = "";
                if (dr.Table.Columns.Contains("RegionSNum"))
                {
                    RegionSNums = dr["RegionSNum"].ToString();
                }
                if (RegionSNums != "")
                {
                    strAndFilter.Append(" and RegionSNum='" + RegionSNums + "'");
                }
                string UserNames = "";
                if (dr.Table.Columns.Contains("UserName"))
                {
                    UserNames = dr["UserName"].ToString();
                }
                if (UserNames != "")
                {
                    // UserName and RoomSign are substring matches built from SqlText and then
                    // AppGlobal.ToWildcard. CustName, further down, is an exact match.
                    strAndFilter.Append(" and UserName like '%" + AppGlobal.ToWildcard(SqlText(UserNames)) + "%' ");
                }
                string BuildSNums = "";
                if (dr.Table.Columns.Contains("BuildSNum"))
                {
                    BuildSNums = dr["BuildSNum"].ToString();
                }
                if (BuildSNums != "")
                {
                    strAndFilter.Append(" and BuildSNum='" + BuildSNums + "'");
                }
                if (dr.Table.Columns.Contains("RoomSign"))//房间号
                {
                    RoomSign = dr["RoomSign"].ToString();
                }
                if (RoomSign != "")
                {
                    strAndFilter.Append(" and RoomSign like '%" + AppGlobal.ToWildcard(SqlText(RoomSign)) + "%' ");
                }
                if (dr.Table.Columns.Contains("CustNames"))//业主名称
                {
                    CustNames = dr["CustNames"].ToString();
                }
                if (CustNames != "")
                {
                    strAndFilter.Append(" and CustName = '" + SqlText(CustNames) + "'");
                }
                if (Data.Columns.Contains("Phone"))//手机号
                {
                    Phone = dr["Phone"].ToString();
                }
                if (Phone != "")
                {
                    // Phone is an exact match, inserted through AppendFormat.
                    strAndFilter.AppendFormat("  and Phone = '{0}'", Phone);
                }
                if (Data.Columns.Contains("IncidentPlace1"))//报事位置
                {
                    IncidentPlace = dr["IncidentPlace1"].ToString();
                }
                if (Data.Columns.Contains("RegionalPlace"))//区域位置
                {
                    if (!string.IsNullOrEmpty(dr["RegionalPlace"].ToString()))
                    {
                        strAndFilter.Append(" and RegionalPlace = '" + dr["RegionalPlace"].ToString() + "' ");
                    }
                }
                if (Data.Columns.Contains("Duty1"))//报事责任
                {
                    Duty = dr["Duty1"].ToString();
                }
                if (Data.Columns.Contains("TypeID"))//报事类别
                {
                    BigCorpTypeID = dr["TypeID"].ToString();
                }
                if (Data.Columns.Contains("IsTousu1"))//投诉
                {
                    IsTousu = dr["IsTousu1"].ToString();
                }
                if (dr.Table.Columns.Contains("EqId"))
                {
                    EqId = dr["EqId"].ToString();
                }
                // EqId has the same flag meaning as in IncidentCRMSearch: "0" means no equipment,
                // and any other non-empty value means equipment present.
                if (EqId != "")
                {
                    if (EqId == "0")
                    {
                        strAndFilter.Append(" and ISNULL(EqId,'')='' ");
                    }
                    else
                    {
                        strAndFilter.Append(" and EqId<>''");
                    }
                }
                if (Data.Columns.Contains("MacRoName"))
                {
                    MacRoName = dr["MacRoName"].ToString();
                }
                if (MacRoName != "")
                {
                    strAndFilter.Append("  and MacRoName='" + MacRoName + "'");
                }
                if (Data.Columns.Contains("AdmiMan"))//受理人
                {
                    if (!string.IsNullOrEmpty(dr["AdmiMan"].ToString()))
                    {
                        // In this method AdmiMan and DispMan are substring matches, unlike the
                        // exact matches used in IncidentCRMSearch.
                        strAndFilter.Append(" and AdmiMan like '%" + SqlText(dr["AdmiMan"].ToString()) + "%' ");
                    }
                }
                if (Data.Columns.Contains("DispMan"))//派单人
                {
                    if (!string.IsNullOrEmpty(dr["DispMan"].ToString()))
                    {
                        strAndFilter.Append(" and DispMan like '%" + dr["DispMan"].ToString() + "%' ");
                    }
                }
            }
            // Each shared value is skipped when it is empty or equals the fixed caption literal in
            // its own condition. A selector left on its caption therefore adds no filter, in
            // either mode.
            if (IncidentSource != "" && IncidentSource != "报事来源")//报事来源
            {
                strAndFilter.Append(" and IncidentSource = '" + SqlText(IncidentSource) + "'");
            }
            if (IncidentPlace != "" && IncidentPlace != "报事位置")//报事位置
            {
                strAndFilter.Append(" and IncidentPlace = '" + IncidentPlace + "'");
            }
            if (Duty != "" && Duty != "报事责任")//报事责任
            {
                strAndFilter.Append(" and Duty = '" + Duty + "'");
            }
            if (BigCorpTypeID != "" && BigCorpTypeID != "报事类别")//报事类别
            {
                // BigCorpTypeID, filled from TypeID in advanced mode, goes through the same
                // end-trim and SqlNumberList as in IncidentCRMSearch. For example, "[7]" becomes
                // "7" before SqlNumberList builds the IN list.
                strAndFilter.Append(" and BigCorpTypeID in (" + SqlNumberList(BigCorpTypeID.Trim('[', ']', ',', '\'', '"')) + ") ");
            }
            if (IsTousu != "" && IsTousu != "投诉")//投诉
            {
                // IsTousu is compared as text against the column with no isnull, so rows with a
                // null IsTouSu never match.
                strAndFilter.Append(" and IsTouSu = '" + IsTousu + "'");
            }

            // DrClass always gets a condition. A SelClass that is neither empty nor "0" is matched
            // exactly; otherwise DrClass must be 1.
            if (SelClass != "" && SelClass != "0")//模糊
            {
                strAndFilter.Append(" and  DrClass ='" + SelClass + "'");
            }
            else
            {
                strAndFilter.Append("   and DrClass = 1 ");
            }

            //报事状态与CMR配比状态审核
            if (Data.Columns.Contains("CMRIsConsistent"))
            {
                if (!string.IsNullOrEmpty(dr["CMRIsConsistent"].ToString()))
                {
                    string strStatusAndCMR = string.Empty;
                    // The CMRIsConsistent codes map to conditions on isnull(CMRIsConsistent,0).
                    // "1" and "2" match those values, "12" matches either of them, and "3" matches
                    // 0, which includes null. Any other code leaves strStatusAndCMR empty, so
                    // appending it adds nothing.
                    switch (dr["CMRIsConsistent"].ToString())
                    {
                        case "1":
                            strStatusAndCMR = " and isnull(CMRIsConsistent,0) = 1 ";
                            break;
                        case "2":
                            strStatusAndCMR = " and isnull(CMRIsConsistent,0) = 2 ";
                            break;
                        case "12":
                            strStatusAndCMR = " and isnull(CMRIsConsistent,0) in (1,2) ";
                            break;
                        case "3":
                            strStatusAndCMR = " and isnull(CMRIsConsistent,0) = 0";
                            break;
                        default:
                            break;
                    }
                    strAndFilter.Append(strStatusAndCMR);
                }
            }

            // Page and rows come from the row and must convert to int. The accumulated filter
            // string is the only other input GetPrimaryDBList receives.
            return GetPrimaryDBList(Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), strAndFilter.ToString());
        }
    }

}
