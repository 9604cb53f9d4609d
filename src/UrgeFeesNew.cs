/*
 * Handles the operation codes for the arrears-reason and fee-urging screens. Each handler reads
 * its parameters from the first row of the incoming DataTable, builds an SQL filter as a run of "
 * and ..." clauses, and passes it to a business-rule or paging call on
 * Bp.ContionString_Burst_Charge_Main. Read handlers serialize the page they get back into EasyUI
 * grid JSON. Most write handlers return the strings "true" or "false", and their own try blocks
 * turn any exception into "false". ArrearsReasonManage creates a master record and then runs a
 * fixed sequence of search and detail calls, with the later calls keyed by the new ArrearsID.
 */
using System.Data;
using System.Text;
using System;
using System.Linq;
using System.Web.Services.Description;
using System.Web.Services;

using HM.Model;
using BusinessRule;

using HM.DBUtility;
using HM.BLL.HSPR;
using HM.Model.HSPR;
using System.Runtime.Serialization.Json;
using System.Web;
using System.Transactions;




using System.Linq.Expressions;

using System.DirectoryServices;
using Newtonsoft.Json.Linq;

using DBUtility;
using Dapper;
using DapperExtensions;


namespace Libraries
{
    /// <summary>
    /// Overrides Operate from PubInfo so that one entry point serves every operation code below;
    /// all database work goes through TWBusinRule, BaseGetData or DbHelperSQLP, using connection
    /// strings read from Bp or PubConstant.
    /// </summary>
    public class UrgeFeesNew : PubInfo
    {
        /** 操作 */
        public override string Operate(string OpType, DataTable Data)
        {
            string sRow = string.Empty;
            // Only the first row is ever read, and every handler receives the same table; an empty
            // table makes Rows[0] throw before the switch is reached.
            DataRow dr = Data.Rows[0];

            // An operation code that matches no case leaves sRow empty, so the caller gets an
            // empty string rather than "true" or "false".
            switch (OpType)
            {
                //督缴率分析管理（ 列表浏览 ）
                case "ArrearsReasonBrowse":
                    sRow = ArrearsReasonBrowse(Data);
                    break;
                //督缴率分析管理-查看文件
                case "ArrearsReasonBrowseShow":
                    sRow = ArrearsReasonBrowseShow(Data);
                    break;
                case "ArrearsReasonDelete":
                    //删除
                    try
                    {
                        // The ArrearsID read, its conversion and the delete all run inside the
                        // try, so a missing column and a failed delete both come back as "false".
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ArrearsReason_Base_Delete(AppGlobal.StrToLong(dr["ArrearsID"].ToString()));
                        sRow = "true";
                    }
                    catch
                    {
                        sRow = "false";
                    }
                    break;
                case "ArrearsReasonManage":
                    sRow = ArrearsReasonManage(Data);
                    break;
                //加载摘要图片
                case "GetArrearsReasonFileList":
                    // Builds the filter for one page of files. It starts by excluding rows flagged
                    // IsDelete, and ISNULL makes a NULL flag count as 0, so those rows are kept.
                    StringBuilder sbwherePlanFiles = new StringBuilder();
                    sbwherePlanFiles.Append(" AND ISNULL(IsDelete,0) = 0");
                    // A non-empty DetailId takes precedence over CustID and RoomID. When neither
                    // DetailId nor the full CustID and RoomID pair is given, the filter selects
                    // every file that is not deleted.
                    if (dr.Table.Columns.Contains("DetailId") && !string.IsNullOrEmpty(dr["DetailId"].ToString()))
                    {
                        //根据单个detailid
                        sbwherePlanFiles.Append(" AND PlanId = '" + AppGlobal.StrToStr(dr["DetailId"].ToString().Trim()) + "'");
                    }
                    //单击，整个客户整个房间
                    else
                    {
                        // Both CustID and RoomID must be present and non-empty. The subquery casts
                        // each matching detail IID to Varchar(50) so that it can be compared with
                        // PlanId as text.
                        if (dr.Table.Columns.Contains("CustID") && !string.IsNullOrEmpty(dr["CustID"].ToString())
                    && dr.Table.Columns.Contains("RoomID") && !string.IsNullOrEmpty(dr["RoomID"].ToString()))
                        {
                            //根据custid,roomid
                            sbwherePlanFiles.Append(" AND PlanId in (select cast(IID as Varchar(50)) from Tb_HSPR_ArrearsReasonDetail where CustID="+ AppGlobal.StrToLong(dr["CustID"].ToString()) + " and RoomID="+ AppGlobal.StrToLong(dr["RoomID"].ToString()) + " )");
                        }
                    }
                    
                    int recordCountPlanFiles, pageCountPlanFiles;
                    // The page and rows values are converted outside any try block, so a missing
                    // or non-numeric value throws out of Operate. The results are sorted by
                    // PhoneName, then PhotoTime.
                    DataSet dsPlanFiles = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out recordCountPlanFiles, out pageCountPlanFiles,
                                                           sbwherePlanFiles.ToString(),
                                                           Convert.ToInt32(dr["page"]),
                                                           Convert.ToInt32(dr["rows"].ToString()),
                                                           "PhoneName,PhotoTime",
                                                           0,
                                                           "Tb_ArrearsReason_Files",
                                                           "Id");
                    // ToEasyUiGrid serializes the whole DataSet that GetList returns.
                    sRow = JSONHelper.ToEasyUiGrid(dsPlanFiles);
                    break;
                //删除图片
                case "DelArrearsReasonFile":
                    // This delete uses PubConstant.PrivateConnectionString, not the Bp connection
                    // string that every other case in this class uses.
                    HM.DBUtility.DbHelperSQLP dbhelperDelArrearsReasonFile = new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString);
                    // Single quotes in FilesId are doubled before the value goes into the literal.
                    // The case returns "true" whenever Query does not throw, even if no row
                    // matched the Id.
                    dbhelperDelArrearsReasonFile.Query("delete Tb_ArrearsReason_Files where Id='" + dr["FilesId"].ToString().Replace("'", "''") + "'");
                    sRow = "true";
                    break;
                case "ArrearsReasonDetail":
                    sRow = ArrearsReasonDetail(Data);
                    break;
                case "UpdateAllIs":
                    sRow = UpdateAllIs(Data);
                    break;
                case "UpdateIs":
                    sRow = UpdateIs(Data);
                    break;
                //保存
                case "ArrearsReasonSave":
                    sRow = ArrearsReasonSave(Data);
                    break;
                case "LoadCorpData":
                    sRow = LoadCorpData(Data);
                    break;
                case "FollowUpLoadCorpData":
                    sRow = FollowUpLoadCorpData(Data);
                    break;

            }

