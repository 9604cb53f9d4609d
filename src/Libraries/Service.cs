/*
 * Reads Class and Command from each request and looks up the concrete PubInfo subclass named
 * Libraries.<Class> in PubInfo's assembly. It copies every other query and form field into a
 * one-row string table, then writes Operate's result back as UTF-8 plain text. An unknown or
 * unsuitable class gets a 404 with its name in the body.
 */
using System;
using System.Data;
using System.Web;

namespace Libraries
{
    /// <summary>
    /// 程序入口 (web/Service.ashx): 请求的 Class 与 Command 指定处理类与操作,
    /// 其余的字段放进一行 DataTable, 交给 Libraries.[Class] 的 Operate(Command, DataTable)。
    /// </summary>
    public class Service : IHttpHandler
    {
        public bool IsReusable { get { return true; } }

        public void ProcessRequest(HttpContext context)
        {
            HttpRequest req = context.Request;
            // The query string wins over the form for Class and Command, and a missing value gives
            // an empty name.
            string cls = req.QueryString["Class"] ?? req.Form["Class"] ?? "";
            string cmd = req.QueryString["Command"] ?? req.Form["Command"] ?? "";

            Type t = typeof(PubInfo).Assembly.GetType("Libraries." + cls);
            if (t == null || t.IsAbstract || !typeof(PubInfo).IsAssignableFrom(t))
            {
                context.Response.StatusCode = 404;
                context.Response.Write("unknown Class: " + cls);
                return;
            }

            DataTable dt = new DataTable();
            System.Collections.Specialized.NameValueCollection[] sources = { req.QueryString, req.Form };
            foreach (System.Collections.Specialized.NameValueCollection fields in sources)
                foreach (string key in fields.AllKeys)
                    if (key != null && key != "Class" && key != "Command" && !dt.Columns.Contains(key))
                        dt.Columns.Add(key, typeof(string));
            DataRow dr = dt.NewRow();
            // Form values are assigned after query values, so a key present in both ends up with
            // the form value. A repeated key gives the values joined with commas.
            foreach (System.Collections.Specialized.NameValueCollection fields in sources)
                foreach (string key in fields.AllKeys)
                    if (key != null && dt.Columns.Contains(key))
                        dr[key] = fields[key];
            dt.Rows.Add(dr);

            // A new handler object is created for each request through its parameterless
            // constructor.
            PubInfo handler = (PubInfo)Activator.CreateInstance(t);
            context.Response.ContentType = "text/plain";
            context.Response.ContentEncoding = System.Text.Encoding.UTF8;
            context.Response.Write(handler.Operate(cmd, dt));
        }
    }
}
