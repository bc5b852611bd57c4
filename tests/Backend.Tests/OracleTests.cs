/*
 * Runs the handlers that query an Oracle database, using a signed-in administrator whose module
 * settings point at a local Oracle listener. Osiris writes the connection settings under a prefix,
 * with user and password flagged secure, and returns the client. Row packs name and value pairs
 * into the Base64 record format the save handler reads. The tests cover connection checks, saving
 * and counting by consecutive, refusals at each stage, a wrong password, and two report ranges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The jobs that query Oracle "Osiris" (the stand-in stubs/Oracle, service OSIRIS).</summary>
    [Collection("stack")]
    public class OracleTests
    {
        private readonly Stack stack;
        public OracleTests(Stack stack) { this.stack = stack; }

        /// <summary>Signs in and points the module's Osiris settings (names prefixed by pre) at the stand-in.</summary>
        private Client Osiris(string mod, string pre = "osiris_", string user = "OSIRIS", string pwd = "osiris", params string[] more)
        {
            var c = new Client(stack);
            c.SignIn();
            // Host, service id and port go plain, user and password are flagged secure, and any
            // extra entries are appended unchanged.
            var cfg = new[] { pre + "host\u001ffalse\u001f127.0.0.1", pre + "ssid\u001ffalse\u001fOSIRIS", pre + "port\u001ffalse\u001f1521",
                pre + "user\u001ftrue\u001f" + user, pre + "pwd\u001ftrue\u001f" + pwd }.Concat(more);
            Assert.Equal(0, c.SetSettings(mod, cfg)["result"]);
            return c;
        }

        private static string Row(params string[] fields) =>
            Client.B64(string.Join("\u001e", Enumerable.Range(0, fields.Length / 2).Select(i => fields[2 * i] + "\u001f" + fields[2 * i + 1])));

        [Fact]
        public void PreliquidationConnectionCheckReachesOsiris()
        {
            var js = Osiris("CreateSOATPayments").Post("/preliquidacion/chkConn.aspx");
            Assert.Equal(true, js["connected"]);
            Assert.Equal("", js["error"]);
            Assert.Equal("OSIRIS", js["ssid"]);
        }

        [Fact]
        public void SavedPreliquidationIsCountedByItsConsecutive()
        {
            var c = Osiris("CreateSOATPayments");
            // A random consecutive of nine or more digits avoids rows saved by earlier runs, so
            // the count starts at 0.
            string cons = new Random().Next(100000000, int.MaxValue).ToString();
            Assert.Equal(0, c.Post("/preliquidacion/chkCntv.aspx", "val", cons)["value"]);
            // O'Brien checks that the apostrophe reaches Oracle escaped.
            var saved = c.Post("/preliquidacion/save.aspx", "nfo", Row("PARALIQUIDAR", "1", "FECHAPAGO", "2024-05-02", "VALNETO", "1500.50",
                "COMENTARIO", "O'Brien", "CONSECUTIVO", cons));
            Assert.Equal(0, saved["result"]);
            var count = c.Post("/preliquidacion/chkCntv.aspx", "val", cons);
            Assert.Equal(0, count["result"]);
            Assert.Equal(1, count["value"]);
        }

        [Fact]
        public void SaveRefusesMissingDataBadDatesAndValuesOracleRejects()
        {
            var c = Osiris("CreateSOATPayments");
            Assert.Equal(1001, c.Post("/preliquidacion/save.aspx")["result"]);
            // Month 13 fails the handler's date parsing, which answers 1002 with a description
            // that names the field.
            var date = c.Post("/preliquidacion/save.aspx", "nfo", Row("FECHAPAGO", "2024-13-40"));
            Assert.Equal(1002, date["result"]);
            Assert.Contains("FECHAPAGO", Client.Unb64(date["description"]));
            // abc passes the handler, but Oracle rejects it as an invalid number, and its message
            // comes back with 1003.
            var query = c.Post("/preliquidacion/save.aspx", "nfo", Row("VALNETO", "abc"));
            Assert.Equal(1003, query["result"]);
            Assert.StartsWith("ORA-01722", Client.Unb64(query["description"]));
        }

        [Fact]
        public void AFailedConnectionAnswers1004()
        {
            // A wrong password fails the Oracle login (ORA-01017), which the handler answers with
            // 1004.
            var c = Osiris("CreateSOATPayments", pwd: "wrong");
            var js = c.Post("/preliquidacion/chkCntv.aspx", "val", "1");
            Assert.Equal(1004, js["result"]);
            Assert.Contains("ORA-01017", Client.Unb64(js["description"]));
        }

        [Fact]
        public void SchedulerConnectionCheckCountsItsTable()
        {
            // The scheduler module uses its own prefix and account, plus a table setting that is
            // echoed in the answer.
            var js = Osiris("FasecoldaScheduler", "fasecolda_sched_osiris_", "FASECOLDA", "fasecolda",
                "fasecolda_sched_osiris_table\u001ffalse\u001fOSIRIS.REPORTEPRO").Post("/fasecolda/chkConnSched.aspx");
            Assert.Equal(true, js["connected"]);
            Assert.Equal("OSIRIS.REPORTEPRO", js["table"]);
        }

        [Fact]
        public void AdresPolicyReportIsBuiltForARange()
        {
            // Only the result code is checked for the reports.
            Assert.Equal(0, Osiris("SOATLawReports").Post("/adres/gtAdresPol.aspx", "std", "2024-01-01", "end", "2024-12-31")["result"]);
        }

        [Fact]
        public void AdresClaimsReportRunsForARange()
        {
            Assert.Equal(0, Osiris("SOATLawReports").Post("/adres/gtAdresSin.aspx", "std", "2024-01-01", "end", "2024-12-31")["result"]);
        }
    }
}
