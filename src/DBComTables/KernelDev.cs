// DBComTables.KernelDev 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.KernelDev
{
    /// <summary>
    /// CarparkID is long and CommID int; TbHSPRParkingSpaces pairs an int CommID with a long
    /// ParkingTypeID in the same way, with TypeName and TypeMemo as strings.
    /// </summary>
    [Table("Tb_HSPR_Carpark")]
    public class TbHSPRCarpark
    {
        public long CarparkID { get; set; }
        public string CarparkName { get; set; }
        public string CarparkPosition { get; set; }
        public int CommID { get; set; }
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_ParkingSpaces")]
    public class TbHSPRParkingSpaces
    {
        public int CommID { get; set; }
        public long ParkingTypeID { get; set; }
        public string SQLEx { get; set; }
        public string TypeMemo { get; set; }
        public string TypeName { get; set; }
    }
}
