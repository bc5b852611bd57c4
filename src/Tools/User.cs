/*
 * User helpers: cached lookup and eviction of TAppUser by id, a signed password-reset link, one
 * action-log entry per call, and an HTML summary of field changes between two rows of the same
 * table.
 */
using System;
using System.Web;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using AppEngine.Data;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Lib;
using System.Collections.Generic;

namespace Tools {
  
  /// <summary>
  /// Métodos utilitarios relacionados con la identificación del usuario
  /// Utilizar como herramienta auxiliar desde las páginas de AppEngine
  /// </summary>
  public static class User {

    public static TAppUser Get(int id_appuser) {
      return CacheManager.Get<TAppUser>(id_appuser);
    }

    public static void Clear(int id_appuser) {
      CacheManager.Clear<TAppUser>(id_appuser);
    }

    /// <summary>
    /// Obtiene la dirección que permite restablecer clave de acceso
    /// </summary>
    /// <param name="user">Usuario que solicita restablecer clave de acceso</param>
    /// <param name="Context">Context actual de la solicitud</param>
    /// <returns>Dirección que permite restablecer la clave de acceso</returns>
    public static string GetRestorePasswordLink(TAppUser user, HttpContext Context) {
      System.Text.StringBuilder link = new System.Text.StringBuilder();
      Int64 tick = DateTime.UtcNow.Ticks;
      // The domain is followed directly by RestorePwd.aspx, so it must end with a slash. The h
      // parameter is GetDefaultHash over the id, the mail and the same tick value placed in t, so
      // altering u, m or t no longer matches h.
      link.Append(Platform.GetCurrentDomain(Context)).Append("RestorePwd.aspx")
        .Append("?u=").Append(HttpUtility.UrlEncode(Crypto.Encrypt(user._ID.ToString())))
        .Append("&m=").Append(HttpUtility.UrlEncode(Crypto.Base64Encode(user._Mail)))
        .Append("&t=").Append(tick)
        .Append("&h=").Append(Text.GetDefaultHash(user._ID, user._Mail, tick));
      return link.ToString();
    }


    /// <summary>
    /// Registra en bitacora la acción que realiza el usuario
    /// </summary>
    /// <param name="Context">Información de la solicitud como request, response</param>
    /// <param name="ModuleName">Nombre del módulo</param>
    /// <param name="ActionName">Nombre de la acción en el sistema</param>
    /// <param name="ActionDescription">Descripción de la acción</param>
    public static void RegisterAction(HttpContext Context, TAppUser user, string ModuleName, string ActionName,
      string ActionDescription) {
      System.Web.HttpRequest req = Context.Request;
      if (req.Url.PathAndQuery.Contains(".ashx") && req.UrlReferrer != null) {
        string source_page = req.UrlReferrer.AbsoluteUri;
      }
      else {
        string source_page = req.Url.AbsoluteUri;
      }
      // Writes one TAppLog row per call with the HTML-stripped action name, browser name and
      // version, UTC time, user id, module and client IP. Save runs immediately.
      TAppLog mnlog = new TAppLog();
      mnlog._ActionName = AppEngine.Lib.Text.RemoveHTMLTags(ActionName, false, false);
      mnlog._Browser = string.Format("{0} v.{1}", req.Browser.Browser, req.Browser.Version);
      mnlog._DCreated = System.DateTime.UtcNow;
      mnlog._Description = ActionDescription;
      mnlog._ID_AppUser = user._ID;
      mnlog._AppComponentName = ModuleName;
      mnlog._IPAddress = req.UserHostAddress;
      mnlog.Save();
    }


    public static string GetObjectChanges<T>(T previous, T current) where T : TableBase {
      // Rows from different tables give an empty string. Both rows are flattened with
      // GetThisAsArray and compared field by field as text, so values with equal ToString forms
      // count as unchanged.
      if (previous.TableName != current.TableName)
        return string.Empty;
      object[] fa = previous.GetThisAsArray();
      object[] fb = current.GetThisAsArray();
      Dictionary<int, string> dic = new Dictionary<int, string>();
      for (int i = 0; i < fa.Length; i++) {
        string cva = fa[i].ToString();
        string cvb = fb[i].ToString();
        if (cva != cvb) {
          // Changed values are HTML-encoded inside pre blocks as old -> new and keyed by field
          // index.
          dic.Add(i, string.Format("<pre>{0}</pre> -> <pre>{1}</pre>", System.Net.WebUtility.HtmlEncode(cva), System.Net.WebUtility.HtmlEncode(cvb)));
        }
      }
      List<string> rows = new List<string>();
      foreach (int key in dic.Keys) {
        string label = FieldLabel(previous.TableName, key);
        // Fields whose label is empty are left out, which FieldLabel returns for names containing
        // _ID. When no rows remain, the result is empty.
        if (!AppEngine.Lib.Text.IsNullOrEmpty(label))
          rows.Add(string.Format("<div class='rw'><label>{0}</label><span>{1}</span></div>", label, dic[key]));
      }
      if (rows.Count > 0)
        return string.Join("", rows);
      return string.Empty;
    }

    private static string FieldLabel(string table_name, int field_index) {
      // Builds a new TableInfo on each call, so there is one lookup per changed field. The label
      // is the field name at that index.
      TableInfo tbinfo = new TableInfo(table_name);
      string label = tbinfo._Fields[field_index];
      if (label.Contains("_ID"))
        return string.Empty;
      return label;
    }
  }
}
