/*
 * Plain data classes for one batch-debit request: Context holds one transaction, the transaction
 * holds one message, and the message holds one header plus a list of body entries. There is no
 * logic, and every value, amounts and counts included, is a string, so all formatting is left to
 * whoever fills them. The lower-case class and property names are used as written, so a serializer
 * that keeps member names emits exactly these keys.
 */
using System.Collections.Generic;

namespace BusinessRule.CallTL
{
    // 银行代扣（批量扣款）交易报文：Context 序列化为 JSON 后提交到银行接口网关的 /transaction

    /// <summary>提交的报文：清算方式、交易、结果回调地址</summary>
    public class Context
    {
        /// <summary>
        /// Every member is an auto-property without a default, so anything left unset stays null.
        /// </summary>
        public string clearing { get; set; }
        public transaction transaction { get; set; }
        public string callback { get; set; }
    }

    /// <summary>一笔批量交易</summary>
    public class transaction
    {
        public string organCode { get; set; }
        public string transactionTypeCode { get; set; }
        public string clearingBankNumber { get; set; }
        public string extraParameter { get; set; }
        public message message { get; set; }
    }

    /// <summary>交易报文：批头与明细</summary>
    public class message
    {
        public header header { get; set; }
        /// <summary>
        /// Nothing here derives header values such as transactionSize or totalAmount from this
        /// list; they are set separately.
        /// </summary>
        public List<body> body { get; set; }
    }

    /// <summary>批头</summary>
    public class header
    {
        public string fileName { get; set; }
        public string referenceFileName { get; set; }
        public string initiateCode { get; set; }
        public string initiateDepositBankNumber { get; set; }
        public string initiateDepositBankAccount { get; set; }
        public string receiverCode { get; set; }
        public string businessType { get; set; }
        public string transactionType { get; set; }
        public string messageType { get; set; }
        public string currencyCode { get; set; }
        public string transactionSize { get; set; }
        /// <summary>
        /// Amounts are text, so no rounding or number format is applied here, and the string is
        /// sent exactly as set.
        /// </summary>
        public string totalAmount { get; set; }
        public string failedSize { get; set; }
        public string failedAmount { get; set; }
        public string responseCode { get; set; }
        public string customizeMessage { get; set; }
        public string customizeMessageLength { get; set; }
        public string mac { get; set; }
    }

    /// <summary>一条扣款明细</summary>
    public class body
    {
        public string serialNumber { get; set; }
        public string entrustDate { get; set; }
        public string clearingDate { get; set; }
        public string userNumber { get; set; }
        public string initiateBranchCode { get; set; }
        public string receiverBranchCode { get; set; }
        public string payerAccount { get; set; }
        public string payerName { get; set; }
        public string payerContact { get; set; }
        public string agreementNumber { get; set; }
        public string amount { get; set; }
        public string serviceFee { get; set; }
        public string memo { get; set; }
        public string customizeMessage { get; set; }
        public string customizeMessageLength { get; set; }
        public string processingSerialNumber { get; set; }
        public string responseCode { get; set; }
        public string mac { get; set; }
    }
}
