/*
 * Collects named values as ready-made JSON text in a dictionary and joins them into one object in
 * GetJSon. Each Add overload formats its value and returns the instance, so calls can be chained:
 * strings are quoted and escaped, booleans lowercased and numbers written in fixed-point, and
 * nested objects and arrays are supported. Names are written as given, without escaping, and
 * adding a name twice throws from Dictionary.Add. Unless turned off in the constructor, the output
 * ends with a "__keys" array listing every name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;

namespace AppEngine.Web
{
    public class json
    {
        private Dictionary<string, string> keyvalue_pair;
        bool IncludeKeysData = true;
        /// <summary>
        /// Default constructor with Add keys information
        /// </summary>
        public json()
        {
            keyvalue_pair = new Dictionary<string, string>();
        }
        /// <summary>
        /// With boolen parameter to add keys information
        /// </summary>
        /// <param name="IncludeKeys">True for including the keys data</param>
        public json(bool IncludeKeys)
        {
            IncludeKeysData = IncludeKeys;
            keyvalue_pair = new Dictionary<string, string>();
        }
        public json AddResult()
        {
            Add("result", 0);
            return this;
        }
        public json AddResult(int value)
        {
            Add("result", value);
            return this;
        }
        public json AddError(string ErrorValue, int resultCode)
        {
            // The result code is added before the error text, so on an instance that already has
            // "result" or "error" this throws.
            Add("result", resultCode);
            return AddError(ErrorValue);
        }
        public json AddError(string ErrorValue)
        {
            Add("error", ErrorValue.Replace('\n', ' ').Replace('\r', ' '));
            return this;
        }
        /// <summary>
        /// Add a string in JSON format. 
        /// </summary>
        /// <param name="Name">Key name</param>
        /// <param name="Value">Valor</param>
        /// <returns>Current instance</returns>
        public json Add(string Name, string Value)
        {
            // A null Value is written as an empty string, "".
            keyvalue_pair.Add(Name, "\"" + Escape(Value) + "\"");
            return this;
        }
        /// <summary>
        /// Backslashes are escaped first so the backslashes added for quotes are not doubled.
        /// Newlines become spaces; null stays null.
        /// </summary>
        private static string Escape(string Value) => (Value == null) ? null : Value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace('\n', ' ').Replace('\r', ' ');
        public json Add(string Name, int Value)
        {
            keyvalue_pair.Add(Name, Value.ToString());
            return this;
        }
        public json Add(string Name, long Value)
        {
            keyvalue_pair.Add(Name, Value.ToString());
            return this;
        }
        public json Add(string Name, bool Value)
        {
            keyvalue_pair.Add(Name, Value.ToString().ToLower());
            return this;
        }
        public json Add(string Name, object Value)
        {
            // A null Value throws at GetType. Types not listed, such as decimal or short, are
            // stored as quoted ToString text. DateTime gets its date only, and float or double
            // gets four decimals.
            switch (Type.GetTypeCode(Value.GetType()))
            {
                case TypeCode.Boolean:
                    Add(Name, (bool)Value);
                    break;
                case TypeCode.Int64:
                    Add(Name, (Int64)Value);
                    break;
                case TypeCode.Int32:
                    Add(Name, (int)Value);
                    break;
                case TypeCode.String:
                    Add(Name, (string)Value);
                    break;
                case TypeCode.DateTime:
                    Add(Name, (DateTime)Value);
                    break;
                case TypeCode.Single:
                    Add(Name, (float)Value);
                    break;
                case TypeCode.Double:
                    Add(Name, (double)Value);
                    break;
                default:
                    Add(Name, Value.ToString());
                    break;
            }
            return this;
        }
        public json Add_encodeURIComponent(string Name, string value)
        {
            // UrlEncode writes spaces as '+' and encodes a literal '+' as a percent code, so this
            // replace only turns spaces into %20, which decodeURIComponent reads back as a space.
            return Add(Name, HttpUtility.UrlEncode(value).Replace("+", "%20"));
        }
        public string GetJSon()
        {
            // An empty instance gives "{}", with no "__keys" entry.
            if (keyvalue_pair.Count <= 0) return "{}";

            StringBuilder buffer = new StringBuilder();
            buffer.Append("{");
            bool First = true;
            foreach (string key in keyvalue_pair.Keys)
            {
                // The first pair gets no leading comma: Add("a",1).Add("b","x") gives { "a":1,
                // "b":"x", "__keys":["a","b"]}.
                buffer.AppendFormat("{2} \"{0}\":{1}", key, keyvalue_pair[key], First ? String.Empty : ",");
                First = false;
            }
            if (IncludeKeysData)
            {
                string[] keys = new string[keyvalue_pair.Keys.Count];
                keyvalue_pair.Keys.CopyTo(keys, 0);
                buffer.Append(", \"__keys\":[\"").Append(String.Join("\",\"", keys)).Append("\"]");
            }

            buffer.Append("}");

            return buffer.ToString();
        }
        public string GetJSon(string surroundFunctionName)
        {
            // Wraps the object in a call, so "cb" gives cb({...}).
            return surroundFunctionName + "(" + GetJSon() + ")";
        }
        public static string GetContentType()
        {
            return "application/json";
        }

        public json Add(string Name, DateTime Value, bool IncludeTime = false)
        {
            // Month and day have no leading zeros. In a custom format, '/' and ':' stand for the
            // current culture's date and time separators, so the text varies by culture. The
            // result is stored as a quoted string.
            Add(Name, Value.ToString("yyyy/M/d" + (IncludeTime ? " HH:mm:ss" : String.Empty)));
            return this;
        }
        public json Add(string Name, float Value, int precisionDigits = 4)
        {
            // The float is widened to double first, so 0.1f becomes 0.100000001..., which still
            // rounds to "0.1000" at four digits.
            Add(Name, (double)Value, precisionDigits);
            return this;
        }
        public json Add(string Name, double Value, int precisionDigits = 4)
        {
            // The format "0." followed by precisionDigits zeros always writes that many decimals,
            // rounded, with '.' under the invariant culture: 3.14159 gives 3.1416 and 2 gives
            // 2.0000.
            keyvalue_pair.Add(Name, Value.ToString("0." + new string('0', precisionDigits), CultureInfo.InvariantCulture));
            return this;
        }
        public json Add(string Name, json Object)
        {
            // The nested object is written through its own ToString, so it carries its own
            // "__keys" when that instance includes them.
            keyvalue_pair.Add(Name, Object.ToString());
            return this;
        }
        public json Add(string Name, Int32[] array)
        {
            if(array.Length == 0)
                keyvalue_pair.Add(Name, "[]");
            else
                keyvalue_pair.Add(Name, "[" + String.Join(",", array) + "]");
            return this;
        }
        public json Add(string Name, bool[] array)
        {
            if (array.Length == 0)
                keyvalue_pair.Add(Name, "[]");
            else
                keyvalue_pair.Add(Name, "[" + String.Join(",", array).ToLower() + "]");
            return this;
        }
        /// <summary>
        /// Array items are escaped as in Add(string, string).
        /// </summary>
        public json Add(string Name, string[] array)
        {
            if (array.Length == 0)
                keyvalue_pair.Add(Name, "[]");
            else
                keyvalue_pair.Add(Name, "[\"" + String.Join("\",\"", array.Select(Escape)) + "\"]");
            return this;
        }
        public json Add(string Name, json[] array)
        {
            if (array.Length == 0)
            {
                keyvalue_pair.Add(Name, "[]");
                return this;
            }
            string[] list = new string[array.Length];
            for (int i = 0; i < array.Length; i++)
                list[i] = array[i].ToString();
            keyvalue_pair.Add(Name, "[" + String.Join(",", list) + "]");
            return this;
        }
        public override string ToString()
        {
            return GetJSon();
        }
        public string ToString(string surroundFunctionName)
        {
            return GetJSon(surroundFunctionName);
        }
    }
}
