/*
 * Defines two exceptions for database failures. One prefixes its message with the table name and
 * keeps that name. The other wraps a SqlException and gathers details about the connection string.
 * It first parses the string, and if parsing fails it records the raw string marked as invalid.
 * Otherwise it runs a communication check through EngineTools and stores the result, or the
 * check's error text if the check throws.
 */
using AppEngine.Data.Tools.SQLServer;
using System;
using System.Data.SqlClient;

namespace AppEngine.AppException
{
    public class DBException : Exception
    {
        String _TableName;
        /// <summary>
        /// The message reads "TableName: Msg", so table Users with Msg "not found" gives "Users:
        /// not found".
        /// </summary>
        public DBException(String Msg, String TableName) : base(TableName + ": " + Msg)
        {
            _TableName = TableName;
        }
        public DBException(String Msg, String TableName, Exception exception) : base(TableName + ": " + Msg, exception)
        {
            _TableName = TableName;
        }
        public String TableName { get { return _TableName; } }
    }

    public class DBConnectionException : Exception
    {
        private SqlConnectionStringBuilder _SCBuilder;
        private String _SC, _test;
        public String SC { get { return _SC; } }
        public String Test { get { return _test; } }
        public SqlConnectionStringBuilder SCBuilder { get { return _SCBuilder; } }
        public DBConnectionException(String Msg, SqlException ex, String StringConnection) : base(Msg, ex)
        {
            SqlConnectionStringBuilder SCBuilder = null;
            try
            {
                SCBuilder = new SqlConnectionStringBuilder(StringConnection);
                _SCBuilder = SCBuilder;
                _SC = StringConnection;
            }
            catch
            {
                // Returning here skips the communication test and leaves SCBuilder and Test null.
                _SC = "INVALID: " + StringConnection;
                return;
            }
            try
            {
                EngineTools tools = new EngineTools(SCBuilder);
                String test = tools.CheckCommunication();
                _test = test;
            }
            catch (Exception x)
            {
                _test = "Problemas durante la realización del test de comunicación sobre la base de datos.\nException: " + x.Message;
            }
        }
    }
}
