/*
 * Sets the enabled flag of several users at once. nfo, Base64-decoded, holds records split by
 * SP_RECORD, each an ID, a name and a flag split by SP_UNIT. Each user is loaded through
 * Tools.User.Get and saved with the new flag, and then Tools.User.Clear is called with its ID.
 */
using System;
using System.Web;
using AppEngine.Web;
using AppEngine.Lib;
using AppEngine;
using AppEngine.Data;
using Galterex.Process;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;

public class stUsrsEnb : AppEngine.Ajax.UserSession.JSonRequest
{

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, AppEngine.Web.json js)
    {
        string nfo = Crypto.Base64Decode(Request.Form["nfo"]);
        foreach (string section in nfo.Split(new char[] { Text.SP_RECORD }))
        {
            string[] sa = section.Split(new char[] { Text.SP_UNIT });
            int id = TypeTools.Parse(sa[0], 0);
            string name = sa[1];
            bool enabled = TypeTools.Parse(sa[2], false);
            TAppUser u = Tools.User.Get(id);
            u._IsEnabled = enabled;
            u.Save();
            Tools.User.Clear(u._ID);
        }
        Response.Write(js.AddResult());
    }

}
