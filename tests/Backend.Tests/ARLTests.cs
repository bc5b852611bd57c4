/*
 * Drives the affiliate-lookup SOAP service end to end. The constructor stores per-catalog SQL
 * settings for module ARLConsultaAfiliado, registers a fresh API key, and trades it for a token
 * through the Tokenizer service. Every test then posts envelopes through Soap with that token and
 * reads the operation's Result element, whose fields sit in two data-contract namespaces. Each
 * answered query is checked against the newest ARLQuery row written for this client. xUnit builds
 * a new instance per test, so each test gets its own API client, and Recorded sees only that
 * test's rows.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using AppEngine.Data.Dao.dbengine;
using Galterex.Process.Data;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// ConsultaAfiliado.svc as a SOAP 1.1 client calls it, with a Tokenizer token in the HTTP header "token", over
    /// the stand-in's catalogs ARLAfiliados and ARLIncapacidades.
    /// </summary>
    [Collection("stack")]
    public class ARLTests
    {
        /// <summary>
        /// These are the namespaces of the operation elements. Soap also builds the SOAPAction
        /// header from them.
        /// </summary>
        private const string ARL = "https://ws.provider.example/srv/ARL", TKN = "https://ws.provider.example/srv/TKN";
        /// <summary>
        /// Dc qualifies the result's data fields, such as Exist and FullName. Gs qualifies the
        /// common result fields ResultCode and ResultTypeName.
        /// </summary>
        private static readonly XNamespace Dc = "http://schemas.datacontract.org/2004/07/", Gs = "http://schemas.datacontract.org/2004/07/Galterex.Services";
        private readonly Stack stack;
        private readonly int client;
        private readonly string token;

        /// <summary>Points module ARLConsultaAfiliado at the stand-in and takes a token of a new API client.</summary>
        public ARLTests(Stack stack)
        {
            this.stack = stack;
            var c = new Client(stack);
            c.SignIn();
            string port = Stack.SqlPort;
            var lst = new[] { "1\u001fARLAfiliados", "2\u001fARLIncapacidades" }.SelectMany(s => new[] {
                "sql_host_{0}\u001ffalse\u001f127.0.0.1", "catalog_name_{0}\u001ffalse\u001f{1}", "sql_port_{0}\u001ffalse\u001f" + port,
                "sql_user_{0}\u001ftrue\u001farl", "sql_pwd_{0}\u001ftrue\u001farl" }.Select(f => string.Format(f, s.Split('\u001f'))));
            // SetSettings answers result 0 on success. The module must point at both catalogs
            // before any service call below.
            Assert.Equal(0, c.SetSettings("ARLConsultaAfiliado", lst)["result"]);

            // The random 12-hex-character suffix keeps the key name unique across constructor
            // runs.
            string name = "arl" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // Arguments travel Base64-encoded. The answer carries the key id kid and the key
            // itself in Base64.
            var key = c.Post("/tokenizer/nwApiKey.aspx", "nme", Client.B64("Empresa ARL"), "key", Client.B64(name), "dsc", Client.B64("ARL"));
            // Kept so Recorded can filter ARLQuery rows by TokenUserUsed.
            client = (int)key["kid"];
            // GetToken is called without a header token. Its result text is the token every test
            // sends.
            token = Soap("Tokenizer", TKN, "GetToken", null, "keyname", name, "apikey", Client.Unb64(key["key"])).Value;
        }

        /// <summary>Posts a SOAP 1.1 envelope (with the header token when given) and answers the operation's result.</summary>
        private XElement Soap(string service, string ns, string op, string tkn, params string[] args)
        {
            // The operation element and its parameters share the service namespace. args must hold
            // alternating name and value entries.
            var body = new XElement(XName.Get(op, ns));
            for (int i = 0; i < args.Length; i += 2) body.Add(new XElement(XName.Get(args[i], ns), args[i + 1]));
            XNamespace s = "http://schemas.xmlsoap.org/soap/envelope/";
            using (var web = new WebClient())
            {
                web.Headers["Content-Type"] = "text/xml; charset=utf-8";
                // The header is the quoted namespace, service and operation joined by slashes.
                web.Headers["SOAPAction"] = "\"" + ns + "/" + service + "/" + op + "\"";
                // When tkn is null the header is left out entirely, which the invalid-token test
                // relies on to send no token.
                if (tkn != null) web.Headers["token"] = tkn;
                string envelope = new XElement(s + "Envelope", new XElement(s + "Body", body)).ToString();
                // WebClient throws on a non-success HTTP status, so only answers with a success
                // status reach the parsing below.
                string answer = Encoding.UTF8.GetString(web.UploadData(stack.Url + service + ".svc", Encoding.UTF8.GetBytes(envelope)));
                // Single throws unless the answer holds exactly one element named op plus
                // "Result".
                return XDocument.Parse(answer).Descendants(XName.Get(op + "Result", ns)).Single();
            }
        }

        /// <summary>
        /// Returns the highest ARLQuery ID, or 0 on an empty table. The optional WHERE clause is
        /// appended verbatim.
        /// </summary>
        private static int LastQuery(string where = "") => Convert.ToInt32(SQLOperations.GetUniqueValue("SELECT ISNULL(MAX(ID), 0) FROM ARLQuery" + where));

        /// <summary>
        /// Loads the newest query row caused by this test's API client, so rows from other tests
        /// don't interfere.
        /// </summary>
        private TARLQuery Recorded() => new TARLQuery(LastQuery(" WHERE TokenUserUsed = " + client));

        [Fact]
        public void ExisteAfiliadoAnswersTheLatestEmploymentOrNotFoundAndRecordsIt()
        {
            // A found affiliate answers code 200 with first and last names split, and FullName is
            // their join.
            var r = Soap("ConsultaAfiliado", ARL, "ExisteAfiliado", token, "doc_afiliado", "1012345678", "doc_empresa", "900123456");
            Assert.Equal("200", (string)r.Element(Gs + "ResultCode"));
            Assert.Equal("MARIA FERNANDA", (string)r.Element(Dc + "FirstName"));
            Assert.Equal("ROJAS PENA", (string)r.Element(Dc + "LastName"));
            Assert.Equal("MARIA FERNANDA ROJAS PENA", (string)r.Element(Dc + "FullName"));
            Assert.Equal("CONSTRUCTORA ANDINA (SEDE NORTE)", (string)r.Element(Dc + "Company"));
            Assert.Equal("true", (string)r.Element(Dc + "Exist"));
            // The row must record both documents and the caller address. _Response holds the
            // serialized result, starting with its root element.
            var q = Recorded();
            Assert.Equal("1012345678", q._AffiliateDoc);
            Assert.Equal("900123456", q._AffiliateCompany);
            Assert.Equal("127.0.0.1", q._IPAddress);
            Assert.StartsWith("<AfiliadoInfoResult ", q._Response);
            Assert.Contains("<Company>CONSTRUCTORA ANDINA (SEDE NORTE)</Company>", q._Response);

            // The company's form FRM_Prueba is among the default excluded values.
            r = Soap("ConsultaAfiliado", ARL, "ExisteAfiliado", token, "doc_afiliado", "79555444", "doc_empresa", "800555111");
            // A filtered company answers 404 with Exist false, and the miss is still recorded.
            Assert.Equal("404", (string)r.Element(Gs + "ResultCode"));
            Assert.Equal("NOT FOUND", (string)r.Element(Dc + "ErrorDescription"));
            Assert.Equal("false", (string)r.Element(Dc + "Exist"));
            q = Recorded();
            Assert.Equal("79555444", q._AffiliateDoc);
            Assert.Contains("<ErrorDescription>NOT FOUND</ErrorDescription>", q._Response);
        }

        [Fact]
        public void ConsultaIncapacidadFindsDisabilitiesOverlappingTheRangeAndRecordsIt()
        {
            // This local helper fixes the company document and returns only the Exist text.
            string Exist(string doc, string ini, string fin) => (string)Soap("ConsultaAfiliado", ARL, "ConsultaIncapacidad", token,
                "doc_afiliado", doc, "doc_empresa", "900123456", "date_ini", ini, "date_fin", fin).Element(Dc + "Exist");

            // The leading space in the document still matches, and the document is stored exactly
            // as sent.
            Assert.Equal("true", Exist(" 1012345678", "2026-02-01", "2026-02-15"));   // starts in the range
            var q = Recorded();
            Assert.Equal(" 1012345678", q._AffiliateDoc);
            // The date strings are stored as dates on the query row.
            Assert.Equal(new DateTime(2026, 2, 1), q._DisabilitStartDate);
            Assert.Equal(new DateTime(2026, 2, 15), q._DisabilityEndDate);
            Assert.Contains("<Exist>true</Exist>", q._Response);

            // A range with no overlapping disability answers false and is recorded too.
            Assert.Equal("false", Exist("1012345678", "2026-03-01", "2026-03-31"));
            Assert.Contains("<Exist>false</Exist>", Recorded()._Response);
            // A disability that starts before the range and ends after it counts as overlapping.
            Assert.Equal("true", Exist("52111222", "2025-06-01", "2025-06-30"));     // spans the range
            Assert.Equal("false", Exist("52111222", "2026-03-01", "2026-03-31"));    // only at an excluded company
        }

        [Fact]
        public void ConsultaIncapacidadAnswersAnErrorWhenTheDisabilitiesDatabaseFails()
        {
            // A separate signed-in client repoints catalog 2 only. The next test's constructor
            // writes the original catalog name back.
            var c = new Client(stack);
            c.SignIn();
            Assert.Equal(0, c.SetSettings("ARLConsultaAfiliado", new[] { "catalog_name_2\u001ffalse\u001fARLIncapacidadesAntigua" })["result"]);
            var r = Soap("ConsultaAfiliado", ARL, "ConsultaIncapacidad", token,
                "doc_afiliado", "1012345678", "doc_empresa", "900123456", "date_ini", "2026-02-01", "date_fin", "2026-02-15");
            // The failing database comes back as ResultCode 500 with type ErrorResult inside a
            // parsed answer.
            Assert.Equal("500", (string)r.Element(Gs + "ResultCode"));
            Assert.Equal("ErrorResult", (string)r.Element(Gs + "ResultTypeName"));
        }

        [Fact]
        public void WithoutAValidTokenNothingIsQueriedNorRecorded()
        {
            // This mark is global, not filtered by client, since rejected calls carry no valid
            // client.
            int last = LastQuery();
            // null sends no token header. The other value is a token the service can't accept.
            foreach (string tkn in new[] { null, "no-es-un-token" })
            {
                var r = Soap("ConsultaAfiliado", ARL, "ExisteAfiliado", tkn, "doc_afiliado", "1012345678", "doc_empresa", "900123456");
                Assert.Equal("401", (string)r.Element(Gs + "ResultCode"));
                Assert.Equal("Invalid Token", (string)r.Element(Dc + "ErrorDescription"));
                Assert.Null(r.Element(Dc + "FirstName"));
            }
            // Neither rejected call may add an ARLQuery row. Tests in the "stack" collection don't
            // run in parallel, so no other test adds rows meanwhile.
            Assert.Equal(last, LastQuery());
        }
    }
}
