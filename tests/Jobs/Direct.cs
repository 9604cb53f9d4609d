using System;
using System.Web;

namespace Libraries.Tests
{
    /// <summary>
    /// Runs a class that has no Operate (a background worker, a helper) inside a request, the way the handler that
    /// calls it would: Site.Call(new Direct(() => ...), "Service.ashx", "", out sql) answers what the code returned
    /// and the SQL it sent.
    /// </summary>
    public class Direct : IHttpHandler
    {
        readonly Func<object> run;

        public Direct(Func<object> run) { this.run = run; }

        public bool IsReusable { get { return false; } }

        public void ProcessRequest(HttpContext context)
        {
            context.Response.Write(run());
        }
    }
}
