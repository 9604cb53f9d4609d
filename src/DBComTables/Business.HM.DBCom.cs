// DBComTables.Business.HM.DBCom 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.Business.HM.DBCom
{
    [Table("Tb_Incident_TaskCompany")]
    public class TbIncidentTaskCompany
    {
        public string CompanyCode { get; set; }
        public int IsDelete { get; set; }
        public string TaskCode { get; set; }
        public string TaskCompanyCode { get; set; }
        public string Type { get; set; }
    }
}
