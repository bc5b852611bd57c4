/*
 * Runs SQL text and stored procedure calls against an Oracle database through
 * System.Data.OracleClient, over one connection opened in the constructor. Every public query
 * method follows the same sequence: check_connection, build a command or adapter, restart the
 * shared stopwatch, execute, then stop the stopwatch in finally, so TimeElapsed reports the latest
 * call. An OracleException becomes a QueryException or a ConnectionException depending on its
 * message text, and any other exception becomes a DBException. Stored procedure calls go through
 * GetCommandFromSP, which turns SPCall params into typed input parameters using GetDBType.
 */
using System;
using System.Data.OracleClient;
using System.Data.Common;
using System.Data;
using AppEngine.Data.SQLExceptions;
using AppEngine.Data.Dao;
using AppEngine.Data.Dao.dbengine;
using System.Diagnostics;
using AppEngine.Lib;

namespace AppEngine.Data
{
    public class DBOracle : DBOperations
    {
        private const string DBTYPE = "Oracle";
        private const string TIMEOUT = "timeout";
        /// <summary>
        /// Set only in the constructor: true once Open succeeds and false if it threw.
        /// check_connection reads it before every query, and nothing in this class changes it
        /// afterwards.
        /// </summary>
        private bool is_open;
        /// <summary>
        /// Holds the OracleException that made Open fail and is handed to ConnectionException as
        /// its inner exception. It stays null when Open succeeded or failed with another exception
        /// type.
        /// </summary>
        private OracleException last_exception;
        private OracleConnection connection;
        /// <summary>
        /// One stopwatch is shared by all calls on this instance, so it holds only the duration of
        /// the most recent call.
        /// </summary>
        private Stopwatch watchdog;

        /// <summary>
        /// Opens the connection at once but does not throw when Open fails. The failure is logged
        /// with the data source and recorded in is_open and last_exception, and it surfaces as a
        /// ConnectionException from the first query method called. Creating the OracleConnection
        /// sits outside the try, so an exception from that constructor reaches the caller.
        /// </summary>
        public DBOracle(string connection_string)
        {
            watchdog = new Stopwatch();
            connection = new OracleConnection(connection_string);

            try
            {
                connection.Open();
                is_open = true;
            }
            catch(OracleException E)
            {
                last_exception = E;
                is_open = false;

                Log.RegisterEvent(
                    "DBOracle::Constructor",
                    Log.RegisterEventType.Error,
                    new string[] {
                        "CS: [" + connection.DataSource + "]",
                        "OracleException: " + E.Message
                    },
                    ""
                );
            }
            catch(Exception E)
            {
                is_open = false;
                // Non-Oracle failures keep no inner exception, so a later ConnectionException from
                // check_connection carries only its fixed message.
                last_exception = null;

                Log.RegisterEvent(
                    "DBOracle::Constructor",
                    Log.RegisterEventType.Error,
                    new string[] {
                        "CS: [" + connection.DataSource + "]",
                        "Exception: " + E.Message
                    },
                    ""
                );
            }
        }

        /// <summary>
        /// Every public query method calls this guard first. It returns true or throws, so its
        /// result is never false.
        /// </summary>
        private bool check_connection()
        {
            if(!is_open)
                throw new ConnectionException(DBTYPE, connection, "Connection is not open", last_exception);

            return true;
        }

        /// <summary>
        /// Milliseconds taken by the last query call, timing only the execution or Fill and not the
        /// connection check or command setup; 0 before any call.
        /// </summary>
        public override long TimeElapsed { get { return watchdog.ElapsedMilliseconds; } }

        public override int Execute(string SQL)
        {
            check_connection();
            using(OracleCommand command = new OracleCommand(SQL, connection))
            {
                command.CommandType = CommandType.Text;
                // Restart resets the count as well as starting it, so time from earlier calls does
                // not accumulate.
                watchdog.Restart();

                try
                {
                    return command.ExecuteNonQuery();
                }
                catch(OracleException E)
                {
                    // The message is searched for "timeout" in lowercase. An error whose message
                    // holds that exact word is reported as a connection problem, and anything else
                    // as a query problem. A capitalised "Timeout" does not match.
                    if(!E.Message.Contains(TIMEOUT))
                        throw new QueryException(
                            DBTYPE,
                            SQL,
                            E.Message,
                            E
                        );
                    else
                        throw new ConnectionException(
                            DBTYPE,
                            connection,
                            E.Message,
                            E
                        );
                }
                catch(Exception E)
                {
                    // Only the message is kept: the DBException constructor takes a DbException as
                    // inner, and null is passed. The QueryException or ConnectionException thrown
                    // by the catch above does not land here, because a throw inside one catch
                    // block skips its sibling catch clauses.
                    throw new DBException(
                        DBTYPE, E.Message, null
                    );
                }
                finally
                {
                    // Runs on success and on every thrown path, so TimeElapsed also reports the
                    // duration of failed calls.
                    watchdog.Stop();
                }
            }
        }

