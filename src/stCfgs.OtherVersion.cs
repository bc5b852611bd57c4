/*
 * Writes settings for the module in "mod", the counterpart of gtCfgs: each posted entry carries a
 * name, a secure flag and a value, and goes to SetSecureConfiguration or SetConfiguration.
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
using Tools;

public class stCfgs : JSonRequest
{

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {
        string m = Request.Form["mod"];
        string[] lst = Crypto.Base64Decode(Request.Form["lst"]).Split('\x001E');
        foreach (string l in lst)
        {
            string[] fl = l.Split('\x001F');
            string nm = fl[0];
            bool isSec = TypeTools.Parse(fl[1], false);
            // The value is stored as it stands in the decoded list, with no Base64 decoding of its
            // own, unlike the values gtCfgs sends back.
            string v = fl[2];
            if (isSec)
            {
                TAppConfiguration.SetSecureConfiguration(m, nm, v);
                continue;
            }
            TAppConfiguration.SetConfiguration(m, nm, v);
        }
        Response.Write(js.AddResult());
    }
}
