/*
 * Defines the exceptions for database errors. DBException records the engine name and the UTC time
 * it was created; ConnectionException adds the connection's string and state, and QueryException
 * adds the failing SQL or procedure name.
 */
using System;
using AppEngine.Data.SQLExceptions;
using System.Data.Common;

namespace AppEngine.Data.SQLExceptions
{
    public class DBException : Exception
    {
        public string EngineType { get; private set; }
        public DateTime UTCTime { get; private set; }

        public DBException(string engine, string message, DbException exception)
            : base(message, exception)
        {
            EngineType = engine;
            UTCTime = DateTime.UtcNow;
        }
    }

    public class ConnectionException : DBException
    {
        public string ConnectionString { get; private set; }
        public System.Data.ConnectionState State { get; private set; }

        public ConnectionException(string engine, System.Data.Common.DbConnection connection, string message, System.Data.Common.DbException exception)
            : base(engine, message, exception)
        {
            // Both values are read when the exception is built, so they describe the connection at
            // the moment of failure; a null connection throws NullReferenceException here.
            ConnectionString = connection.ConnectionString;
            State = connection.State;
        }
    }

    public class QueryException : DBException
    {
        public string Query { get; private set; }
        public QueryException(string engine, string query, string message, System.Data.Common.DbException exception)
            : base(engine, message, exception)
        {
            Query = query;
        }
    }
}
