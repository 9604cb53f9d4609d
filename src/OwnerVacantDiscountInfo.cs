/*
 * Handles grid requests for owner parking-space rent discount records by dispatching on an
 * operation name. Listing builds an SQL condition fragment and passes it, with paging values, to
 * the business-layer class; saving goes through Insert; deleting removes a record by ID. Operate
 * reads its optional fields from the first request row before the switch, so every branch sees the
 * same values. The result is grid JSON for a list, "true" or "false" for save and delete, and an
 * empty string for any other operation name.
 */
using ELBELIA.BLL.HSPR;
using System;
using System.Data;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// 招商车位租金优惠
    /// </summary>
    public class OwnerVacantDiscountInfo:PubInfo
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
            // Only the first row is read, and an empty table makes Rows[0] throw before any
            // operation runs.
            DataRow dr = Data.Rows[0];

            DataSet ds = new DataSet();
            string OwnerVacantDiscountID = string.Empty;
            StringBuilder strb = new StringBuilder();
            string CollectProportion = string.Empty;

            string CommIds = string.Empty;

            // A column missing from the request leaves its variable empty; an empty CommIds is not
            // "0", so the community condition is still appended.
            if (Data.Columns.Contains("CommIds"))
                CommIds = dr["CommIds"].ToString();

            if (Data.Columns.Contains("OwnerVacantDiscountID"))
                OwnerVacantDiscountID = dr["OwnerVacantDiscountID"].ToString();

            if (Data.Columns.Contains("CollectProportion"))
                CollectProportion = dr["CollectProportion"].ToString();

            switch (OpType)
            {
                //添加检索功能
                case "GetList":
                    
                    // Each condition starts with " and" so the pieces can be joined in any order;
                    // this one keeps rows whose IsDelete is NULL or 0.
                    strb.Append(" and isnull(O.IsDelete,0)!=1");

                    // "0" is the only CommIds value that drops the community condition.
                    if (CommIds!="0")
                    {
                        strb.Append(" and O.CommID = " + AppGlobal.StrToInt(CommIds));
                    }

                    // The "01" organisation code lists every organisation; any other login is
                    // limited to its own OrganCode.
                    if (Bp.LoginOrganCode!="01")
                    {
                        strb.Append(" and O.OrganCode = '" + Bp.LoginOrganCode + "'");
                    }
                    
                    if (CollectProportion.Trim() != "")
                    {
                        strb.Append(" And O.CollectProportion like '%" + AppGlobal.ChkStr(CollectProportion.ToString().Trim()) + "%'");
                    }

                    // Sorted on CollectProportion; the page and rows columns must exist and be
                    // numeric, or Convert throws.
                    ds = new Bll_Tb_HSPR_OwnerVacantDiscountInfo().GetList(out intPage, out intCount, strb.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "CollectProportion", 1);
                    // The finished filter string is also kept in LoginExcelSQL.
                    Bp.LoginExcelSQL = strb.ToString();

                    es = JSONHelper.ToEasyUiGrid(ds);
                    
                    break;
                case "Insert":
                    // Insert returns 1 unless the add or update throws, so only a thrown exception
                    // yields "false".
                    if (Insert(dr) > 0)
                        es = "true";
                    else
                        es = "false";
                    break;

                case "deletes":
                    try
                    {
                        // An exception from Delete is swallowed and reported only as "false".
                        new Bll_Tb_HSPR_OwnerVacantDiscountInfo().Delete(OwnerVacantDiscountID);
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
            // Stays 1 unless Add or Update throws; their return values are not used.
            int i = 1;
            var ls = new ELBELIA.Model.HSPR.Tb_HSPR_OwnerVacantDiscountInfo();
            // The model mapped from the row replaces the instance built on the line above.
            ls = BaseModel<ELBELIA.Model.HSPR.Tb_HSPR_OwnerVacantDiscountInfo>.ToModel(Row); 
                                  
            // An empty ID marks a new record: it gets a fresh GUID, and its organisation and
            // community come from the login, not the request. A row with an ID is passed unchanged
            // to Update.
            if (string.IsNullOrEmpty(ls.OwnerVacantDiscountID))
            {
                ls.OwnerVacantDiscountID = System.Guid.NewGuid().ToString();
                ls.OrganCode = Bp.LoginOrganCode;
                ls.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                try
                {
                    new Bll_Tb_HSPR_OwnerVacantDiscountInfo().Add(ls);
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
                    new Bll_Tb_HSPR_OwnerVacantDiscountInfo().Update(ls);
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
