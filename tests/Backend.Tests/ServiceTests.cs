/*
 * Tests the scheduler service in four ways: how ParameterInfo becomes query dates, the purge of
 * staged rows, a full run of the service process, and runs of FasecoldaInfo against a local API
 * that denies its second page. The in-process tests reach private members by reflection and set
 * settings through TAppConfiguration, whose cache the code under test reads. The process test
 * writes settings through the site, starts the built service under mono and polls the staged
 * tables until the expected rows appear.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Newtonsoft.Json.Linq;
using System.Text;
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
    /// The ConsultaFasecolda service (src/ConsultaFasecolda): a scheduled run against the Fasecolda stand-in, the purge of staged
    /// rows and the ParameterInfo date rules.
    /// </summary>
    [Collection("stack")]
    public class ServiceTests
    {
        /// <summary>
        /// Settings module that every setting here is written under.
        /// </summary>
        private const string Module = "FasecoldaScheduler";
        /// <summary>
        /// Binding flags for the private instance members reached by reflection.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private readonly Stack stack;
        public ServiceTests(Stack stack) { this.stack = stack; }

        /// <summary>Writes FasecoldaScheduler settings through stCfgs: records name␟isSecure␟value.</summary>
        internal static void Settings(Client c, params string[] records) =>
            Assert.Equal(0, c.SetSettings(Module, records)["result"]);
        /// <summary>
        /// Builds one settings record of name, secure flag and value joined by U+001F. For example,
        /// R("x", 2) gives x␟false␟2.
        /// </summary>
        internal static string R(string name, object value, bool secure = false) => name + "\u001f" + (secure ? "true" : "false") + "\u001f" + value;

        /// <summary>
        /// A client signed in as the default administrator.
        /// </summary>
        internal static Client Admin(Stack stack)
        {
            var c = new Client(stack);
            c.SignIn();
            return c;
        }

        /// <summary>
        /// Runs the service with the environment start.sh sets; its output is kept in .run/service.log and answered.
        /// With done, it is asked every 2 s (90 s at most); else the process has 60 s to end. It is killed in any case.
        /// </summary>
        internal static string Service(string args, Func<bool> done = null)
        {
            // Runs the built service under mono from the repository root, with stdout redirected.
            // The variables below point it at time-zone data under .run and at libraries and data
            // under stubs and .run.
            var start = new ProcessStartInfo("mono", "service/bin/ConsultaFasecolda.exe " + args) { WorkingDirectory = Stack.Root, UseShellExecute = false, RedirectStandardOutput = true };
            start.EnvironmentVariables["TZDIR"] = Path.Combine(Stack.Root, ".run/tz");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            start.EnvironmentVariables["LD_LIBRARY_PATH"] = Path.Combine(Stack.Root, "stubs/Oracle");
            start.EnvironmentVariables["ORACLE_STUB_DATA"] = Path.Combine(Stack.Root, ".run/oracle");
            var output = new StringBuilder();
            using (var service = Process.Start(start))
            {
                // Lines arrive on another thread, so the builder is locked. The end of the stream
                // gives a null Data, which adds an empty line.
                service.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                service.BeginOutputReadLine();
                try
                {
                    // Without done, this waits up to 60 s for the process to exit. With done, it
                    // polls every 2 s until done answers true or 90 s pass. Either way, the
                    // finally block kills a process still alive.
                    if (done == null) service.WaitForExit(60000);
                    else for (DateTime until = DateTime.Now.AddSeconds(90); !done() && DateTime.Now < until; ) Thread.Sleep(2000);
                }
                finally
                {
                    if (!service.HasExited) service.Kill();
                    // The untimed wait also lets the redirected output finish arriving before it
                    // is read.
                    service.WaitForExit();
                }
            }
            File.WriteAllText(Path.Combine(Stack.Root, ".run/service.log"), output.ToString());
            return output.ToString();
        }

        /// <summary>
        /// Points the service at the Fasecolda stand-in, then saves and enables a schedule of parm for the minute
        /// 25 s from now (the service looks at its schedules every 10 s). Answers its id.
        /// </summary>
        internal static int Schedule(Client c, Stack stack, string parm, bool clear, out DateTime at)
        {
            string fasecolda = "http://127.0.0.1:" + (new Uri(stack.Url).Port + 2);
            // Page size 2, 3 date ranges and 1 retry set how many requests a run makes. The
            // credentials are written as secure records.
            Settings(c, R("fasecolda_sched_urldomain", fasecolda), R("fasecolda_sched_urlconsultas", "/api/guia/cambios"),
                R("fasecolda_sched_urltoken", fasecolda + "/token"), R("fasecolda_sched_grantype", "password"),
                R("fasecolda_sched_username", "galterex", true), R("fasecolda_sched_password", "Fasecolda.2026", true),
                R("fasecolda_sched_pagesize", 2), R("fasecolda_sched_dateranges", 3), R("fasecolda_sched_getdata_retries", 1));
            // The run time is set 25 s ahead, and its date and minute go back out through at for
            // the checks on LastExecution.
            at = DateTime.Now.AddSeconds(25);
            // days sets one bit, 1 << (6 - DayOfWeek), so Sunday gives 64 and Saturday gives 1.
            // sttm is minutes since midnight, e.g. 14:05 gives 845. The date range spans from
            // yesterday to two days ahead.
            var saved = c.Post("/fasecolda/svSched.aspx", "days", (1 << (6 - (int)at.DayOfWeek)).ToString(), "sttm", (at.Hour * 60 + at.Minute).ToString(),
                "stdt", at.Date.AddDays(-1).Ticks.ToString(), "endt", at.Date.AddDays(2).Ticks.ToString(), "indf", "false",
                "parm", Client.B64(parm), "desc", Client.B64("Servicio"), "clrd", clear ? "true" : "false");
            // The parser gives the id back as an int.
            int id = (int)saved["id"];
            // A saved schedule starts disabled, so it is enabled here with its id and hash.
            Assert.Equal(0, c.Post("/fasecolda/stSchedEnb.aspx", "sids", Client.B64(id.ToString()), "hash", Client.B64((string)saved["hash"]), "stte", "true")["result"]);
            return id;
        }

        /// <summary>The RowGroup a schedule's run staged its rows under, or null.</summary>
        internal static string Group(int id)
        {
            // Any staged guide row of the schedule will do. The first row's RowGroup is taken as
            // the run's.
            var mine = TableFasecoldaCambiosGuia.TableInformation.Query().AND(TableFasecoldaCambiosGuia.Fields.ID_FasecoldaSchedule, Operators.Equal, id).GetDataTable();
            return mine.Rows.Count == 0 ? null : (string)mine.Rows[0]["RowGroup"];
        }

        /// <summary>The Fasecolda stand-in's vehicles (fasecolda.json) changed from to to days ago, by id.</summary>
        internal static Dictionary<int, Dictionary<string, object>> Vehicles(int from, int to)
        {
            // Reads the stub's data file directly, the same vehicles its API serves.
            var data = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(File.ReadAllText(Path.Combine(Stack.Root, "stubs/Fasecolda/fasecolda.json")));
            // Keeps the vehicles whose dias lies in [from, to], keyed by id. A repeated id would
            // make ToDictionary throw.
            return ((ArrayList)data["vehicles"]).Cast<Dictionary<string, object>>().Where(v => (int)v["dias"] >= from && (int)v["dias"] <= to).ToDictionary(v => (int)v["id"]);
        }

        /// <summary>The query dates FasecoldaInfo sets from a schedule's ParameterInfo, as written and as dates.</summary>
        private static string[] Written(string parm)
        {
            // The constructor alone fills the date fields, and a null service is enough for that.
            var info = new FasecoldaInfo(new TFasecoldaSchedule { _ParameterInfo = parm }, null);
            // Reads the three private string fields by name, in this order: start, end, format.
            return new[] { "start_date", "end_date", "date_format" }.Select(f => (string)typeof(FasecoldaInfo).GetField(f, Private).GetValue(info)).ToArray();
        }

        private static DateTime[] Dates(string parm)
        {
            var w = Written(parm);
            // Parses both dates with the written date_format under the invariant culture.
            return new[] { w[0], w[1] }.Select(d => DateTime.ParseExact(d, w[2], CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// Each case gives start and end as days from today. Words match in either case, and an
        /// unknown word such as otro falls back to today. Offsets are separated by ';'.
        /// </summary>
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
            // Explicit dates, separated by '|', are kept as written, in the format they were
            // given.
            Assert.Equal(new[] { "01/05/2024", "01/20/2024" }, Written("START:01/05/2024|END:01/20/2024").Take(2));
        }

        [Fact]
        public void ThePurgeDeletesStagedRowsOlderThanMaxMonthsOnceADay()
        {
            // Set in this process, whose settings cache the purge reads.
            TAppConfiguration.SetConfiguration(Module, "fasecolda_sched_maxmonths", 2);
            // A zero LastDataDelete makes the purge due now. The first purge records the day, so
            // the second call below deletes nothing.
            TAppConfiguration.SetConfiguration(Module, "LastDataDelete", 0L);
            // A unique group keeps this test's rows apart from other runs and from the service's
            // own groups.
            string group = "purga" + Guid.NewGuid().ToString("N").Substring(0, 16);
            // Stages one guide row and one model row under the group at the given creation time,
            // and answers the guide's id.
            Func<DateTime, int> stage = created =>
            {
                var g = new TFasecoldaCambiosGuia { _RowGroup = group, _DCreated = created };
                g.Save();
                new TFasecoldaCambiosGuiaModelo { _ID_FasecoldaCambiosGuia = g._ID, _RowGroup = group, _DCreated = created }.Save();
                return g._ID;
            };
            // Rows are staged two days on either side of the two-month cutoff: one to purge and
            // one to keep.
            DateTime cutoff = DateTime.UtcNow.AddMonths(-2);
            stage(cutoff.AddDays(-2));
            int kept = stage(cutoff.AddDays(2));
            MethodInfo purge = typeof(Service).GetMethod("ClearPreviousData", Private);

            purge.Invoke(new Service(), null);
            Assert.Equal(new[] { kept }, TFasecoldaCambiosGuia.GetList(group).Select(g => g._ID));
            Assert.Equal(new[] { kept }, TFasecoldaCambiosGuiaModelo.GetList(group).Select(m => m._ID_FasecoldaCambiosGuia));

            // An old row staged after the first purge survives the second purge, which runs on the
            // same day.
            int later = stage(cutoff.AddDays(-2));
            purge.Invoke(new Service(), null);
            Assert.Equal(new[] { kept, later }, TFasecoldaCambiosGuia.GetList(group).Select(g => g._ID).OrderBy(i => i));
        }

        [Fact]
        public void AScheduledRunStagesEveryPageOfItsRange()
        {
            // Schedules LASTWEEK without clearing, and keeps the planned time in at.
            int id = Schedule(Admin(stack), stack, "LASTWEEK", false, out DateTime at);
            int minute = at.Hour * 60 + at.Minute;

            // LASTWEEK: the stand-in's vehicles changed 1 to 7 days ago, in 3 ranges of 3 days and pages of 2.
            var expected = Vehicles(1, 7).ToDictionary(v => v.Key, v => ((ArrayList)v.Value["modelos"]).Count);
            // The poll below fills these, and the last values it read are the ones checked.
            TFasecoldaCambiosGuia[] guides = new TFasecoldaCambiosGuia[0];
            TFasecoldaCambiosGuiaModelo[] models = new TFasecoldaCambiosGuiaModelo[0];
            // The poll ends once at least as many model rows are staged as the expected vehicles
            // have models, or after 90 s.
            Service("-c", () =>
            {
                string group = Group(id);
                if (group == null) return false;
                guides = TFasecoldaCambiosGuia.GetList(group);
                models = TFasecoldaCambiosGuiaModelo.GetList(group);
                return models.Length >= expected.Values.Sum();
            });

            Assert.All(guides, g => Assert.Equal(id, g._ID_FasecoldaSchedule));
            // Ordered equality of the two id lists means each expected vehicle has exactly one
            // guide row.
            Assert.Equal(expected.Keys.OrderBy(k => k), guides.Select(g => g._Field_id).OrderBy(k => k));
            Assert.All(guides, g => Assert.Equal(expected[g._Field_id], models.Count(m => m._ID_FasecoldaCambiosGuia == g._ID)));
            // The schedule records the minute it ran at, and that must be the planned minute.
            DateTime last = new TFasecoldaSchedule(id).LastExecution();
            Assert.Equal(at.Date, last.Date);
            Assert.Equal(minute, last.Hour * 60 + last.Minute);
        }

        /// <summary>
        /// A Fasecolda API of the test's own on a free port: /token answers a token (TokenStatus 200) or a text body
        /// with TokenStatus; the changes' first page links to a second one that is always denied (counted in Denied).
        /// FasecoldaToken asks it for its tokens.
        /// </summary>
        private sealed class DenyingApi : IDisposable
        {
            /// <summary>
            /// The base URL, using the port the system picked.
            /// </summary>
            public readonly string Url;
            /// <summary>
            /// The test sets TokenStatus before any request. Denied is raised on the accept thread,
            /// hence the Interlocked increment.
            /// </summary>
            public int TokenStatus = 200, Denied;
            /// <summary>
            /// Port 0 lets the system choose a free port.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);

            public DenyingApi()
            {
                listener.Start();
                Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
                // FasecoldaToken reads its token URL once per process: it is pointed here.
                typeof(FasecoldaToken).GetProperty("Urltoken", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Url + "/token");
                // Serves one connection at a time on a background thread. Stop in Dispose makes
                // AcceptTcpClient throw, which ends the loop without an error.
                new Thread(() => { try { while (true) using (var client = listener.AcceptTcpClient()) Answer(client.GetStream()); } catch (Exception) { } }) { IsBackground = true }.Start();
            }

            private void Answer(NetworkStream stream)
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                // The second word of the request line is the path, e.g. /token or
                // /api/guia/cambios?PageNumber=2.
                string path = reader.ReadLine().Split(' ')[1], line;
                int length = 0;
                // Reads headers up to the blank line, noting Content-Length.
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                    if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(line.Substring(15).Trim());
                // The request body is read and dropped.
                reader.ReadBlock(new char[length], 0, length);
                // These defaults answer any other path: an empty page of items that links to page
                // 2.
                string status = "200 OK", type = "application/json", body = "{\"items\":[],\"nextPageLink\":\"/api/guia/cambios?PageNumber=2\"}";
                if (path.StartsWith("/token"))
                {
                    if (TokenStatus == 200) body = "{\"access_token\":\"t\",\"token_type\":\"bearer\",\"expires_in\":3600}";
                    else { status = TokenStatus + " Error"; type = "text/plain"; body = "down"; }
                }
                else if (path.Contains("PageNumber=2"))
                {
                    Interlocked.Increment(ref Denied);
                    status = "401 Unauthorized";
                    body = "{\"message\":\"Authorization has been denied for this request.\"}";
                }
                // Content-Length counts body characters. Every body here is ASCII, so that equals
                // the byte count.
                byte[] bytes = Encoding.UTF8.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                stream.Write(bytes, 0, bytes.Length);
            }

            public void Dispose() => listener.Stop();
        }

        [Fact]
        public void ATokenEndpointErrorWithATextBodyGivesNoToken()
        {
            // The token endpoint answers 500 with a plain-text body.
            using (new DenyingApi { TokenStatus = 500 })
            {
                // GetToken answers an empty string rather than throwing.
                Assert.Equal("", FasecoldaToken.GetToken(true));
            }
        }

        [Fact]
        public void ARunLoadsAPageWithoutRetriesAndStopsRetryingADeniedPage()
        {
            using (var api = new DenyingApi())
            {
                var service = new Service();
                // KeepRunning is set on the service the run is given before the run starts.
                typeof(Service).GetProperty("KeepRunning").SetValue(service, true);
                // With 0 and then 1 retries, the denied page must be asked for retries + 1 times.
                foreach (int retries in new[] { 0, 1 })
                {
                    // Set in this process, whose settings cache the run reads.
                    TAppConfiguration.SetConfiguration(Module, "fasecolda_sched_urldomain", api.Url);
                    TAppConfiguration.SetConfiguration(Module, "fasecolda_sched_urlconsultas", "/api/guia/cambios");
                    TAppConfiguration.SetConfiguration(Module, "fasecolda_sched_getdata_retries", retries);
                    // Reset for each pass, because one api serves both passes.
                    api.Denied = 0;
                    var info = new FasecoldaInfo(new TFasecoldaSchedule { _ParameterInfo = "TODAY" }, service);
                    // Runs on another task, so a run that keeps asking fails the test after 20 s
                    // instead of hanging it.
                    bool ended = System.Threading.Tasks.Task.Run(() => info.ProcessData()).Wait(20000);
                    typeof(Service).GetProperty("KeepRunning").SetValue(service, ended);
                    Assert.True(ended, "the run kept asking for the denied page");
                    // Only the first page loads, since page 2 is always denied.
                    Assert.Equal(1, info.PageLoaded);
                    Assert.Equal(retries + 1, api.Denied);
                }
            }
        }

        [Fact]
        public void AnItemWithoutModelsIsStagedAndTheNextItemToo()
        {
            // A unique group keeps these staged rows apart.
            string group = "sinmodelos" + Guid.NewGuid().ToString("N").Substring(0, 16);
            // Items as the stand-in builds them (its defaults and first vehicle), the first without valorModelo.
            var data = JObject.Parse(File.ReadAllText(Path.Combine(Stack.Root, "stubs/Fasecolda/fasecolda.json")));
            var items = new JArray();
            foreach (int id in new[] { 901, 902 })
            {
                // Each item is the stub's defaults with its first vehicle merged over them, after
                // which id, valor and modeloId are set.
                var item = (JObject)data["defaults"].DeepClone();
                item.Merge(data["vehicles"][0]);
                item["id"] = id;
                item["valor"] = 10.5;
                item["modeloId"] = 2020;
                // Only item 902 gets a valorModelo list, holding one model.
                if (id == 902) item["valorModelo"] = JArray.Parse("[{\"valorModeloId\": 90200, \"codigoId\": 902, \"modelo\": \"2020\", \"valor\": 10.5, \"estado\": \"Usado\", \"modeloId\": 2020, \"estadoId\": 1}]");
                items.Add(item);
            }
            var info = new FasecoldaInfo(new TFasecoldaSchedule { _ParameterInfo = "TODAY" }, null);
            // ProcessItems stages the items under group and answers 2020 here, the modeloId that
            // both items carry.
            int max = (int)typeof(FasecoldaInfo).GetMethod("ProcessItems", Private).Invoke(info, new object[] { items, group, DateTime.UtcNow });
            Assert.Equal(2020, max);
            Assert.Equal(new[] { 901, 902 }, TFasecoldaCambiosGuia.GetList(group).Select(g => g._Field_id).OrderBy(i => i));
            // A single model row: item 901 staged none, yet 901 was still staged and 902 after it.
            Assert.Single(TFasecoldaCambiosGuiaModelo.GetList(group));
        }

        [Fact]
        public void APausedServiceWaitsUntilItResumesAndAStopEndsIt()
        {
            var service = new Service();
            // A new Schedules object is taken as the sign that the service loop has run again.
            Func<object> schedules = () => typeof(Service).GetField("Schedules", Private).GetValue(service);
            Action<string> call = name => typeof(Service).GetMethod(name, Private).Invoke(service, null);
            // StartExecution returns while the loop runs on. The 1.5 s pause lets the loop start
            // before the pause.
            service.StartExecution();
            Thread.Sleep(1500);
            call("OnPause");
            Thread.Sleep(2000);
            object paused = schedules();
            Thread.Sleep(2000);
            // While paused, the same object is kept for a further 2 s.
            Assert.Same(paused, schedules());
            call("OnContinue");
            Thread.Sleep(2000);
            // After OnContinue, the loop runs again and the object changes.
            Assert.NotSame(paused, schedules());
            call("OnPause");
            Thread.Sleep(2000);
            paused = schedules();
            call("OnStop");
            Thread.Sleep(2000);
            // OnStop from the paused state also changes it, so a stop ends the pause wait.
            Assert.NotSame(paused, schedules());
        }
    }
}