        /// <summary>
        /// Runs a stored procedure and returns the affected-row count from ExecuteNonQuery; errors
        /// report Procedure.Name as the query text.
        /// </summary>
        public override int Execute(SPCall Procedure)
        {
            check_connection();
            using(OracleCommand command = (OracleCommand)GetCommandFromSP(Procedure))
            {
                // GetCommandFromSP builds the command without a connection, so each caller must
                // attach this instance's connection before executing.
                command.Connection = connection;
                watchdog.Restart();

                try
                {
                    return command.ExecuteNonQuery();
                }
                catch(OracleException E)
                {
                    if(!E.Message.Contains(TIMEOUT))
                        throw new QueryException(
                            DBTYPE,
                            Procedure.Name,
                            E.Message,
                            E
                        );
                    else
                        throw new ConnectionException(
                            DBTYPE,
                            connection,
                            E.Message,
                            E
                        );
                }
                catch(Exception E)
                {
                    throw new DBException(
                        DBTYPE, E.Message, null
                    );
                }
                finally
                {
                    watchdog.Stop();
                }
            }
        }

        /// <summary>
        /// Fills a new DataTable from the query; MissingSchemaAction.Add creates the columns from
        /// the result without key information.
        /// </summary>
        public override DataTable Data(string SQL)
        {
            check_connection();
            DataTable result = null;
            using(OracleDataAdapter adapter = new OracleDataAdapter(SQL, connection))
            {
                result = new DataTable();
                adapter.MissingSchemaAction = MissingSchemaAction.Add;
                watchdog.Restart();

                try
                {
                    adapter.Fill(result);
                    return result;
                }
                catch(OracleException E)
                {
                    if(!E.Message.Contains(TIMEOUT))
                        throw new QueryException(
                            DBTYPE,
                            SQL,
                            E.Message,
                            E
                        );
                    else
                        throw new ConnectionException(
                            DBTYPE,
                            connection,
                            E.Message,
                            E
                        );
                }
                catch(Exception E)
                {
                    throw new DBException(
                        DBTYPE, E.Message, null
                    );
                }
                finally
                {
                    watchdog.Stop();
                }
            }
        }

        /// <summary>
        /// Returns the open reader from ExecuteReader, which the caller must close. The stopwatch
        /// stops when ExecuteReader returns, so reading the rows is not counted in TimeElapsed.
        /// </summary>
        public override DbDataReader Reader(string SQL)
        {
            check_connection();
            using(OracleCommand command = new OracleCommand(SQL, connection))
            {
                command.CommandType = CommandType.Text;
                watchdog.Restart();

                try
                {
                    return command.ExecuteReader();
                }
                catch(OracleException E)
                {
                    if(!E.Message.Contains(TIMEOUT))
                        throw new QueryException(
                            DBTYPE,
                            SQL,
                            E.Message,
                            E
                        );
                    else
                        throw new ConnectionException(
                            DBTYPE,
                            connection,
                            E.Message,
                            E
                        );
                }
                catch(Exception E)
                {
                    throw new DBException(
                        DBTYPE, E.Message, null
                    );
                }
                finally
                {
                    watchdog.Stop();
                }
            }
        }

        public override object UniqueValue(string SQL)
        {
            check_connection();
            using(OracleCommand command = new OracleCommand(SQL, connection))
            {
                command.CommandType = CommandType.Text;
                watchdog.Restart();

                try
                {
                    object result = command.ExecuteScalar();
                    // ExecuteScalar gives the first column of the first row, or null when there
                    // are no rows. A database NULL arrives as DBNull and is turned into null here,
                    // so callers cannot tell an empty result from a NULL value.
                    return result == DBNull.Value ? null : result;
                }
                catch(OracleException E)
                {
                    if(!E.Message.Contains(TIMEOUT))
                        throw new QueryException(
                            DBTYPE,
                            SQL,
                            E.Message,
                            E
                        );
                    else
                        throw new ConnectionException(
                            DBTYPE,
                            connection,
                            E.Message,
                            E
                        );
                }
                catch(Exception E)
                {
                    throw new DBException(
                        DBTYPE, E.Message, null
                    );
                }
                finally
                {
                    watchdog.Stop();
                }
            }
        }

