/*
 * Hash, identifier and date helpers. The three hash builders join non-null arguments with '~',
 * append the constant SIGN_DEFAULT and take Crypto.GetMD5 of the result. The date helpers convert
 * UTC to a fixed zone and parse loose year-month-day text.
 */
using System;
using System.Linq;
using System.Text;
using AppEngine.Lib;

namespace Tools { 
  /// <summary>
  /// Métodos utilitarios para validación y procesamiento de datos de tipo texto.
  /// Utilizar como herramienta auxiliar desde las páginas de AppEngine
  /// </summary>
  public static class Text {

    private const string SIGN_DEFAULT = "GALTEREX_PROCESOS";

    /// <summary>
    /// Obtiene un hash utilizando cualquier tipo de variable u objeto
    /// </summary>
    /// <param name="arguments">Lista de argumentos variable que son utilizados 
    /// para calcular el hash resultante.Cada argumento que llegue nulo, no se utiliza para el cálculo</param>
    public static string GetGenericHash(params object[] arguments) {
      StringBuilder sb = new StringBuilder();
      foreach (object arg in arguments) {
        // Nulls are skipped, so (null, "a") hashes the same as ("a"); values become text through
        // ToString.
        if (arg != null) sb.Append(arg.ToString()).Append("~");
      }
      sb.Append(SIGN_DEFAULT);
      return Crypto.GetMD5(sb.ToString());
    }


    /// <summary>
    /// Obtiene un hash utilizando el id de una sesión activa.
    /// </summary>
    /// <param name="session_id">Identificador de la sesión a utilizar en el cálculo</param>
    /// <param name="arguments">Lista de argumentos variable que son utilizados 
    /// para calcular el hash resultante.Cada argumento que llegue nulo, no se utiliza para el cálculo</param>
    public static string GetDefaultHash(int session_id,params object[] arguments) {
      StringBuilder sb = new StringBuilder();
      foreach (object arg in arguments) {
        if (arg != null) sb.Append(arg.ToString()).Append("~");
      }
      // The id comes after the constant. For Session's user hash the id therefore appears twice:
      // once among the arguments and once here.
      sb.Append(SIGN_DEFAULT).Append("~").Append(session_id);
      return Crypto.GetMD5(sb.ToString());
    }

    public static string GetGUID(params object[] arguments) {
      StringBuilder sb = new StringBuilder();
      foreach (object arg in arguments) {
        if (arg != null) sb.Append(arg.ToString()).Append("~");
      }
      sb.Append(SIGN_DEFAULT);
      char[] hash = Crypto.GetMD5(sb.ToString()).ToCharArray();
      int hash_length = hash.Length;
      // Dashes go after indices that are multiples of 6 and below length minus 6. Example: a
      // 32-character hash gives dashes after 0, 6, 12, 18 and 24, so the braces hold groups of 1,
      // 6, 6, 6, 6 and 7 characters, upper-cased.
      int hash_length_m = hash_length - 6;
      sb.Clear().Append("{");
      for (int i = 0; i < hash_length; i++) {
        sb.Append(hash[i]);
        if (i < hash_length_m && i % 6 == 0) {
          sb.Append("-");
        }
      }
      sb.Append("}");
      return sb.ToString().ToUpper();
    }

    public static DateTime GetLocalDate(DateTime utc) {
      // Windows time zone id. FindSystemTimeZoneById throws TimeZoneNotFoundException on a host
      // that lacks it.
      TimeZoneInfo tzinfo = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
      return TimeZoneInfo.ConvertTimeFromUtc(utc, tzinfo);
    }

    public static DateTime ToDate(string expression) {
      // Expects year, month and day separated by '.', '/' or '-'; fewer than three parts make the
      // indexing throw. Each part is clamped: year to 1900–2100, month to 1–12, and day to the
      // month's length, so 2023-02-31 gives 28 February 2023.
      string[] parts = expression.Split(new char[] { '.','/','-'});
      int year = TypeTools.Parse(parts[0], 1970);
      int month = TypeTools.Parse(parts[1], 1);
      int day = TypeTools.Parse(parts[2], 1);
      year = year < 1900 ? 1900 : year > 2100 ? 2100 : year;
      month = month < 1 ? 1 : month > 12 ? 12 : month;
      int max_day = DateTime.DaysInMonth(year, month);
      day = day < 1 ? 1 : day > max_day ? max_day : day;
      return new DateTime(year, month, day);
    }

    
  }
}
