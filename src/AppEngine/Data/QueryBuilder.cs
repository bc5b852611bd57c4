/*
 * Builds SQL SELECT statements for one table as text and runs them, plus a bulk UPDATE that reuses
 * the same filter. Callers chain methods that add to separate clause buffers: select list, joins,
 * WHERE conditions, GROUP BY, HAVING, UNION, ORDER BY and OFFSET. GetQuery then joins those
 * buffers in fixed SQL order. Columns are passed as enum values whose integer value indexes the
 * TableInfo name arrays. Nearly every method first writes into the shared scratch buffer q and
 * then copies it into a clause buffer. The Get* and TakeOnly methods run the finished text through
 * SQLOperations and cast the rows or scalar into .NET values.
 */
using AppEngine.AppException;
using AppEngine.Data.Dao.dbengine;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace AppEngine.Data
{

  // Constructor de consultas orientado a TableBase

  [DebuggerNonUserCode ()]
  public class QueryBuilder
  {
    /// <summary>
    /// The declaration order of these members must match the _operators array, because each
    /// operator is turned into SQL text by indexing that array with its integer value.
    /// </summary>
    public enum Operators
    {
      Equal,
      Different,
      GreaterThan,
      LessThan,
      GreaterOrEqualThan,
      LessOrEqualThan,
      In,
      NotIn,
      Like,
      NotLike,
      Between
    }

    /// <summary>
    /// The member name is written straight into the SQL through ToString, so LEFT becomes " LEFT
    /// JOIN ".
    /// </summary>
    public enum JoinTypes
    {
      INNER,
      LEFT,
      RIGHT
    }

    /// <summary>
    /// Result and Having write the member name verbatim as the SQL function name, so these names
    /// must match the server's aggregate functions exactly.
    /// </summary>
    public enum AggregateFunction
    {
      AVG,
      CHECKSUM_AGG,
      COUNT,
      COUNT_BIG,
      GROUPING,
      MAX,
      MIN,
      STDEV,
      STDEVP,
      SUM,
      VAR,
      VARP
    }

    /// <summary>
    /// Chooses where LIKE adds the % wildcard: left gives '%x', right gives 'x%', both gives '%x%',
    /// and none leaves the pattern as given.
    /// </summary>
    public enum LikeWildcard
    {
      none,
      left,
      right,
      both
    }

    /// <summary>
    /// Written through ToString into a join's ON clause, between the previous join condition and
    /// the next one.
    /// </summary>
    public enum LogicalOperators
    {
      AND,
      OR
    }

    /// <summary>
    /// Entry n is the SQL text for the Operators member with value n, so a new Operators member
    /// needs a new entry at the same position. The Between entry has no trailing space, so callers
    /// that use it must add their own spacing, as Having does.
    /// </summary>
    private static readonly string[] _operators = { " = ", // 0
                                                  " <> ",
                                                  " > ",
                                                  " < ",
                                                  " >= ", // 4
                                                  " <= ",
                                                  " IN ",
                                                  " NOT IN ",
                                                  " LIKE ",
                                                  " NOT LIKE ", // 9
                                                  " BETWEEN",
                                                  }; // 10

    /// <summary>
    /// Supplies the table name, the per-column name arrays indexed by enum value, and the column
    /// types that TakeOnly uses.
    /// </summary>
    private readonly TableInfo table;

    /// <summary>
    /// Holds the comma-separated SELECT list. It stays null until the first Result call, and while
    /// it is null GetQuery selects *.
    /// </summary>
    private StringBuilder fields;
    /// <summary>
    /// Holds the WHERE body without the keyword. It is created in the constructor and never null,
    /// so "no WHERE clause" is tested by its length being zero.
    /// </summary>
    private StringBuilder conditions;
    /// <summary>
    /// Holds the ORDER BY items; null means the clause is left out. GetQuery also requires it
    /// whenever an offset is set.
    /// </summary>
    private StringBuilder orderby;
    /// <summary>
    /// Holds the GROUP BY list; null means the clause is left out.
    /// </summary>
    private StringBuilder groupby;
    /// <summary>
    /// Unlike the other buffers, this one stores its own leading " HAVING " keyword, so GetQuery
    /// appends it with no prefix.
    /// </summary>
    private StringBuilder having;
    /// <summary>
    /// Holds the accumulated JOIN ... ON text. It is created only by Join, so On can be called only
    /// after a Join.
    /// </summary>
    private StringBuilder join_conditions;
    /// <summary>
    /// Holds a complete OFFSET/FETCH clause. An empty string means no paging.
    /// </summary>
    private string offset;

    /// <summary>
    /// Scratch buffer reused by almost every method. Its content lasts only until the next builder
    /// call, so whatever is built in it is copied into a clause buffer or a string straight away.
    /// </summary>
    private StringBuilder q;
    /// <summary>
    /// Holds one " UNION &lt;query&gt;" segment per UNION call, in call order.
    /// </summary>
    private StringBuilder union;

    /// <summary>
    /// Row limit for SELECT TOP. Only values above zero emit TOP.
    /// </summary>
    private int top;

    /// <summary>
    /// True while the next condition will be the first in the whole WHERE or in a newly opened
    /// group. While it is true, the AND/OR connector in front of that condition is left out.
    /// </summary>
    private bool GroupStarted;
    /// <summary>
    /// Counts parentheses opened by StartGroup and not yet closed. GetQuery and GetConditionOnly
    /// append that many ')' and reset the count to zero.
    /// </summary>
    private int OpenedGroups;


    /// <summary>
    /// Starts with GroupStarted set to true, so the first condition added gets no leading AND or
    /// OR. Optional clauses stay null so that GetQuery can tell they were never used.
    /// </summary>
    public QueryBuilder (TableInfo Table)
    {
      q = new StringBuilder ();

      table = Table;
      top = 0;
      fields = orderby = union = groupby = having = join_conditions = null;
      conditions = new StringBuilder ();

      GroupStarted = true;
      OpenedGroups = 0;

      offset = string.Empty;
    }


    /// <summary>
    /// Adds a ready-made condition text. " OR " is placed before it only when an earlier condition
    /// already exists in the current group, and afterwards GroupStarted is cleared so the next
    /// condition gets a connector.
    /// </summary>
    public QueryBuilder OR (string condition)
    {
      if (!GroupStarted) {
        conditions.Append (" OR ");
      }
      GroupStarted = false;

      conditions.Append (condition);
      return this;
    }

    /// <summary>
    /// The typed OR overloads pass the scratch buffer q here. Appending a StringBuilder copies its
    /// current text, so q can be cleared and reused by the very next call.
    /// </summary>
    public QueryBuilder OR (StringBuilder condition)
    {
      if (!GroupStarted) {
        conditions.Append (" OR ");
      }
      GroupStarted = false;

      conditions.Append (condition);
      return this;
    }

    /// <summary>
    /// Same connector rule as OR: the first condition of the WHERE or of a group is added bare, and
    /// every later one is preceded by " AND ".
    /// </summary>
    public QueryBuilder AND (string condition)
    {
      if (!GroupStarted) {
        conditions.Append (" AND ");
      }
      GroupStarted = false;

      conditions.Append (condition);
      return this;
    }

    /// <summary>
    /// The target of every typed AND overload, which builds its condition in q and hands q over to
    /// be copied into conditions.
    /// </summary>
    public QueryBuilder AND (StringBuilder condition)
    {
      if (!GroupStarted) {
        conditions.Append (" AND ");
      }
      GroupStarted = false;

      conditions.Append (condition);
      return this;
    }



    /// <summary>
    /// The pattern used by all typed OR overloads: look up the column name by the enum's integer
    /// value (what GetHashCode returns for an int-backed enum), append the operator text, append
    /// the value, then hand q to OR. Example: field 2 with GreaterThan and 5 gives "&lt;name2&gt;
    /// &gt; 5".
    /// </summary>
    public QueryBuilder OR (Enum field, Operators Operator, int value)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (_operators[(int)Operator])
                       .Append (value)
                       );
    }

    /// <summary>
    /// Compares two columns of the same table, so neither side is quoted. Example with Equal:
    /// "&lt;colA&gt; = &lt;colB&gt;".
    /// </summary>
    public QueryBuilder OR (Enum field1, Operators Operator, Enum field2)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field1.GetHashCode ()])
                       .Append (_operators[(int)Operator])
                       .Append (table._FieldNames[field2.GetHashCode ()])
                       );
    }

    /// <summary>
    /// Wraps the value in single quotes and doubles any quote inside it, so O'Neil becomes
    /// 'O''Neil'.
    /// </summary>
    public QueryBuilder OR (Enum field, Operators Operator, string value)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (_operators[(int)Operator])
                       .Append ("'")
                       .Append (value.Replace ("'", "''"))
                       .Append ("'")
                       );
    }

    /// <summary>
    /// Writes a boolean as the number 1 or 0.
    /// </summary>
    public QueryBuilder OR (Enum field, Operators Operator, bool value)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (_operators[(int)Operator])
                       .Append (value ? 1 : 0)
                       );
    }

    /// <summary>
    /// Formats the value with the invariant culture, so 1.5 is written as 1.5 even when the current
    /// culture uses a decimal comma.
    /// </summary>
    public QueryBuilder OR (Enum field, Operators Operator, float value)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (_operators[(int)Operator])
                       .Append (value.ToString (CultureInfo.InvariantCulture))
                       );
    }

    /// <summary>
    /// Uses the invariant culture for the same reason as the float overload: the SQL must always
    /// contain a dot as the decimal separator.
    /// </summary>
    public QueryBuilder OR (Enum field, Operators Operator, double value)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (_operators[(int)Operator])
                       .Append (value.ToString (CultureInfo.InvariantCulture))
                       );
    }

    public QueryBuilder OR (Enum field, Operators Operator, long value)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (_operators[(int)Operator])
                       .Append (value)
                       );
    }

    /// <summary>
    /// Quotes the date after formatting it with TableBase.getDateTimeFormat. The format comes from
    /// TableBase and is shared with the other default-format date overloads in this class.
    /// </summary>
    public QueryBuilder OR (Enum field, Operators Operator, DateTime value)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (_operators[(int)Operator])
                       .Append ("'")
                       .Append (value.ToString (TableBase.getDateTimeFormat))
                       .Append ("'")
                       );
    }

    /// <summary>
    /// Uses the caller's format string with the current culture, so any culture-dependent parts of
    /// the format follow the thread's settings.
    /// </summary>
    public QueryBuilder OR (Enum field, Operators Operator, DateTime value, string format)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (_operators[(int)Operator])
                       .Append ("'")
                       .Append (value.ToString (format))
                       .Append ("'")
                       );
    }

    /// <summary>
    /// Uses both the format and the culture given by the caller, so the text does not depend on the
    /// thread's culture.
    /// </summary>
    public QueryBuilder OR (Enum field, Operators Operator, DateTime value, string format, System.Globalization.CultureInfo culture)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (_operators[(int)Operator])
                       .Append ("'")
                       .Append (value.ToString (format, culture))
                       .Append ("'")
                       );
    }

    /// <summary>
    /// Calls GetQuery on the subquery at this moment and embeds the resulting text in parentheses.
    /// Changes made to the subquery afterwards are not reflected here.
    /// </summary>
    public QueryBuilder OR (Enum field, Operators Operator, QueryBuilder subQuery)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (_operators[(int)Operator])
                       .Append (" (")
                       .Append (subQuery.GetQuery ())
                       .Append (")")
                       );
    }

    /// <summary>
    /// Writes a complete range test joined with OR. Example: 1 and 10 give "&lt;col&gt; BETWEEN 1
    /// AND 10".
    /// </summary>
    public QueryBuilder OR_BETWEEN (Enum field, int startValue, int endValue)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" BETWEEN ")
                       .Append (startValue)
                       .Append (" AND ")
                       .Append (endValue)
                       );
    }
    /// <summary>
    /// Same as the int form, with long bounds written as plain numbers.
    /// </summary>
    public QueryBuilder OR_BETWEEN (Enum field, long startValue, long endValue)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" BETWEEN ")
                       .Append (startValue)
                       .Append (" AND ")
                       .Append (endValue)
                       );
    }
    /// <summary>
    /// Quotes both bounds after formatting them with TableBase.getDateTimeFormat, giving
    /// "&lt;col&gt; BETWEEN '&lt;start&gt;' AND '&lt;end&gt;'".
    /// </summary>
    public QueryBuilder OR_BETWEEN (Enum field, DateTime startValue, DateTime endValue)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" BETWEEN '")
                       .Append (startValue.ToString (TableBase.getDateTimeFormat))
                       .Append ("' AND '")
                       .Append (endValue.ToString (TableBase.getDateTimeFormat))
                       .Append ("'")
                       );
    }
    /// <summary>
    /// Like the default-format date range, but both bounds use the caller's format under the
    /// current culture.
    /// </summary>
    public QueryBuilder OR_BETWEEN (Enum field, DateTime startValue, DateTime endValue, string dateformat)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" BETWEEN '")
                       .Append (startValue.ToString (dateformat))
                       .Append ("' AND '")
                       .Append (endValue.ToString (dateformat))
                       .Append ("'")
                       );
    }


    /// <summary>
    /// Joins the numbers with commas. Example: {1,2,3} gives "&lt;col&gt; IN (1,2,3)".
    /// </summary>
    public QueryBuilder OR_IN (Enum field, int[] values)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" IN (")
                       .Append (string.Join (",", values))
                       .Append (")")
                       );
    }
    /// <summary>
    /// Same as the int list, for long values.
    /// </summary>
    public QueryBuilder OR_IN (Enum field, long[] values)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" IN (")
                       .Append (string.Join (",", values))
                       .Append (")")
                       );
    }
    /// <summary>
    /// Escapes the quotes of each item and joins the items with "','" inside an outer pair of
    /// quotes. Example: {"a","O'N"} gives IN ('a','O''N'). A null item becomes '' because
    /// string.Join treats null as empty.
    /// </summary>
    public QueryBuilder OR_IN (Enum field, string[] values)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" IN ('")
                       .Append (string.Join ("','", escapeQuotes (values)))
                       .Append ("')")
                       );
    }
    /// <summary>
    /// Inserts the text between the parentheses unchanged, so the caller supplies the separators
    /// and any quoting, for example "1,2,3".
    /// </summary>
    public QueryBuilder OR_IN (Enum field, string values)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" IN (")
                       .Append (values)
                       .Append (")")
                       );
    }
    /// <summary>
    /// Embeds the subquery's SQL text as it stands at the time of this call.
    /// </summary>
    public QueryBuilder OR_IN (Enum field, QueryBuilder subquery)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" IN (")
                       .Append (subquery.GetQuery ())
                       .Append (")")
                       );
    }


    /// <summary>
    /// Mirrors OR_IN but writes NOT IN. The value formatting for each overload below is the same as
    /// its OR_IN counterpart.
    /// </summary>
    public QueryBuilder OR_NOT_IN (Enum field, int[] values)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" NOT IN (")
                       .Append (string.Join (",", values))
                       .Append (")")
                       );
    }
    public QueryBuilder OR_NOT_IN (Enum field, long[] values)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" NOT IN (")
                       .Append (string.Join (",", values))
                       .Append (")")
                       );
    }
    public QueryBuilder OR_NOT_IN (Enum field, string[] values)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" NOT IN ('")
                       .Append (string.Join ("','", escapeQuotes (values)))
                       .Append ("')")
                       );
    }
    public QueryBuilder OR_NOT_IN (Enum field, string values)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" NOT IN (")
                       .Append (values)
                       .Append (")")
                       );
    }
    public QueryBuilder OR_NOT_IN (Enum field, QueryBuilder subquery)
    {
      return this.OR (q.Clear ()
                       .Append (table._FieldNames[field.GetHashCode ()])
                       .Append (" NOT IN (")
                       .Append (subquery.GetQuery ())
                       .Append (")")
                       );
    }


    /// <summary>
    /// The typed AND overloads build their condition exactly as the matching OR overloads do; only
    /// the connector passed to AND differs.
    /// </summary>
    public QueryBuilder AND (Enum field, Operators Operator, int value)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (_operators[(int)Operator])
                        .Append (value)
                        );
    }

    /// <summary>
    /// Column-to-column comparison joined with AND. Both names come from this builder's own table.
    /// </summary>
    public QueryBuilder AND (Enum field1, Operators Operator, Enum field2)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field1.GetHashCode ()])
                        .Append (_operators[(int)Operator])
                        .Append (table._FieldNames[field2.GetHashCode ()])
                        );
    }

    /// <summary>
    /// Always quotes and escapes the value by delegating with as_literal set to false.
    /// </summary>
    public QueryBuilder AND (Enum field, Operators Operator, string value)
    {
      return this.AND (field, Operator, value, false);
    }

    /// <summary>
    /// When as_literal is true, the value is written unquoted and unescaped, so it can be a column
    /// expression or a function call. Otherwise it is quoted with its inner quotes doubled.
    /// </summary>
    public QueryBuilder AND (Enum field, Operators Operator, string value, bool as_literal)
    {
      q.Clear ()
       .Append (table._FieldNames[field.GetHashCode ()])
       .Append (_operators[(int)Operator]);

      if (as_literal) {
        q.Append (value);
      } else {
        q.Append ("'")
         .Append (value.Replace ("'", "''"))
         .Append ("'");
      }

      return this.AND (q);
    }

    public QueryBuilder AND (Enum field, Operators Operator, bool value)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (_operators[(int)Operator])
                        .Append (value ? 1 : 0)
                        );
    }

    public QueryBuilder AND (Enum field, Operators Operator, float value)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (_operators[(int)Operator])
                        .Append (value.ToString (CultureInfo.InvariantCulture))
                        );
    }

    public QueryBuilder AND (Enum field, Operators Operator, double value)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (_operators[(int)Operator])
                        .Append (value.ToString (CultureInfo.InvariantCulture))
                        );
    }

    public QueryBuilder AND (Enum field, Operators Operator, long value)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (_operators[(int)Operator])
                        .Append (value)
                        );
    }

    public QueryBuilder AND (Enum field, Operators Operator, DateTime value)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (_operators[(int)Operator])
                        .Append ("'")
                        .Append (value.ToString (TableBase.getDateTimeFormat))
                        .Append ("'")
                        );
    }

    /// <summary>
    /// The caller's format is applied under the current culture. The overload below also takes an
    /// explicit culture.
    /// </summary>
    public QueryBuilder AND (Enum field, Operators Operator, DateTime value, string format)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (_operators[(int)Operator])
                        .Append ("'")
                        .Append (value.ToString (format))
                        .Append ("'")
                        );
    }

    public QueryBuilder AND (Enum field, Operators Operator, DateTime value, string format, System.Globalization.CultureInfo culture)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (_operators[(int)Operator])
                        .Append ("'")
                        .Append (value.ToString (format, culture))
                        .Append ("'")
                        );
    }

    /// <summary>
    /// Embeds the subquery text at call time, wrapped in parentheses after the operator.
    /// </summary>
    public QueryBuilder AND (Enum field, Operators Operator, QueryBuilder subQuery)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (_operators[(int)Operator])
                        .Append (" (")
                        .Append (subQuery.GetQuery ())
                        .Append (")")
                        );
    }

    /// <summary>
    /// The two-argument AND overloads below are equality shortcuts: each one forwards with
    /// Operators.Equal, so AND(f, 5) produces "&lt;col&gt; = 5".
    /// </summary>
    public QueryBuilder AND (Enum field, string value)
    {
      return this.AND (field, Operators.Equal, value, false);
    }

    public QueryBuilder AND (Enum field, int value)
    {
      return this.AND (field, Operators.Equal, value);
    }

    public QueryBuilder AND (Enum field, bool value)
    {
      return this.AND (field, Operators.Equal, value);
    }

    public QueryBuilder AND (Enum field, float value)
    {
      return this.AND (field, Operators.Equal, value);
    }

    public QueryBuilder AND (Enum field, double value)
    {
      return this.AND (field, Operators.Equal, value);
    }

    public QueryBuilder AND (Enum field, long value)
    {
      return this.AND (field, Operators.Equal, value);
    }

    public QueryBuilder AND (Enum field, DateTime value)
    {
      return this.AND (field, Operators.Equal, value);
    }

    /// <summary>
    /// Equality on a date formatted with the caller's format.
    /// </summary>
    public QueryBuilder AND (Enum field, DateTime value, string format)
    {
      return this.AND (field, Operators.Equal, value, format);
    }



    /// <summary>
    /// These range overloads always join with AND. Example: 3 and 7 give "&lt;col&gt; BETWEEN 3 AND
    /// 7", which includes both bounds in SQL.
    /// </summary>
    public QueryBuilder BETWEEN (Enum field, int startValue, int endValue)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" BETWEEN ")
                        .Append (startValue)
                        .Append (" AND ")
                        .Append (endValue)
                        );
    }
    public QueryBuilder BETWEEN (Enum field, long startValue, long endValue)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" BETWEEN ")
                        .Append (startValue)
                        .Append (" AND ")
                        .Append (endValue)
                        );
    }
    /// <summary>
    /// Both bounds are formatted with the invariant culture so that fractional values keep a dot as
    /// the decimal separator.
    /// </summary>
    public QueryBuilder BETWEEN (Enum field, double startValue, double endValue)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" BETWEEN ")
                        .Append (startValue.ToString (CultureInfo.InvariantCulture))
                        .Append (" AND ")
                        .Append (endValue.ToString (CultureInfo.InvariantCulture))
                        );
    }
    /// <summary>
    /// Both bounds are quoted and formatted with TableBase.getDateTimeFormat.
    /// </summary>
    public QueryBuilder BETWEEN (Enum field, DateTime startValue, DateTime endValue)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" BETWEEN '")
                        .Append (startValue.ToString (TableBase.getDateTimeFormat))
                        .Append ("' AND '")
                        .Append (endValue.ToString (TableBase.getDateTimeFormat))
                        .Append ("'")
                        );
    }
    public QueryBuilder BETWEEN (Enum field, DateTime startValue, DateTime endValue, string dateformat)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" BETWEEN '")
                        .Append (startValue.ToString (dateformat))
                        .Append ("' AND '")
                        .Append (endValue.ToString (dateformat))
                        .Append ("'")
                        );
    }

    /// <summary>
    /// IN joined with AND. The list is written exactly as in OR_IN: numbers joined by commas,
    /// strings quoted and escaped, raw text unchanged, or subquery SQL.
    /// </summary>
    public QueryBuilder IN (Enum field, int[] values)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" IN (")
                        .Append (string.Join (",", values))
                        .Append (")")
                        );
    }
    public QueryBuilder IN (Enum field, long[] values)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" IN (")
                        .Append (string.Join (",", values))
                        .Append (")")
                        );
    }
    public QueryBuilder IN (Enum field, string[] values)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" IN ('")
                        .Append (string.Join ("','", escapeQuotes (values)))
                        .Append ("')")
                        );
    }
    public QueryBuilder IN (Enum field, string values)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" IN (")
                        .Append (values)
                        .Append (")")
                        );
    }
    public QueryBuilder IN (Enum field, QueryBuilder subquery)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" IN (")
                        .Append (subquery.GetQuery ())
                        .Append (")")
                        );
    }


    /// <summary>
    /// NOT IN joined with AND, with the same value formatting as the IN overloads above.
    /// </summary>
    public QueryBuilder NOT_IN (Enum field, int[] values)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" NOT IN (")
                        .Append (string.Join (",", values))
                        .Append (")")
                        );
    }
    public QueryBuilder NOT_IN (Enum field, long[] values)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" NOT IN (")
                        .Append (string.Join (",", values))
                        .Append (")")
                        );
    }
    public QueryBuilder NOT_IN (Enum field, string[] values)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" NOT IN ('")
                        .Append (string.Join ("','", escapeQuotes (values)))
                        .Append ("')")
                        );
    }
    public QueryBuilder NOT_IN (Enum field, string values)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" NOT IN (")
                        .Append (values)
                        .Append (")")
                        );
    }
    public QueryBuilder NOT_IN (Enum field, QueryBuilder subquery)
    {
      return this.AND (q.Clear ()
                        .Append (table._FieldNames[field.GetHashCode ()])
                        .Append (" NOT IN (")
                        .Append (subquery.GetQuery ())
                        .Append (")")
                        );
    }

    /// <summary>
    /// Returns a new array in which each quote is doubled, keeping null items as null. The caller's
    /// array is not modified.
    /// </summary>
    private static string[] escapeQuotes (string[] values)
    {
      return Array.ConvertAll (values, value => value == null ? null : value.Replace ("'", "''"));
    }

    /// <summary>
    /// Starts a hand-built condition, putting " AND " (or " OR " when asked) before the column name
    /// under the same group rule as AND/OR. The AddOperator and Add*Constant calls that follow
    /// neither add connectors nor change GroupStarted.
    /// </summary>
    public QueryBuilder AddFieldName (Enum field, bool OR_operator = false)
    {
      if (!GroupStarted) {
        conditions.Append (OR_operator ? " OR " : " AND ");
      }
      GroupStarted = false;

      conditions.Append (table._FieldNames[field.GetHashCode ()]);
      return this;
    }

    /// <summary>
    /// Appends the operator text unchanged with spaces around it, so forms such as "IS NULL" can
    /// follow AddFieldName.
    /// </summary>
    public QueryBuilder AddOperator (string Operator)
    {
      conditions.Append (" ")
                .Append (Operator)
                .Append (" ");
      return this;
    }

    /// <summary>
    /// Maps the enum through _operators. Because that text already has its own spaces, the extra
    /// spaces added here only widen the gaps.
    /// </summary>
    public QueryBuilder AddOperator (Operators Operator)
    {
      conditions.Append (" ")
                .Append (_operators[(int)Operator])
                .Append (" ");
      return this;
    }

    /// <summary>
    /// Quotes the constant and doubles its inner quotes. A null constant appends nothing, which
    /// leaves an empty '' literal.
    /// </summary>
    public QueryBuilder AddStringConstant (string constant)
    {
      conditions.Append (" '")
                .Append (constant?.Replace ("'", "''"))
                .Append ("' ");
      return this;
    }

    public QueryBuilder AddNumberConstant (int constant)
    {
      conditions.Append (" ")
                .Append (constant)
                .Append (" ");
      return this;
    }

    /// <summary>
    /// Uses TableBase.setDateTimeFormat, while the AND/OR date overloads format with
    /// getDateTimeFormat.
    /// </summary>
    public QueryBuilder AddDateConstant (DateTime constant)
    {
      conditions.Append (" '")
                .Append (constant.ToString (TableBase.setDateTimeFormat))
                .Append ("' ");
      return this;
    }

    /// <summary>
    /// Formats with the caller's format under the current culture, then quotes the result.
    /// </summary>
    public QueryBuilder AddDateConstant (DateTime constant, string format)
    {
      conditions.Append (" '")
                .Append (constant.ToString (format))
                .Append ("' ");
      return this;
    }



    /*
    Condicion => AND (EXP1 OR (EXP2 AND EXP3))
    StartGroup()
    AND (FLD1 OP VAL1)
    StartGroup (true)
    OR (FLD3 OP VAL3)
    AND (FLD4 OP VAL4)
    */
    public QueryBuilder StartGroup (bool AddOR = false)
    {
      // Adds the connector only if the enclosing group already has a condition, then opens "(" and
      // marks the new group as empty. Trace: StartGroup(), AND(A=1), StartGroup(true), OR(B=2),
      // AND(C=3) gives " (A = 1 OR  (B = 2 AND C = 3". GetQuery then closes both open groups with
      // "))".
      if (!GroupStarted) {
        conditions.Append (AddOR ? " OR " : " AND ");
      }
      conditions.Append (" (");
      GroupStarted = true;
      OpenedGroups ++;
      return this;
    }

    /// <summary>
    /// Only closes the parenthesis and lowers the counter. It does not change GroupStarted, so
    /// after a non-empty group the next condition gets a connector, because the last condition
    /// inside the group already cleared the flag.
    /// </summary>
    public QueryBuilder EndGroup ()
    {
      conditions.Append (") ");
      OpenedGroups --;
      return this;
    }

    /// <summary>
    /// Adds an aggregate column to the SELECT list. Example: MAX with Distinct gives
    /// "MAX(DISTINCT(&lt;col&gt;))"; SUM without it gives "SUM(&lt;col&gt;)".
    /// </summary>
    public QueryBuilder Result (AggregateFunction function, Enum field, bool Distinct = false)
    {
      q.Clear ();

      switch (function) {
      // COUNT and COUNT_BIG ignore the field and count rows as COUNT(0), unless Distinct is set,
      // in which case they count distinct values of the field.
      case AggregateFunction.COUNT:
      case AggregateFunction.COUNT_BIG:
        if (Distinct) {
          q.Append (function.ToString ()).Append ("(DISTINCT(").Append (table._FieldNames[field.GetHashCode ()]).Append("))");
        } else {
          q.Append (function.ToString ()).Append ("(0)");
        }
        break;
      case AggregateFunction.AVG: //Calcula el valor medio de un conjunto de valores numéricos.
      case AggregateFunction.CHECKSUM_AGG: // Realiza la comprobación de los valores de una determinada columna o de una columna que contiene expresiones.
      case AggregateFunction.GROUPING: //Indica si una columna de una expresión GROUP BY de una cláusula SELECT está agrupada o no. 
      case AggregateFunction.MAX: //Devuelve el máximo de los valores de una expresión.
      case AggregateFunction.MIN: //Devuelve el mínimo de los valores de una expresión.
      case AggregateFunction.STDEV: //Devuelve la desviación estándar estadística de todos los valores de una expresión.
      case AggregateFunction.STDEVP: //Devuelve la desviación estándar estadística de la población para todos los valores de la expresión. 
      case AggregateFunction.SUM: //Devuelve la suma de todos los valores o sólo de los DISTINCT de la expresión.
      case AggregateFunction.VAR: //Devuelve la varianza estadística de todos los valores de una expresión.
      case AggregateFunction.VARP: //Devuelve la varianza estadística de la población para todos los valores de una expresión.
        q.Append (function.ToString ()).Append ("(").Append (Distinct ? "DISTINCT(" : string.Empty).Append (table._FieldNames[field.GetHashCode ()]).Append (Distinct ? ")" : string.Empty).Append (")");
        break;
      // An enum value outside the listed functions leaves q empty, so an empty item is still added
      // to the select list.
      default:
        break;
      }

      // The first item goes into the list bare and each later one is preceded by ", ". Each Result
      // overload repeats this rule to build a comma-separated list.
      if (fields == null) {
        fields = new StringBuilder ();
        fields.Append (q);
        return this;
      }
      fields.Append (", ").Append (q);
      return this;
    }



    /// <summary>
    /// Embeds the subquery text at call time as a column with the given alias, for example "(SELECT
    /// ...) total".
    /// </summary>
    public QueryBuilder Result (QueryBuilder subquery, string alias)
    {
      q.Clear ()
       .Append ("(")
       .Append (subquery.GetQuery ())
       .Append (") ")
       .Append (alias);

      if (fields == null) {
        fields = new StringBuilder ();
        fields.Append (q);
        return this;
      }
      fields.Append (", ").Append (q);
      return this;
    }

    public QueryBuilder Result (Enum field, bool Distinct = false)
    {
      return this.Result (table._FieldNames[field.GetHashCode ()], Distinct);
    }

    /// <summary>
    /// The expression is written unchanged. With Distinct it is wrapped in DISTINCT( ), the same
    /// way Result does for the aggregate functions.
    /// </summary>
    public QueryBuilder Result (string field_expression, bool Distinct = false)
    {
      if (Distinct) {
        q.Clear ().Append ("DISTINCT(").Append (field_expression).Append (")");
      } else {
        q.Clear ().Append (field_expression);
      }

      if (fields == null) {
        fields = new StringBuilder ();
        fields.Append (q);
        return this;
      }

      fields.Append (", ").Append (q);
      return this;
    }

    /// <summary>
    /// The numeric constant overloads below add a literal column. Float and double use the
    /// invariant culture so that a decimal comma never appears.
    /// </summary>
    public QueryBuilder Result (int constant_value)
    {
      if (fields == null) {
        fields = new StringBuilder ();
        fields.Append (constant_value);
        return this;
      }

      fields.Append (", ").Append (constant_value);
      return this;
    }

    public QueryBuilder Result (float constant_value)
    {
      if (fields == null) {
        fields = new StringBuilder ();
        fields.Append (constant_value.ToString (CultureInfo.InvariantCulture));
        return this;
      }

      fields.Append (", ").Append (constant_value.ToString (CultureInfo.InvariantCulture));
      return this;
    }

    public QueryBuilder Result (double constant_value)
    {
      if (fields == null) {
        fields = new StringBuilder ();
        fields.Append (constant_value.ToString (CultureInfo.InvariantCulture));
        return this;
      }

      fields.Append (", ").Append (constant_value.ToString (CultureInfo.InvariantCulture));
      return this;
    }

    /// <summary>
    /// A boolean constant column is written as 1 or 0.
    /// </summary>
    public QueryBuilder Result (bool constant_value)
    {
      if (fields == null) {
        fields = new StringBuilder ();
        fields.Append (constant_value ? 1 : 0);
        return this;
      }

      fields.Append (", ").Append (constant_value ? 1 : 0);
      return this;
    }

    /// <summary>
    /// Formats the date with TableBase.setDateTimeFormat and wraps it in CAST(... AS DATETIME), so
    /// the column has a date type rather than a string type.
    /// </summary>
    public QueryBuilder Result (DateTime constant_value)
    {
      q.Clear ()
       .Append ("CAST('")
       .Append (constant_value.ToString (TableBase.setDateTimeFormat))
       .Append ("' AS DATETIME)");

      if (fields == null) {
        fields = new StringBuilder ();
        fields.Append (q);
        return this;
      }
      fields.Append (", ").Append (q);
      return this;
    }

    /// <summary>
    /// Stores the limit used by GetQuery for SELECT TOP. Zero or a negative value turns the limit
    /// off.
    /// </summary>
    public QueryBuilder MaxRows (int max)
    {
      top = max;
      return this;
    }

    /// <summary>
    /// The first call creates the clause with " HAVING " and later calls add " AND ". Example: SUM
    /// on Amount, GreaterThan, 100 gives " HAVING SUM(&lt;Amount&gt;) &gt;  100".
    /// </summary>
    public QueryBuilder Having (AggregateFunction function, Enum field, Operators Operator, int value, int secundary_value = 0)
    {
      if (having == null) {
        having = new StringBuilder ();
        having.Append (" HAVING ");
      } else {
        having.Append (" AND ");
      }

      // As in Result, COUNT and COUNT_BIG ignore the field and become COUNT(0).
      switch (function) {
      case AggregateFunction.COUNT:
      case AggregateFunction.COUNT_BIG:
        having.Append (function.ToString ()).Append ("(0)");
        break;
      case AggregateFunction.AVG: //Calcula el valor medio de un conjunto de valores numéricos.
      case AggregateFunction.CHECKSUM_AGG: // Realiza la comprobación de los valores de una determinada columna o de una columna que contiene expresiones.
      case AggregateFunction.GROUPING: //Indica si una columna de una expresión GROUP BY de una cláusula SELECT está agrupada o no. 
      case AggregateFunction.MAX: //Devuelve el máximo de los valores de una expresión.
      case AggregateFunction.MIN: //Devuelve el mínimo de los valores de una expresión.
      case AggregateFunction.STDEV: //Devuelve la desviación estándar estadística de todos los valores de una expresión.
      case AggregateFunction.STDEVP: //Devuelve la desviación estándar estadística de la población para todos los valores de la expresión. 
      case AggregateFunction.SUM: //Devuelve la suma de todos los valores o sólo de los DISTINCT de la expresión.
      case AggregateFunction.VAR: //Devuelve la varianza estadística de todos los valores de una expresión.
      case AggregateFunction.VARP: //Devuelve la varianza estadística de la población para todos los valores de una expresión.
        having.Append (function.ToString ()).Append ("(").Append (table._FieldNames[field.GetHashCode ()]).Append (")");
        break;
      default:
        break;
      }

      having.Append (_operators[(int)Operator])
            .Append (" ")
            .Append (value);

      // Only Between uses secundary_value, as the upper bound. Example: 2 and 5 give "BETWEEN 2
      // AND 5"; the space appended above supplies the gap that the Between entry in _operators
      // lacks.
      if (Operator == Operators.Between) {
        having.Append (" AND ").Append (secundary_value);
      }
      return this;
    }

    /// <summary>
    /// Appends one join. The left column comes from this builder's table and the right column from
    /// secundary_table. Example: " INNER JOIN &lt;other&gt; ON &lt;colA&gt; = &lt;colB&gt;".
    /// Several calls chain several joins in call order.
    /// </summary>
    public QueryBuilder Join (JoinTypes join, TableInfo secundary_table, Enum primary_table_field, Operators Operator, Enum secundary_table_field)
    {
      if (join_conditions == null) {
        join_conditions = new StringBuilder ();
      }

      join_conditions.Append (" ")
                     .Append (join.ToString ())
                     .Append (" JOIN ")
                     .Append (secundary_table._TableName)
                     .Append (" ON ")
                     .Append (table._FieldNames[primary_table_field.GetHashCode ()])
                     .Append (_operators[(int)Operator])
                     .Append (secundary_table._FieldNames[secundary_table_field.GetHashCode ()]);
      return this;
    }

    /// <summary>
    /// Adds an extra ON condition joined with AND.
    /// </summary>
    public QueryBuilder On (TableInfo secundary_table, Enum primary_table_field, Operators Operator, Enum secundary_table_field)
    {
      return this.On (LogicalOperators.AND, secundary_table, primary_table_field, Operator, secundary_table_field);
    }

    /// <summary>
    /// Appends to the most recent join's ON clause. join_conditions exists only after a Join call,
    /// so Join must come first.
    /// </summary>
    public QueryBuilder On (LogicalOperators logicalOperator, TableInfo secundary_table, Enum primary_table_field, Operators Operator, Enum secundary_table_field)
    {
      join_conditions.Append (" ")
                     .Append (logicalOperator.ToString ())
                     .Append (" ")
                     .Append (table._FieldNames[primary_table_field.GetHashCode ()])
                     .Append (_operators[(int)Operator])
                     .Append (secundary_table._FieldNames[secundary_table_field.GetHashCode ()]);
      return this;
    }

    /// <summary>
    /// Captures the other query's SQL text now. GetQuery places the UNION segments after HAVING and
    /// before ORDER BY, so this builder's ORDER BY applies to the combined result.
    /// </summary>
    public QueryBuilder UNION (QueryBuilder Query)
    {
      if (union == null) {
        union = new StringBuilder ();
      }

      union.Append (" UNION ")
           .Append (Query.GetQuery ());
      return this;
    }

    /// <summary>
    /// Builds a quoted LIKE pattern with escaped quotes and optional % wildcards, then joins it
    /// with OR or AND. Example: "ab" with both gives "&lt;col&gt; LIKE '%ab%'". accentInsensitive
    /// inserts the SQL Server collation Latin1_general_CI_AI before LIKE.
    /// </summary>
    public QueryBuilder LIKE (Enum field, string expression, LikeWildcard wildcard = LikeWildcard.none, bool useOR = false, bool accentInsensitive = false)
    {
      q.Clear ()
       .Append (table._FieldNames[field.GetHashCode ()]);

      if (accentInsensitive) {
        q.Append (" COLLATE Latin1_general_CI_AI");
      }
      q.Append (" LIKE '");
      if (wildcard == LikeWildcard.left || wildcard == LikeWildcard.both) {
        q.Append ("%");
      }
      q.Append (expression?.Replace ("'", "''"));

      if (wildcard == LikeWildcard.right || wildcard == LikeWildcard.both) {
        q.Append ("%");
      }

      q.Append ("'");

      if (useOR) {
        return this.OR (q);
      } else {
        return this.AND (q);
      }

    }

    public QueryBuilder OrderBy (Enum field, bool desc = false)
    {
      return OrderBy (table._FieldNames[field.GetHashCode ()], desc);
    }

    /// <summary>
    /// The first item starts the list and later ones are added after ", ". " DESC" applies only to
    /// the item just added.
    /// </summary>
    public QueryBuilder OrderBy (string expression, bool desc = false)
    {
      if (orderby == null) {
        orderby = new StringBuilder ();
        orderby.Append (expression);
        if (desc) {
          orderby.Append (" DESC");
        }
        return this;
      }

      orderby.Append (", ").Append (expression);
      if (desc) {
        orderby.Append (" DESC");
      }
      return this;
    }

    public QueryBuilder GroupBy (Enum field)
    {
      return this.GroupBy (table._FieldNames[field.GetHashCode ()]);
    }

    /// <summary>
    /// Builds a comma-separated GROUP BY list in call order. GetQuery adds the keyword.
    /// </summary>
    public QueryBuilder GroupBy (string expression)
    {
      if (groupby == null) {
        groupby = new StringBuilder ();
        groupby.Append (expression);
        return this;
      }
      groupby.Append (", ").Append (expression);
      return this;
    }

    /// <summary>
    /// Appends the subquery in parentheses directly to the conditions, with no connector and no
    /// change to GroupStarted. The caller must place it after an operator or a hand-built field.
    /// </summary>
    public QueryBuilder AddSubquery (string subquery)
    {
      conditions.Append (" (" + subquery + ") ");
      return this;
    }

    public QueryBuilder AddSubquery (QueryBuilder subquery)
    {
      conditions.Append (" (" + subquery.GetQuery () + ") ");
      return this;
    }

    /// <summary>
    /// Stores the complete paging clause. Example: 20 and 10 give "OFFSET 20 ROWS FETCH NEXT 10
    /// ROWS ONLY". GetQuery rejects it unless an ORDER BY was set.
    /// </summary>
    public QueryBuilder Offset (int start_row, int max_rows)
    {
      q.Clear ()
         .Append ("OFFSET ")
         .Append (start_row)
         .Append (" ROWS FETCH NEXT ")
         .Append (max_rows)
         .Append (" ROWS ONLY");
      offset = q.ToString ();
      return this;
    }

    /// <summary>
    /// Puts the clauses together in SQL order: SELECT [TOP n] list FROM table joins WHERE GROUP BY
    /// HAVING UNION ORDER BY OFFSET. Example: MaxRows(10), Result(A), AND(B, 5) gives "SELECT TOP
    /// 10 &lt;A&gt; FROM &lt;T&gt; WHERE &lt;B&gt; = 5".
    /// </summary>
    public string GetQuery ()
    {
      // Closes any groups left open by writing the ')' characters into conditions itself and
      // resetting the counter. Later calls therefore see them already closed instead of adding
      // more.
      if (OpenedGroups > 0) {
        conditions.Append (new string (')', OpenedGroups));
        OpenedGroups = 0;
      }

      q.Clear ()
         .Append ("SELECT ");

      if (top > 0) {
        q.Append ("TOP ").Append (top).Append (" ");
      }

      // With no Result calls, every column is selected.
      if (fields == null) {
        q.Append (" * ");
      } else {
        q.Append (fields);
      }

      q.Append (" FROM ").Append (table._TableName);

      if (join_conditions != null) {
        q.Append (join_conditions);
      }

      if (conditions.Length > 0) {
        q.Append (" WHERE ").Append (conditions);
      }

      if (groupby != null) {
        q.Append (" GROUP BY ").Append (groupby);
      }

      if (having != null) {
        q.Append (having);
      }

      if (union != null) {
        q.Append (union);
      }

      if (orderby != null) {
        q.Append (" ORDER BY ").Append (orderby);
      }

      // OFFSET/FETCH is valid only after ORDER BY, so an offset with no ordering raises
      // QueryException instead of producing that SQL.
      if (!string.IsNullOrEmpty (offset)) {
        if (orderby == null) {
          throw new QueryException ("ORDER BY is required when use OFFSET/FETCH", TableName);
        }
        q.Append (" ").Append (offset);
      }

      return q.ToString ();
    }

    /// <summary>
    /// Returns the WHERE body without the keyword, after closing open groups just as GetQuery does.
    /// GROUP BY and HAVING are included only when asked for, but ORDER BY is added whenever it is
    /// set.
    /// </summary>
    public string GetConditionOnly (bool IncludeGroupBy = false)
    {
      if (OpenedGroups > 0) {
        conditions.Append (new string (')', OpenedGroups));
        OpenedGroups = 0;
      }

      q.Clear ();
      if (conditions.Length > 0) {
        q.Append (conditions);
      }

      if (IncludeGroupBy && groupby != null) {
        q.Append (" GROUP BY ").Append(groupby);
      }

      if (IncludeGroupBy && having != null) {
        q.Append (having);
      }

      if (orderby != null) {
        q.Append (" ORDER BY ").Append (orderby);
      }

      return q.ToString ();
    }

    /// <summary>
    /// Runs the full SELECT built by GetQuery through SQLOperations.GetData.
    /// </summary>
    public System.Data.DataTable GetDataTable ()
    {
      return SQLOperations.GetData(this.GetQuery());
    }

    /// <summary>
    /// Reads every column of the table in table order but fetches real data only for the requested
    /// fields; every other column gets a placeholder of matching type, so the DataTable keeps the
    /// full table shape. It cannot be combined with Result, and it leaves the generated list in
    /// fields afterwards.
    /// </summary>
    public System.Data.DataTable TakeOnly (params Enum[] Fields)
    {
      if (fields != null) {
        throw new QueryException ("Use of result fields is not allowed when restrict get fields", table._TableName);
      }

      Type tForString = typeof (string),
         tForInt = typeof (int),
         tForLong = typeof (long),
         tForDate = typeof (DateTime),
         tForBool = typeof (bool),
         tForByte = typeof (byte),
         tForChar = typeof (char),
         tForFloat = typeof (float),
         tForDouble = typeof (double),
         tForDecimal = typeof (decimal)
         ;
      Type tmp;

      // Field enums become integer positions so that they can be compared with the loop index over
      // the table's columns.
      List<int> field_ids = new List<int> ();
      foreach (Enum field in Fields) {
        field_ids.Add (field.GetHashCode ());
      }

      fields = new StringBuilder ();
      for (int i = 0; i < table._CountFields; i++) {

        if (i > 0) {
          fields.Append (",");
        }

        // Requested columns are read by their _Fields entry. Unrequested ones get a zero, an empty
        // string or getdate(), cast to the matching SQL type, so the column types stay the same as
        // in a normal read.
        if (field_ids.Contains (i)) {
          fields.Append (table._Fields[i]);
        } else {
          tmp = table._FieldTypes[i];

          if (tmp == tForInt) {
            fields.Append ("0");
          } else if (tmp == tForLong) {
            fields.Append ("CAST(0 as bigint)");
          } else if (tmp == tForByte) {
            fields.Append ("CAST(0 as tinyint)");
          } else if (tmp == tForBool) {
            fields.Append ("CAST(0 as bit)");
          } else if (tmp == tForFloat || tmp == tForDouble || tmp == tForDecimal) {
            fields.Append ("CAST(0 as float)");
          } else if (tmp == tForString || tmp == tForChar) {
            fields.Append ("''");
          } else if (tmp == tForDate) {
            fields.Append ("getdate()");
          }
        }
      }

      System.Data.DataTable tmpTable = GetDataTable ();
      // Marks the result as a partial read and records which fields hold real data, so code
      // reading these properties can tell placeholders from values.
      tmpTable.ExtendedProperties.Add ("partial", true);
      tmpTable.ExtendedProperties.Add ("fields", Fields);

      return tmpTable;
    }

    /// <summary>
    /// Passing null for the params array makes FieldValue_Pairs null, so only the single assignment
    /// is written.
    /// </summary>
    public void MassiveUpdate (Enum Field, object Value)
    {
      this.MassiveUpdate (Field, Value, null);
    }

    /// <summary>
    /// Writes UPDATE &lt;table&gt; SET a=v[, b=w ...] WHERE &lt;current conditions&gt; and runs it.
    /// The extra arguments must alternate field enum and value. Example: (F2, 5, F3, "x") adds ",
    /// &lt;F2&gt;=5, &lt;F3&gt;='x'".
    /// </summary>
    public void MassiveUpdate (Enum Field, object Value, params object[] FieldValue_Pairs)
    {
      // The condition text is taken before q is cleared, because GetConditionOnly builds its
      // result in q.
      string Condition = GetConditionOnly (false);
      q.Clear ();

      q.Append ("UPDATE ")
       .Append (table._TableName)
       .Append (" SET ")
       .Append (table._FieldNames[Field.GetHashCode ()])
       .Append ("=")
       .Append (getFormmatedData (Value));

      if (FieldValue_Pairs != null) {
        int length = FieldValue_Pairs.Length;

        // An odd count would leave a field with no value, so it is rejected with an exception
        // before any SQL runs.
        if ((length % 2) != 0) {
          throw new Exception ("Se requiere un número par de parámetros FieldValue_Pairs");
        }

        Enum field;
        for (int i = 0; i < length; i += 2) {
          field = (Enum)FieldValue_Pairs[i];
          q.Append (", ")
           .Append (table._FieldNames[field.GetHashCode ()])
           .Append ("=")
           .Append (getFormmatedData (FieldValue_Pairs[i + 1]));
        }
      }

      q.Append (" WHERE ")
       .Append (Condition);

      SQLOperations.ExeCommand(q.ToString());
    }

    /// <summary>
    /// Turns a value into SQL literal text: null becomes NULL, strings are quoted with doubled
    /// quotes, dates are quoted using setDateTimeFormat, and booleans become 1 or 0. Anything else
    /// goes through Convert.ToString with the invariant culture, so 2.5 stays 2.5.
    /// </summary>
    private string getFormmatedData (object value)
    {
      Type tItem = value?.GetType ();
      if (tItem == null) {
        return "NULL";
      } else if (tItem == typeof (string)) {
        return "'" + ((string)value).Replace ("'", "''") + "'";
      } else if (tItem == typeof (DateTime)) {
        return "'" + ((DateTime)value).ToString (TableBase.setDateTimeFormat) + "'";
      } else if (tItem == typeof (bool)) {
        return (((bool)value) ? "1" : "0");
      } else {
        return Convert.ToString (value, CultureInfo.InvariantCulture);
      }
    }

    public string TableName {
      get { return this.table._TableName; }
    }

    /// <summary>
    /// Unboxing requires the boxed value to be exactly int. A null result becomes 0; a result of
    /// another numeric type such as long fails the cast.
    /// </summary>
    public int GetInt ()
    {
      return (int)(SQLOperations.GetUniqueValue(this.GetQuery()) ?? 0);
    }

    /// <summary>
    /// The same rule with long: the scalar must be boxed as long, and null becomes 0.
    /// </summary>
    public long GetLong ()
    {
      return (long)(SQLOperations.GetUniqueValue(this.GetQuery()) ?? 0L);
    }

    public double GetDouble ()
    {
      // The scalar must be boxed as double, and null becomes 0.0.
      return (double)(SQLOperations.GetUniqueValue(this.GetQuery()) ?? 0.0);
    }

    public bool GetBool ()
    {
      // The scalar must be boxed as bool, and null becomes false.
      return (bool)(SQLOperations.GetUniqueValue(this.GetQuery()) ?? false);
    }

    public object GetValue ()
    {
      return SQLOperations.GetUniqueValue(this.GetQuery());
    }

    public string GetString ()
    {
      // The scalar must be a string, and null becomes an empty string.
      return (string)(SQLOperations.GetUniqueValue(this.GetQuery()) ?? string.Empty);
    }

    /// <summary>
    /// Reads the first column of every row into an array, returning an empty array when there are
    /// no rows. Each cell must be boxed as int; a DBNull cell fails the cast.
    /// </summary>
    public int[] GetIntArray ()
    {
      using (DataTable tmp = this.GetDataTable()) {
        int count = tmp.Rows.Count;

        if (count <= 0) {
          return new int[0];
        }

        int[] temp = new int[count];

        for (int i = 0; i < count; i++) {
          temp[i] = (int)tmp.Rows[i][0];
        }

        return temp;
      }//using
    }

    /// <summary>
    /// Same as GetIntArray, but each first-column cell must be boxed as bool.
    /// </summary>
    public bool[] GetBoolArray ()
    {
      using (DataTable tmp = this.GetDataTable()) {
        int count = tmp.Rows.Count;

        if (count <= 0) {
          return new bool[0];
        }

        bool[] temp = new bool[count];
        for (int i = 0; i < count; i++) {
          temp[i] = (bool)tmp.Rows[i][0];
        }

        return temp;
      }//using
    }

    /// <summary>
    /// Same pattern for strings. A DBNull cell fails the cast to string.
    /// </summary>
    public string[] GetStringArray ()
    {
      using (DataTable tmp = this.GetDataTable()) {
        int count = tmp.Rows.Count;

        if (count <= 0) {
          return new string[0];
        }

        string[] temp = new string[count];
        for (int i = 0; i < count; i++) {
          temp[i] = (string)tmp.Rows[i][0];
        }

        return temp;
      }//using
    }

    /// <summary>
    /// Builds one tuple per row from the first two columns. Each cell must unbox to exactly the
    /// type argument given for its position, so the select list order must match the type
    /// arguments.
    /// </summary>
    public Tuple<Type1, Type2>[] GetTupleArray<Type1, Type2> ()
    {
      using (DataTable tmp = this.GetDataTable()) {

        int count = tmp.Rows.Count;

        if (count <= 0) {
          return new Tuple<Type1, Type2>[0];
        }

        Tuple<Type1, Type2>[] items = new Tuple<Type1, Type2>[count];
        DataRow row;
        for (int i = 0; i < count; i ++) {
          row = tmp.Rows[i];
          items[i] = new Tuple<Type1, Type2> ((Type1) row[0], (Type2) row[1]);
        }
        
        return items;
      }//using
    }

    /// <summary>
    /// The three-column form follows the same rule: columns 0 to 2 map in order to Type1 to Type3.
    /// </summary>
    public Tuple<Type1, Type2, Type3>[] GetTupleArray<Type1, Type2, Type3> ()
    {
      using (DataTable tmp = this.GetDataTable()) {

        int count = tmp.Rows.Count;

        if (count <= 0) {
          return new Tuple<Type1, Type2, Type3>[0];
        }

        Tuple<Type1, Type2, Type3>[] items = new Tuple<Type1, Type2, Type3>[count];
        DataRow row;
        for (int i = 0; i < count; i ++) {
          row = tmp.Rows[i];
          items[i] = new Tuple<Type1, Type2, Type3> ((Type1) row[0], (Type2) row[1], (Type3) row[2]);
        }
        
        return items;
      }//using
    }

    /// <summary>
    /// The four-column form maps columns 0 to 3 in order to Type1 to Type4. An empty result gives
    /// an empty array.
    /// </summary>
    public Tuple<Type1, Type2, Type3, Type4>[] GetTupleArray<Type1, Type2, Type3, Type4> ()
    {
      using (DataTable tmp = this.GetDataTable()) {

        int count = tmp.Rows.Count;

        if (count <= 0) {
          return new Tuple<Type1, Type2, Type3, Type4>[0];
        }

        Tuple<Type1, Type2, Type3, Type4>[] items = new Tuple<Type1, Type2, Type3, Type4>[count];
        DataRow row;
        for (int i = 0; i < count; i ++) {
          row = tmp.Rows[i];
          items[i] = new Tuple<Type1, Type2, Type3, Type4> ((Type1) row[0], (Type2) row[1], (Type3) row[2], (Type4) row[3]);
        }
        
        return items;
      }//using
    }
  }//class
}//ns
