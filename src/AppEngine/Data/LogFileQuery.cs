namespace AppEngine.Data
{
    /// <summary>
    /// Manejador de ficheros de log de una tabla.
    /// </summary>
    public sealed class LogFileQuery
    {
        private readonly TableInfo table;

        public LogFileQuery(TableInfo table)
        {
            this.table = table;
        }
    }
}
