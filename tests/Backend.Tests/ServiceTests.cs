using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web.Script.Serialization;
using ConsultaFasecolda;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using Xunit;
using static AppEngine.Data.QueryBuilder;

namespace Backend.Tests
{
    /// <summary>
    /// The ConsultaFasecolda service (029): a scheduled run against the Fasecolda stand-in, the purge of staged
    /// rows and the ParameterInfo date rules.
    /// </summary>
    [Collection("stack")]
    public class ServiceTests
    {
        private const string Module = "FasecoldaScheduler";
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly Stack stack;
        public ServiceTests(Stack stack) { this.stack = stack; }

        /// <summary>Writes FasecoldaScheduler settings through stCfgs: records name␟isSecure␟value.</summary>
        private static void Settings(Client c, params string[] records) =>
            Assert.Equal(0, c.Post("/modules/stCfgs.aspx", "mod", Module, "lst", Client.B64(string.Join("\u001e", records)))["result"]);
        private static string R(string name, object value, bool secure = false) => name + "\u001f" + (secure ? "true" : "false") + "\u001f" + value;

        private Client Admin()
        {
            var c = new Client(stack);
            c.SignIn();
            return c;
        }

        /// <summary>The query dates FasecoldaInfo sets from a schedule's ParameterInfo, as written and as dates.</summary>
        private static string[] Written(string parm)
        {
            var info = new FasecoldaInfo(new TFasecoldaSchedule { _ParameterInfo = parm }, null);
            return new[] { "start_date", "end_date", "date_format" }.Select(f => (string)typeof(FasecoldaInfo).GetField(f, Private).GetValue(info)).ToArray();
        }

        private static DateTime[] Dates(string parm)
        {
            var w = Written(parm);
            return new[] { w[0], w[1] }.Select(d => DateTime.ParseExact(d, w[2], CultureInfo.InvariantCulture)).ToArray();
        }

        [Theory]
        [InlineData("TODAY", 0, 0)]
        [InlineData("YESTERDAY", -1, -1)]
        [InlineData("lastweek", -7, -1)]
        [InlineData("LASTMONTH", -30, -1)]
        [InlineData("START:-5;END:-2", -5, -2)]
        [InlineData("otro", 0, 0)]
        public void ParameterInfoGivesDaysFromToday(string parm, int start, int end)
        {
            Assert.Equal(new[] { DateTime.Today.AddDays(start), DateTime.Today.AddDays(end) }, Dates(parm));
        }

        [Fact]
        public void PastMonthIsThePreviousCalendarMonthAndWrittenDatesStand()
        {
            var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            Assert.Equal(new[] { first.AddMonths(-1), first.AddDays(-1) }, Dates("PASTMONTH"));
            Assert.Equal(new[] { "01/05/2024", "01/20/2024" }, Written("START:01/05/2024|END:01/20/2024").Take(2));
        }

        [Fact]
        public void ThePurgeDeletesStagedRowsOlderThanMaxMonthsOnceADay()
        {
            Settings(Admin(), R("fasecolda_sched_maxmonths", 2), R("LastDataDelete", 0));
            string group = "purga" + Guid.NewGuid().ToString("N").Substring(0, 16);
            Func<DateTime, int> stage = created =>
            {
                var g = new TFasecoldaCambiosGuia { _RowGroup = group, _DCreated = created };
                g.Save();
                new TFasecoldaCambiosGuiaModelo { _ID_FasecoldaCambiosGuia = g._ID, _RowGroup = group, _DCreated = created }.Save();
                return g._ID;
            };
            DateTime cutoff = DateTime.UtcNow.AddMonths(-2);
            stage(cutoff.AddDays(-2));
            int kept = stage(cutoff.AddDays(2));
            MethodInfo purge = typeof(Service).GetMethod("ClearPreviousData", Private);

            purge.Invoke(new Service(), null);
            Assert.Equal(new[] { kept }, TFasecoldaCambiosGuia.GetList(group).Select(g => g._ID));
            Assert.Equal(new[] { kept }, TFasecoldaCambiosGuiaModelo.GetList(group).Select(m => m._ID_FasecoldaCambiosGuia));

            int later = stage(cutoff.AddDays(-2));
            purge.Invoke(new Service(), null);
            Assert.Equal(new[] { kept, later }, TFasecoldaCambiosGuia.GetList(group).Select(g => g._ID).OrderBy(i => i));
        }

