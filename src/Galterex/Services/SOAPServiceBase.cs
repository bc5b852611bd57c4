/*
 * Base for web services that checks a request's authentication token and finds the caller's IP.
 * HaveTokenValid reads the token from the HTTP headers of the current WebOperationContext and
 * keeps it in CurrentToken. GetIPAddress reads the remote endpoint from the current
 * OperationContext and logs any failure under the concrete service's type name.
 */
using System;
using System.ServiceModel.Web;
using Galterex.Process.Data;
using AppEngine.Lib;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Galterex.Services
{
    /// <summary>
    /// Clase abstracta para soportar los métodos comunes para todo servicios web. Implementa la
    /// validación del token de autenticación de las solicitudes de servicio.
    /// </summary>
    public abstract class SOAPServiceBase {

        /// <summary>
        /// Nombre del módulo
        /// </summary>
        private String ModuleName {
            // Uses the runtime type name, so log entries name the derived service rather than this
            // base class.
            get {
                return this.GetType().Name;
            }
        }

    /// <summary>
    /// Token de autenticación usado actualmente
    /// </summary>
    public string CurrentToken { get; private set; }

    /// <summary>
    /// Valida si el token actual, asociado a la solicitud de servicio actual, es válido o no.
    /// Utiliza para la validación la clase TokenizerParameters.
    /// </summary>
    /// <returns><c>true</c>, si token es válido, <c>false</c> de lo contrario.</returns>
    public bool HaveTokenValid(){
      TokenizerParameters tParams = new TokenizerParameters();
      global::System.Net.WebHeaderCollection hdr = WebOperationContext.Current.IncomingRequest.Headers;
      // Header names are compared in lower case, so Token or TOKEN also match. An empty value
      // keeps the scan going, and when no header holds a non-empty token the result is false.
      foreach (string k in hdr.AllKeys) {
        if (k.ToLower() == "token") {
          CurrentToken = hdr[k];
          if (CurrentToken.Length > 0)
            return TTokenizerToken.IsTokenValid(CurrentToken, tParams.INACTIVITY_TIMEOUT, tParams.MAX_LIFE);
        }
      }
      return false;
    }

    /// <summary>
    /// Obtiene la ip del llamador desde el mensaje en el OperationContext.
    /// </summary>
    /// <returns>IP de origen</returns>
      public string GetIPAddress(){
      OperationContext oper = OperationContext.Current;
      string ip = String.Empty;
      try {
        // Any failure here, such as a missing current context or endpoint property, is logged and
        // leaves the empty string as the result.
        ip = ((RemoteEndpointMessageProperty)oper.IncomingMessageProperties[RemoteEndpointMessageProperty.Name]).Address;
      }
      catch(Exception ex) {
        Log.GetLog(this.ModuleName, "Error al obtener ip de origen")
          .AddException(ex)
          .WriteLog(false);
      }
      return ip;
    }
  }
}
