/*
 * Handles collection signing of bills, chosen by OpType. It lists candidate bills and past
 * signings as EasyUI grids, confirms or cancels collection for bills sent as a JSON array, and
 * confirms bills while writing bank details to the collection list each confirmation returns.
 * Operate works out the community ID before dispatch but passes it only to SetPaymentMethod. The
 * list and history queries filter by the login community instead. Confirm and cancel return
 * "true|..." or "false|..." text.
 */
using HM.DBUtility;
using Libraries;
using System;
using System.Data;
using System.Text;
using BusinessRule;
using DBComTables.House;

namespace Libraries
{
    /// <summary>
    /// 托收签单操作
    /// </summary>
    public class FeesConSign : PubInfo
    {
        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="OpType">操作名称</param>   
        /// <param name="Data">DataRow:参数</param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // List and search operations, and unknown ones, return this empty string.
            string jsonstr = "";
            EasyUiTree tree = new EasyUiTree();
            // The first row carries all parameters, so an empty table throws here.
            DataRow dr = Data.Rows[0];
            DataSet iDs = new DataSet();
            StringBuilder sbWhereDis = new StringBuilder();

            //取得小区ID
            string hiCommID = "";//针对于公共抄表界面操作（公共抄表在小区选择为总部时会报错(没有选择小区)，特殊添加hiCommID，把当前选择小区传过来）
            if (Data.Columns.Contains("hiCommID"))
            {
                hiCommID = dr["hiCommID"].ToString();
            }
            // CommID is read after hiCommID and so wins when both exist, even when empty. For
            // example, hiCommID "12" with CommID "" gives 0 below and falls back to the login
            // community.
            if (Data.Columns.Contains("CommID"))
            {
                hiCommID = dr["CommID"].ToString();
            }
            int iCommID = AppGlobal.StrToInt(hiCommID);
            // Any value that converts to 0, including a missing or non-numeric one, falls back to
            // the login community.
            if (iCommID == 0)
            {
                iCommID = AppGlobal.StrToInt(Bp.LoginCommID.ToString());
            }

            TbHSPRPublicMeter tbPublicMeter = new TbHSPRPublicMeter();
            tbPublicMeter = BaseModel<TbHSPRPublicMeter>.ToModel(dr);
            tbPublicMeter.CommID = iCommID;

            switch (OpType)
            {
                case "FeesConSignList"://进入托收签单界面
                    break;
                case "FeesConSignListCust":
                    jsonstr = FeesConSignListCust(Data);
                    break;
                case "FeesConSignSearch":
                    break;
                case "FeesConSignConfirm":
                    jsonstr = FeesConSignConfirm(Data);
                    break;
                case "FeesConSignDelete":
                    jsonstr = FeesConSignDelete(Data);
                    break;
                case "FeesConSignHis":
                    jsonstr = FeesConSignHis(Data);
                    break;
                case "SetPaymentMethod":
                    jsonstr = SetPaymentMethod(iCommID,Data);
                    break;
                default:
                    break;
            }
            return jsonstr;
        }
        /// <summary>
        /// 写入银行代收清单
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SetPaymentMethod(int iCommID, DataTable Data)
        {
            // Confirms each bill ID in the ReceIDs list and writes the chosen bank name, account,
            // memo and charge mode to the collection list that each confirmation returns.
            DataRow dr = Data.Rows[0];
            string iReceIDs = "";
            string iBankNameSel = "";
            string iBankAccountSel="";
            string iReceMemo="";
            string iChargeMode="";
            long iSurrID;

            if (Data.Columns.Contains("ReceIDs"))
            {
                iReceIDs = dr["ReceIDs"].ToString();
            }

            if (Data.Columns.Contains("BankNameSel"))
            {
                iBankNameSel = dr["BankNameSel"].ToString();
            }
            if (Data.Columns.Contains("BankAccountSel"))
            {
                iBankAccountSel = dr["BankAccountSel"].ToString();
            }
            if (Data.Columns.Contains("ReceMemo"))
            {
                iReceMemo = dr["ReceMemo"].ToString();
            }
            if (Data.Columns.Contains("ChargeMode"))
            {
                iChargeMode = dr["ChargeMode"].ToString();
            }
            // An empty ReceIDs does nothing, and the method still returns "True".
            if (!string.IsNullOrEmpty(iReceIDs))
            {
                    // long.Parse throws on empty or non-numeric pieces, such as the middle one in
                    // "5,,6". With no catch here, bills confirmed before the bad piece stay
                    // confirmed.
                    foreach (string s in iReceIDs.Split(','))
                    {
                        // Uses the login connection string rather than the main charge connection
                        // that the other handlers use.
                        iSurrID = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_FeesConSign_Confirm(long.Parse(s), Bp.LoginUserCode);
                        new TWBusinRule(Bp.LoginSQLConnStr).UpdateIntoBank(iSurrID, iBankNameSel, iBankAccountSel, iReceMemo, iChargeMode);
                    }   
            }
            // The capital "True" differs from the lowercase "true" the other handlers return.
            return "True";
        }
        /// <summary>
        /// 托收账户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesConSignListCust(DataTable Data)
        {
            // Lists the login community's bills from the sign filter view, optionally narrowed by
            // customer, room and a partial bill-sign match, as one EasyUI grid page.
            int iTotalNum;
            int iTotal;
            //取得所有查询参数名与值,解析参数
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
            string BillsSign = "";
            if (Data.Columns.Contains("BillsSign"))
            {
                BillsSign = dr["BillsSign"].ToString();
            }

            // An ID that is missing or converts to 0 drops its filter instead of matching 0.
            long strCustID = AppGlobal.StrToLong(CustID.ToString());//取得CustID参数
            long strRoomID = AppGlobal.StrToLong(RoomID.ToString());//取得CustID参数

            // The community filter always uses the login community, not the ID Operate resolved.
            string strWhere = "  and CommID = " + Bp.LoginCommID + " ";
            if (strCustID != 0)
            {
                strWhere = strWhere + " and CustID = " + strCustID.ToString() + " ";
            }
            if (strRoomID != 0)
            {
                strWhere = strWhere + " and RoomID = " + strRoomID.ToString() + " ";
            }
            if (BillsSign.ToString() != "")
            {
                // Wraps the text in % on both sides, so "A12" matches any bill sign that contains
                // A12.
                strWhere = strWhere + " and BillsSign like '%" + AppGlobal.ChkStr(BillsSign.ToString()) + "%' ";
            }

            string viewName = "view_HSPR_FeesConSign_Filter";

            // Convert.ToInt32 throws when page or rows is missing, null or non-numeric.
            DataSet dsPublicMeterByPager = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main,
                out iTotalNum, out iTotal,
                strWhere.ToString(),
                System.Convert.ToInt32(dr["page"]),
                System.Convert.ToInt32(dr["rows"].ToString()),
                "RoomSign", 0, viewName,"ReceID");

