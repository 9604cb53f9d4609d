/*
 * Handles list, delete and add requests for the rows behind view_UFVoucher_Account_Filter. Operate
 * takes the first request row, converts its IID and dispatches on OpType. List pages through the
 * view, scoped by the login's community and organisation and optionally by company name. Delete
 * and add call BusinessRule.TWBusinRule with the connection string on the shared Bp object, and
 * each branch reports its outcome as a plain string.
 */
using System;
using System.Data;


namespace Libraries
{
public class UFAccount : PubInfo
{   
    /// <summary>
    /// Shared by every branch as the source of the connection string and the login organisation and
    /// community values.
    /// </summary>
    BasePage Bp = new BasePage();
    #region "Operate"
    /// <summary>
    /// Row 0 is read before the switch, so an empty Data table throws for every OpType. Case
    /// matters in the match, and an unknown OpType returns the empty initial strOut.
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
                // A non-positive IID skips the delete and returns a false flag with a message
                // after the pipe. Exceptions from the delete itself are not caught here.
                if (IID > 0)        
                {

                    new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_Account_Delete(IID);
                    strOut = "true|删除成功";
                    
                }
                else
                {
                    strOut = "false|没有要删除的数据!";
                }
                break;


            case "add":

                // Any failure in reading or inserting becomes a plain "false", so the cause is not
                // reported to the caller.
                try
                {
                    string strOrganCode = Bp.LoginOrganCode;

                    string l_CommID = "";
                    if (Data.Columns.Contains("CommID"))
                    {
                        l_CommID = dr["CommID"].ToString();
                    }
                    int CommID = AppGlobal.StrToInt(l_CommID);
                    // A CommID of 0 from the request falls back to the login's CommID; a non-zero
                    // request value is kept as sent.
                    if (CommID == 0)
                    {
                        CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                    }

                    string l_CompanyCode = "";
                    if (Data.Columns.Contains("CompanyCode"))
                    {
                        l_CompanyCode = dr["CompanyCode"].ToString();
                    }
                    string l_CompanyName = "";
                    if (Data.Columns.Contains("CompanyName"))
                    {
                        l_CompanyName = dr["CompanyName"].ToString();
                    } 
                    string l_UFCorpID = "";
                    if (Data.Columns.Contains("UFCorpID"))
                    {
                        l_UFCorpID = dr["UFCorpID"].ToString();
                    }

                    // Stores LoginOrganCode as the organisation, whereas List compares OrganCode
                    // with LoginOrganCorp.
                    new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_Account_Insert(IID, strOrganCode, CommID, l_CompanyCode, l_CompanyName, l_UFCorpID);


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
    /// Convert.ToInt32 on the "page" and "rows" columns throws when either column is missing or
    /// non-numeric, and nothing here catches it.
    /// </summary>
    private String List(System.Data.DataTable Data)
    {

        DataRow dr = Data.Rows[0];
        string l_CompanyName = "";
        if (Data.Columns.Contains("CompanyName"))
        {
            l_CompanyName = dr["CompanyName"].ToString();
        }

        string strWhere = " ";

        string strOrganCode = (Bp.LoginOrganCorp ?? "").Replace("'", "''");

        int l_CommID = AppGlobal.StrToInt(Bp.LoginCommID);
        // A positive login CommID matches that CommID, with NULL read as 0; a zero or non-numeric
        // login CommID matches only rows whose CommID is literally 0, which leaves out NULL CommID
        // rows.
        if (l_CommID > 0)
        {
            strWhere = strWhere + " and isnull(CommID,0) = " + l_CommID + " and isnull(OrganCode,'') = '" + strOrganCode + "' ";

        }
        else
        {
            strWhere = strWhere + " and CommID = 0 and isnull(OrganCode,'') = '" + strOrganCode + "' ";
        }


        // Company name is trimmed, quote-doubled, passed through AppGlobal.ToWildcard, then
        // surrounded by % for a contains search; a blank name leaves the scope filter alone.
        if (l_CompanyName.ToString().Trim() != "")
        {
            strWhere = strWhere + " And CompanyName like '%" + AppGlobal.ToWildcard(l_CompanyName.ToString().Trim().Replace("'", "''")) + "%'";
        }


        int RecordCount, PageCount;
        DataSet tblDatas = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out RecordCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 0, "view_UFVoucher_Account_Filter", "IID");

        string result = JSONHelper.ToEasyUiGrid(tblDatas);

        return result;

    }
    #endregion
}
}
