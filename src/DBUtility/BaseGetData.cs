/*
 * Forwards every argument unchanged to Libraries.BaseGetData.GetList and returns its DataSet, with
 * PageCount and Counts as that call assigns them; DBUtility.Table below declares no types.
 */
using System.Data;

namespace DBUtility
{
    /// <summary>
    /// 以 DBUtility.BaseGetData 全名调用的分页取数, 即 Libraries.BaseGetData.GetList
    /// </summary>
    public static class BaseGetData
    {
        public static DataSet GetList(string ConnStr, out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string SQLView, string SQLParaKey)
        {
            return Libraries.BaseGetData.GetList(ConnStr, out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, SQLView, SQLParaKey);
        }
    }
}

// 调用方只 using、不取类的命名空间
namespace DBUtility.Table { }
