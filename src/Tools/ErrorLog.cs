/*
 * Builds log entries without writing them; callers add details and call WriteLog themselves. The
 * context overloads tag the entry with the executing file path and request details. The string
 * overloads pass through to Log.GetLog, and the two-argument forms default to Error.
 */
using System;
using System.Web;
using AppEngine.Lib;

namespace Tools {

  /// <summary>
  /// Administra la generación de registro de errores
  /// </summary>
  public class ErrorLog {
    public static Log.LogBuilder GetLog(HttpContext Context, String Message) {
      return GetLog(Context, Message, Log.RegisterEventType.Error);
    }

    public static Log.LogBuilder GetLog(HttpContext Context, String Message, Log.RegisterEventType logType) {
      Log.LogBuilder log = new Log.LogBuilder(Context.Request.CurrentExecutionFilePath, Message, logType);
      // Request properties are read inside the try, so a failure adds ContextError fields instead
      // of losing the entry. The referrer is added only when one is present.
      try {
        if (Context.Request.UrlReferrer != null)
          log.AddEnd("PageSource", Context.Request.UrlReferrer.AbsoluteUri);
        log.AddEnd("CurrentURL", Context.Request.RawUrl);
        log.AddEnd("IP", Context.Request.UserHostAddress);
        log.AddEnd("Client", Context.Request.UserAgent);
      }
      catch (Exception e) { // Tratar cualquier excepción no controlada que se presente al obtener la información general
        log.AddEnd("ContextError", "Error al tratar de recuperar [PageSource, CurrentURL, IP, Client] para registro de log").
          AddEnd("ContextErrorEx", e.Message);
      }
      return log;
    }

    public static Log.LogBuilder GetLog(String PageLogSource, String Message, Log.RegisterEventType logType) {
      return Log.GetLog(PageLogSource, Message, logType);
    }

    public static Log.LogBuilder GetLog(String PageLogSource, String Message) {
      return GetLog(PageLogSource, Message, Log.RegisterEventType.Error);
    }

  }
}
