/*
 * Updates a user's profile from a JSON form post. It checks a hash made from the caller's id and
 * the posted uid, Base64-decodes the name, mail and description, saves them, calls
 * Tools.User.Clear for that id, and replies with the id and whether the edited user equals the
 * caller.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AppEngine;
using AppEngine.Ajax.UserSession;
using AppEngine.Lib;
using AppEngine.Web;
using AppEngine.Data.Dao.dbengine;
using Galterex.Process.Data.Dao;
using Tools;

public class update : JSonRequest
{
    public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, Galterex.Process.Data.TAppUser user, json js)
    {
        string _uid = Request.Form["uid"];
        string _hsh = Request.Form["hsh"];
        string _nme = Request.Form["nme"];
        string _eml = Request.Form["eml"];
        string _dsc = Request.Form["dsc"];

        // A uid that does not match the hash for this caller is rejected with code 1001 before any
        // user is loaded.
        if (_hsh != Tools.Text.GetDefaultHash(user._ID, _uid))
        {
            Response.Write(js.AddError("Error en integridad de información", 1001));
            return;
        }

        // Text that does not parse falls back to 0.
        var edited = Tools.User.Get(_uid.Parse(0));

        edited._Description = _dsc.Base64Decode();
        edited._Mail = _eml.Base64Decode();
        edited._UserName = _nme.Base64Decode();

        try
        {
            edited.Save();
        }
        catch (Exception ex)
        {
            // A failed save returns the same code 1001 with the exception message and skips Clear.
            Response.Write(js.AddError("Error al guardar información", 1001).Add("description", ex.Message));
            return;
        }

        Tools.User.Clear(edited._ID);

        Response.Write(js.Add("uid", edited._ID).Add("reload", edited == user).AddResult());
    }
}
