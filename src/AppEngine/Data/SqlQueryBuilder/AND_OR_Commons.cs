/*
 * Factory contract letting generic condition builders wrap a shared query in their own type.
 */
namespace AppEngine.Data.SqlQueryBuilder
{
    public interface AND_OR_Commons<T>
    {
        T CreateParametrizedInstance(SQLQuery instance);

    }
}
