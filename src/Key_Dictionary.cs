/*
 * Maintains the dictionary table Tb_Key_Dictionary, whose named entries are grouped by DType;
 * Tb_Key_KeyInfo rows point at these entries through KeyTypeID. Both read methods build a filter
 * from the request and exclude soft-deleted rows: GetListDataTable returns a plain table, and
 * GetList returns the base class's list. Save inserts or updates the row. Del soft-deletes a
 * comma-separated list of IDs, but it first counts live references through GetIsDel and refuses
 * the whole batch if any exist.
 */
using Common;
using Model;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Linq;

namespace Libraries
{
    /// <summary>
    /// 钥匙字典
    /// </summary>
    public class Key_Dictionary : BaseClass
    {
        public Key_Dictionary()
        {
            TableName = "Tb_Key_Dictionary";
            // The table and the view are the same, so reads and writes both go to
            // Tb_Key_Dictionary directly.
            TableView = "Tb_Key_Dictionary";
            Key = "ID";
        }

        /// <summary>
        /// 获取基础类型字典
        /// </summary>
        public string GetListDataTable(DataRow dr)
        {
            string wheresql = SqlHelper.GetSearchSql(dr, new string[,]{
                { "DType","=" }
            });
            wheresql += "  AND ISNULL(IsDelete,0)=0 ";
            return GetListDataTable(wheresql);
        }

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetList(DataRow dr)
        {
        
            string wheresql = SqlHelper.GetSearchSql(dr, new string[,]{
                { "DType","=" }, 
                { "Name","like" }
            });
            wheresql += "  AND ISNULL(IsDelete,0)=0 ";
            bp.LoginExcelSQL = wheresql;
            return GetList(dr, wheresql,"","Sort");
        }
        /// <summary>
        /// 保存类
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string Save(DataRow dr)
        {
            ELBELIA.Model.PublicModel.ExecResult ExecResult = new ELBELIA.Model.PublicModel.ExecResult();
            string Sql = string.Empty;
            try
            {
                Tb_Key_Dictionary M_Tb_Key_Dictionary = new Tb_Key_Dictionary();
                Helper.DataRowToModel(M_Tb_Key_Dictionary, dr);
                // Updates here have no IsCheckTimeStamp step and overwrite the row directly.
                if (dr["OpType"].ToString() == "Add")//增加
                {
                    M_Tb_Key_Dictionary.ID = Guid.NewGuid().ToString();
                    M_Tb_Key_Dictionary.AddUserId = bp.LoginUserCode;
                    M_Tb_Key_Dictionary.AddTime = DateTime.Now;
                    Sql = SqlHelper.GetInsertSql(M_Tb_Key_Dictionary);
                }
                else //更新
                {
                    M_Tb_Key_Dictionary.UpdateUserId = bp.LoginUserCode;
                    M_Tb_Key_Dictionary.UpdateTime = DateTime.Now;
                    Sql = SqlHelper.GetUpdateSql(M_Tb_Key_Dictionary);
                }
                ExecResult.result = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(Sql) > 0;
            }
            catch (Exception ex)
            {
                ExecResult.msg = "程序异常!";
                ExecResult.data = ex.ToString();
            }
            return JsonConvert.SerializeObject(ExecResult);
        }


        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public override string Del(DataRow dr)
        {
            ELBELIA.Model.PublicModel.ExecResult ExecResult = new ELBELIA.Model.PublicModel.ExecResult();
            string Sql = "";
            try
            {
                string ids = dr["idList"].ToString();
                // This turns the list into the inner text of a quoted IN list. Quotes are doubled
                // first, then each comma becomes ','. Example: a,b becomes a','b, which the
                // surrounding IN('...') turns into IN('a','b').
                ids = string.Join("','", ids.Replace("'", "''").Split(','));//在子查询与主查询 条件数据之间 insql_split_sql 为 IN 的SQL 字符串
                // A reference from any undeleted Tb_Key_KeyInfo row through KeyTypeID blocks the
                // delete for the entire batch, so nothing is removed.
                if (GetIsDel(ids, new string[] { "Tb_Key_KeyInfo" }, new string[] { "KeyTypeID" }) > 0)
                {
                    ExecResult.msg = "当前数据已经被业务引用,禁止删除!";
                    ExecResult.result = false;
                    return JsonConvert.SerializeObject(ExecResult);
                }

                // The delete is soft: rows stay, marked with IsDelete=1 and the deleting user and
                // time, and the read filters on ISNULL(IsDelete,0)=0 then hide them.
                Sql = " UPDATE Tb_Key_Dictionary SET IsDelete=1,DelUserId='" + bp.LoginUserCode + "',DelTime=GETDATE() WHERE ID IN('" + ids + "')";
                ExecResult.result = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(Sql) > 0;
            }
            catch (Exception ex)
            {
                ExecResult.msg = "程序异常!";
                ExecResult.data = ex.ToString();
            }
            return JsonConvert.SerializeObject(ExecResult);
        }
        #region 私有方法
        /// <summary>
        /// 判断数据是否被其他表引用
        /// </summary>
        /// <param name="id">主键</param>
        /// <param name="tableName">表</param>
        /// <param name="whereField">引用字段</param>
        /// <returns></returns>
        int GetIsDel(string id, string[] tableName, string[] whereField)
        {
            // Builds one batch that adds COUNT(1) from each table/field pair into @Count and then
            // selects the total, counting only rows that are not soft-deleted. Pairs are matched
            // by index, so whereField needs at least as many entries as tableName. The id argument
            // must already be the inner text of an IN list. With no tables, the result is 0.
            string Sql = "DECLARE @Count INT=0;";
            for (int i = 0; i < tableName.Length; i++)
            {
                Sql += "SELECT @Count+= COUNT(1) FROM " + tableName[i] + " WHERE ISNULL(IsDelete,0)=0 AND " + whereField[i] + " IN('" + id + "');";
            }
            Sql += "SELECT @Count;";
            return int.Parse(new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).GetSingle(Sql).ToString());
        }
        #endregion
    }
}
