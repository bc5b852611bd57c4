/*
 * Cookie-based login session. StartSession and Refresh write a Base64 cookie of four
 * SP_UNIT-separated parts: the encrypted user id, a hash of the user's credentials, a hash of
 * client IP and user agent, and expiry ticks. GetCurrentSession decodes the cookie and rebuilds
 * both hashes. It returns the cached user only when everything matches, and otherwise an empty
 * TAppUser. CloseCurrentSession expires the cookie.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using Galterex.Process.Data;
using AppEngine.Lib;

namespace Tools {
  /// <summary>
  /// Administración de sesión del usario de AppEngine
  /// </summary>
  public static class Session {

    private const string SESSION_COOKIE_NAME = "equissn";
    
    /// <summary>
    /// Cierra la sesión actual del, si existe, por medio de la eliminación de la cookie que 
    /// le permite autenticar la sesión activa en servidor.
    /// </summary>
    /// <param name="context">Context de ejecución actual</param>
    public static void CloseCurrentSession(System.Web.HttpContext context) {
      HttpResponse Response = context.Response;
      HttpCookie cook;
      // A past expiry makes the browser drop the cookie, and the placeholder value replaces the
      // session data meanwhile.
      DateTime datEstablished = DateTime.Now.AddDays(-1);
      cook = new HttpCookie(SESSION_COOKIE_NAME);
      cook.Value = "-";
      cook.Expires = datEstablished;
      Response.SetCookie(cook);
    }

    /// <summary>
    /// Obtiene el usuario que inició sesión actualmente
    /// </summary>
    /// <param name="context">Context de ejecución a partir del cual se obtiene la información de la sesión actual</param>
    /// <returns>Instancia de AppLogin que contiene la información del usuario que tiene la sesión activa</returns>
    public static TAppUser GetCurrentSession(System.Web.HttpContext context) {
      string cooki;
      // Any failure while reading the cookie, including a missing cookie, yields an empty
      // TAppUser, the same result used for every rejection below.
      try {
        System.Web.HttpCookieCollection cc = context.Request.Cookies;
        if (cc == null)
          return new TAppUser();
        cooki = cc[SESSION_COOKIE_NAME].Value;
      }
      catch {
        return new TAppUser();
      }

      if (AppEngine.Lib.Text.IsNullOrEmpty(cooki)) return new TAppUser();

      string[] parts;
      try {
        cooki = Crypto.Base64Decode(cooki);
        parts = cooki.ToStringArray(AppEngine.Lib.Text.SP_UNIT);
      }
      catch {
        return new TAppUser();
      }
      // Only the first three parts are checked, so a value without the expiry part still
      // validates.
      if (parts.Length < 3) return new TAppUser();

      int id_user;
      try {
        id_user = TypeTools.Parse(Crypto.Decrypt(parts[0]), 0);
      }
      catch {
        return new TAppUser();
      }
      if (id_user <= 0) return new TAppUser();
      
      string user_hash = parts[1];
      TAppUser user = User.Get(id_user);
      if (!user._IsEnabled) return new TAppUser();

      // The user hash covers id, password, user name and _Tip, so changing any of them invalidates
      // existing cookies. The browser hash ties the cookie to the same IP and user agent.
      if (user_hash != getUserHash(user)) {
        return new TAppUser();
      }
      string hash_browser = parts[2];
      if (hash_browser != getHashBrowser(context)) {
        return new TAppUser();
      }
      if (user._ID <= 0) {
        Log.GetLog("GetCurrentSession()", "No fue posible recuperar la sesión activa. Error al cargar de la base de datos", Log.RegisterEventType.Error)
          .AddInfo("admkfuid", id_user).AddInfo("admkfuih", user_hash).AddInfo("IP", context.Request.UserHostAddress).WriteLog(false);
        return new TAppUser();
      }
      // Last login is updated at most once per UTC day. After saving, the cache entry is cleared
      // so later Gets see the new value. Save errors are ignored, so the session still opens.
      if (user._LastLogin.Date != (DateTime.UtcNow.Date)) {
        user._LastLogin = DateTime.UtcNow;
        try {
          user.Save();
          CacheManager.Clear<TAppUser>(user._ID);
        }
        catch {
          // omitir el proceso
        }
      }
      return user;
    }

    public static void Refresh(HttpContext context, TAppUser user) {
      HttpResponse Response = context.Response;
      HttpCookie cooked = context.Request.Cookies[SESSION_COOKIE_NAME];
      // The cache entry is cleared even when no cookie exists, so the next Get reloads the user.
      CacheManager.Clear<TAppUser>(user._ID);
      if (cooked == null) return;
      // A request cookie carries no expiry: the one set at sign-in travels in the value's fourth part.
      cooked.Expires = new DateTime(Crypto.Base64Decode(cooked.Value).ToStringArray(AppEngine.Lib.Text.SP_UNIT).Skip(3).FirstOrDefault().Parse(0L), DateTimeKind.Utc);
      cooked.Value = GetCookieValue(context, user, cooked.Expires);
      Response.SetCookie(cooked);
    }

    public static void StartSession(HttpContext context, TAppUser user, bool remember) {
      HttpResponse Response = context.Response;
      HttpCookie cooked = new HttpCookie(SESSION_COOKIE_NAME);
      user._LastLogin = DateTime.UtcNow;
      try {
        user.Save();
      }
      catch (Exception e) {
        ErrorLog.GetLog("Session.StartSession()", "Error al actualizar última sesión activa en usuario").
          AddInfo("UserID", user._ID).AddException(e).WriteLog(false);
      }
      CacheManager.Clear<TAppUser>(user._ID);
      // Without remember, Expires stays DateTime.MinValue, which ASP.NET sends as a session cookie
      // and which is stored in the value as 0 ticks.
      if (remember)
        cooked.Expires = DateTime.UtcNow.AddDays(60);
      cooked.Value = GetCookieValue(context, user, cooked.Expires);
      Response.SetCookie(cooked);
    }

    private static string GetCookieValue(System.Web.HttpContext context, TAppUser user, DateTime expires) {
      StringBuilder val = new StringBuilder();
      val.Append(Crypto.Encrypt(user._ID.ToString())).Append(AppEngine.Lib.Text.SP_UNIT).
        Append(getUserHash(user)).Append(AppEngine.Lib.Text.SP_UNIT).Append(getHashBrowser(context)).Append(AppEngine.Lib.Text.SP_UNIT).Append(expires.Ticks);
      return Crypto.Base64Encode(val.ToString());
    }
    private static string getUserHash(TAppUser user) {
      return Text.GetDefaultHash(
                          user._ID, user._Pwd,
                           user._UserName, user._Tip);
    }
    private static string getHashBrowser(HttpContext Context) {
      return Text.GetGenericHash(Context.Request.UserHostAddress, Context.Request.UserAgent);
    }
  }
}
