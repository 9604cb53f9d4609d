// Stands in for the bank's collection gateway (appSettings yjthost, yjtappKey, yjtappSecret, yjtAppStage;
// web/stubs/BankTL.ashx here) to which BankSurrTLAudit posts a batch of direct debits: POST {yjthost}/transaction,
// a JSON body signed with the X-Ca-* headers of BusinessRule.CallTL.HttpUtilYJT. It debits no one: it refuses every
// batch (403 and a JSON reason).
namespace Services
{
    public class BankTL : StandIn<BankTL>
    {
        protected override string Answer(Received request, ref int status)
        {
            status = 403;
            return "{\"code\":\"REFUSED\",\"message\":\"refused (bank gateway stand-in)\"}";
        }
    }
}
