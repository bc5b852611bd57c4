/*
 * Tests the token service end to end. Each test creates a fresh API client through the signed-in
 * Client, fetches tokens with a hand-built SOAP 1.1 call, and checks the results both through SOAP
 * answers and through the JSON list handlers. UniqueKey gives every test its own key names, so
 * tests that share the stack collection never pick up each other's rows, and every lookup that
 * uses Single finds exactly one match. Age rewrites token timestamps directly in the database, so
 * the expiry rules can be tested without waiting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Galterex.Process.Data;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// API clients and tokens: the /tokenizer/ handlers, and Tokenizer.svc as a SOAP 1.1 client calls it.
    /// </summary>
    [Collection("stack")]
    public class TokenizerTests
    {
        /// <summary>
        /// Used both as the XML namespace of the request and result elements and as the prefix of
        /// the SOAPAction header, so the two must agree with the service.
        /// </summary>
        private const string NS = "https://ws.provider.example/srv/TKN";
        private readonly Stack stack;
        private readonly Client c;

        public TokenizerTests(Stack stack)
        {
            this.stack = stack;
            // xUnit builds a new instance for every test, so each test signs in once here before
            // any handler call below.
            c = new Client(stack);
            c.SignIn();
        }

        /// <summary>Posts a SOAP 1.1 envelope to Tokenizer.svc and answers the operation's result text.</summary>
        private string Soap(string op, params string[] args)
        {
            var body = new XElement(XName.Get(op, NS));
            // args alternate element name and value, so ("token", "abc") becomes
            // <token>abc</token>; an odd count throws on args[i + 1].
            for (int i = 0; i < args.Length; i += 2) body.Add(new XElement(XName.Get(args[i], NS), args[i + 1]));
            XNamespace s = "http://schemas.xmlsoap.org/soap/envelope/";
            string envelope = new XElement(s + "Envelope", new XElement(s + "Body", body)).ToString();
            using (var web = new WebClient())
            {
                web.Headers["Content-Type"] = "text/xml; charset=utf-8";
                // SOAP 1.1 expects the action in quotes, in the form "<NS>/Tokenizer/<op>".
                web.Headers["SOAPAction"] = "\"" + NS + "/Tokenizer/" + op + "\"";
                string answer = Encoding.UTF8.GetString(web.UploadData(stack.Url + "Tokenizer.svc", Encoding.UTF8.GetBytes(envelope)));
                // Single throws unless exactly one <opResult> element comes back, so a fault reply
                // fails the test instead of returning text.
                return XDocument.Parse(answer).Descendants(XName.Get(op + "Result", NS)).Single().Value;
            }
        }

        private Dictionary<string, object> NewKey(string key)
        {
            // All three fields go Base64-encoded; the user name is "Empresa " plus the key name,
            // which Listed checks later.
            var js = c.Post("/tokenizer/nwApiKey.aspx", "nme", Client.B64("Empresa " + key), "key", Client.B64(key), "dsc", Client.B64("Cliente de prueba"));
            Assert.Equal(0, js["result"]);
            return js;
        }

        /// <summary>
        /// "k" plus the first 12 hex digits of a Guid gives a 13-character name that is unlikely to
        /// clash.
        /// </summary>
        private static string UniqueKey() => "k" + Guid.NewGuid().ToString("N").Substring(0, 12);

        /// <summary>
        /// The creation reply holds name and key in Base64, so both are decoded before they go into
        /// the SOAP body.
        /// </summary>
        private string GetToken(Dictionary<string, object> key) => Soap("GetToken", "keyname", Client.Unb64(key["name"]), "apikey", Client.Unb64(key["key"]));

        private IEnumerable<Dictionary<string, object>> List(string route) =>
            ((IEnumerable)c.Post(route)["list"]).Cast<Dictionary<string, object>>();

        /// <summary>
        /// The list's "uid" is compared with the creation reply's "kid" through object Equals, so
        /// both boxed values must have the same type.
        /// </summary>
        private Dictionary<string, object> Listed(Dictionary<string, object> key) => List("/tokenizer/gtKeyList.aspx").Single(k => k["uid"].Equals(key["kid"]));

        private Dictionary<string, object> Token(string token) => List("/tokenizer/gtTknList.aspx").Single(t => (string)t["token"] == token);

        [Fact]
        public void NewApiKeyCreatesAnEnabledClientNeverUsed()
        {
            string name = UniqueKey();
            var key = NewKey(name);
            Assert.Equal(name, Client.Unb64(key["name"]));
            Assert.Equal(32, Client.Unb64(key["key"]).Length);

            var listed = Listed(key);
            // The "hsh" returned at creation must equal the listed hash, because later edits and
            // enable calls send it back as a guard.
            Assert.Equal(key["hsh"], listed["hash"]);
            Assert.Equal("Empresa " + name, Client.Unb64(listed["userName"]));
            Assert.Equal("Cliente de prueba", Client.Unb64(listed["description"]));
            Assert.Equal(true, listed["enabled"]);
            Assert.Equal("Nunca", listed["lastUse"]);
        }

        [Fact]
        public void GetTokenGivesAValidTokenAndRecordsTheClientsUse()
        {
            var key = NewKey(UniqueKey());
            string token = GetToken(key);
            Assert.Matches("^[A-Za-z0-9]{12}$", token);
            Assert.NotEqual("Nunca", Listed(key)["lastUse"]);

            Assert.Equal("true", Soap("IsTokenValid", "token", token));
            var listed = Token(token);
            Assert.Equal(false, listed["expired"]);
            // One GetToken followed by one IsTokenValid is expected to leave count at 1.
            Assert.Equal(1, listed["count"]);
            Assert.Equal(Listed(key)["userName"], listed["userName"]);
        }

        [Fact]
        public void GetTokenRefusesAWrongKeyAndADisabledClient()
        {
            var key = NewKey(UniqueKey());
            Assert.Equal("TOKEN ERROR 1002: INVALID APIKEY", Soap("GetToken", "keyname", Client.Unb64(key["name"]), "apikey", "otra"));

            Assert.Equal(0, c.Post("/tokenizer/setEnbDsb.aspx", "nfo", Client.B64(key["kid"] + "\u001f" + key["hsh"] + "\u001ffalse"))["result"]);
            Assert.Equal(false, Listed(key)["enabled"]);
            // A disabled client gets the same error text as a wrong API key.
            Assert.Equal("TOKEN ERROR 1002: INVALID APIKEY", GetToken(key));

            c.Post("/tokenizer/setEnbDsb.aspx", "nfo", Client.B64(key["kid"] + "\u001f" + key["hsh"] + "\u001ftrue"));
            Assert.Matches("^[A-Za-z0-9]{12}$", GetToken(key));
        }

        [Fact]
        public void UpdCompanyRenamesTheClientAndRefusesAWrongHash()
        {
            var key = NewKey(UniqueKey());
            string name = UniqueKey();
            // A hash of "x" is refused with 1001; the listed values checked below show that this
            // call changed nothing.
            Assert.Equal(1001, c.Post("/tokenizer/updCompany.aspx", "uid", key["kid"].ToString(), "hsh", "x", "nme", Client.B64("Otra"), "key", Client.B64(name), "dsc", Client.B64("d"))["result"]);

            // The apostrophe in the name checks that quoting survives the round trip.
            var js = c.Post("/tokenizer/updCompany.aspx", "uid", key["kid"].ToString(), "hsh", (string)key["hsh"], "nme", Client.B64("Nueva O'Neil S.A."), "key", Client.B64(name), "dsc", Client.B64("Renombrada"));
            Assert.Equal(0, js["result"]);
            var listed = Listed(key);
            Assert.Equal("Nueva O'Neil S.A.", Client.Unb64(listed["userName"]));
            Assert.Equal(name, Client.Unb64(listed["keyName"]));
            Assert.Equal("Renombrada", Client.Unb64(listed["description"]));
            // The unchanged API key still works under the new key name.
            Assert.Matches("^[A-Za-z0-9]{12}$", Soap("GetToken", "keyname", name, "apikey", Client.Unb64(key["key"])));
        }

        [Fact]
        public void ExpireEndsTheTokensGiven()
        {
            var key = NewKey(UniqueKey());
            string ended = GetToken(key), kept = GetToken(key);
            var tkn = Token(ended);
            Assert.Equal(0, c.Post("/tokenizer/expire.aspx", "nfo", Client.B64(tkn["tid"] + "\u001f" + tkn["hash"] + "\u001e" + Token(kept)["tid"] + "\u001fwrong"))["result"]);

            Assert.Equal(true, Token(ended)["expired"]);
            Assert.Equal("false", Soap("IsTokenValid", "token", ended));
            Assert.Equal("true", Soap("IsTokenValid", "token", kept));
        }

        [Fact]
        public void TokensExpireAfterThreeMinutesIdleOrADayOfLife()
        {
            var key = NewKey(UniqueKey());
            string idle = GetToken(key), used = GetToken(key), old = GetToken(key);
            // idle was last used 4 minutes ago, past the 3-minute idle limit. used was touched 2
            // minutes ago and is 1439 minutes old, one short of a day. old was just used but is
            // 1441 minutes old.
            Age(idle, lastUse: 4, created: 4);
            Age(used, lastUse: 2, created: 1439);
            Age(old, lastUse: 0, created: 1441);

            Assert.Equal(true, Token(idle)["expired"]);
            Assert.Equal("false", Soap("IsTokenValid", "token", idle));
            Assert.Equal("true", Soap("IsTokenValid", "token", used));
            Assert.Equal("false", Soap("IsTokenValid", "token", old));
        }

        /// <summary>Moves the token's last use and creation back by these minutes, in the database.</summary>
        private void Age(string token, int lastUse, int created)
        {
            // Loads the row by the tid read from the token list, sets both timestamps in UTC and
            // saves them.
            var tkn = new TTokenizerToken(Convert.ToInt32(Token(token)["tid"]));
            tkn._LastUse = DateTime.UtcNow.AddMinutes(-lastUse);
            tkn._DCreated = DateTime.UtcNow.AddMinutes(-created);
            tkn.Save();
        }

        [Fact]
        public void IsTokenValidRefusesAnUnknownToken()
        {
            // The unique suffix makes sure no real token matches.
            Assert.Equal("false", Soap("IsTokenValid", "token", "noexiste" + UniqueKey()));
        }
    }
}
