/*
 * Checks the log viewer handler asyncmp.aspx against real log files. The cases are an error a
 * handler writes when it fails to send mail, a hand-written file with request and response blocks,
 * and names that must not be read. Entries come back as dictionaries whose texts are
 * Base64-encoded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Galterex.Process.Data;
using Xunit;

namespace Backend.Tests
{
    [Collection("stack")]
    public class LogViewerTests
    {
        private readonly Stack stack;
        public LogViewerTests(Stack stack) { this.stack = stack; }

        [Fact]
        public void TheViewerListsTheErrorAHandlerLogged()
        {
            // A user whose mail has no @ makes the reset-link handler fail to send and log the
            // error.
            new TAppUser { _DCreated = DateTime.UtcNow, _UserName = "Log", _Mail = "log sin arroba", _Pwd = "", _Tip = "", _IsEnabled = true, _LastLogin = DateTime.UtcNow, _Description = "" }.Save();
            var c = new Client(stack);
            Assert.Equal(1004, c.Post("/security/sndRstrLnk.aspx", "eml", Client.B64("log sin arroba"))["result"]);

            c.SignIn();
            var js = c.Post("/logs/asyncmp.aspx");
            Assert.Equal(0, js["result"]);
            // Without a log name the viewer opens today's file, named from the UTC date.
            Assert.Equal("Log" + DateTime.UtcNow.ToString("yyyyMMdd") + ".txt", js["log"]);
            // Last is used because earlier runs on the same day may have logged the same message.
            var entry = ((ArrayList)js["list"]).Cast<Dictionary<string, object>>().Last(e => Client.Unb64(e["message"]) == "No fue posible enviar el correo");
            Assert.Equal("Error", entry["type"]);
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", (string)entry["date"]);
            var details = ((ArrayList)entry["details"]).Cast<string>().Select(Client.Unb64).ToList();
            Assert.Contains("Source: Tools.Mail.SendMail()", details);
            Assert.Contains("To: log sin arroba", details);
        }

        [Fact]
        public void DataBlocksAreListedByTheirNames()
        {
            string name = "LogBloques" + Guid.NewGuid().ToString("N");
            string file = System.IO.Path.Combine(Stack.Root, "site", "Logs", name + ".txt");
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            // The file holds a header line, a request block, and a response block whose start
            // marker lacks the closing dashes.
            System.IO.File.WriteAllText(file, "2026-03-04 05:06:07\tInformation Tokenizer [Llamada]\n-- Start Request --\n<GetToken/>\n-- End Request --\n"
                + "-- Start Response\n<GetTokenResult/>\n-- End Response\n");
            var c = new Client(stack);
            c.SignIn();
            var list = ((ArrayList)c.Post("/logs/asyncmp.aspx", "log", Client.B64(name))["list"]).Cast<Dictionary<string, object>>().ToList();
            // The file is deleted before the assertions, so a failure does not leave it behind.
            System.IO.File.Delete(file);
            // Item 0 is the header line, and the blocks follow as items 1 and 2, each with its
            // name and its lines in Base64.
            Assert.Equal("Request", ((Dictionary<string, object>)list[1]["request"])["name"]);
            Assert.Equal("<GetToken/>", Client.Unb64(((ArrayList)((Dictionary<string, object>)list[1]["request"])["list"])[0]));
            Assert.Equal("Response", ((Dictionary<string, object>)list[2]["response"])["name"]);
        }

        [Fact]
        public void ANameOutsideTheLogsFolderAnswersEmpty()
        {
            var c = new Client(stack);
            c.SignIn();
            // A name that climbs out of the Logs folder still answers 0, but with no list.
            var js = c.Post("/logs/asyncmp.aspx", "log", Client.B64("../web.config"));
            Assert.Equal(0, js["result"]);
            Assert.False(js.ContainsKey("list"));
            // The same holds for a log file that does not exist.
            Assert.False(c.Post("/logs/asyncmp.aspx", "log", Client.B64("Log19990101")).ContainsKey("list"));
        }
    }
}