            return JSONHelper.ToEasyUiGrid(dsPublicMeterByPager);
        }
        /// <summary>
        /// 托收单据
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesConSignConfirm(DataTable Data)
        {
            // Confirms collection for every bill in AllBills, a JSON array whose rows carry a
            // ReceID.
            DataRow dr = Data.Rows[0];
            DataTable dtList = JSONHelper.JsonToDataTable(dr["AllBills"].ToString());
            if (dtList.Rows.Count > 0)
            {
                try
                {
                    // Each bill is confirmed by its own call, so if a later call throws, earlier
                    // bills stay confirmed even though the reply is "false".
                    foreach (DataRow drList in dtList.Rows)
                    {
                        // Rows whose ReceID converts to 0 are skipped silently.
                        long iReceID = AppGlobal.StrToLong(drList["ReceID"].ToString());
                      
                        if (iReceID != 0)
                        {
                            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesConSign_Confirm(iReceID, Bp.LoginUserCode);
                        }
                    }

                    return "true|已确认托收";
                }
                catch (Exception ex)
                {
                    // The exception text is passed back to the caller after the "false|" prefix.
                    return "false|" + ex.Message;
                }
                
            }
            else
            {
                return "false|没有要确认托收的票据";
            }
        }
        /// <summary>
        /// 取消托收
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesConSignDelete(DataTable Data)
        {
            // Cancels collection for each ReceID in the AllBills JSON array; a zero ID is skipped.
            DataRow dr = Data.Rows[0];
            DataTable dtList = JSONHelper.JsonToDataTable(dr["AllBills"].ToString());
            if (dtList.Rows.Count > 0)
            {
                try
                {
                    // Cancellations are not undone together: bills cancelled before a failure stay
                    // cancelled.
                    foreach (DataRow drList in dtList.Rows)
                    {
                        long iReceID = AppGlobal.StrToLong(drList["ReceID"].ToString());

                        if (iReceID != 0)
                        {
                            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_FeesConSign_Delete(iReceID, Bp.LoginUserCode);
                        }
                    }

                    return "true|已取消托收";
                }
                catch
                {
                    return "false|取消托收失败";
                }
                
            }
            else
            {
                return "false|没有要取消托收的票据";
            }
        }
        /// <summary>
        /// 托收账户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FeesConSignHis(DataTable Data)
        {
            // Lists past signings with the same filters as the customer list plus an IsSucc
            // filter, sorted on ReceID.
            int iTotalNum;
            int iTotal;
            //取得所有查询参数名与值,解析参数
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
            string BillsSign = "";
            if (Data.Columns.Contains("BillsSign"))
            {
                BillsSign = dr["BillsSign"].ToString();
            }
            string IsSucc = "";
            if (Data.Columns.Contains("IsSucc"))
            {
                IsSucc = dr["IsSucc"].ToString();
            }
            long strCustID = AppGlobal.StrToLong(CustID.ToString());//取得CustID参数
            long strRoomID = AppGlobal.StrToLong(RoomID.ToString());//取得CustID参数

            // As in the customer list, the login community is used rather than a community taken
            // from the request.
            string strWhere = "  and CommID = " + Bp.LoginCommID + " ";
            if (strCustID != 0)
            {
                strWhere = strWhere + " and CustID = " + strCustID.ToString() + " ";
            }
            if (strRoomID != 0)
            {
                strWhere = strWhere + " and RoomID = " + strRoomID.ToString() + " ";
            }
            if (BillsSign.ToString() != "")
            {
                strWhere = strWhere + " and BillsSign like '%" + AppGlobal.ChkStr(BillsSign.ToString()) + "%' ";
            }
            if (IsSucc.ToString() != "")
            {
                // IsSucc is converted to an integer before being put in the filter, so non-numeric
                // input cannot add text to it.
                strWhere = strWhere + " and IsSucc = " + AppGlobal.StrToInt(IsSucc.ToString()) + " ";
            }
            string viewName = "view_HSPR_FeesConSignHis_Filter";

            DataSet dsPublicMeterByPager = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main,
                out iTotalNum, out iTotal,
                strWhere.ToString(),
                System.Convert.ToInt32(dr["page"]),
                System.Convert.ToInt32(dr["rows"].ToString()),
                "ReceID", 1, viewName,"ReceID");

            return JSONHelper.ToEasyUiGrid(dsPublicMeterByPager);
        }
    }
}
