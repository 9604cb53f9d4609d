/*
 * Keeps the mapping from a charge mode to a business class, an account subject, a tax rate and tax
 * subject, and bank and cash accounts, through list, add and delete selected by OpType. Operate
 * reads the request's first row, uses ConfigID as the row key, and hands writes to TWBusinRule on
 * the connection string from Bp. Listing restricts rows to the login's organisation and community,
 * applies up to three optional text searches and returns one page as EasyUI grid JSON. Each
 * outcome is returned as a string.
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
    /// 物业凭证收费方式对应
    /// </summary>
    public class UFConfigChargeMode : PubInfo
    {
        /// <summary>
        /// Per-instance page context supplying the login organisation, the login community and the
        /// connection string for all database calls here.
        /// </summary>
        private DBCenter.BasePage Bp = new DBCenter.BasePage();

        /// <summary>
        /// The first row is read before dispatch, so an empty table throws. Unknown OpType values
        /// return the empty string.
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
                        // ConfigID, not IID, identifies the row to delete. A missing column passes
                        // the empty string to StrToLong.
                        string vIID = "";
                        if (Data.Columns.Contains("ConfigID"))
                        {
                            vIID = dr["ConfigID"].ToString();
                        }
                        long ConfigID = DBCenter.AppGlobal.StrToLong(vIID);
                        // Deletion happens only for a positive ConfigID. Any other value yields
                        // the false message, and errors from the delete call are not caught.
                        if (ConfigID > 0)
                        {
                            new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_ConfigChargeMode_Delete(ConfigID);
                            Rtn = "true|删除成功";
                        }
                        else
                        {
                            Rtn = "false|没有要删除的数据!";
                        }
                    }
                    break;
                case "add":
                    // Any exception during field reading or insertion is caught and reported as
                    // "false" only.
                    try
                    {
                        string OrganCode = Bp.LoginOrganCode;
                        string vCommID = "";
                        if (Data.Columns.Contains("CommID"))
                        {
                            vCommID = dr["CommID"].ToString();
                        }
                        int CommID = DBCenter.AppGlobal.StrToInt(vCommID);

                        // A CommID that parses to 0 falls back to the login community. For
                        // example, "0" with login community 4 is stored under 4.
                        if (CommID == 0)
                        {
                            CommID = DBCenter.AppGlobal.StrToInt(Bp.LoginCommID);
                        }
                        // ChargeMode and all the ID fields are passed through as the raw text of
                        // their columns, with an empty string when a column is missing. Only
                        // TaxRate is converted.
                        string vChargeMode = "";
                        if (Data.Columns.Contains("ChargeMode"))
                        {
                            vChargeMode = dr["ChargeMode"].ToString();
                        }
                        string ChargeMode = vChargeMode;
                        string vChargeModeID = "";
                        if (Data.Columns.Contains("ChargeModeID"))
                        {
                            vChargeModeID = dr["ChargeModeID"].ToString();
                        }
                        string ChargeModeID = vChargeModeID;
                        string vBusiClassID = "";
                        if (Data.Columns.Contains("BusiClassID"))
                        {
                            vBusiClassID = dr["BusiClassID"].ToString();
                        }
                        string BusiClassID = vBusiClassID;
                        string vAccountSubjectID = "";
                        if (Data.Columns.Contains("AccountSubjectID"))
                        {
                            vAccountSubjectID = dr["AccountSubjectID"].ToString();
                        }
                        string AccountSubjectID = vAccountSubjectID;
                        string vTaxRate = "";
                        if (Data.Columns.Contains("TaxRate"))
                        {
                            vTaxRate = dr["TaxRate"].ToString();
                        }
                        // TaxRate is parsed as a decimal, so request text "0.03" reaches the
                        // insert as 0.03m.
                        decimal TaxRate = DBCenter.AppGlobal.StrToDec(vTaxRate);
                        string vTaxAccountSubjectID = "";
                        if (Data.Columns.Contains("TaxAccountSubjectID"))
                        {
                            vTaxAccountSubjectID = dr["TaxAccountSubjectID"].ToString();
                        }
                        string TaxAccountSubjectID = vTaxAccountSubjectID;
                        string vBankAccountID = "";
                        if (Data.Columns.Contains("BankAccountID"))
                        {
                            vBankAccountID = dr["BankAccountID"].ToString();
                        }
                        string BankAccountID = vBankAccountID;
                        string vCashAccountID = "";
                        if (Data.Columns.Contains("CashAccountID"))
                        {
                            vCashAccountID = dr["CashAccountID"].ToString();
                        }
                        string CashAccountID = vCashAccountID;
                        // The insert takes ten values in this fixed order. It starts with the
                        // login organisation and the resolved community and passes no row ID.
                        new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_ConfigChargeMode_Insert(OrganCode, CommID, ChargeMode, ChargeModeID, BusiClassID, AccountSubjectID, TaxRate, TaxAccountSubjectID, BankAccountID, CashAccountID);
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
        /// Combines the login scope with optional ChargeMode, ChargeModeName and BusiClassName
        /// searches into a WHERE fragment. It then returns one page of
        /// view_UFVoucher_ConfigChargeMode_Filter as EasyUI grid JSON. The page and rows columns
        /// are required and must be numeric.
        /// </summary>
        private string List(DataTable Data)
        {
            int Num; int TotalCount;
            string Rtn;
            DataRow dr = Data.Rows[0];

            string vChargeMode = "";
            if (Data.Columns.Contains("ChargeMode"))
            {
                vChargeMode = dr["ChargeMode"].ToString();
            }
            string ChargeMode = vChargeMode;
            string vChargeModeName = "";
            if (Data.Columns.Contains("ChargeModeName"))
            {
                vChargeModeName = dr["ChargeModeName"].ToString();
            }
            string ChargeModeName = vChargeModeName;
            string vBusiClassName = "";
            if (Data.Columns.Contains("BusiClassName"))
            {
                vBusiClassName = dr["BusiClassName"].ToString();
            }
            string BusiClassName = vBusiClassName;
            string wherestr = " ";
            // The organisation is taken from the login, has its quotes doubled for the SQL
            // literal, and becomes the empty string when null.
            string OrganCode = (Bp.LoginOrganCorp ?? "").Replace("'", "''");
            int CommID = DBCenter.AppGlobal.StrToInt(Bp.LoginCommID);
            // A positive login community such as 2 adds " and isnull(CommID,0) = 2". Otherwise the
            // list is limited to rows stored with CommID 0.
            if (CommID > 0)
            {
                wherestr += " and isnull(CommID,0) = " + CommID.ToString() + " and isnull(OrganCode,'') = '" + OrganCode + "' ";
            }
            else
            {
                wherestr += " and CommID = 0 and isnull(OrganCode,'') = '" + OrganCode + "' ";
            }
            // Each non-blank search is trimmed, quote-doubled, run through ToWildcard and wrapped
            // in %. Several filled searches combine with AND, so every one must match.
            if (ChargeMode.ToString().Trim() != "")
            {
                wherestr += " And ChargeMode like '%" + DBCenter.AppGlobal.ToWildcard(ChargeMode.ToString().Trim().Replace("'", "''")) + "%'";
            }
            if (ChargeModeName.ToString().Trim() != "")
            {
                wherestr += " And ChargeModeName like '%" + DBCenter.AppGlobal.ToWildcard(ChargeModeName.ToString().Trim().Replace("'", "''")) + "%'";
            }
            if (BusiClassName.ToString().Trim() != "")
            {
                wherestr += " And BusiClassName like '%" + DBCenter.AppGlobal.ToWildcard(BusiClassName.ToString().Trim().Replace("'", "''")) + "%'";
            }
            // Page number and size come from the request row. The ConfigID column name and the
            // view name complete the arguments.
            DataSet ds = DBCenter.BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out Num, out TotalCount, wherestr.ToString(), System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()), "ConfigID", 0, "view_UFVoucher_ConfigChargeMode_Filter", "ConfigID");
            Rtn = DBCenter.JSONHelper.ToEasyUiGrid(ds);
            return Rtn;
        }
    }
}
