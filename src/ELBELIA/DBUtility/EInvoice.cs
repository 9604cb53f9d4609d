/*
 * Holds plain data shapes for invoicing: charges to bill in a batch, page-side invoice lines,
 * issued invoice numbers, and an order, title and recipient for an electronic-invoice interface.
 * They carry no logic or checks. Page-side amounts are double while the interface classes use
 * decimal, and the interface classes keep lower-camel property names that a default serializer
 * emits as written.
 */
using System.Collections.Generic;

namespace ELBELIA.DBUtility
{
    /// <summary>批量开票的一笔费用：RFID|FType|CustID|RoomID</summary>
    public class BatchInfo
    {
        public string RFID { get; set; }
        /// <summary>1 收款 2 预收 3 预存 4 滞纳金 5 冲抵</summary>
        public int FType { get; set; }
        public string CustID { get; set; }
        public string RoomID { get; set; }
    }

    /// <summary>开票明细（页面的 BillData）</summary>
    public class BillDetail
    {
        public string RFID { get; set; }
        public int FType { get; set; }
        public string CostName { get; set; }
        public string BillCode { get; set; }
        /// <summary>
        /// Being double, these can hold binary rounding such as 0.1 + 0.2 = 0.30000000000000004,
        /// which a conversion to decimal keeps unless rounded.
        /// </summary>
        public double TaxRate { get; set; }
        public double BillAmount { get; set; }
        public double TaxAmount { get; set; }
    }

    /// <summary>一张发票的编号</summary>
    public class EIDNo
    {
        public string PosNo { get; set; }
        public string InvoiceID { get; set; }
    }

    /// <summary>电子发票接口：订单主信息</summary>
    public class E_OrderMain
    {
        public string groupFlag { get; set; }
        public string storeCode { get; set; }
        public string posNo { get; set; }
        public string posDate { get; set; }
        public decimal amountWithTax { get; set; }
        public string invoiceType { get; set; }
        public string remark { get; set; }
        public string cashierName { get; set; }
        public string checkerName { get; set; }
        public string invoicerName { get; set; }
        public string originInvoiceNo { get; set; }
        public string originInvoiceCode { get; set; }
        public string purchaserInfoFill { get; set; }
        public string sellerInfoFill { get; set; }
        public string email { get; set; }
        /// <summary>
        /// Null until assigned; nothing here creates the list.
        /// </summary>
        public List<E_OrderDetail> details { get; set; }
    }

    /// <summary>电子发票接口：订单明细</summary>
    public class E_OrderDetail
    {
        public string itemName { get; set; }
        public string itemSpec { get; set; }
        public decimal quantity { get; set; }
        public decimal unitPrice { get; set; }
        public string volunCode { get; set; }
        public string itemCode { get; set; }
        /// <summary>
        /// Not computed from the other fields: keeping amountWithTax = amountWithoutTax +
        /// taxAmount, e.g. 106 = 100 + 6 at rate 0.06, is left to whoever fills the object.
        /// </summary>
        public decimal amountWithTax { get; set; }
        public decimal taxRate { get; set; }
        public decimal amountWithoutTax { get; set; }
        public decimal taxAmount { get; set; }
    }

    /// <summary>电子发票接口：抬头</summary>
    public class E_Title
    {
        public string name { get; set; }
        public string taxerId { get; set; }
        public string bankName { get; set; }
        public string bankAccount { get; set; }
        public string companyAddr { get; set; }
        public string companyPhone { get; set; }
    }

    /// <summary>电子发票接口：收票人</summary>
    public class E_User
    {
        public string mobilePhone { get; set; }
    }
}
