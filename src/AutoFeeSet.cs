/*
 * Handles auto-fee settings for the logged-in community. The first row of Data is mapped onto a
 * TbHSPRAutoFeeSet model, and OpType selects add, update, delete or a paged search. Write
 * operations answer the string "true" or "false", search answers grid JSON, and any other OpType
 * returns an empty string.
 */
using System;
using System.Data;
using System.Text;
using HM.Model;
using Common;
using HM.DBUtility;
using Newtonsoft.Json;
using System.Net.Mail;
using System.Net.Mime;

namespace Libraries
{
    public class AutoFeeSet : PubInfo
    {
         public override string Operate(string OpType, DataTable Data)
        {
            string jsonstr = "";
            EasyUiTree eut = new EasyUiTree();
            DataRow dr = Data.Rows[0];
            DataSet ds = new DataSet();
            StringBuilder sqlwhere = new StringBuilder();
            int record = 0;//影响的记录条数  
            int count = 0;

            DBComTables.Charges.TbHSPRAutoFeeSet dbT = new DBComTables.Charges.TbHSPRAutoFeeSet();
            // ToModel fills dbT from the posted row for every OpType, search included. CommID is
            // then always set from the login, replacing any posted value.
            dbT = DBComTables.BaseModel<DBComTables.Charges.TbHSPRAutoFeeSet>.ToModel(dr);
            dbT.CommID = AppGlobal.StrToInt(Bp.LoginCommID);

            switch (OpType)
            {
                case "add":
                    try
                    {
                        // Add and update use Bp.ContionString_Burst_Charge_Main, while delete and
                        // search use Bp.LoginSQLConnStr. Any exception is caught and reported only
                        // as "false".
                        new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_AutoFeeSet_Base_Insert(ref dbT);
                        jsonstr = "true";
                    }
                    catch
                    {
                        jsonstr = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_AutoFeeSet_Base_Update(ref dbT);
                        jsonstr = "true";
                    }
                    catch
                    {
                        jsonstr = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        // Only the login's CommID is passed here; no field of the posted row
                        // reaches the delete.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_AutoFeeSet_Base_Delete(AppGlobal.StrToInt(Bp.LoginCommID));
                        jsonstr = "true";
                    }
                    catch
                    {
                        jsonstr = "false";
                    }
                    break;
                case "search":
                    String viewname = "view_HSPR_AutoFeeSet_Filter";
                    int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                    // CommID is an int, so the appended text is always numeric: a login CommID of
                    // "12" gives " and CommID = 12 ".
                    sqlwhere.Append(" and CommID = " + CommID.ToString() + " ");
                    // page and rows must be present and convertible to Int32. This branch has no
                    // try/catch, so a bad value or a query error leaves Operate as an exception.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out record, out count, sqlwhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "CommID", 0, viewname, "SetID");
                    jsonstr = JSONHelper.ToEasyUiGrid(ds);
                    break;                
            }
            return jsonstr;
        }
     }
}
