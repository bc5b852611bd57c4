/*
 * Removes one user's link to one module, parsing "mod" and "uid" with default 0 and passing them
 * to TUserModule.RemoveUser, module first.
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

public class rmUser : JSonRequest
{

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {
        string usr = Request.Form["uid"];
        string mdl = Request.Form["mod"];
        try
        {
            TUserModule.RemoveUser(TypeTools.Parse(mdl, 0), TypeTools.Parse(usr, 0));
        }
        catch(Exception ex)
        {
            // A failing removal returns the exception text in "description" but no error code,
            // unlike the 1002 in addUser.
            Response.Write(js.AddError("Error al actualizar información en la base de datos").Add("description", ex.Message));
            return;
        }
        Response.Write(js.AddResult());
    }
}
