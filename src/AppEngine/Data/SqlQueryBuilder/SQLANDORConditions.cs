/*
 * Appends WHERE-style conditions to a shared SQLQuery and hands back a builder of type T so calls
 * can be chained. Every public AND, OR and Between overload only turns its values into SQL text
 * and picks AND or OR. It then calls one of three private helpers, which write the finished
 * condition into the wrapped instance through add_and_condition or add_or_condition. Each helper
 * then asks a throwaway new T() for a fresh T around the same instance, so all builders in a chain
 * edit one query and rendering always delegates to it.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;

namespace AppEngine.Data.SqlQueryBuilder
{
    /// <summary>
    /// T names the builder returned from each call; the new() constraint exists because the helpers
    /// create a blank T purely to call CreateParametrizedInstance on it.
    /// </summary>
    public class SQLANDORConditions<T> : SQLQuery
        where T : AND_OR_Commons<T>, new()
    {
        /// <summary>
        /// The query every condition is written into; this wrapper keeps no condition state of its
        /// own.
        /// </summary>
        private SQLQuery instance;

        /// <summary>
        /// Being static in a generic class, the list is built once per closed type T by the static
        /// constructor and shared by all instances of that type.
        /// </summary>
        private static List<string> valid_operators;

        public SQLANDORConditions(SQLQuery instance)
        {
            this.instance = instance;
        }

        static SQLANDORConditions()
        {
            valid_operators = new List<string>();
            valid_operators.AddRange(new string[] {
                "=", ">", "<", "<=", ">=", "<>", "IN", "NOT IN", "LIKE", "NOT LIKE"
            });
        }



        /// <summary>
        /// field2 is written as given and unquoted, so it can name a column: AND("a.id", "b.id")
        /// adds a.id = b.id. Text values must be quoted by the caller, for instance with
        /// LiteralString.
        /// </summary>
        public T AND(string field1, string field2)
        {
            return AND_OR(false, field1, "=", field2);
        }

        public T AND(string field, int value)
        {
            // AND("age", 30) adds age = 30; numbers are written bare.
            return AND_OR(false, field, "=", value.ToString());
        }

        public T AND(string field, long value)
        {
            return AND_OR(false, field, "=", value.ToString());
        }

        public T AND(string field, double value)
        {
            // Invariant culture keeps a dot as the decimal separator, so 2.5 is written as 2.5
            // under any thread culture.
            return AND_OR(false, field, "=", value.ToString(CultureInfo.InvariantCulture));
        }

        public T AND(string field, float value)
        {
            return AND_OR(false, field, "=", value.ToString(CultureInfo.InvariantCulture));
        }

        public T AND(string field, bool value)
        {
            // Booleans are written as 1 or 0, not as TRUE or FALSE.
            return AND_OR(false, field, "=", (value ? "1" : "0"));
        }

        public T AND(string field, DateTime value)
        {
            // Without a format the date is written as a quoted eight-digit year, month and day
            // string with no time part.
            return AND_OR(false, field, "=", LiteralString(value.ToString("yyyyMMdd")));
        }

        public T AND(string field, DateTime value, string format)
        {
            return AND_OR(false, field, "=", LiteralString(value.ToString(format)));
        }



        /// <summary>
        /// AND_OR checks the operator against the valid list; anything else, such as != or BETWEEN,
        /// throws.
        /// </summary>
        public T AND(string field1, string @operator, string field2)
        {
            return AND_OR(false, field1, @operator, field2);
        }

        public T AND(string field, string @operator, int value)
        {
            return AND_OR(false, field, @operator, value.ToString());
        }

        public T AND(string field, string @operator, long value)
        {
            return AND_OR(false, field, @operator, value.ToString());
        }

        public T AND(string field, string @operator, double value)
        {
            return AND_OR(false, field, @operator, value.ToString(CultureInfo.InvariantCulture));
        }

        public T AND(string field, string @operator, float value)
        {
            return AND_OR(false, field, @operator, value.ToString(CultureInfo.InvariantCulture));
        }

        public T AND(string field, string @operator, bool value)
        {
            return AND_OR(false, field, @operator, (value ? "1" : "0"));
        }

        public T AND(string field, string @operator, DateTime value)
        {
            return AND_OR(false, field, @operator, LiteralString(value.ToString("yyyyMMdd")));
        }

        public T AND(string field, string @operator, DateTime value, string format)
        {
            return AND_OR(false, field, @operator, LiteralString(value.ToString(format)));
        }

        public T AND(string field, string[] in_values)
        {
            // Each string is quoted and escaped, then AND_OR_IN_NOTIN adds the parentheses: {"x",
            // "y"} gives field IN ('x','y'), and an empty array gives field IN ().
            return AND_OR_IN_NOTIN(false, field, "IN", String.Join(",", Array.ConvertAll(in_values, x => LiteralString(x))));
        }

        public T AND(string field, SQLQuery in_subquery)
        {
            // The subquery is rendered with ToString and placed inside the parentheses as is.
            return AND_OR_IN_NOTIN(false, field, "IN", in_subquery.ToString());
        }

        public T AND(string field, int[] in_values)
        {
            return AND_OR_IN_NOTIN(false, field, "IN", String.Join(",", in_values));
        }

        public T AND(string field, long[] in_values)
        {
            return AND_OR_IN_NOTIN(false, field, "IN", String.Join(",", in_values));
        }

        public T AND(string field, bool[] in_values)
        {
            // Booleans become 1 or 0 before joining, so {true, false} gives field IN (1,0).
            return AND_OR_IN_NOTIN(false, field, "IN", String.Join(",", Array.ConvertAll(in_values, x => x ? 1 : 0)));
        }



        public T AND(string field, string @operator, string[] list_values)
        {
            // Only IN and NOT IN are accepted here; any other operator throws before anything is
            // added.
            return AND_OR_IN_NOTIN(false, field, @operator, String.Join(",", Array.ConvertAll(list_values, x => LiteralString(x))));
        }

        /// <summary>
        /// With NOT IN this yields field NOT IN (subquery text).
        /// </summary>
        public T AND(string field, string @operator, SQLQuery in_subquery)
        {
            return AND_OR_IN_NOTIN(false, field, @operator, in_subquery.ToString());
        }

        public T AND(string field, string @operator, int[] list_values)
        {
            return AND_OR_IN_NOTIN(false, field, @operator, String.Join(",", list_values));
        }

        public T AND(string field, string @operator, long[] list_values)
        {
            return AND_OR_IN_NOTIN(false, field, @operator, String.Join(",", list_values));
        }

        public T AND(string field, string @operator, bool[] list_values)
        {
            return AND_OR_IN_NOTIN(false, field, @operator, String.Join(",", Array.ConvertAll(list_values, x => x ? 1 : 0)));
        }



        public T AND_Between(string field, int value1, int value2)
        {
            // AND_Between("age", 18, 65) adds age BETWEEN 18 AND 65; the bounds are written in the
            // order given and never swapped.
            return AND_OR_BETWEEN(false, field, value1.ToString(), value2.ToString());
        }

        public T AND_Between(string field, long value1, long value2)
        {
            return AND_OR_BETWEEN(false, field, value1.ToString(), value2.ToString());
        }

        public T AND_Between(string field, double value1, double value2)
        {
            return AND_OR_BETWEEN(false, field, value1.ToString(CultureInfo.InvariantCulture), value2.ToString(CultureInfo.InvariantCulture));
        }

        public T AND_Between(string field, float value1, float value2)
        {
            return AND_OR_BETWEEN(false, field, value1.ToString(CultureInfo.InvariantCulture), value2.ToString(CultureInfo.InvariantCulture));
        }

        public T AND_Between(string field, DateTime value1, DateTime value2)
        {
            return AND_OR_BETWEEN(false, field, LiteralString(value1.ToString("yyyyMMdd")), LiteralString(value2.ToString("yyyyMMdd")));
        }

        public T AND_Between(string field, DateTime value1, DateTime value2, string format)
        {
            return AND_OR_BETWEEN(false, field, LiteralString(value1.ToString(format)), LiteralString(value2.ToString(format)));
        }



        /// <summary>
        /// The OR overloads mirror the AND ones, differing only in passing true so the condition
        /// goes to add_or_condition.
        /// </summary>
        public T OR(string field1, string field2)
        {
            return AND_OR(true, field1, "=", field2);
        }

        public T OR(string field, int value)
        {
            return AND_OR(true, field, "=", value.ToString());
        }

        public T OR(string field, long value)
        {
            return AND_OR(true, field, "=", value.ToString());
        }

        public T OR(string field, double value)
        {
            return AND_OR(true, field, "=", value.ToString(CultureInfo.InvariantCulture));
        }

        public T OR(string field, float value)
        {
            return AND_OR(true, field, "=", value.ToString(CultureInfo.InvariantCulture));
        }

        public T OR(string field, bool value)
        {
            return AND_OR(true, field, "=", (value ? "1" : "0"));
        }

        public T OR(string field, DateTime value)
        {
            return AND_OR(true, field, "=", LiteralString(value.ToString("yyyyMMdd")));
        }

        public T OR(string field, DateTime value, string format)
        {
            return AND_OR(true, field, "=", LiteralString(value.ToString(format)));
        }



        public T OR(string field1, string @operator, string field2)
        {
            return AND_OR(true, field1, @operator, field2);
        }

        public T OR(string field, string @operator, int value)
        {
            return AND_OR(true, field, @operator, value.ToString());
        }

        public T OR(string field, string @operator, long value)
        {
            return AND_OR(true, field, @operator, value.ToString());
        }

        public T OR(string field, string @operator, double value)
        {
            return AND_OR(true, field, @operator, value.ToString(CultureInfo.InvariantCulture));
        }

        public T OR(string field, string @operator, float value)
        {
            return AND_OR(true, field, @operator, value.ToString(CultureInfo.InvariantCulture));
        }

        public T OR(string field, string @operator, bool value)
        {
            return AND_OR(true, field, @operator, (value ? "1" : "0"));
        }

        public T OR(string field, string @operator, DateTime value)
        {
            return AND_OR(true, field, @operator, LiteralString(value.ToString("yyyyMMdd")));
        }

        public T OR(string field, string @operator, DateTime value, string format)
        {
            return AND_OR(true, field, @operator, LiteralString(value.ToString(format)));
        }

        public T OR(string field, string[] in_values)
        {
            return AND_OR_IN_NOTIN(true, field, "IN", String.Join(",", Array.ConvertAll(in_values, x => LiteralString(x))));
        }

        public T OR(string field, SQLQuery in_subquery)
        {
            return AND_OR_IN_NOTIN(true, field, "IN", in_subquery.ToString());
        }

        public T OR(string field, int[] in_values)
        {
            return AND_OR_IN_NOTIN(true, field, "IN", String.Join(",", in_values));
        }

        public T OR(string field, long[] in_values)
        {
            return AND_OR_IN_NOTIN(true, field, "IN", String.Join(",", in_values));
        }

        public T OR(string field, bool[] in_values)
        {
            return AND_OR_IN_NOTIN(true, field, "IN", String.Join(",", Array.ConvertAll(in_values, x => x ? 1 : 0)));
        }



        public T OR(string field, string @operator, string[] list_values)
        {
            return AND_OR_IN_NOTIN(true, field, @operator, String.Join(",", Array.ConvertAll(list_values, x => LiteralString(x))));
        }

        public T OR(string field, string @operator, SQLQuery in_subquery)
        {
            return AND_OR_IN_NOTIN(true, field, @operator, in_subquery.ToString());
        }

        public T OR(string field, string @operator, int[] list_values)
        {
            return AND_OR_IN_NOTIN(true, field, @operator, String.Join(",", list_values));
        }

        public T OR(string field, string @operator, long[] list_values)
        {
            return AND_OR_IN_NOTIN(true, field, @operator, String.Join(",", list_values));
        }

        public T OR(string field, string @operator, bool[] list_values)
        {
            return AND_OR_IN_NOTIN(true, field, @operator, String.Join(",", Array.ConvertAll(list_values, x => x ? 1 : 0)));
        }



        public T OR_Between(string field, int value1, int value2)
        {
            return AND_OR_BETWEEN(true, field, value1.ToString(), value2.ToString());
        }

        public T OR_Between(string field, long value1, long value2)
        {
            return AND_OR_BETWEEN(true, field, value1.ToString(), value2.ToString());
        }

        public T OR_Between(string field, double value1, double value2)
        {
            return AND_OR_BETWEEN(true, field, value1.ToString(CultureInfo.InvariantCulture), value2.ToString(CultureInfo.InvariantCulture));
        }

        public T OR_Between(string field, float value1, float value2)
        {
            return AND_OR_BETWEEN(true, field, value1.ToString(CultureInfo.InvariantCulture), value2.ToString(CultureInfo.InvariantCulture));
        }

        public T OR_Between(string field, DateTime value1, DateTime value2)
        {
            return AND_OR_BETWEEN(true, field, LiteralString(value1.ToString("yyyyMMdd")), LiteralString(value2.ToString("yyyyMMdd")));
        }

        public T OR_Between(string field, DateTime value1, DateTime value2, string format)
        {
            return AND_OR_BETWEEN(true, field, LiteralString(value1.ToString(format)), LiteralString(value2.ToString(format)));
        }




        private T AND_OR(bool use_or, string field1, string @operator, string field2)
        {
            // The check trims and upper-cases the operator, so " like " passes, but the text
            // written to the query is the operator exactly as passed.
            if (!valid_operators.Contains(@operator.Trim().ToUpper()))
            {
                throw new Exception(string.Format("Operator <{0}> used in AND/OR condition is not valid", @operator));
            }

            if (use_or)
            {
                // For example AND_OR(true, "x", ">", "5") passes x > 5 to add_or_condition, the
                // three parts joined by single spaces.
                instance.add_or_condition(String.Join(" ", field1, @operator, field2));
            }
            else
            {
                instance.add_and_condition(String.Join(" ", field1, @operator, field2));
            }

            // new T() has no instance of its own; it only serves as a factory, so the caller
            // receives a T bound to the same query.
            return new T().CreateParametrizedInstance(instance);
        }

        /// <summary>
        /// BETWEEN skips operator validation, since the keyword is fixed in the format string.
        /// </summary>
        private T AND_OR_BETWEEN(bool use_or, string field, string value1, string value2)
        {
            if (use_or)
            {
                instance.add_or_condition(String.Format("{0} BETWEEN {1} AND {2}", field, value1, value2));
            }
            else
            {
                instance.add_and_condition(String.Format("{0} BETWEEN {1} AND {2}", field, value1, value2));
            }

            return new T().CreateParametrizedInstance(instance);
        }

        private T AND_OR_IN_NOTIN(bool use_or, string field, string @operator, string flat_value)
        {
            // This narrower check runs first; AND_OR then validates the same operator again
            // against the full list, which also contains IN and NOT IN.
            if (Array.Exists(new string[] { "IN", "NOT IN" }, x => x == @operator.Trim().ToUpper()) == false)
            {
                throw new Exception("Operator used in AND/OR condition is not supported");
            }

            // The joined list or subquery is wrapped in parentheses here, so callers pass it
            // without them.
            return AND_OR(use_or, field, @operator, SurroundString("(", flat_value, ")"));
        }

        public string LiteralString(string value)
        {
            // Same escaping as DBOperations.LiteralString: null gives '' and it's gives 'it''s'.
            return SurroundString("'", (value ?? string.Empty).Replace("'", "''"), "'");
        }


        public override string PrintQuery(int sublevel = 0)
        {
            // Both rendering methods pass straight through to the shared instance, so any builder
            // in a chain prints the whole query.
            return instance.PrintQuery(sublevel);
        }

        public override string ToString()
        {
            return instance.ToString();
        }
    } // end class SQLANDORConditions

} // end namespace
