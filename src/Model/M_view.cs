/*
 * Row classes that mirror query views, used to give an empty result table its columns. The two
 * refund filter classes declare the same nullable columns; the two statistics classes declare no
 * properties at all.
 */
namespace Model
{
    // 查询视图的行类: 没有数据时用一个空对象做出表格 (BaseFun.GetEasyUiDs / AppUitls.ToDataSet1)。
    // 列为调用方条件中用到的列。

    /// <summary>view_HSPR_RefundFees_Filter</summary>
    public class M_view_HSPR_RefundFees_Filter
    {
        /// <summary>
        /// Every column is nullable, so a fresh instance holds null in each of them.
        /// </summary>
        public int? CommID { get; set; }
        public long? CustID { get; set; }
        public long? RoomID { get; set; }
        public int? IsAudit { get; set; }
        public int? IsRefund { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>view_HSPR_PrecRefundAudit_Filter</summary>
    public class M_view_HSPR_PrecRefundAudit_Filter
    {
        public int? CommID { get; set; }
        public long? CustID { get; set; }
        public long? RoomID { get; set; }
        public int? IsAudit { get; set; }
        public int? IsRefund { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>缴费综合统计 (小区)</summary>
    public class M_view_HSPR_FeesCommissColligateStatist_Filter
    {
    }

    /// <summary>缴费综合统计 (公司)</summary>
    public class M_view_HSPR_FeesCorpCommissColligateSecStatist_Filter
    {
    }
}
