/*
 * Row classes for cooperation periods, suppliers, supplier materials, their price-change records
 * and supplier-warehouse links, plus a storage-detail class carried over unchanged from ELBELIA.
 * Every class except the storage detail is the row type of the matching class in HM.BLL.Mt. String
 * ids link the rows, such as SupplierId and WareHouseId, which Bll_Tb_Mt_SupplierWareHouse.Exists
 * checks as a pair.
 */
using System;

namespace HM.Model.Mt
{
    /// <summary>表 Tb_Mt_CooperationPeriod 的行（供应商合作期间）</summary>
    public class Tb_Mt_CooperationPeriod
    {
        public string Id { get; set; }
        public string SupplierId { get; set; }
        /// <summary>
        /// Both dates are nullable and unchecked, so a period may be left open-ended; nothing here
        /// keeps StartDate before EndDate.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_Mt_StorageDetail 的行（入库明细，同 ELBELIA 的实体）</summary>
    public class Tb_Mt_StorageDetail : ELBELIA.Model.Mt.Tb_Mt_StorageDetail
    {
    }

    /// <summary>表 Tb_Mt_Supplier 的行（供应商）</summary>
    public class Tb_Mt_Supplier
    {
        public string Id { get; set; }
        public string SupplierNum { get; set; }
        public string SupplierName { get; set; }
        public string SupplierType { get; set; }
        public string CooperationLevel { get; set; }
        public string OrganCode { get; set; }
        public string Address { get; set; }
        public string WorkAddress { get; set; }
        public string Contacts { get; set; }
        public string ContactTel { get; set; }
        public string Capital { get; set; }
        public DateTime? CreateDate { get; set; }
        public string State { get; set; }
        /// <summary>
        /// The supplier row carries its own cooperation dates besides the separate
        /// Tb_Mt_CooperationPeriod rows; nothing here keeps the two in step.
        /// </summary>
        public DateTime? CooperateStartDate { get; set; }
        public DateTime? CooperateEndDate { get; set; }
        public int? ExamineState { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_Mt_SupplierMaterial 的行（合作期间的供货物资与价格）</summary>
    public class Tb_Mt_SupplierMaterial
    {
        public string Id { get; set; }
        public string PeriodId { get; set; }
        public string MaterialId { get; set; }
        public decimal? Price { get; set; }
        /// <summary>
        /// PricingNum is int? while Price, Taxes and NoTaxPrice are decimal?. The class computes
        /// none of them from the others, so any relation between them depends on the code that
        /// fills them.
        /// </summary>
        public int? PricingNum { get; set; }
        public decimal? Taxes { get; set; }
        public decimal? NoTaxPrice { get; set; }
    }

    /// <summary>表 Tb_Mt_SupplierMaterialUpdateRecord 的行（供货价格修改记录）</summary>
    public class Tb_Mt_SupplierMaterialUpdateRecord
    {
        public string Id { get; set; }
        public string SupplierMaterialId { get; set; }
        /// <summary>
        /// Repeats the three price columns of Tb_Mt_SupplierMaterial, with UpdateTime and
        /// UpdateUserCode recording when and by whom; SupplierMaterialId names the row the record
        /// belongs to.
        /// </summary>
        public decimal? Price { get; set; }
        public decimal? Taxes { get; set; }
        public decimal? NoTaxPrice { get; set; }
        public DateTime? UpdateTime { get; set; }
        public string UpdateUserCode { get; set; }
    }

    /// <summary>表 Tb_Mt_SupplierWareHouse 的行（供应商对应仓库）</summary>
    public class Tb_Mt_SupplierWareHouse
    {
        public string Id { get; set; }
        public string SupplierId { get; set; }
        public string WareHouseId { get; set; }
    }
}