        [Fact]
        public void AScheduledRunStagesEveryPageOfItsRange()
        {
            var c = Admin();
            string fasecolda = "http://127.0.0.1:" + (new Uri(stack.Url).Port + 2);
            Settings(c, R("fasecolda_sched_urldomain", fasecolda), R("fasecolda_sched_urlconsultas", "/api/guia/cambios"),
                R("fasecolda_sched_urltoken", fasecolda + "/token"), R("fasecolda_sched_grantype", "password"),
                R("fasecolda_sched_username", "galterex", true), R("fasecolda_sched_password", "Fasecolda.2026", true),
                R("fasecolda_sched_pagesize", 2), R("fasecolda_sched_dateranges", 3), R("fasecolda_sched_getdata_retries", 1));

            // The service looks at its schedules every 10 s: the schedule's minute is the one 25 s from now.
            DateTime at = DateTime.Now.AddSeconds(25);
            int minute = at.Hour * 60 + at.Minute;
            var saved = c.Post("/fasecolda/svSched.aspx", "days", (1 << (6 - (int)at.DayOfWeek)).ToString(), "sttm", minute.ToString(),
                "stdt", at.Date.AddDays(-1).Ticks.ToString(), "endt", at.Date.AddDays(2).Ticks.ToString(), "indf", "false",
                "parm", Client.B64("LASTWEEK"), "desc", Client.B64("Servicio"), "clrd", "false");
            int id = (int)saved["id"];
            Assert.Equal(0, c.Post("/fasecolda/stSchedEnb.aspx", "sids", Client.B64(id.ToString()), "hash", Client.B64((string)saved["hash"]), "stte", "true")["result"]);

            // LASTWEEK: the stand-in's vehicles changed 1 to 7 days ago, in 3 ranges of 3 days and pages of 2.
            var data = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(Stack.Root, "stubs/Fasecolda/fasecolda.json")));
            var expected = ((ArrayList)data["vehicles"]).Cast<Dictionary<string, object>>().Where(v => (int)v["dias"] >= 1 && (int)v["dias"] <= 7)
                .ToDictionary(v => (int)v["id"], v => ((ArrayList)v["modelos"]).Count);

            var start = new ProcessStartInfo("bash", "-c \"exec mono service/bin/ConsultaFasecolda.exe -c > .run/service.log 2>&1\"") { WorkingDirectory = Stack.Root, UseShellExecute = false };
            start.EnvironmentVariables["TZDIR"] = Path.Combine(Stack.Root, ".run/tz");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["LD_LIBRARY_PATH"] = Path.Combine(Stack.Root, "stubs/Oracle");
            start.EnvironmentVariables["ORACLE_STUB_DATA"] = Path.Combine(Stack.Root, ".run/oracle");
            TFasecoldaCambiosGuia[] guides = new TFasecoldaCambiosGuia[0];
            TFasecoldaCambiosGuiaModelo[] models = new TFasecoldaCambiosGuiaModelo[0];
            using (var service = Process.Start(start))
            {
                try
                {
                    for (DateTime until = DateTime.Now.AddSeconds(90); models.Length < expected.Values.Sum() && DateTime.Now < until; )
                    {
                        Thread.Sleep(2000);
                        var mine = TableFasecoldaCambiosGuia.TableInformation.Query().AND(TableFasecoldaCambiosGuia.Fields.ID_FasecoldaSchedule, Operators.Equal, id).GetDataTable();
                        if (mine.Rows.Count == 0) continue;
                        string group = (string)mine.Rows[0]["RowGroup"];
                        guides = TFasecoldaCambiosGuia.GetList(group);
                        models = TFasecoldaCambiosGuiaModelo.GetList(group);
                    }
                }
                finally
                {
                    service.Kill();
                    service.WaitForExit();
                }
            }

            Assert.All(guides, g => Assert.Equal(id, g._ID_FasecoldaSchedule));
            Assert.Equal(expected.Keys.OrderBy(k => k), guides.Select(g => g._Field_id).OrderBy(k => k));
            Assert.All(guides, g => Assert.Equal(expected[g._Field_id], models.Count(m => m._ID_FasecoldaCambiosGuia == g._ID)));
            DateTime last = new TFasecoldaSchedule(id).LastExecution();
            Assert.Equal(at.Date, last.Date);
            Assert.Equal(minute, last.Hour * 60 + last.Minute);
        }
    }
}
