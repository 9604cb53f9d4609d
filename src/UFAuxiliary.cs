/*
 * Handles list, delete and add requests for the auxiliary-item rows behind
 * view_UFVoucher_Auxiliary_Filter. Operate converts the first request row's IID and dispatches on
 * OpType. Add copies eighteen optional text columns plus scope values into one
 * BusinessRule.TWBusinRule insert call. List returns one page of rows filtered only by the login's
 * community and organisation. All database work uses the connection string held by the shared Bp
 * object.
 */
using System;
using System.Data;


namespace Libraries
{
public class UFAuxiliary : PubInfo
{   
    /// <summary>
    /// Holds the connection string and the login values that both the insert and the list scope
    /// depend on.
    /// </summary>
    BasePage Bp = new BasePage();
    #region "Operate"
    /// <summary>
    /// Data needs at least one row, as row 0 is read before dispatch. "List", "delete" and "add"
    /// match case-sensitively; anything else returns the empty initial strOut.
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
        // The converted IID gates delete and is passed unchanged into the insert call.
        long IID = AppGlobal.StrToLong(l_IID);


        switch (OpType)
        {
            case "List":
                strOut = List(Data);
                break;

            case "delete":
                // Delete runs only for a positive IID and returns a false flag with a message
                // otherwise. Exceptions from the delete call are not caught.
                if (IID > 0)        
                {

                    new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_Auxiliary_Delete(IID);
                    strOut = "true|删除成功";
                    
                }
                else
                {
                    strOut = "false|没有要删除的数据!";
                }
                break;


            case "add":

                // Every exception in this branch, from a column read or from the insert, collapses
                // into "false" without detail.
                try
                {
                    string strOrganCode = Bp.LoginOrganCode;

                    string l_CommID = "";
                    if (Data.Columns.Contains("CommID"))
                    {
                        l_CommID = dr["CommID"].ToString();
                    }
                    int CommID = AppGlobal.StrToInt(l_CommID);
                    // A request CommID of 0 falls back to the login's CommID, so a row is never
                    // passed to the insert with CommID 0 unless the login's CommID is also 0.
                    if (CommID == 0)
                    {
                        CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                    }

                    // Each of the eighteen text values defaults to empty when its column is
                    // absent, so a request may send any subset of them and the rest are stored as
                    // empty strings.
                    string l_Auxiliary1Code = "";
                    if (Data.Columns.Contains("Auxiliary1Code"))
                    {
                        l_Auxiliary1Code = dr["Auxiliary1Code"].ToString();
                    }
                    string l_Auxiliary1Name = "";
                    if (Data.Columns.Contains("Auxiliary1Name"))                    {
                        l_Auxiliary1Name = dr["Auxiliary1Name"].ToString();
                    } 
                    string l_Auxiliary2Code = "";
                    if (Data.Columns.Contains("Auxiliary2Code"))
                    {
                        l_Auxiliary2Code = dr["Auxiliary2Code"].ToString();
                    }
                    string l_Auxiliary2Name = "";
                    if (Data.Columns.Contains("Auxiliary2Name"))
                    {
                        l_Auxiliary2Name = dr["Auxiliary2Name"].ToString();
                    } 
                    string l_Auxiliary3Code = "";
                    if (Data.Columns.Contains("Auxiliary3Code"))
                    {
                        l_Auxiliary3Code = dr["Auxiliary3Code"].ToString();
                    }
                    string l_Auxiliary3Name = "";
                    if (Data.Columns.Contains("Auxiliary3Name"))
                    {
                        l_Auxiliary3Name = dr["Auxiliary3Name"].ToString();
                    } 
                    string l_Auxiliary4Code = "";
                    if (Data.Columns.Contains("Auxiliary4Code"))
                    {
                        l_Auxiliary4Code = dr["Auxiliary4Code"].ToString();
                    }
                    string l_Auxiliary4Name = "";
                    if (Data.Columns.Contains("Auxiliary4Name"))
                    {
                        l_Auxiliary4Name = dr["Auxiliary4Name"].ToString();
                    } 
                    string l_Auxiliary5Code = "";
                    if (Data.Columns.Contains("Auxiliary5Code"))
                    {
                        l_Auxiliary5Code = dr["Auxiliary5Code"].ToString();
                    }
                    string l_Auxiliary5Name = "";
                    if (Data.Columns.Contains("Auxiliary5Name"))
                    {
                        l_Auxiliary5Name = dr["Auxiliary5Name"].ToString();
                    } 
                    string l_AuxCustName = "";
                    if (Data.Columns.Contains("AuxCustName"))
                    {
                        l_AuxCustName = dr["AuxCustName"].ToString();
                    } 
                    string l_AuxRoomName = "";
                    if (Data.Columns.Contains("AuxRoomName"))
                    {
                        l_AuxRoomName = dr["AuxRoomName"].ToString();
                    } 
                    string l_AuxPeriodName = "";
                    if (Data.Columns.Contains("AuxPeriodName"))
                    {
                        l_AuxPeriodName = dr["AuxPeriodName"].ToString();
                    } 
                    string l_AuxYearName = "";
                    if (Data.Columns.Contains("AuxYearName"))
                    {
                        l_AuxYearName = dr["AuxYearName"].ToString();
                    } 
                    string l_AuxTaxName = "";
                    if (Data.Columns.Contains("AuxTaxName"))
                    {
                        l_AuxTaxName = dr["AuxTaxName"].ToString();
                    } 
                    string l_AuxCostTypeName = "";
                    if (Data.Columns.Contains("AuxCostTypeName"))
                    {
                        l_AuxCostTypeName = dr["AuxCostTypeName"].ToString();
                    } 
                    string l_AuxCostType3Name = "";
                    if (Data.Columns.Contains("AuxCostType3Name"))
                    {
                        l_AuxCostType3Name = dr["AuxCostType3Name"].ToString();
                    } 
                    string l_AuxBuildName = "";
                    if (Data.Columns.Contains("AuxBuildName"))
                    {
                        l_AuxBuildName = dr["AuxBuildName"].ToString();
                    }

                    // The eighteen strings go in positional order: Auxiliary1 to Auxiliary5 as
                    // code/name pairs, then the eight Aux...Name values. Adding or reordering a
                    // column means matching that order in the insert signature. The organisation
                    // comes from LoginOrganCode, while List filters on LoginOrganCorp.
                    new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_Auxiliary_Insert(IID, strOrganCode, CommID, l_Auxiliary1Code, l_Auxiliary1Name, l_Auxiliary2Code, l_Auxiliary2Name, l_Auxiliary3Code, l_Auxiliary3Name, l_Auxiliary4Code, l_Auxiliary4Name, l_Auxiliary5Code, l_Auxiliary5Name, l_AuxCustName, l_AuxRoomName, l_AuxPeriodName, l_AuxYearName, l_AuxTaxName, l_AuxCostTypeName, l_AuxCostType3Name, l_AuxBuildName);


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
    /// Unlike the other list handlers, this one reads no search field from the row; only "page" and
    /// "rows" are used, and Convert.ToInt32 throws if either is missing or not numeric.
    /// </summary>
    private String List(System.Data.DataTable Data)
    {

        DataRow dr = Data.Rows[0];


        string strWhere = " ";

        // Quotes are doubled so the value stays a single SQL string literal, and null becomes
        // empty, which matches rows with an empty or NULL OrganCode.
        string strOrganCode = (Bp.LoginOrganCorp ?? "").Replace("'", "''");

        int l_CommID = AppGlobal.StrToInt(Bp.LoginCommID);
        // With login CommID 3 the clause is " and isnull(CommID,0) = 3 ...". With 0 it is " and
        // CommID = 0 ...", which rejects rows whose CommID is NULL, since the isnull wrapper is
        // absent in that branch.
        if (l_CommID > 0)
        {
            strWhere = strWhere + " and isnull(CommID,0) = " + l_CommID + " and isnull(OrganCode,'') = '" + strOrganCode + "' ";

        }
        else
        {
            strWhere = strWhere + " and CommID = 0 and isnull(OrganCode,'') = '" + strOrganCode + "' ";
        }




        int RecordCount, PageCount;
        DataSet tblDatas = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out RecordCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 0, "view_UFVoucher_Auxiliary_Filter", "IID");

        // The page returned by GetList is turned into the grid JSON string that Operate hands back
        // for "List".
        string result = JSONHelper.ToEasyUiGrid(tblDatas);

        return result;

    }
    #endregion
}
}
