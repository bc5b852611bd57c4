/*
 * Reads and writes typed values in HTTP cookies for the current request and response. Setters turn
 * their value into a string and go through SetValue. Typed getters read through GetValue with "0"
 * as the fallback and parse it, so a missing cookie reads as zero, false or DateTime.MinValue
 * rather than the caller's default, which is returned only when parsing throws.
 */
using System.Web;

namespace AppEngine.Settings
{
    public static class Cookie
    {
        /// <summary>
        /// DefaultValue is returned only when the request has no cookie of that name.
        /// </summary>
        public static string GetValue(HttpContext ctx, string cookieName, string DefaultValue = "")
        {
            HttpCookie cookie = ctx.Request.Cookies[cookieName];
            if (cookie == null) return DefaultValue;
            return cookie.Value;
        }

        /// <summary>
        /// The default 60 * 24 * 90 is 129600 minutes, or 90 days, counted from the server's local
        /// time.
        /// </summary>
        public static void SetValue(HttpContext ctx, string cookieName, string value, int expireMinutes = 60 * 24 * 90)
        {
            HttpCookie hc = new HttpCookie(cookieName);

            hc.Value = value;
            hc.Expires = System.DateTime.Now.AddMinutes(expireMinutes);

            ctx.Response.SetCookie(hc);
        }

        public static int GetInt(HttpContext ctx, string cookieName, int DefaultValue = 0)
        {
            int val = 0;

            // GetValue gets "0", not DefaultValue, so a missing cookie returns 0; DefaultValue
            // comes back only when int.Parse throws, as for "abc" or a number past int.MaxValue.
            try { val = int.Parse(GetValue(ctx, cookieName, "0")); }
            catch { val = DefaultValue; }

            return val;
        }

        public static void SetInt(HttpContext ctx, string cookieName, int value, int expireMinutes = 60 * 24 * 90)
        {
            SetValue(ctx, cookieName, value.ToString(), expireMinutes);
        }

        public static float GetFloat(HttpContext ctx, string cookieName, int DefaultValue = 0)
        {
            float val = 0;

            // This parse and the ToString in SetFloat both use the current culture, so a value
            // reads back the same only under the same culture settings.
            try { val = float.Parse(GetValue(ctx, cookieName, "0")); }
            catch { val = DefaultValue; }

            return val;
        }

        public static void SetFloat(HttpContext ctx, string cookieName, float value, int expireMinutes = 60 * 24 * 90)
        {
            SetValue(ctx, cookieName, value.ToString(), expireMinutes);
        }

        public static double GetDouble(HttpContext ctx, string cookieName, double DefaultValue = 0)
        {
            double val = 0;

            try { val = double.Parse(GetValue(ctx, cookieName, "0")); }
            catch { val = DefaultValue; }

            return val;
        }

        public static void SetDouble(HttpContext ctx, string cookieName, double value, int expireMinutes = 60 * 24 * 90)
        {
            SetValue(ctx, cookieName, value.ToString(), expireMinutes);
        }

        public static long GetLong(HttpContext ctx, string cookieName, long DefaultValue = 0)
        {
            long val = 0;

            try { val = long.Parse(GetValue(ctx, cookieName, "0")); }
            catch { val = DefaultValue; }

            return val;
        }

        public static void SetLong(HttpContext ctx, string cookieName, long value, int expireMinutes = 60 * 24 * 90)
        {
            SetValue(ctx, cookieName, value.ToString(), expireMinutes);
        }

        public static bool GetBool(HttpContext ctx, string cookieName, bool DefaultValue = false)
        {
            bool val = false;

            // Only a stored integer 1 reads as true; "0", "2" or a missing cookie give false, and
            // non-integer text gives DefaultValue.
            try { val = int.Parse(GetValue(ctx, cookieName, "0")) == 1; }
            catch { val = DefaultValue; }

            return val;
        }

        public static void SetBool(HttpContext ctx, string cookieName, bool value, int expireMinutes = 60 * 24 * 90)
        {
            SetValue(ctx, cookieName, value ? "1" : "0", expireMinutes);
        }

        public static System.DateTime GetDate(HttpContext ctx, string cookieName, System.DateTime? DefaultValue = null)
        {
            System.DateTime date = System.DateTime.MinValue;

            try
            {
                // A missing cookie parses "0", which is 0 ticks, so the result is
                // DateTime.MinValue.
                date = new System.DateTime(long.Parse(GetValue(ctx, cookieName, "0")));
            }
            catch
            {
                // Reached on non-numeric text or ticks outside the DateTime range; without
                // DefaultValue the result stays DateTime.MinValue.
                if (DefaultValue.HasValue) date = DefaultValue.Value;
            }

            return date;
        }

        public static void SetDate(HttpContext ctx, string cookieName, System.DateTime value, int expireMinutes = 60 * 24 * 90)
        {
            // Only Ticks are stored, so Kind is lost and GetDate returns a value of Unspecified
            // kind.
            SetValue(ctx, cookieName, value.Ticks.ToString(), expireMinutes);
        }

        public static string GetString(HttpContext ctx, string cookieName, string DefaultValue = "")
        {
            return GetValue(ctx, cookieName, DefaultValue);
        }

        public static void SetString(HttpContext ctx, string cookieName, string value, int expireMinutes = 60 * 24 * 90)
        {
            SetValue(ctx, cookieName, value, expireMinutes);
        }
    }
}
