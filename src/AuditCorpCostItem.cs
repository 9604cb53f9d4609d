/*
 * Handles the Del, List and Save requests for audit cost-item records by switching on the
 * operation type, and every handler reads its parameters from the first row of the incoming table.
 * Del and Save pass that row's values to a TWBusinRule built on the login connection string. List
 * builds a filter string and returns one page of the filtered view as EasyUI grid JSON. An OpType
 * outside the three cases returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Common;
using System.Web;
using DBComTables.Charges;
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// AuditCorpCostItem 审核科目的摘要说明
    /// </summary>
    public class AuditCorpCostItem : PubInfo
    {
        /// <summary>
        /// Its LoginSQLConnStr supplies the connection for the business rule object that each
        /// handler creates.
        /// </summary>
        BasePage Bp = new BasePage();
        public override string Operate(string OpType, System.Data.DataTable Data)
        {
            string ret = "";

            EasyUiTree et = new EasyUiTree();
            DataSet ds = new DataSet();

            DataRow dr = Data.Rows[0];
            StringBuilder sb = new StringBuilder();

            switch (OpType)
            {
                #region 1、审核科目
                case "Del":  //马上删除
                    ret = Del(Data);
                    break;
                case "List":  //查询列表
                    ret = List(Data);
                    break;
                case "Save":  //保存
                    ret = Save(Data);
                    break;
                #endregion
            }
            return ret;
        }

        #region 1、审核科目 增、删、改、查
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Del(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // AuditID is converted with AppGlobal.StrToLong before the delete, and the method
            // answers "true" without checking any result of the call.
            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditCorpCostItem_Base_Delete(AppGlobal.StrToLong(dr["AuditID"].ToString()));
            return "true";
        }

        /// <summary>
        /// 清单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string List(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string sqlfilter = "";

            sqlfilter = sqlfilter ?? "";


            //角色筛选
            if (dr["RoleName"].ToString().Trim() != "")
            {
                // The role text is trimmed, passed through DataSecurity.FilteSQLStr and wrapped in
                // % signs, so any RoleName containing it matches; a blank RoleName adds no
                // condition.
                sqlfilter = sqlfilter + " And RoleName like '%" + DataSecurity.FilteSQLStr(dr["RoleName"].ToString().Trim()) + "%'";
            }
            // This condition is added whenever the column exists, even when its value is empty,
            // and then it matches only an empty AuditType; single quotes are doubled so the
            // literal stays intact.
            if (dr.Table.Columns.Contains("AuditType"))
            {
                sqlfilter = sqlfilter + " and AuditType='" + dr["AuditType"].ToString().Replace("'", "''") + "' ";
            }
            int PageCount;
            int RecordCount;
            // page and rows select the page, rows are ordered by CorpCostID then OrderId, and
            // AuditID is the key column of the view.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RecordCount, sqlfilter.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "CorpCostID,OrderId", 0, "view_HSPR_AuditCorpCostItem_Filter", "AuditID");
            string result = JSONHelper.ToEasyUiGrid(ds);
            return result;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Save(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            TbHSPRAuditCorpCostItem censor = new TbHSPRAuditCorpCostItem();
            censor = BaseModel<TbHSPRAuditCorpCostItem>.ToModel(dr);

            // Only the exact value edit leads to an update; any other OpType, including an empty
            // one, inserts a new record.
            if (dr["OpType"].ToString() == "edit")
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditCorpCostItem_Base_Update(ref censor);
            }
            else
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditCorpCostItem_Base_Insert(ref censor);
            }
            return "true";
        }

        #endregion
    }
}
