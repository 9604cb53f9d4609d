// Stands in for the approval (OA) workflow engine, a separate program that is not part of this project. It does only
// the engine's calling part: web/OAEngine.ashx?Class=X&Stage=Y&Id=Z creates Libraries.X (an OACallBack or a
// BussFlowForm), calls its stage Y with the Id, or, for a stage that takes a DataRow, with the request's other fields
// as one row (as web/Service.ashx builds it), and answers what the stage returns.
using System;
using System.Data;
using System.Reflection;
using System.Web;
using Libraries;

namespace OAEngine
{
    public class Handler : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest req = context.Request;
            string cls = Field(req, "Class") ?? "", stage = Field(req, "Stage") ?? "";
            Type t = typeof(OACallBack).Assembly.GetType("Libraries." + cls);
            Type flow = t == null || t.IsAbstract ? null
                : typeof(OACallBack).IsAssignableFrom(t) ? typeof(OACallBack)
                : typeof(BussFlowForm).IsAssignableFrom(t) ? typeof(BussFlowForm) : null;
            MethodInfo m = flow == null ? null : flow.GetMethod(stage, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            context.Response.ContentType = "text/plain";
            context.Response.ContentEncoding = System.Text.Encoding.UTF8;
            if (m == null)
            {
                context.Response.StatusCode = 404;
                context.Response.Write("unknown Class or Stage: " + cls + "." + stage);
                return;
            }

            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { ps[0].ParameterType == typeof(DataRow) ? (object)Row(req) : Field(req, "Id") };
            try
            {
                context.Response.Write(m.Invoke(Activator.CreateInstance(t), args));
            }
            catch (TargetInvocationException e)
            {
                context.Response.StatusCode = 500;
                context.Response.Write(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        static string Field(HttpRequest req, string name)
        {
            return req.QueryString[name] ?? req.Form[name];
        }

        /// <summary>The query and form fields but Class and Stage, as one row (a form field wins over the query's).</summary>
        static DataRow Row(HttpRequest req)
        {
            DataTable dt = new DataTable();
            foreach (var fields in new[] { req.QueryString, req.Form })
                foreach (string key in fields.AllKeys)
                    if (key != null && key != "Class" && key != "Stage" && !dt.Columns.Contains(key))
                        dt.Columns.Add(key, typeof(string));
            DataRow row = dt.NewRow();
            foreach (DataColumn c in dt.Columns)
                row[c] = req.Form[c.ColumnName] ?? req.QueryString[c.ColumnName];
            dt.Rows.Add(row);
            return row;
        }
    }
}
