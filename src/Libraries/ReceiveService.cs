/*
 * Calls one operation of a SOAP service through SoapHttpClientProtocol, which sends the request to
 * the address in Url, so Url must be set before the call. The method returns nothing, so a caller
 * learns of a failure only through an exception from Invoke.
 */
using System.Web.Services;
using System.Web.Services.Protocols;

namespace Libraries
{
    /// <summary>
    /// 报表服务 ReceiveService 的 SOAP 客户端 (只有用到的调用); Url 为服务地址 (Bp.LoginReportWebServiceUrl)
    /// </summary>
    [WebServiceBinding(Name = "ReceiveServiceSoap", Namespace = "http://tempuri.org/")]
    public class ReceiveService : SoapHttpClientProtocol
    {
        /// <summary>生成一个客户 (iCreat 1 按房屋, 2 按客户) 的欠费催款单</summary>
        [SoapDocumentMethod("http://tempuri.org/ALLSetArrearageRepName", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/")]
        public void ALLSetArrearageRepName(int iCreat, string SQLConnStr, string CustID, string RoomID, string CommID, string CorpID,
            string FeesStateDate, string PrintContent, string IsProperty, string CostIDs, string CorpName, string CommName,
            string UserCode, string Image, string InscribeName)
        {
            // Invoke matches this array to the method's parameters by position, so the order must
            // follow the signature.
            Invoke("ALLSetArrearageRepName", new object[] { iCreat, SQLConnStr, CustID, RoomID, CommID, CorpID, FeesStateDate, PrintContent,
                IsProperty, CostIDs, CorpName, CommName, UserCode, Image, InscribeName });
        }
    }
}
