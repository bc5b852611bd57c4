/*
 * Creates and saves a new enabled module from three Base64 fields: nme as _ModuleName, cmp as
 * _AppComponentName and dsc as _Description. A failing Save is answered with error 1001 and the
 * exception message. Saving a module whose cmp matches a script name in ~/js/mod/, in any letter
 * case, removes that script from the candidates gtCmps lists.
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
///				<name>svCmp</name>
///				<params>
///					<param name="nme"></param>
///					<param name="cmp"></param>
///					<param name="dsc"></param>
///				</params>
/// </summary>
public class svCmp : JSonRequest
{
	
	public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
	{		
        //1) Procesar parámetros de entrada
        string _nme = Request.Form["nme"];
        string _cmp = Request.Form["cmp"];
        string _dsc = Request.Form["dsc"];
              
        TModule mod = new TModule() {                                                   
                           _AppComponentName = Crypto.Base64Decode(_cmp)                                
                        ,  _DCreated = DateTime.UtcNow                                  
                        ,  _Description = Crypto.Base64Decode(_dsc)                                  
                        ,  _IsEnabled = true                                 
                        ,  _ModuleName = Crypto.Base64Decode(_nme)                                        
						};
        //5) Guardar                                                                      
        try
        {																				
			mod.Save();
		}
		catch (Exception err)
		{
			Response.Write(js.AddError("Error al guardar información en la base de datos", 1001).Add("description", err.Message));
			return;
		}
		//6) retornar valores aceptables                                             
		Response.Write(js.AddResult());
	}	
}
