using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Lib;
using Xunit;

namespace Backend.Tests
{
    [Collection("stack")]
    public class ModulesTests
    {
        private readonly Stack stack;
        public ModulesTests(Stack stack) { this.stack = stack; }

        private static List<Dictionary<string, object>> List(Dictionary<string, object> js) =>
            ((ArrayList)js["list"]).Cast<Dictionary<string, object>>().ToList();

        private Client Admin()
        {
            var c = new Client(stack);
            c.SignIn();
            return c;
        }

        /// <summary>Registers a module with a unique name and returns its id from gtList.</summary>
        private static int NewModule(Client c, string cmp)
        {
            string name = "Modulo " + cmp;
            Assert.Equal(0, c.Post("/modules/svCmp.aspx", "nme", Client.B64(name), "cmp", Client.B64(cmp), "dsc", Client.B64("Prueba"))["result"]);
            // Single fails if the name matches twice, which the GUID in cmp prevents.
            var m = List(c.Post("/modules/gtList.aspx")).Single(x => Client.Unb64(x["nme"]) == name);
            Assert.Equal(cmp, Client.Unb64(m["cmp"]));
            Assert.Equal("Prueba", Client.Unb64(m["dsc"]));
            return (int)m["mid"];
        }

        private static bool Has(Dictionary<string, object> js, int uid) => List(js).Any(x => (int)x["uid"] == uid);

        [Fact]
        public void SettingsAreWrittenAndReadBackSecureOnesEncrypted()
        {
            var c = Admin();
            string mod = "ModTest" + Guid.NewGuid().ToString("N");
            // The module name goes raw while the list is Base64. Each record is a name, a secure
            // flag and a value, and the second record is stored encrypted.
            Assert.Equal(0, c.Post("/modules/stCfgs.aspx", "mod", mod, "lst", Client.B64("Url\u001ffalse\u001fhttp://x/\u001eKey\u001ftrue\u001fs3cret"))["result"]);

            // Reading asks for names with a flag. Key flagged secure comes back decrypted, Key
            // read as plain returns the stored ciphertext, and the trailing separator adds no row,
            // hence three.
            var list = List(c.Post("/modules/gtCfgs.aspx", "mod", mod, "lst", Client.B64("Url\u001ffalse\u001eKey\u001ftrue\u001eKey\u001ffalse\u001e")));
            Assert.Equal(3, list.Count);
            Assert.Equal("http://x/", Client.Unb64(list[0]["vle"]));
            Assert.Equal("s3cret", Client.Unb64(list[1]["vle"]));
            string stored = Client.Unb64(list[2]["vle"]);
            Assert.NotEqual("s3cret", stored);
            // The stored text decrypts with the library's Decrypt extension.
            Assert.Equal("s3cret", stored.Decrypt());
        }

        [Fact]
        public void AComponentNameLongerThanItsColumnIsRefused()
        {
            var c = Admin();
            // 2 + 32 + 32 = 66 characters, two more than the column holds.
            string cmp = "ml" + Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N"); // Module.AppComponentName is varchar(64)
            var js = c.Post("/modules/svCmp.aspx", "nme", Client.B64("Modulo " + cmp), "cmp", Client.B64(cmp), "dsc", Client.B64("Prueba"));
            Assert.Equal(1001, js["result"]);
            Assert.DoesNotContain(List(c.Post("/modules/gtList.aspx")), x => Client.Unb64(x["cmp"]) == cmp);
        }

        [Fact]
        public void AModuleIsSavedWhenItsSequenceLagsBehindTheRows()
        {
            var c = Admin();
            NewModule(c, "sq" + Guid.NewGuid().ToString("N"));
            // Two rows past the sequence: the insert clashes, and the retry would clash again without a restart past them.
            int current = (int)SQLOperations.GetUniqueValue("SELECT current_value FROM sys.sequences WHERE name like 'Module_ID'");
            // Rows current+1 and current+2 are inserted by hand without advancing the sequence.
            // With current at 40, the next save would draw 41, which is taken, and then 42.
            for (int id = current + 1; id <= current + 2; id++)
                SQLOperations.ExeCommand("INSERT INTO Module (ID, DCreated, ModuleName, AppComponentName, IsEnabled, Description) VALUES (" + id + ", '20260101 00:00:00', 'Tomado', 'tomado', 0, '')");
            // This save must still succeed by moving past both taken ids.
            NewModule(c, "sq" + Guid.NewGuid().ToString("N"));
        }

        [Fact]
        public void UsersAreAddedToAModuleListedAndRemoved()
        {
            var c = Admin();
            string mod = NewModule(c, "mu" + Guid.NewGuid().ToString("N")).ToString();
            // User 1 is offered for adding and is not yet a member.
            Assert.True(Has(c.Post("/modules/gtUsrsAdd.aspx", "mod", mod), 1));
            Assert.False(Has(c.Post("/modules/gtUsrs.aspx", "mod", mod), 1));

            // The list of user ids is Base64, while the module id goes raw.
            Assert.Equal(0, c.Post("/modules/addUser.aspx", "lst", Client.B64("1"), "mod", mod)["result"]);
            var usr = List(c.Post("/modules/gtUsrs.aspx", "mod", mod)).Single();
            Assert.Equal(1, usr["uid"]);
            Assert.Equal("Administrador", Client.Unb64(usr["nme"]));
            Assert.Equal(true, usr["enb"]);
            Assert.False(Has(c.Post("/modules/gtUsrsAdd.aspx", "mod", mod), 1));

            Assert.Equal(0, c.Post("/modules/rmUser.aspx", "uid", "1", "mod", mod)["result"]);
            Assert.Empty(List(c.Post("/modules/gtUsrs.aspx", "mod", mod)));
        }

