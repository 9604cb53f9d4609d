/*
 * Handles two request types for cost item bill settings in the login community: a batch write that
 * inserts one bill setting per selected cost item, and a paged search over the filtered settings
 * view. Operate reads every parameter from the first row of the incoming table. It returns "true"
 * or "false" for the write and grid JSON for the search. ToIdList turns a comma-separated cost ID
 * list into numbers only before it is placed in an IN clause.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using BusinessRule;
using DBComTables.HSPR;
using Libraries.核心;
using DBComTables.Charges;
using System.Text;

namespace Libraries
{
    public class CostItemBillTypeSetting : PubInfo
    {
        /// <summary>
        /// Data.Rows[0] is read before the switch, so an empty table throws here. An OpType that
        /// matches neither case returns the empty string.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string result = "";
            EasyUiTree entree = new EasyUiTree();
            DataSet ds = new DataSet();
            string tableName;
            DataRow myRow = Data.Rows[0];
            System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();
            int iTotal, iPage;
            string sBillTypeID = "";
            string sUseRepID = "";
            switch (OpType)
            {
                #region 批量设置账单
                case "SetCostItemBillTypeSetting":

                    try
                    {
                        string sRepBill = "";
                        string strSelData = "";
                        if (Data.Columns.Contains("RepBill"))
                        {
                            sRepBill = myRow["RepBill"].ToString();
                            // RepBill holds the bill type ID and the use rep ID joined by '|'; for
                            // example "3|5" gives 3 and 5. Without a '|', the [1] index throws and
                            // the catch turns that into "false".
                            sBillTypeID = sRepBill.Split('|')[0].ToString();
                            sUseRepID = sRepBill.Split('|')[1].ToString();
                        }
                        if (Data.Columns.Contains("SelData"))
                        {
                            strSelData = myRow["SelData"].ToString();
                        }
                        //修改批量设置为已选择方式去设置
                        if (strSelData != "" && sBillTypeID != "" && sUseRepID != "")
                        {
                            // SelData is a JSON array whose rows each need a CostID. One setting
                            // is inserted per entry, and every entry shares the same bill type,
                            // use rep ID, community and user.
                            DataTable dt = JSONHelper.JsonToDataTable(strSelData);
                            foreach (DataRow row in dt.Rows)
                            {
                                TbHSPRCostItemBillSetting CostItemBillSettingInfo = new TbHSPRCostItemBillSetting();
                                CostItemBillSettingInfo.BillTypeID = AppGlobal.StrToLong(sBillTypeID.ToString());
                                CostItemBillSettingInfo.CostID = AppGlobal.StrToLong(row["CostID"].ToString());
                                CostItemBillSettingInfo.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                                CostItemBillSettingInfo.ChangeDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                CostItemBillSettingInfo.UserCode = Bp.LoginUserCode;
                                CostItemBillSettingInfo.UseRepID = AppGlobal.StrToLong(sUseRepID.ToString());
                                TWBusinRule Burst_Charge_Class = new TWBusinRule(Bp.LoginSQLConnStr);
                                Burst_Charge_Class.HSPR_CostItemBillSetting_Insert(ref CostItemBillSettingInfo);
                            }
                        }
                        // This is "true" even when an input was empty and nothing was inserted.
                        result = "true";
                    }
                    catch
                    {
                        // Any exception, such as a missing CostID column or a failed insert,
                        // yields "false" with no detail.
                        result = "false";
                    }
                    break;
                #endregion
                case "search":

                    #region 查询费用项目账单设置
                    tableName = "view_HSPR_CostItemBillSetting_Filter";
                    string strCostID = "";

                    if (Data.Columns.Contains("CostID"))
                    {
                        strCostID = myRow["CostID"].ToString();
                    }
                    if (Data.Columns.Contains("BillType"))
                    {
                        sBillTypeID = myRow["BillType"].ToString();
                    }
                    if (Data.Columns.Contains("UseRepID"))
                    {
                        sUseRepID = myRow["UseRepID"].ToString();
                    }
                    // Every search excludes deleted rows and rows from other communities. Later
                    // conditions are appended after this one.
                    sbSQL.Append("  and IsDelete = 0 and CommID = " + Bp.LoginCommID + " ");
                    if (strCostID.ToString() != "")
                    {
                        sbSQL.Append(" And  CostID in( " + ToIdList(strCostID) + ")");
                    }

                    Int64 iBillTypeID = AppGlobal.StrToLong(sBillTypeID.ToString());
                    // A bill type that converts to 0 adds no filter. The use rep filter below, by
                    // contrast, is added whenever the raw string is non-empty, even if it converts
                    // to 0.
                    if (iBillTypeID != 0)
                    {
                        sbSQL.Append(" And BillTypeID  = " + iBillTypeID.ToString() + " ");
                    }
                    Int64 iUseRepID = AppGlobal.StrToLong(sUseRepID.ToString());
                    if (sUseRepID != "")
                    {
                        sbSQL.Append(" And UseRepID  = " + iUseRepID.ToString() + " ");
                    }
                    // Unlike the optional filters, page and rows are required columns here.
                    // Results are sorted by CostCode.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iTotal, out iPage, sbSQL.ToString(), Convert.ToInt32(myRow["page"]), Convert.ToInt32(myRow["rows"].ToString()), "CostCode", 0, tableName, "CostCode");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                #endregion
            }
            return result;
        }

        //将逗号分隔的编号转换为只含数字的列表
        static string ToIdList(string ids)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string id in ids.Split(','))
            {
                long value;
                if (long.TryParse(id.Trim().Trim('\''), out value))
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(value);
                }
            }
            // When no ID is valid, including empty input, this returns "0" so the IN clause stays
            // well formed.
            return sb.Length > 0 ? sb.ToString() : "0";
        }
    }
}
