/*
 * Lists the script files in ~/js/mod/ that no module yet names as its component. Every module's
 * _AppComponentName goes upper-cased into a set, and each *.js file name, with ".js" removed, is
 * kept only when its upper-case form is not in that set, so the match ignores case. A missing
 * folder gives error 1001 instead of a list.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Collections.Generic;
using System.IO;


using AppEngine.Lib;
using AppEngine.Data.Dao;
using AppEngine.Data.Dao.dbengine;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using Tools;
using AppEngine.Web;
using AppEngine.Ajax.UserSession;


/// <summary>
///				<name>gtCmps</name>
///				<params>
///				</params>
/// </summary>
public class gtCmps : JSonRequest
{
	
	public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
	{		
        //1) Procesar parámetros de entrada
        HashSet<string> defined = new HashSet<string>();
        
		foreach(TModule m in TModule.ListAll())
		{
			defined.Add(m._AppComponentName.ToUpper());
		}

		string jspath = Context.Server.MapPath("~/js/mod/");
		if(!Directory.Exists(jspath))
		{
			Response.Write(js.AddError("There is not exist Modules directory", 1001));
			return;
		}
		List<string> dirFiles = new List<string>();
		foreach (FileInfo f in (new DirectoryInfo(jspath)).GetFiles("*.js"))
		{
			string file = f.Name.Replace(".js", string.Empty);
			if(!defined.Contains(file.ToUpper()))
			{
				dirFiles.Add(file);
			}
		}
        
		//6) retornar valores aceptables  
		Response.Write(js.Add("list", dirFiles.ToArray()).AddResult());
	}	
}
