/*
 * Maintains the mapping rows that link a cost item to account subjects, a business class and a tax
 * account, through list, add and delete operations chosen by OpType. Operate reads everything from
 * the request's first row, and rows are keyed by ConfigID rather than IID. Add and delete go
 * through TWBusinRule on Bp's connection string. The list path filters on the login's organisation
 * and community plus up to four optional name searches, then returns one page as EasyUI grid JSON.
 * Results are strings: JSON, "true"/"false", or a flag and message joined by a pipe.
 */
using System;
using System.Text;
using System.Data;
using Model;
using BLL;
using DBCenter = Libraries;
using BusinessRule;
using DBUtility;
using TWTools;




namespace Libraries
{
    /// <summary>
    /// 物业财务凭证会计科目对应表
    /// </summary>
    public class UFConfigAccountSubject : PubInfo
    {
        /// <summary>
        /// Page context shared by all calls on this instance. It supplies the login organisation,
        /// the login community and the connection string.
        /// </summary>
        private DBCenter.BasePage Bp = new DBCenter.BasePage();

        /// <summary>
        /// Rows[0] is read up front, so an empty request table throws before the switch. An unknown
        /// OpType returns the empty string.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string Rtn = "";
            BLL.EasyUiTree M = new BLL.EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder vStr = new System.Text.StringBuilder();
            switch (OpType)
            {
                case "List":
                    Rtn = List(Data);
                    break;
                case "delete":
                    {
                        // The delete key here is ConfigID, read inside this case only. Without the
                        // column, StrToLong gets the empty string.
                        string vIID = "";
                        if (Data.Columns.Contains("ConfigID"))
                        {
                            vIID = dr["ConfigID"].ToString();
                        }
                        long ConfigID = DBCenter.AppGlobal.StrToLong(vIID);
                        // Only a positive ConfigID is deleted. Zero or negative values return the
                        // false message, and exceptions from the delete call propagate uncaught.
                        if (ConfigID > 0)
                        {
                            new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_ConfigAccountSubject_Delete(ConfigID);
                            Rtn = "true|删除成功";
                        }
                        else
                        {
                            Rtn = "false|没有要删除的数据!";
                        }
                    }
                    break;
                case "add":
                    // Failures anywhere in reading, converting or inserting collapse to "false"
                    // with no detail.
                    try
                    {
                        // The organisation is always the login's own, never a value from the
                        // request.
                        string OrganCode = Bp.LoginOrganCode;
                        string vCommID = "";
                        if (Data.Columns.Contains("CommID"))
                        {
                            vCommID = dr["CommID"].ToString();
                        }
                        int CommID = DBCenter.AppGlobal.StrToInt(vCommID);

                        // A CommID that parses to 0 is replaced by the login community. For
                        // example, "0" under login community 3 is stored as 3.
                        if (CommID == 0)
                        {
                            CommID = DBCenter.AppGlobal.StrToInt(Bp.LoginCommID);
                        }
                        string vCorpCostID = "";
                        if (Data.Columns.Contains("CorpCostID"))
                        {
                            vCorpCostID = dr["CorpCostID"].ToString();
                        }
                        // CorpCostID, SubjectSetType and TaxRate are converted to numbers, while
                        // the subject, business-class and tax-subject IDs are passed on as raw
                        // strings.
                        long CorpCostID = DBCenter.AppGlobal.StrToLong(vCorpCostID);
                        string vSubjectSetType = "";
                        if (Data.Columns.Contains("SubjectSetType"))
                        {
                            vSubjectSetType = dr["SubjectSetType"].ToString();
                        }
                        int SubjectSetType = DBCenter.AppGlobal.StrToInt(vSubjectSetType);
                        string vAccountSubjectID = "";
                        if (Data.Columns.Contains("AccountSubjectID"))
                        {
                            vAccountSubjectID = dr["AccountSubjectID"].ToString();
                        }
                        string AccountSubjectID = vAccountSubjectID;
                        string vAccountSubjectID2 = "";
                        if (Data.Columns.Contains("AccountSubjectID2"))
                        {
                            vAccountSubjectID2 = dr["AccountSubjectID2"].ToString();
                        }
                        string AccountSubjectID2 = vAccountSubjectID2;
                        string vBusiClassID = "";
                        if (Data.Columns.Contains("BusiClassID"))
                        {
                            vBusiClassID = dr["BusiClassID"].ToString();
                        }
                        string BusiClassID = vBusiClassID;
                        string vTaxRate = "";
                        if (Data.Columns.Contains("TaxRate"))
                        {
                            vTaxRate = dr["TaxRate"].ToString();
                        }
                        // TaxRate is parsed as a decimal from the request text, so a value such as
                        // "0.06" reaches the insert as 0.06m.
                        decimal TaxRate = DBCenter.AppGlobal.StrToDec(vTaxRate);
                        string vTaxAccountSubjectID = "";
                        if (Data.Columns.Contains("TaxAccountSubjectID"))
                        {
                            vTaxAccountSubjectID = dr["TaxAccountSubjectID"].ToString();
                        }
                        string TaxAccountSubjectID = vTaxAccountSubjectID;
                        // The insert takes no row ID and receives nine values, starting with the
                        // login organisation and the resolved community.
                        new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_ConfigAccountSubject_Insert(OrganCode, CommID, CorpCostID, SubjectSetType, AccountSubjectID, AccountSubjectID2, BusiClassID, TaxRate, TaxAccountSubjectID);
                        Rtn = "true";
                    }
                    catch
                    {
                        Rtn = "false";
                    }
                    break;
                default:
                    break;
            }
            return Rtn;

        }

