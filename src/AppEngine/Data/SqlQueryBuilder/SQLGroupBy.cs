/*
 * Records GROUP BY fields on a shared query as soon as it is built and can go on to record ORDER
 * BY fields; rendering passes through to that query.
 */
namespace AppEngine.Data.SqlQueryBuilder
{
    public class SQLGroupBy : SQLQuery
    {
        private SQLQuery instance;

        public SQLGroupBy(SQLQuery instance, params string[] group_fields)
        {
            this.instance = instance;
            this.instance.groupby_params(group_fields);
        }

        public void OrderBy(params string[] fields)
        {
            // Constructing SQLOrderBy is enough, because its constructor writes the fields to the
            // instance at once.
            new SQLOrderBy(instance, fields);
        }


        public override string PrintQuery(int sublevel = 0)
        {
            return instance.PrintQuery(sublevel);
        }

        public override string ToString()
        {
            return instance.ToString();
        }

    } // end class SQLGroupBy

} // end namespace
