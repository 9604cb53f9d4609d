/*
 * Row classes for the Tb_Mt_ tables, each a set of auto-properties with no behaviour. Status-like
 * columns such as State, StorageType and CheckOutType are strings, so their values are compared as
 * text.
 */
using System;

namespace ELBELIA.Model.Mt
{
    /// <summary>表 Tb_Mt_BillInfo 的行</summary>
    public class Tb_Mt_BillInfo
    {
        public string Id { get; set; }
        public int IsDelete { get; set; }
        /// <summary>
        /// IsPayment and IsDelete are non-nullable ints, so an unset row reads 0 for both, unlike
        /// the nullable BillDate and BillPrice.
        /// </summary>
        public int IsPayment { get; set; }
        public string StorageId { get; set; }
        public string BillNum { get; set; }
        public DateTime? BillDate { get; set; }
        public string SupplierName { get; set; }
        public decimal? BillPrice { get; set; }
    }

    /// <summary>表 Tb_Mt_CheckOut 的行</summary>
    public class Tb_Mt_CheckOut
    {
        public string CheckOutType { get; set; }
        public string State { get; set; }
        public string Id { get; set; }
    }

    /// <summary>表 Tb_Mt_PurchaseDetail 的行</summary>
    public class Tb_Mt_PurchaseDetail
    {
        /// <summary>
        /// InCount is a decimal rather than an int, so fractional quantities such as 2.5 are kept
        /// exactly.
        /// </summary>
        public decimal InCount { get; set; }
        public string Id { get; set; }
    }

    /// <summary>表 Tb_Mt_PurchasePlan 的行</summary>
    public class Tb_Mt_PurchasePlan
    {
        public string Id { get; set; }
        public string State { get; set; }
    }

    /// <summary>表 Tb_Mt_PurchasePlanDetail 的行</summary>
    public class Tb_Mt_PurchasePlanDetail
    {
        public decimal InCount { get; set; }
        public string Id { get; set; }
    }

    /// <summary>表 Tb_Mt_Storage 的行</summary>
    public class Tb_Mt_Storage
    {
        public string ReceiptSign { get; set; }
        public string State { get; set; }
        public string StorageType { get; set; }
        public string Id { get; set; }
    }

    /// <summary>表 Tb_Mt_StorageDetail 的行</summary>
    public class Tb_Mt_StorageDetail
    {
        /// <summary>
        /// CheckOut is a non-nullable decimal and reads 0 when not set.
        /// </summary>
        public decimal CheckOut { get; set; }
        public string Id { get; set; }
    }
}
