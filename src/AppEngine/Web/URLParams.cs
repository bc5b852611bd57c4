/*
 * Reads query-string data from one HttpRequest. Bare flags without '=' are parsed once, in the
 * constructor, into a lowercase list. Values are read from the request on each call. The static
 * Clear methods return RawUrl with one flag or one name=value pair cut out.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace AppEngine.Web
{
    public class URLParams
    {
        HttpRequest Request;
        List<string> _args;

        public URLParams(HttpRequest Req)
        {
            Request = Req;
            _args = GetURLArgs(Request);
        }

        public bool ExistParam(string name)
        {
            // The name is lowercased but not trimmed, so it must match the stored, trimmed form
            // exactly.
            return _args.Contains(name.ToLower());
        }

        public string ClearParam(string name)
        {
            return ClearParam(Request, name);
        }

        public string ClearNameValue(string name)
        {
            return ClearNameValue(Request, name);
        }

        public string GetValueByName(string name)
        {
            return Request.QueryString[name];
        }

        /// <summary>
        /// Returns -1 when the parameter is missing, not an integer or out of range, so a real
        /// value of -1 can't be told apart from these cases.
        /// </summary>
        public int GetIntByName(string name)
        {
            try
            {
                return int.Parse(GetValueByName(name));
            }
            catch
            {
                return -1;
            }
        }

        public static List<string> GetURLArgs(HttpRequest Request)
        {
            // ASP.NET collects keys with no '=' under the null key and joins them with commas, so
            // "?edit&view&id=3" yields "edit,view" and the split below gives both flags.
            string param = Request.QueryString[null];
            List<string> listArgs = new List<string>();
            if (!string.IsNullOrEmpty(param))
            {
                string[] args = param.Split(',');
                foreach (string p in args)
                {
                    // The empty test runs before Trim, so a piece made only of spaces is stored as
                    // an empty string.
                    if (string.IsNullOrEmpty(p))
                        continue;
                    listArgs.Add(p.ToLower().Trim());

                }
            }

            return listArgs;
        }

        public static string ClearParam(HttpRequest Request, string name)
        {
            // Only a whole flag, between "?" or "&" and "&" or the end, is removed.
            string flag = System.Text.RegularExpressions.Regex.Escape(name);
            // Matching is case-sensitive, unlike ExistParam. "/p?edit&id=3" becomes "/p?id=3", and
            // "/p?id=3&edit" becomes "/p?id=3".
            return System.Text.RegularExpressions.Regex.Replace(Request.RawUrl, "(?<=[?&])" + flag + "&|[?&]" + flag + "$", String.Empty);
        }

        public static string ClearNameValue(HttpRequest Request, string name)
        {
            // Only the whole name, after "?" or "&", matches, with any value up to the next "&".
            // When the pair is the last one, its leading "&" or "?" is left in place.
            var regex = new System.Text.RegularExpressions.Regex("(?<=[?&])" + System.Text.RegularExpressions.Regex.Escape(name) + "=[^&]*($|&)");
            // For "/p?a=1&b=2", name "a" gives "/p?b=2" and name "b" gives "/p?a=1&".
            return regex.Replace(Request.RawUrl, String.Empty);
        }
    }
}
