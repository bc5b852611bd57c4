using System;

namespace AppEngine.AppException
{
    public class QueryException : Exception
    {
        String _TableName;
        /// <summary>
        /// The message is built as "Table: message", the same as DBException.
        /// </summary>
        public QueryException(String Msg, String TableName) : base(TableName + ": " + Msg)
        {
            _TableName = TableName;
        }
        /// <summary>
        /// The third argument is the SQL text involved, empty when there is none.
        /// </summary>
        public QueryException(String Msg, String TableName, String SQL) : this(Msg, TableName)
        {
            Data["SQL"] = SQL;
        }
        public String TableName { get { return _TableName; } }
    }
}
