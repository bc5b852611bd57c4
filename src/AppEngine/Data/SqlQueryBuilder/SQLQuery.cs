/*
 * Builds SELECT statement text from pieces kept as strings: a select list, a FROM source, join
 * lines, WHERE conditions with optional parenthesised groups, and GROUP BY and ORDER BY lists. The
 * internal methods fill these pieces, and PrintQuery joins them into indented text and logs the
 * result. SQLQueryJoin and SQLQueryJoinOn wrap an existing query and forward each step to it, so a
 * chain of On, then And or Or, then Where writes into the wrapped object. Field names and values
 * are inserted as given, without quoting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AppEngine.Lib;

namespace AppEngine.Data.SqlQueryBuilder
{
    public abstract class SQLQuery
    {
        public enum JoinTypes
        {
            Left, Inner, Right
        }

        private string[] select_list;
        private string from_db;
        private List<string> joins;
        private List<string> conditions;
        private string[] groupby_list;
        private string[] orderby_list;

        /// <summary>
        /// Counts the groups opened by start_group and not yet closed. close_group does nothing
        /// when it is 0, and PrintQuery adds no closing parentheses for groups left open.
        /// </summary>
        public int group_level { get; private set; }
        /// <summary>
        /// True just after a group opens, so the next condition gets no AND/OR prefix; either add
        /// method clears it.
        /// </summary>
        private bool start_group_level;

        public SQLQuery()
        {
            joins = new List<string>();
            conditions = new List<string>();
            start_group_level = false;
        }

        internal void select_params(params string[] select)
        {
            select_list = select;
        }

        internal void groupby_params(params string[] fields)
        {
            groupby_list = fields;
        }

        internal void orderby_params(params string[] fields)
        {
            orderby_list = fields;
        }

        internal void from_database(string db_name)
        {
            from_db = db_name;
        }

        internal void add_join(JoinTypes type, string join_with, string condition)
        {
            // Example: Left, "orders o" and "c.id = o.cid" give "LEFT JOIN orders o ON c.id =
            // o.cid".
            joins.Add(
                string.Join(" ",
                    type.ToString().ToUpper() + " JOIN",
                    join_with,
                    "ON",
                    condition
                )
            );
        }

        internal void and_join_condition(string field1, string field2)
        {
            // Stored as its own entry, so PrintQuery puts it on the line after the join it
            // extends; it belongs to whichever join was added last.
            joins.Add(" AND " + string.Join(" = ", field1, field2));
        }

        internal void or_join_condition(string field1, string field2)
        {
            joins.Add(" OR " + string.Join(" = ", field1, field2));
        }

        internal void add_and_condition(string condition)
        {
            // The first condition, and the first one inside a newly opened group, get no
            // connector. Example: a = 1, then start_group(true), then b = 2, then an OR of c = 3,
            // then close_group stores "a = 1", "OR (", "b = 2", "OR c = 3", ")", which prints as a
            // = 1 OR ( b = 2 OR c = 3 ).
            if(conditions.Count > 0 && !start_group_level)
                conditions.Add("AND " + condition);
            else
                conditions.Add(condition);

            start_group_level = false;
        }

        internal void add_or_condition(string condition)
        {
            if(conditions.Count > 0 && !start_group_level)
                conditions.Add("OR " + condition);
            else
                conditions.Add(condition);

            start_group_level = false;
        }

        /// <summary>
        /// The "(" goes through the normal add methods, so it gets the AND or OR that links the
        /// group to the previous condition. start_group_level is set afterwards because those
        /// methods clear it.
        /// </summary>
        internal void start_group(bool use_or)
        {
            if(use_or)
                add_or_condition("(");
            else
                add_and_condition("(");

            start_group_level = true;
            group_level++;
        }

        internal void close_group()
        {
            if(group_level > 0)
            {
                conditions.Add(")");
                group_level--;
            }
        }

        internal string SurroundString(string left, string value, string right)
        {
            return left + value + right;
        }

        /// <summary>
        /// The select list must hold at least one item, or indexing it fails. "[#]" marks line
        /// starts and becomes 6 spaces per sublevel, and each tab becomes two spaces; at sublevel
        /// 0, items a, b, c print SELECT, then "    a", "  , b", "  , c" on separate lines.
        /// </summary>
        public virtual string PrintQuery(int sublevel = 0)
        {
            StringBuilder STR = new StringBuilder();
            string TAB = "  ",
                   sublevel_space = new string(' ', 6 * sublevel);

            STR.Append("SELECT");
            if(select_list.Length == 1)
                STR.Append(" ").Append(select_list[0]);
            else
            {
                // A leading TOP item is kept on its own line without a comma; with exactly 2 items
                // the one column follows it and no comma is written.
                if(select_list[0].ToUpper().StartsWith("TOP"))
                    STR.Append("\n[#]\t  ")
                        .Append(select_list[0])
                      .Append("\n[#]\t  ")
                        .Append(select_list[1])
                      .Append(select_list.Length > 2 ? "\n[#]\t, " : "")
                        .Append(string.Join("\n\t, ", select_list, 2, select_list.Length - 2));
                else
                    STR.Append("\n[#]\t  ")
                        .Append(select_list[0])
                      .Append("\n[#]\t, ")
                        .Append(string.Join("\n\t, ", select_list, 1, select_list.Length - 1));
            }
            STR.Append("\n[#]FROM ").Append(from_db);
            foreach(string join in joins)
                STR.Append("\n[#]\t").Append(join).Append(" ");
            if(conditions.Count > 0)
            {
                STR.Append("\n[#]WHERE ");
                // A single condition stays on the WHERE line; with more than one, each goes on its
                // own line and already carries its AND/OR prefix.
                if(conditions.Count == 1)
                    STR.Append(" ").Append(conditions[0]);
                else
                {
                    STR.Append("\n[#]\t     ").Append(conditions[0]);
                    for(int I = 1; I < conditions.Count; I++)
                        STR.Append("\n[#]\t ").Append(conditions[I]).Append(" ");
                }
            }

            if(groupby_list != null && groupby_list.Length > 0)
                STR.Append("\n[#]GROUP BY ").Append(string.Join(", ", groupby_list));

            if(orderby_list != null && orderby_list.Length > 0)
                STR.Append("\n[#]ORDER BY ").Append(string.Join(", ", orderby_list));

            string query_str = STR.Replace("\t", TAB)
                                .Replace("[#]", sublevel_space)
                                .ToString();

            // Every call logs the text, including calls made through ToString and the wrapper
            // classes.
            Log.RegisterEvent("DBQuerySelect", Log.RegisterEventType.Load, null,query_str);

            return query_str;
        }

        public override string ToString()
        {
            return PrintQuery(0);
        }
    }

    /// <summary>
    /// Step returned by SQLQueryJoin.On: And and Or extend the ON clause of the last join, and
    /// Where starts the WHERE list on the wrapped query.
    /// </summary>
    public class SQLQueryJoinOn : SQLQuery
    {
        private SQLQuery instance;

        public SQLQueryJoinOn(SQLQuery instance)
        {
            this.instance = instance;
        }

        public SQLQueryJoinOn And(string source_field, string target_field)
        {
            instance.and_join_condition(source_field, target_field);
            return this;
        }

        public SQLQueryJoinOn Or(string source_field, string target_field)
        {
            instance.or_join_condition(source_field, target_field);
            return this;
        }

        public SQLQueryWhere Where(string field1, string field2)
        {
            // Goes through add_and_condition, so AND is prefixed when conditions already exist.
            instance.add_and_condition(
                field1 + " = " + field2
            );

            return new SQLQueryWhere(instance);
        }

        public SQLQueryWhere Where(string field1, string @operator, string field2)
        {
            instance.add_and_condition(
                string.Join(" ", field1, @operator, field2)
            );

            return new SQLQueryWhere(instance);
        }

        public override string PrintQuery(int sublevel = 0)
        {
            return instance.PrintQuery(sublevel);
        }

        public override string ToString()
        {
            return instance.ToString();
        }
    }
    /// <summary>
    /// Holds the join type and the joined source until On supplies the first equality, then records
    /// the join on the wrapped query.
    /// </summary>
    public class SQLQueryJoin : SQLQuery
    {
        private SQLQuery instance;
        private string join_with;
        private JoinTypes join_type;

        public SQLQueryJoin(SQLQuery instance, JoinTypes join_type, string join_with)
        {
            this.instance = instance;
            this.join_with = join_with;
            this.join_type = join_type;
        }

        public SQLQueryJoinOn On(string source_field, string target_field)
        {
            instance.add_join(
                join_type,
                join_with,
                source_field + " = " + target_field
            );

            return new SQLQueryJoinOn(instance);
        }

        public override string PrintQuery(int sublevel = 0)
        {
            return instance.PrintQuery(sublevel);
        }

        public override string ToString()
        {
            return instance.ToString();
        }
    }
}
