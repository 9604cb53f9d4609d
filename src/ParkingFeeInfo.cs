/*
 * Serves grid requests for parking fee records, which carry a certificate name and an issue date,
 * by dispatching on an operation name. The list branch turns the optional CommIds, CertificateName
 * and IssueDate fields and the login's organisation into an SQL condition fragment, then fetches
 * one page from the business layer and returns it as grid JSON. Insert adds or updates a record
 * depending on whether its ID is empty, and deletes removes one by ParkChargeID. Save and delete
 * report "true" or "false"; an unknown operation returns an empty string.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using ELBELIA.BLL.HSPR;

namespace Libraries
{
    /// <summary>
    /// 停车费类别 
    /// </summary>
    public class ParkingFeeInfo : PubInfo
    {
        /// <summary>
        /// 参数类型，Operate 正常使用
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public override String Operate(String OpType, DataTable Data)
        {
            String es = "";
            int intPage, intCount;
            // Only the first row of the request table is used, and an empty table throws here.
            DataRow dr = Data.Rows[0];

            DataSet ds = new DataSet();
            string ParkChargeID = string.Empty;
            StringBuilder strb = new StringBuilder();
            string CommIds = string.Empty; 
            string CertificateName=string.Empty;    //停车证名称
            string IssueDate = string.Empty;    //颁发时间

            // Fields the request lacks stay empty strings, so each filter below treats missing and
            // blank the same way.
            if (Data.Columns.Contains("CommIds"))
                CommIds = dr["CommIds"].ToString();

            if (Data.Columns.Contains("ParkChargeID"))
                ParkChargeID = dr["ParkChargeID"].ToString();

            if (Data.Columns.Contains("CertificateName"))
                CertificateName = dr["CertificateName"].ToString();

            if (Data.Columns.Contains("IssueDate"))
                IssueDate = dr["IssueDate"].ToString();

            switch (OpType)
            {
                //添加检索功能
                case "GetList":

                    // Column names carry no table alias here, unlike the sibling handlers; this
                    // condition keeps rows whose IsDelete is NULL or 0.
                    strb.Append(" and isnull(IsDelete,0)!=1");

                    // Only the literal "0" skips the community condition; an empty CommIds still
                    // adds one.
                    if (CommIds != "0")
                    {
                        strb.Append(" and CommID = " + AppGlobal.StrToInt(CommIds));
                    }

                    // Logins with organisation code "01" see every organisation's records.
                    if (Bp.LoginOrganCode!="01")
                    {
                        strb.Append(" and OrganCode = '" + Bp.LoginOrganCode + "'");
                    }
                 
                    // The name is trimmed before the check, so whitespace alone adds no condition.
                    if (!string.IsNullOrEmpty(CertificateName.Trim()))
                    {
                        strb.Append(" And CertificateName like '%" + AppGlobal.ChkStr(CertificateName.ToString().Trim()) + "%'");
                    }

                    if (!string.IsNullOrEmpty(IssueDate.Trim()))
                    {
                        // Keeps records issued on or before the given date; the value passes
                        // through ChkStr and then StrToDate before it is quoted into the
                        // condition.
                        strb.Append(" And IssueDate <= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(IssueDate))+"' ");
                    }

                    // Results are sorted on IssueDate, and page and rows must both be present and
                    // convertible to int.
                    ds = new Bll_Tb_HSPR_ParkingFeeInfo().GetList(out intPage, out intCount, strb.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IssueDate", 1);
                    // The same condition string is stored in LoginExcelSQL after the list is
                    // fetched.
                    Bp.LoginExcelSQL = strb.ToString();

                    es = JSONHelper.ToEasyUiGrid(ds);

                    break;
                case "Insert":
                    // Any positive result counts as success; Insert returns 0 only when the
                    // business call throws.
                    if (Insert(dr) > 0)
                        es = "true";
                    else
                        es = "false";
                    break;

                case "deletes":
                    try
                    {
                        // The ID is passed as received; an exception becomes "false" and its
                        // detail is discarded.
                        new Bll_Tb_HSPR_ParkingFeeInfo().Delete(ParkChargeID);
                        es = "true";
                    }
                    catch (Exception)
                    {
                        es = "false";
                    }
                    break;
            }

            return es;

        }

        /// <summary>
        /// 插入停车位租金
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private int Insert(DataRow Row)
        {
            // Starts at 1, and only a caught exception resets it to 0.
            int i = 1;
            var ls = new ELBELIA.Model.HSPR.Tb_HSPR_ParkingFeeInfo();
            ls = BaseModel<ELBELIA.Model.HSPR.Tb_HSPR_ParkingFeeInfo>.ToModel(Row); 
                                  
            // No ID means a new record: a GUID is assigned and the organisation and community are
            // taken from the login. Otherwise the mapped row goes to Update.
            if (string.IsNullOrEmpty(ls.ParkChargeID))
            {
                ls.ParkChargeID = System.Guid.NewGuid().ToString();
                ls.OrganCode = Bp.LoginOrganCode;
                ls.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                try
                {
                    new Bll_Tb_HSPR_ParkingFeeInfo().Add(ls);
                }
                catch (Exception)
                {
                    i = 0;
                }
            }
            else
            {
                try
                {
                    new Bll_Tb_HSPR_ParkingFeeInfo().Update(ls);
                }
                catch (Exception)
                {
                    i = 0;
                }
            }
            return i;
        }
    }
}
