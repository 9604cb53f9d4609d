/*
 * Handles list, delete and add requests for the cash-flow rows behind
 * view_UFVoucher_CashFlow_Filter. Operate reads the first request row, converts its IID and
 * dispatches on OpType. Delete and insert go through BusinessRule.TWBusinRule, and List pages the
 * view through BaseGetData. The connection string and the login scope come from the shared Bp
 * object.
 */
using System;
using System.Data;
using System.Text;


namespace Libraries
{
public class UFCashFlow : PubInfo
{   
    BasePage Bp = new BasePage();
    #region "Operate"
    /// <summary>
    /// Row 0 must exist before dispatch. OpType values match case-sensitively, and an unrecognised
    /// one returns an empty string.
    /// </summary>
    public override string Operate(string OpType, System.Data.DataTable Data)
    {

        string strOut = "";
        DataSet ds = new DataSet();
        DataRow dr = Data.Rows[0];
        StringBuilder strSql = new StringBuilder();

       
        string l_IID = "";
        if (Data.Columns.Contains("IID"))
        {
            l_IID = dr["IID"].ToString();
        }
        long IID = AppGlobal.StrToLong(l_IID);


        switch (OpType)
        {
            case "List":
                strOut = List(Data);
                break;

            case "delete":
                // Only a positive IID is deleted; a zero or negative IID returns a false flag and
                // a message. Errors raised by the delete propagate to the caller.
                if (IID > 0)        
                {
                    new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_CashFlow_Delete(IID);
                    strOut = "true|删除成功";
                }
                else
                {
                    strOut = "false|没有要删除的数据!";
                }
                break;


            case "add":

                // Any exception here is turned into "false", hiding which read or which insert
                // step failed.
                try
                {
                    string strOrganCode = Bp.LoginOrganCode;

                    string l_CommID = "";
                    if (Data.Columns.Contains("CommID"))
                    {
                        l_CommID = dr["CommID"].ToString();
                    }
                    int CommID = AppGlobal.StrToInt(l_CommID);
                    // A request CommID of 0 is replaced by the login's CommID.
                    if (CommID == 0)
                    {
                        CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                    }

                    string l_CashFlowCode = "";
                    if (Data.Columns.Contains("CashFlowCode"))
                    {
                        l_CashFlowCode = dr["CashFlowCode"].ToString();
                    }
                    string l_CashFlowName = "";
                    if (Data.Columns.Contains("CashFlowName"))
                    {
                        l_CashFlowName = dr["CashFlowName"].ToString();
                    } 
                    string l_CashFlowPID = "";
                    if (Data.Columns.Contains("CashFlowPID"))
                    {
                        l_CashFlowPID = dr["CashFlowPID"].ToString();
                    }
                    string l_CashFlowID = "";
                    if (Data.Columns.Contains("CashFlowID"))
                    {
                        l_CashFlowID = dr["CashFlowID"].ToString();
                    }

                    // The parent and ID values are passed as the raw request strings, and the
                    // literal 0 before CommID is a fixed argument. The organisation is
                    // LoginOrganCode, whereas List filters on LoginOrganCorp.
                    new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_CashFlow_Insert(IID, strOrganCode, l_CashFlowCode, l_CashFlowName, 0,CommID, l_CashFlowPID, l_CashFlowID);


                    strOut = "true";

                }
                catch
                {
                    strOut = "false";
                }

                break;


            default:
                break;

        }

        return strOut;
    }
    #endregion


    #region "List"
    /// <summary>
    /// Reads "page" and "rows" with Convert.ToInt32, which throws when either is missing or
    /// non-numeric.
    /// </summary>
    private String List(System.Data.DataTable Data)
    {

        DataRow dr = Data.Rows[0];
        string l_CashFlowName = "";
        if (Data.Columns.Contains("CashFlowName"))
        {
            l_CashFlowName = dr["CashFlowName"].ToString();
        }

        // The scope is built in one expression and always uses isnull, even for a zero login
        // CommID. With login CommID 0, both NULL-CommID and 0-CommID rows match, which differs
        // from the sibling handlers that use a plain "CommID = 0" there.
        string strWhere = " and isnull(CommID,0) = " + AppGlobal.StrToInt(Bp.LoginCommID) + " and isnull(OrganCode,'') = '" + (Bp.LoginOrganCorp ?? "").Replace("'", "''") + "' ";

        // A non-blank name is trimmed, quote-doubled, passed through AppGlobal.ToWildcard and
        // wrapped in % for a contains match. A blank name adds no clause.
        if (l_CashFlowName.ToString().Trim() != "")
        {
            strWhere = strWhere + " And CashFlowName like '%" + AppGlobal.ToWildcard(l_CashFlowName.ToString().Trim().Replace("'", "''")) + "%'";
        }

        int RecordCount, PageCount;
        DataSet tblDatas = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out RecordCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 0, "view_UFVoucher_CashFlow_Filter", "IID");

        string result = JSONHelper.ToEasyUiGrid(tblDatas);

        return result;

    }
    #endregion
}
}
