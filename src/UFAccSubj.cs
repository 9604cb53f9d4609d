/*
 * Handles list, delete and add requests for the rows behind view_UFVoucher_AccSubj_Filter in the
 * main charge database. Operate reads the first row of the request table, converts its IID and
 * dispatches on OpType. List builds a scoped, paged query through BaseGetData. Delete and add go
 * through BusinessRule.TWBusinRule. Every branch uses the connection string and login values held
 * by the shared Bp object, and each returns a plain string: grid JSON for List, or a true/false
 * flag for the others.
 */
using System;
using System.Data;


namespace Libraries
{
public class UFAccSubj : PubInfo
{   
    /// <summary>
    /// Bp is created once per UFAccSubj instance and is the only source of the connection string
    /// and of the logged-in organisation and community values read below.
    /// </summary>
    BasePage Bp = new BasePage();
    #region "Operate"
    /// <summary>
    /// Data must hold at least one row, because row 0 is read before the switch for every OpType.
    /// Matching is case-sensitive: "List" is capitalised while "delete" and "add" are lower case,
    /// and any other value falls to default and returns the initial strOut.
    /// </summary>
    public override string Operate(string OpType, System.Data.DataTable Data)
    {

        string strOut = "";
        EasyUiTree objEasyUiTree = new EasyUiTree();
        DataSet ds = new DataSet();
        DataRow dr = Data.Rows[0];
        System.Text.StringBuilder strSql = new System.Text.StringBuilder();

       
        // The IID text stays empty when the column is absent, so the same conversion covers both a
        // missing and a blank ID.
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
                // Only a positive IID reaches the delete call; otherwise a false flag is returned
                // with a message after the pipe. This branch has no try/catch, so an exception
                // from the delete reaches the caller instead of becoming "false".
                if (IID > 0)        
                {

                    new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_AccSubj_Delete(IID);
                    strOut = "true|删除成功";
                    
                }
                else
                {
                    strOut = "false|没有要删除的数据!";
                }
                break;


            case "add":

                // Any exception while reading columns or inserting is swallowed and reported as a
                // bare "false" with no message, so the caller cannot tell which step failed.
                try
                {
                    // The inserted row takes LoginOrganCode, while List filters OrganCode against
                    // LoginOrganCorp; these are separate properties, so a change on one side must
                    // be checked against the other.
                    string strOrganCode = Bp.LoginOrganCode;

                    string l_CommID = "";
                    if (Data.Columns.Contains("CommID"))
                    {
                        l_CommID = dr["CommID"].ToString();
                    }
                    int CommID = AppGlobal.StrToInt(l_CommID);
                    // A request CommID that converts to 0 is replaced by the login's CommID, so a
                    // request naming community 7 stores 7 while one sending 0 stores the logged-in
                    // community.
                    if (CommID == 0)
                    {
                        CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                    }

                    string l_SubjectTypeID = "";
                    if (Data.Columns.Contains("SubjectTypeID"))
                    {
                        l_SubjectTypeID = dr["SubjectTypeID"].ToString();
                    }
                    string l_SubjType = "";
                    if (Data.Columns.Contains("SubjType"))
                    {
                        l_SubjType = dr["SubjType"].ToString();
                    }
                    string l_SubjectID = "";
                    if (Data.Columns.Contains("SubjectID"))
                    {
                        l_SubjectID = dr["SubjectID"].ToString();
                    }
                    string l_SubjCode = "";
                    if (Data.Columns.Contains("SubjCode"))
                    {
                        l_SubjCode = dr["SubjCode"].ToString();
                    }
                    string l_SubjName = "";
                    if (Data.Columns.Contains("SubjName"))
                    {
                        l_SubjName = dr["SubjName"].ToString();
                    }
                    string l_DispName = "";
                    if (Data.Columns.Contains("DispName"))
                    {
                        l_DispName = dr["DispName"].ToString();
                    }
                    string l_UFCorpID = "";
                    if (Data.Columns.Contains("UFCorpID"))
                    {
                        l_UFCorpID = dr["UFCorpID"].ToString();
                    }

                    // Arguments are positional, so their order must match the insert method's
                    // signature; the two literal zeros are fixed values, not request data.
                    new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_AccSubj_Insert(IID, strOrganCode, l_SubjType, l_SubjCode, l_SubjName, l_DispName, 0, 0, CommID, l_SubjectTypeID, l_SubjectID, l_UFCorpID);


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
    /// Needs "page" and "rows" columns in row 0; Convert.ToInt32 throws if either is missing or not
    /// numeric, and that exception is not caught here or in Operate.
    /// </summary>
    private String List(System.Data.DataTable Data)
    {

        DataRow dr = Data.Rows[0];
        string l_SubjName = "";
        if (Data.Columns.Contains("SubjName"))
        {
            l_SubjName = dr["SubjName"].ToString();
        }


        string strWhere = " ";

        // Doubling single quotes keeps the organisation value inside its SQL string literal; a
        // null login value becomes empty and, through isnull, then matches rows whose OrganCode is
        // empty or NULL.
        string strOrganCode = (Bp.LoginOrganCorp ?? "").Replace("'", "''");

        int l_CommID = AppGlobal.StrToInt(Bp.LoginCommID);
        // With a positive login CommID the filter uses isnull, so CommID 5 and organisation A
        // gives " and isnull(CommID,0) = 5 and isnull(OrganCode,'') = 'A' ". Otherwise only CommID
        // exactly 0 matches, and rows with a NULL CommID fail that comparison.
        if (l_CommID > 0)
        {
            strWhere = strWhere + " and isnull(CommID,0) = " + l_CommID + " and isnull(OrganCode,'') = '" + strOrganCode + "' ";

        }
        else
        {
            strWhere = strWhere + " and CommID = 0 and isnull(OrganCode,'') = '" + strOrganCode + "' ";
        }


        // A blank or whitespace-only name adds nothing. A non-blank name is trimmed, its quotes
        // are doubled before AppGlobal.ToWildcard runs, and it is wrapped in % for a contains
        // match.
        if (l_SubjName.ToString().Trim() != "")
        {
            strWhere = strWhere + " And SubjName like '%" + AppGlobal.ToWildcard(l_SubjName.ToString().Trim().Replace("'", "''")) + "%'";
        }


        int RecordCount, PageCount;
        DataSet tblDatas = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out RecordCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 0, "view_UFVoucher_AccSubj_Filter", "IID");

        string result = JSONHelper.ToEasyUiGrid(tblDatas);

        return result;

    }
    #endregion
}
}
