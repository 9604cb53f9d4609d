/*
 * Static helpers for service orders. SaveOrder inserts or updates an order; on insert it also
 * creates a matching fee record, linked by OrderCode and priced from the order total. CancelOrder
 * deletes an order only while its fee is still uncharged. GetOrderSign fetches a new order number
 * from a stored procedure. Fee standard and cost item IDs are resolved from corporate-level IDs
 * within the order's community. Each method builds its own BasePage for the login connection.
 */
using System;
using System.Data;
using BusinessRule;
using DBComTables.Management;
using DBComTables.Charges;
using KernelDev.DataAccess;

namespace Libraries
{
    public class Order
    {
        /// <summary>
        /// 下单保存
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public static string SaveOrder(DataRow Row)
        {
            BasePage Bp = new BasePage();
            string ConnStr = Bp.LoginSQLConnStr.ToString();

            TbManagementOrder Params = new TbManagementOrder();
            // FillModel copies matching columns into the order model. CommID is then overridden
            // from OrderCommID.
            AppGlobal.FillModel(Row, Params);
            Params.CommID = Row["OrderCommID"].ToString();
            // An empty OrderNum receives a generated number on both insert and update.
            if (Row["OrderNum"].ToString() == "")
            {
                Params.OrderNum = Order.GetOrderSign(AppGlobal.StrToInt(Row["OrderCommID"].ToString()));
            }
            // Any OpType other than "insert" is treated as an update. OrderCode is copied
            // explicitly only on the insert path.
            if (Row["OpType"].ToString() == "insert")
            {
                Params.OrderCode = Row["OrderCode"].ToString();
                //新增
                TWManagement aw = new TWManagement(ConnStr);
                aw.OrderInsert(ref Params);
            }
            else
            {
                //修改
                TWManagement bw = new TWManagement(ConnStr);
                bw.OrderUpdate(ref Params);
            }

            //生成费用信息
            TbHSPRFees p = new TbHSPRFees();
            p.CommID = AppGlobal.StrToInt(Row["OrderCommID"].ToString());
            p.RoomID = AppGlobal.StrToLong(Row["RoomID"].ToString());
            // The due date is the current server time, formatted as text.
            p.FeesDueDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            p.FeesStateDate = Row["StartDate"].ToString();
            p.FeesEndDate = Row["EndDate"].ToString();
            p.DueAmount = AppGlobal.StrToDec(Row["TotalAmount"].ToString());
            p.OrderCode = Row["OrderCode"].ToString();

            //费用标准ID
            TbHSPRCostStandard Params2 = new TbHSPRCostStandard();
            Params2.SQLEx = " AND CorpStanID='" + AppGlobal.ChkStr(Row["CorpStanID"].ToString()) + "' AND CommID='" + AppGlobal.ChkStr(Row["OrderCommID"].ToString()) + "'";
            DataTable dtSnid = (new TWBusinRule(ConnStr)).HSPR_CostStandard_Base_Filter(ref Params2);
            // If no standard matches, StanID keeps the model's default value. If several match,
            // the first row wins.
            if (dtSnid.Rows.Count > 0)
            {
                DataRow rowSnid = dtSnid.Rows[0];
                p.StanID = AppGlobal.StrToLong(rowSnid["StanID"].ToString());
            }

            //费用科目ID
            TbHSPRCostItem Params4 = new TbHSPRCostItem();
            Params4.SQLEx = " AND CorpCostID='" + AppGlobal.ChkStr(Row["CorpCostID"].ToString()) + "' AND CommID='" + AppGlobal.ChkStr(Row["OrderCommID"].ToString()) + "'";
            DataTable dtCostid = (new TWBusinRule(ConnStr)).HSPR_CostItem_Base_Filter(ref Params4);
            // The cost item is resolved the same way, taking the first match and otherwise leaving
            // CostID at its default.
            if (dtCostid.Rows.Count > 0)
            {
                DataRow rowCostid = dtCostid.Rows[0];
                p.CostID = AppGlobal.StrToLong(rowCostid["CostID"].ToString());
            }

            //保存费用信息
            if (Row["OpType"].ToString() == "insert")
            {
                TWBusinRule s = new TWBusinRule(ConnStr);
                s.HSPR_Fees_Base_Insert(ref p);
            }

            return "true";
        }

        /// <summary>
        /// 订单取消
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public static string CancelOrder(DataRow Row)
        {
            BasePage Bp = new BasePage();
            string ConnStr = Bp.LoginSQLConnStr.ToString();

            TbManagementOrder Params = new TbManagementOrder();
            TbHSPRFees TbFees = new TbHSPRFees();
            TbFees.SQLEx = " AND OrderCode='" + AppGlobal.ChkStr(Row["OrderCode"].ToString()) + "'";
            DataTable Data = (new TWBusinRule(ConnStr)).HSPR_Fees_Base_Filter(ref TbFees);
            #region 判断是否已经收费
            if (Data.Rows.Count > 0)
            {
                DataRow dr = Data.Rows[0];
                if (AppGlobal.StrToInt(dr["IsCharge"].ToString()) == 0)//未收费
                {
                    new TWManagement(ConnStr).OrderDelete(Row["OrderCode"].ToString());
                    // The fee is removed through the delete-with-reason call, stamped with the
                    // current time and user, an empty reason and the flag 1.
                    new TWBusinRule(ConnStr).HSPR_Fees_DeleteReasons(AppGlobal.StrToLong(dr["FeesID"].ToString()), DateTime.Now, Bp.LoginUserCode.ToString(), "", 1);
                    return "true";
                }
                else
                {
                    return "false";
                }
            }
            else
            {
                new TWManagement(ConnStr).OrderDelete(Row["OrderCode"].ToString());
                return "true";
            }
            #endregion
        }

        //获取订单流水号
        public static string GetOrderSign(int CommID)
        {
            BasePage Bp = new BasePage();
            DataAccess Da = new DataAccess(Bp.LoginSQLConnStr);
            DbParamters Params = new DbParamters();
            Params.CommandText = "Proc_Management_GetOrderSign";
            Params.CommandType = CommandType.StoredProcedure;
            Params.ProcParamters = "@CommID";
            Params.Add("CommID", CommID);
            DataTable Dt = Da.DataTable(Params);
            return Dt.Rows[0]["TempID"].ToString();
        }
    }
}