            // Each case has already turned its result into a string, so Operate does no further
            // shaping of the result.
            return sRow;
        }

        /*保存*/
        string ArrearsReasonSave(DataTable Data)
        {


            // The column reads happen before the try block, so a missing column such as
            // FollowUpDate throws out of Operate instead of returning "false". Only the update
            // call itself is guarded.
            DataRow dr = Data.Rows[0];
            long ArrearsID = AppGlobal.StrToLong(dr["ArrearsID"].ToString());
            string ArrearsTypeCode = dr["ArrearsTypeCode"].ToString(); string Measures = dr["Measures"].ToString(); string Remark = dr["Remark"].ToString();
            string PlanYear = dr["PlanYear"].ToString();
            string FollowUpContent= dr["FollowUpContent"].ToString();
            string FollowUpDate= dr["FollowUpDate"].ToString();
            try
            {
                // Along with the row values, the update receives Bp.LoginCommID converted to int,
                // plus Bp.LoginUserCode and Bp.LoginUserName. Any exception from that conversion
                // or from the update returns "false".
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main)
                    .HSPR_ArrearsReasonDetailNew_UpdateSel_Plan(ArrearsID, ArrearsTypeCode, Measures, Remark, PlanYear, Convert.ToInt32(Bp.LoginCommID), Bp.LoginUserCode, Bp.LoginUserName, FollowUpContent, FollowUpDate);


                return "true";
            }
            catch
            {
                return "false";
            }
        }



        string UpdateIs(DataTable Data)
        {
            // Applies a single IsNoPay value to every detail row listed in the AllData JSON. Both
            // columns are optional: a missing AllData stays empty and a missing IsNoPay stays 0.
            DataRow dr = Data.Rows[0];
            string AllData = "";
            if (Data.Columns.Contains("AllData"))
            {
                AllData = dr["AllData"].ToString();
            }

            int IsNoPay = 0;
            if (Data.Columns.Contains("IsNoPay"))
            {
                IsNoPay = AppGlobal.StrToInt(dr["IsNoPay"].ToString());
            }
            // If the parsed table has no rows, the method returns "true" without issuing any
            // update.
            DataTable dt = JSONHelper.JsonToDataTable(AllData);
            if (dt.Rows.Count > 0)
            {
                // The updates are issued one row at a time. An exception stops the loop and
                // returns "false", and the rows handled before it are not revisited.
                try
                {
                    foreach (DataRow item in dt.Rows)
                    {
                        // Each JSON row needs an IID field; if the field is absent, the indexer
                        // throws inside the try and the method returns "false".
                        long iid = AppGlobal.StrToLong(item["IID"].ToString());
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ArrearsReasonDetail_UpdateIsSel(iid, IsNoPay);
                    }
                    return "true";
                }
                catch
                {
                    return "false";
                }
            }
            else
            {
                return "true";
            }
        }




        string UpdateAllIs(DataTable Data)
        {
            // Sets IsNoPay in bulk on every detail row that matches the filter built below. That
            // filter is the same one ArrearsReasonDetail builds for its list, except that it has
            // no ISUrgeFees clause. Every column read is inside the try block.
            DataRow dr = Data.Rows[0];
            try
            {
                string CostID = dr["CostID"].ToString();
                string RoomID = dr["RoomID"].ToString();
                string CustID = "";
                string CutID = "";
                string OptCode_ee = "";
                string OptCode = dr["OptCode"].ToString();
                string OptUserCode = Bp.LoginUserCode;
                int CommID = AppGlobal.StrToInt(Bp.LoginCommID.ToString());
                long ArrearsID = AppGlobal.StrToLong(dr["ArrearsID"].ToString());
                string ViewSearchFlag = AppGlobal.GetViewSearchFlag(CostID, RoomID, CustID);
                //列表搜索临时
                if (OptCode == "")
                {
                    // When the caller sends no OptCode, a new GUID becomes the key for a fresh set
                    // of CostID and RoomID rows written by InsCostID and InsRoomID. These inserts
                    // must run before the update call, because the OptCode_ee and OptCode_mm
                    // clauses below match on this key.
                    OptCode = Guid.NewGuid().ToString();
                    AppGlobal.InsCostID(CostID, CutID, OptUserCode, OptCode, Bp.ContionString_Burst_Charge_Main);
                    AppGlobal.InsRoomID(RoomID, OptUserCode, OptCode, Bp.ContionString_Burst_Charge_Main);
                    OptCode_ee = OptCode;
                }
                //查询条件
                StringBuilder strWhereSql = new StringBuilder();
                // CommID and ArrearsID are always applied. Each optional numeric filter after them
                // is added only when its parsed value is non-zero, so a value of 0 (or one that
                // parses to 0) means no restriction.
                strWhereSql.Append(" and CommID = " + CommID.ToString() + " and ArrearsID = " + ArrearsID.ToString() + "");
                if (AppGlobal.StrToInt(dr["RegionSNum"].ToString()) != 0)
                {
                    strWhereSql.Append(" and RegionSNum = " + AppGlobal.StrToInt(dr["RegionSNum"].ToString()) + " ");
                }
                if (AppGlobal.StrToLong(dr["CustTypeID"].ToString()) != 0)
                {
                    strWhereSql.Append(" and CustTypeID = " + AppGlobal.StrToLong(dr["CustTypeID"].ToString()) + " ");
                }
                if (AppGlobal.StrToLong(dr["ChargeTypeID"].ToString()) != 0)
                {
                    strWhereSql.Append(" and ChargeTypeID = " + AppGlobal.StrToLong(dr["ChargeTypeID"].ToString()) + " ");
                }
                if (AppGlobal.StrToInt(dr["RoomState"].ToString()) != 0)
                {
                    strWhereSql.Append(" and RoomState = " + AppGlobal.StrToInt(dr["RoomState"].ToString()) + " ");
                }
                if (AppGlobal.StrToLong(dr["ArrearsSubID"].ToString()) != 0)
                {
                    strWhereSql.Append(" and ArrearsSubID = " + AppGlobal.StrToLong(dr["ArrearsSubID"].ToString()) + " ");
                }
                // RoomID and CustID are tested as raw text: any non-empty value adds a clause
                // using its StrToLong result. A non-empty RoomID also adds the OptCode_mm clause
                // further down.
                if (dr["RoomID"].ToString() != "")
                {
                    strWhereSql.Append(" and RoomID = " + AppGlobal.StrToLong(dr["RoomID"].ToString()) + " ");
                }
                if (dr["CustID"].ToString() != "")
                {
                    strWhereSql.Append(" and CustID = " + AppGlobal.StrToLong(dr["CustID"].ToString()) + " ");
                }
                //查询年月
                int nBeginYearMonth = AppGlobal.StrToInt(dr["nYear1"].ToString()) * 100 + AppGlobal.StrToInt(dr["nMonth1"].ToString());
                int nEndYearMonth = AppGlobal.StrToInt(dr["nYear2"].ToString()) * 100 + AppGlobal.StrToInt(dr["nMonth2"].ToString());
                // Year and month are packed as year*100+month, for example year 3 and month 7 give
                // 307. This matches the FeesYear*100+FeesMonth expression, so a range can span
                // year boundaries. Each bound is skipped only when its packed value is 0; a month
                // given without a year still applies.
                if (nBeginYearMonth > 0)
                {
                    strWhereSql.Append(" and (FeesYear * 100 + FeesMonth) >= " + nBeginYearMonth.ToString() + " ");
                }
                if (nEndYearMonth > 0)
                {
                    strWhereSql.Append(" and (FeesYear * 100 + FeesMonth) <= " + nEndYearMonth.ToString() + " ");
                }
                // The _ee and _mm clauses pair Bp.LoginUserCode with OptCode, which is either the
                // caller's value or the GUID created above, so they only match rows stored under
                // that pairing.
                if (CostID != "")
                {
                    strWhereSql.Append(" and OptUserCode_ee = '" + OptUserCode + "' and OptCode_ee = '" + OptCode.Replace("'", "''") + "' ");
                }
                if (RoomID != "")
                {
                    strWhereSql.Append(" and OptUserCode_mm = '" + OptUserCode + "' and OptCode_mm = '" + OptCode.Replace("'", "''") + "' ");
                }







                // CustID is still the empty local here, not the row's CustID, so the flag passed
                // on depends only on CostID and RoomID.
                string ViewSearchFlag2 = AppGlobal.GetViewSearchFlag(CostID, RoomID, CustID);

                int UpIs = 0;
                // The IsNoPay column must exist, since reading it throws inside the try; an empty
                // value leaves UpIs at 0.
                if (dr["IsNoPay"].ToString() != "")
                {
                    UpIs = AppGlobal.StrToInt(dr["IsNoPay"].ToString());
                }
                // A single call applies UpIs to every row that the accumulated filter and flag
                // select.
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ArrearsReasonDetail_UpdateAllIsSel(strWhereSql.ToString(), ViewSearchFlag2, UpIs);
                return "true";
            }
            catch
            {
                // This return covers any failure in the method, including a missing column read
                // anywhere above.
                return "false";
            }
        }








        //欠费原因分析管理（打印套打数据库NEW专用）
        string ArrearsReasonDetail(DataTable Data)
        {
            // Returns one EasyUI page of detail rows for ArrearsID, using the same filters as
            // UpdateAllIs plus an optional ISUrgeFees match. Nothing here is inside a try, so a
            // missing column or a failed query propagates out of Operate.
            string result = "";
            DataRow dr = Data.Rows[0];
            string CostID = dr["CostID"].ToString(); string RoomID = dr["RoomID"].ToString(); string CustID = ""; string CutID = "";
            string OptCode_ee = ""; string OptCode = dr["OptCode"].ToString();
            string OptUserCode = Bp.LoginUserCode;
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID.ToString());
            long ArrearsID = AppGlobal.StrToLong(dr["ArrearsID"].ToString());
            string ViewSearchFlag = AppGlobal.GetViewSearchFlag(CostID, RoomID, CustID);
            //列表搜索临时
            if (OptCode == "")
            {
                // The generated OptCode is not returned to the caller, so each request that
                // arrives without one writes a new set of CostID and RoomID rows under a new GUID.
                OptCode = Guid.NewGuid().ToString();
                AppGlobal.InsCostID(CostID, CutID, OptUserCode, OptCode, Bp.ContionString_Burst_Charge_Main);
                AppGlobal.InsRoomID(RoomID, OptUserCode, OptCode, Bp.ContionString_Burst_Charge_Main);
                OptCode_ee = OptCode;
            }
            //查询条件
            StringBuilder strWhereSql = new StringBuilder();
            strWhereSql.Append(" and CommID = " + CommID.ToString() + " and ArrearsID = " + ArrearsID.ToString() + "");
            // ISUrgeFees is compared as a quoted string with its quotes doubled; StrToStr is used
            // only for the emptiness test.
            if (AppGlobal.StrToStr(dr["ISUrgeFees"].ToString()) != "")
            {
                //查询是否有部分收费处理
                strWhereSql.Append(" and ISUrgeFees = '" + dr["ISUrgeFees"].ToString().Replace("'", "''") + "' ");
            }
            if (AppGlobal.StrToInt(dr["RegionSNum"].ToString()) != 0)
            {
                strWhereSql.Append(" and RegionSNum = " + AppGlobal.StrToInt(dr["RegionSNum"].ToString()) + " ");
            }
            if (AppGlobal.StrToLong(dr["CustTypeID"].ToString()) != 0)
            {
                strWhereSql.Append(" and CustTypeID = " + AppGlobal.StrToLong(dr["CustTypeID"].ToString()) + " ");
            }
            if (AppGlobal.StrToLong(dr["ChargeTypeID"].ToString()) != 0)
            {
                strWhereSql.Append(" and ChargeTypeID = " + AppGlobal.StrToLong(dr["ChargeTypeID"].ToString()) + " ");
            }
            if (AppGlobal.StrToInt(dr["RoomState"].ToString()) != 0)
            {
                strWhereSql.Append(" and RoomState = " + AppGlobal.StrToInt(dr["RoomState"].ToString()) + " ");
            }
            if (AppGlobal.StrToLong(dr["ArrearsSubID"].ToString()) != 0)
            {
                strWhereSql.Append(" and ArrearsSubID = " + AppGlobal.StrToLong(dr["ArrearsSubID"].ToString()) + " ");
            }
            if (dr["RoomID"].ToString() != "")
            {
                strWhereSql.Append(" and RoomID = " + AppGlobal.StrToLong(dr["RoomID"].ToString()) + " ");
            }
            if (dr["CustID"].ToString() != "")
            {
                strWhereSql.Append(" and CustID = " + AppGlobal.StrToLong(dr["CustID"].ToString()) + " ");
            }
            //查询年月
            int nBeginYearMonth = AppGlobal.StrToInt(dr["nYear1"].ToString()) * 100 + AppGlobal.StrToInt(dr["nMonth1"].ToString());
            int nEndYearMonth = AppGlobal.StrToInt(dr["nYear2"].ToString()) * 100 + AppGlobal.StrToInt(dr["nMonth2"].ToString());
            // The packed year-month bounds behave exactly as in UpdateAllIs: a bound applies
            // whenever its packed value is above 0.
            if (nBeginYearMonth > 0)
            {
                strWhereSql.Append(" and (FeesYear * 100 + FeesMonth) >= " + nBeginYearMonth.ToString() + " ");
            }
            if (nEndYearMonth > 0)
            {
                strWhereSql.Append(" and (FeesYear * 100 + FeesMonth) <= " + nEndYearMonth.ToString() + " ");
            }
            if (CostID != "")
            {
                strWhereSql.Append(" and OptUserCode_ee = '" + OptUserCode + "' and OptCode_ee = '" + OptCode.Replace("'", "''") + "' ");
            }
            if (RoomID != "")
            {
                strWhereSql.Append(" and OptUserCode_mm = '" + OptUserCode + "' and OptCode_mm = '" + OptCode.Replace("'", "''") + "' ");
            }
            string ViewSearchFlag2 = AppGlobal.GetViewSearchFlag(CostID, RoomID, CustID);
            int recordCount, pageCount;
            // The page and rows values pass through StrToInt, and the paging call also receives
            // ViewSearchFlag2. Only pageCount and the table go into the JSON.
            DataTable dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ArrearsReasonDetail_CutPage(out recordCount, out pageCount, strWhereSql.ToString(), AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString()), ViewSearchFlag2);
            result = JSONHelper.DataTableToEasyUiJson(pageCount, dt);
            return result;
        }


        //督缴率分析管理（ 列表浏览 ）
        string ArrearsReasonBrowse(DataTable Data)
        {
            // Lists master arrears records with ISUrgeFees=1 for Bp.LoginCommID, optionally
            // bounded by FeesStartDate and FeesEndDate values built from the year and month pairs.
            string result = string.Empty;
            DataRow dr = Data.Rows[0];
            //分页、排序
            int recordCount; int pageCount;

            //查询条件
            System.Text.StringBuilder strwhere = new System.Text.StringBuilder();
            strwhere.Append(string.Format("    and ISUrgeFees=1  and CommID = {0}", Bp.LoginCommID));
            //年份区间
            if (Data.Columns.Contains("nYear1") && Data.Columns.Contains("nMonth1"))
            {
                int i_Begin_Date = AppGlobal.StrToInt(dr["nYear1"].ToString()) * 100 + AppGlobal.StrToInt(dr["nMonth1"].ToString());
                // The test > 100 requires a year to be present: year 1 and month 0 give 100 and
                // are skipped, year 1 and month 1 give 101 and are kept, and a month alone is at
                // most 12.
                if (i_Begin_Date > 100)
                {
                    // The start bound asks CheckDateTime for day 1 at 0:00:00. The end bound below
                    // asks for day 31 at 23:59:59, so each bound covers its whole month.
                    string ss = AppGlobal.CheckDateTime(dr["nYear1"].ToString(), dr["nMonth1"].ToString(), "1", "0", "0", "0");
                    strwhere.Append(string.Format("And FeesStartDate >= '{0}'", ss));
                }
            }

            if (Data.Columns.Contains("nYear2") && Data.Columns.Contains("nMonth2"))
            {
                int i_End_Date = AppGlobal.StrToInt(dr["nYear2"].ToString()) * 100 + AppGlobal.StrToInt(dr["nMonth2"].ToString());
                if (i_End_Date > 100)
                {
                    string ss = AppGlobal.CheckDateTime(dr["nYear2"].ToString(), dr["nMonth2"].ToString(), "31", "23", "59", "59");
                    strwhere.Append(string.Format("And FeesEndDate <= '{0}'", ss));
                }
            }


            // The using block disposes the DataTable once it has been serialized, so only the JSON
            // string leaves the block.
            using (
                DataTable dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ArrearsReason_CutPage(out recordCount, out pageCount, strwhere.ToString(),
                    AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString())))
            {
                result = JSONHelper.DataTableToEasyUiJson(pageCount, dt);
            }

            return result;
        }

        /// <summary>
        /// 查看文件
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        string ArrearsReasonBrowseShow(DataTable Data)
        {
            // Uses the same paging call as ArrearsReasonBrowse but with no ISUrgeFees or date
            // clauses. It filters instead on an exact CommName, a substring of FeesEndYearMonth,
            // and role membership.
            string result = string.Empty;
            DataRow dr = Data.Rows[0];
            //分页、排序
            int recordCount, pageCount;

            //查询条件
            System.Text.StringBuilder strwhere = new System.Text.StringBuilder();
            strwhere.Append(string.Format(" and CommID = {0}", Bp.LoginCommID));
            if (dr["CommName"].ToString() != "")
            {
                strwhere.Append(" and CommName = '" + dr["CommName"].ToString().Replace("'", "''") + "' ");
            }
            if (dr["FeesEndYearMonth"].ToString() != "")
            {
                // FeesEndYearMonth is matched with LIKE '%...%', so any stored value that contains
                // the given text qualifies.
                strwhere.Append(" and FeesEndYearMonth like '%" + dr["FeesEndYearMonth"].ToString().Replace("'", "''") + "%' ");
            }
            // Keeps only communities whose Tb_Sys_RoleData RoleCode appears somewhere inside the
            // Bp.LoginRoles text, found with CHARINDEX; quotes are stripped from that text rather
            // than doubled. This role clause is ANDed with the CommID clause, so both must hold.
            strwhere.Append("" + " and commid in(select CommID from Tb_Sys_RoleData where CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)  ");



            using (
                DataTable dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ArrearsReason_CutPage(out recordCount, out pageCount, strwhere.ToString(),
                    AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString())))
            {
                result = JSONHelper.DataTableToEasyUiJson(pageCount, dt);
            }

            return result;
        }

        /// <summary>
        /// 单击确认新增 
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        string ArrearsReasonManage(DataTable Data)
        {
            // Creates a new arrears master record and fills its details in a fixed order: the
            // master insert, a direct isplan and planyear update, the FeesDebtsCutSearch calls
            // keyed by CommID and OptCode, then the detail insert and its follow-up updates keyed
            // by the new ArrearsID.
            DataRow dr = Data.Rows[0];
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            // OptCode is taken from Bp.LoginUserCode, not from a generated GUID as in UpdateAllIs,
            // and every FeesDebtsCutSearch call below receives that value.
            string OptCode = Bp.LoginUserCode;
            //日期类型
            int FeesDateType = 1;
            // FeesDateType defaults to 1 only when the column is absent; a column that is present
            // but empty goes through StrToInt instead.
            if (Data.Columns.Contains("FeesDateType"))
            {
                FeesDateType = AppGlobal.StrToInt(dr["FeesDateType"].ToString());
            }



            string CutEndDate = "";
            if (Data.Columns.Contains("CutEndDate"))
            {
                // Date-only inputs get a time appended so that ranges cover whole days. A column
                // that is present but empty still becomes " 23:59:59" or " 0:00:00".
                CutEndDate = dr["CutEndDate"].ToString() + " 23:59:59";
            }
            string EditBeginDate = "";
            if (Data.Columns.Contains("EditBeginDate"))
            {
                EditBeginDate = dr["EditBeginDate"].ToString() + " 0:00:00";
            }
            string EditEndDate = "";
            if (Data.Columns.Contains("EditEndDate"))
            {
                EditEndDate = dr["EditEndDate"].ToString() + " 23:59:59";
            }
            // The build, region, cost and room-state values are comma lists passed through
            // unchanged to HSPR_ArrearsReasonDetail_DebtsCutCutInsert.
            string BuildSNums = "";
            if (Data.Columns.Contains("BuildSNums"))
            {
                BuildSNums = dr["BuildSNums"].ToString();
            }
            string RegionSNums = "";
            if (Data.Columns.Contains("RegionSNums"))
            {
                RegionSNums = dr["RegionSNums"].ToString();
            }
            string CostIDs = "";
            if (Data.Columns.Contains("CostIDs"))
            {
                CostIDs = dr["CostIDs"].ToString();
            }
            string RoomStates = "";
            if (Data.Columns.Contains("RoomStates"))
            {
                RoomStates = dr["RoomStates"].ToString();
            }
            // The reply is a one-row table with the fields result and ArrearsID. Its defaults are
            // "true" and "0", so a failure in the master insert returns ArrearsID 0 with result
            // "false".
            using (DataTable dtInitFees = new System.Data.DataTable())
            {
                dtInitFees.Columns.Add("result");
                dtInitFees.Columns.Add("ArrearsID");
                DataRow drInitFees = dtInitFees.NewRow();
                drInitFees["ArrearsID"] = "0";
                drInitFees["result"] = "true";
                try
                {
                    //初始催缴主表
                    long ArrearsID = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ArrearsReason_InsertAuto(CommID, EditBeginDate, EditEndDate, CutEndDate, OptCode, "1");
                    // ArrearsID is stored in the reply as soon as the insert returns. A failure in
                    // any later step therefore returns the new ID together with result "false",
                    // and the master record is not removed.
                    drInitFees["ArrearsID"] = ArrearsID.ToString();
                    //非日常督缴，直接归档方式
                    string sql = @"update tb_HSPR_ArrearsReason set isplan='" + dr["IsPlan"].ToString().Replace("'", "''") + "',planyear='" + dr["PlanYear"].ToString().Replace("'", "''") + "'"
                                + " where ArrearsID=" + ArrearsID.ToString();
                    new HM.DBUtility.DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).ExecuteSql(sql);

                    // These four FeesDebtsCutSearch calls run in the order written, each with the
                    // same CommID, OptCode, date strings and FeesDateType.
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDebtsCutSearch_InsInitFees(CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDebtsCutSearch_PaidUpdate(CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDebtsCutSearch_AdvancePaidUpdate(CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDebtsCutSearch_PrecPaidUpdate(CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);
                    // The loop runs twice, with i = 0 and then i = 1, calling the four offset
                    // updates in the order written and passing i as the last argument.
                    for (int i = 0; i <= 1; i++)
                    {
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDebtsCutSearch_OffsetPreUpdate(CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType, i);
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDebtsCutSearch_OffsetPreDelUpdate(CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType, i);
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDebtsCutSearch_OffsetWaivUpdate(CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType, i);
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDebtsCutSearch_OffsetWaivDelUpdate(CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType, i);
                    }
                    // UpdateStatist runs once, after both loop passes, and takes no FeesDateType
                    // argument.
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesDebtsCutSearch_UpdateStatist(CommID, OptCode, EditBeginDate, EditEndDate, CutEndDate);


                    //把，去欠缴费催缴让明细中
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ArrearsReasonDetail_DebtsCutCutInsert(ArrearsID, CommID, BuildSNums, RegionSNums, CostIDs, RoomStates);
                    // The detail insert on the line above selects rows using BuildSNums,
                    // RegionSNums, CostIDs and RoomStates. The room state, area, telephone and
                    // inherit updates that follow all target that same ArrearsID.
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ArrearsReasonDetail_RoomStateUpdate(ArrearsID, CommID, EditBeginDate, EditEndDate, CutEndDate);



                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ArrearsReasonDetail_AreaUpdate(ArrearsID, CommID, EditBeginDate, EditEndDate, CutEndDate);
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ArrearsReasonDetail_TelephoneUpdate(ArrearsID, CommID, EditBeginDate, EditEndDate, CutEndDate);
                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ArrearsReasonDetail_InheritUpdate(ArrearsID, CommID, EditBeginDate, EditEndDate, CutEndDate);
                    // Success returns the reply row with result "true" and the new ArrearsID.
                    return JSONHelper.FromDataRow(drInitFees);
                }
                catch (Exception ex)
                {
                    // dr["path"] is read inside the catch block. Without a path column, that read
                    // throws, and that exception leaves the method instead of the "false" reply.
                    AppGlobal.LogError(ex, dr["path"].ToString());
                    drInitFees["result"] = "false";
                    return JSONHelper.FromDataRow(drInitFees);
                }
            }
        }

        /// <summary>
        /// 督缴工作报告完成情况汇总表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        string LoadCorpData(DataTable Data)
        {
            // Returns one page of view_HSPR_UrgeFeesGenerateDetail rows for Bp.LoginCommID with
            // ISUrgeFees='是', narrowed by optional date ranges, IDs and comma lists. The finished
            // filter is also stored in Bp.LoginExcelSQL.
            int recordCount, pageCount;
            DataRow dr = Data.Rows[0];

            //催缴截止日期
            string CutDueDate1 = "";
            // Each optional filter needs its column to be present and non-empty; otherwise it
            // stays empty and its clause is skipped below.
            if (Data.Columns.Contains("CutDueDate1") && !string.IsNullOrEmpty(dr["CutDueDate1"].ToString()))
            {
                CutDueDate1 = dr["CutDueDate1"].ToString() + " 23:59:59";
            }
            string CutDueDate2 = "";
            if (Data.Columns.Contains("CutDueDate2") && !string.IsNullOrEmpty(dr["CutDueDate2"].ToString()))
            {
                CutDueDate2 = dr["CutDueDate2"].ToString() + " 23:59:59";
            }

            //缴费截止日期
            string FeeDueDate1 = "";
            if (Data.Columns.Contains("FeeDueDate1") && !string.IsNullOrEmpty(dr["FeeDueDate1"].ToString()))
            {
                // Only FeeDueDate1 gets 0:00:00; the other three dates get 23:59:59, so each date
                // bound covers its whole day.
                FeeDueDate1 = dr["FeeDueDate1"].ToString() + " 0:00:00";
            }
            string FeeDueDate2 = "";
            if (Data.Columns.Contains("FeeDueDate2") && !string.IsNullOrEmpty(dr["FeeDueDate2"].ToString()))
            {
                FeeDueDate2 = dr["FeeDueDate2"].ToString() + " 23:59:59";
            }

            //片区
            string RegionSNums = "";
            if (Data.Columns.Contains("RegionSNums") && !string.IsNullOrEmpty(dr["RegionSNums"].ToString()))
            {
                RegionSNums = dr["RegionSNums"].ToString();
            }
            //费用项目ID
            string CostIDs = "";
            if (Data.Columns.Contains("CostIDs") && !string.IsNullOrEmpty(dr["CostIDs"].ToString()))
            {
                CostIDs = dr["CostIDs"].ToString();
            }
            //客户ID
            string CustID = "";
            if (Data.Columns.Contains("CustID") && !string.IsNullOrEmpty(dr["CustID"].ToString()))
            {
                CustID = dr["CustID"].ToString();
            }
            //房间ID
            string RoomID = "";
            if (Data.Columns.Contains("RoomID") && !string.IsNullOrEmpty(dr["RoomID"].ToString()))
            {
                RoomID = dr["RoomID"].ToString();
            }
            //催缴类型Code
            string ArrearsTypeCode = "";
            if (Data.Columns.Contains("ArrearsTypeCode") && !string.IsNullOrEmpty(dr["ArrearsTypeCode"].ToString()))
            {
                ArrearsTypeCode = dr["ArrearsTypeCode"].ToString();
            }
            //房间状态
            string RoomStates = "";
            if (Data.Columns.Contains("RoomStates") && !string.IsNullOrEmpty(dr["RoomStates"].ToString()))
            {
                RoomStates = dr["RoomStates"].ToString();
            }

            //查询条件
            System.Text.StringBuilder strwhere = new System.Text.StringBuilder();
            strwhere.AppendFormat(" and commid={0}  and ISUrgeFees='是' ", Bp.LoginCommID);
            if (!string.IsNullOrEmpty(FeeDueDate1))
            {
                // FeeDueDate1 bounds FeesStateDate with a strict >, so a value at exactly 0:00:00
                // of that day falls outside the range. The other bounds use >= or <=.
                strwhere.AppendFormat(" and FeesStateDate>'{0}'", FeeDueDate1.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(FeeDueDate2))
            {
                strwhere.AppendFormat(" and FeesEndDate<='{0}'", FeeDueDate2.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(CostIDs))
            {
                // Quotes are doubled first, then the text is split on commas, each item trimmed,
                // and the items rejoined with ','. For example, "12, 15" becomes CostID
                // in('12','15').
                strwhere.AppendFormat(" and CostID in('{0}')", string.Join("','", CostIDs.Replace("'", "''").Split(',').Select(s => s.Trim())));
            }
            if (!string.IsNullOrEmpty(CustID))
            {
                // CustID and RoomID are not split: "1,2" becomes in('1,2'), a single quoted value.
                strwhere.AppendFormat(" and CustID in('{0}')", CustID.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(RoomID))
            {
                strwhere.AppendFormat(" and RoomID in('{0}')", RoomID.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(ArrearsTypeCode))
            {
                strwhere.AppendFormat(" and ArrearsTypeCode='{0}'", ArrearsTypeCode.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(CutDueDate1))
            {
                strwhere.AppendFormat(" and CutEndDate>='{0}'", CutDueDate1.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(CutDueDate2))
            {
                strwhere.AppendFormat(" and CutEndDate<='{0}'", CutDueDate2.Replace("'", "''"));
            }
            if (!string.IsNullOrEmpty(RegionSNums))
            {
                // RegionSNums and RoomStates go through the same split, trim and join steps as
                // CostIDs.
                strwhere.AppendFormat(" and RegionSNum in('{0}')", string.Join("','", RegionSNums.Replace("'", "''").Split(',').Select(s => s.Trim())));
            }
            if (!string.IsNullOrEmpty(RoomStates))
            {
                strwhere.AppendFormat(" and RoomState in('{0}')", string.Join("','", RoomStates.Replace("'", "''").Split(',').Select(s => s.Trim())));
            }

            // The filter is stored before GetList runs, so Bp.LoginExcelSQL holds it even if the
            // page conversion or the query then throws.
            Bp.LoginExcelSQL = strwhere.ToString();


            // Results are sorted by IID. The page and rows values use Convert.ToInt32 with no
            // guard.
            DataSet dsSource = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out recordCount, out pageCount,
                                                     strwhere.ToString(),
                                                     Convert.ToInt32(dr["page"]),
                                                     Convert.ToInt32(dr["rows"].ToString()),
                                                     "IID",
                                                     0,
                                                     "view_HSPR_UrgeFeesGenerateDetail",
                                                     "IID");

            // The returned DataSet is serialized whole into EasyUI grid JSON.
            string result = JSONHelper.ToEasyUiGrid(dsSource);
            return result;
        }


        string FollowUpLoadCorpData(DataTable Data)
        {
            // Pages view_HSPR_UrgeFeesFollowUpDetail for Bp.LoginCommID, optionally limited to the
            // ArrearsIDs named in clickFollowUpCode.
            int recordCount, pageCount;
            DataRow dr = Data.Rows[0];

            //查询条件
            System.Text.StringBuilder strwhere = new System.Text.StringBuilder();
            strwhere.AppendFormat(" and commid={0} ", Bp.LoginCommID);
            string clickFollowUpCode = "";
            if (Data.Columns.Contains("clickFollowUpCode"))
            {
                clickFollowUpCode = dr["clickFollowUpCode"].ToString();
            }

            if (!string.IsNullOrEmpty(clickFollowUpCode))
            {
                // CHARINDEX keeps a row when its ArrearsID, as text, occurs anywhere in
                // clickFollowUpCode. With "12,34", the IDs 1, 2, 3, 4, 12 and 34 all match,
                // because the test is by substring.
                strwhere.AppendFormat(" and   CHARINDEX(Convert(nvarchar(50),ArrearsID), '{0}') > 0  ", AppGlobal.StrToStr(clickFollowUpCode));
            }

            // As in LoadCorpData, Bp.LoginExcelSQL receives this filter before GetList runs.
            Bp.LoginExcelSQL = strwhere.ToString();


            DataSet dsSource = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out recordCount, out pageCount,
                                                     strwhere.ToString(),
                                                     Convert.ToInt32(dr["page"]),
                                                     Convert.ToInt32(dr["rows"].ToString()),
                                                     "IID",
                                                     0,
                                                     "view_HSPR_UrgeFeesFollowUpDetail",
                                                     "IID");

            // The page is serialized the same way as in LoadCorpData, sorted by IID.
            string result = JSONHelper.ToEasyUiGrid(dsSource);
            return result;
        }

    }
}
