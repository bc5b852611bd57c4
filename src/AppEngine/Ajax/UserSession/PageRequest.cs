/*
 * Base classes for asynchronous request handlers that need a signed-in user. Main resolves the
 * current session user and stops with error code 1000 when that user's ID is zero or less.
 * Otherwise it passes the user to the subclass's Load. PageRequest answers a missing session with
 * an HTML block that offers a page reload, and JSonRequest answers with a JSON error.
 */
using AppEngine.Web;
using System.Text.RegularExpressions;
using System.Web;
using Galterex.Process.Data;

namespace AppEngine.Ajax.UserSession
{
    #region UserSession PageRequest

    /// <summary>
    /// Use this class to create new Ajax request
    /// </summary>
    public abstract class PageRequest : AppEngine.AsynchronousModules.Request
    {
        public abstract void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user);

        protected override void Main(HttpResponse Response, HttpRequest Request, HttpContext Context)
        {
            TAppUser user = Tools.Session.GetCurrentSession(Context);

            if (user._ID <= 0)
            {
                Response.Write("<div class='error sessionError'><b>Error code: 1000</b><br>Session is missed<br>Try to <em onclick='document.location.reload()' class='link'>reload page</em> to refresh session</div>");

                return;
            }

            this.Load(Response, Context.Request, Context, user);
        }

    }

    #endregion

    #region UserSession JSonRequest

    /// <summary>
    /// Use this class to create new Ajax request
    /// </summary>
    public abstract class JSonRequest : AppEngine.AsynchronousModules.Request
    {
        /// <summary>
        /// Accepts one or more identifiers joined by dots. For example, app.onData matches, cb-1
        /// fails because of the hyphen, and a trailing dot fails because every dot must be followed
        /// by an identifier.
        /// </summary>
        private static readonly Regex CallbackPattern = new Regex(@"^[A-Za-z_$][A-Za-z0-9_$]*(\.[A-Za-z_$][A-Za-z0-9_$]*)*$", RegexOptions.CultureInvariant);

        /// <summary>
        /// Together with the 256-character cap, this lets a callback name be passed to GetJSon only
        /// when it is a plain dotted identifier.
        /// </summary>
        private static bool IsCallbackName(string callback)
        {
            return callback.Length <= 256 && CallbackPattern.IsMatch(callback);
        }

        public abstract void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, AppEngine.Web.json js);

        protected override void Main(HttpResponse Response, HttpRequest Request, HttpContext Context)
        {
            Response.ContentType = json.GetContentType();

            json js = new json();
            TAppUser user = Tools.Session.GetCurrentSession(Context);
            string callback = Request.QueryString["callback"];

            if (user._ID <= 0)
            {
                js.AddError("Session is missed", 1000).Add("description", "Try to <u class='link' onclick='document.location.reload()'>reload page</u>");

                // An empty or non-matching callback falls back to writing the bare JSON object.
                if (string.IsNullOrEmpty(callback) || !IsCallbackName(callback))
                {
                    Response.Write(js);
                    return;
                }

                Response.Write(js.GetJSon(callback));

                return;
            }

            // Added only after the session check passes, so the session error response has no
            // Render_Object entry.
            js.Add("Render_Object", Request.Path);

            this.Load(Response, Request, Context, user, js);
        }
    }

    #endregion
}
