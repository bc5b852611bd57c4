using System.Web;

namespace AppEngine.Ajax
{
    #region GenericRequest

    /// <summary>
    /// Base class for ajax request (Generic)
    /// </summary>
    public abstract class GenericRequest : AppEngine.AsynchronousModules.Request
    {
        /// <summary>
        /// Called for each ajax request.
        /// </summary>
        /// <param name="Response">Use Response to output all data.</param>
        /// <param name="Request">Request read inputs</param>
        /// <param name="Context">Browser context</param>
        public abstract void Load(HttpResponse Response, HttpRequest Request, HttpContext Context);

        /// <summary>
        /// Passes Context.Request instead of the Request argument.
        /// </summary>
        protected override void Main(HttpResponse Response, HttpRequest Request, HttpContext Context)
        {
            this.Load(Response, Context.Request, Context);
        }
    }


    #endregion


    #region HttpHandler

    /// <summary>
    /// Use this class to create new Ajax request
    /// </summary>
    public abstract class HttpHandler : IHttpHandler
    {
        /// <summary>
        /// Do not reuse request response
        /// </summary>
        public bool IsReusable { get { return false; } }

        /// <summary>
        /// Handle all GET POST request
        /// </summary>
        /// <param name="context">Browser request context</param>
        public void ProcessRequest(HttpContext context)
        {
            // Every HTTP verb goes to Load unfiltered.
            this.Load(context.Response, context.Request, context);
        }


        /// <summary>
        /// Called for each ajax request.
        /// </summary>
        /// <param name="Response">Use Response to output all data.</param>
        /// <param name="Request">Request read inputs</param>
        /// <param name="Context">Browser context</param>
        public abstract void Load(HttpResponse Response, HttpRequest Request, HttpContext Context);

    }

    #endregion
}
