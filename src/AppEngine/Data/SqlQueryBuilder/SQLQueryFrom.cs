/*
 * Holds the step after FROM: it can add joins, a first WHERE condition, GROUP BY or ORDER BY, each
 * writing to the shared query and returning the builder for the next step.
 */
namespace AppEngine.Data.SqlQueryBuilder
{
    public class SQLQueryFrom : SQLQuery
    {
        private SQLQuery instance;

        public SQLQueryFrom(SQLQuery instance)
        {
            this.instance = instance;
        }

        public SQLQueryJoin LeftJoin(string db_name)
        {
            return new SQLQueryJoin(instance, JoinTypes.Left, db_name);
        }

        public SQLQueryJoin RightJoin(string db_name)
        {
            return new SQLQueryJoin(instance, JoinTypes.Right, db_name);
        }

        public SQLQueryJoin InnerJoin(string db_name)
        {
            return new SQLQueryJoin(instance, JoinTypes.Inner, db_name);
        }

        public SQLQueryWhere Where(string field1, string field2)
        {
            // The two sides are written raw and joined with =, with no operator validation or
            // quoting, unlike the AND and OR overloads of SQLQueryWhere.
            instance.add_and_condition(field1 + " = " + field2);
            return new SQLQueryWhere(instance);
        }

        public SQLQueryWhere Where(string field1, string @operator, string field2)
        {
            // Any operator text is accepted here, so Where("age", ">=", "18") adds age >= 18 as an
            // AND condition.
            instance.add_and_condition(field1 + " " + @operator + " " + field2);
            return new SQLQueryWhere(instance);
        }

        public SQLGroupBy GroupBy()
        {
            // No fields are passed, so the group-by list receives an empty array.
            return new SQLGroupBy(instance);
        }

        public SQLOrderBy OrderBy(params string[] fields)
        {
            return new SQLOrderBy(instance, fields);
        }

        public override string PrintQuery(int sublevel = 0)
        {
            return instance.PrintQuery(sublevel);
        }

        public override string ToString()
        {
            return instance.ToString();
        }

    } // end class SQLQueryFrom

} // end namespace
