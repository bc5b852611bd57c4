/*
 * Checks the rental-clients report endpoints. Admin signs in and writes the module's SQL
 * connection and procedure-parameter settings, then each test posts to an .aspx endpoint and reads
 * the JSON answer as dictionaries and ArrayLists. The procedure name is a parameter so one test
 * can point at a procedure that doesn't exist.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Backend.Tests
{
    [Collection("stack")]
    public class ArriendoSeguroTests
    {
        private readonly Stack stack;
        public ArriendoSeguroTests(Stack stack) { this.stack = stack; }

        /// <summary>Signs in and points the module at the stand-in's catalog ArriendoSeguro, with procedure sp.</summary>
        private Client Admin(string sp = "sp_ReporteClientes")
        {
            var c = new Client(stack);
            c.SignIn();
            string port = Stack.SqlPort;
            var lst = new[] {
                "host\u001ffalse\u001f127.0.0.1", "catalog\u001ffalse\u001fArriendoSeguro", "port\u001ffalse\u001f" + port,
                "user\u001ftrue\u001farriendo", "pwd\u001ftrue\u001farriendo", "sp\u001ffalse\u001f" + sp }.Select(s => "arriendoseguro_sqlserver_" + s)
                .Concat(new[] { "type\u001ffalse\u001ftipo", "startdate\u001ffalse\u001f@fechaini", "enddate\u001ffalse\u001ffechafin" }.Select(s => "arriendoseguro_spparam_" + s));
            Assert.Equal(0, c.SetSettings("ArriendoSeguroClients", lst)["result"]);
            return c;
        }

        [Fact]
        public void ReportTypesComeFromTheSetting()
        {
            var c = Admin();
            // Types are id:label pairs split by ';', and the label comes back trimmed. The text
            // after '|' adds no type, so only ids 1 and 2 are returned.
            c.SetSettings("ArriendoSeguroClients", new[] { "arriendoseguro_query_type\u001ffalse\u001f1:Nuevos;2: Renovaciones|sin etiqueta" });
            var js = c.Post("/arriendoseguro/gtRptTypes.aspx");
            // types lists the ids in order, and each label is keyed by its id as a string.
            Assert.Equal(new[] { 1, 2 }, ((ArrayList)js["types"]).Cast<int>());
            Assert.Equal("Nuevos", js["1"]);
            Assert.Equal("Renovaciones", js["2"]);
        }

        [Fact]
        public void ReportDataComesFromTheProcedureForTheTypeAndWholeDays()
        {
            var c = Admin();
            // Columns come back with the .NET type name of each, and every row's values come back
            // as strings.
            var js = c.Post("/arriendoseguro/gtRptData.aspx", "type", "1", "dtst", "2026-03-02", "dten", "2026-03-31");
            Assert.Equal(0, js["result"]);
            var cols = ((ArrayList)js["cols"]).Cast<Dictionary<string, object>>().ToList();
            Assert.Equal(new[] { "ID", "Documento", "Nombre", "Fecha", "Canon" }, cols.Select(x => (string)x["name"]));
            Assert.Equal(new[] { "Int32", "String", "String", "DateTime", "Decimal" }, cols.Select(x => (string)x["type"]));
            var rows = ((ArrayList)js["rows"]).Cast<Dictionary<string, object>>().Select(x => ((ArrayList)x["values"]).Cast<string>().ToList()).ToList();
            Assert.Equal(new[] { "1", "2" }, rows.Select(r => r[0]));
            Assert.Equal("Luis Gómez", rows[1][2]);
        }

        [Fact]
        public void ConnectionCheckFindsTheProcedure()
        {
            var js = Admin().Post("/arriendoseguro/chkConn.aspx");
            // A working connection reports that the procedure exists and an empty error, and
            // echoes back the catalog and user.
            Assert.Equal(true, js["connected"]);
            Assert.Equal(true, js["exist"]);
            Assert.Equal("", js["error"]);
            Assert.Equal("ArriendoSeguro", js["name"]);
            Assert.Equal("arriendo", js["user"]);
        }

        [Fact]
        public void AMissingProcedureIsReportedByTheCheckAndFailsTheReport()
        {
            var c = Admin("sp_NoExiste");
            var js = c.Post("/arriendoseguro/chkConn.aspx");
            Assert.Equal(true, js["connected"]);
            Assert.Equal(false, js["exist"]);
            // Send posts a raw form body. With the procedure missing, the report ends in HTTP 500
            // rather than a JSON result.
            c.Send("/arriendoseguro/gtRptData.aspx", "type=1&dtst=2026-03-01&dten=2026-03-31");
            Assert.Equal(500, c.LastStatus);
        }
    }
}
