/*
 * Reads settings of the module in "mod": each posted entry names a setting and says whether it is
 * secure, which picks GetSecureConfiguration or GetConfiguration, and each value comes back
 * Base64-encoded beside its name in "list".
 */
using System;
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
using Tools;

public class gtCfgs : JSonRequest
{

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {
        string m = Request.Form["mod"];
        // Entries are split on 0x1E and each entry's fields on 0x1F: the name first, then the
        // secure flag, parsed with false as its default.
        string[] lst = Crypto.Base64Decode(Request.Form["lst"]).Split('\x001E');
        List<json> pr = new List<json>();
        foreach (string l in lst)
        {
            string[] fl = l.Split('\x001F');
            string nm = fl[0];
            string v = TypeTools.Parse(fl[1], false) ? Crypto.Base64Encode(TAppConfiguration.GetSecureConfiguration(m, nm)) : Crypto.Base64Encode(TAppConfiguration.GetConfiguration(m, nm, string.Empty));
            pr.Add(new json(false).Add("nme", nm).Add("vle", v));
        }
        Response.Write(js.Add("list", pr.ToArray()).AddResult());
    }
}
