/*
 * Handles fee-waiver audit settings through TWBusinRule: single-ID delete, a paged list from
 * view_HSPR_AuditCorpCostItemWaiv_Filter, and insert or update from an entity built from the
 * request row. Operate picks the handler by operation name, each handler reads the DataTable's
 * first row, and Bp supplies the login connection string. Writes return "true" without checking
 * any outcome.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BusinessRule;
using DBComTables.Charges;

namespace Libraries
{
    public class AuditCorpCostItemWaiv : PubInfo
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
                case "Del":
                    strJson = Del(Data);
                    break;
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

        private string Del(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            // Only one AuditID is converted here; unlike the fee-item delete, a comma list is not
            // split.
            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditCorpCostItemWaiv_Base_Delete(AppGlobal.StrToLong(Row["AuditID"].ToString()));
            return "true";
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
            
            string strWhere = "";
            strWhere = strWhere ?? "";
            // The RoleName and WaiverCategory columns must both exist; a blank value adds no
            // clause for that column.
            if (Row["RoleName"].ToString().Trim() != "")
            {
                strWhere = strWhere + " And RoleName like '%" + Common.DataSecurity.FilteSQLStr(Row["RoleName"].ToString().Trim()) + "%'";
            }

            if (Row["WaiverCategory"].ToString().Trim() != "")
            {
                // WaiverCategory is compared exactly, while RoleName uses a LIKE match.
                strWhere = strWhere + " And WaiverCategory = '" + Common.DataSecurity.FilteSQLStr(Row["WaiverCategory"].ToString().Trim()) + "'";
            }

            int totalCount;  
            int totalPages;  

            // Sorting by WaiverCategory, then CorpCostID, then OrderId keeps rows of the same
            // category and cost item together on each page.
            DataSet dsList = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalCount, out totalPages, strWhere.ToString(),
                Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "WaiverCategory,CorpCostID,OrderId", 0, "view_HSPR_AuditCorpCostItemWaiv_Filter", "AuditID");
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

            TbHSPRAuditCorpCostItemWaiv Model = new TbHSPRAuditCorpCostItemWaiv();

            #region 方法一：转换为表实体
            Model = BaseModel<TbHSPRAuditCorpCostItemWaiv>.ToModel(Row);
            #endregion



            // Only "edit" updates; any other OpType inserts through the by-ref entity.
            if (Row["OpType"].ToString() == "edit")
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditCorpCostItemWaiv_Base_Update(ref Model);
            }
            else
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditCorpCostItemWaiv_Base_Insert(ref Model);
            }
            return "true";

        }
    }
}
