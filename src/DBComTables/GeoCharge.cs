// DBComTables.GeoCharge 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
using System;

namespace DBComTables.GeoCharge
{
    /// <summary>
    /// CommID is long here while House classes such as TbHSPRBuilding declare it int; StartDate and
    /// EndDate are DateTime? and stay null unless set.
    /// </summary>
    [Table("Tb_HSPR_CommunityBuss")]
    public class TbHSPRCommunityBuss
    {
        public long BussId { get; set; }
        public string BussName { get; set; }
        public string BussTypeName { get; set; }
        public string CommBussID { get; set; }
        public long CommID { get; set; }
        public DateTime? EndDate { get; set; }
        public string Id { get; set; }
        public int IsDelete { get; set; }
        public string SQLEx { get; set; }
        public DateTime? StartDate { get; set; }
    }
}
