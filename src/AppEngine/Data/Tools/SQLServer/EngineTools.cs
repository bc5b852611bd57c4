using System;
using System.Data.SqlClient;

namespace AppEngine.Data.Tools.SQLServer
{
    /// <summary>
    /// Pruebas de comunicación con el servidor SQL Server de una cadena de conexión.
    /// </summary>
    public class EngineTools
    {
        private readonly SqlConnectionStringBuilder builder;

        public EngineTools(SqlConnectionStringBuilder builder)
        {
            this.builder = builder;
        }

        /// <summary>
        /// Abre una conexión y ejecuta una consulta simple; retorna el resultado de la prueba como texto.
        /// </summary>
        public string CheckCommunication()
        {
            try
            {
                using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
                {
                    connection.Open();
                    using (SqlCommand command = new SqlCommand("SELECT 1", connection))
                        command.ExecuteScalar();
                    return "Comunicación correcta con [" + builder.DataSource + "], base de datos [" + builder.InitialCatalog + "]";
                }
            }
            catch (Exception ex)
            {
                return "Sin comunicación con [" + builder.DataSource + "], base de datos [" + builder.InitialCatalog + "]: " + ex.Message;
            }
        }
    }
}
