/*
 * Gives database back ends a common surface: subclasses supply raw execution of SQL text and
 * stored-procedure calls, and this base class layers convenience overloads on top. Every
 * StringBuilder and SQLQuery overload renders its argument with ToString and forwards to the
 * string form. All SQL therefore ends up in the abstract Execute, Data, Reader or UniqueValue.
 * Typed getters cast a single value or one column of rows, Select starts a fluent query, and the
 * literal helpers build quoted SQL text.
 */
using AppEngine.Data.SqlQueryBuilder;
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;

namespace AppEngine.Data.Dao.dbengine
{
    public abstract class DBOperations
    {
        // Abstract methods
        public abstract int Execute(string SQL);
        public abstract DataTable Data(string SQL);
        public abstract int Execute(SPCall Procedure);
        public abstract DataTable Data(SPCall procedure);
        public abstract DbDataReader Reader(string SQL);
        public abstract Object UniqueValue(string SQL);
        public abstract Object UniqueValue(SPCall Procedure);
        protected abstract DbCommand GetCommandFromSP(SPCall Procedure);
        public abstract long TimeElapsed { get; }

        // ===== Shared Code =====
        public int Execute(StringBuilder SQL)
        {
            // The StringBuilder and SQLQuery overloads below all follow this pattern: render to
            // text, then call the abstract string overload, so a subclass only implements the
            // string forms.
            return Execute(SQL.ToString());
        }

        public int Execute(SQLQuery Query)
        {
            return Execute(Query.ToString());
        }

        public DataTable Data(StringBuilder SQL)
        {
            return Data(SQL.ToString());
        }

        public DataTable Data(SQLQuery Query)
        {
            return Data(Query.ToString());
        }

        public DbDataReader Reader(StringBuilder SQL)
        {
            return Reader(SQL.ToString());
        }

        public DbDataReader Reader(SQLQuery Query)
        {
            return Reader(Query.ToString());
        }

        public Object UniqueValue(StringBuilder SQL)
        {
            return UniqueValue(SQL.ToString());
        }

        public Object UniqueValue(SQLQuery Query)
        {
            return UniqueValue(Query.ToString());
        }

        public String GetString(StringBuilder SQL)
        {
            return GetString(SQL.ToString());
        }

        public String GetString(SQLQuery Query)
        {
            return GetString(Query.ToString());
        }

        public String GetString(string SQL)
        {
            // If UniqueValue returns null, ToString throws a NullReferenceException; any non-null
            // value, numbers included, is turned into text.
            return this.UniqueValue(SQL).ToString();
        }

        public int GetInt(StringBuilder SQL)
        {
            return GetInt(SQL.ToString());
        }

        public int GetInt(SQLQuery Query)
        {
            return GetInt(Query.ToString());
        }

        public int GetInt(string SQL)
        {
            // Convert.ToInt32 accepts any convertible value, so a long, decimal or numeric string
            // all work; null gives 0 and a value outside Int32 range throws OverflowException.
            return Convert.ToInt32(this.UniqueValue(SQL));
        }

        public long GetLong(StringBuilder SQL)
        {
            return GetLong(SQL.ToString());
        }

        public long GetLong(SQLQuery Query)
        {
            return GetLong(Query.ToString());
        }

        public long GetLong(string SQL)
        {
            // This is an unboxing cast, so the value must be boxed exactly as long; a boxed int or
            // decimal throws InvalidCastException, and the same holds for GetBool and GetValue.
            return (long)this.UniqueValue(SQL);
        }

        public bool GetBool(StringBuilder SQL)
        {
            return GetBool(SQL.ToString());
        }

        public bool GetBool(SQLQuery Query)
        {
            return GetBool(Query.ToString());
        }

        public bool GetBool(string SQL)
        {
            return (bool)this.UniqueValue(SQL);
        }

        public T GetValue<T>(string SQL)
        {
            return (T)this.UniqueValue(SQL);
        }

        private T[] GetTypeArray<T>(string SQL, int ColumnIndex = 0)
        {
            // ToArray runs before the using block ends, so every row is copied out before the
            // table is disposed.
            using (DataTable resulting_table = Data(SQL))
            {
                int num_rows = resulting_table.Rows.Count;
                int num_columns = resulting_table.Columns.Count;

                // A result with no rows or no columns gives an empty array rather than null.
                if (num_rows <= 0 || num_columns <= 0)
                {
                    return new T[0];
                }


                // An index past the last column falls back to column 0; a negative index reaches
                // the row indexer unchanged.
                if (ColumnIndex >= num_columns)
                {
                    // Get the first one
                    ColumnIndex = 0;
                }


                // Each cell is cast straight to T, so a DBNull cell or a cell of another type
                // throws InvalidCastException; three rows read at column 1 give three elements in
                // row order.
                T[] array_reply = (from r in resulting_table.Rows.Cast<DataRow>()
                                   select (T)r[ColumnIndex]).ToArray();

                return array_reply;
            }
        } // end GetTypeArray()


        public string[] GetStringArray(string SQL, int ColumnIndex = 0)
        {
            return GetTypeArray<string>(SQL, ColumnIndex);
        }

        public int[] GetIntArray(string SQL, int ColumnIndex = 0)
        {
            return GetTypeArray<int>(SQL, ColumnIndex);
        }

        public bool[] GetBoolArray(string SQL, int ColumnIndex = 0)
        {
            return GetTypeArray<bool>(SQL, ColumnIndex);
        }

        public long[] GetLongArray(string SQL, int ColumnIndex = 0)
        {
            return GetTypeArray<long>(SQL, ColumnIndex);
        }

        // ==== QUERY BUILDER

        public SQLQuerySelect Select(params string[] result_fields)
        {
            // The builder does not depend on this connection; the finished query is run by passing
            // it back to an overload such as Data(SQLQuery).
            return new SQLQuerySelect(result_fields);
        }

        // ==== STRING UTILS ====
        private string SurroundString(string left, string value, string right)
        {
            return left + value + right;
        }

        public string LiteralString(string value)
        {
            // Null becomes an empty quoted literal and each single quote is doubled, so it's
            // becomes 'it''s'.
            return SurroundString("'", (value ?? string.Empty).Replace("'", "''"), "'");
        }

        public string LiteralString(int value)
        {
            return LiteralString(value.ToString());
        }

        public string LiteralString(long value)
        {
            return LiteralString(value.ToString());
        }

        public string LiteralString(float value)
        {
            // Invariant culture keeps the decimal point a dot, so 1.5 renders as '1.5' whatever
            // the thread culture.
            return LiteralString(value.ToString(CultureInfo.InvariantCulture));
        }

        public string LiteralString(double value)
        {
            return LiteralString(value.ToString(CultureInfo.InvariantCulture));
        }

        public string LiteralString(bool value)
        {
            return LiteralString(value ? "1" : "0");
        }

        public string LiteralStringArray(string[] values)
        {
            // Each element is quoted and escaped separately, so {"a", "b'c"} becomes ('a','b''c');
            // an empty array gives ().
            return SurroundString("(", String.Join(",", Array.ConvertAll(values, x => LiteralString(x))), ")");
        }

        public string LiteralIntArray(int[] values)
        {
            // Integers are joined unquoted, so {1, 2, 3} becomes (1,2,3).
            return SurroundString("(", String.Join(",", values), ")");
        }

    } // end class DBOperations

} // end namespace
