/*
 * Part of the FeesNotices page class, giving it a private paging query on the charge database.
 */
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 财务-收款日报 —— 分页取数
    /// </summary>
    public partial class FeesNotices : PubInfo
    {
        /// <summary>
        /// 日报视图 SQLView 中满足 StrCondition 的一页（收费库，与日报的生成同库）
        /// </summary>
        private DataSet GetList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string SQLView, string SQLParaKey)
        {
            // Passes every argument through unchanged and adds Bp.ContionString_Burst_Charge_Main
            // as the connection; PageCount and Counts are filled by BaseGetData.GetList.
            return BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, SQLView, SQLParaKey);
        }
    }
}
