/*
 * Links a batch of users to one module: the ids posted in "lst" are each paired with the module in
 * "mod" as a TUserModule row, and all rows are written in one SaveNew_Massive call, answering with
 * a result or an error object.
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

public class addUser : JSonRequest
{

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {
        string st = Request.Form["lst"];
        int md = TypeTools.Parse(Request.Form["mod"], 0);
        // The ids arrive after Crypto.Base64Decode as one string joined by the 0x1F character.
        int[] lst = Text.ToIntArray(Crypto.Base64Decode(st), '\x001F');
        List<TUserModule> lstU = new List<TUserModule>();
        // A module of zero or less, including the default 0 given to TypeTools.Parse, rejects the
        // request before any row is built.
        if (md <= 0)
        {
            Response.Write(js.AddError("Se requiere un módulo"));
            return;
        }
        foreach(int r in lst)
        {
            lstU.Add(new TUserModule() { _ID_AppUser = r, _ID_Module = md });
        }
        try
        {
            TUserModule.SaveNew_Massive(lstU.ToArray());
        }
        catch(Exception ex)
        {
            Response.Write(js.AddError("Error al actualizar información en la base de datos", 1002).Add("description", ex.Message));
            return;
        }
        Response.Write(js.AddResult());
    }
}
