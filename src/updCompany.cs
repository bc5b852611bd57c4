/*
 * JSON request handlers manage tokenizer API keys and their tokens: updating, listing, expiring,
 * enabling or disabling, and creating them. Each handler reads form fields, Base64-decodes the
 * text values, and writes a single JSON reply through js. Every listing and creation reply
 * includes a hash built from the session user's ID and the record ID. The handlers that change an
 * existing record (updCompany, expire, setEnbDsb) recompute that hash and compare it with the one
 * sent back, so they act only on IDs previously issued to the same session user.
 */
using System;
using System.Collections.Generic;
using Tools;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Ajax.UserSession;
using AppEngine.Web;
using AppEngine.Lib;
using Text = Tools.Text;

/// <summary>
/// Updates the description, user name and key name of an existing key record identified by uid,
/// after checking its hash.
/// </summary>
public class updCompany : JSonRequest
{
  public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, TAppUser user, json js)
  {
    // Leer de formulario
    String s_uid = Request.Form["uid"];
    // The hash must equal GetDefaultHash(session user ID, uid); a uid that does not parse becomes
    // 0 and is checked against the hash of 0.
    String hsh = Request.Form["hsh"];
    String s_name = Request.Form["nme"];
    String s_key = Request.Form["key"];
    String s_desc = Request.Form["dsc"];
    // Decodificar nombre desde la pagina
    String sname = Crypto.Base64Decode(s_name);
    // Decodificar clave desde la pagina
    String skey = Crypto.Base64Decode(s_key);

    // Convertir datos
    int uid = TypeTools.Parse(s_uid, 0);

    // Validar integridad
    if ((Text.GetDefaultHash(user._ID, uid)) != hsh)
    {
      // On a hash mismatch, nothing is loaded or saved and error 1001 is returned.
      Response.Write(js.AddError("Integrity Error", 1001));
      return;
    }

    // Cargar registro
    TTokenizerUser usr = new TTokenizerUser(uid);

    // Actualizar registro
    usr._Description = Crypto.Base64Decode(s_desc);
    usr._UserName = sname;
    usr._KeyName = skey;

    try
    {
      // A save failure is logged with the decoded names and answered with error 1002 instead of a
      // result.
      usr.Save();
    }
    catch(Exception dex)
    {
      Tools.ErrorLog.GetLog("TokenizerManager::UpdCompany", "Error al actualizar información de la clave")
        .AddInfo("CompanyName", sname)
        .AddInfo("KeyName", skey)
        .AddException(dex)
        .WriteLog(false);
      Response.Write(js.AddError("Error on update data", 1002));
      return;
    }

    // Crear JSON de respuesta
    Response.Write(
      js.Add("kid", usr._ID)
        .Add("hsh", Text.GetDefaultHash(user._ID, usr._ID))
        .Add("name", Crypto.Base64Encode(skey))
      .AddResult()
    );
  }
}

/// <summary>
/// Lists every token with its owner's user name, plus a per-token hash that later expire requests
/// must send back.
/// </summary>
public class gtTknList : JSonRequest
{
  public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, TAppUser user, json js)
  {
    TokenizerParameters Params = new TokenizerParameters();
    // This cache loads each owning key record once per request; for example, ten tokens belonging
    // to two owners cause two loads.
    Dictionary<int, TTokenizerUser> userList = new Dictionary<int, TTokenizerUser>();
    List<json> jsonList = new List<json>();
    foreach(TTokenizerToken tkn in TTokenizerToken.GetAll())
    {
      if (!userList.ContainsKey(tkn._ID_TokenizerUser))
      {
        userList[tkn._ID_TokenizerUser] = new TTokenizerUser(tkn._ID_TokenizerUser);
      }
      TTokenizerUser usrApi = userList[tkn._ID_TokenizerUser];
				// Called with the inactivity timeout and maximum life from TokenizerParameters
				// before the token's expired flag is read below.
				TTokenizerToken.IsTokenValid(tkn, Params.INACTIVITY_TIMEOUT, Params.MAX_LIFE);
      // The created date uses the numeric month (dd.MM.yyyy), while lastUse uses the abbreviated
      // month name (dd.MMM.yyyy).
      jsonList.Add(new json(false)
        .Add("tid", tkn._ID)
        .Add("hash", Tools.Text.GetDefaultHash(user._ID, tkn._ID))
        .Add("created", Tools.Text.GetLocalDate(tkn._DCreated).ToString("dd.MM.yyyy"))
        .Add("expired", tkn._IsExpired)
        .Add("userName", Crypto.Base64Encode(usrApi._UserName))
        .Add("token", tkn._Token)
        .Add("count", tkn._UseCount)
        .Add("lastUse", Tools.Text.GetLocalDate(tkn._LastUse).ToString("dd.MMM.yyyy"))
      );
    }
    Response.Write(js.Add("list", jsonList.ToArray()).AddResult());
  }
}

