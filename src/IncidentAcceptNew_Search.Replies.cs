/*
 * Builds paged search results for closed incidents awaiting or having had a follow-up visit, and a
 * paged list of reminder records for one incident. Each public-facing method reads its filters
 * from the first row of the incoming DataTable and appends conditions to a where fragment in which
 * every condition starts with " and". It then passes that fragment, or a full SELECT built around
 * it, to BaseGetData with paging, a sort column and a key column, and returns the string
 * JSONHelper.ToEasyUiGrid builds from the resulting DataSet. Text values are escaped through
 * SqlText before being placed inside quotes, numeric values are checked by SqlNumber or
 * SqlNumberList, and an operator is inserted only after IsSqlComparison accepts it.
 * IncidentReplySearchNew repeats IncidentReplySearch's filters and adds a CMRIsConsistent filter.
 * For SearchType "1" it runs its own SELECT instead of the plain view query.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Web;
using DBUtility;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Security.Cryptography;
using System.Globalization;
using ICSharpCode.SharpZipLib.Zip;
using Model;
using BLL;
using Common;
using System.DirectoryServices;
using System.Net.NetworkInformation;


namespace Libraries
{
    public partial class IncidentAcceptNew_Search : PubInfo
    {
        /// <summary>
        /// 回访查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string IncidentReplySearch(DataTable Data)
        {
            // Only the first row is read, so an empty table throws IndexOutOfRangeException here.
            // Every filter value, and the page and rows values needed at the end, come from this
            // one row.
            DataRow dr = Data.Rows[0];
            // Base conditions every result must meet: IsDelete is 0 (a null IsDelete counts as 0),
            // DealState is 1, IsClose is 1 and DrClass is 1. Every condition added later keeps the
            // same leading " and" form, so the fragment can follow any existing WHERE clause.
            string wherestr = "  and isnull(IsDelete,0) = 0 and DealState = 1 and IsClose=1  and DrClass=1";
            // Passed unchanged to BaseGetData.GetList as its isspace argument; IncidentReminders
            // passes 0 in the same position.
            int isspace = 1;
            // Stays "1" unless the row supplies a non-empty SearchType. IncidentReplySearchNew
            // also uses this value to choose between its two query paths.
            string SearchType = "1";
            string viewstr = "view_HSPR_IncidentNewJH_Search_Filter"; //--不可为空
            // OrderId is passed to GetList as the key column, while ordertype below is passed as
            // the sort column.
            string OrderId = "IncidentID";//--不可为空
                                          //DrClass 是否为物业投诉  1 是物业投诉  DrClass = 3 不是物业投诉
            string ordertype = "CloseTime";

            #region 查询类型
            // Only values "1" to "5" add a reply-state condition; any other non-empty value adds
            // none, so every closed incident passing the other filters is returned.
            if (Data.Columns.Contains("SearchType") && !string.IsNullOrEmpty(dr["SearchType"].ToString()))
            {
                SearchType = dr["SearchType"].ToString();
                switch (SearchType)
                {
                    case "1":
                        // Type 1 matches rows with no ReplyDate, or rows with ReplyResult 0 and
                        // the first ReplyWay literal. The OR is wrapped in parentheses so it stays
                        // inside this condition and cannot loosen the base conditions it is ANDed
                        // with.
                        wherestr += "  AND (ReplyDate IS  NULL  OR ( ReplyResult = 0 AND ReplyWay ='继续回访')) ";
                        break;
                    case "2":
                        // Type 2 needs a ReplyDate, ReplyResult 0 and the second ReplyWay literal,
                        // so it excludes every row type 1 matches through its ReplyWay branch.
                        wherestr += "  AND (ReplyDate IS NOT NULL ) AND ReplyResult = 0 AND ReplyWay ='关闭回访'";
                        break;
                    case "3":
                        // Types 3, 4 and 5 all need ReplyResult 1 and split the rows by
                        // ServiceQuality: two values for type 3, three for type 4 and one for type
                        // 5. A ServiceQuality outside these six literals matches none of them.
                        wherestr += "  AND (ReplyDate IS NOT NULL ) AND (ReplyResult = 1 AND (ServiceQuality = '非常满意' or  ServiceQuality = '满意' )) ";
                        break;
                    case "4":
                        wherestr += "  AND (ReplyDate IS NOT NULL ) AND (ReplyResult = 1 AND  (ServiceQuality = '非常不满意' or ServiceQuality = '不满意'  or ServiceQuality = '一般') ) ";
                        break;
                    case "5":
                        wherestr += "  AND (ReplyDate IS NOT NULL ) AND (ReplyResult = 1 AND ServiceQuality = '无效评价') ";
                        break;

                }
            }
            #endregion

            #region 切换小区
            // A nonzero community id adds an exact CommID condition. The id is already an int, so
            // it is concatenated without quoting. When it is 0, no community condition is added.
            int LoginCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            if (LoginCommID != 0)
            {
                wherestr += " And CommID = " + LoginCommID + " ";
            }

            string IsTouSu = "";
            string DrFees = "";
            string IncidentSource = "";
            string txtDutyUnit = "";
            string BigCorpTypeID = "";
            int IsMore = 0;
            // IsMore picks which filter set is read. A missing column or a value of 0 uses the
            // short set; any other value uses the extended set. Columns belonging to the other set
            // are ignored even when present, and the extended set reads BigCorpTypeID1 and
            // IncidentSource1 instead of BigCorpTypeID and IncidentSource.
            if (dr.Table.Columns.Contains("IsMore"))
            {
                IsMore = AppGlobal.StrToInt(dr["IsMore"].ToString());
            }
            if (IsMore == 0)
            {

                #region 关闭类型
                if (Data.Columns.Contains("CloseType") && !string.IsNullOrEmpty(dr["CloseType"].ToString()))
                {
                    // CloseType goes through SqlNumber, so "2" gives "CloseType = 2". A
                    // non-numeric value such as "a" gives "CloseType = NULL", which matches no row
                    // under SQL's usual null comparison.
                    wherestr += " and CloseType = " + SqlNumber(dr["CloseType"].ToString()) + " ";
                }
                #endregion 

                #region 是否投诉
                if (dr.Table.Columns.Contains("IsTouSu"))
                {
                    IsTouSu = dr["IsTouSu"].ToString();
                }
                // An empty value, or one equal to the literal compared here, adds no condition.
                // Any other text must match IsTouSu exactly.
                if (IsTouSu != "" && IsTouSu != "投诉")
                {
                    wherestr += " and IsTouSu ='" + SqlText(IsTouSu) + "' ";
                }

                #endregion 

                #region 是否有费用
                if (dr.Table.Columns.Contains("DrFees"))
                {
                    DrFees = dr["DrFees"].ToString();
                }
                // Only "1" and "0" are acted on. "1" keeps rows whose DueAmount is above 0, and
                // "0" keeps rows whose DueAmount is 0 or null. Any other text adds nothing.
                if (DrFees != "")
                {
                    if (DrFees == "1")//是
                    {
                        wherestr += " and isnull(DueAmount,0) > 0 ";
                    }
                    if (DrFees == "0")//否
                    {
                        wherestr += " and isnull(DueAmount,0) = 0 ";
                    }
                }
                #endregion 

                #region 报事来源
                if (dr.Table.Columns.Contains("IncidentSource"))
                {
                    IncidentSource = dr["IncidentSource"].ToString();
                }
                // Skipped when empty or equal to the literal compared here; otherwise
                // IncidentSource must match exactly.
                if (IncidentSource != "" && IncidentSource != "报事来源")
                {
                    wherestr += " and IncidentSource = '" + SqlText(IncidentSource) + "'";
                }
                #endregion 

                #region 报事地点
                // This IncidentPlace condition is added unconditionally, and the extended branch
                // adds the same one, so every result of this method has this one place value.
                wherestr += " and IncidentPlace = '户内'";
                #endregion 

                #region 责任单位
                if (dr.Table.Columns.Contains("BigCorpTypeID"))
                {
                    BigCorpTypeID = dr["BigCorpTypeID"].ToString();
                }
                if (BigCorpTypeID != "")
                {
                    // The first and last characters are dropped before the list is checked. For
                    // example, "[3,5]" becomes "3,5", and SqlNumberList turns it into
                    // "BigCorpTypeID in (3,5)". A value needs at least two characters, because
                    // Substring(1, Length - 2) throws ArgumentOutOfRangeException for a
                    // one-character value. "[]" yields "in (NULL)", which matches no row.
                    wherestr += " and BigCorpTypeID in (" + SqlNumberList(BigCorpTypeID.Substring(1, BigCorpTypeID.Length - 2)) + ") ";
                }
                #endregion 
            }
            else
            {
                #region 回复人
                // Matches any UserName that contains the text, because the escaped value is
                // wrapped in % wildcards on both sides.
                if (Data.Columns.Contains("RoleNames1"))
                {

                    if (!string.IsNullOrEmpty(dr["RoleNames1"].ToString()))
                    {
                        wherestr += " and UserName like '%" + SqlText(dr["RoleNames1"]?.ToString()) + "%'";
                    }

                }
                #endregion 

                #region 责任单位
                if (dr.Table.Columns.Contains("BigCorpTypeID1"))
                {
                    BigCorpTypeID = dr["BigCorpTypeID1"].ToString();
                }
                if (BigCorpTypeID != "")
                {
                    // Same list handling as the short branch, but the value comes from
                    // BigCorpTypeID1. If that column is missing, BigCorpTypeID stays empty and no
                    // condition is added.
                    wherestr += " and BigCorpTypeID in (" + SqlNumberList(BigCorpTypeID.Substring(1, BigCorpTypeID.Length - 2)) + ") ";
                }
                #endregion 

                #region 报事来源
                if (dr.Table.Columns.Contains("IncidentSource1"))
                {
                    IncidentSource = dr["IncidentSource1"].ToString();
                }
                // Same skip rule as the short branch, applied to the value read from
                // IncidentSource1.
                if (IncidentSource != "" && IncidentSource != "报事来源")
                {
                    wherestr += " and IncidentSource = '" + SqlText(IncidentSource) + "'";
                }
                #endregion 

                #region 责任单位
                string txtDuty = "";
                if (dr.Table.Columns.Contains("Duty"))
                {
                    txtDuty = dr["Duty"].ToString();
                }
                if (txtDuty != "")
                {
                    // Any non-empty Duty value must match exactly.
                    wherestr += " and Duty = '" + SqlText(txtDuty) + "'";
                }
                #endregion 

                #region 报事地点

                wherestr += " and IncidentPlace = '户内'";
                #endregion 

                //--添加报修单号查询
                if (Data.Columns.Contains("IncidentNum") && !string.IsNullOrEmpty(dr["IncidentNum"].ToString()))
                {
                    // From here on, each text filter is an exact match on an escaped, quoted
                    // value. For example, O'Brien is written as 'O''Brien', so the quote stays
                    // part of the literal. Each filter applies only when its column exists and is
                    // non-empty.
                    wherestr += " and IncidentNum = '" + SqlText(dr["IncidentNum"].ToString()) + "' ";
                }

                //--添加协同单查询
                if (Data.Columns.Contains("CoordinateNum") && !string.IsNullOrEmpty(dr["CoordinateNum"].ToString()))
                {
                    wherestr += " and CoordinateNum = '" + SqlText(dr["CoordinateNum"].ToString()) + "' ";
                }

                //--服务质量
                if (Data.Columns.Contains("ServiceQuality") && !string.IsNullOrEmpty(dr["ServiceQuality"].ToString()))
                {
                    wherestr += " and ServiceQuality = '" + SqlText(dr["ServiceQuality"].ToString()) + "' ";
                }

                //--回访人
                if (Data.Columns.Contains("ReplyMan") && !string.IsNullOrEmpty(dr["ReplyMan"].ToString()))
                {
                    wherestr += " and ReplyMan = '" + SqlText(dr["ReplyMan"].ToString()) + "' ";
                }
                //--服务形式
                if (Data.Columns.Contains("hiInfoSource") && !string.IsNullOrEmpty(dr["hiInfoSource"].ToString()))
                {
                    // The request column hiInfoSource filters the IncidentMode field; the two
                    // names differ.
                    wherestr += " and IncidentMode = '" + SqlText(dr["hiInfoSource"].ToString()) + "' ";
                }


                //--区域位置--区域位置
                if (Data.Columns.Contains("RegionalPlace") && !string.IsNullOrEmpty(dr["RegionalPlace"].ToString()))
                {
                    wherestr += " and RegionalPlace = '" + SqlText(dr["RegionalPlace"].ToString()) + "' ";
                }

                string RegionSNum = "";
                if (dr.Table.Columns.Contains("RegionSNum"))
                {
                    RegionSNum = dr["RegionSNum"].ToString();
                }
                if (RegionSNum != "")
                {
                    // RegionSNum filters by exact match whenever it is non-empty.
                    wherestr += " and RegionSNum='" + SqlText(RegionSNum) + "'";
                }
                string BuildSNum = "";
                if (dr.Table.Columns.Contains("BuildSNum"))
                {
                    BuildSNum = dr["BuildSNum"].ToString();
                }
                // BuildSNum is skipped when empty or equal to the literal compared here; otherwise
                // it must match exactly.
                if (BuildSNum != "" && BuildSNum != "全部")
                {
                    wherestr += " and BuildSNum='" + SqlText(BuildSNum) + "'";
                }
                //--门牌
                if (Data.Columns.Contains("RoomID") && !string.IsNullOrEmpty(dr["RoomID"].ToString()))
                {
                    wherestr += " and RoomID = '" + SqlText(dr["RoomID"].ToString()) + "' ";
                }
                //--客户
                if (Data.Columns.Contains("CustID") && !string.IsNullOrEmpty(dr["CustID"].ToString()))
                {
                    wherestr += " and CustID = '" + SqlText(dr["CustID"].ToString()) + "' ";
                }
                //--业主电话
                if (Data.Columns.Contains("Phone") && !string.IsNullOrEmpty(dr["Phone"].ToString()))
                {
                    wherestr += " and Phone = '" + SqlText(dr["Phone"].ToString()) + "' ";
                }
                //--是否超期
                if (Data.Columns.Contains("IsBeoverdue") && !string.IsNullOrEmpty(dr["IsBeoverdue"].ToString()))
                {
                    // IsBeoverdue is treated as a number through SqlNumber, so "1" gives
                    // "IsBeoverdue = 1" and non-numeric text gives "= NULL".
                    wherestr += " and IsBeoverdue = " + SqlNumber(dr["IsBeoverdue"].ToString()) + " ";
                }
                //--逾期原因
                if (Data.Columns.Contains("OverdueReason") && !string.IsNullOrEmpty(dr["OverdueReason"].ToString()))
                {
                    wherestr += " and OverdueReason = '" + SqlText(dr["OverdueReason"].ToString()) + "' ";
                }
                //--逾期时长
                if (Data.Columns.Contains("Operat") && !string.IsNullOrEmpty(dr["Operat"].ToString()))
                {
                    // Both Operat and IsBeoverdueHour must be present and non-empty, and the
                    // operator must pass IsSqlComparison. For example, Operat ">=" with hours "24"
                    // adds " and IsBeoverdueHour >= 24 ". Operat "like" adds nothing, and hours
                    // "abc" yields ">= NULL".
                    if (Data.Columns.Contains("IsBeoverdueHour") && !string.IsNullOrEmpty(dr["IsBeoverdueHour"].ToString()) && IsSqlComparison(dr["Operat"].ToString()))
                    {
                        // The operator text is inserted as received. IsSqlComparison trims only
                        // for its check, so " >= " passes and keeps its spaces, which SQL ignores.
                        wherestr += " and IsBeoverdueHour " + dr["Operat"].ToString() + " " + SqlNumber(dr["IsBeoverdueHour"].ToString()) + " ";
                    }
                }


                //--添加报修时间--start
                if (Data.Columns.Contains("IncidentDate1") && !string.IsNullOrWhiteSpace(dr["IncidentDate1"].ToString()))
                {
                    // Every date pair forms a half-open range: the first value is inclusive (>=)
                    // and the second exclusive (<). Equal start and end values therefore select
                    // nothing. Blank or whitespace-only values are ignored, and the quoted text is
                    // left to the database to convert.
                    wherestr += " and IncidentDate >= '" + SqlText(dr["IncidentDate1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("IncidentDate2") && !string.IsNullOrWhiteSpace(dr["IncidentDate2"].ToString()))
                {
                    wherestr += " and IncidentDate < '" + SqlText(dr["IncidentDate2"].ToString()) + "'";
                }
                //--添加报修时间--end

                //--预约时间--start
                if (Data.Columns.Contains("ReserveDate1") && !string.IsNullOrWhiteSpace(dr["ReserveDate1"].ToString()))
                {
                    // ReserveDate uses the same half-open range as IncidentDate; either bound may
                    // be given alone.
                    wherestr += " and ReserveDate >= '" + SqlText(dr["ReserveDate1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("ReserveDate2") && !string.IsNullOrWhiteSpace(dr["ReserveDate2"].ToString()))
                {
                    wherestr += " and ReserveDate < '" + SqlText(dr["ReserveDate2"].ToString()) + "'";
                }
                //--预约时间--end

                //--派工时间--开始
                if (Data.Columns.Contains("DispDate1") && !string.IsNullOrWhiteSpace(dr["DispDate1"].ToString()))
                {
                    // DispDate range, with the same inclusive start and exclusive end.
                    wherestr += " and DispDate >= '" + SqlText(dr["DispDate1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("DispDate2") && !string.IsNullOrWhiteSpace(dr["DispDate2"].ToString()))
                {
                    wherestr += " and DispDate < '" + SqlText(dr["DispDate2"].ToString()) + "'";
                }//--派工时间--结束

                //--接收时间--开始
                if (Data.Columns.Contains("ReceivingDate1") && !string.IsNullOrWhiteSpace(dr["ReceivingDate1"].ToString()))
                {
                    // ReceivingDate range, built the same way.
                    wherestr += " and ReceivingDate >= '" + SqlText(dr["ReceivingDate1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("ReceivingDate2") && !string.IsNullOrWhiteSpace(dr["ReceivingDate2"].ToString()))
                {
                    wherestr += " and ReceivingDate < '" + SqlText(dr["ReceivingDate2"].ToString()) + "'";
                }

                //--接收时间--结束

                //--到达日期--开始
                if (Data.Columns.Contains("ArriveData1") && !string.IsNullOrWhiteSpace(dr["ArriveData1"].ToString()))
                {
                    // The field really is named ArriveData, and its request columns are
                    // ArriveData1 and ArriveData2.
                    wherestr += " and ArriveData >= '" + SqlText(dr["ArriveData1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("ArriveData2") && !string.IsNullOrWhiteSpace(dr["ArriveData2"].ToString()))
                {
                    wherestr += " and ArriveData < '" + SqlText(dr["ArriveData2"].ToString()) + "'";
                }

                //--到达日期--结束

                //--主体完工日期--开始
                if (Data.Columns.Contains("MainEndDate1") && !string.IsNullOrWhiteSpace(dr["MainEndDate1"].ToString()))
                {
                    // MainEndDate range, with the same inclusive start and exclusive end.
                    wherestr += " and MainEndDate >= '" + SqlText(dr["MainEndDate1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("MainEndDate2") && !string.IsNullOrWhiteSpace(dr["MainEndDate2"].ToString()))
                {
                    wherestr += " and MainEndDate < '" + SqlText(dr["MainEndDate2"].ToString()) + "'";
                }

                //--主体完工日期--结束

                //--关闭时间--开始
                if (Data.Columns.Contains("CloseTime1") && !string.IsNullOrWhiteSpace(dr["CloseTime1"].ToString()))
                {
                    // CloseTime range. CloseTime is also the column results are sorted by.
                    wherestr += " and CloseTime >= '" + SqlText(dr["CloseTime1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("CloseTime2") && !string.IsNullOrWhiteSpace(dr["CloseTime2"].ToString()))
                {
                    wherestr += " and CloseTime <  '" + SqlText(dr["CloseTime2"].ToString()) + "'";
                }

                //--关闭时间--结束

                //--回复时间--开始
                if (Data.Columns.Contains("ReplyDate1") && !string.IsNullOrWhiteSpace(dr["ReplyDate1"].ToString()))
                {
                    // ReplyDate range. For types 2 to 5 this narrows rows that already have a
                    // ReplyDate. For type 1, rows with a null ReplyDate fail either bound, so any
                    // ReplyDate bound limits type 1 to its ReplyResult 0 branch.
                    wherestr += " and ReplyDate >= '" + SqlText(dr["ReplyDate1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("ReplyDate2") && !string.IsNullOrWhiteSpace(dr["ReplyDate2"].ToString()))
                {
                    wherestr += " and ReplyDate < '" + SqlText(dr["ReplyDate2"].ToString()) + "'";
                }

                //--回复时间--结束

                //--报事员
                if (Data.Columns.Contains("AdmiMan") && !string.IsNullOrEmpty(dr["AdmiMan"].ToString()))
                {
                    // Staff-name filters below are exact matches on AdmiMan, DispMan, DealMan and
                    // CloseMan.
                    wherestr += " and AdmiMan = '" + SqlText(dr["AdmiMan"].ToString()) + "' ";
                }

                //--派工员
                if (Data.Columns.Contains("DispMan") && !string.IsNullOrEmpty(dr["DispMan"].ToString()))
                {
                    wherestr += " and DispMan = '" + SqlText(dr["DispMan"].ToString()) + "' ";
                }

                //--处理人
                if (Data.Columns.Contains("DealMan") && !string.IsNullOrEmpty(dr["DealMan"].ToString()))
                {
                    wherestr += " and DealMan = '" + SqlText(dr["DealMan"].ToString()) + "' ";
                }

                //--关闭人
                if (Data.Columns.Contains("CloseMan") && !string.IsNullOrEmpty(dr["CloseMan"].ToString()))
                {
                    wherestr += " and CloseMan = '" + SqlText(dr["CloseMan"].ToString()) + "' ";
                }
            }
            #endregion 

            #region 权限过滤
            // Added after both branches, so it applies whatever IsMore is. It drops any incident
            // that has a row in Tb_HSPR_IncidentUnnormalClose with the AuditState literal compared
            // here.
            wherestr += string.Format(" and IncidentID not in (select IncidentID from Tb_HSPR_IncidentUnnormalClose where AuditState = '审核中')  ");//表单撤销审核中 查询列表不能看到 
            #endregion

            int TotalCount1 = 0;
            int NoInPageSQLCount1 = 0;
            // page and rows must exist in the row and hold integers. A missing column throws
            // ArgumentException, a DBNull page throws InvalidCastException, and non-numeric text
            // throws FormatException. Results are sorted by CloseTime.
            DataSet DataSource1 = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount1, out NoInPageSQLCount1, wherestr.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), ordertype, isspace, viewstr, OrderId);
            return JSONHelper.ToEasyUiGrid(DataSource1);
        }

        /// <summary>
        /// 查询回访
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string IncidentReplySearchNew(DataTable Data)
        {
            // Filters are built the same way as in IncidentReplySearch. The differences are the
            // CMRIsConsistent filter in the extended branch and the separate query for SearchType
            // "1".
            DataRow dr = Data.Rows[0];
            string wherestr = "  and isnull(IsDelete,0) = 0 and DealState = 1 and IsClose=1  and DrClass=1";
            int isspace = 1;
            string SearchType = "1";
            string viewstr = "view_HSPR_IncidentNewJH_Search_Filter"; //--不可为空
            string OrderId = "IncidentID";//--不可为空
                                          //DrClass 是否为物业投诉  1 是物业投诉  DrClass = 3 不是物业投诉
            string ordertype = "CloseTime";
            #region 查询类型
            // The value chosen here is read again near the end to pick the query path. An absent
            // or empty SearchType keeps "1" and takes the hand-built SELECT.
            if (Data.Columns.Contains("SearchType") && !string.IsNullOrEmpty(dr["SearchType"].ToString()))
            {
                SearchType = dr["SearchType"].ToString();
                switch (SearchType)
                {
                    case "1":
                        wherestr += "  AND (ReplyDate IS  NULL  OR ( ReplyResult = 0 AND ReplyWay ='继续回访')) ";
                        break;
                    case "2":
                        wherestr += "  AND (ReplyDate IS NOT NULL ) AND ReplyResult = 0 AND ReplyWay ='关闭回访'";
                        break;
                    case "3":
                        wherestr += "  AND (ReplyDate IS NOT NULL ) AND (ReplyResult = 1 AND (ServiceQuality = '非常满意' or  ServiceQuality = '满意' )) ";
                        break;
                    case "4":
                        wherestr += "  AND (ReplyDate IS NOT NULL ) AND (ReplyResult = 1 AND  (ServiceQuality = '非常不满意' or ServiceQuality = '不满意'  or ServiceQuality = '一般') ) ";
                        break;
                    case "5":
                        wherestr += "  AND (ReplyDate IS NOT NULL ) AND (ReplyResult = 1 AND ServiceQuality = '无效评价') ";
                        break;

                }
            }
            #endregion

            #region 切换小区
            int LoginCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            if (LoginCommID != 0)
            {
                wherestr += " And CommID = " + LoginCommID + " ";
            }

            string IsTouSu = "";
            string DrFees = "";
            string IncidentSource = "";
            string BigCorpTypeID = "";
            int IsMore = 0;
            if (dr.Table.Columns.Contains("IsMore"))
            {
                IsMore = AppGlobal.StrToInt(dr["IsMore"].ToString());
            }
            // In the short branch the IncidentPlace condition comes last rather than after the
            // source filter; since the conditions are all ANDed, the order does not change the
            // result.
            if (IsMore == 0)
            {

                #region 关闭类型
                if (Data.Columns.Contains("CloseType") && !string.IsNullOrEmpty(dr["CloseType"].ToString()))
                {
                    wherestr += " and CloseType = " + SqlNumber(dr["CloseType"].ToString()) + " ";
                }
                #endregion 

                #region 是否投诉
                if (dr.Table.Columns.Contains("IsTouSu"))
                {
                    IsTouSu = dr["IsTouSu"].ToString();
                }
                if (IsTouSu != "" && IsTouSu != "投诉")
                {
                    wherestr += " and IsTouSu ='" + SqlText(IsTouSu) + "' ";
                }

                #endregion 

                #region 是否有费用
                if (dr.Table.Columns.Contains("DrFees"))
                {
                    DrFees = dr["DrFees"].ToString();
                }
                if (DrFees != "")
                {
                    if (DrFees == "1")//是
                    {
                        wherestr += " and isnull(DueAmount,0) > 0 ";
                    }
                    if (DrFees == "0")//否
                    {
                        wherestr += " and isnull(DueAmount,0) = 0 ";
                    }
                }
                #endregion 

                #region 报事来源
                if (dr.Table.Columns.Contains("IncidentSource"))
                {
                    IncidentSource = dr["IncidentSource"].ToString();
                }
                if (IncidentSource != "" && IncidentSource != "报事来源")
                {
                    wherestr += " and IncidentSource = '" + SqlText(IncidentSource) + "'";
                }
                #endregion 

                #region 责任单位
                if (dr.Table.Columns.Contains("BigCorpTypeID"))
                {
                    BigCorpTypeID = dr["BigCorpTypeID"].ToString();
                }
                if (BigCorpTypeID != "")
                {
                    // Same bracket stripping as in IncidentReplySearch: "[3,5]" becomes "in
                    // (3,5)", and a one-character value throws.
                    wherestr += " and BigCorpTypeID in (" + SqlNumberList(BigCorpTypeID.Substring(1, BigCorpTypeID.Length - 2)) + ") ";
                }
                #endregion 

                #region 报事地点
                wherestr += " and IncidentPlace = '户内'";
                #endregion 
            }
            else
            {
                #region 回复人
                // Substring match on UserName, as in the other method.
                if (Data.Columns.Contains("RoleNames1"))
                {
                    if (!string.IsNullOrEmpty(dr["RoleNames1"].ToString()))
                    {
                        wherestr += " and UserName like '%" + SqlText(dr["RoleNames1"]?.ToString()) + "%'";
                    }

                }
                #endregion 

                #region 责任单位
                if (dr.Table.Columns.Contains("BigCorpTypeID1"))
                {
                    BigCorpTypeID = dr["BigCorpTypeID1"].ToString();
                }
                if (BigCorpTypeID != "")
                {
                    wherestr += " and BigCorpTypeID in (" + SqlNumberList(BigCorpTypeID.Substring(1, BigCorpTypeID.Length - 2)) + ") ";
                }
                #endregion 

                #region 报事来源
                if (dr.Table.Columns.Contains("IncidentSource1"))
                {
                    IncidentSource = dr["IncidentSource1"].ToString();
                }
                if (IncidentSource != "" && IncidentSource != "报事来源")
                {
                    wherestr += " and IncidentSource = '" + SqlText(IncidentSource) + "'";
                }
                #endregion 

                #region 责任单位
                string txtDuty = "";
                if (dr.Table.Columns.Contains("Duty"))
                {
                    txtDuty = dr["Duty"].ToString();
                }
                if (txtDuty != "")
                {
                    wherestr += " and Duty = '" + SqlText(txtDuty) + "'";
                }
                #endregion 

                //--添加报修单号查询
                if (Data.Columns.Contains("IncidentNum") && !string.IsNullOrEmpty(dr["IncidentNum"].ToString()))
                {
                    wherestr += " and IncidentNum = '" + SqlText(dr["IncidentNum"].ToString()) + "' ";
                }

                //--添加协同单查询
                if (Data.Columns.Contains("CoordinateNum") && !string.IsNullOrEmpty(dr["CoordinateNum"].ToString()))
                {
                    wherestr += " and CoordinateNum = '" + SqlText(dr["CoordinateNum"].ToString()) + "' ";
                }
                //--服务质量
                if (Data.Columns.Contains("ServiceQuality") && !string.IsNullOrEmpty(dr["ServiceQuality"].ToString()))
                {
                    wherestr += " and ServiceQuality = '" + SqlText(dr["ServiceQuality"].ToString()) + "' ";
                }

                //--回访人
                if (Data.Columns.Contains("ReplyMan") && !string.IsNullOrEmpty(dr["ReplyMan"].ToString()))
                {
                    wherestr += " and ReplyMan = '" + SqlText(dr["ReplyMan"].ToString()) + "' ";
                }
                //--服务形式
                if (Data.Columns.Contains("hiInfoSource") && !string.IsNullOrEmpty(dr["hiInfoSource"].ToString()))
                {
                    wherestr += " and IncidentMode = '" + SqlText(dr["hiInfoSource"].ToString()) + "' ";
                }


                //--区域位置--区域位置
                if (Data.Columns.Contains("RegionalPlace") && !string.IsNullOrEmpty(dr["RegionalPlace"].ToString()))
                {
                    wherestr += " and RegionalPlace = '" + SqlText(dr["RegionalPlace"].ToString()) + "' ";
                }

                string RegionSNum = "";
                if (dr.Table.Columns.Contains("RegionSNum"))
                {
                    RegionSNum = dr["RegionSNum"].ToString();
                }
                if (RegionSNum != "")
                {
                    wherestr += " and RegionSNum='" + SqlText(RegionSNum) + "'";
                }
                string BuildSNum = "";
                if (dr.Table.Columns.Contains("BuildSNum"))
                {
                    BuildSNum = dr["BuildSNum"].ToString();
                }
                if (BuildSNum != "" && BuildSNum != "全部")
                {
                    wherestr += " and BuildSNum='" + SqlText(BuildSNum) + "'";
                }
                //--门牌
                if (Data.Columns.Contains("RoomID") && !string.IsNullOrEmpty(dr["RoomID"].ToString()))
                {
                    wherestr += " and RoomID = '" + SqlText(dr["RoomID"].ToString()) + "' ";
                }
                //--客户
                if (Data.Columns.Contains("CustID") && !string.IsNullOrEmpty(dr["CustID"].ToString()))
                {
                    wherestr += " and CustID = '" + SqlText(dr["CustID"].ToString()) + "' ";
                }
                //--业主电话
                if (Data.Columns.Contains("Phone") && !string.IsNullOrEmpty(dr["Phone"].ToString()))
                {
                    wherestr += " and Phone = '" + SqlText(dr["Phone"].ToString()) + "' ";
                }
                //--是否超期
                if (Data.Columns.Contains("IsBeoverdue") && !string.IsNullOrEmpty(dr["IsBeoverdue"].ToString()))
                {
                    wherestr += " and IsBeoverdue = " + SqlNumber(dr["IsBeoverdue"].ToString()) + " ";
                }
                //--逾期原因
                if (Data.Columns.Contains("OverdueReason") && !string.IsNullOrEmpty(dr["OverdueReason"].ToString()))
                {
                    wherestr += " and OverdueReason = '" + SqlText(dr["OverdueReason"].ToString()) + "' ";
                }
                //--逾期时长
                if (Data.Columns.Contains("Operat") && !string.IsNullOrEmpty(dr["Operat"].ToString()))
                {
                    if (Data.Columns.Contains("IsBeoverdueHour") && !string.IsNullOrEmpty(dr["IsBeoverdueHour"].ToString()) && IsSqlComparison(dr["Operat"].ToString()))
                    {
                        // Same operator whitelist and numeric check as in IncidentReplySearch; the
                        // operator text is inserted as received.
                        wherestr += " and IsBeoverdueHour " + dr["Operat"].ToString() + " " + SqlNumber(dr["IsBeoverdueHour"].ToString()) + " ";
                    }
                }


                //--添加报修时间--start
                if (Data.Columns.Contains("IncidentDate1") && !string.IsNullOrWhiteSpace(dr["IncidentDate1"].ToString()))
                {
                    // Same half-open date ranges as the other method: inclusive start, exclusive
                    // end, and blank values ignored.
                    wherestr += " and IncidentDate >= '" + SqlText(dr["IncidentDate1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("IncidentDate2") && !string.IsNullOrWhiteSpace(dr["IncidentDate2"].ToString()))
                {
                    wherestr += " and IncidentDate < '" + SqlText(dr["IncidentDate2"].ToString()) + "'";
                }
                //--添加报修时间--end

                //--预约时间--start
                if (Data.Columns.Contains("ReserveDate1") && !string.IsNullOrWhiteSpace(dr["ReserveDate1"].ToString()))
                {
                    wherestr += " and ReserveDate >= '" + SqlText(dr["ReserveDate1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("ReserveDate2") && !string.IsNullOrWhiteSpace(dr["ReserveDate2"].ToString()))
                {
                    wherestr += " and ReserveDate < '" + SqlText(dr["ReserveDate2"].ToString()) + "'";
                }
                //--预约时间--end

                //--派工时间--开始
                if (Data.Columns.Contains("DispDate1") && !string.IsNullOrWhiteSpace(dr["DispDate1"].ToString()))
                {
                    wherestr += " and DispDate >= '" + SqlText(dr["DispDate1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("DispDate2") && !string.IsNullOrWhiteSpace(dr["DispDate2"].ToString()))
                {
                    wherestr += " and DispDate < '" + SqlText(dr["DispDate2"].ToString()) + "'";
                }//--派工时间--结束

                //--接收时间--开始
                if (Data.Columns.Contains("ReceivingDate1") && !string.IsNullOrWhiteSpace(dr["ReceivingDate1"].ToString()))
                {
                    wherestr += " and ReceivingDate >= '" + SqlText(dr["ReceivingDate1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("ReceivingDate2") && !string.IsNullOrWhiteSpace(dr["ReceivingDate2"].ToString()))
                {
                    wherestr += " and ReceivingDate < '" + SqlText(dr["ReceivingDate2"].ToString()) + "'";
                }

                //--接收时间--结束

                //--到达日期--开始
                if (Data.Columns.Contains("ArriveData1") && !string.IsNullOrWhiteSpace(dr["ArriveData1"].ToString()))
                {
                    wherestr += " and ArriveData >= '" + SqlText(dr["ArriveData1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("ArriveData2") && !string.IsNullOrWhiteSpace(dr["ArriveData2"].ToString()))
                {
                    wherestr += " and ArriveData < '" + SqlText(dr["ArriveData2"].ToString()) + "'";
                }

                //--到达日期--结束

                //--主体完工日期--开始
                if (Data.Columns.Contains("MainEndDate1") && !string.IsNullOrWhiteSpace(dr["MainEndDate1"].ToString()))
                {
                    wherestr += " and MainEndDate >= '" + SqlText(dr["MainEndDate1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("MainEndDate2") && !string.IsNullOrWhiteSpace(dr["MainEndDate2"].ToString()))
                {
                    wherestr += " and MainEndDate < '" + SqlText(dr["MainEndDate2"].ToString()) + "'";
                }

                //--主体完工日期--结束

                //--关闭时间--开始
                if (Data.Columns.Contains("CloseTime1") && !string.IsNullOrWhiteSpace(dr["CloseTime1"].ToString()))
                {
                    wherestr += " and CloseTime >= '" + SqlText(dr["CloseTime1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("CloseTime2") && !string.IsNullOrWhiteSpace(dr["CloseTime2"].ToString()))
                {
                    wherestr += " and CloseTime <  '" + SqlText(dr["CloseTime2"].ToString()) + "'";
                }

                //--关闭时间--结束

                //--回复时间--开始
                if (Data.Columns.Contains("ReplyDate1") && !string.IsNullOrWhiteSpace(dr["ReplyDate1"].ToString()))
                {
                    wherestr += " and ReplyDate >= '" + SqlText(dr["ReplyDate1"].ToString()) + "'";
                }

                if (Data.Columns.Contains("ReplyDate2") && !string.IsNullOrWhiteSpace(dr["ReplyDate2"].ToString()))
                {
                    wherestr += " and ReplyDate < '" + SqlText(dr["ReplyDate2"].ToString()) + "'";
                }

                //--回复时间--结束

                //--报事员
                if (Data.Columns.Contains("AdmiMan") && !string.IsNullOrEmpty(dr["AdmiMan"].ToString()))
                {
                    wherestr += " and AdmiMan = '" + SqlText(dr["AdmiMan"].ToString()) + "' ";
                }

                //--派工员
                if (Data.Columns.Contains("DispMan") && !string.IsNullOrEmpty(dr["DispMan"].ToString()))
                {
                    wherestr += " and DispMan = '" + SqlText(dr["DispMan"].ToString()) + "' ";
                }

                //--处理人
                if (Data.Columns.Contains("DealMan") && !string.IsNullOrEmpty(dr["DealMan"].ToString()))
                {
                    wherestr += " and DealMan = '" + SqlText(dr["DealMan"].ToString()) + "' ";
                }

                //--关闭人
                if (Data.Columns.Contains("CloseMan") && !string.IsNullOrEmpty(dr["CloseMan"].ToString()))
                {
                    wherestr += " and CloseMan = '" + SqlText(dr["CloseMan"].ToString()) + "' ";
                }

                // Maps the request value to a condition. "1" and "2" select that exact value, "12"
                // selects either, and "3" selects 0. Any other non-empty value leaves
                // cmrConsistent empty, so nothing is appended.
                if (Data.Columns.Contains("CMRIsConsistent") && !string.IsNullOrEmpty(dr["CMRIsConsistent"].ToString()))
                {
                    string cmrConsistent = string.Empty;
                    switch (dr["CMRIsConsistent"].ToString())
                    {
                        case "1":
                            cmrConsistent = " and isnull(CMRIsConsistent,0) = 1 ";
                            break;
                        case "2":
                            cmrConsistent = " and isnull(CMRIsConsistent,0) = 2 ";
                            break;
                        case "12":
                            cmrConsistent = " and isnull(CMRIsConsistent,0) in (1,2) ";
                            break;
                        case "3":
                            // Because of isnull, "3" also matches rows whose CMRIsConsistent is
                            // null, not only rows that store 0.
                            cmrConsistent = " and isnull(CMRIsConsistent,0) = 0";
                            break;
                        default:
                            break;
                    }

                    // Appending the empty string in the default case leaves the filter unchanged.
                    wherestr += cmrConsistent;
                }
            }
            #endregion 

            DateTime yesterday = DateTime.Now.AddDays(-1);
            string sql = string.Empty;
            // Taken whenever SearchType is "1", including when the row gave none. In that case the
            // exclusion added further down is never reached, so the outer query repeats it.
            if (SearchType.Equals("1"))
            {
                // The view is wrapped in a derived table that adds a constant Temporary column of
                // 'No' to every row. WHERE 1=1 lets the " and"-prefixed fragment follow directly,
                // and the outer WHERE holds the unnormal-close exclusion.
                sql = string.Format(@" SELECT * FROM (
                    SELECT *,'No' as Temporary FROM View_HSPR_IncidentNewJH_Search_Filter AS A
                    WHERE 1=1  {0}
                    ) AS ReplySearchShow  where 1=1 and IncidentID not in (select IncidentID from Tb_HSPR_IncidentUnnormalClose where AuditState = '审核中') ", wherestr);
                int TotalCount = 0;
                int NoInPageSQLCount = 0;
                // GetDefinitionList receives the complete SELECT instead of a view name and where
                // fragment, with the same paging, CloseTime sort, isspace and key column as the
                // view path.
                DataSet DataSource = BaseGetData.GetDefinitionList(Bp.LoginSQLConnStr, out TotalCount, out NoInPageSQLCount, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), ordertype, isspace, sql, OrderId);
                return JSONHelper.ToEasyUiGrid(DataSource);
            }

            #region 权限过滤
            // Reached only for SearchType values other than "1", where the view query needs the
            // exclusion inside its own fragment.
            wherestr += string.Format(" and IncidentID not in (select IncidentID from Tb_HSPR_IncidentUnnormalClose where AuditState = '审核中')  ");//表单撤销审核中 查询列表不能看到 
            #endregion

            int TotalCount1 = 0;
            int NoInPageSQLCount1 = 0;
            // Same call as in IncidentReplySearch. page and rows must be present and numeric, or
            // the conversion throws.
            DataSet DataSource1 = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount1, out NoInPageSQLCount1, wherestr.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), ordertype, isspace, viewstr, OrderId);
            return JSONHelper.ToEasyUiGrid(DataSource1);
        }

        /// <summary>
        /// 回访提醒！！！
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string IncidentReminders(DataTable Data)
        {
            // Only the first row is read; an empty table throws here, as in the search methods.
            DataRow dr = Data.Rows[0];
            //分页处理
            int page = 1;
            // Paging defaults to page 1 with 20 rows when the columns are missing or empty. A
            // non-numeric value still throws FormatException from Convert.ToInt32.
            int rows = 20;
            if (dr.Table.Columns.Contains("page") && !string.IsNullOrEmpty(dr["page"].ToString()))
            {
                page = Convert.ToInt32(dr["page"].ToString());
            }
            if (dr.Table.Columns.Contains("rows") && !string.IsNullOrEmpty(dr["rows"].ToString()))
            {
                rows = Convert.ToInt32(dr["rows"].ToString());
            }
            string Condition = "";
            // If the IncidentID column is missing, Condition stays empty and SqlNumber turns it
            // into "NULL". The condition becomes "IncidentID = NULL", which matches no row under
            // SQL's usual null comparison, so an empty page comes back.
            if (dr.Table.Columns.Contains("IncidentID"))
            {
                Condition = dr["IncidentID"].ToString();
            }
            // Here IsDelete must equal 0 directly, without isnull, so reminder rows with a null
            // IsDelete are not returned, unlike the incident searches.
            string addrTotalCondition = "  and IncidentID = " + SqlNumber(Condition) + " and IsDelete = 0 ";
            int TotalCount = 0;
            int NoInPageSQLCount = 0;
            // Queries the Tb_HSPR_IncidentRemindersInfo table by name instead of a view, sorted by
            // RemindersDate with InfoID as the key column and 0 as the isspace argument.
            DataSet DataSource = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount, out NoInPageSQLCount, addrTotalCondition.ToString(), page, rows, "RemindersDate", 0, "Tb_HSPR_IncidentRemindersInfo", "InfoID");
            return JSONHelper.ToEasyUiGrid(DataSource);
        }

        /// <summary>
        /// SQL 字符串常量转义
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value stays one literal once the caller wraps it
            // in quotes; for example, O'Brien becomes O''Brien. The result carries no quotes of
            // its own, and null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// SQL 数值校验，非数值返回 NULL
        /// </summary>
        private static string SqlNumber(string value)
        {
            // The text is trimmed first, then parsed allowing only a leading sign and a decimal
            // point in invariant culture, so "." is the only decimal separator. For example, "
            // -12.5 " returns "-12.5", while "1,000", "1e3" and "" all return "NULL".
            string text = value == null ? "" : value.Trim();
            decimal number;
            if (decimal.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                // The trimmed input text is returned, not the parsed decimal, so "007" stays "007"
                // in the SQL.
                return text;
            }
            // Also reached when the digits exceed decimal's range, since TryParse then fails. A
            // 30-digit number therefore becomes NULL rather than throwing.
            return "NULL";
        }

        /// <summary>
        /// SQL 逗号分隔数值列表校验，逐项处理
        /// </summary>
        private static string SqlNumberList(string value)
        {
            // Splits on commas and checks each item separately. For example, "3, 5" becomes "3,5"
            // because each item is trimmed, "3,,5" becomes "3,NULL,5", and null or empty input
            // becomes "NULL".
            return string.Join(",", (value ?? "").Split(',').Select(s => SqlNumber(s)));
        }

        /// <summary>
        /// 是否为合法的比较运算符
        /// </summary>
        private static bool IsSqlComparison(string value)
        {
            // Trims before comparing, then accepts exactly seven operators: =, >, <, >=, <=, <>
            // and !=. A null or any other text returns false, so the caller adds no condition.
            switch (value == null ? "" : value.Trim())
            {
                case "=":
                case ">":
                case "<":
                case ">=":
                case "<=":
                case "<>":
                case "!=":
                    return true;
                default:
                    return false;
            }
        }
    }
}
