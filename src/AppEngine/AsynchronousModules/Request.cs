/*
 * Base for asynchronous-module HTTP handlers. Each request first sets the log's application name
 * and a log file under ~/Logs named by the UTC date, then passes the response, request and context
 * to the subclass's Main.
 */
using System;
using System.Web;
using AppEngine.Lib;

namespace AppEngine.AsynchronousModules {
  public abstract class Request : IHttpHandler {

    /// <summary>
    /// Método principal de Request que devuelve la respuesta del servidor
    /// </summary>
    /// <param name="Context">Información sobre la solicitud como request, response</param>
    protected abstract void Main(HttpResponse Response, HttpRequest Request, HttpContext Context);

    #region IHttpHandler Members

    public void ProcessRequest(HttpContext context) {
      Log.AppName = "GalterexProcesos";
      Log.LogPath = context.Server.MapPath(string.Format("~/Logs/Log{0}.txt", DateTime.UtcNow.ToString("yyyyMMdd")));
      Main(context.Response,context.Request,context);
    }

    /// <summary>
    /// Returning false makes ASP.NET build a new handler for every request, so subclasses may keep
    /// per-request state in fields.
    /// </summary>
    public bool IsReusable {
      get {
        return false;
      }
    }

    #endregion
  }
}
