/*
 * Entry point that loads settings, picks a run mode from the command line and routes all logging.
 * Main reads flags from ConfigurationManager and fixes the log file, then scans the arguments.
 * One-shot options (help, an Oracle query test, reprocessing a row group) run and return, while -c
 * and -d only set flags. Without a one-shot option, a Service instance either runs in the
 * foreground under -c or is handed to the service control manager. The static flags set here are
 * read later by Service and OsirisRecord, so Main must set them before those run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.ServiceProcess;
using AppEngine.Data;
using AppEngine.Settings;
using AppEngine.Lib;
using System.Text;

namespace ConsultaFasecolda
{
    static class MainController
    {
        public const string MODULE_NAME = "FasecoldaScheduler";
        /// <summary>
        /// Set only by -c. It makes WriteLog echo to the console and makes Service.StartExecution
        /// block on its worker thread.
        /// </summary>
        public static bool IsConsole { get; private set; } = false;
        public static bool DebugMode { get; private set; } = false;
        public static bool VerboseListEvents { get; private set; }
        public static bool VerboseRunning { get; private set; }
        /// <summary>
        /// Number of years before the current year from which OsirisRecord.CreateBaseStructure adds
        /// a second _Nuevo column per year; it is 2 when the setting is absent.
        /// </summary>
        public static int SEPARATE_VALUE_YEAR_FROM_LAST { get; private set; }

        [STAThread]
        public static void Main(string[] args)
        {
            // Sets the process default culture to en-US, so text built with the default culture,
            // such as double.ToString in OsirisRecord.Model, uses a dot as the decimal separator.
            var en_us = new CultureInfo("en-US");
            CultureInfo.DefaultThreadCurrentCulture = en_us;
            CultureInfo.DefaultThreadCurrentUICulture = en_us;

            // Config is read before the arguments, so -d can turn DebugMode on even when IsDebug
            // is false; no argument turns it off.
            DebugMode = ConfigurationManager.GetBool("IsDebug", false);
            VerboseListEvents = ConfigurationManager.GetBool("ListEvents", true);
            VerboseRunning = ConfigurationManager.GetBool("RunningEvents", true);
            SEPARATE_VALUE_YEAR_FROM_LAST = ConfigurationManager.GetInt("SeparateValueYearFromLast", 2);
            Log.AppName = "ConsultaFasecolda";
            setLogPath();

            for (int i=0; i < args.Length; i++)
            {
                var parameter = args[i];
                // Arguments that start with neither a dash nor a slash are skipped. A slash form
                // passes this test but matches no case, so it is ignored.
                if (parameter[0] == '-' || parameter[0] == '/')
                {
                    // Options are handled left to right. A flag such as -d must come before a
                    // one-shot option, because that option returns and later arguments are never
                    // read.
                    switch (parameter.ToLower())
                    {
                        case "-c":
                            IsConsole = true;
                            break;
                        case "-d":
                            DebugMode = true;
                            break;
                        case "-?":
                            ShowHelp();
                            return;
                        case "-t":
                            // The next argument is consumed as the SQL text. -tp runs the same
                            // test and also prints the password.
                            TestOracleConnection(args[++i], false);
                            return;
                        case "-tp":
                            TestOracleConnection(args[++i], true);
                            return;
                        case "-pc":
                            WriteLog("Console", "Iniciando procesamiento con ClearBefore activo");
                            // The next argument names the row group. The bool is true here and
                            // false for -pn, matching the ClearBefore state written to the log.
                            // The scheduler is never started on this path.
                            new FasecoldaInfo(args[++i], true);
                            WriteLog("Console", "Procesamiento finalizado");
                            return;
                        case "-pn":
                            WriteLog("Console", "Iniciando procesamiento sin ClearBefore");
                            new FasecoldaInfo(args[++i], false);
                            WriteLog("Console", "Procesamiento finalizado");
                            return;
                    }
                }
            }

            Service serviceInstance = new Service();
            if (IsConsole)
            {
                try
                {
                    // Under -c, StartExecution joins the worker thread, so this call blocks until
                    // the loop ends; an exception is logged and Main returns.
                    serviceInstance.StartExecution();
                }catch(Exception ex)
                {
                    Log.RegisterEvent("Error crítico en servicio: " + BuildExceptionMessage(ex), Log.RegisterEventType.ERROR);
                }
                return;
            }
            else
            {
                try
                {
                    // Blocks while the service control manager drives OnStart, OnPause, OnContinue
                    // and OnStop on serviceInstance.
                    ServiceBase.Run(serviceInstance);
                }catch(Exception ex)
                {
                    Log.RegisterEvent("Error crítico en servicio: " + BuildExceptionMessage(ex), Log.RegisterEventType.ERROR);
                }
            }
        }

        #region Methods

        /// <summary>
        /// Puts logs in a Logs folder beside the executable, in one file named by the local start
        /// date. The path is computed once, so a run that crosses midnight keeps writing to the
        /// start day's file. A failed folder creation is ignored.
        /// </summary>
        private static void setLogPath()
        {
            FileInfo curInfo = new FileInfo(System.Reflection.Assembly.GetEntryAssembly().Location);
            string pathLogs = curInfo.DirectoryName + "\\Logs\\";
            if (!Directory.Exists(pathLogs))
            {
                try
                {
                    Directory.CreateDirectory(pathLogs);
                }catch { }
            }
            // The Replace collapses a doubled separator. For example, DirectoryName C:\ plus
            // \Logs\ gives C:\\Logs\, which becomes C:\Logs\.
            Log.LogPath = (pathLogs + "Log" + DateTime.Now.ToString("yyyyMMdd") + ".log").Replace("\\\\", "\\");
        }

        /// <summary>
        /// Builds one Log entry tagged with the component, attaches each values pair as extra info,
        /// then writes it. In console mode the same content is echoed as a framed block. as_error
        /// changes only the event type and the Error: prefix. A null values map adds nothing.
        /// </summary>
        public static void WriteLog(string component, string message, bool as_error = false, Dictionary<string,string> values = null)
        {
            Log.RegisterEventType log_type = Log.RegisterEventType.INFORMATION;
            if (as_error) log_type = Log.RegisterEventType.ERROR;
            var log = Log.GetLog("Service FasecoldaGuiaValores::"+ component, message, log_type);

            if (IsConsole)
            {
                Console.WriteLine("| " + DateTime.Now.ToString("ddMMMyyyy HH:mm:ss").ToUpper() +
                    " " + component);

                Console.WriteLine("|   " + (as_error ? "Error: " : "") + message);
            }

            if(values != null)
            {
                if(IsConsole)
                {
                    Console.WriteLine("|   Values:");
                }
                foreach(string key in values.Keys)
                {
                    log.AddInfo(key, values[key]);
                    if(IsConsole)
                    {
                        // Keys are left-aligned in a 20-character column so the values line up.
                        Console.WriteLine("|     " + string.Format("{0,-20}", key)+": "+values[key]);
                    }
                }
            }

            if (IsConsole)
            {
                Console.WriteLine("+---------------");
            }
            log.WriteLog();
        }

        /// <summary>
        /// Joins the message of the exception and of each nested InnerException, outermost first.
        /// Each inner message goes on its own line after a dash.
        /// </summary>
        private static string BuildExceptionMessage(Exception ex)
        {
            StringBuilder msg = new StringBuilder();
            msg.Append(ex.Message);
            Exception inner = ex.InnerException;
            while (inner != null)
            {
                msg.Append("\n- ").Append(inner.Message);
                inner = inner.InnerException;
            }
            return msg.ToString();
        }

        /// <summary>
        /// Diagnostic for -t and -tp. It logs the Oracle settings with the password masked as one
        /// asterisk per character, runs query and prints the result as a table of 15-character
        /// cells. Errors from the connection or the query are printed, not thrown.
        /// </summary>
        private static void TestOracleConnection(string query, bool show_pwd)
        {
            string host = Galterex.Process.Data.TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_osiris_host", string.Empty);
            string ssid = Galterex.Process.Data.TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_osiris_ssid", string.Empty);
            int port = Galterex.Process.Data.TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_osiris_port", 0);
            // User and password come from the secure configuration reader, unlike the plain
            // settings around them.
            string user = Galterex.Process.Data.TAppConfiguration.GetSecureConfiguration(MODULE_NAME, "fasecolda_sched_osiris_user");
            string pwd = Galterex.Process.Data.TAppConfiguration.GetSecureConfiguration(MODULE_NAME, "fasecolda_sched_osiris_pwd");
            string table = Galterex.Process.Data.TAppConfiguration.GetConfiguration(MODULE_NAME, "fasecolda_sched_osiris_table", string.Empty);

            WriteLog("TestOracleConnection()", "Conectando base de datos ORACLE", false, new Dictionary<string, string>()
            {
                { "Host", host },
                { "SSID", ssid },
                { "Port", port.ToString() },
                { "User", user },
                { "Pwd", new string('*',pwd.Length) },
                { "Table", table }
            });
            if (show_pwd)
            {
                Console.WriteLine("Pwd: " + pwd);
            }

            DBOracle db = new DBOracle(DBOracle.BuildConnectionString(host,ssid,user,pwd,port));
            try
            {
                Console.WriteLine();
                using (var data = db.Data(query))
                {
                    foreach(System.Data.DataColumn column in data.Columns)
                    {
                        Console.Write(string.Format("{0,-15} |", column.ColumnName));
                    }
                    foreach(System.Data.DataRow row in data.Rows)
                    {
                        Console.WriteLine();
                        foreach(var value in row.ItemArray)
                        {
                            Console.Write(string.Format("{0,-15} |", value.ToString()));
                        }
                    }
                }
            }catch(Exception ex)
            {
                Console.WriteLine("Exception:");
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Only prints usage text. Main returns right after it, so -? never starts the scheduler.
        /// </summary>
        private static void ShowHelp()
        {
            Console.Write("\r\nConsulta Fasecolda - Service\r\nCreado por Proveedor Ejemplo para Aseguradora Ejemplo (2023)\r\nhttps://soporte.example\r\n\r\nRealiza consultas a Fasecolda de acuerdo a la configuración definida en BrareVio Web\r\nParámetros de consola:\r\n-c   Ejecución de este servicio por consola\r\n\r\n-d   Activar Modo Debug\r\n\r\n-pc  Procesar cargue existente limpiando información previa en Oracle\r\n     Sintaxis:\r\n     -pc <row-group>\r\n\r\n-pn  Procesar cargue existente sin limpiar datos previos en Oracle\r\n     Sintaxis:\r\n     -pn <row-group>\r\n\r\n-t   Probar conexión Oracle existente\r\n     Sintaxis:\r\n     -t \"<query>\"\r\n");
        }
        #endregion
    }
}
