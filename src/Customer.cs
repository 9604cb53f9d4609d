/*
 * Handles customer-management requests: Operate takes an operation name and a DataTable, reads
 * only its first row, and either builds a SQL filter inline or hands the row to a private helper.
 * Most search paths add "and ..." conditions to a StringBuilder. They pass that fragment to
 * BaseGetData.GetList along with the page, the rows per page, a sort column, a sort flag, a view
 * name and a key column, then turn the returned DataSet into EasyUI grid JSON. The write paths
 * cover access cards, customer types and household deletion. They use stored procedures,
 * TWBusinRule calls or SQL strings, and return an Id, "true"/"false" or a message. The class has
 * no fields of its own; every path reads values such as LoginCommID, LoginUserCode and the
 * connection strings from Bp.
 */
using System;
using System.Collections.Generic;
using System.Web;
using BLL;
using HM.Model;
using HM.Model.HSPR;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using BusinessRule;
using Newtonsoft.Json;
using DBComTables.House;
using DBComTables.SYS;
using HM.DBUtility;
using System.IO;
using System.Globalization;
using System.Linq;
using Dapper;

namespace Libraries
{
    /// <summary>
    /// 客户管理
    /// </summary>
    public class Customer : PubInfo
    {
        /// <summary>
        /// Only Data.Rows[0] is read, so an empty table throws here before any case runs. An OpType
        /// that no case matches reaches default and returns the empty string. Most search cases
        /// also need "page" and "rows" columns holding integers, because Convert.ToInt32 is applied
        /// to them without a column check.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string strResult = "";
            DataSet CMDS = new DataSet();
            DataRow CMDR = Data.Rows[0];
            StringBuilder SQLEx = new StringBuilder("");
            int PageCount, RowCount;
            string TableName = "";

            // Key column passed to GetList by the customer searches over
            // view_HSPR_Customer_LiveFilter and view_HSPR_Customer_Filter; the other cases pass
            // their own key literal.
            string IDField = "CustID";

            #region EasyUI 查询方法
            switch (OpType)
            {
                #region 客户信息修改记录查询
                case "searchchangeLog":
                    #region 查询条件
                    // Each search case starts from a fresh builder. Every condition is written as
                    // an "and" clause, and the finished fragment reaches GetList as a single
                    // string.
                    SQLEx = new StringBuilder("");
                    SQLEx.Append("  and CommID = " + Bp.LoginCommID);

                    // Optional filters share one test: the column must exist and its value must be
                    // non-empty. DataRow's indexer returns DBNull.Value rather than null, so the
                    // != null part does not reject a missing value. The != "" part does, because
                    // DBNull converts to an empty string.
                    if (Data.Columns.Contains("LogType") && CMDR["LogType"] != null && CMDR["LogType"].ToString() != "")
                    {
                        SQLEx.Append(" and LogType  like '%" + CMDR["LogType"].ToString().ChkStr() + "%'");
                    }
                    if (Data.Columns.Contains("LogMemo") && CMDR["LogMemo"] != null && CMDR["LogMemo"].ToString() != "")
                    {
                        SQLEx.Append(" and LogMemo  like '%" + CMDR["LogMemo"].ToString().ChkStr() + "%'");
                    }
                    if (Data.Columns.Contains("CustomerStartDate") && CMDR["CustomerStartDate"] != null && CMDR["CustomerStartDate"].ToString() != "")
                    {
                        // Date bounds go in as quoted text with single quotes doubled. Both ends
                        // are inclusive, and SQL Server decides how the text compares with
                        // LogTime.
                        SQLEx.Append(" and LogTime>='" + CMDR["CustomerStartDate"].ToString().Replace("'", "''") + "'");
                    }
                    if (Data.Columns.Contains("CustomerEndDate") && CMDR["CustomerEndDate"] != null && CMDR["CustomerEndDate"].ToString() != "")
                    {
                        SQLEx.Append(" and LogTime<='" + CMDR["CustomerEndDate"].ToString().Replace("'", "''") + "'");
                    }
                    TableName = "View_HSPR_Customer_Log";
                    #endregion
                    // Reads through ContionString_Burst_Charge_Read, sorted by LogTime with sort
                    // flag 1 and keyed on IID.
                    CMDS = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "LogTime", 1, TableName, "IID");
                    strResult = JSONHelper.ToEasyUiGrid(CMDS);
                    break;
                #endregion
                #region 客户姓名修改记录查询
                case "searchchangename":
                    #region 查询条件
                    SQLEx = new StringBuilder("");
                    SQLEx.Append("  and CommID = " + Bp.LoginCommID);

