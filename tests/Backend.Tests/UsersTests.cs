/*
 * Tests the user administration handlers as the admin and as ordinary users: creating, listing,
 * updating, enabling and disabling users, and signing in afterwards. New users get a random mail
 * and no password. WithPassword gives them one through the password-restore handler, using a hash
 * built from uid, a fresh guid and a tick stamp. Find reads the whole user list and picks one row
 * by uid, and that row also supplies the hash that updates must send. One test calls the
 * change-summary helper directly to check that it escapes HTML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Backend.Tests
{
    [Collection("stack")]
    public class UsersTests
    {
        private readonly Stack stack;
        public UsersTests(Stack stack) { this.stack = stack; }

        /// <summary>
        /// Every call gives a different address, so tests never collide on email.
        /// </summary>
        private static string NewMail() => "u" + Guid.NewGuid().ToString("N") + "@galterex.local";

        private Client Admin()
        {
            var c = new Client(stack);
            c.SignIn();
            return c;
        }

        /// <summary>
        /// Returns the new user's uid from the creation reply.
        /// </summary>
        private static int Create(Client admin, string mail, string name = "Usuario", string dsc = "Analista") =>
            (int)admin.Post("/users/svUsr.aspx", "nme", Client.B64(name), "eml", Client.B64(mail), "dsc", Client.B64(dsc))["uid"];

        /// <summary>Gives the user a password through the restore job, as the mailed link does.</summary>
        private Client WithPassword(int uid, string mail)
        {
            var c = new Client(stack);
            string gui = Guid.NewGuid().ToString(), t = DateTime.UtcNow.Ticks.ToString();
            // uhs is "ticks~hash", with the hash built from uid, gui and the same ticks; the
            // password is sent encrypted with qCipherEnc.
            Assert.Equal(0, c.Post("/security/stNwPwd.aspx", "uid", uid.ToString(), "uhs", t + "~" + Tools.Text.GetDefaultHash(uid, gui, t),
                "pwd", AppEngine.Lib.Crypto.qCipherEnc("Clave123!"), "gui", gui)["result"]);
            // The sign-in proves the password took effect, and the returned client keeps that
            // user's session.
            Assert.Equal(0, c.SignIn(mail, "Clave123!")["result"]);
            return c;
        }

        private static Dictionary<string, object> Find(Client admin, int uid)
        {
            var js = admin.Post("/users/gtUsrList.aspx");
            Assert.Equal(0, js["result"]);
            // Single throws if the uid is missing from the list, which fails the test.
            return ((ArrayList)js["list"]).Cast<Dictionary<string, object>>().Single(u => (int)u["uid"] == uid);
        }

        private static string Nfo(params string[] records) => Client.B64(string.Join("\u001e", records));

        [Fact]
        public void ListShowsEveryUserDisabledOnesToo()
        {
            var admin = Admin();
            int uid = Create(admin, NewMail());
            // The record is uid, name and the new enabled flag.
            Assert.Equal(0, admin.Post("/users/stUsrsEnb.aspx", "nfo", Nfo(uid + "\u001fUsuario\u001ffalse"))["result"]);

            Assert.False((bool)Find(admin, uid)["enabled"]);
            // uid 1 is expected to be the seeded administrator, with a fixed mail and name.
            var me = Find(admin, 1);
            Assert.True((bool)me["enabled"]);
            Assert.Equal("admin@galterex.local", me["email"]);
            Assert.Equal("Administrador", Client.Unb64(me["userName"]));
        }

        [Fact]
        public void CreateAddsAnEnabledUserWithoutPassword()
        {
            var admin = Admin();
            string mail = NewMail();
            var js = admin.Post("/users/svUsr.aspx", "nme", Client.B64("Ana Pérez"), "eml", Client.B64(mail), "dsc", Client.B64("Analista"));
            Assert.Equal(0, js["result"]);

            var u = Find(admin, (int)js["uid"]);
            Assert.Equal(mail, u["email"]);
            Assert.Equal("Ana Pérez", Client.Unb64(u["userName"]));
            Assert.Equal("Analista", Client.Unb64(u["description"]));
            Assert.True((bool)u["enabled"]);
            Assert.Equal("Nunca", u["lastLogin"]);
            // A user with no password is refused with 1003.
            Assert.Equal(1003, new Client(stack).SignIn(mail, "Admin123!")["result"]);
        }

        [Fact]
        public void UpdateChangesAUserAndAsksToReloadWhenOneEditsOneself()
        {
            var admin = Admin();
            string mail = NewMail(), mail2 = NewMail();
            int uid = Create(admin, mail);
            string hash = (string)Find(admin, uid)["hash"];
            var js = admin.Post("/users/update.aspx", "uid", uid.ToString(), "hsh", hash,
                "nme", Client.B64("Ana María"), "eml", Client.B64(mail2), "dsc", Client.B64("Jefe"));
            Assert.Equal(0, js["result"]);
            // reload is false because the admin edited another user.
            Assert.False((bool)js["reload"]);
            var u = Find(admin, uid);
            Assert.Equal(mail2, u["email"]);
            Assert.Equal("Ana María", Client.Unb64(u["userName"]));
            Assert.Equal("Jefe", Client.Unb64(u["description"]));

            var self = WithPassword(uid, mail2);
            // The user's own hash is read through the user's own session.
            var own = self.Post("/users/update.aspx", "uid", uid.ToString(), "hsh", (string)Find(self, uid)["hash"],
                "nme", Client.B64("Ana"), "eml", Client.B64(mail2), "dsc", Client.B64("Jefe"));
            Assert.True((bool)own["reload"]);
        }

        [Fact]
        public void UpdateRefusesAWrongHash()
        {
            var admin = Admin();
            string mail = NewMail();
            int uid = Create(admin, mail);
            // Sending user 1's hash for a different uid is refused with 1001, and the email stays
            // the same.
            var js = admin.Post("/users/update.aspx", "uid", uid.ToString(), "hsh", (string)Find(admin, 1)["hash"],
                "nme", Client.B64("Otro"), "eml", Client.B64(NewMail()), "dsc", Client.B64("x"));
            Assert.Equal(1001, js["result"]);
            Assert.Equal(mail, Find(admin, uid)["email"]);
        }

        [Fact]
        public void TheChangeSummaryShowsFieldValuesAsText()
        {
            var before = new Galterex.Process.Data.TAppUser(1);
            // Both objects load user 1 and differ only in Description, so the summary holds that
            // field with <, > and & escaped.
            var after = new Galterex.Process.Data.TAppUser(1) { _Description = "Ventas <Norte> & Sur" };
            string html = Tools.User.GetObjectChanges(before, after);
            Assert.Contains("<pre>Ventas &lt;Norte&gt; &amp; Sur</pre>", html);
        }

        [Fact]
        public void ADisabledUserCanNoLongerSignIn()
        {
            var admin = Admin();
            string mail = NewMail();
            int uid = Create(admin, mail);
            var user = WithPassword(uid, mail);

            Assert.Equal(0, admin.Post("/users/stUsrsEnb.aspx", "nfo", Nfo(uid + "\u001fUsuario\u001ffalse"))["result"]);
            // The open session loses access right away: the list answers 1000.
            Assert.Equal(1000, user.Post("/users/gtUsrList.aspx")["result"]);
            // A fresh sign-in is refused with any non-zero result.
            Assert.NotEqual(0, user.SignIn(mail, "Clave123!")["result"]);

            Assert.Equal(0, admin.Post("/users/stUsrsEnb.aspx", "nfo", Nfo(uid + "\u001fUsuario\u001ftrue"))["result"]);
            // Enabling the user again restores sign-in with the same password.
            Assert.Equal(0, user.SignIn(mail, "Clave123!")["result"]);
        }
    }
}
