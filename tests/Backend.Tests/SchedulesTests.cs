/*
 * Covers the schedule handlers under /fasecolda as the signed-in administrator: save, list, batch
 * enable and delete. Every save answers an id and a hash, and updates, state changes and deletes
 * must send that pair back. The last test shows that a hash taken from another schedule changes
 * nothing, even inside a batch.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Backend.Tests
{
    [Collection("stack")]
    public class SchedulesTests
    {
        /// <summary>
        /// Tick values for the start and end dates. They are sent as text and expected back
        /// unchanged as numbers in the list.
        /// </summary>
        private const long Start = 638700000000000000L, End = 638800000000000000L;
        private readonly Stack stack;
        public SchedulesTests(Stack stack) { this.stack = stack; }

        /// <summary>
        /// Posts a schedule with fixed fields. The pairs in more are appended after them, and scid
        /// with hash turns the save into an update of that schedule.
        /// </summary>
        private static Dictionary<string, object> Save(Client c, string desc, params string[] more) =>
            c.Post("/fasecolda/svSched.aspx", new[] { "days", "62", "sttm", "120", "stdt", Start.ToString(), "endt", End.ToString(),
                "indf", "false", "parm", Client.B64("{\"p\":1}"), "desc", Client.B64(desc), "clrd", "true" }.Concat(more).ToArray());

        /// <summary>
        /// Fetches the whole list and answers the entry whose id equals id, or null when there is
        /// none. Equals is used because parsed JSON values come back boxed as object.
        /// </summary>
        private static Dictionary<string, object> Find(Client c, object id) =>
            ((ArrayList)c.Post("/fasecolda/gtSchedList.aspx")["list"]).Cast<Dictionary<string, object>>().FirstOrDefault(s => s["id"].Equals(id));

        /// <summary>
        /// Builds a batch form: ids and hashes are each joined with U+001F and base64-encoded. Both
        /// lists keep the same order, so the n-th hash goes with the n-th id.
        /// </summary>
        private static string[] Batch(params Dictionary<string, object>[] saved) => new[] {
            "sids", Client.B64(string.Join("\u001f", saved.Select(s => s["id"]))),
            "hash", Client.B64(string.Join("\u001f", saved.Select(s => s["hash"]))) };

        [Fact]
        public void ListShowsASavedScheduleWithItsHash()
        {
            var c = new Client(stack);
            c.SignIn();
            var saved = Save(c, "Listado");
            var s = Find(c, saved["id"]);
            Assert.Equal(saved["hash"], s["hsh"]);
            Assert.Equal(62, s["scheduleDays"]);
            Assert.Equal(120, s["startTime"]);
            Assert.Equal(Start, s["startDate"]);
            Assert.Equal(End, s["endDate"]);
            Assert.Equal("{\"p\":1}", Client.Unb64(s["parameterInfo"]));
            Assert.Equal("Listado", Client.Unb64(s["desc"]));
            Assert.Equal(true, s["clear"]);
            // The owner is user 1, the administrator that SignIn uses by default.
            Assert.Equal(1, s["user"]);
        }

        [Fact]
        public void SaveCreatesADisabledScheduleAndUpdatesItByIdAndHash()
        {
            var c = new Client(stack);
            c.SignIn();
            var saved = Save(c, "Nuevo");
            Assert.Equal(0, saved["result"]);
            // A newly saved schedule starts disabled.
            Assert.Equal(false, Find(c, saved["id"])["isEnabled"]);

            // Sending back the saved id and hash updates that schedule rather than creating a new
            // one.
            var updated = Save(c, "Cambiado", "scid", saved["id"].ToString(), "hash", (string)saved["hash"]);
            Assert.Equal(saved["id"], updated["id"]);
            Assert.Equal("Cambiado", Client.Unb64(Find(c, saved["id"])["desc"]));
        }

        [Fact]
        public void SetStateEnablesAndDisablesABatch()
        {
            var c = new Client(stack);
            c.SignIn();
            var a = Save(c, "Lote A");
            var b = Save(c, "Lote B");
            // One request enables both schedules.
            Assert.Equal(0, c.Post("/fasecolda/stSchedEnb.aspx", Batch(a, b).Concat(new[] { "stte", "true" }).ToArray())["result"]);
            Assert.Equal(true, Find(c, a["id"])["isEnabled"]);
            Assert.Equal(true, Find(c, b["id"])["isEnabled"]);
            Assert.Equal(0, c.Post("/fasecolda/stSchedEnb.aspx", Batch(b).Concat(new[] { "stte", "false" }).ToArray())["result"]);
            Assert.Equal(false, Find(c, b["id"])["isEnabled"]);
        }

        [Fact]
        public void DeleteHidesTheScheduleFromTheList()
        {
            var c = new Client(stack);
            c.SignIn();
            var saved = Save(c, "Borrar");
            Assert.Equal(0, c.Post("/fasecolda/dlSched.aspx", Batch(saved))["result"]);
            Assert.Null(Find(c, saved["id"]));
        }

        [Fact]
        public void AWrongHashChangesNothing()
        {
            var c = new Client(stack);
            c.SignIn();
            var a = Save(c, "Protegido");
            var b = Save(c, "Otro");
            // Pairs a's id with b's hash.
            var forged = new Dictionary<string, object> { ["id"] = a["id"], ["hash"] = b["hash"] };
            Assert.Equal(1001, Save(c, "Ajeno", "scid", a["id"].ToString(), "hash", (string)b["hash"])["result"]);
            // This batch holds one good pair and one forged pair. It gets 1001, and b is still
            // disabled afterwards, so the whole batch is refused.
            Assert.Equal(1001, c.Post("/fasecolda/stSchedEnb.aspx", Batch(b, forged).Concat(new[] { "stte", "true" }).ToArray())["result"]);
            Assert.Equal(1001, c.Post("/fasecolda/dlSched.aspx", Batch(forged))["result"]);
            var s = Find(c, a["id"]);
            Assert.Equal("Protegido", Client.Unb64(s["desc"]));
            Assert.Equal(false, s["isEnabled"]);
            Assert.Equal(false, Find(c, b["id"])["isEnabled"]);
        }
    }
}
