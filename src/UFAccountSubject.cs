/*
 * Serves list, add and delete requests for account-subject rows, chosen by the OpType string
 * passed to Operate, and every request reads its fields from the first row of the table it is
 * given. Deletes and inserts go to TWBusinRule on the connection string held by Bp. A list builds
 * a SQL filter scoped to the login's organisation and community and returns one page as EasyUI
 * grid JSON. Every outcome is a string: the grid JSON, "true" or "false" for an add, or a flag and
 * a message joined by a pipe for a delete.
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
    /// 物业会计科目配置表
    /// </summary>
    public class UFAccountSubject : PubInfo
    {
        /// <summary>
        /// Page context for every call on this instance. It supplies the login organisation code,
        /// the login community ID and the connection string used for all database work.
        /// </summary>
        private DBCenter.BasePage Bp = new DBCenter.BasePage();

        /// <summary>
        /// Returns the result as a string, and an unrecognised OpType falls to default and returns
        /// the empty string. Data must hold at least one row, because Rows[0] is read before the
        /// switch and an empty table throws.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string Rtn = "";
            BLL.EasyUiTree M = new BLL.EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder vStr = new System.Text.StringBuilder();
            string vIID = "";
            // IID is read once here and shared by the delete and add branches. When the column is
            // absent, StrToLong receives the empty string.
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
                    // Only a positive IID reaches the delete call. Any other value returns the
                    // false message without a database call. Exceptions from the delete are not
                    // caught here and propagate to the caller.
                    if (IID > 0)
                    {
                        new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_AccountSubject_Delete(IID);
                        Rtn = "true|删除成功";
                    }
                    else
                    {
                        Rtn = "false|没有要删除的数据!";
                    }
                    break;
                case "add":
                    // Any exception from reading fields or from the insert is swallowed and
                    // reported only as "false", so the caller never sees the cause.
                    try
                    {
                        // The organisation always comes from the login, never from the request.
                        string OrganCode = Bp.LoginOrganCode;
                        string vCommID = "";
                        if (Data.Columns.Contains("CommID"))
                        {
                            vCommID = dr["CommID"].ToString();
                        }
                        int CommID = DBCenter.AppGlobal.StrToInt(vCommID);

                        // A request CommID that parses to 0 is replaced by the login community.
                        // For example, CommID "0" under login community 12 is saved with 12.
                        if (CommID == 0)
                        {
                            CommID = DBCenter.AppGlobal.StrToInt(Bp.LoginCommID);
                        }
                        string vAccountSubjectCode = "";
                        if (Data.Columns.Contains("AccountSubjectCode"))
                        {
                            vAccountSubjectCode = dr["AccountSubjectCode"].ToString();
                        }
                        string AccountSubjectCode = vAccountSubjectCode;
                        string vAccountSubjectName = "";
                        if (Data.Columns.Contains("AccountSubjectName"))
                        {
                            vAccountSubjectName = dr["AccountSubjectName"].ToString();
                        }
                        string AccountSubjectName = vAccountSubjectName;
                        string vAccountSubjectID = "";
                        if (Data.Columns.Contains("AccountSubjectID"))
                        {
                            vAccountSubjectID = dr["AccountSubjectID"].ToString();
                        }
                        string AccountSubjectID = vAccountSubjectID;
                        // IID goes to the insert exactly as read from the row, so the same call
                        // receives whatever ID the request carried.
                        new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_AccountSubject_Insert(IID, OrganCode, CommID, AccountSubjectCode, AccountSubjectName, AccountSubjectID);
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
        /// Builds a WHERE fragment from the login scope and an optional name filter, then fetches
        /// one page and converts it to EasyUI grid JSON. The row must also carry page and rows
        /// values, and Convert.ToInt32 throws if either is missing or not numeric.
        /// </summary>
        private string List(DataTable Data)
        {
            int Num; int TotalCount;
            string Rtn;
            DataRow dr = Data.Rows[0];

            string vAccountSubjectName = "";
            if (Data.Columns.Contains("AccountSubjectName"))
            {
                vAccountSubjectName = dr["AccountSubjectName"].ToString();
            }
            string AccountSubjectName = vAccountSubjectName;
            string wherestr = " ";
            // Single quotes are doubled so the value stays inside its quoted SQL literal. A null
            // LoginOrganCorp becomes the empty string, which then matches rows whose OrganCode is
            // null or empty through isnull.
            string OrganCode = (Bp.LoginOrganCorp ?? "").Replace("'", "''");
            int CommID = DBCenter.AppGlobal.StrToInt(Bp.LoginCommID);
            // With a positive login community such as 12, the filter gets " and isnull(CommID,0) =
            // 12 and isnull(OrganCode,'') = '…'". Otherwise only rows stored with CommID 0 are
            // listed.
            if (CommID > 0)
            {
                wherestr += " and isnull(CommID,0) = " + CommID.ToString() + " and isnull(OrganCode,'') = '" + OrganCode + "' ";
            }
            else
            {
                wherestr += " and CommID = 0 and isnull(OrganCode,'') = '" + OrganCode + "' ";
            }
            // A blank or whitespace-only name adds no condition. Otherwise the trimmed name has
            // its quotes doubled, goes through ToWildcard and is wrapped in % for a contains
            // match, so A'B enters ToWildcard as A''B.
            if (AccountSubjectName.ToString().Trim() != "")
            {
                wherestr += " And AccountSubjectName like '%" + DBCenter.AppGlobal.ToWildcard(AccountSubjectName.ToString().Trim().Replace("'", "''")) + "%'";
            }
            // The page number and page size come from the request row's page and rows columns.
            // They are passed with the filter, the view name and the IID column names.
            DataSet ds = DBCenter.BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out Num, out TotalCount, wherestr.ToString(), System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()), "IID", 0, "view_UFVoucher_AccountSubject_Filter", "IID");
            Rtn = DBCenter.JSONHelper.ToEasyUiGrid(ds);
            return Rtn;
        }
    }
}
