/*
 * Lists and deletes parking-space rent discount records by dispatching on an operation name. The
 * list branch combines the CommIds value, the login's organisation and a VacantDiscountStandard
 * search into an SQL condition fragment, fetches one page sorted by DiscountEffectDate, stores the
 * condition in LoginExcelSQL and returns grid JSON. The delete branch removes the record and then
 * its attached files.
 */
using ELBELIA.BLL.HSPR;
using System;
using System.Data;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// 车位租金
    /// </summary>
    public class VacantDiscountInfo:PubInfo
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
            // Only the first row is read; an empty table throws.
            DataRow dr = Data.Rows[0];

            DataSet ds = new DataSet();
            string VacantDiscountID = string.Empty;
            StringBuilder strb = new StringBuilder();
            string VacantDiscountStandard = string.Empty;

            string CommIds = string.Empty;

            // Columns absent from the request leave these values empty, so an absent CommIds still
            // yields a community condition because it is not "0".
            if (Data.Columns.Contains("CommIds"))
                CommIds = dr["CommIds"].ToString();

            if (Data.Columns.Contains("VacantDiscountID"))
                VacantDiscountID = dr["VacantDiscountID"].ToString();

            if (Data.Columns.Contains("VacantDiscountStandard"))
                VacantDiscountStandard = dr["VacantDiscountStandard"].ToString();

            switch (OpType)
            {
                //添加检索功能
                case "GetList":
                    
                    // Keeps rows whose IsDelete is NULL or 0 through the V alias.
                    strb.Append(" and isnull(V.IsDelete,0)!=1");

                    if (CommIds!="0")
                    {
                        strb.Append(" and V.CommID = " + AppGlobal.StrToInt(CommIds));
                    }

                    // Logins with organisation code "01" see every organisation.
                    if (Bp.LoginOrganCode!="01")
                    {
                        strb.Append(" and V.OrganCode = '" + Bp.LoginOrganCode + "'");
                    }
                    
                    // Whitespace alone is trimmed away and adds no search condition.
                    if (!string.IsNullOrEmpty(VacantDiscountStandard.Trim()))
                    {
                        strb.Append(" And V.VacantDiscountStandard like '%" + AppGlobal.ChkStr(VacantDiscountStandard.ToString().Trim()) + "%'");
                    }

                    // page and rows must both be present and numeric, or Convert throws.
                    ds = new Bll_Tb_HSPR_VacantDiscountInfo().GetList(out intPage, out intCount, strb.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "DiscountEffectDate", 1);
                    Bp.LoginExcelSQL = strb.ToString();

                    es = JSONHelper.ToEasyUiGrid(ds);
                    
                    break;

                case "deletes":
                    try
                    {
                        // The record is deleted before its files, so an exception here skips the
                        // file deletion and returns "false".
                        new Bll_Tb_HSPR_VacantDiscountInfo().Delete(VacantDiscountID);
                        new Bll_Tb_HSPR_VacantDiscountFile().DeleteByVacantDiscountInfoID(VacantDiscountID);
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
    }
}
