/*
 * Keeps a static list of SqlConnection wrappers and runs SQL text, stored procedures and schema
 * queries against SQL Server through it, retrying some failures. Each execute method takes a
 * wrapper from GetConnection, which marks it IsWorking, runs the command, and clears IsWorking in
 * a finally block; a SQL failure closes the wrapper, and a later GetConnection scan reopens it on
 * a background task. Initialize, run from the static constructor, loads pool size, retry count and
 * logging switches, while the connection string is read on the first Connect. A timer started by
 * add_connection closes and removes wrappers idle longer than a configured number of minutes, and
 * stops once one wrapper remains.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Timers;
using AppEngine.Lib;
using AppEngine.Settings;
using AppEngine.AppException;

namespace AppEngine.Data.Dao.dbengine
{
    /// <summary>
    /// Every field and method here is static, so callers use the class name directly and all of
    /// them share one pool of connections, one set of counters and one set of settings.
    /// </summary>
    public abstract class SQLOperations
    {
        /// <summary>
        /// Wraps one SqlConnection with the flags the pool relies on: IsWorking marks it as handed
        /// out, IsOpened marks a successful open, and last_use drives the idle check. Connect and
        /// CloseConnection both return early while a connect is in progress, so a wrapper being
        /// reopened by a background task is not disposed underneath it.
        /// </summary>
        class ConnectionManager
        {
            /// <summary>
            /// Replaced by a new SqlConnection on each Connect and set to null by CloseConnection,
            /// so code reading it must allow for null between those calls.
            /// </summary>
            public SqlConnection connection;
            /// <summary>
            /// True while a caller owns this wrapper; GetConnection sets it under ConnectionsLock
            /// and each execute method clears it in a finally block.
            /// </summary>
            public bool IsWorking;
            /// <summary>
            /// Set only after the SqlConnection reports Open, either directly in Connect or later
            /// from the StateChange handler; GetConnection hands out only wrappers with this flag
            /// set.
            /// </summary>
            public bool IsOpened;
            /// <summary>
            /// UTC time of the last hand-out; Check_connections_Elapsed subtracts it from
            /// DateTime.UtcNow, so it must stay in UTC.
            /// </summary>
            public DateTime last_use;
            /// <summary>
            /// Position of the wrapper in Connections, used only in log lines; add_connection sets
            /// it to -1 until the wrapper is stored in the list.
            /// </summary>
            public int CurrentIndex;
            /// <summary>
            /// Re-entry guard for Connect; cleared in Connect's finally block and also by the
            /// StateChange handler.
            /// </summary>
            private bool ConnectionInProgress = false;
            /// <summary>
            /// Per-wrapper copy of the shared connection string, possibly with an Application Name
            /// prefix added in Connect.
            /// </summary>
            private string string_connection;
            /// <summary>
            /// Disposes the SqlConnection and resets both flags, so the wrapper counts as closed
            /// and free; it stays in Connections, and GetConnection reopens it on its next scan.
            /// While a Connect is running on this wrapper the call does nothing.
            /// </summary>
            public void CloseConnection()
            {
                if (ConnectionInProgress) return;

                if (connection != null)
                {
                  connection.Dispose();
                }
                connection = null;
                IsOpened = false;
                IsWorking = false;
                Log.RegisterEvent(String.Format("Conexión cerrada [{0}]", CurrentIndex));
            }
            /// <summary>
            /// Opens a fresh SqlConnection for this wrapper without throwing to the caller; success
            /// is read afterwards from IsOpened. A wrapper that is already open is left as it is.
            /// </summary>
            public void Connect()
            {
                if (ConnectionInProgress) return;
                ConnectionInProgress = true;
                // This early return happens before the try/finally, so the guard is cleared by
                // hand here.
                if (IsOpened && connection.State == ConnectionState.Open)
                {
                    ConnectionInProgress = false;
                    return;
                }

                try
                {
                    // Any previous connection object is disposed before a new one replaces it.
                    if (connection != null)
                    {
                      connection.Dispose();
                    }
                    // An empty shared string means it has not been read yet. Forcing Initialized
                    // to false makes Initialize rebuild all static state, including a new empty
                    // Connections list and reset counters, before ReadStringConnection fills
                    // StringConnection.
                    if (String.IsNullOrEmpty(StringConnection))
                    {
                        Initialized = false;
                        Initialize();
                        ReadStringConnection();
                    }                   
                    string_connection = StringConnection;

                    // When the configured string has no Application Name, one carrying the UTC
                    // tick count is prepended; this makes each wrapper's string distinct, and
                    // SqlClient keeps a separate internal pool for each distinct connection
                    // string.
                    if (!string_connection.Contains("Application Name"))
                    {
                        string_connection = "Application Name=AppEngine_" + DateTime.UtcNow.Ticks + ";" + string_connection;
                    }
                
                    try
                    {
                        connection = new SqlConnection(string_connection);

                        if (connection == null)
                        {
                            Log.RegisterEvent("No es posible inicializar objecto SqlConnection", Log.RegisterEventType.ERROR);
                            return;
                        }
                      
                        // Open can leave the state at Connecting; the loop below polls it at most
                        // five times with 50 ms sleeps, so it waits up to 250 ms before leaving
                        // the rest to the StateChange handler.
                        connection.Open();

                        for (var intentos = 0; intentos < 5; intentos++)
                        {
                         
                            try
                            {
                                if (connection.State == ConnectionState.Connecting)
                                {
                                    Log.RegisterEvent("OpenConnection: Estado Connecting. Esperando 50ms");
                                    System.Threading.Thread.Sleep(50);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            catch(NullReferenceException)
                            {
                                // A NullReferenceException while polling marks the wrapper closed
                                // and free; the outer finally still clears the guard.
                                IsWorking = false;
                                IsOpened = false;
                                return;
                            }                                                       
                        }

                        // Only an Open state sets IsOpened; IsWorking stays false because
                        // add_connection and GetConnection decide who takes the wrapper.
                        if (connection.State == ConnectionState.Open)                        
                        {                         
                            IsOpened = true;
                            IsWorking = false;
                        }
                        else
                        {                           
                            // Otherwise IsOpened stays false and the handler registered here sets
                            // it if the connection reaches Open later.
                            Log.RegisterEvent("OpenConnection: Estado " + connection.State.ToString() + ". Registrando Listener de cambio de estado asíncrono");
                            connection.StateChange += Connection_StateChange;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Open failures are logged and swallowed; callers learn of them only
                        // through IsOpened being false.
                        Log.RegisterEvent("Error al abrir una conexión a la base de datos", ex, Log.RegisterEventType.ERROR);
                        // The connection string is logged with its Password key removed through
                        // SqlConnectionStringBuilder.
                        var safeConnectionString = new SqlConnectionStringBuilder(connection.ConnectionString);
                        safeConnectionString.Remove("Password");
                        Log.RegisterEvent("StringConnection: " + safeConnectionString.ConnectionString);
                        IsWorking = false;
                        IsOpened = false;
                        // Errors while disposing are ignored so the method can still reach its
                        // finally block.
                        try
                        {
                            if (connection != null)
                            {
                                connection.Dispose();
                            }                            
                        }
                        catch
                        {

                        }
                    }
                }
                finally
                {
                    // Runs on every exit from the try, including the early returns inside it, so
                    // the guard is cleared whenever Connect leaves after this point.
                    ConnectionInProgress = false;
                }                
            }

            /// <summary>
            /// Raised by SqlClient for the connection registered in Connect; it clears the guard
            /// and marks the wrapper opened when the new state is Open.
            /// </summary>
            private void Connection_StateChange(object sender, StateChangeEventArgs e)
            {
                ConnectionInProgress = false;
                if (connection.State == ConnectionState.Open)
                {
                    IsOpened = true;
                }
            }
        }
        /// <summary>
        /// The pool, in the order wrappers were added; GetConnection scans from index 0, so lower
        /// indexes are reused first.
        /// </summary>
        static List<ConnectionManager> Connections;
        // Guards Connections and each connection's IsWorking between request threads and the idle check.
        static readonly object ConnectionsLock = new object();
        /// <summary>
        /// Cached Connections.Count, reassigned after every add or remove; the pool loops use it as
        /// their bound instead of reading the list count.
        /// </summary>
        static int CurrentCountConnections;
        /// <summary>
        /// From the PoolConnection setting, default 50; add_connection refuses to add once the
        /// count exceeds it.
        /// </summary>
        static int MAX_CONNECTIONS;
        /// <summary>
        /// Shared connection string, empty until ReadStringConnection runs during the first
        /// Connect.
        /// </summary>
        static string StringConnection;
        /// <summary>
        /// Logs every statement with its attempt number and connection index, and also turns on the
        /// idle-check logs.
        /// </summary>
        static bool IsDebug;
        /// <summary>
        /// From MaxDBExecutions, default 3; it bounds the retry loop of every execute method, the
        /// connect attempts in add_connection and both waiting phases of GetConnection.
        /// </summary>
        static int MAX_TRY_EXECUTIONS;
        /// <summary>
        /// When set, each statement's elapsed milliseconds are logged under a Watchdog entry.
        /// </summary>
        static bool timeMeasure;
        /// <summary>
        /// Defaults to true, so idle-check logging is on unless the setting turns it off.
        /// </summary>
        static bool logExtendedCheckConnections;
        
    /// <summary>
    /// Idle-check timer; null while not running, which start_check_connections tests to avoid
    /// starting a second one.
    /// </summary>
    static System.Timers.Timer check_connections;

        /// <summary>
        /// Incremented on every GetConnection call, so retries and GetSchema calls are counted too;
        /// exposed through _ExecutionCount.
        /// </summary>
        static long ExecutionCount = 0;
        static DateTime StartTime = DateTime.Now;
        /// <summary>
        /// Highest pool size seen after an add, kept by add_connection.
        /// </summary>
        static int TopConnections = 0;
        /// <summary>
        /// Incremented on each attempt inside add_connection, including attempts refused by the
        /// size limit.
        /// </summary>
        static int AddConnectionRequestCount = 0;
        /// <summary>
        /// Minutes a wrapper may go unused before the idle check closes and removes it; default 4.
        /// </summary>
        static int MaxIddleConnectionMinutes = 0;

        /// <summary>
        /// Lets Initialize do its work only once; Connect clears it to force a full reset when the
        /// connection string is still empty.
        /// </summary>
        static bool Initialized = false;
        /// <summary>
        /// The static constructor runs before the first use of any static member, so settings are
        /// loaded before the first query.
        /// </summary>
        static SQLOperations()
        {
          Initialize();
        }
        /// <summary>
        /// Resets pool state and counters and reads the settings from ConfigurationManager.
        /// Initialized is set only at the end, and a failure while logging the settings returns
        /// with it still false, so the next call does the whole reset again.
        /// </summary>
        static void Initialize()
        {
            if (Initialized)
            {
                return;
            }

            // Replaces the pool list with an empty one and drops the timer reference, so the next
            // add_connection starts a new timer.
            Connections = new List<ConnectionManager>();
            CurrentCountConnections = 0;
            check_connections = null;
            StringConnection = String.Empty;            
            ExecutionCount = 0;
            StartTime = DateTime.Now;
            TopConnections = 0;
            AddConnectionRequestCount = 0;

            //Configurating database connection
            
            MAX_CONNECTIONS = ConfigurationManager.GetInt("PoolConnection", 50);
            IsDebug = ConfigurationManager.GetBool("IsDebug", false);
            MAX_TRY_EXECUTIONS = ConfigurationManager.GetInt("MaxDBExecutions", 3);
            timeMeasure = ConfigurationManager.GetBool("timeMeasure", false);
            MaxIddleConnectionMinutes = ConfigurationManager.GetInt("MaxIddleConnectionMinutes", 4);
            logExtendedCheckConnections = ConfigurationManager.GetBool("logExtendedCheckConnections", true);
            try
            {
                // The float sample in this log shows which decimal separator the current culture
                // prints.
                Log.RegisterEvent("Inicializando objectos de acceso a datos",
                              Log.RegisterEventType.INFORMATION,
                              new string[] {
                              "MAX_CONNECTIONS: [" + MAX_CONNECTIONS + "]",
                              "IsDebug: [" + IsDebug.ToString() + "]",
                              "MAX_TRY_EXECUTIONS: [" + MAX_TRY_EXECUTIONS + "]",
                              "timeMeasure: [" + timeMeasure.ToString() + "]",
                              "MaxIddleConnectionMinutes: [" + MaxIddleConnectionMinutes + "]",
                              "logExtendedCheckConnections: [" + logExtendedCheckConnections.ToString() + "]",
                              "Float/Double Print Format: [" + Convert.ToSingle(0.99).ToString() + "]" },
                              "");

            }
            catch
            {
                // Leaving the flag false makes the next call to Initialize repeat the whole reset.
                Initialized = false;
                return;
            }

            // If the current culture prints 0.99 with a comma, any number formatted into SQL text
            // by string concatenation would be read wrongly by SQL Server, so this is logged as an
            // error at startup.
            if (Convert.ToSingle(0.99).ToString().Contains(","))
            {
                Log.RegisterEvent("El formato de impresión Float/Double puede causar errores en las sentencias SQL",
                             Log.RegisterEventType.ERROR);
            }

            Initialized = true;
        }
        /// <summary>
        /// Cleared after the first read, so the connection-string warnings are logged once per
        /// process, on the first read only.
        /// </summary>
        static bool ShowRecommendations = true;
        /// <summary>
        /// Loads connection string 0 from configuration and, when the text has no Password key,
        /// appends one built by GetPwd. The check is a plain case-sensitive substring test, so any
        /// occurrence of the word counts as present.
        /// </summary>
        private static void ReadStringConnection()
        {   
            if ( ! Initialized )
            {
              Initialize();                
            }
            // Index 0 selects the first configured connection string; all connections in this pool
            // use it.
            StringConnection = ConfigurationManager.GetStringConnection(0);

            if ( ! StringConnection.Contains("Password"))
            {
                StringConnection += GetPwd();
            }
            else
            {
                if (ShowRecommendations)
                {
                    Log.RegisterEvent("StringConnection. El password se encuentra en texto claro. Se recomienda cifrarlo en la configuración [dbpwd]", Log.RegisterEventType.WARN, null, "");
                }
            }          
            if (ShowRecommendations)
            {
                if ( ! StringConnection.Contains("Max Pool Size"))
                {
                    Log.RegisterEvent("StringConnection. Se recomienda incluir el parámetro [Max Pool Size] en la cadena de conexión", Log.RegisterEventType.WARN, null, "");
                }

                if ( ! StringConnection.Contains("Connect TimeOut"))
                {
                    Log.RegisterEvent("StringConnection. Se recomienda incluir el parámetro [Connect TimeOut] en la cadena de conexión", Log.RegisterEventType.WARN, null, "");
                }
                ShowRecommendations = false;
            }            
        }
        /// <summary>
        /// Builds a Password= fragment from the decrypted dbpwd setting; the fragment is appended
        /// with no separator, so the configured string must end with a semicolon for the result to
        /// parse.
        /// </summary>
        private static string GetPwd()
        {
            string pwd = AppEngine.Settings.ConfigurationManager.GetString("dbpwd", string.Empty);
            if (string.IsNullOrEmpty(pwd))
            {
                return "Password=" + Crypto.Decrypt("");
            }
            return "Password=" + Crypto.Decrypt(pwd);
        }

        /// <summary>
        /// Starts the repeating idle-check timer unless one already exists. DatabaseChecks is in
        /// minutes: the default 5 gives 1000 * 60 * 5 = 300000 ms. System.Timers.Timer raises
        /// Elapsed on a thread-pool thread, which is why the check takes ConnectionsLock.
        /// </summary>
        private static void start_check_connections()
        {
            if (check_connections != null)
            { return; }

            var DatabaseChecks = AppEngine.Settings.ConfigurationManager.GetInt("DatabaseChecks", 5);
            Log.RegisterEvent("CheckConnections. Iniciando verificador de conexiones asíncrono", Log.RegisterEventType.INFORMATION, new string[] { "DatabaseChecks: [" + DatabaseChecks + "min]" }, "");
            check_connections = new System.Timers.Timer(1000 * 60 * DatabaseChecks);
            check_connections.Elapsed += Check_connections_Elapsed;
            check_connections.Start();
        }
        /// <summary>
        /// Logs the exception summary, its Data entries and each SqlError in three separate try
        /// blocks, so a failure while building one block does not stop the other two from being
        /// logged.
        /// </summary>
        private static void PrintSQLError(System.Data.SqlClient.SqlException ex, string source_method)
        {
            try
            {
                Log.RegisterEvent("SQLOperations. SQL Error detail:",
                                Log.RegisterEventType.ERROR,
                                new string[] {
                                String.Format("ClientConnectionID: [{0}]", ex.ClientConnectionId),
                                String.Format("ErrorCount: [{0}]", ex.Errors.Count),
                                "HelpLink: [" + ex.HelpLink + "]",
                                String.Format("HResult: [{0}]", ex.HResult),
                                String.Format("LineNumber: [{0}]", ex.LineNumber),
                                "Message: [" + ex.Message + "]",
                                String.Format("Number: [{0}]", ex.Number),
                                "Procedure: [" + ex.Procedure + "]",
                                "Server: [" + ex.Server + "]",
                                "Source: [" + ex.Source + "]",
                                String.Format("State: [{0}]", ex.State),
                                "MethodInvoked: [" + ex.TargetSite.Name + "]",
                                "SourceMethod: [" + source_method + "]" },
                                ""
                                );
            }
            catch (Exception e2)
            {
                Log.RegisterEvent("Error al imprimir ErrorDetail", e2, Log.RegisterEventType.ERROR);
            }
            
            try
            {
                List<string> details = new List<string>();
                // Data holds extra key/value pairs attached to the exception; each is logged as
                // key : [value].
                foreach (var key in ex.Data.Keys)
                {
                    details.Add(String.Format("{0} : [{1}]", key, ex.Data[key]));
                }

                Log.RegisterEvent("SQLOperations. DataError Details", Log.RegisterEventType.ERROR, details.ToArray(), "");
            }
            catch (Exception e2)
            {
                Log.RegisterEvent("Error al imprimir ErrorData Details", e2, Log.RegisterEventType.ERROR);
            }

            try
            {
                for (int index = 0, max = ex.Errors.Count; index < max; index++)
                {
                    Log.RegisterEvent("SQLOperations. Error " + index + " details",
                                Log.RegisterEventType.ERROR,
                                new string[] {
                                "Source: [" + ex.Errors[index].Source + "]",
                                String.Format("Number: [{0}]", ex.Errors[index].Number),
                                string.Format("State: [{0}]", ex.Errors[index].State),
                                string.Format("Class: [{0}]", ex.Errors[index].Class),
                                "Server: [" + ex.Errors[index].Server + "]",
                                "Message: [" + ex.Errors[index].Message + "]",
                                "Procedure: [" + ex.Errors[index].Procedure + "]",
                                string.Format("LineNumber: [{0}]", ex.Errors[index].LineNumber) },
                                ""
                                );
                }
            }
            catch(Exception e2)
            {
                Log.RegisterEvent("Error al imprimir ErrorCount Details", e2, Log.RegisterEventType.ERROR);
            }
        }       

        /// <summary>
        /// Returns a schema collection from the connection's GetSchema. ForceNewConnection skips
        /// the idle-wrapper scan, so GetConnection first tries to add a new wrapper and then takes
        /// the first open, free one. There is no retry here: errors are logged and rethrown.
        /// </summary>
        internal static DataTable GetSchema(string CollectionName, string[] restrictionValues)
        {
            Stopwatch time_measure = null;
            ConnectionManager connection = GetConnection(true);
            if (timeMeasure)
            {
                time_measure = new Stopwatch();
                time_measure.Start();
            }
            try
            {
                return connection.connection.GetSchema(CollectionName, restrictionValues);
            }
            catch (Exception ex)
            {
                Log.RegisterEvent("Error al obtener esquema de tabla. GetSchema. CollectionName: " + CollectionName, ex, Log.RegisterEventType.ERROR, restrictionValues, "");
                throw;
            }
            finally
            {
                // Releases the wrapper on both success and failure.
                connection.IsWorking = false;
                if (timeMeasure)
                {
                    time_measure.Stop();
                    Log.RegisterEvent("Watchdog",
                                    Log.RegisterEventType.INFORMATION,
                                    new string[] {
                                        "Sentence: GetSchema()",
                                        "ElapsedTime: [" + time_measure.ElapsedMilliseconds + "ms]" },
                                    "");
                }
            }            
        }

        /// <summary>
        /// Read-only views of the counters for diagnostics.
        /// </summary>
        public static long _ExecutionCount => ExecutionCount;
        public static DateTime _StartTime => StartTime;
        public static int _TopConnections => TopConnections;
        public static int _AddConnectionRequestCount => AddConnectionRequestCount;


        /// <summary>
        /// Runs on each timer tick: logs pool statistics, then under ConnectionsLock closes and
        /// removes each wrapper whose last_use is more than MaxIddleConnectionMinutes old. Example
        /// with the default 4: a wrapper last used 4.5 minutes ago is removed, one last used 3.9
        /// minutes ago stays.
        /// </summary>
        private static void Check_connections_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Taken once, so every wrapper in this pass is measured against the same instant.
            var now = DateTime.UtcNow;
            int closedConnections = 0;
            if (IsDebug || logExtendedCheckConnections )
            {
                Log.RegisterEvent("CheckConnections. Ejecutando chequeo de conexiones",
                                Log.RegisterEventType.INFORMATION,
                                new string[] {
                                String.Format("TransaccionesSQL: [{0}]", ExecutionCount),
                                "FechaHora de inicio: [" + _StartTime.ToString("MMM-dd HH:mm:ss") + "]",
                                String.Format("Pico de conexiones: [{0}]", TopConnections),
                                String.Format("Nuevas conexiones solicitadas: [{0}]", AddConnectionRequestCount),
                                String.Format("Conexiones actuales: [{0}]", CurrentCountConnections) },
                                "");
            }
            
            lock (ConnectionsLock)
            for (int index = 0; index < CurrentCountConnections;) 
            {
                var connection = Connections[index];
                var diff = now - connection.last_use;
                if (diff.TotalMinutes > MaxIddleConnectionMinutes)
                {
                    if (IsDebug || logExtendedCheckConnections)
                    {
                        Log.RegisterEvent("CheckConnections",
                                        Log.RegisterEventType.INFORMATION,
                                        new string[] {
                                        "Cerrando conexión: [" + connection.CurrentIndex + "]",
                                        "Ultimo uso hace: [" + diff.TotalMinutes.ToString("0.0") + " minutos]",
                                        "Ultimo uso: [" + connection.last_use.ToString("HH:mm:ss") + "]" },
                                        "");
                    }
                    closedConnections++;
                    // A failing close is logged, and the wrapper is still removed below.
                    try
                    {
                        connection.CloseConnection();
                    }
                    catch(Exception e2)
                    {
                        Log.RegisterEvent("Error al cerrar conexión. Objeto eliminado",
                                        Log.RegisterEventType.INFORMATION,
                                        new string[] {
                                        "Cerrando conexión: [" + connection.CurrentIndex + "]",
                                        "Ultimo uso hace: [" + diff.TotalMinutes.ToString("0.0") + " minutos]",
                                        "Ultimo uso: [" + connection.last_use.ToString("HH:mm:ss") + "]", "Exception: [" + e2.Message + "]" },
                                        "");
                    }
                    // Removing the wrapper and refreshing the cached count together keeps the loop
                    // bound in step with the list.
                    Connections.Remove(connection);
                    CurrentCountConnections = Connections.Count;
                }
                else
                {
                    index++;
                }
            }

            // After removals, CurrentIndex is renumbered to match list positions; the loop starts
            // at 1, so the wrapper at index 0 keeps its earlier value.
            if (closedConnections > 0 && CurrentCountConnections > 1)
            {
                lock (ConnectionsLock)
                for (int index = 1; index < CurrentCountConnections; index++)
                {
                    Connections[index].CurrentIndex = index;
                }
            }

            // With exactly one wrapper left the timer is stopped and cleared, and the next
            // add_connection starts it again. With zero or several wrappers left it keeps running.
            if (CurrentCountConnections == 1)
            {
                if (IsDebug || logExtendedCheckConnections)
                {
                    Log.RegisterEvent("CheckConnections. Apagando verificador de conexiones asíncrono", Log.RegisterEventType.INFORMATION);
                }
                lock (ConnectionsLock)
                if (check_connections != null)
                {
                    check_connections.Stop();
                    check_connections.Dispose();
                    check_connections = null;
                }
            }
        }   
        /// <summary>
        /// Creates and opens a wrapper outside the lock, trying up to MAX_TRY_EXECUTIONS times, and
        /// adds it to the pool only if it opened. It returns without a result when the pool is over
        /// the limit or every attempt failed; GetConnection reads the outcome from the pool
        /// contents.
        /// </summary>
        private static void add_connection()
        {
            ConnectionManager connection;
            int tries = 0;
            do
            {
                AddConnectionRequestCount++;

                // The test is strictly greater, so with PoolConnection 50 an add still goes ahead
                // at 50 wrappers and stops once there are 51.
                if (CurrentCountConnections > MAX_CONNECTIONS)
                {
                    return;
                }
                Log.RegisterEvent("Solicitando nueva conexión a la base de datos", Log.RegisterEventType.INFORMATION);
                
                connection = new ConnectionManager();
                connection.last_use = DateTime.UtcNow;
                connection.CurrentIndex = -1;
                // Connect runs without the lock; the wrapper is not yet in Connections, so no
                // other thread can reach it.
                connection.Connect();
            } while (!connection.IsOpened && ++tries < MAX_TRY_EXECUTIONS);      
            if (!connection.IsOpened)
            {
                return;
            }
            lock (ConnectionsLock)
            {
                // CurrentIndex equals the list position at the moment of adding.
                connection.CurrentIndex = Connections.Count;
                Connections.Add(connection);
                CurrentCountConnections = Connections.Count;
                // Starts the idle timer if it is not running, which also restarts it after the
                // check stopped it.
                if (CurrentCountConnections >0)
                {
                    start_check_connections();
                }
            }
            Log.RegisterEvent("Conexión creada", Log.RegisterEventType.INFORMATION, new string[] { "CurrentIndexConnection: [" + connection.CurrentIndex + "]", "CurrentCountConnections: [" + CurrentCountConnections + "]" }, "");
            // Updated outside the lock, from the count as read here.
            TopConnections = TopConnections < CurrentCountConnections ? CurrentCountConnections : TopConnections;
        }

        /// <summary>
        /// Hands out a wrapper in three phases: reuse an idle open one, else add wrappers until
        /// some wrapper is open, else poll the pool for an open free one. The chosen wrapper is
        /// marked IsWorking and given a fresh last_use under ConnectionsLock, so two threads in
        /// this method cannot take the same wrapper. Callers must clear IsWorking when done.
        /// </summary>
        private static ConnectionManager GetConnection(bool ForceNewConnection = false)
        {
            ConnectionManager connection;

            // Counted before any work, so failed hand-outs are included.
            ExecutionCount++;

            if ( ! ForceNewConnection)
            {
                lock (ConnectionsLock)
                for (int i = 0; i < CurrentCountConnections; i++)
                {
                    connection = Connections[i];
                    if (connection.IsWorking)
                    {
                        continue;
                    }
                    // A free but closed wrapper is reopened on a background task and skipped for
                    // now; pending copies the variable so the task reopens this wrapper and not
                    // whatever connection later holds.
                    if (! connection.IsOpened)
                    {
                        var pending = connection;
                        Task.Run(() => { pending.Connect(); });
                    }
                    else
                    {
                        // Marking it working while still inside the lock is what reserves it for
                        // this caller.
                        connection.IsWorking = true;
                        connection.last_use = DateTime.UtcNow;
                        return connection;
                    }
                }
            }
            
            // Phase two: each pass calls add_connection and stops once any wrapper in the pool is
            // open, even if that wrapper is busy.
            for (var intentos = 0; intentos < MAX_TRY_EXECUTIONS; intentos++)
            {
                add_connection();
                if (CurrentCountConnections == 0)
                {
                    continue;
                }
                bool tiene_algunaAbierta = false;
                lock (ConnectionsLock)
                for (int i = 0; i < CurrentCountConnections; i++)
                {
                    if (Connections[i].IsOpened)
                    {
                        tiene_algunaAbierta = true;
                        break;
                    }
                }
                if (tiene_algunaAbierta)
                {
                    break;
                }
            }

            // Phase three: up to MAX_TRY_EXECUTIONS scans, with a 250 ms sleep after each miss;
            // with the default 3 this waits up to 750 ms before throwing DBConnectionException.
            for (var intentos = 0; intentos < MAX_TRY_EXECUTIONS; intentos++)
            {
                lock (ConnectionsLock)
                for (int i = 0; i < CurrentCountConnections; i ++)
                {                    
                    connection = Connections[i];
                    if (connection.IsOpened && (!connection.IsWorking))
                    {
                        connection.IsWorking = true;
                        connection.last_use = DateTime.UtcNow;
                        return connection;
                    }
                }
                System.Threading.Thread.Sleep(250);
            }
            throw new DBConnectionException("No es posible iniciar una conexión a la base de datos", null, StringConnection);
        }

        #region ExeCommands
        public static int ExeCommand (StringBuilder SQL)
        {
            return ExeCommand(SQL.ToString());
        }
        /// <summary>
        /// Runs a non-query statement and returns ExecuteNonQuery's row count. Each attempt takes a
        /// wrapper from GetConnection. A SqlException closes the wrapper: severity 20 or more, or a
        /// message containing "timeout", leads to another attempt, and any other SqlException ends
        /// the loop at once. Other exceptions close the wrapper and move to the next attempt.
        /// </summary>
        public static int ExeCommand (string SQL)
        {
            Stopwatch time_measure = null;
            SqlException SQLException=null;
            ConnectionManager connection;
            int lap = 1;
            for (; lap <= MAX_TRY_EXECUTIONS; lap++)
            {
                connection = GetConnection();
                if (IsDebug)
                {
                    Log.RegisterEvent("SQLOperations", Log.RegisterEventType.INFORMATION, new string[] { "Lap: [" + lap + "]", "Connection: [" + connection.CurrentIndex + "]", "ExeCommand (SQL): " + SQL }, "");
                }
                try
                {
                    // Disposing the command at the end of each attempt leaves the wrapper's
                    // connection open for reuse.
                    using (SqlCommand command = new SqlCommand(SQL, connection.connection))
                    {
                        command.CommandType = CommandType.Text;
                        if (timeMeasure)
                        {
                            time_measure = new Stopwatch();
                            time_measure.Start();
                        }
                        try
                        {                     
                            // Returning here still runs the finally below, which releases the
                            // wrapper.
                            return command.ExecuteNonQuery();
                        }
                        catch (SqlException e)
                        {
                            connection.CloseConnection();
                            SQLException = e;
                            // Class is the SQL Server severity level; errors of 20 and above are
                            // fatal and end the session, so a fresh connection may succeed. The
                            // "timeout" test is an ordinal, case-sensitive substring match.
                            if ((e.Class >= 20) || (e.Message.Contains("timeout")))
                            {
                                Log.RegisterEvent("Error en la ejecución de un query. ExeCommand", e, Log.RegisterEventType.ERROR);
                                continue;
                            }
                            break;
                        }
                        finally
                        {
                            // Runs on success, retry and break alike; a closed wrapper stays in
                            // the pool, free and unopened, until GetConnection reopens it.
                            connection.IsWorking = false;
                            if (timeMeasure)
                            {
                                time_measure.Stop();
                                Log.RegisterEvent("Watchdog. ExeCommand()",
                                                      Log.RegisterEventType.INFORMATION,
                                                      new string[] { "TimeElapsed: [" + time_measure.ElapsedMilliseconds + "ms]" },
                                                      SQL);
                            }
                        }
 
                    }                  
                }
                catch (Exception ex)
                {
                    connection.CloseConnection();
                    Log.RegisterEvent("ExeCommand(). Error en ejecución de sentencia SQL. Se lanza reintento", ex, Log.RegisterEventType.ERROR, new string[] { "SQL:" + SQL }, "");
                }
            }
            // lap gives the attempt count: after a break it is the number of the failing attempt,
            // and after the loop runs out it is one past the limit, for example 4 with the default
            // 3.
            if (SQLException != null)
            {
                Log.RegisterEvent("ExeCommand()", SQLException, Log.RegisterEventType.ERROR, new string[] { "Intentos de ejecución: [" + lap + " veces]", "Class: [" + SQLException.Class + "]" }, SQL.Replace(";", ";\r\n"));
                PrintSQLError(SQLException, "ExeCommand()");
                // The original SqlException is kept as the inner exception.
                throw new Exception("ExeCommand(). Error", SQLException);
            }

            // Reached only when every attempt failed with an exception other than SqlException.
            throw new DBException("No fue posible obtener información de la base de datos. ExeCommand(). Intentos:" + lap, "");
        }
        #endregion

        #region GetData
        public static DataTable GetData (StringBuilder SQL)
        {
            return GetData(SQL.ToString());
        }
        /// <summary>
        /// Fills a new DataTable through a SqlDataAdapter on the wrapper's connection, with the
        /// same retry and release rules as ExeCommand. A successful table is returned without being
        /// disposed, so the caller owns it.
        /// </summary>
        public static DataTable GetData (string SQL)
        {
            DataTable table =null;
            Stopwatch time_measure = null;
            ConnectionManager connection;
            SqlException SQLException = null;
            int lap = 1;
            for (; lap <= MAX_TRY_EXECUTIONS; lap++)
            {
                connection = GetConnection();
                if (IsDebug)
                {
                    Log.RegisterEvent("SQLOperations", Log.RegisterEventType.INFORMATION, new string[] { "Lap: [" + lap + "]", "Connection: [" + connection.CurrentIndex + "]", "GetData (SQL): " + SQL }, "");
                }

                try
                {
                    using (SqlDataAdapter adapter = new SqlDataAdapter(SQL, connection.connection))
                    {                     
                        // Add lets Fill create the columns from the result set, since the table
                        // starts empty.
                        adapter.MissingSchemaAction = MissingSchemaAction.Add;
                        table = new DataTable();
                        if (timeMeasure)
                        {
                            time_measure = new Stopwatch();
                            time_measure.Start();
                        }

                        try
                        {                         
                            adapter.Fill(table);
                            return table;
                        }
                        catch(SqlException e)
                        {
                            connection.CloseConnection();
                            SQLException = e;
                            if ((e.Class >= 20) || (e.Message.Contains("timeout")))
                            {
                                Log.RegisterEvent("Error en la ejecución de un query. GetData", e, Log.RegisterEventType.ERROR);
                                continue;
                            }
                            break;
                        }
                        finally
                        {
                            connection.IsWorking = false;
                            if (timeMeasure)
                            {                             
                                time_measure.Stop();
                                Log.RegisterEvent("Watchdog. GetData()", Log.RegisterEventType.INFORMATION, new string[] { "TimeElapsed: [" + time_measure.ElapsedMilliseconds + "ms]", "SQL: " + SQL }, "");
                            }
                        }
                               
                    }
                }
                catch (Exception ex)
                {
                    connection.CloseConnection();
                    Log.RegisterEvent("GetData(). Error en ejecución de sentencia SQL. Se lanza reintento", ex, Log.RegisterEventType.ERROR, new string[] { "SQL:" + SQL }, ""); 
                }
            }
            // Disposes the table from the last failed attempt before the failure is reported.
            table?.Dispose();
            if (SQLException != null)
            {
                Log.RegisterEvent("GetData()", SQLException, Log.RegisterEventType.ERROR, new string[] { "Intentos de ejecución: [" + lap + " veces]", "Class: [" + SQLException.Class + "]" }, SQL.Replace(";", ";\r\n"));
                PrintSQLError(SQLException, "GetData()");
                throw new Exception("GetData(). Error", SQLException);
            }

            throw new DBException("No fue posible obtener información de la base de datos. GetData(). Intentos:" + lap, "");
        }
        #endregion

        #region GetIntArray
        public static int[] GetIntArray(StringBuilder SQL)
        {
            return GetIntArray(SQL.ToString());
        }
        /// <summary>
        /// Reads column 0 of each row from GetData into an int array; an empty result gives an
        /// empty array. The unboxing cast succeeds only for int columns, so a NULL value or another
        /// numeric type throws InvalidCastException.
        /// </summary>
        public static int[] GetIntArray (string SQL)
        {
            // The table from GetData is disposed once the values are copied out.
            using (DataTable elements = GetData(SQL))
            {
                int max = 0;
                if ((max = elements.Rows.Count) <= 0)
                {
                    return new int[] { };
                }
                int[] array = new int[max];
                for (int index = 0; index < max; index++)
                {
                    array[index] = (int)elements.Rows[index][0];
                }              

                return array;
            }            
        }
        #endregion

        #region GetReader
        public static SqlDataReader GetReader (StringBuilder SQL)
        {
            return GetReader(SQL.ToString());
        }
        /// <summary>
        /// Runs a query and returns an open SqlDataReader, with the same retry rules as ExeCommand.
        /// CommandBehavior.CloseConnection ties the connection's lifetime to the reader, so the
        /// caller must close or dispose the reader to close the connection.
        /// </summary>
        public static SqlDataReader GetReader (string SQL)
        {
            ConnectionManager connection;
            SqlException SQLException = null;

            int lap = 1;
            for (; lap <= MAX_TRY_EXECUTIONS; lap++)
            {
                connection = GetConnection();
                if (IsDebug)
                {
                    Log.RegisterEvent("SQLOperations", Log.RegisterEventType.INFORMATION, new string[] { "Lap: [" + lap + "]", "Connection: [" + connection.CurrentIndex + "]", "GetReader (SQL): " + SQL }, "");
                }
                try
                {                 
                    using (SqlCommand command = new SqlCommand(SQL, connection.connection))
                    {
                        command.CommandType = CommandType.Text;

                        try
                        {                       
                            // On success the wrapper is taken out of the pool below, so the
                            // IsWorking reset in the finally does not return it to use.
                            SqlDataReader reader = command.ExecuteReader(CommandBehavior.CloseConnection);
                            // The reader holds the connection until the caller closes it, so it leaves the pool.
                            lock (ConnectionsLock)
                            {
                                Connections.Remove(connection);
                                CurrentCountConnections = Connections.Count;
                            }
                            return reader;
                        }
                        catch (SqlException e)
                        {
                            connection.CloseConnection();
                            SQLException = e;
                            if ((e.Class >= 20) || (e.Message.Contains("timeout")))
                            {
                                Log.RegisterEvent("Error en la ejecución de un query. GetReader", e, Log.RegisterEventType.ERROR);
                                continue;
                            }
                            break;
                        }
                        finally
                        {
                            connection.IsWorking = false;
                        }

                    }
                }
                catch (Exception ex)
                {
                    connection.CloseConnection();
                    Log.RegisterEvent("GetReader(). Error en ejecución de sentencia SQL. Se lanza reintento", ex, Log.RegisterEventType.ERROR, new string[] { "SQL:" + SQL }, "");
                }
            }
            if (SQLException != null)
            {
                Log.RegisterEvent("GetReader()", SQLException, Log.RegisterEventType.ERROR, new string[] { "Intentos de ejecución: [" + lap + " veces]", "Class: [" + SQLException.Class + "]" }, SQL.Replace(";", ";\r\n"));
                PrintSQLError(SQLException, "GetReader()");
                throw new Exception("GetReader(). Error", SQLException);
            }

            throw new DBException("No fue posible obtener información de la base de datos. GetReader(). Intentos:" + lap, "");
        }
        #endregion

        #region GetUniqueValue
        public static object GetUniqueValue(StringBuilder SQL)
        {
            return GetUniqueValue(SQL.ToString());
        }
        /// <summary>
        /// Returns the first column of the first row from ExecuteScalar, with the same retries as
        /// ExeCommand. Both a database NULL and an empty result come back as null, because
        /// ExecuteScalar returns null when there are no rows.
        /// </summary>
        public static object GetUniqueValue(string SQL)
        {            
            Stopwatch time_measure = null;
            ConnectionManager connection;
            SqlException SQLException = null;
            int lap = 1;
            for (; lap <= MAX_TRY_EXECUTIONS; lap++)
            {               
                connection = GetConnection();
                if (IsDebug)
                {
                    Log.RegisterEvent("SQLOperations", Log.RegisterEventType.INFORMATION, new string[] { "Lap: [" + lap + "]", "Connection: [" + connection.CurrentIndex + "]", "GetUniqueValue (SQL): " + SQL }, "");
                }
                try
                {
                    using (SqlCommand command = new SqlCommand(SQL, connection.connection))
                    {
                        command.CommandType = CommandType.Text;
                        if (timeMeasure)
                        {
                            time_measure = new Stopwatch();
                            time_measure.Start();
                        }
                        try
                        {
                            object Result = command.ExecuteScalar();
                            // Mapping DBNull to null lets callers test a single null value for
                            // both cases.
                            Result = (Result == System.DBNull.Value) ? null : Result;
                            return Result;
                        }
                        catch (SqlException e)
                        {
                            connection.CloseConnection();
                            SQLException = e;
                            if ((e.Class >= 20) || (e.Message.Contains("timeout")))
                            {
                                Log.RegisterEvent("Error en la ejecución de un query. GetUniqueValue", e, Log.RegisterEventType.ERROR);
                                continue;
                            }
                            break;
                        }
                        finally
                        {
                            connection.IsWorking = false;
                            if (timeMeasure)
                            {
                                time_measure.Stop();
                                Log.RegisterEvent("Watchdog. GetUniqueValue()",
                                                      Log.RegisterEventType.INFORMATION,
                                                      new string[] {
                                                      "TimeElapsed: [" + time_measure.ElapsedMilliseconds + "ms]",
                                                      "SQL: " + SQL },
                                                      "");
                            }
                        }                      
                    }                    
                }
                catch (Exception ex)
                {
                    connection.CloseConnection();
                    Log.RegisterEvent("GetUniqueValue(). Error en ejecución de sentencia SQL. Se lanza reintento", ex, Log.RegisterEventType.ERROR, new string[] { "SQL:" + SQL }, "");
                }
            }
            if (SQLException != null)
            {
                Log.RegisterEvent("GetUniqueValue()", SQLException, Log.RegisterEventType.ERROR, new string[] { "Intentos de ejecución: [" + lap + " veces]", "Class: [" + SQLException.Class + "]" }, SQL.Replace(";", ";\r\n"));
                PrintSQLError(SQLException, "GetUniqueValue()");
                throw new Exception("GetUniqueValue(). Error", SQLException);
            }

            throw new DBException("No fue posible obtener información de la base de datos. GetUniqueValue(). Intentos:" + lap, "");
        }
        #endregion

        #region procedures
        /// <summary>
        /// Runs a caller-built SqlCommand, such as a stored procedure call, as a non-query under
        /// the shared retry rules. The command is rebound to each attempt's connection, and the
        /// finally disposes it after every attempt, including the successful one, so callers must
        /// not reuse it. Exceptions other than SqlException are not caught around execution and
        /// reach the caller after the finally.
        /// </summary>
        internal static void ExeProcedure (SqlCommand Procedure)
        {
            Stopwatch time_measure = null;
            ConnectionManager connection;
            SqlException SQLException = null;
            int lap = 1;
            for (; lap <= MAX_TRY_EXECUTIONS; lap++)
            {
                connection = GetConnection();
                if (IsDebug)
                {
                    // The debug log lists each parameter as name:type = value, one per line.
                    int Args = Procedure.Parameters.Count;
                    StringBuilder args = new StringBuilder();
                    for (int arg = 0; arg < Args; arg++)
                    {
                        SqlParameter param = Procedure.Parameters[arg];
                        args.Append (param.ParameterName + ":" + param.SqlDbType.ToString() + " = " + param.Value + "\r\n");
                    }
                    Log.RegisterEvent("SQLOperations", Log.RegisterEventType.INFORMATION, new string[] { "Lap: [" + lap + "]", "Connection: [" + connection.CurrentIndex + "]", "ExeProcedure (SQL): " + Procedure.CommandText }, args.ToString());
                }
       
                try
                {
                    // If binding the command to the current wrapper throws, the wrapper is closed,
                    // which also frees it, and the next attempt begins.
                    Procedure.Connection = connection.connection;
                }
                catch(Exception e)
                {
                    connection.CloseConnection();
                    Log.RegisterEvent("ExeProcedure(). Estableciendo conexión activa en procedimiento. Se lanza reintento", e, Log.RegisterEventType.ERROR);
                    continue;
                }
                if (timeMeasure)
                {
                    time_measure = new Stopwatch();
                    time_measure.Start();
                }
                try
                {                   
                    // Output and return-value parameters, if any, are filled on the caller's
                    // command object.
                    Procedure.ExecuteNonQuery();
                    return;
                }
                catch (SqlException e)
                {
                    connection.CloseConnection();
                    SQLException = e;
                    if ((e.Class >= 20) || (e.Message.Contains("timeout")))
                    {
                        Log.RegisterEvent("Error en la ejecución de un query. ExeProcedure", e, Log.RegisterEventType.ERROR);
                        continue;
                    }
                    break;
                }
                finally
                {
                    connection.IsWorking = false;
                    Procedure.Dispose();
                    if (timeMeasure)
                    {
                        time_measure.Stop();
                        Log.RegisterEvent("Watchdog. ExeProcedure()", Log.RegisterEventType.INFORMATION, new string[] { "TimeElapsed: [" + time_measure.ElapsedMilliseconds + "ms]", "StoreProcedure: [" + Procedure.CommandText + "]" }, "");
                    }
                }
                
            }
            // Parameters are read after the loop to log them with the failure.
            StringBuilder args2 = new StringBuilder();
            args2.Append("Parámetros:\r\n");
            foreach (SqlParameter arg in Procedure.Parameters)
            {
                args2.Append( "\r\n" + arg.ParameterName + ": " + arg.Value);
            }
            if (SQLException != null)
            {
                Log.RegisterEvent("ExeProcedure()", SQLException, Log.RegisterEventType.ERROR, new string[] { "Intentos de ejecución: [" + lap + " veces]", "Class: [" + SQLException.Class + "]", "StoreProcedure: [" + Procedure.CommandText + "]" }, args2.ToString());
                PrintSQLError(SQLException, "ExeProcedure()");
                throw new Exception("ExeProcedure(). Error", SQLException);
            }

            throw new DBException("No fue posible obtener información de la base de datos. GetProcedure(). Intentos:" + lap, "");
        }
        /// <summary>
        /// Same rules as ExeProcedure, but fills a DataTable through a SqlDataAdapter built on the
        /// command. The table from a failed final attempt is disposed before the failure is
        /// reported.
        /// </summary>
        internal static DataTable GetDataFromProcedure (SqlCommand Procedure)
        {
            DataTable table = null;
            Stopwatch time_measure = null;
            ConnectionManager connection;
            SqlException SQLException = null;
            int lap = 1;
            for (; lap <= MAX_TRY_EXECUTIONS; lap++)
            {
                connection = GetConnection();
                if (IsDebug)
                {
                    int Args = Procedure.Parameters.Count;
                    StringBuilder args = new StringBuilder();
                    for (int arg = 0; arg < Args; arg++)
                    {
                        SqlParameter param = Procedure.Parameters[arg];
                        args.Append(param.ParameterName + ":" + param.SqlDbType.ToString() + " = " + param.Value + "\r\n");
                    }
                    Log.RegisterEvent("SQLOperations", Log.RegisterEventType.INFORMATION, new string[] { "Lap: [" + lap + "]", "Connection: [" + connection.CurrentIndex + "]", "GetDataFromProcedure (SQL): " + Procedure.CommandText }, args.ToString());
                }
                try
                {
                    Procedure.Connection = connection.connection;
                }
                catch (Exception e)
                {
                    connection.CloseConnection();
                    Log.RegisterEvent("GetDataFromProcedure(). Estableciendo conexión activa en procedimiento. Se lanza reintento", e, Log.RegisterEventType.ERROR);
                    continue;
                }
                // The adapter takes the caller's command as its select command, so it runs on the
                // connection bound above.
                using (SqlDataAdapter adapter = new SqlDataAdapter(Procedure))
                {
                    table = new DataTable();
                    // AddWithKey also copies primary key information from the result set into the
                    // table.
                    adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    if (timeMeasure)
                    {
                        time_measure = new Stopwatch();
                        time_measure.Start();
                    }
                    try
                    {                   
                        adapter.Fill(table);
                        return table;
                    }
                    catch (SqlException e)
                    {
                        connection.CloseConnection();
                        SQLException = e;
                        if ((e.Class >= 20) || (e.Message.Contains("timeout")))
                        {
                            Log.RegisterEvent("Error en la ejecución de un query. GetDataFromProcedure", e, Log.RegisterEventType.ERROR);
                            continue;
                        }
                        break;
                    }
                    finally
                    {
                        connection.IsWorking = false;
                        // The caller's command is disposed after each attempt, whether Fill
                        // succeeded or not.
                        Procedure.Dispose();
                        if (timeMeasure)
                        {
                            time_measure.Stop();
                            Log.RegisterEvent("Watchdog. GetDataFromProcedure()", Log.RegisterEventType.INFORMATION, new string[] { "TimeElapsed: [" + time_measure.ElapsedMilliseconds + "ms]", "StoreProcedure: [" + Procedure.CommandText + "]" }, "");
                        }
                    }                       
                }
            }
            table?.Dispose();
            StringBuilder args2 = new StringBuilder();
            args2.Append("Parámetros:\r\n");
            foreach (SqlParameter arg in Procedure.Parameters)
            {
                args2.Append("\r\n" + arg.ParameterName + ": " + arg.Value);
            }
            if (SQLException != null)
            {
                Log.RegisterEvent("GetDataFromProcedure()", SQLException, Log.RegisterEventType.ERROR, new string[] { "Intentos de ejecución: [" + lap + " veces]", "Class: [" + SQLException.Class + "]", "StoreProcedure: [" + Procedure.CommandText + "]" }, args2.ToString());
                PrintSQLError(SQLException, "GetDataFromProcedure()");
                throw new Exception("GetDataFromProcedure(). Error", SQLException);
            }

            throw new DBException("No fue posible obtener información de la base de datos. GetDataFromProcedure(). Intentos:" + lap, "");
        }
        /// <summary>
        /// Same retry and disposal rules as ExeProcedure, returning ExecuteScalar's value with a
        /// database NULL mapped to null.
        /// </summary>
        internal static object GetUniqueValueFromProcedure (SqlCommand Procedure)
        {
            Stopwatch time_measure = null;
            ConnectionManager connection;
            SqlException SQLException = null;
            int lap = 1;
            for (; lap <= MAX_TRY_EXECUTIONS; lap++)
            {
                connection = GetConnection();
                if (IsDebug)
                {
                    int Args = Procedure.Parameters.Count;
                    StringBuilder args = new StringBuilder();
                    for (int arg = 0; arg < Args; arg++)
                    {
                        SqlParameter param = Procedure.Parameters[arg];
                        args.Append(param.ParameterName + ":" + param.SqlDbType.ToString() + " = " + param.Value + "\r\n");
                    }
                    Log.RegisterEvent("SQLOperations", Log.RegisterEventType.INFORMATION, new string[] { "Lap: [" + lap + "]", "Connection: [" + connection.CurrentIndex + "]", "GetUniqueValueFromProcedure (SQL): " + Procedure.CommandText }, args.ToString());
                }
                try
                {
                    Procedure.Connection = connection.connection;
                }
                catch (Exception e)
                {
                    connection.CloseConnection();
                    Log.RegisterEvent("GetUniqueValueFromProcedure(). Estableciendo conexión activa en procedimiento. Se lanza reintento", e, Log.RegisterEventType.ERROR);
                    continue;
                }
                if (timeMeasure)
                {
                    time_measure = new Stopwatch();
                    time_measure.Start();
                }
                try
                {
                    object Result = Procedure.ExecuteScalar();
                    // As in GetUniqueValue, both an empty result and a NULL value reach the caller
                    // as null.
                    Result = (Result == System.DBNull.Value) ? null : Result;            
                    return Result;
                }
                catch (SqlException e)
                {
                    connection.CloseConnection();
                    SQLException = e;
                    if ((e.Class >= 20) || (e.Message.Contains("timeout")))
                    {
                        Log.RegisterEvent("Error en la ejecución de un query. GetUniqueValueFromProcedure", e, Log.RegisterEventType.ERROR);
                        continue;
                    }
                    break;
                }
                finally
                {
                    connection.IsWorking = false;
                    Procedure.Dispose();
                    if (timeMeasure)
                    {
                        time_measure.Stop();
                        Log.RegisterEvent("Watchdog. GetUniqueValueFromProcedure()", Log.RegisterEventType.INFORMATION, new string[] { "TimeElapsed: [" + time_measure.ElapsedMilliseconds + "ms]", "StoreProcedure: [" + Procedure.CommandText + "]" }, "");
                    }
                }

            }
            StringBuilder args2 = new StringBuilder();
            args2.Append("Parámetros:\r\n");
            foreach (SqlParameter arg in Procedure.Parameters)
            {
                args2.Append("\r\n" + arg.ParameterName + ": " + arg.Value);
            }
            if (SQLException != null)
            {
                Log.RegisterEvent("GetUniqueValueFromProcedure()", SQLException, Log.RegisterEventType.ERROR, new string[] { "Intentos de ejecución: [" + lap + " veces]", "Class: [" + SQLException.Class + "]", "StoreProcedure: [" + Procedure.CommandText + "]" }, args2.ToString());
                PrintSQLError(SQLException, "GetUniqueValueFromProcedure()");
                throw new Exception("GetUniqueValueFromProcedure(). Error", SQLException);
            }

            throw new DBException("No fue posible obtener información de la base de datos. GetUniqueValueFromProcedure(). Intentos:" + lap, "");
        }
        #endregion        
    }
}
