/*
 * Three JSON request handlers act for the current user. One lists the modules available to that
 * user, one reads a batch of that user's configuration values, and one stores a single value. Each
 * overrides Load and writes one JSON response finished with js.AddResult. Text moves through them
 * Base64-encoded in both directions.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using AppEngine.Web;
using AppEngine.Ajax.UserSession;
using Galterex.Process.Data;
using AppEngine.Lib;
using System.Web.Services;
using System.Web.Services.Protocols;

public class gtMainOpts : JSonRequest
{
    public gtMainOpts()
    {
    }
    override public void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, Galterex.Process.Data.TAppUser user, json js)
    {
        List<json> list=new List<json>();

        // Module name and description are Base64-encoded, but the component name is sent as it is.
        foreach (Galterex.Process.Data.TModule m in Galterex.Process.Data.TModule.ListModules(user))
            list.Add(new json(false).
                Add("nme", Crypto.Base64Encode(m._ModuleName)).
                Add("mod", m._AppComponentName).
                Add("dsc", Crypto.Base64Encode(m._Description))
                );

        Response.Write(js.Add("list", list.ToArray()).AddResult());

    }
}

public class gtCfg : JSonRequest
{
    public gtCfg()
    {
    }
    override public void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, Galterex.Process.Data.TAppUser user, json js)
    {
        // The cfgs field is one Base64 string of key names joined by Text.SP_UNIT. Empty pieces
        // are skipped, and each remaining key is looked up for the user with string.Empty as the
        // last argument.
        string[] cfgs = Crypto.Base64Decode(Request.Form["cfgs"]).Split(Text.SP_UNIT);
        json values = new json(false);

        foreach (string cfg in cfgs)
            if (!Text.IsNullOrEmpty(cfg)) values.Add(cfg, TAppUserConfiguration.getConfiguration(user._ID, cfg, string.Empty));

        Response.Write(js.Add("values", values).AddResult());

    }
}


public class stCfg : JSonRequest
{
    public stCfg()
    {
    }
    override public void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, Galterex.Process.Data.TAppUser user, json js)
    {
        string cfg = Request.Form["cfg"];
        string vle = Request.Form["vle"];

        // Both form fields arrive Base64-encoded and are decoded before being stored under the
        // user's ID.
        cfg = Crypto.Base64Decode(cfg);
        vle = Crypto.Base64Decode(vle);

        TAppUserConfiguration.setConfiguration(user._ID, cfg, vle);


        Response.Write(js.AddResult());
    }
}
