/*
 * Passes every argument straight to Libraries.BaseGetData.GetList, so the paging rules, the out
 * values and the returned DataSet are exactly those of that method.
 */
using System.Data;

namespace ELBELIA.BLL
{
    /// <summary>分页取数（同 Libraries.BaseGetData）</summary>
    public static class BaseGetData
    {
        public static DataSet GetList(string ConnStr, out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string SQLView, string SQLParaKey)
        {
            return Libraries.BaseGetData.GetList(ConnStr, out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, SQLView, SQLParaKey);
        }
    }
}
