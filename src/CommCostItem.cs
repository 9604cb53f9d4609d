/*
 * Lists community cost items and updates their due-plot value. The list always restricts results
 * to undeleted items whose SysCostSign starts with S or G, adds optional CommID and CostName
 * filters, and pages the rows through GetList from view_HSPR_CostItem_Filter sorted by CostSNum.
 * Save converts three row values and passes them to HSPR_CostItem_UpdateDuePlot, then returns
 * "true".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BusinessRule;
using DBComTables.Charges;
namespace Libraries
{
    public class CommCostItem : PubInfo
    {
        /// <param name="OpType">操作类型</param>
        /// <param name="Data">操作参数</param>
        /// <returns>操作结果</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string strJson = "";
            EasyUiTree et = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow Row = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();

            switch (OpType)
            {
                case "List":
                    strJson = List(Data);
                    break;
                case "Save":
                    strJson = Save(Data);
                    break;
                default: break;
            }
            return strJson;
        }

        private BasePage Bp = new BasePage();       //取登录信息

        /// <summary>
        /// 获取列表信息
        /// </summary>
        /// <param name="Data">EasyUI查询参数</param>
        /// <returns></returns>
        private string List(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            //SysCostSign
            //S 按实际计费，G 暂估计费
            string strWhere = "  and IsDelete = 0 and (SysCostSign like 'S%' or SysCostSign like 'G%') ";
            // The CommID and CostName columns must exist; a blank value skips that filter.
            if (Row["CommID"].ToString() != "")
            {
                // CommID is compared as a quoted string after doubling single quotes, while
                // CostName is passed through AppGlobal.ChkStr before the LIKE.
                strWhere = strWhere + " and CommID = '" + Row["CommID"].ToString().Replace("'", "''") + "'";
            }
            if (Row["CostName"].ToString() != "")
            {
                strWhere = strWhere + " And CostName like '%" + AppGlobal.ChkStr(Row["CostName"].ToString()) + "%'";
            }


            int totalCount;  
            int totalPages;  

                DataSet dsList = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalCount, out totalPages, strWhere.ToString(),
                Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CostSNum", 0, "view_HSPR_CostItem_Filter", "CostID");
                return JSONHelper.ToEasyUiGrid(dsList);
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="Data">EasyUI保存参数</param>
        /// <returns></returns>
        private string Save(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            // All three values go through the AppGlobal converters, and their results are passed
            // on unchecked.
            int commID = AppGlobal.StrToInt(Row["CommID"].ToString());
            long costID = AppGlobal.StrToLong(Row["CostID"].ToString());
            int duePlotDate = AppGlobal.StrToInt(Row["DuePlotDate"].ToString());
            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CostItem_UpdateDuePlot(costID, commID, duePlotDate);
            return "true";
        }
    }
}
