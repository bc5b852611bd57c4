/*
 * Turns a function name and its arguments into JavaScript call text such as go(5,'x');, optionally
 * wrapped as an onclick attribute. Each public method puts a new builder in the per-thread field
 * before it calls fillFunctionCall. fillFunctionCall writes into that builder and sets hasStrings,
 * and getOnClickCall reads the flag afterwards, so the order of these steps matters.
 */
using System;
using System.Text;

namespace AppEngine.Web
{
    /// <summary>
    /// Builds JavaScript call strings. Each thread has its own buffer and flag, so these methods
    /// may run at the same time on several threads.
    /// </summary>
    public class jscript
    {
        [ThreadStatic]
        private static StringBuilder code;
        [ThreadStatic]
        private static bool hasStrings;

        public static string getFunctionCall(string functionName, params object[] arguments)
        {
            code = new StringBuilder();
            fillFunctionCall(functionName, arguments);
            return code.ToString();
        }
        public static string getOnClickCall(string functionName, params object[] arguments)
        {
            code = new StringBuilder();
            fillFunctionCall(functionName, arguments);
            // Quoted strings use single quotes, so the attribute then uses double quotes: ("go",
            // 5) gives onclick='go(5);' and ("go", "a") gives onclick="go('a');". Raw '~' text
            // doesn't count toward this choice.
            char q = (hasStrings) ? '\"' : '\'';
            return " onclick=" + q + code + q;
        }
        private static void fillFunctionCall(string functionName, params object[] arguments)
        {
            code.Append(functionName);
            code.Append("(");
            hasStrings = false;
            for (int i = 0; i < arguments.Length; i++)
            {
                object arg = arguments[i];
                if (i > 0) code.Append(",");
                // A null argument throws at GetType; an empty string is written as '', as in
                // f(1,'',2).
                if (arg.GetType() == typeof(string))
                {
                    string value = (string)arg;
                    if (value == null || value.Length == 0)
                    {
                        code.Append("''");
                        hasStrings = true;
                        continue;
                    }
                    // A leading '~' writes the rest of the string unquoted, as a raw expression:
                    // "~this" gives this.
                    if (value[0] == '~')
                    {
                        code.Append(value.Substring(1));
                    }
                    else
                    {
                        // Backslashes are doubled before quotes are escaped, so "it's" becomes
                        // 'it\'s'.
                        code.AppendFormat("'{0}'", value.Replace("\\", "\\\\").Replace("'", "\\'"));
                        hasStrings = true;
                    }
                }
                else if (arg.GetType() == typeof(int))
                {
                    code.Append((int)arg);
                }
                else if (arg.GetType() == typeof(bool))
                {
                    code.Append(((bool)arg).ToString().ToLower());
                }
                else
                {
                    // Any other type, such as long or double, is quoted from its ToString, which
                    // follows the current culture.
                    code.Append("'").Append(arg).Append("'");
                    hasStrings = true;
                }
            }
            code.Append(");");

        }
    }
}
