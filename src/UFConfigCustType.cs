/*
 * Records, per organisation and community, a customer type together with an Internal value,
 * through list, add and delete operations selected by OpType. Operate reads the request's first
 * row, keys rows by ConfigID, and delegates writes to TWBusinRule on the connection string from
 * Bp. Listing limits rows to the login scope, adds an optional customer-type name search and
 * returns one page as EasyUI grid JSON.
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
    /// 物业凭证客户类型配置表
    /// </summary>
    public class UFConfigCustType : PubInfo
    {
        /// <summary>
        /// Page context shared by every call on this instance. It supplies the login organisation,
        /// the login community and the connection string.
        /// </summary>
        private DBCenter.BasePage Bp = new DBCenter.BasePage();

        /// <summary>
        /// Rows[0] is read before the switch, so an empty table throws. An unrecognised OpType
        /// yields the empty string.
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
                        // ConfigID identifies the row to delete. An absent column gives StrToLong
                        // the empty string.
                        string vIID = "";
                        if (Data.Columns.Contains("ConfigID"))
                        {
                            vIID = dr["ConfigID"].ToString();
                        }
                        long ConfigID = DBCenter.AppGlobal.StrToLong(vIID);
                        // Only a positive ConfigID is deleted. Otherwise the false message is
                        // returned, and delete errors are not caught here.
                        if (ConfigID > 0)
                        {
                            new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_ConfigCustType_Delete(ConfigID);
                            Rtn = "true|删除成功";
                        }
                        else
                        {
                            Rtn = "false|没有要删除的数据!";
                        }
                    }
                    break;
                case "add":
                    // Any exception in this block is turned into a plain "false".
                    try
                    {
                        string OrganCode = Bp.LoginOrganCode;
                        string vCommID = "";
                        if (Data.Columns.Contains("CommID"))
                        {
                            vCommID = dr["CommID"].ToString();
                        }
                        int CommID = DBCenter.AppGlobal.StrToInt(vCommID);

                        // A CommID that parses to 0 becomes the login community. For example, "0"
                        // with login community 11 is saved as 11.
                        if (CommID == 0)
                        {
                            CommID = DBCenter.AppGlobal.StrToInt(Bp.LoginCommID);
                        }
                        string vCustTypeID = "";
                        if (Data.Columns.Contains("CustTypeID"))
                        {
                            vCustTypeID = dr["CustTypeID"].ToString();
                        }
                        // CustTypeID is converted to a long and Internal to an int before the
                        // insert. The insert takes the login organisation, the resolved community
                        // and these two numbers.
                        long CustTypeID = DBCenter.AppGlobal.StrToLong(vCustTypeID);
                        string vInternal = "";
                        if (Data.Columns.Contains("Internal"))
                        {
                            vInternal = dr["Internal"].ToString();
                        }
                        int Internal = DBCenter.AppGlobal.StrToInt(vInternal);
                        new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_ConfigCustType_Insert(OrganCode, CommID, CustTypeID, Internal);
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
        /// Builds the WHERE fragment from the login scope and an optional CustTypeName search. It
        /// returns one page of view_UFVoucher_ConfigCustType_Filter as EasyUI grid JSON, and the
        /// page and rows columns must be present and numeric.
        /// </summary>
        private string List(DataTable Data)
        {
            int Num; int TotalCount;
            string Rtn;
            DataRow dr = Data.Rows[0];

            string vCustTypeName = "";
            if (Data.Columns.Contains("CustTypeName"))
            {
                vCustTypeName = dr["CustTypeName"].ToString();
            }
            string CustTypeName = vCustTypeName;
            string wherestr = " ";
            // The login organisation has its quotes doubled for the SQL literal. Null becomes the
            // empty string, which isnull matches against null or empty OrganCode.
            string OrganCode = (Bp.LoginOrganCorp ?? "").Replace("'", "''");
            int CommID = DBCenter.AppGlobal.StrToInt(Bp.LoginCommID);
            // A positive login community such as 1 adds " and isnull(CommID,0) = 1". Otherwise
            // only rows with CommID 0 are returned.
            if (CommID > 0)
            {
                wherestr += " and isnull(CommID,0) = " + CommID.ToString() + " and isnull(OrganCode,'') = '" + OrganCode + "' ";
            }
            else
            {
                wherestr += " and CommID = 0 and isnull(OrganCode,'') = '" + OrganCode + "' ";
            }
            // A non-blank name is trimmed, quote-doubled, passed through ToWildcard and matched
            // anywhere in CustTypeName.
            if (CustTypeName.ToString().Trim() != "")
            {
                wherestr += " And CustTypeName like '%" + DBCenter.AppGlobal.ToWildcard(CustTypeName.ToString().Trim().Replace("'", "''")) + "%'";
            }
            DataSet ds = DBCenter.BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out Num, out TotalCount, wherestr.ToString(), System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()), "ConfigID", 0, "view_UFVoucher_ConfigCustType_Filter", "ConfigID");
            Rtn = DBCenter.JSONHelper.ToEasyUiGrid(ds);
            return Rtn;
        }
    }
}
