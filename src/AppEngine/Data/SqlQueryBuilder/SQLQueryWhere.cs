/*
 * Continues a query after its first condition on the same shared instance. It adds more AND and OR
 * conditions through the base class, opens and closes groups, and moves on to GROUP BY or ORDER
 * BY.
 */
namespace AppEngine.Data.SqlQueryBuilder
{
    public class SQLQueryWhere : SQLANDORConditions<SQLQueryWhere>, AND_OR_Commons<SQLQueryWhere>
    {
        private SQLQuery instance;

        public SQLQueryWhere(SQLQuery instance)
            : base(instance)
        {
            this.instance = instance;
        }

        public SQLQueryWhere()
            : base(null)
        {
        }


        public SQLQueryConditionGroup AND_StartGroup()
        {
            // Passes true, which SQLQueryConditionGroup negates before calling start_group;
            // OR_StartGroup passes false and so calls start_group(true).
            return new SQLQueryConditionGroup(instance, true);
        }

        public SQLQueryConditionGroup OR_StartGroup()
        {
            return new SQLQueryConditionGroup(instance, false);
        }

        public SQLQueryWhere CloseGroup()
        {
            instance.close_group();
            // Closes a group on the instance and keeps the same builder for further chaining.
            return this;
        }

        public SQLGroupBy GroupBy(params string[] fields)
        {
            return new SQLGroupBy(instance, fields);
        }

        public SQLOrderBy OrderBy(params string[] fields)
        {
            return new SQLOrderBy(instance, fields);
        }

        public SQLQueryWhere CreateParametrizedInstance(SQLQuery instance)
        {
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

    } // end class SQLQueryWhere

} // end namespace
