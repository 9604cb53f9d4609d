// Stands in for the app push service (JPush v3 REST, appSettings PushApiUrl; web/stubs/Push.ashx here) that
// TWTools.Push.Push.SendAsync posts a JSON push to with Basic authentication (AppKey:MasterSecret). It delivers
// nothing; it answers as the service does on acceptance ({"sendno":"0","msg_id":..}), or 401 without credentials.
using System.Threading;

namespace Services
{
    public class Push : StandIn<Push>
    {
        static long messages;

        protected override string Answer(Received request, ref int status)
        {
            if (!(request.Headers["Authorization"] ?? "").StartsWith("Basic "))
            {
                status = 401;
                return "{\"error\":{\"code\":1004,\"message\":\"basic authentication failed\"}}";
            }
            return "{\"sendno\":\"0\",\"msg_id\":\"" + Interlocked.Increment(ref messages) + "\"}";
        }
    }
}
