/*
 * Exercises the app's data classes directly against SQL Server: row persistence through Save, load
 * by ID and DeleteThis, and recovery when a sequence hands out a taken key. It also covers user
 * and settings lookups, null text, values with fractions, reader and procedure calls, and a
 * connect timeout checked inside a separate AppDomain. The constructor takes the shared Stack so
 * the collection fixture is up before any query runs. Tests leave their rows behind, so assertions
 * look for their own IDs rather than counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AppEngine.AppException;
using AppEngine.Data;
using AppEngine.Data.Dao.dbengine;
using Galterex.Process.Data;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// The app's data classes against the SQL Server stand-in, with the connection string of site/web.config.
    /// </summary>
    [Collection("stack")]
    public class DatabaseTests
    {
        public DatabaseTests(Stack stack) { }

        /// <summary>
        /// The fixed timestamp, and the apostrophe and accent in the description, check that both
        /// round-trip exactly.
        /// </summary>
        private static TAppLog NewLog(string action) =>
            new TAppLog { _DCreated = new DateTime(2026, 3, 4, 5, 6, 7), _ID_AppUser = 1, _AppComponentName = "Tests", _IPAddress = "127.0.0.1", _Browser = "x", _ActionName = action, _Description = "d'escripción" };

        [Fact]
        public void RowsAreSavedLoadedUpdatedAndDeleted()
        {
            TAppLog log = NewLog("save");
            log.Save();
            // Save assigns the new row's ID to _ID.
            Assert.True(log._ID > 0);

            TAppLog loaded = new TAppLog(log._ID);
            Assert.Equal(new DateTime(2026, 3, 4, 5, 6, 7), loaded._DCreated);
            Assert.Equal("d'escripción", loaded._Description);
            // Two separate loads of one row collapse to one entry in a HashSet, so equality and
            // hashing follow the row, not the instance.
            Assert.Single(new HashSet<TAppLog> { loaded, new TAppLog(log._ID) });

            loaded._ActionName = "updated";
            loaded.Save();
            Assert.Equal("updated", new TAppLog(log._ID)._ActionName);

            loaded.DeleteThis();
            // Loading a deleted ID throws DBNotFoundException.
            Assert.Throws<DBNotFoundException>(() => new TAppLog(log._ID));
        }

        [Fact]
        public void APrimaryKeyClashRepairsTheSequence()
        {
            NewLog("first").Save();
            // AppLog IDs come from sequence AppLog_ID. Right after a save, current_value is the
            // last number issued.
            int current = (int)SQLOperations.GetUniqueValue("SELECT current_value FROM sys.sequences WHERE name like 'AppLog_ID'");
            // Inserting current + 1 by hand makes the next number the sequence issues one that is
            // already taken.
            SQLOperations.ExeCommand("INSERT INTO AppLog (ID, DCreated, ID_AppUser, AppComponentName, IPAddress, Browser, ActionName, Description) VALUES (" + (current + 1) + ", '20260101 00:00:00', 1, 'Tests', '', '', 'taken', '')");

            TAppLog log = NewLog("after clash");
            log.Save();
            // Save must recover from the key clash, land on a different ID, and leave the row
            // readable.
            Assert.NotEqual(current + 1, log._ID);
            Assert.Equal("after clash", new TAppLog(log._ID)._ActionName);
        }

        [Fact]
        public void UsersAreFoundByMailAndPassword()
        {
            // Passwords are compared in their EncryptPwd form. This user is disabled, so
            // GetAll(true) must list it and GetAll(false) must not.
            var user = new TAppUser { _DCreated = DateTime.UtcNow, _UserName = "Deshabilitado", _Mail = "db.disabled@galterex.local", _Pwd = TAppUser.EncryptPwd("x"), _Tip = "", _IsEnabled = false, _LastLogin = DateTime.UtcNow, _Description = "" };
            user.Save();

            // The seeded user 1 matches only with its own password. A wrong one gives a user whose
            // ID is not positive.
            Assert.Equal(1, TAppUser.GetUser("admin@galterex.local", TAppUser.EncryptPwd("Admin123!"))._ID);
            Assert.True(TAppUser.GetUser("admin@galterex.local", TAppUser.EncryptPwd("otra"))._ID <= 0);
            Assert.Equal(user._ID, TAppUser.GetByMail("db.disabled@galterex.local")._ID);
            Assert.Contains(TAppUser.GetAll(true), u => u._ID == user._ID);
            Assert.DoesNotContain(TAppUser.GetAll(false), u => u._ID == user._ID);
        }

        [Fact]
        public void SettingsAreStoredPerModuleAndUser()
        {
            TAppConfiguration.SetConfiguration("DatabaseTests", "plain", 42);
            TAppConfiguration.SetSecureConfiguration("DatabaseTests", "secret", "clave");
            Assert.Equal(42, TAppConfiguration.GetConfiguration("DatabaseTests", "plain", 0));
            Assert.Equal("clave", TAppConfiguration.GetSecureConfiguration("DatabaseTests", "secret"));
            Assert.Equal("def", TAppConfiguration.GetConfiguration("DatabaseTests", "missing", "def"));
            // The stored text of the secure entry differs from its plain value.
            string stored = (string)SQLOperations.GetUniqueValue("SELECT CValue FROM AppConfiguration WHERE ModuleName = 'DatabaseTests' AND CValue <> '42'");
            Assert.NotEqual("clave", stored);

            TAppUserConfiguration.setConfiguration(1, "DatabaseTests", true);
            Assert.True(TAppUserConfiguration.getConfiguration(1, "DatabaseTests", false));
            // User settings are kept per user, so user 2 falls back to the default.
            Assert.False(TAppUserConfiguration.getConfiguration(2, "DatabaseTests", false));
        }

        [Fact]
        public void ModulesAndSchedulesAreListed()
        {
            var module = new TModule { _DCreated = DateTime.UtcNow, _ModuleName = "DatabaseTests", _AppComponentName = "dbtests", _IsEnabled = true, _Description = "" };
            module.Save();
            Assert.Contains(TModule.ListModules(), m => m._ID == module._ID);

            var kept = new TFasecoldaSchedule { _ScheduleDays = 127, _StartTime = 60, _StartDate = DateTime.Today, _EndDate = DateTime.Today, _Indefinitely = true, _ParameterInfo = "TODAY", _Description = "kept", _DCreated = DateTime.UtcNow, _ID_AppUser = 1, _IsEnabled = false, _IsDeleted = false, _ClearData = true };
            var deleted = new TFasecoldaSchedule(kept) { _Description = "deleted", _IsDeleted = true };
            kept.Save();
            deleted.Save();
            var list = TFasecoldaSchedule.GetList();
            Assert.True(list.Single(s => s._ID == kept._ID)._ClearData);
            Assert.DoesNotContain(list, s => s._ID == deleted._ID);
        }

        [Fact]
        public void NullTextIsSavedAsEmpty()
        {
            TAppConfiguration.SetConfiguration("DatabaseTests", "cleared", "x");
            // Saving null must not fail, and reading afterwards gives the default, the same as a
            // missing setting.
            TAppConfiguration.SetConfiguration("DatabaseTests", "cleared", (string)null);
            Assert.Equal("def", TAppConfiguration.GetConfiguration("DatabaseTests", "cleared", "def"));
            TAppUserConfiguration.setConfiguration(1, "DatabaseTestsCleared", "x");
            TAppUserConfiguration.setConfiguration(1, "DatabaseTestsCleared", (string)null);
            Assert.Equal("def", TAppUserConfiguration.getConfiguration(1, "DatabaseTestsCleared", "def"));

            var cfg = new TAppConfiguration { _ModuleName = "DatabaseTests", _CName = "nulo", _CValue = "x" };
            cfg.Save();
            cfg._CValue = null;
            cfg.Save();
            // Saving a null _CValue directly stores an empty string.
            Assert.Equal("", new TAppConfiguration(cfg._ID)._CValue);

            var sched = new TFasecoldaSchedule { _ScheduleDays = 1, _StartDate = DateTime.Today, _EndDate = DateTime.Today, _ParameterInfo = "TODAY", _Description = "x", _DCreated = DateTime.UtcNow, _ID_AppUser = 1 };
            sched.Save();
            sched._ParameterInfo = null;
            sched._Description = null;
            sched.Save();
            Assert.Equal("", new TFasecoldaSchedule(sched._ID)._Description);
        }

        [Fact]
        public void ValuesKeepTheirFractionUnderACultureWithADecimalComma() => QueryBuilderTests.InColombia(() =>
        {
            // Each value carries a fraction that must read back unchanged, on insert and on update
            // alike.
            var guia = new TFasecoldaCambiosGuia { _RowGroup = "coma", _DCreated = DateTime.UtcNow, _Field_valorUM = 1250.5 };
            guia.Save();
            guia._Field_valor = 2.25;
            guia.Save();
            var modelo = new TFasecoldaCambiosGuiaModelo { _ID_FasecoldaCambiosGuia = guia._ID, _RowGroup = "coma", _DCreated = DateTime.UtcNow, _valor = 28900.5 };
            modelo.Save();

            var stored = new TFasecoldaCambiosGuia(guia._ID);
            Assert.Equal(1250.5, stored._Field_valorUM);
            Assert.Equal(2.25, stored._Field_valor);
            Assert.Equal(28900.5, new TFasecoldaCambiosGuiaModelo(modelo._ID)._valor);
        });

        [Fact]
        public void AnOpenReaderKeepsItsConnectionAndTheSessionIdIsRead()
        {
            // SPID is the server session id and must be positive.
            Assert.True(EngineInfo.SPID() > 0);
            NewLog("reader").Save();
            // A second query runs while this reader is still open, and the reader must still read
            // its first row afterwards.
            using (var reader = SQLOperations.GetReader("SELECT ID FROM AppLog"))
            {
                Assert.NotNull(SQLOperations.GetUniqueValue("SELECT COUNT(0) FROM AppLog"));
                Assert.True(reader.Read());
            }
        }

        [Fact]
        public void ProceduresTakeNullParametersAndReturnABigintAsInt()
        {
            // The procedure returns the bigint MAX only when @texto is NULL and yields NULL
            // otherwise. Its answer therefore shows whether a null parameter reaches the server as
            // SQL NULL.
            SQLOperations.ExeCommand("CREATE PROCEDURE DatabaseTestsLast @texto varchar(20) AS SELECT CAST(MAX(ID) AS bigint) FROM AppLog WHERE @texto IS NULL");
            NewLog("procedure").Save();
            int last = (int)SQLOperations.GetUniqueValue("SELECT MAX(ID) FROM AppLog");
            // GetUniqueInt returns the bigint as int. SPCall through a SQLServer built from the
            // first configured connection string returns it as long.
            Assert.Equal(last, new StoreProcedureCall("DatabaseTestsLast").AddParam("texto", null).GetUniqueInt());
            var db = new SQLServer(System.Configuration.ConfigurationManager.ConnectionStrings[0].ConnectionString);
            Assert.Equal((long)last, db.UniqueValue(new SPCall("DatabaseTestsLast").AddParam("texto", null)));
        }

        [Fact]
        public void AnUnreachableServerFailsTheQueryInsteadOfHanging()
        {
            // This is a copy of the running config with the SQL port replaced by port 1 and the
            // connect timeout set to 1 second.
            string config = Path.Combine(Path.GetTempPath(), "unreachable" + Guid.NewGuid().ToString("N") + ".config");
            File.WriteAllText(config, Regex.Replace(File.ReadAllText(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Replace("127.0.0.1," + Stack.SqlPort, "127.0.0.1,1"), @"Connect Timeout=\d+", "Connect Timeout=1"));
            // The altered file takes effect only in a fresh AppDomain whose ConfigurationFile
            // points at it.
            var domain = AppDomain.CreateDomain("unreachable", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            // The test fails if the query hasn't finished within 60 seconds. The thrown type's
            // name comes back through the domain's data slot.
            Assert.True(Task.Run(() => domain.DoCallBack(QueryUnreachable)).Wait(TimeSpan.FromSeconds(60)), "the query hangs");
            Assert.Equal(nameof(DBConnectionException), domain.GetData("error"));
            AppDomain.Unload(domain);
            File.Delete(config);
        }

        private static void QueryUnreachable()
        {
            // Runs inside the other domain and stores only the exception's type name, which the
            // outer domain compares by name.
            try { SQLOperations.GetUniqueValue("SELECT 1"); }
            catch (Exception e) { AppDomain.CurrentDomain.SetData("error", e.GetType().Name); }
        }
    }
}