/// <summary>
/// Lists every key record with its Base64-encoded text fields and a per-key hash used by the update
/// and enable/disable handlers.
/// </summary>
public class gtKeyList : JSonRequest
{
  public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, TAppUser user, json js)
  {
    List<json> keyList = new List<json>();
    foreach(TTokenizerUser kus in TTokenizerUser.GetAll())
    {
      // The last use is stored in configuration section "Tokenizer" under "LastUse" plus the ID
      // padded to six digits; ID 42 gives "LastUse000042". A missing entry yields MinValue ticks,
      // shown as "Nunca".
      long lastUse = TAppConfiguration.GetConfiguration("Tokenizer", "LastUse" + kus._ID.ToString("000000"), DateTime.MinValue.Ticks);
      keyList.Add(new json(false)
        .Add("uid", kus._ID)
        .Add("hash", Text.GetDefaultHash(user._ID, kus._ID))
        .Add("created", Tools.Text.GetLocalDate(kus._DCreated).ToString("dd.MM.yyyy"))
        .Add("description", Crypto.Base64Encode(kus._Description))
        .Add("enabled", kus._IsEnabled)
        .Add("userName", Crypto.Base64Encode(kus._UserName))
        .Add("keyName", Crypto.Base64Encode(kus._KeyName))
        .Add("lastUse",
            lastUse == DateTime.MinValue.Ticks
           ?
            "Nunca"
           :
            Tools.Text.GetLocalDate(
              new DateTime(
                lastUse
              )
            ).ToString("dd.MMM.yyyy")
          )
      );
    }
    Response.Write(js.Add("list", keyList.ToArray()).AddResult());
  }
}

public class expire : JSonRequest
{
  public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, TAppUser user, json js)
  {
    // nfo decodes into records split by SP_RECORD, each holding a token ID and its hash split by
    // SP_UNIT.
    string[] data = Crypto.Base64Decode(Request.Form["nfo"]).Split(AppEngine.Lib.Text.SP_RECORD);
    foreach (string reg in data)
    {
      string[] fields = reg.Split(AppEngine.Lib.Text.SP_UNIT);
      int tid = TypeTools.Parse(fields[0], 0);
      string thash = fields[1];
      // Records with a wrong hash are skipped silently, and the reply reports success either way.
      if (Text.GetDefaultHash(user._ID, tid) == thash)
      {
        TTokenizerToken tkn = new TTokenizerToken(tid);
        tkn._IsExpired = true;
        tkn.Save();
      }
    }
    Response.Write(js.AddResult());
  }
}

public class setEnbDsb : JSonRequest
{
  public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, TAppUser user, json js)
  {
    // Each record holds a key ID, its hash and an enable flag; a flag that does not parse becomes
    // false.
    string[] data = Crypto.Base64Decode(Request.Form["nfo"]).Split(AppEngine.Lib.Text.SP_RECORD);
    foreach (string reg in data)
    {
      string[] fields = reg.Split(AppEngine.Lib.Text.SP_UNIT);
      int tid = TypeTools.Parse(fields[0], 0);
      string thash = fields[1];
      bool enable = TypeTools.Parse(fields[2], false);

      if (Text.GetDefaultHash(user._ID, tid) != thash)
      {
        continue;
      }

      TTokenizerUser tu = new TTokenizerUser(tid);
      tu._IsEnabled = enable;
      tu.Save();
      User.Clear(tu._ID);
    }
    Response.Write(js.AddResult());
  }
}

/// <summary>
/// Creates a new key record, so there is no hash to check; the reply returns the ID and its hash
/// for later updates.
/// </summary>
public class nwApiKey : JSonRequest
{
  public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, TAppUser user, json js)
  {
    // Leer de formulario
    String s_name = Request.Form["nme"];
    // The Base64-decoded key name is used both to generate the key string and to create the
    // record.
    String s_key = Request.Form["key"];
    String s_desc = Request.Form["dsc"];
    // Decodificar nombre desde la pagina
    String sname = Crypto.Base64Decode(s_name);
    // Decodificar clave desde la pagina
    String skey = Crypto.Base64Decode(s_key);

    // Crear key
    String kstr = TTokenizerUser.GenerateKey(skey);
    
    // Actualizar registro
    TTokenizerUser usr = TTokenizerUser.Create(skey, kstr);
    usr._Description = Crypto.Base64Decode(s_desc);
    usr._UserName = sname;

    try
    {
      usr.Save();
    }
    catch (Exception dex)
    {
      Tools.ErrorLog.GetLog("TokenizerManager::NewApiKey", "Error al crear registro en base de datos")
        .AddInfo("CompanyName", sname)
        .AddInfo("KeyName", skey)
        .AddException(dex)
        .WriteLog(false);
      // This registration failure reuses code 1001, the code updCompany uses for a hash mismatch.
      Response.Write(js.AddError("Error on apikey registration", 1001));
      return;
    }

    // Crear JSON de respuesta
    Response.Write(
      js.Add("kid", usr._ID)
        .Add("hsh", Text.GetDefaultHash(user._ID, usr._ID))
        .Add("name", Crypto.Base64Encode(skey))
        .Add("key", Crypto.Base64Encode(kstr))
      .AddResult()
    );
  }
}
