/*
 * Creates a new enabled module from the form fields "nme", "cmp" and "dsc", stamps its creation
 * time in UTC, and saves it, answering with a result or with the exception message under
 * "description".
 */
using System;
using System.Web;
using AppEngine.Web;
using AppEngine.Data.Dao.dbengine;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using AppEngine.Lib;
using Galterex.Process.User;
using AppEngine.Ajax.UserSession;

public class svCmp : JSonRequest
{

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {
        string name = Request.Form["nme"];
        string cmp = Request.Form["cmp"];
        string desc = Request.Form["dsc"];
        // All three fields go through Crypto.Base64Decode before the module is built, so the
        // client must encode each one separately.
        TModule md = new TModule()
        {
            _AppComponentName = Crypto.Base64Decode(cmp),
            _DCreated = DateTime.UtcNow,
            _Description = Crypto.Base64Decode(desc),
            _IsEnabled = true,
            _ModuleName = Crypto.Base64Decode(name)

        };
        try
        {
            md.Save();
        }
        catch(Exception ex)
        {
            Response.Write(js.AddError("Error al guardar información en la base de datos").Add("description", ex.Message));
            return;
        }
        Response.Write(js.AddResult());
    }
}
