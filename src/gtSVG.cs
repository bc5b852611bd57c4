/*
 * Returns the contents of named SVG icons from one folder under the site root; its Load takes no
 * user. pth, Base64-decoded, names the folder, and lst, decoded and split by SP_UNIT, names the
 * icons, each fetched by General.GetSVGIcon from folder + name + ".svg". Icons with empty content
 * are left out, so count and list cover only the icons found, each added Base64-encoded under its
 * own name.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using AppEngine.Lib;
using AppEngine.Web;
using Galterex.Process;
using Galterex.Process.Data;
using System.IO;
using System.Security.Cryptography;

public class gtSVG : AppEngine.Ajax.NoSession.JSonRequest
{
    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, AppEngine.Web.json js)
    {

        string lst = Request.Form["lst"];
        string p = Request.Form["pth"];

        ///svg CONTENT
        string[] files = Crypto.Base64Decode(lst).Split(Text.SP_UNIT);
        string paths = Crypto.Base64Decode(p);
        string ServerPath = Context.Server.MapPath("~/" + paths);

        List<string> names = new List<string>();

        if (!Directory.Exists(ServerPath))
        {
            Response.Write(js.AddError("Path not found", 1001));
            return;
        }
        // The folder is checked before the slash is added, so "img" and "img/" both become "img/"
        // when the icon paths are built.
        paths = paths.EndsWith("/") ? paths : paths + "/";
        int cntResponse = 0;
        foreach (string fil in files)
        {
            string filContent = Tools.General.GetSVGIcon(Context, paths + fil + ".svg");

            if (!Text.IsNullOrEmpty(filContent))
            {
                names.Add(fil);
                js.Add(fil, Crypto.Base64Encode(filContent));
                cntResponse++;
            }
        }
        Response.Write(js.Add("count", cntResponse)
                         .Add("list", names.ToArray())
                         .AddResult());
    }
}
