/*
 * A JSON request handler whose Load passes the HTTP context to Session.CloseCurrentSession, then
 * writes js.AddResult() to the response.
 */
using Galterex.Process.Data;
using System.Web;
using System.Web.UI;
using AppEngine.Ajax.UserSession;
using AppEngine.Web;
using Tools;


public class stSssn : JSonRequest
{

    #region Miembros de JSonRequest

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {
        Session.CloseCurrentSession(Context);
        // The reply is written only after the session call returns, so an exception there leaves
        // the response unwritten.
        Response.Write(js.AddResult());
    }



    #endregion
}
