/*
 * Stores a batch of configuration values for one module, the write side of gtCfgs. lst,
 * Base64-decoded, holds records split by SP_RECORD, each a name, a secure flag and a value split
 * by SP_UNIT. The flag chooses SetSecureConfiguration or SetConfiguration. Values are stored as
 * they arrive here, while gtCfgs sends them back Base64-encoded.
 */
using System;
using System.Web;
using System.Web.Services;


using AppEngine.Lib;
using AppEngine.Data.Dao;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using Tools;
using AppEngine.Web;
using AppEngine.Ajax.UserSession;


/// <summary>
///				<name>stCfgs</name>
///				<params>
///					<param name="mod"></param>
///					<param name="lst"></param>
///				</params>
/// </summary>
public class stCfgs : JSonRequest
{
	
	public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
	{		
        //1) Procesar parámetros de entrada
        string _mod = Request.Form["mod"];
        string _lst = Request.Form["lst"];
        
        {
        	string raw = Crypto.Base64Decode(_lst);
        	// Unlike gtCfgs, empty records are not skipped here, so every record, including one
        	// after a trailing SP_RECORD, must carry three fields.
        	foreach(string r in raw.Split(AppEngine.Lib.Text.SP_RECORD))
        	{
        		string[] itm = r.Split(AppEngine.Lib.Text.SP_UNIT);
        		string name = itm[0];
        		bool usesecure = TypeTools.Parse(itm[1], false);
        		string val = itm[2];
        		
        		if(usesecure)
        		{
	        		TAppConfiguration.SetSecureConfiguration(_mod, name, val);
	        	}
	        	else
	        	{
	        		TAppConfiguration.SetConfiguration(_mod, name, val);
	        	}
        	}
        }
                                             
		//6) retornar valores aceptables  
		Response.Write(js.AddResult());
	}	
}
