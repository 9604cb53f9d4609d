using System;
using System.IO;
using System.Configuration;
using System.Reflection;
using System.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Libraries.Tests
{
    /// <summary>
    /// Sends a request through the program's start (the handler of web/Service.ashx), with SQL Server's stand-in
    /// listening where tests/app.config points, and answers what the site answered and what reached SQL Server.
    /// </summary>
    public static class Site
    {
        public const string SignIn = "LoginUserCode=admin;LoginUserName=Admin;LoginCommID=3;LoginCorpID=1;LoginOrganCode=01";
        static readonly string LogPath = Path.Combine(Path.GetTempPath(), "libraries-tests-" + Guid.NewGuid().ToString("N") + ".log");
        static IDisposable server;

        // Mono puts ASP.NET's configuration system in place as soon as System.Web starts, and that one needs a hosted
        // application; the tests host none, so they keep the application's own configuration (tests/app.config).
        static readonly FieldInfo ConfigSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
        static readonly object AppConfig = ConfigSystem.GetValue(null);

        public static string Call(string query, out string[] sql, string cookies = SignIn)
        {
            return Call(new Service(), "Service.ashx", query, out sql, cookies);
        }

        /// <summary>The same through another handler of web/ (e.g. page "OAEngine.ashx" and its handler).</summary>
        public static string Call(IHttpHandler handler, string page, string query, out string[] sql, string cookies = SignIn)
        {
            StringWriter answer = new StringWriter();
            Run(page, query, answer, handler.ProcessRequest, out sql, cookies);
            return answer.ToString();
        }

        /// <summary>
        /// Runs code that reaches SQL Server itself (shared code called directly, not through a handler) inside a
        /// signed-in request, and answers the SQL lines that reached the stand-in meanwhile.
        /// </summary>
        public static string[] Sql(Action action, string cookies = SignIn)
        {
            string[] sql;
            Run(() => { action(); return ""; }, out sql, cookies);
            return sql;
        }

        /// <summary>The application's own SQL helper on the main database, for rows no job writes; call it inside Sql(..),
        /// where the tests' configuration is in place.</summary>
        public static ELBELIA.DBUtility.DbHelperSQLP Db()
        {
            return new ELBELIA.DBUtility.DbHelperSQLP(new BasePage().LoginSQLConnStr);
        }

        /// <summary>
        /// Runs a class that has no Operate (a background worker, a helper) inside a signed-in request, the way the
        /// handler that calls it would, and answers what the code returned, with the SQL it sent.
        /// </summary>
        public static string Run(Func<object> code, out string[] sql, string cookies = SignIn)
        {
            StringWriter answer = new StringWriter();
            Run("Service.ashx", "", answer, c => c.Response.Write(code()), out sql, cookies);
            return answer.ToString();
        }

        static void Run(string page, string query, TextWriter answer, Action<HttpContext> run, out string[] sql, string cookies)
        {
            if (server == null)
                server = SqlServer.SqlServerStandIn.Start(int.Parse(ConfigurationManager.ConnectionStrings["LoginSQLConnStr"].ConnectionString.Split(',', ';')[1]), LogPath);
            long before = File.Exists(LogPath) ? new FileInfo(LogPath).Length : 0;

            HttpRequest request = new HttpRequest(page, "http://127.0.0.1/" + page, query);
            foreach (string c in cookies.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                request.Cookies.Add(new HttpCookie(c.Split('=')[0], c.Split('=')[1]));
            HttpContext context = new HttpContext(request, new HttpResponse(answer));
            ConfigSystem.SetValue(null, AppConfig);
            HttpContext.Current = context;
            try { run(context); }
            finally
            {
                HttpContext.Current = null;
                // read also when the handler throws, so a test can see what reached SQL Server before it did
                using (FileStream f = new FileStream(LogPath, FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
                {
                    f.Seek(before, SeekOrigin.Begin);
                    sql = new StreamReader(f).ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
        }

        public static string Call(string query, string cookies = SignIn)
        {
            string[] sql;
            return Call(query, out sql, cookies);
        }
    }
}
