/*
 * Unlinks one user from one module, the counterpart of addUser. uid and mod are read from the
 * form, each parsed with 0 as the fallback, and passed to TUserModule.RemoveUser with the module
 * first. Any exception is answered with error 1001 and its message; otherwise an empty result is
 * written.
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
///				<name>rmUser</name>
///				<params>
///					<param name="uid"></param>
///					<param name="mod"></param>
///				</params>
/// </summary>
public class rmUser : JSonRequest
{
	
	public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
	{		
        //1) Procesar parámetros de entrada
        string _uid = Request.Form["uid"];
        string _mod = Request.Form["mod"];
              
		//2) Procesar                                                                  
        try
        {																				
			TUserModule.RemoveUser(TypeTools.Parse(_mod, 0), 
						TypeTools.Parse(_uid, 0));
		}
		catch (Exception err)
		{
			Response.Write(js.AddError("Error al actualizar información en la base de datos", 1001).Add("description", err.Message));
			return;
		}
		//6) retornar valores aceptables                                             
		Response.Write(js.AddResult());
	}	
}
