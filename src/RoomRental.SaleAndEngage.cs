/*
 * Serves the paged grids and actions behind customer sale records, lease contracts, rent deduction
 * rules, monthly rent calculation and lease statistics. Each method takes a one-row request table
 * and reads optional columns, treating a missing column as an empty string. List methods build a
 * SQL condition fragment of chained " and ..." clauses, mostly scoped to the logged-in community
 * in Bp, and pass it with the requested page and page size to BaseGetData.GetList over a view. The
 * result is returned as EasyUI grid JSON, and several list methods also leave their condition in
 * Bp.LoginExcelSQL. Action methods delegate to TWBusinRule or a work object and return a
 * "true|message" or "false|message" string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Common;
using DapperExtensions;
using Model;
using System.Collections.Generic;
using System.Linq;
using BLL;
using DapperExtensions.Mapper;
using DBComTables;
using Dapper;
using Newtonsoft.Json;
using System.Transactions;
using DBComTables.HSPR;
using System.IO.Compression;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using DBComTables.Sys;
using DBUtility;
using BusinessRule;
using System.Web;
using DBComTables.Fee;
using DBComTables.Customer;

namespace Libraries
{
    public partial class RoomRental: PubInfo
    {
        /// <summary>
        /// 分页查询客户租赁基础信息客户销售管理筛选
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string SaleRoomSearchList(DataTable Data)
        {
            // Only the first row is read, so the caller must send at least one row; "page" and
            // "rows" are read later without a column check, so they are required.
            DataRow dr = Data.Rows[0];

            string CustName = "";

            // Each optional filter falls back to an empty string when its column is absent, and an
            // empty value adds no clause below.
            if (Data.Columns.Contains("CustName"))
            {
                CustName = dr["CustName"].ToString();
            }

            string MasterName = "";

            if (Data.Columns.Contains("MasterName"))
            {
                MasterName = dr["MasterName"].ToString();
            }

            string RoomSign = "";

            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = dr["RoomSign"].ToString();
            }

            string FixedTel = "";

            if (Data.Columns.Contains("FixedTel"))
            {
                FixedTel = dr["FixedTel"].ToString();
            }

            string MobilePhone = "";

            if (Data.Columns.Contains("MobilePhone"))
            {
                MobilePhone = dr["MobilePhone"].ToString();
            }

            string ChargeBeginTime = "";

            if (Data.Columns.Contains("ChargeBeginTime"))
            {
                ChargeBeginTime = dr["ChargeBeginTime"].ToString();
            }

            string ChargeEndTime = "";

            if (Data.Columns.Contains("ChargeEndTime"))
            {
                ChargeEndTime = dr["ChargeEndTime"].ToString();
            }
            // The community ID goes through StrToInt and back to text, so this clause always holds
            // a numeric literal.
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            // Every clause starts with " and " so clauses can be appended in any order; the base
            // limits results to undeleted rows of the current community.
            string strWhere = "  and IsDelete = 0 and CommID = " + CommID.ToString() + " ";
            // LiveType1 is matched to the Owner value and IsSale to 1, so this grid lists only
            // owner records flagged as sold.
            strWhere += " and LiveType1 = " + TypeRule.TWLiveType.Owner.ToString() + " ";
            strWhere += " and IsSale = 1 ";

            // Only the customer name is trimmed before the emptiness test; the other text fields
            // are tested as received and trimmed only when written into the clause.
            if (CustName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And CustName like '%" + AppGlobal.ChkStr(CustName.ToString().Trim()) + "%'" ;
            }

            if (MasterName.ToString() != "")
            {
                strWhere = strWhere + " And MasterName like '%" + AppGlobal.ChkStr(MasterName.ToString().Trim()) + "%'" ;
            }

            if (RoomSign.ToString() != "")
            {
                // Room sign is the one text field here that also passes through ToWildcard, and it
                // is not trimmed.
                strWhere = strWhere + " And RoomSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(RoomSign)) + "%'";
            }

            if (FixedTel.ToString() != "")
            {
                strWhere = strWhere + " And FixedTel like '%" + AppGlobal.ChkStr(FixedTel.ToString().Trim()) + "%'" ;
            }

            if (MobilePhone.ToString() != "")
            {
                strWhere = strWhere + " And MobilePhone like '%" + AppGlobal.ChkStr(MobilePhone.ToString().Trim()) + "%'" ;
            }

            // StrDateToDate turns each bound into a date string, and an empty result leaves that
            // bound off, so either end of the range can be given alone.
            string ChargeBeginTime1 = AppGlobal.StrDateToDate(ChargeBeginTime);
            string ChargeEndTime1 = AppGlobal.StrDateToDate(ChargeEndTime);

            if (ChargeBeginTime1 != "")
            {
                // Both time bounds are inclusive (>= and <=), so a row whose ChargeTime equals a
                // bound is kept.
                strWhere = strWhere + " and ChargeTime >= '" + ChargeBeginTime1 + "' ";
            }
            if (ChargeEndTime1 != "")
            {
                strWhere = strWhere + " and ChargeTime <= '" + ChargeEndTime1 + "' ";
            }

            // The finished condition is saved on Bp so a later call using the same Bp object can
            // reuse the same filter.
            Bp.LoginExcelSQL = strWhere;

            string myViewName = "view_HSPR_Customer_SaleFilter";
            int iColCount = 0;
            int iRowCount = 0;
            // The page number and page size come from the request, and results are sorted by
            // ChargeTime with sort flag 1 and keyed by CustID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iColCount, out iRowCount, strWhere.ToString(),
                            Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "ChargeTime", 1,
                            myViewName, "CustID");

            // The whole data set returned by GetList is converted into the grid JSON format.
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 分页查询客户租赁基础信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string SaleRoomHisList(DataTable Data)
        {
            // Same single-row request contract as the other list methods; "page" and "rows" are
            // required.
            DataRow dr = Data.Rows[0];

            int iColCount;
            int iRowCount;

            // The community ID is inserted as the raw login string here rather than through
            // StrToInt, and the condition has no IsDelete clause.
            string strWhere = " and CommID = " + Bp.LoginCommID + " ";
            // This view is filtered on LiveType, whereas the sale search filters LiveType1.
            strWhere = strWhere + " and LiveType = " + TypeRule.TWLiveType.Owner.ToString() + " ";
            strWhere += " and IsSale = 1 ";
            string CustName = "";

            if (Data.Columns.Contains("CustName"))
            {
                CustName = dr["CustName"].ToString();
            }

            // The customer name is the only optional filter this history grid accepts.
            if (CustName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And CustName like '%" + AppGlobal.ChkStr(CustName.ToString().Trim()) + "%'";
            }

            string myViewName = "view_HSPR_Customer_SaleHisFilter";
            // Uses the same paging, sort field, sort flag and key as the sale search, but over the
            // history view.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iColCount, out iRowCount, strWhere.ToString(),
                            Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "ChargeTime", 1,
                            myViewName, "CustID");

            return JSONHelper.ToEasyUiGrid(ds);

        }
        /// <summary>
        /// 分页查询客户租赁基础信息客户销售管理计费基础表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string SaleRoomCostStanList(DataTable Data)
        {
            // Returns the fee standard settings of one customer on one room, so both IDs are
            // expected in the request.
            DataRow dr = Data.Rows[0];
            string CustID = "";

            if (Data.Columns.Contains("CustID"))
            {
                CustID = dr["CustID"].ToString();
            }

            string RoomID = "";

            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = dr["RoomID"].ToString();
            }

            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            // Both IDs are converted to long before being written into the condition, so each
            // clause holds a numeric literal whatever text was sent.
            long iCustID = AppGlobal.StrToLong(CustID.ToString());
            long iRoomID = AppGlobal.StrToLong(RoomID.ToString());
            string strWhere = "  and IsDelete = 0 and CommID = " + iCommID.ToString() + " ";
            // CustID and RoomID are always filtered, even when the columns are missing, in which
            // case the value StrToLong gives for an empty string is used.
            strWhere = strWhere + " And CustID = " + iCustID.ToString() + " ";
            strWhere = strWhere + " And RoomID = " + iRoomID.ToString() + " ";

            string myViewName = "view_HSPR_CostStanSetting_Filter";
            int iColCount = 0;
            int iRowCount = 0;
            // The sort expression lists three columns (customer, cost item, standard sign) with
            // flag 0, and rows are keyed by IID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iColCount, out iRowCount, strWhere.ToString(),
                        Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "CustID ,CostID , StanSign  ", 0,
                        myViewName, "IID");

            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 分页查询客户租赁基础信息客户销售管理计费基础表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string SaleRoomCostStanLists(DataTable Data)
        {
            // Multi-select form of SaleRoomCostStanList: the request carries comma-separated
            // customer and room ID lists.
            DataRow dr = Data.Rows[0];

            string CustIDs = "";

            if (Data.Columns.Contains("CustIDs"))
            {
                CustIDs = dr["CustIDs"].ToString();
            }

            string RoomIDs = "";

            if (Data.Columns.Contains("RoomIDs"))
            {
                RoomIDs = dr["RoomIDs"].ToString();
            }

            string strWhere = "  and IsDelete = 0 and CommID = " + Bp.LoginCommID.ToString() + " ";
            // ToIdList keeps only entries that parse as integers, so the IN lists contain nothing
            // but numeric literals.
            strWhere = strWhere + " And CustID in (" + ToIdList(CustIDs.ToString()) + ") ";
            // The two IN filters are independent, so any listed customer paired with any listed
            // room matches, not just pairs in matching positions.
            strWhere = strWhere + " And RoomID in (" + ToIdList(RoomIDs.ToString()) + ") ";

            string myViewName = "view_HSPR_CostStanSetting_Filter";
            int iColCount = 0;
            int iRowCount = 0;
            // Paging, sort and key match the single-customer version so both grids show the same
            // layout.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iColCount, out iRowCount, strWhere.ToString(),
                        Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "CustID ,CostID , StanSign  ", 0,
                        myViewName, "IID");

            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 逗号分隔的编号列表，只保留数字编号
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>

        private static string ToIdList(string ids)
        {
            // Splits on commas, trims each entry and keeps it only if long.TryParse succeeds,
            // re-serializing the parsed value. For example " 12, 007,abc,,-3" gives "12,7,-3":
            // "abc" and the empty entry are dropped, "007" becomes "7" and the sign is kept.
            // Duplicates are kept, values beyond the long range fail to parse and are dropped, and
            // if nothing parses the result is an empty string. A null argument would throw on
            // Split; the callers here always pass a string.
            List<string> list = new List<string>();

            foreach (string item in ids.Split(','))
            {
                long id;

                if (long.TryParse(item.Trim(), out id))
                {
                    list.Add(id.ToString());
                }
            }

            // Joining the kept values with commas produces text ready for a SQL IN (...) list.
            return string.Join(",", list);
        }


        /// <summary>
        /// 分页查询合同基础信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string LeaseEngageList(DataTable Data)
        {
            // Pages lease contracts of the current community, with four text filters and two date
            // ranges.
            DataRow dr = Data.Rows[0];

            string CustName = "";

            if (Data.Columns.Contains("CustName"))
            {
                CustName = dr["CustName"].ToString();
            }

            string RoomSigns = "";

            if (Data.Columns.Contains("RoomSigns"))
            {
                RoomSigns = dr["RoomSigns"].ToString();
            }

            string ContSign = "";

            if (Data.Columns.Contains("ContSign"))
            {
                ContSign = dr["ContSign"].ToString();
            }

            string LeaseContName = "";

            if (Data.Columns.Contains("LeaseContName"))
            {
                LeaseContName = dr["LeaseContName"].ToString();
            }

            string FeesDueDateStart = "";

            if (Data.Columns.Contains("FeesDueDateStart"))
            {
                FeesDueDateStart = dr["FeesDueDateStart"].ToString();
            }

            string FeesDueDateEnd = "";

            if (Data.Columns.Contains("FeesDueDateEnd"))
            {
                FeesDueDateEnd = dr["FeesDueDateEnd"].ToString();
            }

            string AccountsDueDateStart = "";

            if (Data.Columns.Contains("AccountsDueDateStart"))
            {
                AccountsDueDateStart = dr["AccountsDueDateStart"].ToString();
            }

            string AccountsDueDateEnd = "";

            if (Data.Columns.Contains("AccountsDueDateEnd"))
            {
                AccountsDueDateEnd = dr["AccountsDueDateEnd"].ToString();
            }

            // The community ID is appended as the raw login string.
            string strWhere = "  and CommID = " + Bp.LoginCommID + "  ";

            if (CustName.ToString().Trim() != "")
            {
                // Text filters are passed through ChkStr and then ToWildcard before being wrapped
                // in % for a contains-style LIKE.
                strWhere = strWhere + " And CustName like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(CustName.ToString().Trim())) + "%'";
            }

            if (RoomSigns.ToString().Trim() != "")
            {
                strWhere = strWhere + " And RoomSigns like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(RoomSigns.ToString().Trim())) + "%'";
            }

            if (ContSign.ToString().Trim() != "")
            {
                strWhere = strWhere + " And ContSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(ContSign.ToString().Trim())) + "%'";
            }

            if (LeaseContName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And LeaseContName like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(LeaseContName.ToString().Trim())) + "%'";
            }

            // A fee due date range is applied only when both ends are given; a single bound on its
            // own is ignored.
            if (FeesDueDateStart !="" && FeesDueDateEnd != "" )
            {
                
                // Each bound is parsed and split into year, month and day, then rebuilt with
                // 00:00:00 for the start and 23:59:59 for the end, so choosing the same day for
                // both ends covers that whole day.
                string dT1= AppGlobal.CheckDateTime(AppGlobal.StrToDate(FeesDueDateStart).Year.ToString(), AppGlobal.StrToDate(FeesDueDateStart).Month.ToString(), AppGlobal.StrToDate(FeesDueDateStart).Day.ToString(), "00", "00", "00");
                string dT2 = AppGlobal.CheckDateTime(AppGlobal.StrToDate(FeesDueDateEnd).Year.ToString(), AppGlobal.StrToDate(FeesDueDateEnd).Month.ToString(), AppGlobal.StrToDate(FeesDueDateEnd).Day.ToString(),"23", "59", "59");

                strWhere = strWhere + " and FeesDueDate between '" + dT1 + "' and '" + dT2 + "' ";

            }

            // The accounts due date range follows the same rule: both ends or nothing, whole days
            // inclusive.
            if (AccountsDueDateStart != "" && AccountsDueDateEnd != "")
            {

                string dT1 = AppGlobal.CheckDateTime(AppGlobal.StrToDate(AccountsDueDateStart).Year.ToString(), AppGlobal.StrToDate(AccountsDueDateStart).Month.ToString(), AppGlobal.StrToDate(AccountsDueDateStart).Day.ToString(), "00", "00", "00");
                string dT2 = AppGlobal.CheckDateTime(AppGlobal.StrToDate(AccountsDueDateEnd).Year.ToString(), AppGlobal.StrToDate(AccountsDueDateEnd).Month.ToString(), AppGlobal.StrToDate(AccountsDueDateEnd).Day.ToString(), "23", "59", "59");

                strWhere = strWhere + " and AccountsDueDate between '" + dT1 + "' and '" + dT2 + "' ";

            }

            // The contract filter is kept on Bp for later reuse, like the customer searches.
            Bp.LoginExcelSQL = strWhere;

            string myViewName = "view_HSPR_LeaseEngage_Filter";
            int iColCount = 0;
            int iRowCount = 0;
            
            // Contracts are sorted and keyed by EngageID, with sort flag 1.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iColCount, out iRowCount, strWhere.ToString(),
                        Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "EngageID", 1,
                        myViewName, "EngageID");

            return JSONHelper.ToEasyUiGrid(ds);

        }

        /// <summary>
        /// 删除基础信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string LeaseEngageDelete(DataTable Data)
        {
            // Any exception inside, including a missing request row, turns into the fixed failure
            // reply, and the exception detail is discarded.
            try
            {
                DataRow dr = Data.Rows[0];
                string EngageID = "";

                if (Data.Columns.Contains("EngageID"))
                {
                    EngageID = dr["EngageID"].ToString();
                }

                // A new business-rule object is built on each call from the session connection
                // string.
                TWBusinRule rb = new TWBusinRule(Bp.LoginSQLConnStr);
                // When the EngageID column is absent, the value StrToLong gives for an empty
                // string is passed to the delete.
                rb.HSPR_LeaseEngage_Base_Delete(AppGlobal.StrToLong(EngageID));

                // The reply is a "status|message" pair that the caller splits on the bar.
                return "true|删除成功";

            }
            catch
            {
                return "false|删除失败";
            }

        }

        /// <summary>
        /// 分页查询租赁合同中的租金扣除规则
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string LeaseContEngageList(DataTable Data)
        {

            // Lists all rent deduction settings of one contract and attaches to each a block of
            // HTML that shows its conditions.
            DataRow dr = Data.Rows[0];

            string ContID = "";

            if (Data.Columns.Contains("ContID"))
            {
                ContID = dr["ContID"].ToString();
            }

            int CommID1 = AppGlobal.StrToInt(Bp.LoginCommID);
            long ContID1 = AppGlobal.StrToLong(ContID);

            // Both IDs go through numeric conversion, so the condition holds only numeric
            // literals.
            string strWhere = " and CommID = " + CommID1.ToString() + " and ContID = " + ContID1.ToString() + " ";

            // The filter object carries the condition in SQLEx and is passed by ref to the base
            // filter call.
            TbHSPRLeaseDeductSetting pubTable = new TbHSPRLeaseDeductSetting();
            pubTable.SQLEx = strWhere;

            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseDeductSetting_Base_Filter(ref pubTable);
            
            // An extra string column is added to the result to hold each setting's rendered
            // condition markup.
            dt.Columns.Add("DeductSetting", typeof(string));

            if (dt.Rows.Count > 0)
            {

                // Each setting triggers its own condition query, so a contract with n settings
                // costs n + 1 queries.
                foreach (DataRow drr in dt.Rows)
                {
                    // The setting ID is written as a quoted string literal taken from the fetched
                    // row.
                    string ss = " and DeductSetID='" + drr["DeductSetID"]?.ToString() + "' ";

                    TbHSPRLeaseDeductSettingCondition pubTable1 = new TbHSPRLeaseDeductSettingCondition();
                    pubTable1.SQLEx = ss;

                    DataTable dt1 = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseDeductSettingCondition_Base_Filter(ref pubTable1);

                    // A DataView sort does not reorder dt1.Rows, which is why the loop below walks
                    // myDataView.ToTable(), a sorted copy ordered by start and then end condition.
                    DataView myDataView = dt1.DefaultView;
                    myDataView.Sort = "StartCondition,EndCondition ";

                    if (dt1.Rows.Count > 0)
                    {
                        string myStr="";

                        foreach (DataRow dr1 in myDataView.ToTable().Rows)
                        {
                            // Each condition becomes one bordered line of three 151px cells
                            // (start, end and amount), stacked in sort order.
                            myStr = myStr + "<div style='border-bottom:1px #cccccc dotted;height:26px;line-height:26px'>" +
                                         "<div style='width:151px;text-align:center;float:left;border-right:1px #cccccc dotted;height:26px;line-height:26px' >"+ dr1["StartCondition"].ToString() + "</div>" +
                                         "<div style ='width:151px;text-align:center;float:left;border-right:1px #cccccc dotted;height:26px;line-height:26px' >" + dr1["EndCondition"].ToString() + "</div>" +
                                         "<div style ='width:151px;text-align:center;float:left;height:26px;line-height:26px'>" + dr1["CondStanAmount"].ToString() + "</div >" +
                                     "</div>";

                        }

                        drr["DeductSetting"] = myStr;

                    }
                    else
                    {
                        // A setting with no conditions still gets three empty cells, so its grid
                        // cell keeps the same width and height as filled ones.
                        drr["DeductSetting"] = "<div style='width:151px;text-align:center;float:left;border-right:1px #cccccc dotted;height:26px;line-height:26px'>" + "</div>" +
                                              "<div style ='width:151px;text-align:center;float:left;border-right:1px #cccccc dotted;height:26px;line-height:26px' >" + "</div>" +
                                              "<div style ='width:151px;text-align:center;float:left;height:26px;line-height:26px'>" + "</div> ";
                    }

                }

            }

            // Settings are ordered by BeginDate through a sorted copy of the table.
            DataView myDataView1 = dt.DefaultView;
            myDataView1.Sort = "BeginDate";

            // No paging is applied: every setting is returned at once, and the reported total
            // equals the row count.
            return JSONHelper.DataTableToEasyUiJson(dt.Rows.Count, myDataView1.ToTable());

        }

        /// <summary>
        /// 分页查询租赁合同中的租金扣除规则2
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string LeaseContEngageDeductSettingConditionList(DataTable Data)
        {

            // Reads the conditions of one deduction setting identified by DeductSetID.
            DataRow dr = Data.Rows[0];

            string DeductSetID = "";

            if (Data.Columns.Contains("DeductSetID"))
            {
                DeductSetID = dr["DeductSetID"].ToString();
            }

            // Single quotes in the ID are doubled before it is embedded as a quoted string
            // literal.
            string strWhere = " and DeductSetID='" + DeductSetID.Replace("'", "''") + "' ";

            TbHSPRLeaseDeductSettingCondition pubTable1 = new TbHSPRLeaseDeductSettingCondition();
            pubTable1.SQLEx = strWhere;

            // The condition rows are read through the same filter call that LeaseContEngageList
            // uses per setting.
            DataTable dt1 = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseDeductSettingCondition_Base_Filter(ref pubTable1);

            // The return value is a markup string rather than grid JSON, unlike the other list
            // methods.
            if (dt1.Rows.Count > 0)
            {
                string myStr = "";

                foreach (DataRow dr1 in dt1.Rows)
                {
                    myStr = "<div style=\"width:151px;text-align:center;float:left;border-right:1px #cccccc dotted;height:26px;line-height:26px\" > 4444 </ div >" +
                              "< div style =\"width:151px;text-align:center;float:left;border-right:1px #cccccc dotted;height:26px;line-height:26px\" >2233  </ div >" +
                              "< div style =\"width:151px;text-align:center;float:left;height:26px;line-height:26px\" >222</ div > " ;

                }
                return myStr;
            }
            else
            {
                // With no conditions, a row of three empty cells is returned.
                return "<div style=\"width:151px;text-align:center;float:left;border-right:1px #cccccc dotted;height:26px;line-height:26px\" >  </ div >" +
                          "< div style =\"width:151px;text-align:center;float:left;border-right:1px #cccccc dotted;height:26px;line-height:26px\" >  </ div >" +
                          "< div style =\"width:151px;text-align:center;float:left;height:26px;line-height:26px\" ></ div > " ;
            }
        }

        /// <summary>
        /// 分页查询租赁合同中的
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string LeaseEngageCalculateList(DataTable Data)
        {
            // Pages the rent calculation rows that belong to the current user.
            DataRow dr = Data.Rows[0];

            string CustName = "";

            if (Data.Columns.Contains("CustName"))
            {
                CustName = dr["CustName"].ToString();
            }

            string RoomSign = "";

            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = dr["RoomSign"].ToString();
            }

            string ContSign = "";

            if (Data.Columns.Contains("ContSign"))
            {
                ContSign = dr["ContSign"].ToString();
            }

            string LeaseContName = "";

            if (Data.Columns.Contains("LeaseContName"))
            {
                LeaseContName = dr["LeaseContName"].ToString();
            }

            // Calculation rows are scoped to both the community and the logged-in user code, so
            // each user sees only their own rows.
            string strWhere = " and CommID = " + Bp.LoginCommID + " and UserCode = '" + Bp.LoginUserCode + "' ";

            if (CustName.ToString().Trim() != "")
            {
                // The four text filters are trimmed, passed through ChkStr and ToWildcard, and
                // matched as contains.
                strWhere = strWhere + " And CustName like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(CustName.ToString().Trim())) + "%'";
            }

            if (RoomSign.ToString().Trim() != "")
            {
                strWhere = strWhere + " And RoomSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(RoomSign.ToString().Trim())) + "%'";
            }

            if (ContSign.ToString().Trim() != "")
            {
                strWhere = strWhere + " And ContSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(ContSign.ToString().Trim())) + "%'";
            }

            if (LeaseContName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And LeaseContName like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(LeaseContName.ToString().Trim())) + "%'";
            }

            string myViewName = "view_HSPR_LeaseEngageCalculate_Filter";
            int iColCount = 0;
            int iRowCount = 0;


            // Rows are sorted and keyed by CalculateID with sort flag 1.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iColCount, out iRowCount, strWhere.ToString(),
                        Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "CalculateID", 1,
                        myViewName, "CalculateID");

            return JSONHelper.ToEasyUiGrid(ds);

        }

        /// <summary>
        /// 计算月度租金
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string LeaseEngageCalculate(DataTable Data)
        {
            // Runs the monthly rent calculation for one contract and one year and month from the
            // request.
            DataRow dr = Data.Rows[0];

            string ContID = "";

            if (Data.Columns.Contains("ContID"))
            {
                ContID = dr["ContID"].ToString();
            }

            string CreYear1 = "";

            if (Data.Columns.Contains("CreYear1"))
            {
                CreYear1 = dr["CreYear1"].ToString();
            }

            string CreMonth1 = "";

            if (Data.Columns.Contains("CreMonth1"))
            {
                CreMonth1 = dr["CreMonth1"].ToString();
            }

            int CommID1 = AppGlobal.StrToInt(Bp.LoginCommID);
            int Year1 = AppGlobal.StrToInt(CreYear1.ToString());
            int Month1 = AppGlobal.StrToInt(CreMonth1.ToString());
            long ContID1 = AppGlobal.StrToLong(ContID.ToString());
            // The period starts at midnight on the 1st of the requested month.
            DateTime BDate1 = AppGlobal.CheckDateTime(Year1, Month1, 1, 0, 0, 0);  //CreYear  - CreMonth 
            // The period end is requested as day 31 at 23:59:59 for every month; how shorter
            // months are handled rests with AppGlobal.CheckDateTime.
            DateTime EDate1 = AppGlobal.CheckDateTime(Year1, Month1, 31, 23, 59, 59);  // CreYear  - CreMonth 

            TWBusinRule tr = new TWBusinRule(Bp.LoginSQLConnStr);

            // Fetches the contract records of this community and contract that fall in the period,
            // which feed the calculation.
            DataTable dt = tr.HSPR_LeaseEngage_FilterMonth(CommID1, BDate1,EDate1, ContID1);

            if (dt.Rows.Count > 0)
            {

                // A DataTable can belong to only one DataSet, so a copy is added and the original
                // is disposed.
                DataSet ds1 = new DataSet();  //租赁合同记录
                ds1.Tables.Add(dt.Copy());
                dt.Dispose();

                // The work object is configured through fields, including the user code that
                // scopes its output, before dowork is called.
                workLeaseEngageCalculate  work1 = new workLeaseEngageCalculate();
                work1.myDataSet = ds1;
                work1.SQLConnStr = Bp.LoginSQLConnStr;
                work1.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
                work1.UserCode = Bp.LoginUserCode;
                work1.iCreYear = Year1;
                work1.iCreMonth = Month1;
                work1.dowork();

                // State is read right after dowork returns; 2 is treated as success, and any other
                // value as failure with ErrorMsg appended.
                if (work1.State == 2)
                {
                    return  "true|租金计算成功" ;
                }
                else
                {
                    return "false|租金计算失败" + work1.ErrorMsg;
                }
            }
            else
            {
                // With no contract rows in the period, no calculation runs and a failure reply is
                // returned.
                return "false|期间无合同营业额";
            }
        }

        /// <summary>
        /// 租金计费
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string LeaseEngageFees(DataTable Data)
        {
            // Posts the current user's pending calculation rows in this community, the same set
            // LeaseEngageCalculateList pages through and LeaseEngageCalculateDelete removes rows
            // from; nothing is read from the request.
            string strWhere = " and CommID = " + Bp.LoginCommID + " and UserCode = '" + Bp.LoginUserCode + "' ";

            TbHSPRLeaseEngageCalculate pubTable = new TbHSPRLeaseEngageCalculate();
            pubTable.SQLEx = strWhere;

            // All matching rows are fetched at once and handed to the posting work.
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_LeaseEngageCalculate_Base_Filter(ref pubTable);

            // The table is copied into a fresh DataSet, because a table can sit in only one
            // DataSet.
            DataSet ds1 = new DataSet();
            ds1.Tables.Add(dt.Copy());
            dt.Dispose();

            // This work object takes the user code through strUserCode, whereas the calculation
            // work uses UserCode.
            workLeaseEngageFees work1 = new workLeaseEngageFees();
            work1.myDataSet = ds1;
            work1.SQLConnStr = Bp.LoginSQLConnStr;
            work1.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            work1.strUserCode = Bp.LoginUserCode;
            work1.dowork();

            // As with the calculation, State 2 means success and anything else returns the work's
            // error message.
            if (work1.State == 2)
            {
                return "true|租金入账成功";
            }
            else
            {
                return "false|租金入账失败" + work1.ErrorMsg;
            }

        }

        /// <summary>
        /// 删除明细
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string LeaseEngageCalculateDelete(DataTable Data)
        {
            // Deletes one calculation row, so the user can drop a row before posting.
            try
            {
                DataRow dr = Data.Rows[0];
                string CalculateID = "";

                if (Data.Columns.Contains("CalculateID"))
                {
                    CalculateID = dr["CalculateID"].ToString();
                }

                TWBusinRule rb = new TWBusinRule(Bp.LoginSQLConnStr);
                // The request ID is converted with StrToLong, and any exception yields the fixed
                // failure reply.
                rb.HSPR_LeaseEngageCalculate_Base_Delete(AppGlobal.StrToLong(CalculateID));

                return "true|删除成功";

            }
            catch
            {
                return "false|删除失败";
            }

        }

        /// <summary>
        /// 统计左侧树
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string LeaseRoomStatistList(DataTable Data)
        {
            // Optionally rebuilds the lease statistics, then pages the statistic rows for the
            // current user.
            DataRow DR = Data.Rows[0];

            int iColCount;
            int iRowCount;

            string strWhere;

            string StatistType = "";

            // hiIsSQLData is read without a column check, so the request must contain it or the
            // DataRow indexer throws.
            string hiIsSQLData = DR["hiIsSQLData"].ToString();

            string RegionSNums = "";

            if (Data.Columns.Contains("RegionSNums"))
            {
                RegionSNums = DR["RegionSNums"].ToString();
            }

            string BuildSNums = "";

            if (Data.Columns.Contains("BuildSNums"))
            {
                BuildSNums = DR["BuildSNums"].ToString();
            }

            string StatistKind = "";

            if (Data.Columns.Contains("StatistKind"))
            {
                StatistKind = DR["StatistKind"].ToString();
            }

            string stUseType = "";

            // The request column is named strChk, but its value feeds PropertyUses on the
            // statistics work.
            if (Data.Columns.Contains("strChk"))
            {
                stUseType = DR["strChk"].ToString();
            }

            int KindType = AppGlobal.StrToInt(StatistKind);

            string CommIDs = "";

            if (Data.Columns.Contains("CommIDs"))
            {
                CommIDs = DR["CommIDs"].ToString();
            }

            // Community list resolution: a CommIDs value from the request wins; otherwise, without
            // an IsCorp column the login community is used; with an IsCorp column, whatever its
            // value, the list comes from the user's entry nodes.
            if (CommIDs == "")
            {
                if (!Data.Columns.Contains("IsCorp"))
                {
                    CommIDs = Bp.LoginCommID;

                }
                else
                {
                    DataTable dtComm = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_GetEntryNodes(Bp.LoginUserCode, Bp.LoginOrganCode);
                    if (dtComm.Rows.Count > 0)
                    {
                        string commList = "";
                        foreach (DataRow item in dtComm.Rows)
                        {
                            // Entries whose InPopedom is "0" are skipped and the rest are
                            // collected as ",a,b". For example, values 5, 0 and 8 give ",5,8", and
                            // dropping the leading comma leaves "5,8". If every entry is "0", or
                            // the node table is empty, CommIDs stays empty.
                            if (item["InPopedom"].ToString() != "0")
                            {
                                commList = commList + "," + item["InPopedom"].ToString();
                            }
                        }
                        if (commList.Length > 0)
                            commList = commList.Substring(1);
                        CommIDs = commList;
                    }
                }

            }

            // Statistics are regenerated only when hiIsSQLData is "1"; any other value reads the
            // rows left by an earlier run.
            if (hiIsSQLData == "1")
            {

                workLeaseRoomStatist workTest = new workLeaseRoomStatist();
                workTest.SQLConnStr = Bp.LoginSQLConnStr;
                workTest.strUserCode = Bp.LoginUserCode;
                // iCommID is always the login community, while CommIDs may list several
                // communities.
                workTest.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);

                workTest.PropertyUses = stUseType;
                workTest.RegionSNums = RegionSNums.ToString();
                workTest.BuildSNums = BuildSNums.ToString();
                workTest.StatistKind = KindType;
                workTest.CommIDs = CommIDs;

                workTest.dowork();

            }

            if (Data.Columns.Contains("StatistType"))
            {
                StatistType = DR["StatistType"].ToString();
            }

            // The statistic rows are scoped by community and user code.
            strWhere = "  and CommID = " + Bp.LoginCommID + " and UserCode = '"+Bp.LoginUserCode + "' ";
            if (Data.Columns.Contains("IsCorp"))
            {
                // An IsCorp value of "1" replaces the whole condition: the community clause is
                // dropped and only StatType 9 rows of this user remain.
                if (DR["IsCorp"].ToString() == "1")
                {
                    strWhere = "  and UserCode = '" + Bp.LoginUserCode + "' and  StatType = 9  ";
                }
               
            }

            // Each known type also keeps StatType 9 rows; an empty or unknown value adds nothing,
            // so all types show. With IsCorp "1" and type "1", the condition needs StatType = 9
            // and (1 or 9), so only type 9 rows appear.
            switch (StatistType)
            {
                case "0":    //应收金额
                    strWhere += " and (StatType = 0 or StatType = 9) ";
                    break;

                case "1":   //实收金额
                    strWhere += " and (StatType = 1 or StatType = 9) ";
                    break;

                case "2":   //预收金额
                    strWhere += " and (StatType = 2 or StatType = 9) ";
                    break;

                case "3":   //欠收金额
                    strWhere += " and (StatType = 3 or StatType = 9) ";
                    break;

                default:
                    break;
            }


            string myViewName = "view_HSPR_LeaseRoomStatist_Filter";

            // Rows are sorted and keyed by StatID with sort flag 0.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iColCount, out iRowCount, strWhere.ToString(),
                            Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "StatID", 0,
                            myViewName, "StatID");

            return JSONHelper.ToEasyUiGrid(ds);

        }

        /// <summary>
        /// 分页查询租赁商户信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        private string LeaseInfoSeachList(DataTable Data)
        {
            // Pages tenant (client) lease records, optionally across several communities.
            DataRow dr = Data.Rows[0];
            string CommIDs = "";
            if (Data.Columns.Contains("CommIDs"))
            {
                CommIDs = dr["CommIDs"].ToString();
            }
            string CustName = "";

            if (Data.Columns.Contains("CustName"))
            {
                CustName = dr["CustName"].ToString();
            }

            string MasterName = "";

            if (Data.Columns.Contains("MasterName"))
            {
                MasterName = dr["MasterName"].ToString();
            }

            string RoomSign = "";

            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = dr["RoomSign"].ToString();
            }
            // Isnull treats a NULL delete flag as not deleted, so such rows stay visible.
            string strWhere = "  and Isnull(Isdelete,0)=0";
            // An empty CommIDs falls back to the login community; otherwise only the numeric
            // entries kept by ToIdList form the IN list.
            if (CommIDs == "")
            {
                strWhere = strWhere + " and CommID = " + Bp.LoginCommID;
            }
            else {
                strWhere = strWhere + " and CommID in ("+ ToIdList(CommIDs) + ")";
            }
            // Only Client-type residence records are included, the counterpart of the Owner filter
            // used by the sale grids.
            strWhere = strWhere + " and LiveType = " + TypeRule.TWLiveType.Client.ToString() + " ";

            if (CustName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And CustName like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(CustName.ToString().Trim())) + "%'";
            }

            if (MasterName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And MasterName like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(MasterName.ToString().Trim())) + "%'";
            }

            // RoomSign is tested for emptiness without trimming, unlike the two name filters
            // above.
            if (RoomSign != "")
            {
                strWhere = strWhere + " And RoomSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(RoomSign.ToString().Trim())) + "%' ";
            }

            string ReletDate1 = "";

            if (Data.Columns.Contains("ReletDate1"))
            {
                ReletDate1 = dr["ReletDate1"].ToString();
            }

            string ReletDate2 = "";

            if (Data.Columns.Contains("ReletDate2"))
            {
                ReletDate2 = dr["ReletDate2"].ToString();
            }

            // Relet, start and end dates use a half-open range: the lower bound is inclusive (>=)
            // and the upper bound exclusive (<).
            string sT1 = AppGlobal.StrDateToDate(ReletDate1.ToString().Trim());
            string sT2 = AppGlobal.StrDateToDate(ReletDate2.ToString().Trim());

            if (sT1 != "")
            {
                strWhere = strWhere + " and ReletDate >= '" + sT1 + "' ";
            }

            if (sT2 != "")
            {
                strWhere = strWhere + " and ReletDate < '" + sT2 + "'";
            }

            string StartBeginDate = "";

            if (Data.Columns.Contains("StartBeginDate"))
            {
                StartBeginDate = dr["StartBeginDate"].ToString();
            }

            string StartEndDate = "";

            if (Data.Columns.Contains("StartEndDate"))
            {
                StartEndDate = dr["StartEndDate"].ToString();
            }

            string sT3 = AppGlobal.StrDateToDate(StartBeginDate.Trim());
            string sT4 = AppGlobal.StrDateToDate(StartEndDate.Trim());

            if (sT3 != "")
            {
                strWhere = strWhere + " and StartDate >= '" + sT3 + "'  ";
            }

            if (sT4 != "")
            {
                strWhere = strWhere + "  and StartDate < '" + sT4 + "'";
            }

            string EndBeginDate = "";

            if (Data.Columns.Contains("EndBeginDate"))
            {
                EndBeginDate = dr["EndBeginDate"].ToString();
            }


            string EndEndDate = "";

            if (Data.Columns.Contains("EndEndDate"))
            {
                EndEndDate = dr["EndEndDate"].ToString();
            }

            string sT5 = AppGlobal.StrDateToDate(EndBeginDate.Trim());
            string sT6 = AppGlobal.StrDateToDate(EndEndDate.Trim());

            if (sT5 != "")
            {
                strWhere = strWhere + " and EndDate >= '" + sT5 + "'  ";
            }

            if (sT6 != "")
            {
                strWhere = strWhere + "  and EndDate < '" + sT6 + "'";
            }

            string strIsEnd = "";
            if (Data.Columns.Contains("IsEnd"))
            {
                strIsEnd = dr["IsEnd"].ToString();
            }
            // Only the value "1" adds the IsActive = 0 filter; any other value, or a missing
            // column, leaves active state unfiltered.
            if (strIsEnd == "1")
            {
                strWhere = strWhere + "  and IsActive = 0 ";
            }

            //户数起止时间

            string StartChargeTime = "";

            if (Data.Columns.Contains("StartChargeTime"))
            {
                StartChargeTime = dr["StartChargeTime"].ToString();
            }

            string EndChargeTime = "";

            if (Data.Columns.Contains("EndChargeTime"))
            {
                EndChargeTime = dr["EndChargeTime"].ToString();
            }

            // Charge time bounds go through StrToDate and a format string rather than
            // StrDateToDate, so the time of day is written explicitly.
            if (StartChargeTime != "")
            {
                // The start bound is set to the beginning of the given day and is inclusive.
                strWhere = strWhere + "  and ChargeTime >='" + AppGlobal.StrToDate(StartChargeTime).ToString("yyyy-MM-dd 0:00:00") + "' ";
            }

            if (EndChargeTime != "")
            {
                // The end bound is written as 23:59:50 on the given day and is inclusive up to
                // that time.
                strWhere = strWhere + "  and ChargeTime <='" + AppGlobal.StrToDate(EndChargeTime).ToString("yyyy-MM-dd 23:59:50") + "' ";
            }

            // The tenant filter is kept on Bp for later reuse, like the other searches.
            Bp.LoginExcelSQL = strWhere;

            string myViewName = "view_HSPR_Customer_LeaseFilter";
            int iColCount = 0;
            int iRowCount = 0;

            // Rows are sorted by community and then end date with flag 0, and keyed by LiveID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iColCount, out iRowCount, strWhere.ToString(),
                        Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "CommID,EndDate", 0,
                        myViewName, "LiveID");


            return JSONHelper.ToEasyUiGrid(ds);

        }


    }
}
