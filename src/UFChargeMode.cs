/*
 * Handles list, delete and add requests for the charge-mode rows behind
 * view_UFVoucher_ChargeMode_Filter. Operate converts the first request row's IID and dispatches on
 * OpType to a scoped, paged List, a delete by IID, or an insert of the code, name and ID columns.
 * Both write paths use BusinessRule.TWBusinRule and the read path uses BaseGetData. All of them
 * share the connection string and login values on Bp.
 */
using System;
using System.Data;


namespace Libraries
{
public class UFChargeMode : PubInfo
{   
    /// <summary>
    /// The only source of the connection string and of the login organisation and community used to
    /// scope rows.
    /// </summary>
    BasePage Bp = new BasePage();
    #region "Operate"
    /// <summary>
    /// Row 0 is read unconditionally, so an empty table throws for every OpType. "List", "delete"
    /// and "add" must match exactly; other values return an empty string.
    /// </summary>
    public override string Operate(string OpType, System.Data.DataTable Data)
    {

        string strOut = "";
        EasyUiTree objEasyUiTree = new EasyUiTree();
        DataSet ds = new DataSet();
        DataRow dr = Data.Rows[0];
        System.Text.StringBuilder strSql = new System.Text.StringBuilder();

       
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
                // A non-positive IID yields a false flag with a message instead of a delete. The
                // delete call is outside any try/catch.
                if (IID > 0)        
                {

                    new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_ChargeMode_Delete(IID);
                    strOut = "true|删除成功";
                    
                }
                else
                {
                    strOut = "false|没有要删除的数据!";
                }
                break;


            case "add":

                // Column reads and the insert share one catch that returns "false" without a
                // reason.
                try
                {
                    string strOrganCode = Bp.LoginOrganCode;

                    string l_CommID = "";
                    if (Data.Columns.Contains("CommID"))
                    {
                        l_CommID = dr["CommID"].ToString();
                    }
                    int CommID = AppGlobal.StrToInt(l_CommID);
                    // A zero CommID from the request is replaced by the login's CommID; any other
                    // value is kept.
                    if (CommID == 0)
                    {
                        CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                    }

                    string l_ChargeModeCode = "";
                    if (Data.Columns.Contains("ChargeModeCode"))
                    {
                        l_ChargeModeCode = dr["ChargeModeCode"].ToString();
                    }
                    string l_ChargeModeName = "";
                    if (Data.Columns.Contains("ChargeModeName"))
                    {
                        l_ChargeModeName = dr["ChargeModeName"].ToString();
                    } 
                    string l_ChargeModeID = "";
                    if (Data.Columns.Contains("ChargeModeID"))
                    {
                        l_ChargeModeID = dr["ChargeModeID"].ToString();
                    }

                    // The organisation stored is LoginOrganCode, while List compares OrganCode
                    // with LoginOrganCorp.
                    new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_ChargeMode_Insert(IID, strOrganCode, CommID, l_ChargeModeCode, l_ChargeModeName, l_ChargeModeID);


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
    /// Code and name are both optional search terms. The "page" and "rows" columns are required,
    /// because Convert.ToInt32 throws on a missing or non-numeric value.
    /// </summary>
    private String List(System.Data.DataTable Data)
    {

        DataRow dr = Data.Rows[0];
        string l_ChargeModeCode = "";
        if (Data.Columns.Contains("ChargeModeCode"))
        {
            l_ChargeModeCode = dr["ChargeModeCode"].ToString();
        }
        string l_ChargeModeName = "";
        if (Data.Columns.Contains("ChargeModeName"))
        {
            l_ChargeModeName = dr["ChargeModeName"].ToString();
        }

        string strWhere = " ";

        // Doubled quotes keep the value inside its SQL literal; a null login value becomes empty
        // and matches empty or NULL OrganCode rows.
        string strOrganCode = (Bp.LoginOrganCorp ?? "").Replace("'", "''");

        int l_CommID = AppGlobal.StrToInt(Bp.LoginCommID);
        // For a positive login CommID, NULL CommID counts as 0 through isnull. For a zero login
        // CommID the comparison is a plain "CommID = 0", so rows with a NULL CommID are not
        // returned.
        if (l_CommID > 0)
        {
            strWhere = strWhere + " and isnull(CommID,0) = " + l_CommID + " and isnull(OrganCode,'') = '" + strOrganCode + "' ";

        }
        else
        {
            strWhere = strWhere + " and CommID = 0 and isnull(OrganCode,'') = '" + strOrganCode + "' ";
        }


        // The code and name clauses are joined with And, so both must hold when both are given.
        // For example, code "01" with a blank name adds only the code clause. Each term is
        // trimmed, quote-doubled, passed through AppGlobal.ToWildcard and wrapped in %.
        if (l_ChargeModeCode.ToString().Trim() != "")
        {
            strWhere = strWhere + " And ChargeModeCode like '%" + AppGlobal.ToWildcard(l_ChargeModeCode.ToString().Trim().Replace("'", "''")) + "%'";
        }
        if (l_ChargeModeName.ToString().Trim() != "")
        {
            strWhere = strWhere + " And ChargeModeName like '%" + AppGlobal.ToWildcard(l_ChargeModeName.ToString().Trim().Replace("'", "''")) + "%'";
        }


        int RecordCount, PageCount;
        DataSet tblDatas = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out RecordCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 0, "view_UFVoucher_ChargeMode_Filter", "IID");

        string result = JSONHelper.ToEasyUiGrid(tblDatas);

        return result;

    }
    #endregion
}
}
