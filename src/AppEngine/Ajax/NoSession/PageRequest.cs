/*
 * Base classes for asynchronous request handlers that need no signed-in user. Each overrides Main
 * and passes the request straight to the subclass's Load. The JSON variant first sets the JSON
 * content type and seeds a json object with Render_Object set to the request path. A subclass that
 * writes that object therefore includes the path of the handler that produced it.
 */
using AppEngine.Web;
using System.Web;

namespace AppEngine.Ajax.NoSession
{
    #region NoSession PageRequest

    /// <summary>
    /// Use this class to create new Ajax request
    /// </summary>
    public abstract class PageRequest : AppEngine.AsynchronousModules.Request
    {
        public abstract void Load(HttpResponse Response, HttpRequest Request, HttpContext Context);

        protected override void Main(HttpResponse Response, HttpRequest Request, HttpContext Context)
        {
   
            this.Load(Response, Context.Request, Context);
        }

    }

    #endregion

    #region NoSession JSonRequest

    /// <summary>
    /// Use this class to create new Ajax request
    /// </summary>
    public abstract class JSonRequest : AppEngine.AsynchronousModules.Request
    {
        public abstract void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, AppEngine.Web.json js);

        protected override void Main(HttpResponse Response, HttpRequest Request, HttpContext Context)
        {
            Response.ContentType = json.GetContentType();

            json js = new json();
            string callback = Request.QueryString["callback"];

            js.Add("Render_Object", Request.Path);

            this.Load(Response, Request, Context, js);
        }
    }

    #endregion
}
