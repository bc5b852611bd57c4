/*
 * Lists every module from TModule.ListModules, each with its id in "mid" and its name and
 * component name Base64-encoded in "nme" and "cmp".
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using AppEngine.Web;
using AppEngine.Data.Dao.dbengine;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using AppEngine.Lib;
using Galterex.Process.User;
using AppEngine.Ajax.UserSession;

public class gtList : JSonRequest
{

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {
        List<json> pr = new List<json>();
        foreach (TModule mdl in TModule.ListModules())
        {
            // Only the text fields are encoded; the numeric id is sent as is.
            pr.Add(new json(false).Add("mid", mdl._ID).Add("nme", Crypto.Base64Encode(mdl._ModuleName)).Add("cmp", Crypto.Base64Encode(mdl._AppComponentName)));
        }
        Response.Write(js.Add("list", pr.ToArray()).AddResult());
    }
}
