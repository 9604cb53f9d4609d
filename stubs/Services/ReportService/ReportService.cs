// Stands in for the report service (ReceiveService, a SOAP web service at appSettings LoginReportWebServiceUrl;
// web/stubs/ReportService.ashx here) that builds the arrears notices into the report tables. It takes a SOAP 1.1
// call of any of its operations (e.g. ALLSetArrearageRepName and its parameters), builds nothing, and answers the
// operation's empty response, as the service does when it has done its work.
using System.Linq;
using System.Xml.Linq;

namespace Services
{
    public class ReportService : StandIn<ReportService>
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        public override string ContentType { get { return "text/xml; charset=utf-8"; } }

        /// <summary>The call's operation element (its children are the parameters); null when it is not a SOAP call.</summary>
        public static XElement Operation(Received request)
        {
            try
            {
                XElement body = XDocument.Parse(request.Body).Root.Element(Soap + "Body");
                return body == null ? null : body.Elements().FirstOrDefault();
            }
            catch (System.Xml.XmlException)
            {
                return null;
            }
        }

        protected override string Answer(Received request, ref int status)
        {
            XElement op = Operation(request);
            if (op == null)
            {
                status = 400;
                return "<error>not a SOAP call</error>";
            }
            return new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Body", new XElement(op.Name.Namespace + (op.Name.LocalName + "Response"))))).ToString(SaveOptions.DisableFormatting);
        }
    }
}
