/*
 * Serves list and delete requests for business objectives, scoped to the logged-in user's
 * organisation. Operate reads the first row of the request table and sends it to LoadList or
 * Delete. LoadList builds a filter on organisation prefix, deletion flag and communities, then
 * returns a paged grid as JSON. Delete sets the deletion flag on one record, and only on a record
 * the same organisation filter can see.
 */
using System;
using Common;//Please add references
using Dapper;
using DapperExtensions;
using DBUtility;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;

namespace Libraries
{				
	/// <summary>
	/// 业务目标
        /// </summary>
        public class BusinessObjective : PubInfo
        {/// <summary>
         /// 操作业务逻辑数据
         /// </summary>
         /// <param name="OpType">操作符'LoadList','Delete'</param>
         /// <param name="Attribute">参数</param>
         /// <returns>业务逻辑执行结果</returns>
            public override string Operate(string OpType, DataTable Attribute)
            {
                // An OpType other than the two handled returns this empty string; the table must
                // hold at least one row, or Rows[0] throws.
                string result = string.Empty;
                DataRow row = Attribute.Rows[0];
                switch (OpType)
                {
                    case "LoadList":
                        result = LoadList(row);
                        break;
                    case "Delete":
                        result = Delete(row);
                        break;
                }
                return result;
            }

            /// <summary>
            /// 删除业务目标
            /// </summary>
            /// <param name="row"></param>
            /// <returns></returns>
            private string Delete(DataRow row)
            {
                long iid = 0;
                if (row.Table.Columns.Contains("IID") && !row.IsNull("IID"))
                {
                    iid = AppGlobal.StrToLong(row["IID"].ToString());
                }
                // A missing or null IID column leaves iid at 0, and a converted value of 0 is
                // refused the same way, without touching the database.
                if (iid == 0)
                {
                    return "false";
                }
                // A soft delete: the IN subquery limits the update to records whose OrganCode
                // starts with the user's organisation code, so IDs from other organisations affect
                // no rows and return "false".
                string sql = string.Format("UPDATE Tb_HSPR_BusinessObjectives SET IsDelete=1 WHERE IID={0} AND IID IN (SELECT IID FROM View_HSPR_BusinessObjectives_Filter WHERE OrganCode LIKE @OrganCode)",iid);
                using (IDbConnection conn = new SqlConnection(this.Bp.LoginSQLConnStr))
                {
                    // A null organisation code becomes the pattern "%", which matches every
                    // OrganCode.
                    if (conn.Execute(sql, new { OrganCode = (this.Bp.LoginOrganCode ?? string.Empty) + "%" }) > 0)
                    {
                        return "true";
                    }
                    else
                    {
                        return "false";
                    }
                }
            }
            /// <summary>
            /// 根据条件加载业务目标
            /// </summary>
            /// <param name="row"></param>
            /// <returns></returns>
            private string LoadList(DataRow row)
            {
                // Both values are overwritten by the out parameters of GetList; page number and
                // size come from the row.
                int rows = 15;
                int pages = 1;
                string commIDs = string.Empty;
                string organCode = this.Bp.LoginOrganCode;

                if (row.Table.Columns.Contains("CommIDs") && !row.IsNull("CommIDs"))
                {
                    commIDs = row["CommIDs"].ToString();
                }
                string strExSql = " AND OrganCode LIKE '" + (organCode == null ? null : organCode.Replace("'", "''")) + "%' AND IsDelete=0 ";
                // A user logged in to a community who sends no CommIDs sees only that community's
                // records.
                if (AppGlobal.StrToLong(this.Bp.LoginCommID) > 0 && string.IsNullOrEmpty(commIDs))
                {	//如果是小区用户
                    strExSql += string.Format(" AND CommID={0} ", AppGlobal.StrToLong(this.Bp.LoginCommID));
                }
                else if (!string.IsNullOrEmpty(commIDs))
                {
                    List<string> ids = new List<string>();
                    // Entries that do not parse as long are dropped, e.g. ",12, x,7," becomes
                    // "12,7".
                    foreach (string id in commIDs.Trim(',').Split(','))
                    {
                        long value;
                        if (long.TryParse(id.Trim(), out value))
                        {
                            ids.Add(value.ToString());
                        }
                    }
                    strExSql += " AND CommID IN(" + string.Join(",", ids) + ") ";
                }
                // The row must contain "page" and "rows" columns; results come from the filter
                // view, sorted by Annual.
                DataSet ds = BaseGetData.GetList(this.Bp.LoginSQLConnStr, out rows, out pages, strExSql, 
                    AppGlobal.StrToInt(row["page"].ToString()), 
                    AppGlobal.StrToInt(row["rows"].ToString()), "Annual", 1, "View_HSPR_BusinessObjectives_Filter", "IID");
                return JSONHelper.ToEasyUiGrid(ds);
            }
        }
}
