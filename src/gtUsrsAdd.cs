/*
 * Holds four requests that manage which users belong to a module, each keyed by the module ID in
 * the mod field. gtUsrsAdd lists the users not yet linked, as candidates. addUser links a list of
 * user IDs in one SaveNew_Massive call. gtList lists the modules, and gtUsrs lists the users
 * already linked. The two user lists split GetAll by TUserModule.GetUserIDs, and rmUser removes a
 * link that addUser made.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Collections.Generic;


using AppEngine.Lib;
using AppEngine.Data.Dao;
using AppEngine.Data.Dao.dbengine;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using Tools;
using AppEngine.Web;
using AppEngine.Ajax.UserSession;


/// <summary>
///				<name>gtUsrsAdd</name>
///				<params>
///					<param name="mod"></param>
///				</params>
/// </summary>
public class gtUsrsAdd : JSonRequest
{
	
	public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
	{		
        //1) Procesar parámetros de entrada
        string _mod = Request.Form["mod"];
        
        List<json> ret = new List<json>();
        
        List<int> added = new List<int>();
		// Parse is given 0 as its fallback, so an unreadable mod asks for the users linked to
		// module 0.
		added.AddRange(TUserModule.GetUserIDs(TypeTools.Parse(_mod, 0)));
		
		
		foreach(TAppUser u in TAppUser.GetAll())
		{			
			// Users already linked to the module are skipped, leaving only those addUser can still
			// add.
			if(added.Contains(u._ID))
				continue;
			ret.Add(new json(false).Add("uid", u._ID)
				.Add("nme", Crypto.Base64Encode(u._UserName))
				.Add("eml", u._Mail));
		}                                            
		//6) retornar valores aceptables  
		Response.Write(js.Add("list", ret.ToArray()).AddResult());
	}	
}

/// <summary>
///				<name>addUser</name>
///				<params>
///					<param name="lst"></param>
///					<param name="mod"></param>
///				</params>
/// </summary>
public class addUser : JSonRequest
{
	
	public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
	{		
        //1) Procesar parámetros de entrada
        string _lst = Request.Form["lst"];
        string _mod = Request.Form["mod"];
              
        // lst, Base64-decoded, is turned into user IDs split by SP_UNIT; the module ID is parsed
        // separately for every link.
        int[] lst = AppEngine.Lib.Text.ToIntArray(Crypto.Base64Decode(_lst), AppEngine.Lib.Text.SP_UNIT);
        List<TUserModule> mods = new List<TUserModule>();
        // A missing or non-positive module ID is rejected with 1001 before any link is built or
        // saved.
        if(TypeTools.Parse(_mod, 0)<= 0)
		{
			Response.Write(js.AddError("Se requiere un módulo", 1001));
			return;
		}
        // Each ID becomes one TUserModule for the same module; an ID repeated in lst gives
        // repeated entries in mods.
        foreach (int uid in lst)
		{
			mods.Add(new TUserModule() {
					_ID_AppUser = uid,
					_ID_Module = TypeTools.Parse(_mod, 0)
				});
		}
		//2) Procesar                                                                  
        try
        {																				
			// All links go to the database in one SaveNew_Massive call. A failure is answered with
			// 1002 and the exception message, and no result is written.
			TableBase.SaveNew_Massive(mods.ToArray());
		}
		catch (Exception err)
		{
			Response.Write(js.AddError("Error al actualizar información en la base de datos", 1002).Add("description", err.Message));
			return;
		}
		//6) retornar valores aceptables                                             
		Response.Write(js.AddResult());
	}	
}

/// <summary>
///				<name>gtList</name>
///				<params>
///				</params>
/// </summary>
public class gtList : JSonRequest
{
	
	public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
	{		
        //1) Procesar parámetros de entrada
        List<json> ret = new List<json>();
		// Name, component and description go out Base64-encoded. The component name is what gtCmps
		// compares with script file names.
		foreach(TModule mod in TModule.ListModules())
		{
			ret.Add(new json(false).Add("mid", mod._ID)
				.Add("nme", Crypto.Base64Encode(mod._ModuleName))
				.Add("cmp", Crypto.Base64Encode(mod._AppComponentName))
				.Add("dsc", Crypto.Base64Encode(mod._Description)));
		}
                                             
		//6) retornar valores aceptables  
		Response.Write(js.Add("list", ret.ToArray()).AddResult());
	}	
}

/// <summary>
///				<name>gtUsrs</name>
///				<params>
///					<param name="mod"></param>
///				</params>
/// </summary>
public class gtUsrs : JSonRequest
{
	
	public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
	{		
        //1) Procesar parámetros de entrada
        string _mod = Request.Form["mod"];
              
        List<json> ret = new List<json>();
		
		// Each linked ID is loaded through Tools.User.Get; unlike gtUsrsAdd's list, these entries
		// also carry the enabled flag as enb.
		foreach(int uid in TUserModule.GetUserIDs(TypeTools.Parse(_mod, 0)))
		{
			TAppUser u = Tools.User.Get(uid);
			ret.Add(new json(false).Add("uid", u._ID)
				.Add("nme", Crypto.Base64Encode(u._UserName))
				.Add("eml", u._Mail)
				.Add("enb", u._IsEnabled));
		}                                             
		//6) retornar valores aceptables  
		Response.Write(js.Add("list", ret.ToArray()).AddResult());
	}	
}
