/*
 * Dispatches a named operation to a public method of the subclass, which takes the request's first
 * row and returns JSON, and supplies shared single-row, delete and list operations built on the
 * subclass's table, view and key names. Operate finds the method by reflection, and GetModel and
 * Del can be reached that way too. GetList and GetListDataTable are helpers for subclass methods.
 * Every query here runs on the logged-in user's LoginSQLConnStr, with values passed as positional
 * parameters @p0, @p1, and so on, which Parameters builds.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using ELBELIA.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 按表处理的基类: 操作名即子类的公有方法名, 方法取请求的一行 (DataRow) 并答 JSON;
    /// 子类在构造时给出表 TableName、视图 TableView 与主键 Key, 共用这里的列表、取单条与删除。
    /// </summary>
    public abstract class BaseClass : PubInfo
    {
        /// <summary>
        /// TableName is the table that Del updates, and GetModel and the list helpers read
        /// TableView by default. Key names the key column in both and is also the request-row field
        /// that GetModel reads.
        /// </summary>
        protected string TableName;
        protected string TableView;
        protected string Key;

        /// <summary>
        /// 操作结果 (答前端的 JSON), 同 ELBELIA.Model.PublicModel.ExecResult
        /// </summary>
        public class ExecResult : ELBELIA.Model.PublicModel.ExecResult { }

        /// <summary>登录用户的值与连接串</summary>
        protected BasePage bp { get { return Bp; } }

        /// <summary>
        /// 交给名为 OpType 的公有方法 string X(DataRow); 没有这个方法时答 "" (同其他处理类的未知操作)
        /// </summary>
        public override string Operate(string OpType, DataTable Attribute)
        {
            MethodInfo m = null;
            // The search starts at the runtime type and moves up one class at a time, so a
            // subclass method wins over a base one with the same signature. Only public instance
            // methods taking exactly one DataRow count, and a match that does not return string is
            // treated as no method.
            for (Type t = GetType(); m == null && t != typeof(object); t = t.BaseType)
                m = t.GetMethod(OpType ?? "", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, new[] { typeof(DataRow) }, null);
            if (m == null || m.ReturnType != typeof(string))
                return "";
            try
            {
                // Only the first row is passed. An Attribute table with no rows throws here, and
                // the catch below does not handle it.
                return (string)m.Invoke(this, new object[] { Attribute.Rows[0] });
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the method's own exception with its original stack trace instead of the
                // reflection wrapper. The plain throw after it is never reached and only ends that
                // path.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// 取单条: TableView 中主键为行中 Key 字段的一行, {"列":值,...}; 没有时 {}
        /// </summary>
        public string GetModel(DataRow dr)
        {
            string id = dr.Table.Columns.Contains(Key) ? dr[Key].ToString() : "";
            DataTable dt = Query("SELECT * FROM " + TableView + " WHERE [" + Key + "] = @p0", id);
            return dt.Rows.Count > 0 ? JSONHelper.FromDataRow(dt.Rows[0]) : "{}";
        }

        /// <summary>
        /// 删除 (置 IsDelete): 行中 idList 为逗号分隔的主键
        /// </summary>
        public virtual string Del(DataRow dr)
        {
            ExecResult execResult = new ExecResult();
            try
            {
                // RemoveEmptyEntries drops blanks, so "3,,7," gives two ids, while "" or "," gives
                // none.
                string[] ids = (dr.Table.Columns.Contains("idList") ? dr["idList"].ToString() : "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (ids.Length == 0)
                {
                    execResult.msg = "请选择要删除的数据!";
                    return execResult.ToJson();
                }
                // @p0 is the deleting user and the ids take @p1 onward, in the same order as the
                // values passed below. For ids 3 and 7 the list is IN (@p1,@p2).
                string sql = "UPDATE " + TableName + " SET IsDelete=1,DelUserId=@p0,DelTime=GETDATE() WHERE [" + Key + "] IN ("
                    + string.Join(",", ids.Select((x, i) => "@p" + (i + 1))) + ")";
                execResult.result = new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(sql, Parameters(new[] { bp.LoginUserCode }.Concat(ids).ToArray())) > 0;
            }
            catch (Exception ex)
            {
                // Any failure, including the database call, comes back as JSON with the full
                // exception text in data instead of being thrown.
                execResult.msg = "程序异常!";
                execResult.data = ex.ToString();
            }
            return execResult.ToJson();
        }

        /// <summary>
        /// EasyUI 表格的一页 {"total":总数,"rows":[...]}: 视图 view (默认 TableView) 中满足 where (" AND ..." 形式) 的行,
        /// 按 sortField (默认 Key) 排序, sort 0 升序 1 降序; 页码与每页行数取行中的 page 与 rows
        /// </summary>
        protected string GetList(DataRow dr, string where, string view = "", string sortField = "", int sort = 0, string key = "", string fields = "")
        {
            int pageCount, counts;
            // page and rows default to 1 and 10 when they are missing or not integers, and
            // anything below 1 becomes 1. With neither sortField nor key given, the sort falls
            // back to Key.
            DataSet ds = BaseGetData.GetList(bp.LoginSQLConnStr, out pageCount, out counts, where,
                Math.Max(1, Field(dr, "page", 1)), Math.Max(1, Field(dr, "rows", 10)),
                Or(sortField, Or(key, Key)), sort, Or(view, TableView), Or(key, Key), Or(fields, "*"));
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 视图 view (默认 TableView) 中满足 where 的所有行 [{...},...], 按 orderBy 排序 (给了时)
        /// </summary>
        protected string GetListDataTable(string where, string view = "", string orderBy = "")
        {
            // where is appended after WHERE 1=1, so it must start with AND or be empty.
            string sql = "SELECT * FROM " + Or(view, TableView) + " WHERE 1=1 " + where + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy);
            return JSONHelper.FromDataTable(Query(sql));
        }

        /// <summary>
        /// 修改前的时间戳判断, 取 TableView 中的时间戳
        /// </summary>
        public void IsCheckTimeStamp<T>(T t, ref ELBELIA.Model.PublicModel.ExecResult execResult)
        {
            IsCheckTimeStamp(t, ref execResult, TableView);
        }

        /// <summary>
        /// r refers to the same object as execResult, so values the check writes into its fields
        /// reach the caller.
        /// </summary>
        public void IsCheckTimeStamp<T>(T t, ref ExecResult execResult)
        {
            ELBELIA.Model.PublicModel.ExecResult r = execResult;
            IsCheckTimeStamp(t, ref r);
        }

        private DataTable Query(string sql, params object[] values)
        {
            return new DbHelperSQLP(bp.LoginSQLConnStr).Query(sql, Parameters(values)).Tables[0];
        }

        private static SqlParameter[] Parameters(object[] values)
        {
            // Names follow array position, so the first value is @p0. A null value becomes DBNull.
            return values.Select((v, i) => new SqlParameter("@p" + i, v ?? DBNull.Value)).ToArray();
        }

        private static int Field(DataRow dr, string name, int otherwise)
        {
            int v;
            return dr.Table.Columns.Contains(name) && int.TryParse(dr[name].ToString(), out v) ? v : otherwise;
        }

        private static string Or(string s, string otherwise)
        {
            return string.IsNullOrEmpty(s) ? otherwise : s;
        }
    }
}
