/*
 * Starts the stack with start.sh once per test run through the xUnit collection fixture, and stops
 * it at the end. It also gives tests a cookie-keeping HTTP client for the site. Stack finds the
 * repository root from the test binaries' folder, takes the site URL from start.sh's last output
 * line and reads logs under .run. Client sends url-encoded forms, parses json answers and keeps
 * the last status and Location for redirect checks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The started stack (start.sh --fresh): stand-ins, SMTP server, the site behind nginx. One per test run.
    /// </summary>
    public sealed class Stack : IDisposable
    {
        /// <summary>
        /// Found once, before any Stack is made, so helpers such as Service can use it without an
        /// instance.
        /// </summary>
        public static readonly string Root = FindRoot();
        public readonly string Url;

        /// <summary>The SQL Server stand-in's port, from the connection string the program reads (site/web.config).</summary>
        public static string SqlPort => new System.Data.SqlClient.SqlConnectionStringBuilder(System.Configuration.ConfigurationManager.ConnectionStrings[0].ConnectionString).DataSource.Split(',')[1];

        public Stack()
        {
            // start.sh prints progress first and the site's base URL last. That URL must end with
            // '/', because paths are appended to it without one.
            Url = Run("--fresh").Trim().Split('\n').Last();
        }

        public void Dispose()
        {
            // Stops the stack after the last test of the collection.
            Run("stop");
        }

        /// <summary>
        /// Reads .run/&lt;name&gt;.log whole; for example, Log("smtp") gives the SMTP server's log.
        /// </summary>
        public string Log(string name) => File.ReadAllText(Path.Combine(Root, ".run", name + ".log"));

        private static string Run(string arg)
        {
            var p = Process.Start(new ProcessStartInfo("bash", "start.sh " + arg) { WorkingDirectory = Root, UseShellExecute = false, RedirectStandardOutput = true });
            // All output is read before waiting, so a full pipe cannot stall the script. A nonzero
            // exit then throws with that output.
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            if (p.ExitCode != 0) throw new Exception("start.sh " + arg + " failed: " + output);
            return output;
        }

        private static string FindRoot()
        {
            // The root is the first folder, climbing up from the binaries, that holds
            // Backend.csproj.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Backend.csproj"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }

    /// <summary>
    /// Every test class in the "stack" collection shares one Stack, and xUnit runs those classes
    /// one after another.
    /// </summary>
    [CollectionDefinition("stack")]
    public class StackCollection : ICollectionFixture<Stack> { }

    /// <summary>
    /// A browser of the site: keeps its cookies, posts forms as the front end does.
    /// </summary>
    public sealed class Client
    {
        /// <summary>
        /// Shared by every request, so the session cookie from SignIn goes with later calls.
        /// </summary>
        public readonly CookieContainer Cookies = new CookieContainer();
        private readonly string url;

        public Client(Stack stack) { url = stack.Url; }

        /// <summary>
        /// Handlers take and give text as UTF-8 base64. Unb64 takes object because parsed json
        /// values come back as object.
        /// </summary>
        public static string B64(string s) => Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        public static string Unb64(object s) => Encoding.UTF8.GetString(Convert.FromBase64String((string)s));

        public string Send(string path, string form = null)
        {
            // The path may start with '/' or not, since url already ends with one.
            var req = (HttpWebRequest)WebRequest.Create(url + path.TrimStart('/'));
            req.CookieContainer = Cookies;
            // Redirects are not followed, so tests can see the 302 and its Location.
            req.AllowAutoRedirect = false;
            if (form != null)
            {
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                byte[] body = Encoding.UTF8.GetBytes(form);
                using (var s = req.GetRequestStream()) s.Write(body, 0, body.Length);
            }
            HttpWebResponse res;
            try { res = (HttpWebResponse)req.GetResponse(); }
            catch (WebException e) when (e.Response != null) { res = (HttpWebResponse)e.Response; }
            LastStatus = (int)res.StatusCode;
            LastLocation = res.Headers["Location"];
            using (res) using (var r = new StreamReader(res.GetResponseStream())) return r.ReadToEnd();
        }

        public int LastStatus;
        public string LastLocation;

        /// <summary>Posts the fields (name, value, name, value...) and parses the json answer.</summary>
        public Dictionary<string, object> Post(string path, params string[] fields)
        {
            var form = new StringBuilder();
            for (int i = 0; i < fields.Length; i += 2)
                form.Append(i > 0 ? "&" : "").Append(fields[i]).Append('=').Append(Uri.EscapeDataString(fields[i + 1] ?? ""));
            string text = Send(path, form.ToString());
            // A non-json answer throws, with the path and the text in the message.
            try { return new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(text); }
            catch (Exception) { throw new Exception("not json from " + path + ": " + text); }
        }

        /// <summary>Writes a module's settings through stCfgs: records name␟isSecure␟value.</summary>
        public Dictionary<string, object> SetSettings(string module, IEnumerable<string> records) =>
            Post("/modules/stCfgs.aspx", "mod", module, "lst", B64(string.Join("\u001e", records)));

        /// <summary>
        /// The defaults are the administrator's. The password is ciphered with qCipherEnc, as the
        /// front end sends it.
        /// </summary>
        public Dictionary<string, object> SignIn(string mail = "admin@galterex.local", string pwd = "Admin123!") =>
            Post("/security/stSssn.aspx", "eml", B64(mail), "pwd", AppEngine.Lib.Crypto.qCipherEnc(pwd), "rmb", "false");
    }
}
