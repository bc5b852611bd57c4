/*
 * Checks the insurance-experience code end to end. It calls the gtDocInf.aspx handler and the
 * Experience.svc SOAP endpoint over HTTP, then calls TimeLinePolicy directly. The constructor
 * signs in an administrator and rewrites the CalculateExperience settings before every test, so
 * the handler, the service and TimeLinePolicy all read the same gap limit, part-year rule, cap and
 * no-experience code. The TimeLinePolicy tests build dates relative to today, so each expected
 * code follows from month counts rather than from fixed dates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Galterex.Modules.CalculateExperience;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Insurance experience: the timeline handler and the Experience SOAP service over the Cexper stand-in
    /// (stubs/Cexper/cexper.json), and the experience-code rules of TimeLinePolicy.
    /// </summary>
    [Collection("stack")]
    public class ExperienceTests
    {
        private readonly Stack stack;
        private readonly Client admin;

        public ExperienceTests(Stack stack)
        {
            this.stack = stack;
            admin = new Client(stack);
            admin.SignIn();
            Assert.Equal(0, admin.SetSettings("CalculateExperience", new[] { "cexper_user\u001ftrue\u001fgalterex", "cexper_pwd\u001ftrue\u001fcexper2026",
                "max_months_without_renew\u001ffalse\u001f24", "min_months_like_year\u001ffalse\u001f10", "max_experience_years\u001ffalse\u001f4",
                "no_experience_code\u001ffalse\u001f5" })["result"]);
        }

        /// <summary>
        /// JSON arrays arrive as an ArrayList of dictionaries, and the cast throws if any element
        /// is not an object.
        /// </summary>
        private static List<Dictionary<string, object>> List(Dictionary<string, object> js, string name) =>
            ((ArrayList)js[name]).Cast<Dictionary<string, object>>().ToList();

        /// <summary>
        /// All three parameters go Base64-encoded, and the last check of the next test relies on a
        /// raw value failing to decode.
        /// </summary>
        private Dictionary<string, object> Timeline(string dtp, string doc, string plt) =>
            admin.Post("/experience/gtDocInf.aspx", "dtp", Client.B64(dtp), "doc", Client.B64(doc), "plt", Client.B64(plt));

        [Fact]
        public void TimelineGivesCodePoliciesClaimsGapsAndCancellations()
        {
            var js = Timeline("1", "52987654", "DEF456");
            Assert.Equal(0, js["result"]);
            Assert.Equal("03", ((Dictionary<string, object>)js["experience"])["code"]);
            var policies = List(js, "policies");
            Assert.Equal(new[] { "AA-2210-0031", "AA-2210-0032", "SV-55102", "PN-003377", "PN-003378" }, policies.Select(p => (string)p["id"]));
            Assert.Equal(true, policies[4]["isActive"]);
            var claim = List(js, "sinisters").Single();
            Assert.Equal("DANOS PARCIALES, RESPONSABILIDAD CIVIL EXTRACONTRACTUAL", claim["claims"]);
            var gaps = List(js, "gaps");
            Assert.Equal(2, gaps.Count);
            // Month counts can be fractional, so they are compared after rounding to whole
            // numbers.
            Assert.Equal(35, Convert.ToDouble(gaps[0]["months"]), 0);
            Assert.Equal(2, Convert.ToDouble(gaps[1]["months"]), 0);
            var range = (Dictionary<string, object>)js["range"];
            Assert.Equal(policies[0]["start"], range["start"]);
            Assert.Equal(policies[4]["end"], range["end"]);

            // A cancelled policy: "CANCELADA / 01/15/20" is January 15th.
            js = Timeline("1", "1020304050", "JKL012");
            Assert.Equal("00", ((Dictionary<string, object>)js["experience"])["code"]);
            var cancelled = List(js, "policies")[1];
            Assert.Equal(true, cancelled["isCancelled"]);
            Assert.Equal("2020.01.15", cancelled["cancelled"]);

            // '%%' is not Base64, so decoding fails before any lookup, and the handler answers
            // 1001 with the exception name in a Base64 description.
            js = admin.Post("/experience/gtDocInf.aspx", "dtp", "%%", "doc", "", "plt", "");
            Assert.Equal(1001, js["result"]);
            Assert.StartsWith("FormatException", Client.Unb64(js["description"]));
        }

        [Fact]
        public void SoapServiceAnswersTheExperienceCode()
        {
            string envelope = "<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><GetExperiece xmlns=\"http://tempuri.org/\">"
                + "<docType>1</docType><docNumber>79123456</docNumber><plateNumber>ABC123</plateNumber></GetExperiece></s:Body></s:Envelope>";
            var req = (HttpWebRequest)WebRequest.Create(stack.Url + "Experience.svc");
            req.Method = "POST";
            req.ContentType = "text/xml; charset=utf-8";
            // SOAP 1.1 routes the call by this header, whose action must match the service
            // contract.
            req.Headers["SOAPAction"] = "\"http://tempuri.org/Experience/GetExperiece\"";
            byte[] body = Encoding.UTF8.GetBytes(envelope);
            using (var s = req.GetRequestStream()) s.Write(body, 0, body.Length);
            string text;
            using (var res = req.GetResponse()) using (var r = new StreamReader(res.GetResponseStream())) text = r.ReadToEnd();
            // 65 months, the first 36 recorded under document type 5: capped at 4 years.
            Assert.Contains(":codigoExperiencia>04</", text);
        }

        /// <summary>
        /// This is today in UTC shifted by n months, and AddMonths clamps the day to the length of
        /// the target month.
        /// </summary>
        private static DateTime Months(int n) => DateTime.UtcNow.Date.AddMonths(n);

        [Fact]
        public void AGapLongerThanMaxMonthsWithoutRenewResetsExperience()
        {
            var t = new TimeLinePolicy();
            t.AddPolicy(Months(-60), Months(-36));
            t.AddPolicy(Months(-11), Months(1));
            // The 25-month gap between the policies exceeds 24, so experience restarts at the
            // second policy. The 11 months up to today reach the 10-month rule and count as one
            // year.
            Assert.Equal("01", t.CalculateExperience());
            Assert.Equal(Months(-11), t.StartExperience);
            Assert.Single(t.Gaps);

            // Nothing in the last 30 months: the 30 months before do not count.
            t = new TimeLinePolicy();
            t.AddPolicy(Months(-60), Months(-30));
            Assert.Equal("00", t.CalculateExperience());
        }

        [Fact]
        public void APartYearOfMinMonthsLikeYearCountsAsAYear()
        {
            var t = new TimeLinePolicy();
            // Experience is counted up to today, not to the policy end. 22 months is one year plus
            // 10 months, and 10 reaches the rule, which gives two years; 21 months leaves 9 and
            // stays at one.
            t.AddPolicy(Months(-22), Months(2));
            Assert.Equal("02", t.CalculateExperience());
            t = new TimeLinePolicy();
            t.AddPolicy(Months(-21), Months(3));
            Assert.Equal("01", t.CalculateExperience());
        }

        [Fact]
        public void ExperienceIsCappedAtMaxExperienceYears()
        {
            var t = new TimeLinePolicy();
            // The two policies touch, so 65 months run unbroken to today: five years plus five
            // months, too few to round up.
            t.AddPolicy(Months(-65), Months(-30));
            t.AddPolicy(Months(-30), Months(7));
            Assert.Equal("04", t.CalculateExperience());
            // Years keeps the uncapped count, while the code is held at the 4-year cap.
            Assert.Equal(5, t.Years);
        }

        [Fact]
        public void NoCoverageLeftGivesTheNoExperienceCode()
        {
            Assert.Equal("05", new TimeLinePolicy().CalculateExperience());
            // A policy that ends on the day of a claim leaves nothing.
            var t = new TimeLinePolicy();
            t.AddPolicy(Months(-30), Months(-18));
            t.AddSinister(Months(-18));
            Assert.Equal("05", t.CalculateExperience());
        }
    }
}
