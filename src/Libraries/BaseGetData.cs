/*
 * Pages through query results with the Proc_System_TurnPage procedure. GetList wraps a view and
 * condition into a full SELECT, while GetDefinitionList passes the caller's statement as it is.
 * Both end in TurnPage, which sends the paging parameters and reads the page count and total back
 * from output parameters. It also makes sure the returned set has the tables callers expect.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 分页取数: 存储过程 Proc_System_TurnPage 取一页,
    /// 答案的第一张表是这一页的行, 第二张表一行 TotalSize 是总行数
    /// </summary>
    public class BaseGetData
    {
        protected BaseGetData() { }

        /// <summary>
        /// 视图 SQLView 中满足条件 StrCondition (" and ..." 形式) 的一页, 按 SortField 排序 (Sort: 0 升序, 1 降序)
        /// </summary>
        public static DataSet GetList(string ConnStr, out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string SQLView, string SQLParaKey, string FldName = "*")
        {
            // The whole SELECT, not just the condition, goes into the procedure's @StrCondition,
            // so StrCondition must start with and or be empty.
            return TurnPage(ConnStr, out PageCount, out Counts, "SELECT * FROM " + SQLView + " WHERE 1=1 " + StrCondition, PageIndex, PageSize, SortField, Sort, SQLParaKey, FldName);
        }

        /// <summary>
        /// 同 GetList (合同列表用)
        /// </summary>
        public static DataSet GetListPJ(string ConnStr, out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string SQLView, string SQLParaKey)
        {
            return GetList(ConnStr, out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, SQLView, SQLParaKey);
        }

        /// <summary>
        /// 自定义查询语句 StrSQL 的一页
        /// </summary>
        public static DataSet GetDefinitionList(string ConnStr, out int PageCount, out int Counts, int PageIndex, int PageSize, string SortField, int Sort, string StrSQL, string SQLParaKey)
        {
            return TurnPage(ConnStr, out PageCount, out Counts, StrSQL, PageIndex, PageSize, SortField, Sort, SQLParaKey, "*");
        }

        private static DataSet TurnPage(string ConnStr, out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string SQLParaKey, string FldName)
        {
            SqlParameter[] parameters = {
                new SqlParameter("@FldName", SqlDbType.VarChar, 255) { Value = FldName },
                new SqlParameter("@PageSize", SqlDbType.Int) { Value = PageSize },
                new SqlParameter("@PageIndex", SqlDbType.Int) { Value = PageIndex },
                new SqlParameter("@FldSort", SqlDbType.VarChar, 1000) { Value = SortField },
                new SqlParameter("@Sort", SqlDbType.Int) { Value = Sort },
                new SqlParameter("@StrCondition", SqlDbType.VarChar, 8000) { Value = StrCondition },
                new SqlParameter("@Id", SqlDbType.VarChar, 50) { Value = SQLParaKey },
                new SqlParameter("@PageCount", SqlDbType.Int) { Direction = ParameterDirection.Output },
                new SqlParameter("@Counts", SqlDbType.Int) { Direction = ParameterDirection.Output } };
            DataSet ds = new DbHelperSQLP(ConnStr).RunProcedure("Proc_System_TurnPage", parameters, "RetDataSet");
            // Outputs are read by array position, so entries 7 and 8 must stay @PageCount and
            // @Counts if parameters are reordered or added.
            PageCount = ToInt(parameters[7].Value);
            Counts = ToInt(parameters[8].Value);
            // With no table returned, an empty page table is added; with one table, a second is
            // added holding Counts in TotalSize. Either way the caller gets two tables. A set that
            // already has two or more is returned unchanged.
            if (ds.Tables.Count == 0)
                ds.Tables.Add("RetDataSet");
            if (ds.Tables.Count == 1)
            {
                DataTable total = ds.Tables.Add("RetTotal");
                total.Columns.Add("TotalSize", typeof(int));
                total.Rows.Add(Counts);
            }
            return ds;
        }

        private static int ToInt(object v)
        {
            // A null or DBNull output reads as 0, so the added total row then shows 0.
            return v == null || v == DBNull.Value ? 0 : Convert.ToInt32(v);
        }
    }
}
