/*
 * Handles list, delete and add requests for the rows behind view_UFVoucher_Dsign_Filter. Operate
 * converts the first request row's IID and dispatches on OpType. Add inserts a sequence and name
 * through BusinessRule.TWBusinRule. Delete removes a row by positive IID. List returns one page
 * scoped by the login's community and organisation, optionally narrowed by name.
 */
using System;
using System.Data;


namespace Libraries
{
public class UFDsign : PubInfo
{   
    /// <summary>
    /// Supplies the connection string and the login values read by every branch.
    /// </summary>
    BasePage Bp = new BasePage();
    #region "Operate"
    /// <summary>
    /// An empty Data table throws before dispatch, since row 0 is read first. An unrecognised or
    /// differently cased OpType returns an empty string.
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
                // A positive IID is required for delete; otherwise a false flag and message are
                // returned. Exceptions from the delete are not caught.
                if (IID > 0)        
                {

                    new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_Dsign_Delete(IID);
                    strOut = "true|删除成功";
                    
                }
                else
                {
                    strOut = "false|没有要删除的数据!";
                }
                break;


            case "add":

                // Failures while reading or inserting are all reported as a plain "false".
                try
                {
                    string strOrganCode = Bp.LoginOrganCode;

                    string l_CommID = "";
                    if (Data.Columns.Contains("CommID"))
                    {
                        l_CommID = dr["CommID"].ToString();
                    }
                    int CommID = AppGlobal.StrToInt(l_CommID);
                    // A zero request CommID falls back to the login's CommID.
                    if (CommID == 0)
                    {
                        CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                    }

                    string l_DsignSeq = "";
                    if (Data.Columns.Contains("DsignSeq"))
                    {
                        l_DsignSeq = dr["DsignSeq"].ToString();
                    }
                    string l_DsignName = "";
                    if (Data.Columns.Contains("DsignName"))
                    {
                        l_DsignName = dr["DsignName"].ToString();
                    }

                    // DsignSeq is passed as the raw request text without numeric conversion, and
                    // CommID comes last in this call's argument order. The organisation is
                    // LoginOrganCode, unlike List's LoginOrganCorp.
                    new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_Dsign_Insert(IID, strOrganCode, l_DsignSeq, l_DsignName, CommID);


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
    /// "page" and "rows" must be present and numeric, or Convert.ToInt32 throws.
    /// </summary>
    private String List(System.Data.DataTable Data)
    {

        DataRow dr = Data.Rows[0];
        string l_DsignName = "";
        if (Data.Columns.Contains("DsignName"))
        {
            l_DsignName = dr["DsignName"].ToString();
        }


        string strWhere = " ";

        string strOrganCode = (Bp.LoginOrganCorp ?? "").Replace("'", "''");

        int l_CommID = AppGlobal.StrToInt(Bp.LoginCommID);
        // A positive login CommID matches with NULL treated as 0. A zero login CommID matches only
        // a literal 0, so NULL-CommID rows drop out.
        if (l_CommID > 0)
        {
            strWhere = strWhere + " and isnull(CommID,0) = " + l_CommID + " and isnull(OrganCode,'') = '" + strOrganCode + "' ";

        }
        else
        {
            strWhere = strWhere + " and CommID = 0 and isnull(OrganCode,'') = '" + strOrganCode + "' ";
        }


        // A non-blank name is trimmed, quote-doubled, passed through AppGlobal.ToWildcard and
        // surrounded by % for a contains search.
        if (l_DsignName.ToString().Trim() != "")
        {
            strWhere = strWhere + " And DsignName like '%" + AppGlobal.ToWildcard(l_DsignName.ToString().Trim().Replace("'", "''")) + "%'";
        }


        int RecordCount, PageCount;
        DataSet tblDatas = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out RecordCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 0, "view_UFVoucher_Dsign_Filter", "IID");

        string result = JSONHelper.ToEasyUiGrid(tblDatas);

        return result;

    }
    #endregion
}
}
