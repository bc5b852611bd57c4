/*
 * Adds the failing SQL text to the table-aware database exception and appends it to the inner
 * error's message after "\nSQL: ".
 */
using System;
using System.Data.SqlClient;

namespace AppEngine.AppException
{
    public class DBSQLException : DBException
    {
        String _SQL;
        SqlException _SQLException;
        public DBSQLException(String TableName, String SQL, SqlException ex) : base(ex.Message + "\nSQL: " + SQL, TableName, ex)
        {
            _SQL = SQL;
            _SQLException = ex;
        }
        public DBSQLException(String TableName, String SQL, Exception ex) : base(ex.Message + "\nSQL: " + SQL, TableName, ex)
        {
            _SQL = SQL;
            // A cause that is not a SqlException leaves this null, so callers must check it before
            // reading SQL error details.
            _SQLException = null;
        }
        public String SQL { get { return _SQL; } }
        public SqlException SQLException { get { return _SQLException; } }
    }
}
