/*
 * Records ORDER BY fields on a shared query in its constructor and offers nothing further, so it
 * ends a chain; rendering passes through to that query.
 */
namespace AppEngine.Data.SqlQueryBuilder
{
    public class SQLOrderBy : SQLQuery
    {
        private SQLQuery instance;

        public SQLOrderBy(SQLQuery instance, params string[] orderby_fields)
        {
            this.instance = instance;
            this.instance.orderby_params(orderby_fields);
        }

        public override string PrintQuery(int sublevel = 0)
        {
            return instance.PrintQuery(sublevel);
        }

        public override string ToString()
        {
            return instance.ToString();
        }

    } // end class SQLOrderBy

} // end namespace
