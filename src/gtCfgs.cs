/*
 * Returns the current values of a list of configuration entries of one module. The lst field,
 * Base64-decoded, holds records split by SP_RECORD, each a name and a secure flag split by
 * SP_UNIT. The flag chooses GetSecureConfiguration or GetConfiguration with an empty default, and
 * each value goes back Base64-encoded beside its name under "list".
 */
using System;
using System.Web;
using System.Web.Services;
using System.Collections.Generic;


using AppEngine.Lib;
using AppEngine.Data.Dao;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using Tools;
using AppEngine.Web;
using AppEngine.Ajax.UserSession;


/// <summary>
///				<name>gtCfgs</name>
///				<params>
///					<param name="mod"></param>
///					<param name="lst"></param>
///				</params>
/// </summary>
public class gtCfgs : JSonRequest
{
	
	public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
	{		
        //1) Procesar parámetros de entrada
        string _mod = Request.Form["mod"];
        string _lst = Request.Form["lst"];
        string[] lst = Crypto.Base64Decode(_lst).Split(AppEngine.Lib.Text.SP_RECORD);
        
        List<json> ret = new List<json>();
		foreach(string cfg in lst)
		{
			// Empty records, such as the one a trailing SP_RECORD leaves, are skipped; every other
			// record must hold a second field, since itm[1] is read directly.
			if(AppEngine.Lib.Text.IsNullOrEmpty(cfg))
				continue;
			
			string[] itm = cfg.Split(AppEngine.Lib.Text.SP_UNIT);
			
			string name = itm[0];
			string val = TypeTools.Parse(itm[1], false) 
						? Crypto.Base64Encode(TAppConfiguration.GetSecureConfiguration(_mod, name))
						: Crypto.Base64Encode(TAppConfiguration.GetConfiguration(_mod, name, string.Empty));
			
			ret.Add(new json(false).Add("nme", name)
				.Add("vle", val));
		}                                            
		//6) retornar valores aceptables  
		Response.Write(js.Add("list", ret.ToArray()).AddResult());
	}	
}
