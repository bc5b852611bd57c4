using System;

namespace AppEngine.AppException
{
    /// <summary>
    /// Excepción personalizada utilizada en el proceso de configuración
    /// </summary>
    public class ConfigException : Exception
    {
        /// <summary>
        /// The name is stored separately, in addition to being prefixed into Message, so handlers
        /// can read it without parsing the text.
        /// </summary>
        private string _ConfigName;

        /// <summary>
        /// Constructor del a Excepción 
        /// </summary>
        /// <param name="Msg">Mensaje asociado a la exepción</param>
        /// <param name="ConfigurationName">Nombre del parámeto de configuración de la aplicación que causó el error</param>
        /// <param name="innerException">Excepción TRY/CATCH padre</param>
        public ConfigException(string Msg, string ConfigurationName, Exception innerException = null) : base("[ConfigurationName: " + ConfigurationName + "]\n" + Msg, innerException)
        {
            this._ConfigName = ConfigurationName;
        }

        /// <summary>Nombre del parámeto de configuración de la aplicación que causó el error</summary>
        public string ConfigName { get => _ConfigName; set => _ConfigName = value; }
    }
}
