/*
 * Handles list, add and delete for voucher business-class rows through Operate, which switches on
 * OpType and reads the request's first row. Inserts and deletes are delegated to TWBusinRule on
 * the connection string taken from Bp, and the list path builds a SQL filter limited to the
 * login's organisation and community before fetching a page as EasyUI grid JSON. Results are plain
 * strings: grid JSON, "true"/"false", or a flag and message split by a pipe.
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
    /// 物业凭证业务类别配置表
    /// </summary>
    public class UFBusiClass : PubInfo
    {
        /// <summary>
        /// Shared page context that provides the login organisation, the login community and the
        /// connection string for every operation on this instance.
        /// </summary>
        private DBCenter.BasePage Bp = new DBCenter.BasePage();

        /// <summary>
        /// An empty request table throws at Rows[0] before any branch runs. An OpType other than
        /// List, delete or add leaves Rtn empty.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string Rtn = "";
            BLL.EasyUiTree M = new BLL.EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder vStr = new System.Text.StringBuilder();
            // IID is parsed before the switch so the delete and add branches use the same value. A
            // missing column sends the empty string to StrToLong.
            string vIID = "";
            if (Data.Columns.Contains("IID"))
            {
                vIID = dr["IID"].ToString();
            }
            long IID = DBCenter.AppGlobal.StrToLong(vIID);
            switch (OpType)
            {
                case "List":
                    Rtn = List(Data);
                    break;
                case "delete":
                    // A non-positive IID short-circuits to the false message with no database
                    // call. The delete itself is outside any try block, so its exceptions reach
                    // the caller.
                    if (IID > 0)
                    {
                        new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_BusiClass_Delete(IID);
                        Rtn = "true|删除成功";
                    }
                    else
                    {
                        Rtn = "false|没有要删除的数据!";
                    }
                    break;
                case "add":
                    // Every exception in this block, whether from reading fields or from the
                    // insert, turns into a bare "false".
                    try
                    {
                        string OrganCode = Bp.LoginOrganCode;
                        string vCommID = "";
                        if (Data.Columns.Contains("CommID"))
                        {
                            vCommID = dr["CommID"].ToString();
                        }
                        int CommID = DBCenter.AppGlobal.StrToInt(vCommID);

                        // A request CommID that parses to 0 falls back to the login community. For
                        // example, "0" becomes 7 when the login community is 7.
                        if (CommID == 0)
                        {
                            CommID = DBCenter.AppGlobal.StrToInt(Bp.LoginCommID);
                        }
                        string vBusiClassCode = "";
                        if (Data.Columns.Contains("BusiClassCode"))
                        {
                            vBusiClassCode = dr["BusiClassCode"].ToString();
                        }
                        string BusiClassCode = vBusiClassCode;
                        string vBusiClassName = "";
                        if (Data.Columns.Contains("BusiClassName"))
                        {
                            vBusiClassName = dr["BusiClassName"].ToString();
                        }
                        string BusiClassName = vBusiClassName;
                        string vBusiClassID = "";
                        if (Data.Columns.Contains("BusiClassID"))
                        {
                            vBusiClassID = dr["BusiClassID"].ToString();
                        }
                        string BusiClassID = vBusiClassID;
                        // The organisation code is taken from the login, and IID is forwarded
                        // unchanged from the request row.
                        new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_BusiClass_Insert(IID, OrganCode, CommID, BusiClassCode, BusiClassName, BusiClassID);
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
        /// Turns the optional BusiClassName search and the login scope into a WHERE fragment and
        /// returns one page from view_UFVoucher_BusiClass_Filter as EasyUI grid JSON. The page and
        /// rows columns are required, and conversion throws if they are absent or non-numeric.
        /// </summary>
        private string List(DataTable Data)
        {
            int Num; int TotalCount;
            string Rtn;
            DataRow dr = Data.Rows[0];

            string vBusiClassName = "";
            if (Data.Columns.Contains("BusiClassName"))
            {
                vBusiClassName = dr["BusiClassName"].ToString();
            }
            string BusiClassName = vBusiClassName;
            string wherestr = " ";
            // Doubling single quotes keeps the organisation value inside its SQL literal. Null is
            // turned into the empty string first, so Replace is never called on null.
            string OrganCode = (Bp.LoginOrganCorp ?? "").Replace("'", "''");
            int CommID = DBCenter.AppGlobal.StrToInt(Bp.LoginCommID);
            // A positive login community, for example 5, adds " and isnull(CommID,0) = 5". A zero
            // or unparsed community restricts the list to rows with CommID exactly 0.
            if (CommID > 0)
            {
                wherestr += " and isnull(CommID,0) = " + CommID.ToString() + " and isnull(OrganCode,'') = '" + OrganCode + "' ";
            }
            else
            {
                wherestr += " and CommID = 0 and isnull(OrganCode,'') = '" + OrganCode + "' ";
            }
            // The name condition is added only when the trimmed value is non-empty. It becomes a
            // like '%…%' match after quotes are doubled and ToWildcard is applied.
            if (BusiClassName.ToString().Trim() != "")
            {
                wherestr += " And BusiClassName like '%" + DBCenter.AppGlobal.ToWildcard(BusiClassName.ToString().Trim().Replace("'", "''")) + "%'";
            }
            // Paging values come from the request row's page and rows columns. The filter, the IID
            // column names and the view name are passed alongside them.
            DataSet ds = DBCenter.BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out Num, out TotalCount, wherestr.ToString(), System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()), "IID", 0, "view_UFVoucher_BusiClass_Filter", "IID");
            Rtn = DBCenter.JSONHelper.ToEasyUiGrid(ds);
            return Rtn;
        }
    }
}
