namespace AppEngine.Data.QueryBuilder
{
    public interface AND_OR_Commons<T>
    {
        T CreateParametrizedInstance(SQLQuery instance);

    }
}
