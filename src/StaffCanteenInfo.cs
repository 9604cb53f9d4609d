/*
 * Lists and deletes staff canteen records by dispatching on an operation name. For a list, it
 * reads the optional PayName and IsBusiness fields directly from the first request row, adds the
 * login's community and organisation, and returns one page as grid JSON sorted by StaffCanteenID.
 * Delete needs a non-blank StaffCanteenID.
 */
using System;
using ELBELIA.BLL.HSPR;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;

namespace Libraries
{
    public class StaffCanteenInfo : PubInfo
    {
        public override string Operate(String OpType, DataTable Data)
        {
            String es = "";
            int intPage, intCount;
            // An empty request table makes Rows[0] throw.
            DataRow dr = Data.Rows[0];

            DataSet ds = new DataSet();
            StringBuilder strb = new StringBuilder();

            switch (OpType)
            {
                //添加检索功能
                case "GetList":
                    // IsDelete = 0 after isnull, so rows with NULL count as not deleted.
                    strb.Append(" and isnull(P.IsDelete,0)=0");
                    // The community comes from the login, not from the request, and a login
                    // community that converts to 0 adds no condition.
                    if (AppGlobal.StrToInt(Bp.LoginCommID) != 0)
                    {
                        strb.Append(" and P.CommID = " + AppGlobal.StrToInt(Bp.LoginCommID));
                    }
                    if (Bp.LoginOrganCode != "01")
                    {
                        strb.Append(" and P.OrganCode = '" + Bp.LoginOrganCode + "' ");
                    }
                    // Each field needs both the column and a non-blank trimmed value before a
                    // condition is added.
                    if (Data.Columns.Contains("PayName") && !string.IsNullOrEmpty(dr["PayName"].ToString().Trim()))
                    {
                        strb.Append(" And P.PayName like  '%" + AppGlobal.ChkStr(dr["PayName"].ToString().Trim()) + "%' ");
                    }
                    if (Data.Columns.Contains("IsBusiness") && !string.IsNullOrEmpty(dr["IsBusiness"].ToString().Trim()))
                    {
                        // An IsBusiness value of "-1" adds no condition; any other value is
                        // converted to an integer and compared.
                        if (dr["IsBusiness"].ToString() != "-1")
                        {
                            strb.Append(" And P.IsBusiness =" + AppGlobal.StrToInt(dr["IsBusiness"].ToString()));
                        }
                    }

                    ds = new Bll_Tb_HSPR_StaffCanteen().GetList(out intPage, out intCount, strb.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "StaffCanteenID", 1);
                    es = JSONHelper.ToEasyUiGrid(ds);
                    break;

                case "deletes":
                    //删除员工食堂记录
                    try
                    {
                        // When the ID is missing or blank nothing is deleted and the result stays
                        // an empty string.
                        if (Data.Columns.Contains("StaffCanteenID") && !string.IsNullOrEmpty(dr["StaffCanteenID"].ToString().Trim()))
                        {
                            new Bll_Tb_HSPR_StaffCanteen().Delete(dr["StaffCanteenID"].ToString().Trim());
                            es = "true";
                        }                       
                    }
                    catch (Exception)
                    {
                        es = "false";
                    }
                    break;
            }
            return es;
        }
    }
}
