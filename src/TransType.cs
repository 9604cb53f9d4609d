/*
 * Maintains handover types of the login community: search, add, update and delete, keyed by
 * HandTypeCode and HandTypeName from the first request row. Operate builds one TbHSPRHandoverType
 * with the login CommID and hands it, or its code, to TWBusinRule on the login connection string.
 * Writes answer "true" or "false"; search answers EasyUI JSON.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using BusinessRule;
using BusinessRule.Proh;

namespace Libraries
{
    /// <summary>
    /// 移交类型设置
    /// </summary>
    public class TransType : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string strRes = "";
            DataRow r = Data.Rows[0];
            StringBuilder strSQL = new StringBuilder();
            string code = "";
            string type = "";

            // Both columns are optional, and a missing one leaves its value empty.
            if (Data.Columns.Contains("HandTypeCode"))
            {
                code = r["HandTypeCode"].ToString();
            }
            if (Data.Columns.Contains("HandTypeName"))
            {
                type = r["HandTypeName"].ToString();
            }

            DBComTables.ProHandover.TbHSPRHandoverType trailer = new DBComTables.ProHandover.TbHSPRHandoverType();

            trailer.HandTypeCode = code;
            trailer.HandTypeName = type;
            trailer.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            switch (OpType)
            {
                case "search":
                    {
                        strSQL.Append("  and CommID = " + Bp.LoginCommID + " ");
                        // Only a non-blank name adds a LIKE filter, passed through ChkStr. Without
                        // it, every type of the community is returned.
                        if (type.Trim() != "")
                        {
                            strSQL.Append(" And HandTypeName like '%" + AppGlobal.ChkStr(type.ToString().Trim()) + "%'");
                        }
                        trailer.SQLEx = strSQL.ToString();

                        DataTable tmpTb = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_HandoverType_Base_Filter(ref trailer);
                        strRes = JSONHelper.DataTableToEasyUiJson(tmpTb);
                        break;
                    }
                case "add":
                    {
                        try
                        {

                            // Any exception from the insert, or from the update below, is reported
                            // only as "false".
                            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_HandoverType_Base_Insert(ref trailer);
                            strRes = "true";
                        }
                        catch
                        {
                            strRes = "false";
                        }
                        break;
                    }
                case "update":
                    {
                        try
                        {
                            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_HandoverType_Base_Update(ref trailer);
                            strRes = "true";
                        }
                        catch
                        {
                            strRes = "false";
                        }
                        break;
                    }
                case "delete":
                    {
                        try
                        {
                            // Deletion is by HandTypeCode, taken from the request row, within the login community.
                            trailer.SQLEx = "  and CommID = " + Bp.LoginCommID + " And HandTypeCode = '" + AppGlobal.ChkStr(code) + "'";
                            // The delete is refused with "false" when this filter returns null or
                            // no row for the code in the login community.
                            DataTable ownTb = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_HandoverType_Base_Filter(ref trailer);
                            if (ownTb == null || ownTb.Rows.Count == 0)
                            {
                                strRes = "false";
                                // This break leaves the switch straight from the try block, so the
                                // delete below is skipped.
                                break;
                            }
                            // The delete call itself receives only the code. The community check
                            // above is what ties it to the login community.
                            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_HandoverType_Base_Delete(code);
                            strRes = "true";
                        }
                        catch
                        {
                            strRes = "false";
                        }
                        break;
                    }
            }
            return strRes; 
        }
    }
}
