using System;
using System.Collections;
using System.Collections.Generic;
using AppEngine.Lib;
using Xunit;

namespace Backend.Tests
{
    [Collection("stack")]
    public class ModulesTests
    {
        private readonly Stack stack;
        public ModulesTests(Stack stack) { this.stack = stack; }

        private static Dictionary<string, object> Item(object list, int i) => (Dictionary<string, object>)((ArrayList)list)[i];

        [Fact]
        public void SettingsAreWrittenAndReadBackSecureOnesEncrypted()
        {
            var c = new Client(stack);
            c.SignIn();
            string mod = "ModTest" + Guid.NewGuid().ToString("N");
            Assert.Equal(0, c.Post("/modules/stCfgs.aspx", "mod", mod, "lst", Client.B64("Url\u001ffalse\u001fhttp://x/\u001eKey\u001ftrue\u001fs3cret"))["result"]);

            var js = c.Post("/modules/gtCfgs.aspx", "mod", mod, "lst", Client.B64("Url\u001ffalse\u001eKey\u001ftrue\u001eKey\u001ffalse\u001e"));
            Assert.Equal(0, js["result"]);
            Assert.Equal(3, ((ArrayList)js["list"]).Count);
            Assert.Equal("http://x/", Client.Unb64(Item(js["list"], 0)["vle"]));
            Assert.Equal("s3cret", Client.Unb64(Item(js["list"], 1)["vle"]));
            string stored = Client.Unb64(Item(js["list"], 2)["vle"]);
            Assert.NotEqual("s3cret", stored);
            Assert.Equal("s3cret", stored.Decrypt());
        }
    }
}
