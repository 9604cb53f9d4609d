/*
 * Serves grid requests for temporary parking plan records, dispatching on an operation name read
 * together with optional request fields from the first data row. Listing builds an SQL condition
 * fragment from the community, the login's organisation and a PlanArea search, then returns one
 * page as grid JSON. Saving returns a status and a message joined by "|". Deleting removes the
 * plan and then its attached files by the same PlanID.
 */
using ELBELIA.BLL.HSPR;
using System;
using System.Data;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// 临时停车位
    /// </summary>
    public class PlanInfo:PubInfo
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
            string PlanID = string.Empty;
            // Rows[0] throws if the request table is empty.
            DataRow dr = Data.Rows[0];

            DataSet ds = new DataSet();
            StringBuilder strb = new StringBuilder();
            string PlanArea = string.Empty;
            string CommIds = string.Empty;

            // Columns missing from the request leave these variables as empty strings.
            if (Data.Columns.Contains("PlanID"))
                PlanID = dr["PlanID"].ToString();

            if (Data.Columns.Contains("CommIds"))
                CommIds = dr["CommIds"].ToString();

            if (Data.Columns.Contains("PlanArea"))
                PlanArea = dr["PlanArea"].ToString();

            switch (OpType)
            {
                //添加检索功能
                case "GetList":
                    
                    // Keeps rows whose IsDelete is NULL or 0; every fragment starts with " and".
                    strb.Append(" and isnull(P.IsDelete,0)!=1");

                    // Only "0" omits the community condition.
                    if (CommIds!="0")
                    {
                        strb.Append(" and P.CommID = " + AppGlobal.StrToInt(CommIds));
                    }

                    // Organisation code "01" lists all organisations' plans.
                    if (Bp.LoginOrganCode!="01")
                    {
                        strb.Append(" and P.OrganCode = '" + Bp.LoginOrganCode + "'");
                    }
                    
                    if (PlanArea.Trim() != "")
                    {
                        strb.Append(" And P.PlanArea like '%" + AppGlobal.ChkStr(PlanArea.ToString().Trim()) + "%'");
                    }

                    // Sorted on PlanID; page and rows must be present and numeric.
                    ds = new Bll_Tb_HSPR_PlanInfo().GetList(out intPage, out intCount, strb.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "PlanID", 1);
                    Bp.LoginExcelSQL = strb.ToString();

                    es = JSONHelper.ToEasyUiGrid(ds);
                    
                    break;
                case "Insert":
                    // The save result is a status and a message joined by "|", unlike the bare
                    // "true" of the delete branch.
                    if (Insert(dr) > 0)
                        es = "true|保存成功";
                    else
                        es = "false|保存失败";
                    break;

                case "deletes":
                    try
                    {
                        // The plan is deleted before its files, so if the plan delete throws, the
                        // files are left and the result is "false".
                        new Bll_Tb_HSPR_PlanInfo().Delete(PlanID);
                        new Bll_Tb_HSPR_PlanFile().DeleteByPlanInfoID(PlanID);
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
        /// 插入临时停车规则
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        int Insert(DataRow Row)
        {
            // Holds whatever Add or Update returns; a thrown exception sets it back to 0.
            int i = 0;
            var ls = new ELBELIA.Model.HSPR.Tb_HSPR_PlanInfo();
            ls = BaseModel<ELBELIA.Model.HSPR.Tb_HSPR_PlanInfo>.ToModel(Row); 

            // An empty PlanID means a new plan, which gets a GUID plus the login's organisation
            // and community.
            if (string.IsNullOrEmpty(ls.PlanID))
            {
                ls.PlanID = System.Guid.NewGuid().ToString();
                ls.OrganCode = Bp.LoginOrganCode;
                ls.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                try
                {
                    i = new Bll_Tb_HSPR_PlanInfo().Add(ls);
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
                    i = new Bll_Tb_HSPR_PlanInfo().Update(ls);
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
