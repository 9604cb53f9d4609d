/*
 * Serves the dictionary screens: Operate passes the request table to a list, save or delete
 * handler. Each dictionary sort is read from its own Tb_Dictionary_ table. Saving a CityCompany
 * entry first checks that its DictionarySign is not already used by another entry.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;
using ELBELIA.BLL;

namespace Libraries
{
    /// <summary>
    /// 功能描述： 字典模块
    /// 创建时间： 2015-07-27
    /// </summary>
    public class Dictionary : PubInfo
    {
        #region 构造函数

        #endregion

        private BasePage Bp = new BasePage();

        #region AJAX调用入口
        public override string Operate(string OpType, DataTable Data)
        {
            string jsonResult = "";
            EasyUiTree tree = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            var sb = new System.Text.StringBuilder();
            switch (OpType)
            {
                case "DictionaryList":
                    jsonResult = DictionaryList(Data);
                    break;
                case "Save":
                    jsonResult = Save(Data);
                    break;
                case "Del"://批量删除
                    jsonResult = Del(Data);
                    break;
            }

            return jsonResult;

        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="Data"></param>
        private string Del(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // Deletes using DictionaryCode within the sort named by DListDictionarySort; "true" is
            // returned whenever no exception escapes.
            new BusinessRule.TWBusinRule(this.Bp.LoginSQLConnStr).Dictionary_Sort_Base_Delete(dr["DictionaryCode"].ToString(), dr["DListDictionarySort"].ToString());
            return "true";
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        private string Save(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            DBComTables.Sys.TbDictionarySort tbDictionarySort = new DBComTables.Sys.TbDictionarySort();
            // The model's fields are filled from the request row.
            tbDictionarySort = BaseModel<DBComTables.Sys.TbDictionarySort>.ToModel(dr);
            if (tbDictionarySort.DictionarySort == "CityCompany")
            {
                string sql = "select * from Tb_Dictionary_CityCompany";
                // A null sign or code is treated as an empty string, and its quotes are doubled.
                string dictionarySign = (tbDictionarySort.DictionarySign ?? "").Replace("'", "''");
                string dictionaryCode = (tbDictionarySort.DictionaryCode ?? "").Replace("'", "''");
                // When editing, the entry's own DictionaryCode is excluded, so keeping its sign
                // does not count as a clash; when adding, any row with the sign counts.
                if (dr["OpType"].ToString() == "edit")
                {
                    sql += " where DictionarySign='" + dictionarySign + "' and DictionaryCode <> '" + dictionaryCode + "'";
                }
                else
                {
                    sql += " where DictionarySign='" + dictionarySign + "' ";
                }
                DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sql).Tables[0];
                if (dt.Rows.Count > 0)
                {

                    // A clash returns this message instead of "true", and nothing is saved.
                    return "城市公司【" + tbDictionarySort.DictionaryName + "】的字典编码已存在，请修改";
                }
            }
            // OpType "edit" updates; any other value inserts.
            if (dr["OpType"].ToString() == "edit")
            {
                new BusinessRule.TWBusinRule(this.Bp.LoginSQLConnStr).Dictionary_Sort_Base_Update(ref tbDictionarySort);
            }
            else
            {
                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Dictionary_Sort_Base_Insert(ref tbDictionarySort);
            }
            return "true";
        }



        /// <summary>
        /// 列表
        /// </summary>
        private string DictionaryList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string qx = "";
            if (dr["DictionaryName"].ToString() != "")
            {
                qx += " And DictionaryName like '%" + Common.DataSecurity.FilteSQLStr(dr["DictionaryName"].ToString().Trim()) + "%'";
            }
            int noPageCount = 0, PageCount = 0;
            // Characters other than letters, digits and underscore are stripped before the sort
            // becomes part of a table name, so "City-Company" gives Tb_Dictionary_CityCompany.
            string dictionarySort = System.Text.RegularExpressions.Regex.Replace(dr["DListDictionarySort"].ToString(), @"[^\w]", "");
            // The page and rows values in the request row choose which page is fetched.
            DataSet ds = BaseGetData.GetList(this.Bp.LoginSQLConnStr, out noPageCount, out PageCount, qx.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "DictionaryCode", 0, "Tb_Dictionary_" + dictionarySort, "DictionaryOrderId");
            string jsonResult = JSONHelper.ToEasyUiGrid(ds);
            return jsonResult;
        }
        #endregion
    }
}
