// The common part of the stand-ins for outside services (payment interface, report service, bank, seal, e-invoice,
// push), one a folder here. None is the service: each answers as this file's subclass says, plainly. The site serves
// each at web/stubs/ (an .ashx naming the class); Serve is the same without the site (the tests call it from a
// listener of their own). Each keeps the last request it received; a test may set its Reply.
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;

namespace Services
{
    /// <summary>A request as it reached a stand-in.</summary>
    public class Received
    {
        public Received(string method, string path, NameValueCollection query, NameValueCollection headers, string body)
        {
            Method = method;
            Path = path;
            Query = query;
            Headers = headers;
            Body = body;
        }

        public string Method { get; }
        public string Path { get; }
        public NameValueCollection Query { get; }
        public NameValueCollection Headers { get; }
        public string Body { get; }

        /// <summary>The body's fields when it is a form (application/x-www-form-urlencoded).</summary>
        public NameValueCollection Form { get { return HttpUtility.ParseQueryString(Body); } }
    }

    public abstract class StandIn : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public virtual string ContentType { get { return "application/json; charset=utf-8"; } }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest req = context.Request;
            string body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
            int status;
            // Unvalidated: what the callers send may look like markup (<attributes>...), which ASP.NET would refuse.
            string text = Serve(new Received(req.HttpMethod, req.Path, req.Unvalidated.QueryString, req.Unvalidated.Headers, body), out status);
            context.Response.StatusCode = status;
            context.Response.ContentType = ContentType;
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write(text);
        }

        /// <summary>Keeps the request and answers it (HTTP status and body).</summary>
        public abstract string Serve(Received request, out int status);
    }

    public abstract class StandIn<T> : StandIn where T : StandIn<T>
    {
        static readonly object Lock = new object();
        static Received last;

        /// <summary>The last request received.</summary>
        public static Received Last { get { lock (Lock) return last; } }

        /// <summary>Answered with status 200 instead of Answer's when set: only a test sets it.</summary>
        public static string Reply { get; set; }

        public override string Serve(Received request, out int status)
        {
            lock (Lock) last = request;
            status = 200;
            string reply = Reply;
            return reply ?? Answer(request, ref status);
        }

        protected abstract string Answer(Received request, ref int status);
    }
}
