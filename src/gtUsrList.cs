/*
 * Lists every user from TAppUser.GetAll(true). Each entry has the ID, a GetDefaultHash of the
 * caller's ID and that user's ID, the creation and last-login dates as local dd.MM.yyyy text, the
 * enabled flag, the e-mail, and the description and user name Base64-encoded.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using AppEngine;
using AppEngine.Ajax.UserSession;
using AppEngine.Lib;
using AppEngine.Web;
using AppEngine.Data.Dao.dbengine;
using Galterex.Process.Data.Dao;
using Tools;

public class gtUsrList : JSonRequest
{
    public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, Galterex.Process.Data.TAppUser user, json js)
    {
        var l = new List<json>();

        foreach (var u in Galterex.Process.Data.TAppUser.GetAll(true))
            l.Add(new json(false).Add("uid", u._ID)
                                    .Add("hash", Tools.Text.GetDefaultHash(user._ID, u._ID))
                                    .Add("created", Tools.Text.GetLocalDate(u._DCreated).ToString("dd.MM.yyyy"))
                                    .Add("description", u._Description.Base64Encode())
                                    .Add("enabled", u._IsEnabled)
                                    .Add("lastLogin", u._LastLogin > u._DCreated ? Tools.Text.GetLocalDate(u._LastLogin).ToString("dd.MM.yyyy") : "Nunca")
                                    .Add("email", u._Mail)
                                    .Add("userName", u._UserName.Base64Encode())
                );

        Response.Write(js.Add("list", l.ToArray()).AddResult());
    }
}
