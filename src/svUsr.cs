/*
 * Creates a new enabled user from three Base64 fields, nme as _UserName, eml as _Mail and dsc as
 * _Description, and returns the saved _ID as uid. _Pwd and _Tip start empty. _LastLogin is set one
 * day before the creation time, which gtUsrList shows as "Nunca". A failing Save gives error 1001
 * with the exception message.
 */
using System;

public class svUsr : AppEngine.Ajax.UserSession.JSonRequest
{
    public override void Load(System.Web.HttpResponse Response,System.Web.HttpRequest Request,
    System.Web.HttpContext Context,Galterex.Process.Data.TAppUser user, AppEngine.Web.json js) 
    {
        string name = Request.Form["nme"];
        string mail = Request.Form["eml"];
        string dsc = Request.Form["dsc"];

        Galterex.Process.Data.TAppUser u = new Galterex.Process.Data.TAppUser();
        u._DCreated = DateTime.UtcNow;
        u._Description = AppEngine.Lib.Crypto.Base64Decode(dsc);
        u._IsEnabled = true;
        u._LastLogin = DateTime.UtcNow.AddDays(-1);
        u._Mail = AppEngine.Lib.Crypto.Base64Decode(mail);
        u._Pwd = string.Empty;
        u._Tip = string.Empty;
        u._UserName = AppEngine.Lib.Crypto.Base64Decode(name);

        try
        {
            u.Save();
        }
        catch (Exception e)
        {
            Response.Write(js.AddError("Error al guardar información", 1001).Add("description", e.Message));
            return;
        }

        Response.Write(js.Add("uid", u._ID).AddResult());
    }
}
