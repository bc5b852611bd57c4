/*
 * Builds a bracketed set of conditions inside a query. Opening a group starts it on the shared
 * instance, AND and OR calls from the base class add to it, and CloseGroup ends it and returns to
 * WHERE level.
 */
namespace AppEngine.Data.SqlQueryBuilder
{
    public class SQLQueryConditionGroup : SQLANDORConditions<SQLQueryConditionGroup>, AND_OR_Commons<SQLQueryConditionGroup>
    {
        private SQLQuery instance;

        public SQLQueryConditionGroup(SQLQuery instance, bool external_type_and)
            : base(instance)
        {
            this.instance = instance;
            // The flag is negated before it reaches start_group, so AND_StartGroup, which passes
            // true, calls start_group(false).
            this.instance.start_group(!external_type_and);
        }

        public SQLQueryConditionGroup(SQLQuery instance)
            : base(instance)
        {
            this.instance = instance;
        }

        /// <summary>
        /// Blank instance required by the new() constraint; it is used only as a factory.
        /// </summary>
        public SQLQueryConditionGroup()
            : base(null)
        {
        }



        public SQLQueryWhere CloseGroup()
        {
            instance.close_group();
            return new SQLQueryWhere(instance);
        }

        public SQLQueryConditionGroup StartGroup(bool external_type_and)
        {
            instance.start_group(!external_type_and);
            return this;
        }

        public SQLQueryConditionGroup CreateParametrizedInstance(SQLQuery instance)
        {
            return new SQLQueryConditionGroup(instance);
        }
    }

}
