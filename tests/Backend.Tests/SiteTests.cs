/*
 * Checks sign-in, sessions and sign-out through the site's pages and json handlers. It covers the
 * session cookie set by sign-in, the session value on the home page, and the codes for refused
 * sign-ins. It also checks how handler answers are wrapped in a callback.
 */
using System;
using Xunit;

namespace Backend.Tests
{
    [Collection("stack")]
    public class SiteTests
    {
        private readonly Stack stack;
        public SiteTests(Stack stack) { this.stack = stack; }

        [Fact]
        public void SignInStartsTheSessionThatPagesAndHandlersSee()
        {
            var c = new Client(stack);
            var js = c.SignIn();
            Assert.Equal(0, js["result"]);
            Assert.Equal(1, js["uid"]);
            Assert.Equal("Administrador", Client.Unb64(js["nme"]));
            // equissn is the cookie that sign-in sets.
            Assert.NotNull(c.Cookies.GetCookies(new Uri(stack.Url))["equissn"]);

            string home = c.Send("/");
            Assert.Contains("id=\"hSsn\"", home);
            // The home page carries hSsn, holding the uid and name joined by U+001F and
            // base64-encoded.
            Assert.Contains("value=\"" + Client.B64("1\u001fAdministrador") + "\"", home);

            // A signed-in user opening Login.aspx is redirected to the root. Send does not follow
            // redirects, so LastStatus shows the 302.
            c.Send("/Login.aspx");
            Assert.Equal(302, c.LastStatus);
            Assert.Equal("/", c.LastLocation);
        }

        [Fact]
        public void SignInRefusesUnknownMailDisabledUserAndWrongPassword()
        {
            // A disabled user with a real password, so only its state can refuse it.
            new Galterex.Process.Data.TAppUser { _DCreated = DateTime.UtcNow, _UserName = "Off", _Mail = "site.off@galterex.local", _Pwd = Galterex.Process.Data.TAppUser.EncryptPwd("Off123"), _Tip = "", _IsEnabled = false, _LastLogin = DateTime.UtcNow, _Description = "" }.Save();
            var c = new Client(stack);
            Assert.Equal(1002, c.SignIn("site.off@galterex.local", "Off123")["result"]);
            var unknown = c.SignIn("nadie@galterex.local");
            Assert.Equal(1001, unknown["result"]);
            // The default admin mail with another password gets 1003, and the answer carries that
            // user's tip.
            var wrong = c.SignIn(pwd: "Otra");
            Assert.Equal(1003, wrong["result"]);
            Assert.Equal("Ver README", Client.Unb64(wrong["tip"]));
            Assert.DoesNotContain("hSsn", c.Send("/Default.aspx"));
        }

        [Fact]
        public void HandlersRefuseAMissingSession()
        {
            var c = new Client(stack);
            var js = c.Post("/main/stSssn.aspx");
            Assert.Equal(1000, js["result"]);
            Assert.Equal("Session is missed", js["error"]);
            // A callback name such as cb.x wraps the json as cb.x({...}). A name such as alert(1)
            // is not used, and plain json comes back.
            Assert.StartsWith("cb.x({", c.Send("/main/stSssn.aspx?callback=cb.x", ""));
            Assert.StartsWith("{", c.Send("/main/stSssn.aspx?callback=alert(1)", ""));
        }

        [Fact]
        public void SignOutEndsTheSession()
        {
            var c = new Client(stack);
            c.SignIn();
            // With a session, posting stSssn ends it with 0, and a second post finds no session
            // and gets 1000.
            Assert.Equal(0, c.Post("/main/stSssn.aspx")["result"]);
            Assert.Equal(1000, c.Post("/main/stSssn.aspx")["result"]);

            c.SignIn();
            // Login.aspx?close signs out and shows the login form.
            Assert.Contains("id=\"lgn\"", c.Send("/Login.aspx?close"));
            Assert.DoesNotContain("hSsn", c.Send("/"));
        }
    }
}