        /// <summary>
        /// Builds a WHERE fragment from the login scope and four optional searches (cost name, both
        /// account subject names, business class name). It then fetches one page from
        /// view_UFVoucher_ConfigAccountSubject_Filter and returns it as EasyUI grid JSON. The page
        /// and rows columns must be present and numeric.
        /// </summary>
        private string List(DataTable Data)
        {
            int Num; int TotalCount;
            string Rtn;
            DataRow dr = Data.Rows[0];

            string vCostName = "";
            if (Data.Columns.Contains("CostName"))
            {
                vCostName = dr["CostName"].ToString();
            }
            string CostName = vCostName;
            string vAccountSubjectName = "";
            if (Data.Columns.Contains("AccountSubjectName"))
            {
                vAccountSubjectName = dr["AccountSubjectName"].ToString();
            }
            string AccountSubjectName = vAccountSubjectName;
            string vAccountSubjectName2 = "";
            if (Data.Columns.Contains("AccountSubjectName2"))
            {
                vAccountSubjectName2 = dr["AccountSubjectName2"].ToString();
            }
            string AccountSubjectName2 = vAccountSubjectName2;
            string vBusiClassName = "";
            if (Data.Columns.Contains("BusiClassName"))
            {
                vBusiClassName = dr["BusiClassName"].ToString();
            }
            string BusiClassName = vBusiClassName;
            string wherestr = " ";
            // Single quotes are doubled to keep the organisation inside its literal. A null login
            // value becomes empty and matches rows whose OrganCode is null or empty.
            string OrganCode = (Bp.LoginOrganCorp ?? "").Replace("'", "''");
            int CommID = DBCenter.AppGlobal.StrToInt(Bp.LoginCommID);
            // Login community 9, for example, adds " and isnull(CommID,0) = 9". When the community
            // is not positive, only rows with CommID 0 match.
            if (CommID > 0)
            {
                wherestr += " and isnull(CommID,0) = " + CommID.ToString() + " and isnull(OrganCode,'') = '" + OrganCode + "' ";
            }
            else
            {
                wherestr += " and CommID = 0 and isnull(OrganCode,'') = '" + OrganCode + "' ";
            }
            // Each non-blank search adds its own AND-ed like '%…%' condition after trimming, quote
            // doubling and ToWildcard. For example, cost name "water" plus business class "fee"
            // yields two conditions that must both hold.
            if (CostName.ToString().Trim() != "")
            {
                wherestr += " And CostName like '%" + DBCenter.AppGlobal.ToWildcard(CostName.ToString().Trim().Replace("'", "''")) + "%'";
            }
            if (AccountSubjectName.ToString().Trim() != "")
            {
                wherestr += " And AccountSubjectName like '%" + DBCenter.AppGlobal.ToWildcard(AccountSubjectName.ToString().Trim().Replace("'", "''")) + "%'";
            }
            if (AccountSubjectName2.ToString().Trim() != "")
            {
                wherestr += " And AccountSubjectName2 like '%" + DBCenter.AppGlobal.ToWildcard(AccountSubjectName2.ToString().Trim().Replace("'", "''")) + "%'";
            }
            if (BusiClassName.ToString().Trim() != "")
            {
                wherestr += " And BusiClassName like '%" + DBCenter.AppGlobal.ToWildcard(BusiClassName.ToString().Trim().Replace("'", "''")) + "%'";
            }
            // The page comes from the request's page and rows. The column string
            // "SubjectSetType,CorpCostID" and the key name ConfigID are passed with the view name.
            DataSet ds = DBCenter.BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out Num, out TotalCount, wherestr.ToString(), System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()), "SubjectSetType,CorpCostID", 0, "view_UFVoucher_ConfigAccountSubject_Filter", "ConfigID");
            Rtn = DBCenter.JSONHelper.ToEasyUiGrid(ds);
            return Rtn;
        }
    }
}