        public override DataTable Data(SPCall Procedure)
        {
            check_connection();
            DataTable result = null;
            using(OracleCommand command = (OracleCommand)GetCommandFromSP(Procedure))
            {
                command.Connection = connection;
                using(OracleDataAdapter adapter = new OracleDataAdapter(command))
                {
                    result = new DataTable();
                    // Unlike Data(string), AddWithKey also loads primary key information, so rows
                    // returned with a repeated key value are reconciled into one row.
                    adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    watchdog.Restart();

                    try
                    {
                        adapter.Fill(result);
                        return result;
                    }
                    catch(OracleException E)
                    {
                        if(!E.Message.Contains(TIMEOUT))
                            throw new QueryException(
                                DBTYPE,
                                Procedure.Name,
                                E.Message,
                                E
                            );
                        else
                            throw new ConnectionException(
                                DBTYPE,
                                connection,
                                E.Message,
                                E
                            );
                    }
                    catch(Exception E)
                    {
                        throw new DBException(
                            DBTYPE, E.Message, null
                        );
                    }
                    finally
                    {
                        watchdog.Stop();
                    }
                }
            }
        }

        public override object UniqueValue(SPCall Procedure)
        {
            check_connection();
            using(OracleCommand command = (OracleCommand)GetCommandFromSP(Procedure))
            {
                command.Connection = connection;
                watchdog.Restart();

                try
                {
                    object result = command.ExecuteScalar();
                    return result == DBNull.Value ? null : result;
                }
                catch(OracleException E)
                {
                    // command.CommandText holds Procedure.Name, set by GetCommandFromSP, so this
                    // reports the same text as the other stored procedure methods.
                    if(!E.Message.Contains(TIMEOUT))
                        throw new QueryException(
                            DBTYPE,
                            command.CommandText,
                            E.Message,
                            E
                        );
                    else
                        throw new ConnectionException(
                            DBTYPE,
                            connection,
                            E.Message,
                            E
                        );
                }
                catch(Exception E)
                {
                    throw new DBException(
                        DBTYPE, E.Message, null
                    );
                }
                finally
                {
                    watchdog.Stop();
                }
            }
        }

        /// <summary>
        /// Maps a parameter's CLR type to an OracleType through its TypeCode. The types that
        /// SPCall.AddParam records map as string to VarChar, int to Int32, DateTime to DateTime and
        /// decimal to Float.
        /// </summary>
        private OracleType GetDBType(Type Type)
        {
            switch(Type.GetTypeCode(Type))
            {
                case TypeCode.Int16:
                    return OracleType.Int16;

                case TypeCode.Int32:
                    return OracleType.Int32;

                // long becomes Number, not a fixed-width integer type.
                case TypeCode.Int64:
                    return OracleType.Number;

                case TypeCode.DateTime:
                    return OracleType.DateTime;

                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return OracleType.Float;

                // Everything else, including String, Boolean, Char, unsigned integers and Object,
                // is bound as VarChar.
                default:
                    return OracleType.VarChar;
            }
        }

        /// <summary>
        /// Creates a stored procedure command with no connection, named after the SPCall. It adds
        /// one Input parameter per entry, in the order they were added. Names keep the '@' prefix
        /// that SPCall.Param enforces, and values are assigned as given.
        /// </summary>
        protected override DbCommand GetCommandFromSP(SPCall Procedure)
        {
            OracleCommand COMMAND = new OracleCommand(Procedure.Name);
            OracleParameter SP_PARAM = null;

            COMMAND.CommandType = CommandType.StoredProcedure;
            foreach(SPCall.Param param in Procedure.GetParams)
            {
                SP_PARAM = new OracleParameter(param.Name, GetDBType(param.Type));
                SP_PARAM.Direction = ParameterDirection.Input;
                SP_PARAM.Value = param.Value;

                COMMAND.Parameters.Add(SP_PARAM);
            }

            return COMMAND;
        }

        /// <summary>
        /// Builds a TNS descriptor for a dedicated server. The values are inserted unescaped, so a
        /// value containing ")" or ";" changes the string's structure. Example: host "db1", service
        /// "ORCL", default port, giving (HOST = db1)(PORT = 1521)...(SERVICE_NAME = ORCL). Not pooled:
        /// the connection is never closed, and Mono's pool takes back the ones its finalizers release.
        /// </summary>
        public static string BuildConnectionString(string host, string service_name, string user, string pwd, int port = 1521)
        {
          return string.Format("Data Source=(DESCRIPTION = (ADDRESS = (PROTOCOL = TCP)(HOST = {0})(PORT = {1})) (CONNECT_DATA = (SERVER = DEDICATED) (SERVICE_NAME = {2}) ) );uid={3};pwd={4};Pooling=false", host, port, service_name, user, pwd);
        }
    }
}
