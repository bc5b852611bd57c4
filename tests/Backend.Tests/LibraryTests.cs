/*
 * Unit checks of the shared library that run without the web stack: JSON output, encryption and
 * Base64, holidays and hour formatting, address cleanup, HTML and script helpers, URL parameter
 * removal, the cache under threads, hashes, and the log file layout that the log viewer parses.
 * Most tests pin exact output strings, so any change in spacing or escaping shows up here. The URL
 * test runs in its own AppDomain, and the log test redirects Log.LogPath and puts it back
 * afterwards.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Web;
using AppEngine.Lib;
using AppEngine.Web;
using AppEngine.Web.HTML;
using Xunit;

namespace Backend.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void JsonErrorCarriesResultAndKeysAreOptional()
        {
            // AddError turns the newline into a space and stores the code under result. By default
            // it also appends __keys, listing the keys in insertion order.
            Assert.Equal("{ \"result\":1001, \"error\":\"no user\", \"__keys\":[\"result\",\"error\"]}", new json().AddError("no\nuser", 1001).ToString());
            Assert.DoesNotContain("__keys", new json(false).Add("a", 1).ToString());
            Assert.Equal("{ \"s\":\"a b+\\\"\"}", new json(false).Add("s", "a b+\"").ToString());
        }

        [Fact]
        public void CryptoRoundTripsInBothForms()
        {
            string secret = "Clave con ñ y espacios";
            Assert.NotEqual(secret, secret.Encrypt());
            Assert.Equal(secret, secret.Encrypt().Decrypt());
            Assert.Equal(secret, Crypto.Decrypt(Crypto.Encrypt(secret)));
            Assert.Equal("YWRtaW5AeC5jbw==", "admin@x.co".Base64Encode());
            Assert.Equal("admin@x.co", Crypto.Base64Decode("YWRtaW5AeC5jbw=="));
            string cipher = Crypto.qCipherEnc("Admin123!");
            Assert.Equal("Admin123!", Crypto.qCipherDec(cipher));
            // Two encryptions of the same text with the same key differ, yet each one decrypts
            // with that key, so every call adds something random to its output.
            string once = Crypto.SecureEncrypt(secret, "k"), again = Crypto.SecureEncrypt(secret, "k");
            Assert.NotEqual(once, again);
            Assert.Equal(secret, Crypto.SecureDecrypt(again, "k"));
        }

        [Fact]
        public void DatesHoursAndAddresses()
        {
            Assert.True(AppEngine.Date.Holidays.IsHoliday(new DateTime(2024, 2, 12), new CultureInfo("es-EC")));
            Assert.True(AppEngine.Date.Holidays.IsHoliday(new DateTime(2024, 2, 13), new CultureInfo("es-EC")));
            Assert.True(AppEngine.Date.Holidays.IsHoliday(new DateTime(2024, 1, 1), new CultureInfo("es")));
            // 750 minutes is 12 hours 30 minutes, and with true the result is written in 12-hour
            // form with a lowercase suffix.
            Assert.Equal("12:30pm", AppEngine.Date.Tools.GetHourFormmatted(750, true));
            // The word is abbreviated to URB, the article is lowercased and the accent is dropped.
            Assert.Equal("URB los Alamos", Text.FixHomeAddress("Urbanización Los Álamos"));
        }

        [Fact]
        public void WebHelpersQuoteAndCutExactly()
        {
            Assert.Contains("\"2024/03/05 14:07:09\"", Render.div().Data("d", new DateTime(2024, 3, 5, 14, 7, 9)).ToString());
            Assert.Equal("{ \"l\":[\"a\\\"b\",\"c\\\\\"]}", new json(false).Add("l", new[] { "a\"b", "c\\" }).ToString());
            // Strings are single-quoted with the apostrophe escaped, an empty string becomes '',
            // and numbers stay bare.
            Assert.Equal("f('it\\'s','',1);", jscript.getFunctionCall("f", "it's", "", 1));
            Assert.Equal("x", new xNode("<!-- c --><a><b>x</b></a>").Child("b").InnerText);
            // An HttpRequest starts Mono's web configuration, which hides the test's connection string: in a domain of its own.
            AppDomain domain = AppDomain.CreateDomain("url", null, AppDomain.CurrentDomain.SetupInformation);
            // DoCallBack runs CutUrls inside the new domain, and its strings come back through
            // that domain's data slots.
            domain.DoCallBack(CutUrls);
            // Only the parameter named close is removed; x=enclose, which merely contains the
            // name, stays, and likewise id=a-b goes while myid is kept.
            Assert.Equal("/p.aspx?x=enclose&y=1", domain.GetData("param"));
            Assert.Equal("/p.aspx?myid=5", domain.GetData("pair"));
            AppDomain.Unload(domain);
        }

        /// <summary>
        /// This method is static, so the callback carries no test instance across the domain
        /// boundary.
        /// </summary>
        static void CutUrls()
        {
            AppDomain.CurrentDomain.SetData("param", URLParams.ClearParam(new HttpRequest("p.aspx", "http://h/p.aspx", "close&x=enclose&y=1"), "close"));
            AppDomain.CurrentDomain.SetData("pair", URLParams.ClearNameValue(new HttpRequest("p.aspx", "http://h/p.aspx", "id=a-b&myid=5"), "id"));
        }

        class Cached { }

        [Fact]
        public void SharedStateHoldsUnderThreads()
        {
            int made = 0, wrong = 0;
            // The factory counts its calls and sleeps 100 ms, so the other threads ask for the
            // object while the first build is still running.
            CacheManager.RegisterType(typeof(Cached), id => { Interlocked.Increment(ref made); Thread.Sleep(100); return new Cached(); });
            var threads = Enumerable.Range(0, 4).Select(t => new Thread(() =>
            {
                // Any exception counts as wrong, so a failure shows up in the assertions instead
                // of ending the thread unhandled.
                try
                {
                    // Four threads request id 1 at once, and the factory must run only once.
                    CacheManager.Get<Cached>(1);
                    for (int i = 0; i < 5000; i++)
                        if (jscript.getFunctionCall("f", t, i) != "f(" + t + "," + i + ");") Interlocked.Increment(ref wrong);
                }
                catch { Interlocked.Increment(ref wrong); }
            })).ToList();
            threads.ForEach(t => t.Start());
            threads.ForEach(t => t.Join());
            Assert.Equal(1, made);
            Assert.Equal(0, wrong);
        }

        [Fact]
        public void HashesDependOnEveryArgumentAndSession()
        {
            Assert.Equal(Tools.Text.GetDefaultHash(7, 3), Tools.Text.GetDefaultHash(7, 3));
            Assert.NotEqual(Tools.Text.GetDefaultHash(7, 3), Tools.Text.GetDefaultHash(8, 3));
            Assert.NotEqual(Tools.Text.GetGenericHash(1, 2), Tools.Text.GetGenericHash(2, 1));
            Assert.Equal(Tools.Text.GetGenericHash(1, null, 2), Tools.Text.GetGenericHash(1, 2));
        }

        [Fact]
        public void RenderWritesNestedTags()
        {
            string html = Render.div(Render.a(Render.img("im/l.jpg")).href("/"), Render.span("x").Class("c"), Render.space(), Render.PlainText(5)).ID("lgn").ToString();
            // The expected string fixes each tag's exact spacing, the self-closing img, and &nbsp;
            // for space().
            Assert.Equal("<div id=\"lgn\" ><a href=\"/\" ><img src=\"im/l.jpg\"  /></a><span class=\"c\">x</span>&nbsp;5</div>", html);
            Assert.Contains("type=\"hidden\"", Render.hidden("v", "hSsn").ToString());
        }

        [Fact]
        public void LogWritesTheLinesTheViewerReads()
        {
            // Each run gets a fresh folder, which does not exist yet, so writing the log must
            // create it.
            string path = Path.Combine(Path.GetTempPath(), "logtest" + Guid.NewGuid().ToString("N"), "Log.txt");
            Log.LogPath = path;
            Log.RegisterEvent("plain [event]\nsecond line", Log.RegisterEventType.WARN);
            Log.GetLog("page.aspx", "save failed").AddEnd("IP", "1.2.3.4").AddInfo("ID", 4).AddException(new InvalidOperationException("boom")).WriteLog(false);
            Log.LogPath = null;
            string[] lines = File.ReadAllLines(path);
            // The viewer relies on this layout: date, tab, type, then the message in brackets.
            // Brackets inside the message are turned into parentheses and the newline into a
            // space.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\tWarn .*\[plain \(event\) second line\]$", lines[0]);
            // An entry with details opens a brace and lists Source first, then the added info and
            // the exception. The AddEnd item comes last, and the brace closes on its own line.
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\tError .*\[save failed\] \{$", lines[1]);
            Assert.Equal("Source: page.aspx", lines[2].Trim());
            Assert.Equal("ID: 4", lines[3].Trim());
            Assert.Equal("Exception: InvalidOperationException: boom", lines[4].Trim());
            Assert.Equal("IP: 1.2.3.4", lines[lines.Length - 2].Trim());
            Assert.Equal("}", lines[lines.Length - 1]);
        }
    }
}
