/*
 * Roots a fluent query: the select object itself holds the query state that every later builder
 * wraps and writes into.
 */
namespace AppEngine.Data.SqlQueryBuilder
{
    public class SQLQuerySelect : SQLQuery
    {
        public SQLQuerySelect(params string[] result_fields)
        {
            select_params(result_fields);
        }

        public SQLQueryFrom From(string dbname)
        {
            from_database(dbname);
            return new SQLQueryFrom(this);
        }

        public SQLQueryFrom From(SQLQuery subquery, string alias)
        {
            // The subquery is printed at sublevel 1 and wrapped as (subquery) AS alias.
            from_database(SurroundString("(", subquery.PrintQuery(1), ") AS " + alias));
            return new SQLQueryFrom(this);
        }

    } // end class SQLQuerySelect

} // end namespace
