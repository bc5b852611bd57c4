using System;
using System.IO;
using System.Linq;
using Galterex.Process.Data;
using Xunit;
using static Backend.Tests.ServiceTests;

namespace Backend.Tests
{
    /// <summary>
    /// The ConsultaFasecolda service's push of staged rows into Osiris (the Oracle stand-in, service OSIRIS) and its
    /// Oracle switches. The Osiris table is read back through the service's own -t switch.
    /// </summary>
    [Collection("stack")]
    public class OsirisPushTests
    {
        private readonly Stack stack;
        public OsirisPushTests(Stack stack) { this.stack = stack; }

        /// <summary>Points FasecoldaScheduler's Osiris settings at the stand-in's table.</summary>
        private static void Osiris(Client c, string table, bool droptable) =>
            Settings(c, R("fasecolda_sched_osiris_host", "127.0.0.1"), R("fasecolda_sched_osiris_ssid", "OSIRIS"), R("fasecolda_sched_osiris_port", 1521),
                R("fasecolda_sched_osiris_user", "OSIRIS", true), R("fasecolda_sched_osiris_pwd", "osiris", true),
                R("fasecolda_sched_osiris_table", table), R("fasecolda_sched_clear_with_droptable", droptable));

        /// <summary>Stages vehicles (code, brand, a used model's year) under a new RowGroup and answers it.</summary>
        private static string Stage(params (string code, string brand, int year)[] vehicles)
        {
            string group = "osiris" + Guid.NewGuid().ToString("N").Substring(0, 16);
            foreach (var v in vehicles)
            {
                var g = new TFasecoldaCambiosGuia { _RowGroup = group, _DCreated = DateTime.UtcNow, _Field_codigo = v.code, _Field_homoloCodigo = v.code, _Field_marca = v.brand };
                g.Save();
                new TFasecoldaCambiosGuiaModelo { _ID_FasecoldaCambiosGuia = g._ID, _RowGroup = group, _DCreated = DateTime.UtcNow, _Model = v.year, _estado = "USADO", _valor = v.year * 10 }.Save();
            }
            return group;
        }

        /// <summary>The lines of a -t table (header first), its fields trimmed and joined by '|'.</summary>
        private static string[] Lines(string output) =>
            output.Split('\n').Where(l => l.Contains("|")).Select(l => string.Join("|", l.Split('|').Select(f => f.Trim())).TrimEnd('|')).ToArray();

        /// <summary>The table's codes, brands and 2020, 2021 values, by code, through -t.</summary>
        private static string[] Rows(string table) =>
            Lines(Service($"-t \"SELECT F_CODIGO, F_MARCA, F_2020, F_2021 FROM {table} ORDER BY F_CODIGO\"")).Skip(1).ToArray();

        [Fact]
        public void TheTableSwitchPrintsAQuerysRowsAndTpAlsoThePassword()
        {
            Osiris(Admin(stack), "DUAL", true);
            string table = Service("-t \"SELECT DUMMY, 'a b' AS TEXTO FROM DUAL\"");
            Assert.Equal(new[] { "DUMMY|TEXTO", "X|a b" }, Lines(table));
            Assert.DoesNotContain("osiris", table);
            Assert.Contains("Pwd: osiris", Service("-tp \"SELECT DUMMY FROM DUAL\""));
        }

        [Fact]
        public void PushingAStagedBatchClearsTheTableOrUpdatesItsRowsByCode()
        {
            var c = Admin(stack);
            Osiris(c, "GUIA_CARGUE", true);
            string first = Stage(("70000001", "MAZDA", 2020), ("70000002", "KIA", 2020));
            string second = Stage(("70000002", "RENAULT", 2021), ("70000003", "FIAT", 2021));

            // -pn creates a missing table (it lacks the year column), then updates the rows of its codes (a value it lacks
            // stays) and inserts the others.
            Service("-pn " + first);
            Service("-pn " + second);
            Assert.Equal(new[] { "70000001|MAZDA|20200", "70000002|RENAULT|20200|20210", "70000003|FIAT||20210" }, Rows("GUIA_CARGUE"));

            // Without clear_with_droptable, -pc deletes the rows.
            Osiris(c, "GUIA_CARGUE", false);
            Service("-pc " + second);
            Assert.Equal(new[] { "70000002|RENAULT||20210", "70000003|FIAT||20210" }, Rows("GUIA_CARGUE"));
            Assert.All(TFasecoldaCambiosGuia.GetList(first).Concat(TFasecoldaCambiosGuia.GetList(second)), g => Assert.Equal(2, g._ProcState));

            // A table that is missing and not created: the push fails.
            Osiris(c, "GUIA_AUSENTE", false);
            Service("-pn " + first);
            Assert.All(TFasecoldaCambiosGuia.GetList(first), g => Assert.Equal(3, g._ProcState));
        }

        [Fact]
        public void AnIncrementalScheduledRunThatStagedNothingLeavesTheTableAsItWas()
        {
            var c = Admin(stack);
            Osiris(c, "GUIA_INCREMENTAL", true);
            Service("-pn " + Stage(("78000001", "MAZDA", 2020), ("78000002", "KIA", 2021)));
            // The stand-in has no changes 400 days ago: the run stages nothing.
            int id = Schedule(c, stack, "START:-400;END:-399", false, out _);

            string log = Path.Combine(Stack.Root, "service/bin/Logs/Log" + DateTime.Now.ToString("yyyyMMdd") + ".log");
            Service("-c", () => File.Exists(log) && File.ReadAllText(log).Contains($"({id}) Procesando 0 registros"));
            Assert.Equal(new[] { "78000001|MAZDA|20200", "78000002|KIA||20210" }, Rows("GUIA_INCREMENTAL"));
        }

        [Fact]
        public void AScheduledRunWithClearDataLeavesJustItsVehiclesInOsiris()
        {
            var c = Admin(stack);
            Osiris(c, "GUIA_PROGRAMADA", true);
            Service("-pn " + Stage(("79999999", "OTRA", 2020)));
            int id = Schedule(c, stack, "YESTERDAY", true, out _);

            TFasecoldaCambiosGuia[] guides = null;
            Service("-c", () => Group(id) is string group && (guides = TFasecoldaCambiosGuia.GetList(group)).All(g => g._ProcState >= 2));
            Assert.All(guides, g => Assert.Equal(2, g._ProcState));
            Assert.Equal(Vehicles(1, 1).Values.Select(v => v["codigo"] + "|" + v["marca"]).OrderBy(r => r, StringComparer.Ordinal),
                Rows("GUIA_PROGRAMADA").Select(r => string.Join("|", r.Split('|').Take(2))));
        }
    }
}
