/*
 * Exercises the password-restore flow against the running stack. A restore request makes the site
 * mail a link, which the test pulls out of the SMTP server's log. The test then opens that page
 * and posts a new password built from the page's data- attributes. Links built by hand check the
 * expiry and hash rules, and sndRstrLnk's refusals cover unknown, disabled and unmailable
 * accounts.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using AppEngine.Lib;
using Galterex.Process.Data;
using Xunit;

namespace Backend.Tests
{
    [Collection("stack")]
    public class RestoreTests
    {
        private readonly Stack stack;
        public RestoreTests(Stack stack) { this.stack = stack; }

        /// <summary>
        /// Saves a user through the data layer with an empty password and tip, so it can only sign
        /// in after a restore. Each test uses its own address, because MailedLink takes the newest
        /// message to that address.
        /// </summary>
        private static TAppUser NewUser(string mail, bool enabled = true)
        {
            var user = new TAppUser { _DCreated = DateTime.UtcNow, _UserName = "Restaurar", _Mail = mail, _Pwd = "", _Tip = "", _IsEnabled = enabled, _LastLogin = DateTime.UtcNow, _Description = "" };
            user.Save();
            return user;
        }

        /// <summary>The restore link of the last mail the SMTP server got for this address.</summary>
        private string MailedLink(string mail)
        {
            // The SMTP log holds each message after a MESSAGE FOLLOWS marker. Last picks the
            // newest one addressed to mail, and throws if no mail went to it.
            string message = stack.Log("smtp").Split(new[] { "MESSAGE FOLLOWS" }, StringSplitOptions.None).Last(m => m.Contains("To: " + mail));
            // The body starts after the headers' blank line and is cut at its first '-'. Base64
            // never uses that character, so whatever follows the encoded part is dropped.
            string body = message.Substring(message.IndexOf("\n\n") + 2).Split('-')[0];
            // The encoded lines are joined before decoding, since Convert.FromBase64String is
            // given the body with every newline removed.
            string html = Encoding.UTF8.GetString(Convert.FromBase64String(body.Replace("\n", "")));
            // Answers the first single-quoted href that mentions RestorePwd, or an empty string
            // when none matches.
            return Regex.Match(html, "href='([^']*RestorePwd[^']*)'").Groups[1].Value;
        }

        /// <summary>
        /// Reads a data-name="…" attribute from the page HTML, or an empty string when the page has
        /// none.
        /// </summary>
        private static string Data(string page, string name) => Regex.Match(page, "data-" + name + "=\"([^\"]*)\"").Groups[1].Value;

        [Fact]
        public void TheMailedLinkSetsANewPasswordOnce()
        {
            NewUser("restore.ok@galterex.local");
            var c = new Client(stack);
            // Result 0 means the request was taken and a mail was sent. The address goes
            // base64-encoded, as the front end sends it.
            Assert.Equal(0, c.Post("/security/sndRstrLnk.aspx", "eml", Client.B64("restore.ok@galterex.local"))["result"]);

            string link = MailedLink("restore.ok@galterex.local");
            Assert.StartsWith(stack.Url + "RestorePwd.aspx?u=", link);
            // The mailed link is absolute, and Send wants a path relative to stack.Url, so that
            // prefix is cut.
            string page = c.Send(link.Substring(stack.Url.Length));
            Assert.Contains("id=\"btnupdate\"", page);
            // This is the form the page's update button posts: uid, uhs and gui come from the
            // page, and the password is ciphered as the front end does. The gui value sits at
            // fields[7].
            string[] fields = { "uid", Data(page, "uid"), "uhs", Data(page, "uhs"), "pwd", Crypto.qCipherEnc("Nueva#2026"), "gui", Data(page, "gui") };

            Assert.Equal(0, c.Post("/security/stNwPwd.aspx", fields)["result"]);
            Assert.Equal(0, c.SignIn("restore.ok@galterex.local", "Nueva#2026")["result"]);
            // Posting the same fields again is refused with 1002, so one link sets a password only
            // once.
            Assert.Equal(1002, c.Post("/security/stNwPwd.aspx", fields)["result"]);
            fields[7] = "LNK_otro";   // the used page's uid and uhs with another link id
            // This gets 1001, the code the forged posts in the next test get, rather than the
            // used-link 1002.
            Assert.Equal(1001, c.Post("/security/stNwPwd.aspx", fields)["result"]);
            // Reopening the used link now shows the no-reuse message instead of the form.
            Assert.Contains("No es posible reutilizar un vínculo", c.Send(link.Substring(stack.Url.Length)));
        }

        [Fact]
        public void ExpiredTamperedAndForgedLinksAreRefused()
        {
            var user = NewUser("restore.old@galterex.local");
            var c = new Client(stack);
            // A time two days back, in ticks, is old enough for the link to count as expired.
            long old = DateTime.UtcNow.AddDays(-2).Ticks;
            // u is the encrypted user id and m the base64 mail, both escaped as query values.
            string u = Uri.EscapeDataString(Crypto.Encrypt(user._ID.ToString())), m = Uri.EscapeDataString(Client.B64(user._Mail));
            // The hash over id, mail and the old time is valid, so only the link's age can make it
            // fail.
            string expired = "RestorePwd.aspx?u=" + u + "&m=" + m + "&t=" + old + "&h=" + Tools.Text.GetDefaultHash(user._ID, user._Mail, old);
            Assert.Contains("El vínculo ha expirado", c.Send(expired));
            Assert.DoesNotContain("btnupdate", c.Send(expired));
            long now = DateTime.UtcNow.Ticks;
            // A fresh time with a bad hash is reported as invalid, not as expired.
            Assert.Contains("El vínculo no es válido", c.Send("RestorePwd.aspx?u=" + u + "&m=" + m + "&t=" + now + "&h=0123"));

            var js = c.Post("/security/stNwPwd.aspx", "uid", user._ID.ToString(), "uhs", "0123", "pwd", Crypto.qCipherEnc("x"), "gui", "LNK_x");
            Assert.Equal(1001, js["result"]);
            // Here uhs is time~hash, with the hash taken over id, link id and time. It is well
            // formed but two days old, and is still refused.
            js = c.Post("/security/stNwPwd.aspx", "uid", user._ID.ToString(), "uhs", old + "~" + Tools.Text.GetDefaultHash(user._ID, "LNK_x", old), "pwd", Crypto.qCipherEnc("x"), "gui", "LNK_x");
            Assert.Equal(1001, js["result"]);   // the button of a page shown two days ago
        }

        [Fact]
        public void TheLinkIsSentOnlyToAnEnabledAccountThatCanBeMailed()
        {
            NewUser("restore.off@galterex.local", enabled: false);
            NewUser("restore sin arroba");
            var c = new Client(stack);
            Assert.Equal(1002, c.Post("/security/sndRstrLnk.aspx", "eml", Client.B64("nadie@galterex.local"))["result"]);
            Assert.Equal(1003, c.Post("/security/sndRstrLnk.aspx", "eml", Client.B64("restore.off@galterex.local"))["result"]);
            Assert.Equal(1004, c.Post("/security/sndRstrLnk.aspx", "eml", Client.B64("restore sin arroba"))["result"]);
        }
    }
}
