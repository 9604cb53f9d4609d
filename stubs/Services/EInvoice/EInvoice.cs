// Stands in for the e-invoice service that EInvoiceManage posts JSON to (appSettings EInvoice_Url to issue and to
// reverse invoices, EInvoice_Query for the count left; web/stubs/EInvoice.ashx here), answered
// {"header":{"code":..,"msg":..},"body":..} with code "0" on success. It issues nothing: it refuses every request.
namespace Services
{
    public class EInvoice : StandIn<EInvoice>
    {
        protected override string Answer(Received request, ref int status)
        {
            return "{\"header\":{\"code\":\"-1\",\"msg\":\"refused\"},\"body\":\"refused (e-invoice service stand-in)\"}";
        }
    }
}
