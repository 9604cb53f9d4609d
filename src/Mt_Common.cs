/*
 * Reads two settings from the first row of parameter tables: each method creates its own
 * business-layer object, loads every row and takes one column from the first, falling back to a
 * default when the table is empty.
 */
using System.Data;


namespace Libraries
{
    public class Mt_Common
    {
        /// <summary>
        /// 获取盘点模式
        /// </summary>
        public static string CheckOutModel()
        {
            // Stays empty when the table has no rows.
            string strModel = "";
            HM.BLL.Mt.Bll_Tb_Mt_ParameterBase bll = new HM.BLL.Mt.Bll_Tb_Mt_ParameterBase();
            DataTable dt = bll.GetAllList().Tables[0];
            if (dt.Rows.Count > 0)
            {
                // Only the first row is read; any later rows are ignored.
                strModel = dt.Rows[0]["CheckOutModel"].ToString();
            }
            return strModel;
        }

        /// <summary>
        /// 获取失效时间
        /// </summary>
        public static int PurchaseLoseTime()
        {
            // Defaults to "0", so an empty table gives 0 after conversion.
            string lostime = "0";
            HM.BLL.Mt.Bll_Tb_Mt_ParameterPurchase bll = new HM.BLL.Mt.Bll_Tb_Mt_ParameterPurchase();
            DataTable dt = bll.GetAllList().Tables[0];
            if (dt.Rows.Count > 0)
            {
                lostime = dt.Rows[0]["Purchase_Apply_Lose_Time"].ToString();
            }
            return AppGlobal.StrToInt(lostime);
        }
    }
}
