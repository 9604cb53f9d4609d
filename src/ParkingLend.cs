/*
 * Handles parking-space lending: lookups, renting a space out, editing, cancellation and fee
 * queries, each returning EasyUI JSON or a "true"/"false" text. Operate first copies the optional
 * request columns into strings. It then builds a parking model and a parking-hand model from the
 * same row, both tagged with the CommID from Bp.LoginCommID, before switching on OpType. The
 * searches append conditions to a CommID filter and page over a view. The write operations call
 * TWBusinRule methods one after another inside a try and turn any exception into "false".
 * FeesMultiSearch stages ID lists under a fresh GUID before it queries. DelFeesCheck checks a date
 * against the accounting period.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBComTables.HSPR;
using Model;
using BusinessRule;

namespace Libraries
{
    public class ParkingLend : PubInfo
    {
        /// <summary>
        /// 重写Operate方法
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // Returns "true"/"false" for writes, grid JSON for searches, and the empty string for
            // an OpType that matches no case. Rows[0] is read up front, so an empty Data table
            // throws whatever the OpType.
            string Result = "";

            DataSet ds = new DataSet();

            DataRow dr = Data.Rows[0];

            StringBuilder Filter_SQL = new StringBuilder();

            int iTotal = 0;
            int iPages = 0;

            string viewName = "";

            // A missing column leaves the empty string, and a DBNull cell also becomes the empty
            // string through ToString. Later checks therefore only need to compare against "".
            string strParkID = "";
            string strHandID = "";
            string strCustID = "";
            string strCustID2 = "";
            string strRoomID = "";
            string strRoomID2 = "";
            string strChargeCycle = "";
            string strCancelDate = "";
            string strCancelCause = "";
            string strHandling = "";
            string strHandDate = "";
            string strHandMan = "";
            string strPropertyRight = "";
            string strStanID = "";
            string strPayType = "";

            if (Data.Columns.Contains("ParkID")) { strParkID = dr["ParkID"].ToString(); }
            if (Data.Columns.Contains("HandID")) { strHandID = dr["HandID"].ToString(); }
            if (Data.Columns.Contains("CustID")) { strCustID = dr["CustID"].ToString(); }
            if (Data.Columns.Contains("CustID2")) { strCustID2 = dr["CustID2"].ToString(); }
            if (Data.Columns.Contains("RoomID")) { strRoomID = dr["RoomID"].ToString(); }
            if (Data.Columns.Contains("RoomID2")) { strRoomID2 = dr["RoomID2"].ToString(); }
            if (Data.Columns.Contains("ChargeCycle")) { strChargeCycle = dr["ChargeCycle"].ToString(); }
            if (Data.Columns.Contains("CancelDate")) { strCancelDate = dr["CancelDate"].ToString(); }
            if (Data.Columns.Contains("CancelCause")) { strCancelCause = dr["CancelCause"].ToString(); }
            if (Data.Columns.Contains("Handling")) { strHandling = dr["Handling"].ToString(); }
            if (Data.Columns.Contains("HandDate")) { strHandDate = dr["HandDate"].ToString(); }
            if (Data.Columns.Contains("HandMan")) { strHandMan = dr["HandMan"].ToString(); }
            if (Data.Columns.Contains("PropertyRight")) { strPropertyRight = dr["PropertyRight"].ToString(); }
            if (Data.Columns.Contains("StanID")) { strStanID = dr["StanID"].ToString(); }
            if (Data.Columns.Contains("PayType")) { strPayType = dr["PayType"].ToString(); }
            //Model
            TbHSPRParking model = new TbHSPRParking();
            // The row is mapped onto the parking model. ParkID is then set from the parsed ParkID
            // text and CommID from Bp.LoginCommID, so these two values do not depend on what the
            // mapping produced.
            model = BaseModel<TbHSPRParking>.ToModel(dr);
            model.ParkID = AppGlobal.StrToLong(strParkID);
            model.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            TbHSPRParkingHand modelhand = new TbHSPRParkingHand();
            // The hand model is mapped from the same row, so both models share any matching column
            // values. Only CommID is forced afterwards, and ParkID, CustID and RoomID may be
            // overwritten per operation below.
            modelhand = BaseModel<TbHSPRParkingHand>.ToModel(dr);
            modelhand.CommID = AppGlobal.StrToInt(Bp.LoginCommID);



            switch (OpType)
            {
                case "searchparkinglead":           //租赁查询优惠车位
                    Filter_SQL.Append("  and CommID = " + AppGlobal.ChkStr(Bp.LoginCommID));
                    // If no HandID is supplied, HandID=-1 is added instead of leaving HandID out.
                    // Numeric IDs go through StrToLong and back to text. Example: HandID "15" with
                    // empty CustID and RoomID gives "  and CommID = <id> and HandID=15".
                    if (strHandID != ""){Filter_SQL.Append(" and HandID=" + AppGlobal.StrToLong(strHandID).ToString());}else{Filter_SQL.Append(" and HandID=-1");}
                    if (strCustID != ""){Filter_SQL.Append(" and CustID=" + AppGlobal.StrToLong(strCustID).ToString());}
                    if (strRoomID != ""){ Filter_SQL.Append(" and RoomID=" + AppGlobal.StrToLong(strRoomID).ToString()); }

                    viewName = "view_HSPR_HandFees_Filter";
                    // Pages over view_HSPR_HandFees_Filter with FeesDueDate and FeesID as the
                    // column arguments.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iTotal, Filter_SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()),
                                                "FeesDueDate", 1, viewName, "FeesID");
                    Result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                case "insert":          //新增租赁车位
                    try{
                        long TemParkID = 0;
                        // The parking insert returns the new ParkID, and the hand record is then
                        // linked to it. The two inserts are separate calls, so if the hand insert
                        // throws, the parking insert has already completed and the result is still
                        // "false".
                        TemParkID = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_Parking_Insert(ref model);
                        modelhand.ParkID = TemParkID;
                        // The new hand record takes its customer and room from CustID2 and
                        // RoomID2, not from CustID and RoomID.
                        modelhand.CustID = AppGlobal.StrToLong(strCustID2);
                        modelhand.RoomID = AppGlobal.StrToLong(strRoomID2);
                        // The charge cycle is passed as the first integer argument. The last
                        // argument is fixed at 0 here, while insertparkinglend passes PayType.
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ParkingHand_Base_Insert(ref modelhand, AppGlobal.StrToInt(strChargeCycle),0);
                        Result = "true";
                    }
                    catch(Exception ex)
                    {
                        string tem = ex.ToString();
                        // Any exception from either call ends as "false". The exception text is
                        // not returned.
                        Result = "false";
                    }
                    break;
                case "insertparkinglend":          //将车位出租
                    try
                    {
                        // Renting out runs four calls in order: update the parking record, update
                        // it again with customer, room and property right, insert the hand record,
                        // then apply the cost standard. A failure part-way leaves the earlier
                        // calls done and returns "false".
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Parking_Base_Update(ref model, AppGlobal.StrToInt(strChargeCycle),Bp.LoginUserCode);
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Parking_Base_Update_Tmp(AppGlobal.StrToInt(Bp.LoginCommID), AppGlobal.StrToLong(strParkID), AppGlobal.StrToLong(strCustID), AppGlobal.StrToLong(strRoomID), strPropertyRight);
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_ParkingHand_Base_Insert(ref modelhand, AppGlobal.StrToInt(strChargeCycle), AppGlobal.StrToInt(strPayType));

                        
                        // The cost setting uses the request's ParkID, StanID and PayType.
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_ParkingCostSetting(AppGlobal.StrToLong(strParkID), AppGlobal.StrToLong(strStanID), AppGlobal.StrToInt(strPayType));


                       string strFilter = "and ParkID = " + AppGlobal.StrToLong(strParkID).ToString() + " and IsDelete = 0";

                       TbHSPRParkingHand modelH = new TbHSPRParkingHand();
                       modelH.SQLEx = strFilter;

                       DataTable dtTest = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_ParkingHand_Base_Filter(ref modelH);
                         // "true" is returned only after every call above has returned without an
                         // exception.
                         Result = "true";
                    }
                    catch (Exception ex)
                    {
                        string tem = ex.ToString();
                        Result = "false";
                    }
                    break;
                case "editparkinglend":          //编辑出租后的车位信息
                    try
                    {
                        // Editing repeats the first two updates of insertparkinglend, then updates
                        // the existing hand record instead of inserting one and does no cost
                        // setting.
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Parking_Base_Update(ref model, AppGlobal.StrToInt(strChargeCycle), Bp.LoginUserCode);
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Parking_Base_Update_Tmp(AppGlobal.StrToInt(Bp.LoginCommID), AppGlobal.StrToLong(strParkID), AppGlobal.StrToLong(strCustID), AppGlobal.StrToLong(strRoomID), strPropertyRight);
                        // The last argument is fixed at 0 here rather than the request's PayType.
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_ParkingHand_Base_Update(ref modelhand, AppGlobal.StrToInt(strChargeCycle), 0);
                        Result = "true";
                    }
                    catch (Exception ex)
                    {
                        string tem = ex.ToString();
                        Result = "false";
                    }
                    break;
                case "parkingcancel":          //退租车位
                    try
                    {
                        // The cancellation record is built only from the pre-read strings and Bp
                        // values, not from the mapped models. An ID left empty in the request goes
                        // through StrToLong like any other value.
                        TbHSPRParkingCancel modelC = new TbHSPRParkingCancel();
                        modelC.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                        modelC.CustID = AppGlobal.StrToLong(strCustID);
                        modelC.RoomID = AppGlobal.StrToLong(strRoomID);
                        modelC.HandID = AppGlobal.StrToLong(strHandID);
                        modelC.ParkID = AppGlobal.StrToLong(strParkID);
                        modelC.CancelDate = strCancelDate;
                        modelC.CancelCause = strCancelCause;
                        modelC.Handling = strHandMan;
                        modelC.HandDate = strHandDate;
                        modelC.UserCode = Bp.LoginUserCode;
                        // This insert uses the ContionString_Burst_Charge_Main connection, while
                        // the otherwise identical parkingLendcancel case uses LoginSQLConnStr.
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_ParkingCancel_Base_Insert(ref modelC);
                        Result = "true";
                    }
                    catch (Exception ex)
                    {
                        string tem = ex.ToString();
                        Result = "false";
                    }
                    break;
                case "parkingLendcancel":          //租赁车位转退租
                    try
                    {
                        // Same field mapping as parkingcancel, but with the lend-cancel model and
                        // its own insert call.
                        TbHSPRParkingLendCancel modelC = new TbHSPRParkingLendCancel();
                        modelC.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                        modelC.CustID = AppGlobal.StrToLong(strCustID);
                        modelC.RoomID = AppGlobal.StrToLong(strRoomID);
                        modelC.HandID = AppGlobal.StrToLong(strHandID);
                        modelC.ParkID = AppGlobal.StrToLong(strParkID);
                        modelC.CancelDate = strCancelDate;
                        modelC.CancelCause = strCancelCause;
                        modelC.Handling = strHandMan;
                        modelC.HandDate = strHandDate;
                        modelC.UserCode = Bp.LoginUserCode;
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_ParkingLendCancel_Base_Insert(ref modelC);
                        Result = "true";
                    }
                    catch (Exception ex)
                    {
                        string tem = ex.ToString();
                        Result = "false";
                    }
                    break;

                case "abovefeesparking":   //租赁车绑定的车位
                    // The customer filter compares against the view's NCustID column, not CustID.
                    // The page is ordered by the ParkName argument and keyed by ParkID.
                    Filter_SQL.Append(" and CommID = " + Bp.LoginCommID + " ");
                    if (Data.Columns.Contains("CustID") && dr["CustID"] != null && dr["CustID"].ToString() != "")
                    {
                        Filter_SQL.Append(" and NCustID  =" + AppGlobal.StrToLong(dr["CustID"].ToString()).ToString());
                    }

                    viewName = "view_HSPR_ParkingSel_Filter";
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iTotal, Filter_SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()),
                                                "ParkName", 1, viewName, "ParkID");
                    Result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                case "abovehandparking":   //车位明细绑定车位
                    // Only rows with IsDelete = 0 are listed. CustID is an exact match, while
                    // ParkName and BillsSign are substring matches.
                    Filter_SQL.Append(" and CommID = " + Bp.LoginCommID + " And IsDelete = 0 ");
                    if (Data.Columns.Contains("CustID") && dr["CustID"] != null && dr["CustID"].ToString() != "")
                    {
                        Filter_SQL.Append(" and CustID  =" + AppGlobal.StrToLong(dr["CustID"].ToString()).ToString());
                    }
                    if (Data.Columns.Contains("ParkName") && dr["ParkName"] != null && dr["ParkName"].ToString() != "")
                    {
                        Filter_SQL.Append(" and ParkName like '%" + AppGlobal.ChkStr(dr["ParkName"].ToString()) + "%'");
                    }
                    if (Data.Columns.Contains("BillsSign") && dr["BillsSign"] != null && dr["BillsSign"].ToString() != "")
                    {
                        Filter_SQL.Append(" and BillsSign like '%" + AppGlobal.ChkStr(dr["BillsSign"].ToString()) + "%'");
                    }

                    viewName = "view_HSPR_ParkingCarSignHand_Filter";
                    // Pages over view_HSPR_ParkingCarSignHand_Filter with CarSignID in both
                    // column-name arguments.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iTotal, Filter_SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()),
                                                "CarSignID", 1, viewName, "CarSignID");
                    Result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                case "deleteparking":   //车位明细删除车位
                    try
                    {
                        string strCarSignID = "";
                        if (Data.Columns.Contains("CarSignID") && dr["CarSignID"] != null && dr["CarSignID"].ToString() != "")
                        {
                            strCarSignID = dr["CarSignID"].ToString();
                        }
                        // The delete runs even when CarSignID is missing or empty, passing
                        // StrToLong of the empty string. Any exception becomes "false".
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_ParkingCarSignHand_Delete(AppGlobal.StrToLong(strCarSignID));
                        Result = "true";
                    }
                    catch
                    {
                        Result = "false";
                    }
                    break;
                case "FeesMultiSearch":
                    // These two operations return their own result strings. FeesDelete checks use
                    // the "flag|message" format.
                    Result = FeesMultiSearch(Data);
                   break;
                case "DelFeesCheck":
                   Result = DelFeesCheck(Data);
                   break;

            }
            return Result;
        }

        /// <summary>
        /// 多条件查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesMultiSearch(DataTable Data)
        {
            // Searches fees for one hand record and, optionally, a set of parking spaces. The
            // filter can also narrow by date range and freeze state. Results are paged through
            // HSPR_Fees_MultiSearch_CutPage.
            string Result = "";
            StringBuilder Filter_SQL = new StringBuilder();
            DataRow dr = Data.Rows[0];
            // A new GUID per call tags the staged ID rows inserted below. Together with the user
            // code, it lets the filter pick out exactly this call's rows.
            string GuidID = System.Guid.NewGuid().ToString();
            string UserCode = Bp.LoginUserCode;

            //费用项目ID
            string ChargeIDs = "";
            //收费标准
            string StanID = "";
            //房间ID
            string RoomIDs = "";
            //车位ID
            string ParkIDs = "";

            // A DBNull cell passes the null check and yields "". ChargeIDs, StanID and RoomIDs are
            // never read from the request, so they stay empty.
            if (Data.Columns.Contains("ParkIDs") && dr["ParkIDs"] != null)
            {
                ParkIDs = dr["ParkIDs"].ToString();
            }

            string StrHandID = "";
            if (Data.Columns.Contains("HandID") && dr["HandID"] != null)
            {
                StrHandID = dr["HandID"].ToString();
            }




            //插入费用项目ID表(根据前台的树结构)
            AppGlobal.InsCostID(ChargeIDs, StanID, UserCode, GuidID, Bp.LoginSQLConnStr);
            //插入房间ID表(根据前台的树结构)
            AppGlobal.InsRoomID(RoomIDs, UserCode, GuidID, Bp.LoginSQLConnStr);
            //插入车位ID表(根据前台的树结构)
            AppGlobal.InsParkID(ParkIDs, UserCode, GuidID, Bp.LoginSQLConnStr);
            //获取查询表名
            string strSearchFlag = AppGlobal.GetViewSearchFlag(ChargeIDs, RoomIDs, ParkIDs);

            // The view to query is whatever GetViewSearchFlag returns for the three ID lists, so
            // the view depends on which lists are non-empty.
            string viewName = strSearchFlag;

            Filter_SQL.Append("  and CommID = " + Bp.LoginCommID + "  ");
            // HandID is always part of the filter, converted through StrToLong even when the
            // column is missing or empty.
            Filter_SQL.Append("  and HandID = " + AppGlobal.StrToLong(StrHandID).ToString() + "  ");
            if (ParkIDs != "")
            {
                // These conditions tie the query to the ParkIDs staged above under this user code
                // and GUID. They are added only when ParkIDs is non-empty.
                Filter_SQL.Append(" and OptUserCode_nn = '" + AppGlobal.ChkStr(UserCode) + "' and OptCode_nn = '" + AppGlobal.ChkStr(GuidID) + "' ");
            }


            //会计起始日期
            int ahnYear = 0;
            int ahnMonth = 0;
            int ahnDay = 0;
            if (Data.Columns.Contains("nYear1") && dr["nYear1"] != null)
            {
                ahnYear = AppGlobal.StrToInt(dr["nYear1"].ToString());
            }
            if (Data.Columns.Contains("nMonth1") && dr["nMonth1"] != null)
            {
                ahnMonth = AppGlobal.StrToInt(dr["nMonth1"].ToString());
            }
            if (Data.Columns.Contains("nDay1") && dr["nDay1"] != null)
            {
                ahnDay = AppGlobal.StrToInt(dr["nDay1"].ToString());
            }
            // The start time is fixed at 00:00:00. Missing nYear1, nMonth1 or nDay1 columns leave
            // 0 in that part.
            string DateTimeStart = AppGlobal.CheckDateTime(ahnYear.ToString(), ahnMonth.ToString(), ahnDay.ToString(), "00", "00", "00");

            //会计截止日期
            if (Data.Columns.Contains("nYear2") && dr["nYear2"] != null)
            {
                ahnYear = AppGlobal.StrToInt(dr["nYear2"].ToString());
            }
            if (Data.Columns.Contains("nMonth2") && dr["nMonth2"] != null)
            {
                ahnMonth = AppGlobal.StrToInt(dr["nMonth2"].ToString());
            }
            if (Data.Columns.Contains("nDay2") && dr["nDay2"] != null)
            {
                ahnDay = AppGlobal.StrToInt(dr["nDay2"].ToString());
            }
            // The same variables are reused, so an absent nYear2, nMonth2 or nDay2 column keeps
            // the start value. Example: with no nMonth2 column, the end month equals the start
            // month. The time is 23:59:59, so the whole end day is included.
            string DateTimeEnd = AppGlobal.CheckDateTime(ahnYear.ToString(), ahnMonth.ToString(), ahnDay.ToString(), "23", "59", "59");



            // The date condition is added only when CheckDateTime returns non-empty text for both
            // ends. In that case the FeesDateType column must exist, or the row indexer throws.
            if (DateTimeStart != "" && DateTimeEnd != "")
            {
                // Only "1" filters on FeesDueDate. Any other value filters on AccountsDueDate.
                if (dr["FeesDateType"].ToString() == "1")           //按发生日期
                {
                    Filter_SQL.Append(" And FeesDueDate between '" + DateTimeStart + "' and '" + DateTimeEnd + "' ");
                }
                else                                                //按会计期间
                {
                    Filter_SQL.Append(" And AccountsDueDate between '" + DateTimeStart + "' and '" + DateTimeEnd + "' ");
                }
            }


            if (Data.Columns.Contains("IsFreeze") && dr["IsFreeze"] != null && dr["IsFreeze"].ToString() != "")
            {
                int tmpIsFreeze = AppGlobal.StrToInt(dr["IsFreeze"].ToString());
                // isnull treats a NULL IsFreeze as 0, so asking for 0 also returns rows that were
                // never set.
                Filter_SQL.Append(" and isnull(IsFreeze,0) = " + AppGlobal.ChkStr(tmpIsFreeze.ToString()) + " ");
            }



            int iTotal = 0;
            int iPages = 0;
            DataTable dt =new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Fees_MultiSearch_CutPage(out iPages, out iTotal, Filter_SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), viewName);
            // iTotal is passed along with the page table, so the JSON carries the full match count
            // and not just this page's rows.
            Result = JSONHelper.DataTableToEasyUiJson(iTotal, dt);
            return Result;
        }

        /// <summary>
        /// 删除费用前会计期间检查
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DelFeesCheck(DataTable Data)
        {
            // Returns "true|message" or "false|message" after the period check, or plain "false"
            // when no strDate is given.
            string Result = "false";
            StringBuilder Filter_SQL = new StringBuilder();
            DataRow dr = Data.Rows[0];

            string strDate = "";
            if (Data.Columns.Contains("strDate") && dr["strDate"] != null && dr["strDate"].ToString() != "")
            {
                //查询日期
                strDate = dr["strDate"].ToString();
            }
            // The check receives the CommID, the current time and the request date. Its boolean
            // decides the outcome.
            if (strDate != "")
            {
                //转换日期
                DateTime dtTo = AppGlobal.StrToDate(strDate);
                //当前会计期间
                DateTime CurrDate = DateTime.Now;
                //会计期间检查
                bool bTemp = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_FeesOffSet_Check(AppGlobal.StrToInt(Bp.LoginCommID), CurrDate, dtTo);
                // A true result from HSPR_FeesOffSet_Check means the fees may not be changed, so
                // the returned flag is the opposite of bTemp.
                if (bTemp)
                {
                    Result = "false" + "|" + "不能操作往月的费用";
                }
                else
                {
                    Result = "true" + "|" + "可以删除";
                }
            }
            // An empty or missing strDate skips the check entirely and returns the default "false"
            // with no message part.
            return Result;
        }

       
    }
}