        [Fact]
        public void AddingAndRemovingUsersRefuseWhatCannotBeDone()
        {
            var c = Admin();
            string mod = NewModule(c, "me" + Guid.NewGuid().ToString("N")).ToString();
            // Module 0 does not exist, so the add is refused with 1001.
            Assert.Equal(1001, c.Post("/modules/addUser.aspx", "lst", Client.B64("1"), "mod", "0")["result"]);
            // Removing a user who is not a member is also answered with 1001.
            Assert.Equal(1001, c.Post("/modules/rmUser.aspx", "uid", "1", "mod", mod)["result"]);
            Assert.Equal(0, c.Post("/modules/addUser.aspx", "lst", Client.B64("1"), "mod", mod)["result"]);
            // Adding the same user twice gives 1002.
            Assert.Equal(1002, c.Post("/modules/addUser.aspx", "lst", Client.B64("1"), "mod", mod)["result"]);
            c.Post("/modules/rmUser.aspx", "uid", "1", "mod", mod);
        }

        [Fact]
        public void MainMenuListsTheModulesOfTheUser()
        {
            var c = Admin();
            string cmp = "mm" + Guid.NewGuid().ToString("N");
            string mod = NewModule(c, cmp).ToString();
            // Menu entries carry the component name in mod, so the check matches cmp, and each
            // call fetches the menu again.
            Func<bool> inMenu = () => List(c.Post("/main/gtMainOpts.aspx")).Any(x => (string)x["mod"] == cmp);
            Assert.False(inMenu());
            c.Post("/modules/addUser.aspx", "lst", Client.B64("1"), "mod", mod);
            Assert.True(inMenu());
            c.Post("/modules/rmUser.aspx", "uid", "1", "mod", mod);
        }

        [Fact]
        public void ScriptsNotRegisteredAsModulesAreListed()
        {
            var c = Admin();
            string dir = Path.Combine(Stack.Root, "site", "js", "mod");
            // When the script folder is missing the handler answers 1001, which can only be
            // checked if this test is the one creating the folder.
            bool made = !Directory.Exists(dir);
            if (made) Assert.Equal(1001, c.Post("/modules/gtCmps.aspx")["result"]);
            string free = "sf" + Guid.NewGuid().ToString("N"), used = "su" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, free + ".js"), "");
                File.WriteAllText(Path.Combine(dir, used + ".js"), "");
                NewModule(c, used);
                // Script names come back without the .js extension and exclude the one registered
                // as a module.
                var list = ((ArrayList)c.Post("/modules/gtCmps.aspx")["list"]).Cast<string>().ToList();
                Assert.Contains(free, list);
                Assert.DoesNotContain(used, list);
            }
            finally
            {
                File.Delete(Path.Combine(dir, free + ".js"));
                File.Delete(Path.Combine(dir, used + ".js"));
                // The js folder is removed only when the test had to create the mod folder.
                if (made) Directory.Delete(Path.Combine(Stack.Root, "site", "js"), true);
            }
        }

        [Fact]
        public void PreferencesOfTheUserAreSavedAndRead()
        {
            var c = Admin();
            string name = "Pref" + Guid.NewGuid().ToString("N");
            Assert.Equal(0, c.Post("/main/stCfg.aspx", "cfg", Client.B64(name), "vle", Client.B64("valor ñ"))["result"]);
            var values = (Dictionary<string, object>)c.Post("/main/gtCfg.aspx", "cfgs", Client.B64(name + "\u001f"))["values"];
            Assert.Equal("valor ñ", values[name]);
        }

        [Fact]
        public void ThemesListTheShippedOneAsCurrentByDefault()
        {
            var c = Admin();
            // Blue is selected first so it is the current theme, and the answer is not checked.
            c.Post("/main/stCfg.aspx", "cfg", Client.B64("Theme"), "vle", Client.B64("blue"));
            var blue = List(c.Post("/main/gtThmLst.aspx")).Single(x => (string)x["file"] == "blue");
            Assert.Equal("Blue", blue["name"]);
            Assert.Equal("#1f5fa8", blue["primary"]);
            Assert.Equal("#e8f0fa", blue["secundary"]);
            Assert.Equal(true, blue["isCurrent"]);
        }

        [Fact]
        public void SvgIconsAreReadWithoutASession()
        {
            var c = new Client(stack);
            string pth = "ic" + Guid.NewGuid().ToString("N");
            string dir = Path.Combine(Stack.Root, "site", pth);
            Assert.Equal(1001, c.Post("/main/gtSVG.aspx", "lst", Client.B64("a"), "pth", Client.B64(pth))["result"]);
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "a.svg"), "<svg/>");
                // The request asks for a and none. Only the existing file is returned, so count is
                // 1 and the SVG sits Base64-encoded under its own name.
                var js = c.Post("/main/gtSVG.aspx", "lst", Client.B64("a\u001fnone"), "pth", Client.B64(pth));
                Assert.Equal(0, js["result"]);
                Assert.Equal(1, js["count"]);
                Assert.Equal("<svg/>", Client.Unb64(js["a"]));
            }
            finally { Directory.Delete(dir, true); }
        }
    }
}