                    if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
                    {
                        // One search term is matched against both CustName and NewCustName, so a
                        // customer is found by either the old or the new name.
                        SQLEx.Append(" and (CustName  like '%" + CMDR["CustName"].ToString().ChkStr() + "%' or NewCustName like '%" + CMDR["CustName"].ToString().ChkStr() + "%')");
                    }
                    TableName = "view_HSPR_CustomerChangeName_Filter";
                    #endregion
                    CMDS = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "ChangeID", 1, TableName, "ChangeID");
                    strResult = JSONHelper.ToEasyUiGrid(CMDS);
                    break;
                #endregion
                #region 客户姓名修改记录查询1
                case "searchchangename1":
                    #region 查询条件
                    SQLEx = new StringBuilder("");
                    if (Data.Columns.Contains("CustID") && CMDR["CustID"] != null && CMDR["CustID"].ToString() != "")
                    {
                        // CustID passes through StrToLong and back to text, so only the numeric
                        // value reaches the SQL. Unlike the previous case, no CommID condition is
                        // added and LoginSQLConnStr is used.
                        SQLEx.Append(" and CustID  =" + CMDR["CustID"].ToString().StrToLong().ToString());
                    }
                    TableName = "view_HSPR_CustomerChangeName_Filter";
                    #endregion
                    CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "ChangeID", 1, TableName, "ChangeID");
                    strResult = JSONHelper.ToEasyUiGrid(CMDS);
                    break;
                #endregion
                #region 客户查询
                case "searchcustomer":
                    #region 查询条件
                    SQLEx = new StringBuilder("");
                    // Limits the search to the current community and undeleted rows whose
                    // LiveType1 equals TypeRule.TWLiveType.Owner.
                    SQLEx.Append("  and CommID = " + Bp.LoginCommID + " and IsDelete = 0 ");
                    SQLEx.Append("  and LiveType1 = " + TypeRule.TWLiveType.Owner.ToString());
                    if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
                    {
                        SQLEx.Append(" and CustName  like '%" + CMDR["CustName"].ToString().ChkStr() + "%'");
                    }
                    if (Data.Columns.Contains("RoomSigns") && CMDR["RoomSigns"] != null && CMDR["RoomSigns"].ToString() != "")
                    {
                        SQLEx.Append(" and RoomSigns like '%" + CMDR["RoomSigns"].ToString().ChkStr().ToWildcard() + "%'");
                    }
                    if (Data.Columns.Contains("RoomNames") && CMDR["RoomNames"] != null && CMDR["RoomNames"].ToString() != "")
                    {
                        SQLEx.Append(" and NewRoomNames like '%" + CMDR["RoomNames"].ToString().ChkStr().ToWildcard() + "%'");
                    }
                    if (Data.Columns.Contains("MobilePhone") && CMDR["MobilePhone"] != null && CMDR["MobilePhone"].ToString() != "")
                    {
                        SQLEx.Append(" and MobilePhone like '%" + CMDR["MobilePhone"].ToString().ChkStr().ToWildcard() + "%'");
                    }
                    if (Data.Columns.Contains("PaperCode") && CMDR["PaperCode"] != null && CMDR["PaperCode"].ToString() != "")
                    {
                        // PaperCode is matched as a prefix (no leading %), while the name, room
                        // and phone filters match anywhere in the value.
                        SQLEx.Append(" and PaperCode like '" + CMDR["PaperCode"].ToString().ChkStr().ToWildcard() + "%'");
                    }
                    if (Data.Columns.Contains("SupplierType") && CMDR["SupplierType"] != null && CMDR["SupplierType"].ToString() != "") SQLEx.Append(" and SupplierType ='" + CMDR["SupplierType"].ToString().ChkStr() + "' ");
                    TableName = "view_HSPR_Customer_LiveFilter";
                    #endregion
                    // Sorted by CustID with flag 0 and keyed on IDField.
                    CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "CustID", 0, TableName, IDField);
                    strResult = JSONHelper.ToEasyUiGrid(CMDS);
                    break;
                #endregion
                #region 首页独栋客户搜索框（viewcustomerlivefilter由于方式已自动产生，所以此模块设置为searchcustomerlivefilter）
                // The next three cases delegate to helpers further down, which read the same first
                // row themselves.
                case "searchcustomerlivefilter":
                    strResult = SearchCustomerLiveFilter(Data);
                    break;
                #endregion
                #region 修改客户类型
                case "SaveCustType":
                    strResult = SaveCustType(Data);
                    break;
                #endregion
                #region 修改客户类型By房号
                case "SaveCustTypeByRoom":
                    strResult = SaveCustTypeByRoom(Data);
                    break;
                #endregion
                #region 客户选房后搜索框
                case "searchcustomerlive":
                    #region 查询条件
                    SQLEx = new StringBuilder("");
                    // CustID is read without a column check, so a request without it throws. Only
                    // undeleted owner links are listed, paged on LiveID and sorted by CustID and
                    // then RoomID.
                    SQLEx.Append(" and IsDelLive = 0 and CustID = " + CMDR["CustID"].ToString().StrToLong().ToString() + " and LiveType = " + TypeRule.TWLiveType.Owner.ToString() + " ");
                    if (Data.Columns.Contains("RoomSign") && CMDR["RoomSign"] != null && CMDR["RoomSign"].ToString() != "")
                    {
                        SQLEx.Append(" and RoomSign like '%" + CMDR["RoomSign"].ToString().ChkStr().ToWildcard() + "%'");
                    }
                    if (Data.Columns.Contains("RoomName") && CMDR["RoomName"] != null && CMDR["RoomName"].ToString() != "")
                    {
                        SQLEx.Append(" and RoomName like '%" + CMDR["RoomName"].ToString().ChkStr().ToWildcard() + "%'");
                    }
                    TableName = "view_HSPR_CustomerLive_Filter";
                    #endregion
                    CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "CustID,RoomID", 0, TableName, "LiveID");
                    strResult = JSONHelper.ToEasyUiGrid(CMDS);
                    break;
                #endregion
                #region 常住客户查询
                case "searchcustomerlive1":
                    #region 查询条件
                    SQLEx = new StringBuilder("");
                    SQLEx.Append("  and CommID = " + Bp.LoginCommID + " and IsDelete = 0 ");
                    // ChkIsUsual works as a switch. Any non-empty value selects IsUsual = 1, while
                    // a missing or empty value selects rows whose IsUsual is 0 or NULL, so exactly
                    // one of the two conditions is always added.
                    if (Data.Columns.Contains("ChkIsUsual") && CMDR["ChkIsUsual"] != null && CMDR["ChkIsUsual"].ToString() != "")
                    {
                        SQLEx.Append(" and IsUsual = 1 ");
                    }
                    else
                    {
                        SQLEx.Append(" and isnull(IsUsual,0) = 0 ");
                    }
                    if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
                    {
                        SQLEx.Append(" and CustName  like '%" + CMDR["CustName"].ToString().ChkStr() + "%'");
                    }
                    if (Data.Columns.Contains("RoomSigns") && CMDR["RoomSigns"] != null && CMDR["RoomSigns"].ToString() != "")
                    {
                        SQLEx.Append(" and RoomSigns  like '%" + CMDR["RoomSigns"].ToString().ChkStr().ToWildcard() + "%'");
                    }

                    //独栋客户
                    if (Data.Columns.Contains("UnCustID") && CMDR["UnCustID"] != null && CMDR["UnCustID"].ToString() != "")
                    {
                        // UnCustID is converted to nvarchar inside SQL so that the trimmed input
                        // can match any part of the number.
                        SQLEx.Append(" And Convert(nvarchar(50),UnCustID) like '%" + CMDR["UnCustID"].ToString().Trim().ChkStr().ToWildcard() + "%'");
                    }
                    if (Data.Columns.Contains("InquireAccount") && CMDR["InquireAccount"] != null && CMDR["InquireAccount"].ToString() != "")
                    {
                        SQLEx.Append(" And InquireAccount like '%" + CMDR["InquireAccount"].ToString().Trim().ChkStr().ToWildcard() + "%'");
                    }
                    // The finished filter is stored in LoginExcelSQL on a new BasePage instance
                    // before the query runs; several later searches repeat this step.
                    new BasePage().LoginExcelSQL = SQLEx.ToString();
                    TableName = "view_HSPR_Customer_LiveFilter";

                    #endregion
                    // Unlike the other customer searches here, this one reads through
                    // ContionString_Burst_Charge_Read.
                    CMDS = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "CustID", 0, TableName, IDField);
                    strResult = JSONHelper.ToEasyUiGrid(CMDS);
                    break;
                #endregion
                #region 常住客户房号查询
                case "searchcustomerliveroom":
                    TbHSPRCustomerLive cl = new TbHSPRCustomerLive();

                    // CustID goes through ChkStr, unquoted, into the SQLEx property of the model.
                    // HSPR_CustomerLive_Base_Filter returns the whole table, which is converted
                    // without paging.
                    cl.SQLEx = " and CustID = " + CMDR["CustID"].ToString().ChkStr() + " ";
                    DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CustomerLive_Base_Filter(ref cl);
                    strResult = JSONHelper.DataTableToEasyUiJson(dt);
                    break;
                #endregion
                #region 家庭成员编辑
                case "GetModelByIDHouseHold":
                    StringBuilder sql = new StringBuilder();
                    // Fetches one household row by HoldID. Rows[0] throws when no row matches, so
                    // the caller must send an existing ID.
                    sql.Append(string.Format("select * from view_HSPR_Household_Filter where HoldID='{0}'", CMDR["ID"].ToString().Replace("'", "''")));
                    DbHelperSQLP DbHouseHold = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString());
                    strResult = JSONHelper.ToJsonRow(DbHouseHold.Query(sql.ToString()).Tables[0].Rows[0]);
                    break;
                #endregion
                #region 装修配对器编辑
                case "GetModelByIDRenoKeys":
                    StringBuilder sql1 = new StringBuilder();
                    // Same pattern for a reno key: the whole matching row is returned as one JSON
                    // object, and no match throws on Rows[0].
                    sql1.Append(string.Format("select * from View_Tb_HSPR_RenoKeys_Filter where KeyId='{0}'", CMDR["ID"].ToString().Replace("'", "''")));
                    DbHelperSQLP DbRenoKeys = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString());
                    strResult = JSONHelper.ToJsonRow(DbRenoKeys.Query(sql1.ToString()).Tables[0].Rows[0]);
                    break;
                #endregion
                #region 家庭成员查询
                case "searchhousehold":
                    #region 查询条件
                    SQLEx = new StringBuilder("");
                    // Active members are those whose DeleteReasons and DeleteUser are both empty
                    // or NULL; this search uses no IsDelete column.
                    SQLEx.Append("  and CommID = " + Bp.LoginCommID + " and  isnull(DeleteReasons,'') = '' and isnull(DeleteUser,'')='' ");
                    if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
                    {
                        SQLEx.Append(" and CustName like '%" + CMDR["CustName"].ToString().ChkStr().ToWildcard() + "%'");
                    }
                    if (Data.Columns.Contains("yzRoomSign") && CMDR["yzRoomSign"] != null && CMDR["yzRoomSign"].ToString() != "")
                    {
                        SQLEx.Append(" and yzRoomSign like '%" + CMDR["yzRoomSign"].ToString().ChkStr().ToWildcard() + "%'");
                    }
                    if (Data.Columns.Contains("MemberName") && CMDR["MemberName"] != null && CMDR["MemberName"].ToString() != "")
                    {
                        SQLEx.Append(" and MemberName like '%" + CMDR["MemberName"].ToString().ChkStr().ToWildcard() + "%'");
                    }
                    if (Data.Columns.Contains("CPaperCode") && CMDR["CPaperCode"] != null && CMDR["CPaperCode"].ToString() != "")
                    {
                        SQLEx.Append(" and PaperCode like '%" + CMDR["CPaperCode"].ToString().ChkStr().ToWildcard() + "%'");
                    }
                    
                    #region 门禁卡管理搜索
                    if (Data.Columns.Contains("IsCardIssuing") && CMDR["IsCardIssuing"] != null && CMDR["IsCardIssuing"].ToString() != "")
                    {
                        // Each card filter is a separate subquery on Tb_HSPR_CustCard. When
                        // several are given, a member only needs some card matching each one, so
                        // the matches can come from different cards.
                        SQLEx.Append(" and HoldID IN(SELECT HoldID FROM Tb_HSPR_CustCard WHERE IsCardIssuing='" + CMDR["IsCardIssuing"].ToString().Replace("'", "''") + "')");
                    }
                    if (Data.Columns.Contains("CardState") && CMDR["CardState"] != null && CMDR["CardState"].ToString() != "")
                    {
                        SQLEx.Append(" and HoldID IN(SELECT HoldID FROM Tb_HSPR_CustCard WHERE CardState='" + CMDR["CardState"].ToString().Replace("'", "''") + "')");
                    }
                    if (Data.Columns.Contains("CardNum") && CMDR["CardNum"] != null && CMDR["CardNum"].ToString() != "")
                    {
                        SQLEx.Append(" and HoldID IN(SELECT HoldID FROM Tb_HSPR_CustCard WHERE CardNum='" + CMDR["CardNum"].ToString().Replace("'", "''") + "')");
                    }
                    #endregion

                    if (Data.Columns.Contains("SearchIsLock") && CMDR["SearchIsLock"] != null && CMDR["SearchIsLock"].ToString() != "")
                    {
                        // Only "0" and "1" are recognised: "0" also admits NULL, and any other
                        // value adds no lock condition.
                        if (CMDR["SearchIsLock"].ToString() == "0")
                        {
                            SQLEx.Append(" and (IsLock=0 or IsLock is null)");
                        }
                        else if (CMDR["SearchIsLock"].ToString() == "1")
                        {
                            SQLEx.Append(" and IsLock=1 ");
                        }

                    }
                    TableName = "view_HSPR_Household_Filter";
                    #endregion
                    // Sorted by DictionaryOrderId with flag 1 and keyed on HoldID.
                    CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "DictionaryOrderId", 1, TableName, "HoldID");
                    strResult = JSONHelper.ToEasyUiGrid(CMDS);
                    break;
                #endregion
                #region 家庭成员删除
                case "deletehousehold":
                    // The delete arguments are read without column checks, so HoldID,
                    // DeleteHouseHoldReasons, DeleteHouseHoldBackTime and DeleteHouseHoldBackUser
                    // must all be present.
                    new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Household_Base_Delete(CMDR["HoldID"].ToString().StrToLong(), CMDR["DeleteHouseHoldReasons"].ToString(), CMDR["DeleteHouseHoldBackTime"].ToString(), CMDR["DeleteHouseHoldBackUser"].ToString());
                    // The view is queried after the delete call. The image file is handled only
                    // when this query still returns a row, whose Household_Head supplies the path.
                    DataTable dtHouseholdFilter = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query("SELECT * FROM view_HSPR_Household_Filter WHERE HoldID='" + CMDR["HoldID"].ToString().Replace("'", "''") + "'").Tables[0];
                    // The log entry is written only when both MemberName and CustID are sent; any
                    // failure inside SaveCustomerLog is swallowed there.
                    if (CMDR.Table.Columns.Contains("MemberName") && CMDR.Table.Columns.Contains("CustID"))
                        SaveCustomerLog("家庭成员登记", "删除　[" + CMDR["MemberName"].ToString() + "]　家庭成员信息,删除原因:[" + CMDR["DeleteHouseHoldReasons"].ToString() + "]", CMDR["CustID"].ToString());

                    if (dtHouseholdFilter.Rows.Count > 0)
                    {
                        try
                        {
                            string strImagePath = "";

                            // The stored path loses its first two characters and its slashes
                            // become backslashes. For example, ~/Upload/a.jpg becomes
                            // Upload\a.jpg, which is then appended to the physical path of the
                            // application root and URL-decoded. A value shorter than two
                            // characters makes Substring throw into the catch.
                            strImagePath = HttpContext.Current.Server.UrlDecode(HttpContext.Current.Server.MapPath(HttpContext.Current.Request.ApplicationPath) + dtHouseholdFilter.Rows[0]["Household_Head"].ToString().Substring(2).Replace("/", "\\"));

                            if (File.Exists(strImagePath))
                            {
                                File.Delete(strImagePath);
                            }
                        }
                        catch
                        {
                            strResult = "false";
                        }
                    }
                    strResult = "true";
                    break;
                #endregion
                #region 预登记客户查询
                case "searchtempcustomer":
                    #region 查询条件
                    SQLEx = new StringBuilder("");
                    // Pre-registered customers: the current community, undeleted rows, and
                    // LiveType3 equal to TypeRule.TWLiveType.OTher.
                    SQLEx.Append(" and IsDelete = 0 and CommID = " + Bp.LoginCommID);
                    if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
                    {
                        SQLEx.Append(" and CustName  like '%" + CMDR["CustName"].ToString().ChkStr() + "%'");
                    }
                    if (Data.Columns.Contains("PaperCode") && CMDR["PaperCode"] != null && CMDR["PaperCode"].ToString() != "")
                    {
                        SQLEx.Append(" and PaperCode  like '" + CMDR["PaperCode"].ToString().ChkStr() + "%'");
                    }
                    //预登记的人员类型是=3
                    SQLEx.Append(" and LiveType3 = " + TypeRule.TWLiveType.OTher.ToString().ChkStr() + " ");

                    // Matches a former name through Tb_HSPR_CustomerChangeName, so renamed
                    // customers are still found by their old name.
                    if (Data.Columns.Contains("OldCustName") && CMDR["OldCustName"] != null && CMDR["OldCustName"].ToString() != "")
                    {
                        SQLEx.Append(" AND CustID IN (SELECT CustID FROM Tb_HSPR_CustomerChangeName WHERE CustName LIKE '%" + CMDR["OldCustName"].ToString().Replace("'", "''") + "%')");
                    }
                    if (Data.Columns.Contains("SupplierType") && CMDR["SupplierType"] != null && CMDR["SupplierType"].ToString() != "") SQLEx.Append(" and SupplierType ='" + CMDR["SupplierType"].ToString().ChkStr() + "' ");
                    TableName = "view_HSPR_Customer_Filter";
                    #endregion
                    // Newest first by CreateDate with flag 1.
                    CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "CreateDate", 1, TableName, IDField);
                    strResult = JSONHelper.ToEasyUiGrid(CMDS);
                    break;
                #endregion
                #region 供应商导入查询
                case "searchsupliercustomer":
                    #region 查询条件
                    SQLEx = new StringBuilder("");
                    SQLEx.Append(" and IsDelete = 0 and IsSupplier=1");
                    // The login organisation limits the results only when all three hold: the
                    // organ code is not 01, LoginCommID is "0", and CommIDs is sent empty. A
                    // non-empty CommIDs list replaces that limit and is normalised by ToIdList.
                    // This search has no LoginCommID condition of its own.
                    if (Bp.LoginOrganCode != "01" && Bp.LoginCommID == "0" && (Data.Columns.Contains("CommIDs") && CMDR["CommIDs"].ToString() == ""))
                    {
                        SQLEx.Append(" and CommID in (select CommID from Tb_HSPR_Community where OrganCode='" + Bp.LoginOrganCode + "')");
                    }
                    if (Data.Columns.Contains("CommIDs") && CMDR["CommIDs"].ToString() != "")
                    {
                        SQLEx.Append(" and CommID in (" + ToIdList(CMDR["CommIDs"].ToString()) + ")");
                    }
                    if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
                    {
                        SQLEx.Append(" and CustName  like '%" + CMDR["CustName"].ToString().ChkStr() + "%'");
                    }
                    if (Data.Columns.Contains("PaperCode") && CMDR["PaperCode"] != null && CMDR["PaperCode"].ToString() != "")
                    {
                        SQLEx.Append(" and PaperCode  like '" + CMDR["PaperCode"].ToString().ChkStr() + "%'");
                    }
                    //预登记的人员类型是=3
                    SQLEx.Append(" and LiveType3 = " + TypeRule.TWLiveType.OTher.ToString().ChkStr() + " ");
                    if (Data.Columns.Contains("OldCustName") && CMDR["OldCustName"] != null && CMDR["OldCustName"].ToString() != "")
                    {
                        SQLEx.Append(" AND CustID IN (SELECT CustID FROM Tb_HSPR_CustomerChangeName WHERE CustName LIKE '%" + CMDR["OldCustName"].ToString().Replace("'", "''") + "%')");
                    }
                    // The CreateDate range applies only when both StartDate and EndDate are
                    // present and non-empty; a single bound is ignored.
                    if (Data.Columns.Contains("StartDate") && CMDR["StartDate"].ToString() != "" && Data.Columns.Contains("EndDate") && CMDR["EndDate"].ToString() != "")
                        SQLEx.Append(" and (CreateDate>='" + CMDR["StartDate"].ToString().Replace("'", "''") + "' and CreateDate<='" + CMDR["EndDate"].ToString().Replace("'", "''") + "')");
                    // "-1" adds no IsUnit filter; any other value, including empty, goes through
                    // StrToInt and is compared with IsUnit.
                    if (Data.Columns.Contains("ResultType") && CMDR["ResultType"].ToString() != "-1") SQLEx.Append(" and IsUnit=" + CMDR["ResultType"].ToString().StrToInt().ToString());
                    if (Data.Columns.Contains("SupplierType") && CMDR["SupplierType"] != null && CMDR["SupplierType"].ToString() != "") SQLEx.Append(" and SupplierType ='" + CMDR["SupplierType"].ToString().ChkStr() + "' ");
                    // Here the filter is stored through Bp.LoginExcelSQL rather than on a new
                    // BasePage instance.
                    Bp.LoginExcelSQL = SQLEx.ToString();
                    TableName = "view_HSPR_Customer_Filter";
                    #endregion
                    CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "CreateDate", 1, TableName, IDField);
                    strResult = JSONHelper.ToEasyUiGrid(CMDS);
                    break;
                #endregion
                 #region 客户搜索框/条件搜索框
                case "searchcustomercontain":
                    // iCommId stays 0 unless a CommID is sent. The OldCustName subquery uses it,
                    // so without a CommID that subquery only searches change records whose CommID
                    // is 0.
                    int iCommId = 0;
                    #region 查询条件
                    SQLEx = new StringBuilder("");
                    // CommID may be a comma list normalised by ToIdList. An empty or "0" value
                    // adds no community limit, unless SType is "1", which restricts the results to
                    // CommID 0.
                    if (Data.Columns.Contains("CommID") && CMDR["CommID"] != null && CMDR["CommID"].ToString() != "" && CMDR["CommID"].ToString() != "0")
                    {
                        SQLEx.Append(" and CommID in( " + ToIdList(CMDR["CommID"].ToString()) + " )");
                        iCommId = CMDR["CommID"].ToString().StrToInt();
                    }
                    else
                    {
                        if (Data.Columns.Contains("SType") && CMDR["SType"] != null && CMDR["SType"].ToString() != "" && CMDR["SType"].ToString() == "1")
                        {
                            SQLEx.Append(" and CommID = 0 ");
                        }
                    }

                    if (Data.Columns.Contains("CustTypeID") && CMDR["CustTypeID"] != null && CMDR["CustTypeID"].ToString() != "")
                    {
                        // StrToLong makes the type filter numeric, and it is appended unquoted.
                        SQLEx.Append(" and CustTypeID = " + CMDR["CustTypeID"].ToString().StrToLong() + " ");
                    }
                    if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
                    {
                        SQLEx.Append(" and CustName like '%" + CMDR["CustName"].ToString().ChkStr() + "%' ");
                    }
                    if (Data.Columns.Contains("OldCustName") && CMDR["OldCustName"] != null && CMDR["OldCustName"].ToString() != "")
                    {
                        SQLEx.Append(" and CustID in (select CustID from Tb_HSPR_CustomerChangeName where CommID = " + iCommId + " and  CustName like '%" + CMDR["OldCustName"].ToString().ChkStr() + "%') ");
                    }
                    if (Data.Columns.Contains("RoomSign") && CMDR["RoomSign"] != null && CMDR["RoomSign"].ToString() != "")
                    {
                        SQLEx.Append(" and RoomSigns like '%" + CMDR["RoomSign"].ToString().ChkStr().ToWildcard() + "%' ");
                    }
                    if (Data.Columns.Contains("RoomNames") && CMDR["RoomNames"] != null && CMDR["RoomNames"].ToString() != "")
                    {
                        SQLEx.Append(" and NewRoomNames like '%" + CMDR["RoomNames"].ToString().ChkStr().ToWildcard() + "%' ");
                    }
                    if (Data.Columns.Contains("PaperCode") && CMDR["PaperCode"] != null && CMDR["PaperCode"].ToString() != "")
                    {
                        SQLEx.Append(" and PaperCode like '%" + CMDR["PaperCode"].ToString().ChkStr() + "%' ");
                    }
                    if (Data.Columns.Contains("FixedTel") && CMDR["FixedTel"] != null && CMDR["FixedTel"].ToString() != "")
                    {
                        SQLEx.Append(" and FixedTel like '%" + CMDR["FixedTel"].ToString().ChkStr() + "%' ");
                    }
                    if (Data.Columns.Contains("MobilePhone") && CMDR["MobilePhone"] != null && CMDR["MobilePhone"].ToString() != "")
                    {
                        SQLEx.Append(" and MobilePhone like '%" + CMDR["MobilePhone"].ToString().ChkStr() + "%' ");
                    }
                    if (Data.Columns.Contains("DrJob") && CMDR["DrJob"] != null && CMDR["DrJob"].ToString() != "")
                    {
                        SQLEx.Append(" and Job = '" + CMDR["DrJob"].ToString().Replace("'", "''")  + "' ");
                    }
                    if (Data.Columns.Contains("intrest") && CMDR["intrest"] != null && CMDR["intrest"].ToString() != "")
                    {
                        // A comma list is turned into one in-clause per item, joined by "or".
                        // Unlike the LIKE used for a single value in other searches, each item
                        // must equal CustInterests exactly.
                        if (CMDR["intrest"].ToString().Contains(","))
                        {
                            string[] listIntrest = CMDR["intrest"].ToString().Split(',');
                            string StrIntrest = " and (";
                            foreach (string item in listIntrest)
                            {
                                StrIntrest = StrIntrest + " CustInterests in ('" + item.Replace("'", "''") + "') or ";
                            }
                            // Drops the leading space and cuts just before the final "or". For
                            // "a,b" the result is "and ( CustInterests in ('a') or  CustInterests
                            // in ('b')  ) " once the closing bracket is added.
                            StrIntrest = StrIntrest.Substring(1, (StrIntrest.LastIndexOf("or") - 1));
                            StrIntrest += " ) ";
                            SQLEx.Append(StrIntrest);
                        }
                        else
                        {
                            SQLEx.Append(" and CustInterests in ('" + CMDR["intrest"].ToString().Replace("'", "''") + "') ");
                        }
                    }
                    // "1", "2" and "3" each pick the matching LiveType column and compare it with
                    // the same digit. "全部" and any other value add nothing.
                    if (Data.Columns.Contains("LiveType") && CMDR["LiveType"] != null && CMDR["LiveType"].ToString() != "" && CMDR["LiveType"].ToString() != "全部")
                    {
                        if (CMDR["LiveType"].ToString() == "1")
                        {
                            SQLEx.Append(" and LiveType1 = '" + CMDR["LiveType"].ToString() + "' ");
                        }
                        if (CMDR["LiveType"].ToString() == "2")
                        {
                            SQLEx.Append(" and LiveType2 = '" + CMDR["LiveType"].ToString() + "' ");
                        }
                        if (CMDR["LiveType"].ToString() == "3")
                        {
                            SQLEx.Append(" and LiveType3 = '" + CMDR["LiveType"].ToString() + "' ");
                        }
                    }
                    if (Data.Columns.Contains("IsDelete") && CMDR["IsDelete"] != null && CMDR["IsDelete"].ToString() != "")
                    {
                        // IsDelete is compared as quoted text; when it is absent, deleted and
                        // undeleted customers are both returned.
                        SQLEx.Append(" and IsDelete = '" + CMDR["IsDelete"].ToString().Replace("'", "''") + "' ");
                    }
                    if (Data.Columns.Contains("SearchIsLock") && CMDR["SearchIsLock"] != null && CMDR["SearchIsLock"].ToString() != "")
                    {
                        if (CMDR["SearchIsLock"].ToString() == "0")
                        {
                            SQLEx.Append(" and (IsLock=0 or IsLock is null)");
                        }
                        else if (CMDR["SearchIsLock"].ToString() == "1")
                        {
                            SQLEx.Append(" and IsLock=1 ");
                        }

                    }
                    if (Data.Columns.Contains("SupplierType") && CMDR["SupplierType"] != null && CMDR["SupplierType"].ToString() != "") SQLEx.Append(" and SupplierType ='" + CMDR["SupplierType"].ToString().ChkStr() + "' ");
                    new BasePage().LoginExcelSQL = SQLEx.ToString();
                    TableName = "view_HSPR_Customer_Filter";
                    #endregion
                    // Sorted by CustID with flag 0 and keyed on IDField.
                    CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "CustID", 0, TableName, IDField);
                    strResult = JSONHelper.ToEasyUiGrid(CMDS);
                    break;
                #endregion
                #region 房源搜索框
                case "searchroomcontain":
                    #region 查询条件
                    // SQLEx is still the empty builder created at the top of Operate, because only
                    // one case runs per call.
                    SQLEx.Append("  and IsDelete = 0 ");
                    // Defaults to "有效". A request that sends IsSplitUnite with any other value,
                    // including empty, drops the split/merge condition.
                    string IsSplitUnite = "有效";
                    //拆分合并
                    if (Data.Columns.Contains("IsSplitUnite"))
                    {
                        IsSplitUnite = CMDR["IsSplitUnite"].ToString();
                    }
                    //有效
                    if (IsSplitUnite == "有效")
                    {
                        // In the "有效" state, rooms whose IsSplitUnite is 1 or 3 are excluded.
                        SQLEx.Append(" and IsSplitUnite <> 1 and IsSplitUnite <> 3 ");
                    }

                    string roomSign = "";
                    //房号
                    string state = "";
                    //房间状态
                    string SType = "";
                    //社区标识
                    string BuildType = "";
                    //楼栋性质
                    string PropertyRights = "";
                    //产权性质
                    string PropertyUses = "";
                    //使用类型
                    string UsesState = "";
                    //房屋状态
                    string AstartArea = "";
                    // 产权面积起始范围
                    string AendArea = "";
                    // 产权面积截止范围
                    string BstartArea = "";
                    // 建筑面积起始范围
                    string BendArea = "";
                    // 建筑面积截止范围
                    string IstartArea = "";
                    // 套内面积起始范围
                    string IendArea = "";
                    // 套内面积截止范围
                    string PayState = "";
                    //缴交状态
                    string RoomType = "";
                    //房型
                    string SubscribeStartDate = "";
                    // 认购起始日期
                    string SubscribeEndDate = "";
                    // 认购截止日期
                    string TakeOverStartDate = "";
                    // 接管起始日期
                    string TakeOverEndDate = "";
                    // 接管截止日期
                    string GetHouseStartDate = "";
                    // 交房起始日期
                    string GetHouseEndDate = "";
                    // 交房截止日期
                    string ActualStartDate = "";
                    // 实际交楼起始日期
                    string ActualEndDate = "";
                    // 实际交楼截止日期
                    string FittingStartDate = "";
                    // 装修起始时间
                    string FittingEndDate = "";
                    // 装修截止时间
                    string StayStartDate = "";
                    //逗留起始日期
                    string StayEndDate = "";
                    // 逗留截止日期
                    string StartPayBeginDate = "";
                    //计费起始日期
                    string EndPayBeginDate = "";
                    // 计费截止日期
                    string CustName = "";

                    string CustName2 = "";
                    int iCmID = 0;
                    string BuildSNum = "";
                    string RegionSNum = "";
                    //分区

                    if (Data.Columns.Contains("SType"))
                    {
                        // Each optional value is copied only when its column exists; otherwise it
                        // stays empty, and an empty value later adds no condition.
                        SType = CMDR["SType"].ToString();
                    }
                    if (Data.Columns.Contains("BuildType"))
                    {
                        BuildType = CMDR["BuildType"].ToString();
                    }
                    if (Data.Columns.Contains("PropertyRights"))
                    {
                        PropertyRights = CMDR["PropertyRights"].ToString();
                    }
                    if (Data.Columns.Contains("PropertyUses"))
                    {
                        PropertyUses = CMDR["PropertyUses"].ToString();
                    }
                    if (Data.Columns.Contains("UsesState"))
                    {
                        UsesState = CMDR["UsesState"].ToString();
                    }
                    if (Data.Columns.Contains("PropertyStartArea"))
                    {
                        AstartArea = CMDR["PropertyStartArea"].ToString();
                    }
                    if (Data.Columns.Contains("PropertyEndArea"))
                    {
                        AendArea = CMDR["PropertyEndArea"].ToString();
                    }
                    if (Data.Columns.Contains("BuildStartArea"))
                    {
                        BstartArea = CMDR["BuildStartArea"].ToString();
                    }
                    if (Data.Columns.Contains("BuildEndArea"))
                    {
                        BendArea = CMDR["BuildEndArea"].ToString();
                    }
                    if (Data.Columns.Contains("InteriorStartArea"))
                    {
                        IstartArea = CMDR["InteriorStartArea"].ToString();
                    }
                    if (Data.Columns.Contains("InteriorEndArea"))
                    {
                        IendArea = CMDR["InteriorEndArea"].ToString();
                    }
                    if (Data.Columns.Contains("PayState"))
                    {
                        PayState = CMDR["PayState"].ToString();
                    }
                    if (Data.Columns.Contains("RoomType"))
                    {
                        RoomType = CMDR["RoomType"].ToString();
                    }
                    // Request names differ from the variable names: ContSub* fill the subscribe
                    // dates, ActualSub* the actual-delivery dates, and the *Time columns the
                    // fitting and stay dates.
                    if (Data.Columns.Contains("ContSubStartDate"))
                    {
                        SubscribeStartDate = CMDR["ContSubStartDate"].ToString();
                    }
                    if (Data.Columns.Contains("ContSubEndDate"))
                    {
                        SubscribeEndDate = CMDR["ContSubEndDate"].ToString();
                    }
                    if (Data.Columns.Contains("TakeOverStartDate"))
                    {
                        TakeOverStartDate = CMDR["TakeOverStartDate"].ToString();
                    }
                    if (Data.Columns.Contains("TakeOverEndDate"))
                    {
                        TakeOverEndDate = CMDR["TakeOverEndDate"].ToString();
                    }
                    if (Data.Columns.Contains("GetHouseStartDate"))
                    {
                        GetHouseStartDate = CMDR["GetHouseStartDate"].ToString();
                    }
                    if (Data.Columns.Contains("GetHouseEndDate"))
                    {
                        GetHouseEndDate = CMDR["GetHouseEndDate"].ToString();
                    }
                    if (Data.Columns.Contains("ActualSubStartDate"))
                    {
                        ActualStartDate = CMDR["ActualSubStartDate"].ToString();
                    }
                    if (Data.Columns.Contains("ActualSubEndDate"))
                    {
                        ActualEndDate = CMDR["ActualSubEndDate"].ToString();
                    }
                    if (Data.Columns.Contains("FittingStartTime"))
                    {
                        FittingStartDate = CMDR["FittingStartTime"].ToString();
                    }
                    if (Data.Columns.Contains("FittingEndTime"))
                    {
                        FittingEndDate = CMDR["FittingEndTime"].ToString();
                    }
                    if (Data.Columns.Contains("StayStartTime"))
                    {
                        StayStartDate = CMDR["StayStartTime"].ToString();
                    }
                    if (Data.Columns.Contains("StayEndTime"))
                    {
                        StayEndDate = CMDR["StayEndTime"].ToString();
                    }
                    if (Data.Columns.Contains("StartPayBeginDate"))
                    {
                        StartPayBeginDate = CMDR["StartPayBeginDate"].ToString();
                    }
                    if (Data.Columns.Contains("EndPayBeginDate"))
                    {
                        EndPayBeginDate = CMDR["EndPayBeginDate"].ToString();
                    }

                    if (Data.Columns.Contains("CustName"))
                    {
                        CustName = CMDR["CustName"].ToString();
                    }
                    if (Data.Columns.Contains("CustName2"))
                    {
                        CustName2 = CMDR["CustName2"].ToString();
                    }
                    // An empty or "0" CommID leaves iCmID at 0.
                    if (Data.Columns.Contains("CommID") && CMDR["CommID"] != null && CMDR["CommID"].ToString() != "" && CMDR["CommID"].ToString() != "0")
                    {
                        iCmID = CMDR["CommID"].ToString().StrToInt();
                    }

                    // A non-zero community wins. Otherwise SType "1" limits the search to CommID
                    // 0, and otherwise no community condition is added.
                    if (iCmID.ToString() != "0")
                    {
                        SQLEx.Append(" and CommID = " + iCmID.ToString() + " ");
                    }
                    else if (SType == "1")
                    {
                        SQLEx.Append(" and CommID = 0 ");
                    }

                    if (BuildType != "")
                    {
                        SQLEx.Append(" and BuildType = '" + BuildType.Replace("'", "''") + "'");
                    }
                    if (Data.Columns.Contains("RegionSNum"))
                    {
                        RegionSNum = CMDR["RegionSNum"].ToString();
                    }
                    if (RegionSNum != "")
                    {
                        SQLEx.Append(" and RegionSNum = '" + RegionSNum.Replace("'", "''") + "'");
                    }
                    if (PropertyRights != "")
                    {
                        SQLEx.Append(" and PropertyRights = '" + PropertyRights.Replace("'", "''") + "'");
                    }
                    if (PropertyUses != "")
                    {
                        SQLEx.Append(" and PropertyUses = '" + PropertyUses.Replace("'", "''") + "'");
                    }
                    if (UsesState != "")
                    {
                        SQLEx.Append(" and UsesState = '" + UsesState.Replace("'", "''") + "'");
                    }

                    if (Data.Columns.Contains("RoomState"))
                    {
                        state = CMDR["RoomState"].ToString();
                    }

                    if (state != "") SQLEx.Append(" and RoomState = '" + state.Replace("'", "''") + "'");
                    if (Data.Columns.Contains("BuildSNum"))
                    {
                        BuildSNum = CMDR["BuildSNum"].ToString();
                    }
                    if (BuildSNum != "")
                    {
                        SQLEx.Append("  and BuildSNum = '" + BuildSNum.Replace("'", "''") + "'");
                    }
                    if (Data.Columns.Contains("RoomSign"))
                    {
                        roomSign = CMDR["RoomSign"].ToString();
                    }
                    // RoomSign matches anywhere; unlike the exact-match text filters above, it
                    // goes through ChkStr and ToWildcard.
                    if (roomSign != "") SQLEx.Append(" and RoomSign like '%" + roomSign.ChkStr().ToWildcard() + "%' ");
                    if (AstartArea != "")
                    {
                        // Area bounds pass through ToSqlNumber: "80" and "80.5" are accepted,
                        // while "80,5", "1,250" or non-numbers throw FormatException out of
                        // Operate.
                        SQLEx.Append(" and PropertyArea > = " + ToSqlNumber(AstartArea) + " ");
                    }
                    if (AendArea != "")
                    {
                        SQLEx.Append(" and  PropertyArea < = " + ToSqlNumber(AendArea) + " ");
                    }
                    if (BstartArea != "")
                    {
                        SQLEx.Append(" and BuildArea >= " + ToSqlNumber(BstartArea) + " ");
                    }
                    if (BendArea != "")
                    {
                        SQLEx.Append(" and BuildArea <= " + ToSqlNumber(BendArea) + " ");
                    }
                    if (IstartArea != "")
                    {
                        SQLEx.Append(" and InteriorArea >= " + ToSqlNumber(IstartArea) + " ");
                    }
                    if (IendArea != "")
                    {
                        SQLEx.Append(" and InteriorArea <= " + ToSqlNumber(IendArea) + " ");
                    }
                    if (PayState != "")
                    {
                        SQLEx.Append("and PayState = '" + PayState.Replace("'", "''") + "'");
                    }
                    if (RoomType != "")
                    {
                        SQLEx.Append(" and RoomType = '" + RoomType.Replace("'", "''") + "'");
                    }
                    if (SubscribeStartDate != "")
                    {
                        // Every date bound is passed through StrDateToDate before being quoted.
                        SQLEx.Append(" and ContSubDate >= '" + SubscribeStartDate.StrDateToDate() + "' ");
                    }
                    if (SubscribeEndDate != "")
                    {
                        SQLEx.Append("  and ContSubDate <= '" + SubscribeEndDate.StrDateToDate() + "' ");
                    }
                    if (TakeOverStartDate != "")
                    {
                        SQLEx.Append(" and TakeOverDate >= '" + TakeOverStartDate.StrDateToDate() + "' ");
                    }
                    if (TakeOverEndDate != "")
                    {
                        SQLEx.Append(" and TakeOverDate <= '" + TakeOverEndDate.StrDateToDate() + "' ");
                    }
                    if (GetHouseStartDate != "")
                    {
                        // A room meets a delivery-window bound when either getHouseStartDate or
                        // getHouseEndDate meets it, so each bound is checked against both columns.
                        SQLEx.Append(" and (getHouseStartDate >= '" + GetHouseStartDate.StrDateToDate() + "' or getHouseEndDate >= '" + GetHouseStartDate.StrDateToDate() + "') ");
                    }
                    if (GetHouseEndDate != "")
                    {
                        SQLEx.Append(" and (getHouseStartDate <= '" + GetHouseEndDate.StrDateToDate() + "' or getHouseEndDate <= '" + GetHouseEndDate.StrDateToDate() + "') ");
                    }
                    if (ActualStartDate != "")
                    {
                        SQLEx.Append(" and ActualSubDate >= '" + ActualStartDate.StrDateToDate() + "' ");
                    }
                    if (ActualEndDate != "")
                    {
                        SQLEx.Append(" and ActualSubDate <= '" + ActualEndDate.StrDateToDate() + "' ");
                    }
                    if (FittingStartDate != "")
                    {
                        SQLEx.Append(" and FittingTime >= '" + FittingStartDate.StrDateToDate() + "' ");
                    }
                    if (FittingEndDate != "")
                    {
                        SQLEx.Append(" and FittingTime <= '" + FittingEndDate.StrDateToDate() + "' ");
                    }
                    if (StayStartDate != "")
                    {
                        SQLEx.Append(" and StayTime >= '" + StayStartDate.StrDateToDate() + "' ");
                    }
                    if (StayEndDate != "")
                    {
                        SQLEx.Append(" and StayTime <= '" + StayEndDate.StrDateToDate() + "' ");
                    }
                    if (StartPayBeginDate != "")
                    {
                        SQLEx.Append(" and PayBeginDate >= '" + StartPayBeginDate.StrDateToDate() + "' ");
                    }
                    if (EndPayBeginDate != "")
                    {
                        SQLEx.Append(" and PayBeginDate <= '" + EndPayBeginDate.StrDateToDate() + "' ");
                    }
                    if (CustName != "")
                    {
                        // CustName and CustName2 are matched anywhere in the name, with only quote
                        // doubling applied.
                        SQLEx.Append(" and CustName like '%" + CustName.Replace("'", "''") + "%' ");
                    }
                    if (CustName2 != "")
                    {
                        SQLEx.Append(" and CustName2 like '%" + CustName2.Replace("'", "''") + "%' ");
                    }
                    if (Data.Columns.Contains("SupplierType") && CMDR["SupplierType"] != null && CMDR["SupplierType"].ToString() != "") SQLEx.Append(" and SupplierType ='" + CMDR["SupplierType"].ToString().ChkStr() + "' ");
                    new BasePage().LoginExcelSQL = SQLEx.ToString();
                    TableName = "view_HSPR_Room_Filter";
                    #endregion
                    // Sorted and keyed by RoomSign with flag 0.
                    CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "RoomSign", 0, TableName, "RoomSign");
                    strResult = JSONHelper.ToEasyUiGrid(CMDS);
                    break;
                #endregion
                #region 加载客户房源信息
                case "LoadRoomInfo":
                    strResult = LoadRoomInfo(Data);
                    break;
                #endregion
                #region  加载客户车位信息
                case "LoadParkInfo":
                    strResult = LoadParkInfo(Data);
                    break;
                #endregion
                #region 加载客户家庭成员
                case "LoadFamilyInfo":
                    strResult = LoadFamilyInfo(Data);
                    break;
                #endregion
                #region  加载客户往来车辆事故
                case "LoadIncidentInfo":
                    strResult = LoadIncidentInfo(Data);
                    break;
                #endregion
                #region 加载客户费用信息
                case "LoadFeeInfo":
                    strResult = LoadFeeInfo(Data);
                    break;
                #endregion
                #region  历史费用
                case "LoadFeeInfoHistory":
                    strResult = LoadFeeInfoHistory(Data);
                    break;
                #region  预收款
                case "LoadPreInfo":
                    strResult = LoadPreInfo(Data);
                    break;
                #endregion
                #endregion
                #region 【客户中心】独栋客户【指定时间进出的问题】
                case "SearchCustomerLiveHis":
                    strResult = SearchCustomerLiveHis(Data);
                    break;
                #endregion
                #region 【客户中心】预登记客户【指定时间进出的问题】
                case "SearchTempCustomerLiveFilter":
                    strResult = SearchTempCustomerLiveFilter(Data);
                    break;
                #endregion
                #region 【客户中心】常住客户
                case "SearchCustomerUsualLive":
                    strResult = SearchCustomerUsualLive(Data);
                    break;
                #endregion
                #region 【客户中心】家庭成员
                case "SearchHousehold":
                    strResult = SearchHousehold(Data);
                    break;
                #endregion
                #region 【客户中心】客户变更记录
                case "CustTypeHisList":
                    strResult = CustTypeHisList(Data);
                    break;
                #endregion  
                #region 【客户中心】客户兴趣爱好
                case "GetCustomerInterests":
                    // CustID is read without a column check, so this case needs a CustID column.
                    strResult = GetCustomerInterests(CMDR["CustID"].ToString());
                    break;
                #endregion
                #region 【客户中心】门禁卡管理
                case "SearchAccessCardList":
                    strResult = SearchAccessCardList(Data);
                    break;
                #endregion
                #region 【客户中心】门禁卡管理All
                case "SearchAccessCardListAll":
                    strResult = SearchAccessCardListAll(Data);
                    break;
                #endregion
                #region 【客户中心】门禁卡管理列表
                case "SaveCustCard":
                    strResult = SaveCustCard(Data);
                    break;
                #endregion
                #region 【客户中心】门禁卡新增/编辑
                case "SaveCustCardSYLABEX":
                    strResult = SaveCustCardSYLABEX(Data);
                    break;
                #endregion
                #region 【客户中心】门禁卡删除
                case "DeleteCustCard":
                    strResult = DeleteCustCard(Data);
                    break;
                #endregion
                #region 【客户中心】门禁卡编号
                case "GetLastCardNum":
                    strResult = GetLastCardNum(Data);
                    break;
                #endregion
                #region 【客户中心】门禁卡列表
                case "SearchCustAccessCardListAll":
                    strResult = SearchCustAccessCardListAll(Data);
                    break;
                #endregion
                #region 【装修管理】装修备案All
                case "SearchRenovationListAll":
                    strResult = SearchRenovationListAll(Data);
                    break;
                #endregion
                #region 【客户中心】校验办卡状态是否可编辑
                case "ValidateChangeIsRight":
                    strResult = ValidateChangeIsRight(Data);
                    break;
                #endregion
                // An unknown OpType leaves strResult as the empty string.
                default:
                    break;
            }
            #endregion
            return strResult;
        }
      
        /// <summary>
        /// 获得业主备案集合
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchRenovationListAll(DataTable Data)
        {
            string strResult;
            DataSet CMDS = new DataSet();
            DataRow CMDR = Data.Rows[0];
            StringBuilder SQLEx = new StringBuilder("");
            int PageCount, RowCount;
            string TableName = "";
            // CustID is required and compared as quoted text, within the current community; sorted
            // by RenoID with flag 0 on ContionString_Burst_Charge_Main.
            SQLEx.Append("  AND CommID = " + Bp.LoginCommID + " AND CustId='" + CMDR["CustID"].ToString().Replace("'", "''") + "'");

            TableName = "view_HSPR_RenoCust_Filter";
            CMDS = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "RenoID", 0, TableName, "RenoID");
            strResult = JSONHelper.ToEasyUiGrid(CMDS);
            return strResult;
        }
        /// <summary>
        /// 获取最后的卡编号
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetLastCardNum(DataTable Data)
        {
            DataRow CMDR = Data.Rows[0];
            // Dapper opens a closed connection for the call and closes it afterwards; the values
            // are passed as parameters rather than built into the SQL text.
            IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr);
            // Looks for another undeleted card of the same household, type and style, excluding
            // the card whose Id is sent, newest CardDate first.
            string sqlQuery = "SELECT * FROM Tb_HSPR_CustCard WHERE HoldID=@HoldID AND CardType=@CardType AND CardStyle=@CardStyle AND ISNULL(IsDelete,0)=0 AND Id<>@Id ORDER BY CardDate DESC";
            // FirstOrDefault keeps only the newest match, or null when there is none.
            var k = conn.Query<Tb_HSPR_CustCard>(sqlQuery, new { HoldID = CMDR["HoldID"].ToString(), CardType = CMDR["CardType"].ToString(), CardStyle = CMDR["CardStyle"].ToString(), Id = CMDR["Id"].ToString() }).FirstOrDefault();
            if (k != null)
            {
                return JSONHelper.FromObject(k);
            }
            else
            {
                // An empty string tells the caller that no earlier card of that kind exists.
                return "";
            }
        }
        /// <summary>
        /// 删除卡片
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DeleteCustCard(DataTable Data)
        {
            DataRow CMDR = Data.Rows[0];
            IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr);
            Tb_HSPR_CustCard Model = new Tb_HSPR_CustCard();
            Model.Id = CMDR["Id"].ToString();
            // Soft delete: the row stays in the table and only IsDelete is set, which the searches
            // filter with ISNULL(IsDelete,0) = 0.
            string sqlQuery = @"UPDATE Tb_HSPR_CustCard SET IsDelete=1 WHERE Id=@Id";
            conn.Execute(sqlQuery, new { Id = Model.Id.ToString() });
            // The sent Id is returned whether or not any row was updated.
            return Model.Id.ToString();
        }
        /// <summary>
        /// 新增/修改业务办卡列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SaveCustCard(DataTable Data)
        {
            DataRow CMDR = Data.Rows[0];
            Tb_HSPR_CustCard Model = new Tb_HSPR_CustCard();
            //自动转化
            BLL.AppGlobal.FillModel(CMDR, Model);
            int errorCode = 0;
            // CommID is always overwritten with Bp.LoginCommID, whatever the request sent.
            Model.CommID = Bp.LoginCommID.ToString().StrToInt();
            string proName = "Proc_Tb_HSPR_CustCard_Insert";
            // "Edit" updates an existing card; any other OpType inserts a new one.
            if (CMDR["OpType"].ToString() == "Edit")
            {
                // The old row must be read before the update procedure runs, because the state
                // comparison below needs the values from before the change.
                DataTable odt = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query("SELECT * FROM View_HSPR_CustCard_Filter WHERE Id='" + SqlText(Model.Id) + "'").Tables[0];
                proName = "Proc_Tb_HSPR_CustCard_Update";
                new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).RunProcedure(proName, Help.GetParameter(Model), out errorCode);
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query("SELECT * FROM View_HSPR_CustCard_Filter WHERE Id='" + SqlText(Model.Id) + "'").Tables[0];
                // Rows[0] throws if no card has this Id. The audit record is touched only when
                // CardState or AuditingState actually changed.
                if (odt.Rows[0]["CardState"].ToString() != dt.Rows[0]["CardState"].ToString() || odt.Rows[0]["AuditingState"].ToString() != dt.Rows[0]["AuditingState"].ToString())
                {
                    // A blank AuditingState or "0001" leaves the audit record alone.
                    if (!string.IsNullOrWhiteSpace(Model.AuditingState) && Model.AuditingState != "0001")
                    {
                        // Copies the new AuditingStateName from the view into the audit row. Only
                        // a row still in the state 审核中 is changed, so a finished audit is not
                        // overwritten.
                        string sql = string.Format(@"UPDATE Tb_Comprehensive_Auditing SET [State] ='{0}',Reason='{1}',AuditingUser='{2}',AuditingDate=GETDATE(),AuditingUserName='{3}' WHERE AuditingID='{4}' and [State]='审核中' ", SqlText(dt.Rows[0]["AuditingStateName"]), SqlText(Model.Reason), SqlText(Bp.LoginUserCode), SqlText(Bp.LoginUserName), SqlText(Model.Id));
                        new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).ExecuteSql(sql);
                    }
                }
            }
            else
            {
                // A new card always starts undeleted, with a fresh GUID as Id and AuditingState
                // "0001".
                Model.IsDelete = 0;
                Model.Id = Guid.NewGuid().ToString();
                Model.AuditingState = "0001";
                new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).RunProcedure(proName, Help.GetParameter(Model), out errorCode);
            }

            string sqlq = "";
            // When RelationshipsName is "本人", the card number also becomes the customer's
            // PassSign.
            if (CMDR["RelationshipsName"].ToString() == "本人")
            {
                sqlq = "UPDATE Tb_HSPR_Customer SET PassSign='" + SqlText(Model.CardNum) + "' WHERE CustID='" + SqlText(Model.CustId) + "'";
                new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).ExecuteSql(sqlq);
            }

            // sqlq is not cleared, so in the "本人" case this batch holds both the customer update
            // and the household update; otherwise it holds only the household update.
            sqlq = sqlq + "UPDATE Tb_HSPR_Household SET PassSign='" + SqlText(Model.CardNum) + "' WHERE HoldID='" + SqlText(Model.HoldId) + "'";
            new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).ExecuteSql(sqlq);
            // The Id is returned in both branches: the sent one on edit, the new GUID on insert.
            return Model.Id.ToString();
        }

        private static string SqlText(object value)
        {
            // Convert.ToString gives "" for null and DBNull, and single quotes are doubled:
            // O'Brien becomes O''Brien.
            return Convert.ToString(value).Replace("'", "''");
        }

        private static string ToIdList(string value)
        {
            // Normalises a comma list of IDs: "3, 5,,7" becomes "3,5,7" after trimming, dropping
            // empty items and passing each through StrToLong.
            return string.Join(",", value.Split(',').Select(s => s.Trim()).Where(s => s != "").Select(s => s.StrToLong().ToString()));
        }

        private static string ToSqlNumber(string value)
        {
            // Parses with the invariant culture and NumberStyles.Float, which accepts a sign, a
            // decimal point and an exponent but no thousands separator. For example, "1e2" gives
            // "100", "12.50" stays "12.50", and anything else throws FormatException.
            return decimal.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// 新增/修改公共户办卡列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SaveCustCardSYLABEX(DataTable Data)
        {
            DataRow CMDR = Data.Rows[0];
            Tb_HSPR_CustCard Model = new Tb_HSPR_CustCard();
            //自动转化
            BLL.AppGlobal.FillModel(CMDR, Model);
            // Both statements travel in one ExecuteSql batch: first the card's audit fields are
            // set, then the matching audit record.
            string sql = "UPDATE Tb_HSPR_CustCard SET AuditingState='" + (Model.AuditingState ?? "").Replace("'", "''") + "',Reason='" + (Model.Reason ?? "").Replace("'", "''") + "',ReasonType='" + (Model.ReasonType ?? "").Replace("'", "''") + "',AuditingUser='" + Bp.LoginUserCode + "',AuditingDate=GETDATE() WHERE Id='" + (Model.Id ?? "").Replace("'", "''") + "'";

            // "0002" maps to 审核通过; every other value, including empty, maps to 驳回.
            string AuditingState = Model.AuditingState == "0002" ? "审核通过" : "驳回";
            sql = sql + @"UPDATE Tb_Comprehensive_Auditing SET [State] ='" + AuditingState + "',Reason='" + (Model.Reason ?? "").Replace("'", "''") + "',AuditingUser='" + Bp.LoginUserCode + "',AuditingDate=GETDATE(),AuditingUserName='" + Bp.LoginUserName + "' WHERE AuditingID='" + (Model.Id ?? "").Replace("'", "''") + "' and [State]='审核中' ";

            new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).ExecuteSql(sql);
            return Model.Id.ToString();
        }
        /// <summary>
        /// 获得业务办卡集合
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchAccessCardListAll(DataTable Data)
        {
            string strResult;
            DataSet CMDS = new DataSet();
            DataRow CMDR = Data.Rows[0];
            StringBuilder SQLEx = new StringBuilder("");
            int PageCount, RowCount;
            string TableName = "";
            // Lists the undeleted cards of the current community across all customers.
            SQLEx.Append("  and CommID = " + Bp.LoginCommID + " and ISNULL(IsDelete,0) = 0 ");
            if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
            {
                SQLEx.Append(" and CustName like '%" + CMDR["CustName"].ToString().ChkStr().ToWildcard() + "%'");
            }
            if (Data.Columns.Contains("MemberName") && CMDR["MemberName"] != null && CMDR["MemberName"].ToString() != "")
            {
                SQLEx.Append(" and MemberName like '%" + CMDR["MemberName"].ToString().ChkStr().ToWildcard() + "%'");
            }
            if (Data.Columns.Contains("CyRoomSign") && CMDR["CyRoomSign"] != null && CMDR["CyRoomSign"].ToString() != "")
            {
                SQLEx.Append(" and CyRoomSign like '%" + CMDR["CyRoomSign"].ToString().ChkStr().ToWildcard() + "%'");
            }
            if (Data.Columns.Contains("CardType") && CMDR["CardType"] != null && CMDR["CardType"].ToString() != "")
            {
                SQLEx.Append(" and CardType like '%" + CMDR["CardType"].ToString().ChkStr().ToWildcard() + "%'");
            }
            if (Data.Columns.Contains("CardStyle") && CMDR["CardStyle"] != null && CMDR["CardStyle"].ToString() != "")
            {
                SQLEx.Append(" and CardStyle like '%" + CMDR["CardStyle"].ToString().ChkStr().ToWildcard() + "%'");
            }
            // CardDate bounds are inclusive and go in as quoted text.
            if (Data.Columns.Contains("CardStartDate") && CMDR["CardStartDate"] != null && CMDR["CardStartDate"].ToString() != "")
            {
                SQLEx.Append(" and CardDate>='" + CMDR["CardStartDate"].ToString().Replace("'", "''") + "'");
            }
            if (Data.Columns.Contains("CardEndDate") && CMDR["CardEndDate"] != null && CMDR["CardEndDate"].ToString() != "")
            {
                SQLEx.Append(" and CardDate<='" + CMDR["CardEndDate"].ToString().Replace("'", "''") + "'");
            }
            if (Data.Columns.Contains("CardState") && CMDR["CardState"] != null && CMDR["CardState"].ToString() != "")
            {
                // CardState matches anywhere in the value here, while the household card filters
                // compare it exactly.
                SQLEx.Append(" and CardState LIKE '%" + CMDR["CardState"].ToString().Replace("'", "''") + "%'");
            }
            if (Data.Columns.Contains("CardNum") && CMDR["CardNum"] != null && CMDR["CardNum"].ToString() != "")
            {
                SQLEx.Append(" and CardNum like '%" + CMDR["CardNum"].ToString().ChkStr().ToWildcard() + "%'");
            }
            TableName = "View_HSPR_CustCard_Filter";
            // Newest first by CardDate with flag 1 on ContionString_Burst_Charge_Read, keyed on
            // Id.
            CMDS = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "CardDate", 1, TableName, "Id");
            strResult = JSONHelper.ToEasyUiGrid(CMDS);
            return strResult;
        }
        /// <summary>
        /// 获得业务办卡集合
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchAccessCardList(DataTable Data)
        {
            string strResult;
            DataSet CMDS = new DataSet();
            DataRow CMDR = Data.Rows[0];
            StringBuilder SQLEx = new StringBuilder("");
            int PageCount, RowCount;
            string TableName = "";
            // CustID and HoldID are read without column checks, so both are required and narrow
            // the list to one household member's cards.
            SQLEx.Append("  and CommID = " + Bp.LoginCommID + " AND CustID='" + CMDR["CustID"].ToString().Replace("'", "''") + "' AND HoldID='" + CMDR["HoldID"].ToString().Replace("'", "''") + "' and ISNULL(IsDelete,0) = 0 ");
            if (Data.Columns.Contains("CardNum") && CMDR["CardNum"] != null && CMDR["CardNum"].ToString() != "")
            {
                SQLEx.Append(" and CardNum like '%" + CMDR["CardNum"].ToString().ChkStr().ToWildcard() + "%'");
            }
            // The row is passed to Help.QuerySplitSql with a single pair, AddCompany with "=", and
            // whatever it returns is appended to the filter.
            SQLEx.Append(Help.QuerySplitSql(CMDR, new string[,] {                                       
                        { "AddCompany", "=" }
                    }));
            new BasePage().LoginExcelSQL = SQLEx.ToString();
            TableName = "View_HSPR_CustCard_Filter";
            // Sorted by CreateDate with flag 1 on ContionString_Burst_Charge_Main.
            CMDS = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "CreateDate", 1, TableName, "Id");
            strResult = JSONHelper.ToEasyUiGrid(CMDS);
            return strResult;
        }
        private string SearchCustAccessCardListAll(DataTable Data)
        {
            string strResult;
            DataSet CMDS = new DataSet();
            DataRow CMDR = Data.Rows[0];
            StringBuilder SQLEx = new StringBuilder("");
            int PageCount, RowCount;
            string TableName = "";

            // All undeleted cards of one customer in the current community; CustID is required.
            SQLEx.Append("  AND CommID = " + Bp.LoginCommID + " AND CustId='" + CMDR["CustID"].ToString().Replace("'", "''") + "' AND ISNULL(IsDelete,0) = 0 ");

            TableName = "View_HSPR_CustCard_Filter";
            // Sorted and keyed by Id with flag 0.
            CMDS = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "Id", 0, TableName, "Id");
            strResult = JSONHelper.ToEasyUiGrid(CMDS);
            return strResult;
        }

        /// <summary>
        /// 【客户中心】客户兴趣爱好
        /// </summary>
        /// <param name="CustID"></param>
        /// <returns></returns>
        private string GetCustomerInterests(string CustID)
        {
            IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr);
            string sqlQuery = "SELECT * FROM Tb_HSPR_CustomerInterests WHERE CustID=@CustID";

            // Reads every interest row of the customer through a Dapper parameter; no match gives
            // an empty list, which is serialised as JSON.
            List<TbHSPRCustomerInterests> list = conn.Query<TbHSPRCustomerInterests>(sqlQuery, new { CustID = CustID }).ToList();
            return Common.JSONHelper.EntityToJson(list);
        }

        #region 加载客户房源信息
        /// <summary>
        /// 加载客户房源信息
        /// </summary>
        /// <param name="Data">数据集</param>
        /// <returns></returns>
        private string LoadRoomInfo(DataTable Data)
        {
            string strResult = "";
            DataRow CMDR = Data.Rows[0];
            StringBuilder SQLEx = new StringBuilder();
            if (Data.Columns.Contains("CustID") && CMDR["CustID"] != null && CMDR["CustID"].ToString() != "")
            {
                // Without a CustID no customer condition is added and the filter gets an empty
                // fragment.
                SQLEx.Append(" and CustID = " + CMDR["CustID"].ToString().ChkStr() + " ");
            }
            string IsHis = "";
            if (Data.Columns.Contains("IsHis") && CMDR["IsHis"] != null && CMDR["IsHis"].ToString() != "")
            {
                IsHis = CMDR["IsHis"].ToString();
            }
            TbHSPRCustomerLive cl = new TbHSPRCustomerLive();

            cl.SQLEx = SQLEx.ToString();
            DataTable dt = null;
            // Only "0" selects the current-link filter; a missing, empty or any other IsHis value
            // selects HSPR_CustomerLive_Base_HisFilter.
            if (IsHis == "0")
            {
                dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CustomerLive_Base_Filter(ref cl);
            }
            else
            {
                dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CustomerLive_Base_HisFilter(ref cl);
            }
            strResult = JSONHelper.DataTableToEasyUiJson(dt);
            return strResult;
        }
        #endregion

        #region 加载客户车位信息
        /// <summary>
        /// 加载客户车位信息
        /// </summary>
        /// <param name="Data">数据集</param>
        /// <returns></returns>
        private string LoadParkInfo(DataTable Data)
        {
            DataRow CMDR = Data.Rows[0];
            StringBuilder SQLEx = new StringBuilder();
            if (Data.Columns.Contains("CustID") && CMDR["CustID"] != null && CMDR["CustID"].ToString() != "")
            {
                // The customer is matched on NCustID, and the fragment is passed directly to
                // HSPR_ParkingSel_Base_Filter with no paging.
                SQLEx.Append(" and NCustID = " + CMDR["CustID"].ToString().ChkStr() + " ");
            }
            DataTable dt = null;
            dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_ParkingSel_Base_Filter(SQLEx.ToString());

            return JSONHelper.DataTableToEasyUiJson(dt);
        }
        #endregion

        #region 加载客户家庭成员
        /// <summary>
        /// 加载客户家庭成员
        /// </summary>
        /// <param name="Data">数据集</param>
        /// <returns></returns>
        private string LoadFamilyInfo(DataTable Data)
        {
            DataRow CMDR = Data.Rows[0];
            StringBuilder SQLEx = new StringBuilder();

            // Household members of the current community with Isdelete = 0; the whole result is
            // returned without paging.
            SQLEx.Append(" and CommID=" + Bp.LoginCommID + " and Isdelete = 0 ");
            if (Data.Columns.Contains("CustID") && CMDR["CustID"] != null && CMDR["CustID"].ToString() != "")
            {
                SQLEx.Append(" and CustID = " + CMDR["CustID"].ToString().ChkStr() + " ");
            }
            TbHSPRHousehold th = new TbHSPRHousehold();

            th.SQLEx = SQLEx.ToString();
            DataTable dt = null;

            dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Household_Base_Filter(ref th);
            return JSONHelper.DataTableToEasyUiJson(dt);
        }
        #endregion

        #region 加载客户往来车辆事故
        /// <summary>
        /// 加载客户往来车辆事故
        /// </summary>
        /// <param name="Data">数据集</param>
        /// <returns></returns>
        private string LoadIncidentInfo(DataTable Data)
        {
            StringBuilder SQLEx = new StringBuilder();
            int PageCount, RowCount;
            DataRow CMDR = Data.Rows[0];
            // Incidents of the current community, newest IncidentDate first with flag 1, and
            // CustID converted by StrToLong.
            SQLEx.Append(" and CommID = " + Bp.LoginCommID + " and IsDelete = 0 ");
            if (Data.Columns.Contains("CustID") && CMDR["CustID"] != null && CMDR["CustID"].ToString() != "")
            {
                SQLEx.Append(" and CustID = " + CMDR["CustID"].ToString().StrToLong() + " ");
            }

            string TableName = "view_HSPR_IncidentNewJH_Search_Filter";
            DataSet ResultData = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "IncidentDate", 1, TableName, "IncidentID");

            return JSONHelper.ToEasyUiGrid(ResultData);
        }
        #endregion

        #region 加载客户预收款信息
        /// <summary>
        /// 加载客户预收款信息
        /// </summary>
        /// <param name="Data">数据集</param>
        /// <returns></returns>
        private string LoadPreInfo(DataTable Data)
        {
            StringBuilder SQLEx = new StringBuilder();
            int PageCount, RowCount;
            DataRow CMDR = Data.Rows[0];
            // Only prepayments with a positive PrecAmount are listed; there is no community
            // condition, so CustID does the narrowing.
            SQLEx.Append(" and PrecAmount > 0 ");
            if (Data.Columns.Contains("CustID") && CMDR["CustID"] != null && CMDR["CustID"].ToString() != "")
            {
                SQLEx.Append(" and CustID='" + CMDR["CustID"].ToString().ChkStr() + "'");
            }

            string TableName = "view_HSPR_PreCosts_Filter";
            // Sorted and keyed by PrecID with flag 0 on ContionString_Burst_Charge_Main.
            DataSet ResultData = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "PrecID", 0, TableName, "PrecID");

            return JSONHelper.ToEasyUiGrid(ResultData);
        }
        #endregion

        #region 加载客户费用信息
        /// <summary>
        /// 加载客户费用信息
        /// </summary>
        /// <param name="Data">数据集</param>
        /// <returns></returns>
        private string LoadFeeInfo(DataTable Data)
        {
            StringBuilder SQLEx = new StringBuilder();
            int PageCount, RowCount;
            DataRow CMDR = Data.Rows[0];
            // Open fees only (IsCharge = 0) in the current community.
            SQLEx.Append(" and CommID = " + Bp.LoginCommID + " and IsCharge = 0 ");
            if (Data.Columns.Contains("CustID") && CMDR["CustID"] != null && CMDR["CustID"].ToString() != "")
            {
                SQLEx.Append(" and CustID='" + CMDR["CustID"].ToString().ChkStr() + "'");
            }

            // The NOLOCK hint is part of the table-name string handed to GetList.
            string TableName = "view_HSPR_Fees_SearchFilter WITH(NOLOCK) ";
            // Ordered by due date and then cost, with flag 0 and keyed on FeesID.
            DataSet ResultData = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "FeesDueDate,CostID", 0, TableName, "FeesID");

            return JSONHelper.ToEasyUiGrid(ResultData);
        }
        #endregion

        #region 【客户中心】查询客户历史会计记录
        /// <summary>
        /// 【客户中心】查询客户历史会计记录
        /// </summary>
        /// <param name="Data">数据集</param>
        /// <returns></returns>
        private string LoadFeeInfoHistory(DataTable Data)
        {
            StringBuilder SQLEx = new StringBuilder();
            int PageCount, RowCount;
            DataRow CMDR = Data.Rows[0];

            SQLEx.Append(" and CommID = " + Bp.LoginCommID);
            // These checks pass whenever the column exists, since the indexer never returns null;
            // an empty CustID therefore produces CustID=''.
            if (Data.Columns.Contains("CustID") && CMDR["CustID"] != null)
            {
                SQLEx.Append(" and CustID='" + CMDR["CustID"].ToString().ChkStr() + "'");
            }
            if (Data.Columns.Contains("HoldID") && CMDR["HoldID"] != null)
            {
                // Narrows the fees to those tied to one household member's cards through
                // View_HSPR_CustCardFees_Filter. No IsCharge condition is added, so both paid and
                // open fees are listed.
                SQLEx.Append(" and FeesID  IN (SELECT FeesID FROM View_HSPR_CustCardFees_Filter WHERE HoldID='" + CMDR["HoldID"].ToString().Replace("'", "''") + "')");
            }

            string TableName = "view_HSPR_Fees_SearchFilter WITH(NOLOCK) ";
            DataSet ResultData = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "FeesDueDate,CostID", 0, TableName, "FeesID");

            return JSONHelper.ToEasyUiGrid(ResultData);
        }
        #endregion

        #region 【客户中心】客户变更记录
        /// <summary>
        /// 客户变更记录
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CustTypeHisList(DataTable Data)
        {
            StringBuilder SQLEx = new StringBuilder();
            int PageCount, RowCount;
            DataRow CMDR = Data.Rows[0];
            // Type-change history of the current community; the filter columns are optional and
            // empty values add nothing.
            SQLEx.Append(" and CommID = " + Bp.LoginCommID + "  ");
            string BeginChangeDate = "";
            string EndChangeDate = "";
            string CustName = "";
            //变更起始日期
            if (Data.Columns.Contains("BeginChangeDate"))
            {
                BeginChangeDate = CMDR["BeginChangeDate"].ToString();
            }
            //变更结束日期
            if (Data.Columns.Contains("EndChangeDate"))
            {
                EndChangeDate = CMDR["EndChangeDate"].ToString();
            }
            //客户姓名
            if (Data.Columns.Contains("CustName"))
            {
                CustName = CMDR["CustName"].ToString();
            }

            if (BeginChangeDate != "")
            {
                // Change-date bounds are inclusive quoted text with quotes doubled.
                SQLEx.Append(" and ChangeDate >= '" + BeginChangeDate.Replace("'", "''") + "'  ");
            }
            if (EndChangeDate != "")
            {
                SQLEx.Append(" and ChangeDate <= '" + EndChangeDate.Replace("'", "''") + "'  ");
            }
            if (CustName != "")
            {
                SQLEx.Append(" and CustName like '%" + CustName.Replace("'", "''") + "%'  ");
            }
            string TableName = "View_HSPR_CustTypeChange_Filter";
            // Newest ChangeDate first with flag 1, keyed on ChangeID.
            DataSet ResultData = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "ChangeDate", 1, TableName, "ChangeID");
            return JSONHelper.ToEasyUiGrid(ResultData);

        }
        #endregion
        #region 【客户中心】首页独栋客户实时搜索
        /// <summary>
        /// 客户查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchCustomerLiveFilter(DataTable Data)
        {
            string strResult = "";
            DataSet CMDS = new DataSet();
            DataRow CMDR = Data.Rows[0];
            int PageCount, RowCount;
            StringBuilder SQLEx = new StringBuilder("");
            string TableName = "";
            #region 查询条件

            // The same base scope as the "searchcustomer" case: current community, undeleted rows,
            // owner LiveType1.
            SQLEx.Append("  and CommID = " + Bp.LoginCommID + " and IsDelete = 0 ");
            SQLEx.Append("  and LiveType1 = " + TypeRule.TWLiveType.Owner.ToString());

            if (Data.Columns.Contains("CustTypeID") && CMDR["CustTypeID"] != null && CMDR["CustTypeID"].ToString() != "")
            {
                SQLEx.Append(" and CustTypeID = " + CMDR["CustTypeID"].ToString().StrToLong() + " ");
            }
            if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
            {
                SQLEx.Append(" and CustName like '%" + CMDR["CustName"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("RoomSign") && CMDR["RoomSign"] != null && CMDR["RoomSign"].ToString() != "")
            {
                SQLEx.Append(" and RoomSigns like '%" + CMDR["RoomSign"].ToString().ChkStr().ToWildcard() + "%'");
            }
            if (Data.Columns.Contains("PaperCode") && CMDR["PaperCode"] != null && CMDR["PaperCode"].ToString() != "")
            {
                SQLEx.Append(" and PaperCode like '%" + CMDR["PaperCode"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("FixedTel") && CMDR["FixedTel"] != null && CMDR["FixedTel"].ToString() != "")
            {
                SQLEx.Append(" and FixedTel like '%" + CMDR["FixedTel"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("MobilePhone") && CMDR["MobilePhone"] != null && CMDR["MobilePhone"].ToString() != "")
            {
                SQLEx.Append(" and MobilePhone like '%" + CMDR["MobilePhone"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("DrJob") && CMDR["DrJob"] != null && CMDR["DrJob"].ToString() != "")
            {
                SQLEx.Append(" and Job = '" + CMDR["DrJob"].ToString().Replace("'", "''") + "' ");
            }
            if (Data.Columns.Contains("intrest") && CMDR["intrest"] != null && CMDR["intrest"].ToString() != "")
            {
                // A single interest value is matched anywhere in CustInterests; comma lists get no
                // special handling here.
                SQLEx.Append(" and CustInterests like '%" + CMDR["intrest"].ToString().Replace("'", "''") + "%' ");
            }

            new BasePage().LoginExcelSQL = SQLEx.ToString();
            TableName = "view_HSPR_Customer_LiveFilter";
            #endregion
            // Sorted and keyed by CustID with flag 0.
            CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "CustID", 0, TableName, "CustID");
            strResult = JSONHelper.ToEasyUiGrid(CMDS);


            return strResult;
        }
        #endregion
        #region 【客户中心】独栋客户【指定时间进出的问题】
        /// <summary>
        /// 独栋客户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchCustomerLiveHis(DataTable Data)
        {
            string strResult = "";
            DataSet CMDS = new DataSet();
            DataRow CMDR = Data.Rows[0];
            int PageCount, RowCount;
            StringBuilder SQLEx = new StringBuilder("");
            string TableName = "";

            #region 查询条件
            // No IsDelete condition is added, so deleted customers also appear in this history
            // view.
            SQLEx.Append(" and CommID = " + Bp.LoginCommID);
            SQLEx.Append(" and LiveType1 = " + TypeRule.TWLiveType.Owner.ToString().ChkStr() + " ");

            if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
            {
                SQLEx.Append(" and CustName  like '%" + CMDR["CustName"].ToString().ChkStr() + "%'");
            }

            TableName = "view_HSPR_Customer_LiveHisFilter";

            #endregion
            CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "CustID", 0, TableName, "CustID");

            strResult = JSONHelper.ToEasyUiGrid(CMDS);

            return strResult;
        }
        #endregion
        #region 【客户中心】预登记客户【指定时间进出的问题】
        /// <summary>
        /// 预登记客户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchTempCustomerLiveFilter(DataTable Data)
        {
            string strResult = "";
            DataSet CMDS = new DataSet();
            DataRow CMDR = Data.Rows[0];
            int PageCount, RowCount;
            StringBuilder SQLEx = new StringBuilder("");
            string TableName = "";

            #region 查询条件

            // Pre-registered customers of the current community whose LiveType3 equals OTher.
            SQLEx.Append("  and CommID = " + Bp.LoginCommID + " ");
            SQLEx.Append("  and LiveType3 = " + TypeRule.TWLiveType.OTher.ToString());

            // With an Ishis column, "1" lists deleted rows and any other value lists undeleted
            // ones; without the column, both are returned.
            if (Data.Columns.Contains("Ishis"))
            {
                if (CMDR["Ishis"].ToString() == "1")
                {
                    SQLEx.Append(" and IsDelete = 1 ");
                }
                else
                {
                    SQLEx.Append(" and IsDelete = 0 ");
                }
            }
            if (Data.Columns.Contains("CustTypeID") && CMDR["CustTypeID"] != null && CMDR["CustTypeID"].ToString() != "")
            {
                SQLEx.Append(" and CustTypeID = " + CMDR["CustTypeID"].ToString().StrToLong() + " ");
            }
            if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
            {
                SQLEx.Append(" and CustName like '%" + CMDR["CustName"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("PaperCode") && CMDR["PaperCode"] != null && CMDR["PaperCode"].ToString() != "")
            {
                SQLEx.Append(" and PaperCode like '%" + CMDR["PaperCode"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("FixedTel") && CMDR["FixedTel"] != null && CMDR["FixedTel"].ToString() != "")
            {
                SQLEx.Append(" and FixedTel like '%" + CMDR["FixedTel"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("MobilePhone") && CMDR["MobilePhone"] != null && CMDR["MobilePhone"].ToString() != "")
            {
                SQLEx.Append(" and MobilePhone like '%" + CMDR["MobilePhone"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("DrJob") && CMDR["DrJob"] != null && CMDR["DrJob"].ToString() != "")
            {
                SQLEx.Append(" and Job = '" + CMDR["DrJob"].ToString().Replace("'", "''") + "' ");
            }
            if (Data.Columns.Contains("intrest") && CMDR["intrest"] != null && CMDR["intrest"].ToString() != "")
            {
                SQLEx.Append(" and CustInterests like '%" + CMDR["intrest"].ToString().Replace("'", "''") + "%' ");
            }

            new BasePage().LoginExcelSQL = SQLEx.ToString();
            TableName = "view_HSPR_Customer_Filter";

            #endregion
            // Sorted and keyed by CustID with flag 0 on LoginSQLConnStr.
            CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "CustID", 0, TableName, "CustID");

            strResult = JSONHelper.ToEasyUiGrid(CMDS);



            return strResult;
        }
        #endregion

        #region 【客户中心】常住客户
        /// <summary>
        /// 常住客户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchCustomerUsualLive(DataTable Data)
        {
            string strResult = "";
            DataSet CMDS = new DataSet();
            DataRow CMDR = Data.Rows[0];
            int PageCount, RowCount;
            StringBuilder SQLEx = new StringBuilder("");
            string TableName = "";
            #region 查询条件

            SQLEx.Append("  and IsDelete = 0  and CommID = " + Bp.LoginCommID + " ");
            // Resident customers are selected by the literal LiveType2 = 2, not through TypeRule.
            SQLEx.Append("  and LiveType2 =2 ");

            if (Data.Columns.Contains("CustTypeID") && CMDR["CustTypeID"] != null && CMDR["CustTypeID"].ToString() != "")
            {
                SQLEx.Append(" and CustTypeID = " + CMDR["CustTypeID"].ToString().StrToLong() + " ");
            }
            if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
            {
                SQLEx.Append(" and CustName like '%" + CMDR["CustName"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("RoomSign") && CMDR["RoomSign"] != null && CMDR["RoomSign"].ToString() != "")
            {
                SQLEx.Append(" and RoomSigns like '%" + CMDR["RoomSign"].ToString().ChkStr().ToWildcard() + "%'");
            }
            if (Data.Columns.Contains("PaperCode") && CMDR["PaperCode"] != null && CMDR["PaperCode"].ToString() != "")
            {
                SQLEx.Append(" and PaperCode like '%" + CMDR["PaperCode"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("FixedTel") && CMDR["FixedTel"] != null && CMDR["FixedTel"].ToString() != "")
            {
                SQLEx.Append(" and FixedTel like '%" + CMDR["FixedTel"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("MobilePhone") && CMDR["MobilePhone"] != null && CMDR["MobilePhone"].ToString() != "")
            {
                SQLEx.Append(" and MobilePhone like '%" + CMDR["MobilePhone"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("DrJob") && CMDR["DrJob"] != null && CMDR["DrJob"].ToString() != "")
            {
                SQLEx.Append(" and Job = '" + CMDR["DrJob"].ToString().Replace("'", "''") + "' ");
            }
            if (Data.Columns.Contains("intrest") && CMDR["intrest"] != null && CMDR["intrest"].ToString() != "")
            {
                SQLEx.Append(" and CustInterests like '%" + CMDR["intrest"].ToString().Replace("'", "''") + "%' ");
            }

            new BasePage().LoginExcelSQL = SQLEx.ToString();
            TableName = "view_HSPR_Customer_UsualLiveFilter";

            #endregion
            // Sorted and keyed by CustID with flag 0 over view_HSPR_Customer_UsualLiveFilter.
            CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "CustID", 0, TableName, "CustID");

            strResult = JSONHelper.ToEasyUiGrid(CMDS);

            return strResult;
        }
        #endregion
        #region 修改客户类型
        /// <summary>
        /// 修改客户类型
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SaveCustType(DataTable Data)
        {
            try
            {
                DataRow CMDR = Data.Rows[0];
                // CustTypeID2 carries the new type that every listed customer receives.
                long CustTypeID = CMDR["CustTypeID2"].ToString().StrToLong();

                // AllData is a JSON array; each row needs CustID and the customer's current
                // CustTypeID.
                DataTable AllData = JSONHelper.JsonToDataTable(CMDR["AllData"].ToString());
                if (AllData.Rows.Count > 0)
                {
                    foreach (DataRow row in AllData.Rows)
                    {

                        long CustID = row["CustID"].ToString().StrToLong();
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Customer_UpdateCustType(Bp.LoginCommID.StrToInt(), CustID, CustTypeID);
                        // The history row records the old type taken from the JSON row and the new
                        // CustTypeID2, with LoginUserCode as the user.
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CustTypeChange_Ins(Bp.LoginCommID.StrToInt(), CustID, row["CustTypeID"].ToString().StrToLong(), CustTypeID, Bp.LoginUserCode);

                    }
                }


                // An empty list still returns "true".
                return "true";
            }
            catch
            {
                // Any exception returns "false". Calls already made for earlier rows are not
                // undone here.
                return "false";
            }
        }
        #endregion
        #region 修改客户类型By房号
        /// <summary>
        /// 修改客户类型By房号
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SaveCustTypeByRoom(DataTable Data)
        {
            try
            {
                DataRow CMDR = Data.Rows[0];
                long CustTypeID = CMDR["CustTypeID2"].ToString().StrToLong();
                string CustObjType = CMDR["CustObjType"].ToString();
                // CustObjType is searched for the characters "1" and "2". For example, "1,2"
                // processes both lists and "2" processes only AllData2.
                if (CustObjType.Contains("1"))
                {
                    DataTable AllData1 = JSONHelper.JsonToDataTable(CMDR["AllData1"].ToString());
                    if (AllData1.Rows.Count > 0)
                    {
                        foreach (DataRow row in AllData1.Rows)
                        {
                            // Rows of the first list carry the customer under CustID1, while the
                            // old type is still read from CustTypeID.
                            long CustID = row["CustID1"].ToString().StrToLong();
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Customer_UpdateCustType(Bp.LoginCommID.StrToInt(), CustID, CustTypeID);
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CustTypeChange_Ins(Bp.LoginCommID.StrToInt(), CustID, row["CustTypeID"].ToString().StrToLong(), CustTypeID, Bp.LoginUserCode);
                        }
                    }
                }

                if (CustObjType.Contains("2"))
                {
                    DataTable AllData2 = JSONHelper.JsonToDataTable(CMDR["AllData2"].ToString());
                    if (AllData2.Rows.Count > 0)
                    {
                        foreach (DataRow row in AllData2.Rows)
                        {
                            // Rows of the second list carry the customer under CustID2; otherwise
                            // this loop matches the one above.
                            long CustID = row["CustID2"].ToString().StrToLong();
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Customer_UpdateCustType(Bp.LoginCommID.StrToInt(), CustID, CustTypeID);
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CustTypeChange_Ins(Bp.LoginCommID.StrToInt(), CustID, row["CustTypeID"].ToString().StrToLong(), CustTypeID, Bp.LoginUserCode);
                        }
                    }
                }


                return "true";
            }
            catch (Exception)
            {
                // A failure in either list returns "false" without undoing the updates already
                // issued.
                return "false";
            }
        }
        #endregion
        #region 【客户中心】家庭成员
        /// <summary>
        /// 家庭成员
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchHousehold(DataTable Data)
        {
            string strResult = "";
            DataSet CMDS = new DataSet();
            DataRow CMDR = Data.Rows[0];
            int PageCount, RowCount;
            StringBuilder SQLEx = new StringBuilder("");
            string TableName = "";
            #region 查询条件
            // Unlike the "searchhousehold" case, this search treats active members as those with
            // IsDelete = 0.
            SQLEx.Append("  and CommID = " + Bp.LoginCommID + "  and IsDelete = 0  ");

            if (Data.Columns.Contains("CustName") && CMDR["CustName"] != null && CMDR["CustName"].ToString() != "")
            {
                SQLEx.Append(" and CustName like '%" + CMDR["CustName"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("RoomSign") && CMDR["RoomSign"] != null && CMDR["RoomSign"].ToString() != "")
            {
                SQLEx.Append(" and RoomSign like '%" + CMDR["RoomSign"].ToString().ChkStr().ToWildcard() + "%'");
            }
            if (Data.Columns.Contains("MemberName") && CMDR["MemberName"] != null && CMDR["MemberName"].ToString() != "")
            {
                SQLEx.Append(" and MemberName like '%" + CMDR["MemberName"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("PaperCode") && CMDR["PaperCode"] != null && CMDR["PaperCode"].ToString() != "")
            {
                SQLEx.Append(" and PaperCode like '%" + CMDR["PaperCode"].ToString().ChkStr() + "%' ");
            }
            if (Data.Columns.Contains("DrJob") && CMDR["DrJob"] != null && CMDR["DrJob"].ToString() != "")
            {
                SQLEx.Append(" and Job = '" + CMDR["DrJob"].ToString().Replace("'", "''") + "' ");
            }
            if (Data.Columns.Contains("intrest") && CMDR["intrest"] != null && CMDR["intrest"].ToString() != "")
            {
                // A comma list is expanded into ORed exact matches on HoldIDInterests, while a
                // single value is matched anywhere with LIKE. For "a,b", the trimming works as
                // traced in Operate.
                if (CMDR["intrest"].ToString().Contains(","))
                {
                    string[] listIntrest = CMDR["intrest"].ToString().Split(',');
                    string StrIntrest = " and (";
                    foreach (string item in listIntrest)
                    {
                        StrIntrest = StrIntrest + " HoldIDInterests in ('" + item.Replace("'", "''") + "') or ";
                    }
                    StrIntrest = StrIntrest.Substring(1, (StrIntrest.LastIndexOf("or") - 1));
                    StrIntrest += " ) ";
                    SQLEx.Append(StrIntrest);
                }
                else
                {
                    SQLEx.Append(" and HoldIDInterests like '%" + CMDR["intrest"].ToString().Replace("'", "''") + "%' ");
                }
            }
            #region 门禁卡管理搜索
            // The same card subqueries as the "searchhousehold" case; each filter may be met by a
            // different card.
            if (Data.Columns.Contains("IsCardIssuing") && CMDR["IsCardIssuing"] != null && CMDR["IsCardIssuing"].ToString() != "")
            {
                SQLEx.Append(" and HoldID IN(SELECT HoldID FROM Tb_HSPR_CustCard WHERE IsCardIssuing='" + CMDR["IsCardIssuing"].ToString().Replace("'", "''") + "')");
            }
            if (Data.Columns.Contains("CardState") && CMDR["CardState"] != null && CMDR["CardState"].ToString() != "")
            {
                SQLEx.Append(" and HoldID IN(SELECT HoldID FROM Tb_HSPR_CustCard WHERE CardState='" + CMDR["CardState"].ToString().Replace("'", "''") + "')");
            }
            if (Data.Columns.Contains("CardNum") && CMDR["CardNum"] != null && CMDR["CardNum"].ToString() != "")
            {
                SQLEx.Append(" and HoldID IN(SELECT HoldID FROM Tb_HSPR_CustCard WHERE CardNum='" + CMDR["CardNum"].ToString().Replace("'", "''") + "')");
            }
            #endregion
            new BasePage().LoginExcelSQL = SQLEx.ToString();
            TableName = "view_HSPR_Household_Filter";

            #endregion
            // Sorted and keyed by HoldID with flag 0.
            CMDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RowCount, SQLEx.ToString(), Convert.ToInt32(CMDR["page"]), Convert.ToInt32(CMDR["rows"].ToString()), "HoldID", 0, TableName, "HoldID");

            strResult = JSONHelper.ToEasyUiGrid(CMDS);
            return strResult;

        }
        #endregion
        /// <summary>
        /// 搜索客户ID
        /// </summary>
        /// <param name="StrRoomID">房间ID</param>
        /// <returns></returns>
        public string SearchCustIDByRoomID(string StrRoomID)
        {
            string strResult = "";
            // StrToLong makes the room ID numeric before it is built into the condition, which is
            // combined with the current community.
            long RoomID = StrRoomID.StrToLong();
            string sql = " and RoomID=" + RoomID + " and CommID=" + Bp.LoginCommID;
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Customer_SearchCustIDByRoomID(sql);
            // The first matching row's CustID is returned; with no match the result is the empty
            // string.
            if (dt.Rows.Count > 0)
            {
                strResult = dt.Rows[0]["CustID"].ToString();
            }
            return strResult;
        }

        /// <summary>
        /// 校验办卡状态是否可编辑
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string ValidateChangeIsRight(DataTable Data)
        {
            DataRow CMDR = Data.Rows[0];
            // Returns a message when the requested state change is refused and "true" when it is
            // allowed. A card whose CardType is "业主卡", or a request without a CardType column,
            // always passes.
            if (CMDR["OpType"].ToString() == "Edit")
            {
                if (Data.Columns.Contains("CardType") && CMDR["CardType"].ToString() != "业主卡")
                {
                    // An edit from "0001" may only move to "0002" or "0006". For example, "0001"
                    // to "0003" is refused, while "0002" to "0003" passes.
                    if (Data.Columns.Contains("OldAuditingState")&& CMDR["OldAuditingState"].ToString() == "0001" && CMDR["AuditingState"].ToString() != "0002" && CMDR["AuditingState"].ToString() != "0006")
                    {
                        //新申办
                        return "办卡状态不允许在未审核通过的时候修改为其他状态.";
                    }
                    // Moving from "0001" or "0006" to "0002" also requires at least one charged or
                    // prepaid fee row for this card.
                    if (Data.Columns.Contains("OldAuditingState") && (CMDR["OldAuditingState"].ToString() == "0001" || CMDR["OldAuditingState"].ToString() == "0006") && CMDR["AuditingState"].ToString() == "0002")
                    {
                        string sql = "select * from View_Hspr_GetCustCardIsCharge t where t.CustCardID='" + CMDR["Id"].ToString().Replace("'", "''") + "' and (t.IsCharge=1 or t.IsPrec=1) ";
                        // This query runs on PubConstant.PrivateConnectionString, not
                        // LoginSQLConnStr.
                        DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sql).Tables[0];
                        // No fee row blocks the change with the payment message.
                        if (dt.Rows.Count == 0)
                        {
                            return "当前办卡没有完成费用的办理，请先缴清费用后再修改办卡状态.";
                        }
                    }


                }
            }
            else
            {
                if (Data.Columns.Contains("CardType") && CMDR["CardType"].ToString() != "业主卡")
                {
                    // A new card may be saved only with an empty AuditingState or "0001"; any
                    // other state is refused.
                    if (Data.Columns.Contains("AuditingState") && CMDR["AuditingState"].ToString() != "" && CMDR["AuditingState"].ToString() != "0001")
                    {
                        //新申办
                        return "新增出入卡办理，请缴费后再修改办卡状态.";
                    }
                }
            }
            // Reached when none of the checks above refused the change.
            return "true";
        }

        /// <summary>
        /// 记录客户修改日志
        /// </summary>
        /// <param name="LogType">对应模块</param>
        /// <param name="LogMemo">操作内容</param>
        /// <param name="CustID">客户ID</param>
        private void SaveCustomerLog(string LogType, string LogMemo, string CustID)
        {
            try
            {
                // The log row gets a new GUID and the server time. The type, memo and customer ID
                // have quotes doubled, and the community and user come from Bp.
                string sqlInsert = string.Format(@" insert into TB_HSPR_Customer_Log 
                                                                (IID,LogType,CommID,LogTime,LogUserCode,LogMemo,CustID)
                                                                values
                                                                (newid(),'{0}','{1}',getdate(),'{2}','{3}','{4}')", LogType.Replace("'", "''"), Bp.LoginCommID, Bp.LoginUserCode, LogMemo.Replace("'", "''"), CustID.Replace("'", "''"));
                // The insert goes through PubConstant.PrivateConnectionString. The row count is
                // not used, and any exception is swallowed, so logging never interrupts the
                // caller.
                int count = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sqlInsert);
            }
            catch (Exception)
            {
            }
        }
    }
}
