/*
 * Represents the not-found case of a database error as a DBException subtype, adding no logic of
 * its own.
 */
using System.Data.SqlClient;


namespace AppEngine.AppException
{
    /// <summary>
    /// Exceção de negócio    
    /// 3 - Não Encontrado
    /// </summary>
    public class DBNotFoundException : DBException
    {
        #region Variáveis

        private string _SQL;
        private SqlException _SQLException;

        #endregion


        #region Construtores

        /// <summary>
        /// Both arguments go straight to the base constructor, in the same order.
        /// </summary>
        public DBNotFoundException(string msg, string TableName)
            : base(msg, TableName)
        {
        }

        #endregion

    }
}
