/*
 * Lists the users who can still be added to the module in "mod": ids already linked through
 * TUserModule.GetUserIDs are collected first, then every user from TAppUser.GetAll not among them
 * is returned with id, Base64-encoded name and mail.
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

public class gtUsrsAdd : JSonRequest
{

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {
        string mod = Request.Form["mod"];
        List<json> pr = new List<json>();
        List<int> us = new List<int>();
        us.AddRange(TUserModule.GetUserIDs(TypeTools.Parse(mod, 0)));
        foreach (TAppUser u in TAppUser.GetAll())
        {
            // List.Contains scans the whole list, so the cost grows with users times linked ids.
            if (us.Contains(u._ID))
                continue;
            pr.Add(new json(false).Add("uid", u._ID).Add("nme", Crypto.Base64Encode(u._UserName)).Add("eml", u._Mail));
        }
        Response.Write(js.Add("list", pr.ToArray()).AddResult());
    }
}
