/*
 * A SQL Server data-access class that holds one SqlConnection, opened in the constructor and
 * shared by all the query methods. Each query method first calls check_connection, then builds a
 * text command, a data adapter or a stored-procedure command from GetCommandFromSP. It restarts
 * the shared stopwatch, runs the work, and stops the timer in a finally block. Driver errors are
 * sorted into QueryException, ConnectionException or DBException. Callers construct the object,
 * often with a string from BuildConnectionString, then make calls and read TimeElapsed after each
 * one.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data;
using AppEngine.Data.Dao;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Data.SQLExceptions;
using System.Diagnostics;

namespace AppEngine.Data
{
    /// <summary>
    /// SQL Server implementation of DBOperations; it follows the same connection, timing and
    /// error-mapping rules as DBOracle but does not log a failed open.
    /// </summary>
    public class SQLServer : DBOperations
    {
        /// <summary>
        /// Passed as the first argument to every exception this class throws, so handlers can tell
        /// which engine failed.
        /// </summary>
        private const string DBTYPE = "SQLServer";
        /// <summary>
        /// string.Contains is ordinal and case-sensitive, so only this exact lowercase substring
        /// matches.
        /// </summary>
        private const string TIMEOUT = "timeout";
        /// <summary>
        /// Set only when Open throws SqlException; check_connection passes it on as the cause of
        /// its ConnectionException.
        /// </summary>
        private SqlException last_exception;
        private SqlConnection connection;
        /// <summary>
        /// Written only in the constructor, so check_connection tests whether the first open
        /// succeeded, not whether the connection is still alive.
        /// </summary>
        private bool is_open;
        /// <summary>
        /// One stopwatch for the whole object; each call's Restart discards the previous
        /// measurement.
        /// </summary>
        private Stopwatch watchdog;

        /// <summary>
        /// Open failures are stored rather than thrown; the first call after that raises
        /// ConnectionException.
        /// </summary>
        public SQLServer(string connection_string)
        {
            // Created before the open attempt, so TimeElapsed works and reads 0 even when the
            // connection never opened.
            watchdog = new Stopwatch();
            // This line is outside the try, so an exception from building the SqlConnection leaves
            // the constructor instead of being recorded.
            connection = new SqlConnection(connection_string);

            try
            {
                connection.Open();
                is_open = true;
            }
            catch(SqlException E)
            {
                last_exception = E;
                is_open = false;
            }
            catch(Exception)
            {
                // The exception object is discarded here, so the later ConnectionException carries
                // no cause.
                is_open = false;
                last_exception = null;
            }
        }

        /// <summary>
        /// The return value is never used; the method exists for its throw.
        /// </summary>
        private bool check_connection()
        {
            if(!is_open)
                throw new ConnectionException(
                    DBTYPE, connection, "Connection is not open", last_exception
                );

            return true;
        }

        public override long TimeElapsed { get { return watchdog.ElapsedMilliseconds; } }

        /// <summary>
        /// Returns ExecuteNonQuery's count of affected rows, which is -1 for statements such as DDL
        /// that report none.
        /// </summary>
        public override int Execute(string SQL)
        {
            check_connection();

            using(SqlCommand command = new SqlCommand(SQL, connection))
            {
                command.CommandType = CommandType.Text;
                // Started after the command is built, so only execution is timed.
                watchdog.Restart();

                try
                {
                    // Returning from inside try still runs the finally block, so the timer stops
                    // before the caller gets the count.
                    return command.ExecuteNonQuery();
                }
                catch(SqlException E)
                {
                    // Class is the SQL Server severity. Severity 20 and above means a fatal or
                    // connection-level error, so those errors, along with messages containing
                    // lowercase "timeout", become ConnectionException.
                    if(E.Class < 20 && !E.Message.Contains(TIMEOUT))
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
                    // The catch blocks of one try do not catch each other's throws, so the
                    // exceptions built in the SqlException branch pass straight out. This branch
                    // handles only non-SQL failures, and it drops the original exception.
                    throw new DBException(
                        DBTYPE, E.Message, null
                    );
                }
                finally
                {
                    // Runs on success and on every throw, so a failed call's duration is still
                    // available from TimeElapsed.
                    watchdog.Stop();
                }
            }
        }

        public override int Execute(SPCall Procedure)
        {
            check_connection();

            // The cast holds because this class's GetCommandFromSP always builds a SqlCommand.
            using(SqlCommand command = (SqlCommand)GetCommandFromSP(Procedure))
            {
                // GetCommandFromSP returns the command without a connection. Without this
                // assignment, execution fails with a non-SQL error that ends up as DBException.
                command.Connection = connection;
                watchdog.Restart();

                try
                {
                    return command.ExecuteNonQuery();
                }
                catch(SqlException E)
                {
                    // Example: a syntax error at severity 16 without the word "timeout" gives
                    // QueryException recording the procedure name; a severity-20 error gives
                    // ConnectionException.
                    if(E.Class < 20 && !E.Message.Contains(TIMEOUT))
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

        public override DataTable Data(string SQL)
        {
            check_connection();
           
            DataTable result=null;
            // The adapter uses the already-open shared connection. Fill leaves an open connection
            // open, so later calls can keep using it.
            using(SqlDataAdapter adapter = new SqlDataAdapter(SQL, connection))
            {
                result = new DataTable();
                // Add builds columns from the result without key information; the stored-procedure
                // overload uses AddWithKey instead.
                adapter.MissingSchemaAction = MissingSchemaAction.Add;
                watchdog.Restart();

                try
                {
                    // Columns are created from the result's shape. An empty result still yields a
                    // table with its columns and zero rows.
                    adapter.Fill(result);
                    return result;
                }
                catch(SqlException E)
                {
                    if(E.Class < 20 && !E.Message.Contains(TIMEOUT))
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
        /// The using block disposes only the command. The returned reader keeps the connection busy
        /// until the caller closes it; MARS, set by BuildConnectionString, allows other commands in
        /// the meantime.
        /// </summary>
        public override DbDataReader Reader(string SQL)
        {
            // The rows are read after this method returns, so the time recorded covers only the
            // execution that produces the reader.
            check_connection();

            using(SqlCommand command = new SqlCommand(SQL, connection))
            {
                command.CommandType = CommandType.Text;
                watchdog.Restart();

                try
                {
                    // The reader is handed to the caller undisposed. Leaving the using block
                    // disposes only the command, not the reader.
                    return command.ExecuteReader();
                }
                catch(SqlException E)
                {
                    if(E.Class < 20 && !E.Message.Contains(TIMEOUT))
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
            // ExecuteScalar reads the first column of the first row and ignores any further
            // columns or rows.
            check_connection();
            using(SqlCommand command = new SqlCommand(SQL, connection))
            {
                command.CommandType = CommandType.Text;
                watchdog.Restart();

                try
                {
                    object result = command.ExecuteScalar();
                    // Both "no rows" (null) and a SQL NULL (DBNull) are returned as null.
                    return result == DBNull.Value ? null : result;
                }
                catch(SqlException E)
                {
                    if(E.Class < 20 && !E.Message.Contains(TIMEOUT))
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
            using(SqlCommand command = (SqlCommand)GetCommandFromSP(Procedure))
            {
                command.Connection = connection;
                // The adapter runs the prepared stored-procedure command as its select command.
                using(SqlDataAdapter adapter = new SqlDataAdapter(command))
                {
                    result = new DataTable();
                    // AddWithKey also reads key metadata, so the table can get primary key
                    // constraints where the result allows.
                    adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                    watchdog.Restart();

                    try
                    {
                        adapter.Fill(result);
                        return result;
                    }
                    catch(SqlException E)
                    {
                        if(E.Class < 20 && !E.Message.Contains(TIMEOUT))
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
            using(SqlCommand command = (SqlCommand)GetCommandFromSP(Procedure))
            {
                command.Connection = connection;
                watchdog.Restart();

                try
                {
                    object result = command.ExecuteScalar();
                    return result == DBNull.Value ? null : result;
                }
                catch(SqlException E)
                {
                    // This is the same value as Procedure.Name, because GetCommandFromSP sets
                    // CommandText to it.
                    if(E.Class < 20 && !E.Message.Contains(TIMEOUT))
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
        /// Int16 has no case here and so is sent as VarChar, unlike the Oracle mapping; bool maps
        /// to Bit.
        /// </summary>
        private SqlDbType GetDBType(Type Type)
        {
            // A null Type gives TypeCode.Empty and so VarChar. An enum reports its underlying
            // code, so an int-based enum maps to Int. A Nullable<int> reports Object and falls to
            // VarChar.
            switch(Type.GetTypeCode(Type))
            {
                case TypeCode.Boolean:
                    return SqlDbType.Bit;

                case TypeCode.Int32:
                    return SqlDbType.Int;

                case TypeCode.Int64:
                    return SqlDbType.BigInt;

                case TypeCode.DateTime:
                    return SqlDbType.DateTime;

                case TypeCode.Decimal:
                    return SqlDbType.Decimal;

                case TypeCode.Byte:
                    return SqlDbType.TinyInt;

                case TypeCode.Single:
                    return SqlDbType.Real;

                case TypeCode.Double:
                    return SqlDbType.Float;

                case TypeCode.String:
                    // Strings go as Unicode NVarChar. Types without a case here, such as char or
                    // Guid, fall to the non-Unicode VarChar default.
                    return SqlDbType.NVarChar;

                default:
                    return SqlDbType.VarChar;
            }
        }

        /// <summary>
        /// Builds an unattached stored-procedure command with input-only parameters typed by
        /// GetDBType; the callers set Connection before executing.
        /// </summary>
        protected override DbCommand GetCommandFromSP(SPCall Procedure)
        {
            // Created without a connection; every caller attaches the shared one before executing.
            SqlCommand COMMAND = new SqlCommand(Procedure.Name);
            SqlParameter SP_PARAM = null;

            COMMAND.CommandType = CommandType.StoredProcedure;
            // Parameters are added in the order they appear in the SPCall's parameter list. Names
            // are used as given, with no prefix added.
            foreach(SPCall.Param param in Procedure.GetParams)
            {
                // No Size is set, so the provider infers it from the value.
                SP_PARAM = new SqlParameter(param.Name, GetDBType(param.Type));
                SP_PARAM.Direction = ParameterDirection.Input;
                // A SqlParameter whose Value is null is treated as not supplied, so null is mapped
                // to DBNull.Value to send SQL NULL instead.
                SP_PARAM.Value = param.Value ?? DBNull.Value;

                COMMAND.Parameters.Add(SP_PARAM);
            }

            return COMMAND;
        }

        /// <summary>
        /// Port 1433 is left out because it is the default; other ports are appended as
        /// "host,port", for example "srv,1500". Values are concatenated unescaped, and the connect
        /// timeout is fixed at 5 seconds.
        /// </summary>
        public static string BuildConnectionString(string host, string dbname, string user, string pwd, int port = 1433)
        {
            // Example: host "srv", database "app", default port gives "Data Source=srv;Initial
            // Catalog=app;...". Persist Security Info=False keeps the password out of the
            // ConnectionString once the connection is open.
            return
                "Data Source=" + host + ((port == 1433) ? string.Empty : "," + port) + ";" +
                "Initial Catalog=" + dbname + ";" +
                "MultipleActiveResultSets=True;" +
                "Connection Timeout=5;" +
                "Persist Security Info=False;" +
                "User ID=" + user + ";" +
                "Password=" + pwd;
        }
    }
}
