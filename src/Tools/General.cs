/*
 * Shared helpers: inline SVG markup read from an application-relative file, and the date from
 * which business goals and results count.
 */
using System;
using System.Web;
using System.IO;

namespace Tools {
  public static class General {
    
    public static string GetSVGIcon(HttpContext Context,string icon_virtual_path) {
      string icon_path = Context.Server.MapPath("~/" + icon_virtual_path);
      // A missing file yields an empty string, so the caller renders nothing instead of failing.
      if (!File.Exists(icon_path)) return string.Empty;
      using (StreamReader sr = new StreamReader(icon_path)) {
        return sr.ReadToEnd();
      }
    }

    /// <summary>
    /// Formato para la fecha inicial del proceso de negocios. Es decir
    /// fecha desde la cual las metas y resultados obtenidos serán válidos
    /// </summary>
    public static DateTime START_INSTANT = new DateTime(2021, 11, 4);
  } 
}
