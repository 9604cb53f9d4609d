/*
 * Handles fee-item audit settings by delegating to TWBusinRule base operations. These are delete
 * by an ID list, a paged list from view_HSPR_AuditCorpCostItemFees_Filter, and insert or update
 * from an entity built from the request row. Operate dispatches on the operation name, and each
 * handler reads the first row of the DataTable. All business-rule calls use the login connection
 * string held in Bp, and writes return "true" without inspecting any result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using BusinessRule;
using DBComTables.Charges;

namespace Libraries
{
    public class AuditCorpCostItemFees : PubInfo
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


        //删除
        private string Del(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            if (Data.Columns.Contains("AuditID"))
            {
                // AuditID may hold a comma-separated list, and each piece is converted with
                // StrToLong and deleted by its own call, so "5,9" issues two deletes. Without an
                // AuditID column nothing is deleted, yet "true" is still returned.
                string[] AryIDs = Row["AuditID"].ToString().Split(',');
                foreach (string item in AryIDs)
                {
                    new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditCorpCostItemFees_Base_Delete(AppGlobal.StrToLong(item));
                }
            }
            return "true";
        }

       
        private BasePage Bp = new BasePage();    //取登录信息

      
        /// <summary>
        /// 获取列表信息
        /// </summary>
        /// <param name="Data">EasyUI查询参数</param>
        /// <returns></returns>
        private string List(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            
            string strWhere = "";
            
            // This filter is always applied, so a blank AuditType restricts the list to rows where
            // AuditType equals ''.
            strWhere += " And AuditType = '" + Row["AuditType"].ToString().Replace("'", "''") + "'";

            // The RoleName column must exist in the row; a blank value adds no role filter.
            if (Row["RoleName"].ToString().Trim() != "")
            {
                strWhere = strWhere + " And RoleName like '%" + Common.DataSecurity.FilteSQLStr(Row["RoleName"].ToString().Trim()) + "%'";
            }


            int totalCount;  
            int totalPages;
                DataSet dsList = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalCount, out totalPages, strWhere.ToString(),
                Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "OrderId", 0, "view_HSPR_AuditCorpCostItemFees_Filter", "AuditID");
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

            TbHSPRAuditCorpCostItemFees Model = new TbHSPRAuditCorpCostItemFees();

            #region 方法一：转换为表实体
            // Fills the table entity from the row's columns, replacing the empty instance created
            // above.
            Model = BaseModel<TbHSPRAuditCorpCostItemFees>.ToModel(Row);
            #endregion



            // Only "edit" updates; any other OpType inserts. The entity is passed by ref so the
            // business rule can write back into it.
            if (Row["OpType"].ToString() == "edit")
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditCorpCostItemFees_Base_Update(ref Model);
            }
            else
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditCorpCostItemFees_Base_Insert(ref Model);
            }
            return "true";

        }
    }
}
