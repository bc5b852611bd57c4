/*
 * Builds HTML input tags by appending to a StringBuilder, and strips tags from markup. Each
 * StringBuilder extension appends to the caller's builder and returns that builder, so calls can
 * be chained. A closeTag or noclose flag set to false leaves a tag or attribute open so the next
 * call can add to it, and the caller must close it. Ids, names, values and class names pass
 * through HtmlAttributeEncode inside single-quoted attributes, and label text passes through
 * HtmlEncode.
 */
using System;
using System.Text;
using System.Web;

namespace AppEngine.Lib
{
    public static class HTML
    {
        /// <summary>
        /// Returns as a new string the same markup the StringBuilder overload below writes with
        /// closeTag left true.
        /// </summary>
        public static string getInputHidden(string id, string value)
        {
            return "<input type='hidden' id='" + HttpUtility.HtmlAttributeEncode(id) + "' value='" + HttpUtility.HtmlAttributeEncode(value) + "' />";
        }
        /// <summary>
        /// With closeTag false the output ends with "' " and no "/&gt;", so attributes such as
        /// AttrClass can be appended before the caller closes the tag.
        /// </summary>
        public static StringBuilder htmlInputHidden(this StringBuilder code, string id, string value, bool closeTag = true)
        {
            return code.Append("<input type='hidden' id='").Append(HttpUtility.HtmlAttributeEncode(id)).Append("' value='").Append(HttpUtility.HtmlAttributeEncode(value)).Append("' ").Append(closeTag ? "/>" : String.Empty);
        }
        public static StringBuilder htmlInputHidden(this StringBuilder code, string id, int value, bool closeTag = true)
        {
            return HTML.htmlInputHidden(code, id, value.ToString(), closeTag);
        }
        /// <summary>
        /// bool.ToString gives "True" or "False", with a capital letter.
        /// </summary>
        public static StringBuilder htmlInputHidden(this StringBuilder code, string id, bool value, bool closeTag = true)
        {
            return HTML.htmlInputHidden(code, id, value.ToString(), closeTag);
        }
        /// <summary>
        /// float.ToString follows the current culture, so the decimal separator can be a comma.
        /// </summary>
        public static StringBuilder htmlInputHidden(this StringBuilder code, string id, float value, bool closeTag = true)
        {
            return HTML.htmlInputHidden(code, id, value.ToString(), closeTag);
        }
        public static StringBuilder htmlInputText(this StringBuilder code, string id, string value, string styleClass = null, bool closeTag = true)
        {
            code.Append("<input type='text' id='").Append(HttpUtility.HtmlAttributeEncode(id)).Append("' value='").Append(HttpUtility.HtmlAttributeEncode(value)).Append("' ");
            if (!String.IsNullOrEmpty(styleClass)) code.Append("class='").Append(HttpUtility.HtmlAttributeEncode(styleClass)).Append("' ");
            if (closeTag) code.Append("/>");
            return code;
        }
        /// <summary>
        /// The label, linked through the same id, is written only when closeTag is true. With
        /// closeTag false, labelText is ignored.
        /// </summary>
        public static StringBuilder htmlInputRadio(this StringBuilder code, string id, string groupName, string value, bool isChecked, string labelText, string styleClass = null, bool closeTag = true)
        {
            code.Append("<input type='radio' id='").Append(HttpUtility.HtmlAttributeEncode(id)).Append("' name='").Append(HttpUtility.HtmlAttributeEncode(groupName)).Append("' value='").Append(HttpUtility.HtmlAttributeEncode(value)).Append("' ");
            if (!String.IsNullOrEmpty(styleClass)) code.Append("class='").Append(HttpUtility.HtmlAttributeEncode(styleClass)).Append("' ");
            if (isChecked) code.Append("checked='checked' ");
            if (closeTag)
            {
                code.Append("/>");
                if (!String.IsNullOrEmpty(labelText)) code.Append("<label for='").Append(HttpUtility.HtmlAttributeEncode(id)).Append("'>").Append(HttpUtility.HtmlEncode(labelText)).Append("</label>");
            }
            return code;
        }
        public static StringBuilder htmlInputCheck(this StringBuilder code, string id, bool isChecked, string labelText, string styleClass = null, bool closeTag = true)
        {
            code.Append("<input type='checkbox' id='").Append(HttpUtility.HtmlAttributeEncode(id)).Append("' ");
            if (!String.IsNullOrEmpty(styleClass)) code.Append("class='").Append(HttpUtility.HtmlAttributeEncode(styleClass)).Append("' ");
            if (isChecked) code.Append("checked='checked' ");
            if (closeTag)
            {
                code.Append("/>");
                if (!String.IsNullOrEmpty(labelText)) code.Append("<label for='").Append(HttpUtility.HtmlAttributeEncode(id)).Append("'>").Append(HttpUtility.HtmlEncode(labelText)).Append("</label>");
            }
            return code;
        }
        /// <summary>
        /// With noclose true the quote is left open and a space is added, so more class names can
        /// follow: AttrClass("a", true) then Append("b'") gives class='a b'.
        /// </summary>
        public static StringBuilder AttrClass(this StringBuilder code, string ClassName, bool noclose = false)
        {
            code.Append(" class='").Append(HttpUtility.HtmlAttributeEncode(ClassName));
            code.Append(noclose ? " " : "'");
            return code;
        }
        /// <summary>
        /// With noclose true the double quote stays open after a ';', so more script can be
        /// appended before the caller writes the closing quote.
        /// </summary>
        public static StringBuilder AttrOnClick(this StringBuilder code, string jscode, bool noclose = false)
        {
            code.Append(" onclick=\"").Append(HttpUtility.HtmlAttributeEncode(jscode));
            code.Append(noclose ? ";" : "\"");
            return code;
        }

        /// <summary>
        /// Returns only the text of the markup, with tags and newlines removed. Tags leave nothing
        /// behind, except that each '/' inside a tag becomes a space and whitespace right after
        /// that space is dropped. So "a&lt;br&gt;b" gives "ab", while "&lt;b&gt;Hi&lt;/b&gt; there"
        /// gives "Hi there". A null source throws.
        /// </summary>
        public static string ClearHTML(string source)
        {
            // Only "\n" is removed here, so "\r" stays in the text.
            source = source.Replace("\n", String.Empty);
            // Each input character yields at most one output character, so the source length
            // bounds the buffer.
            char[] array = new char[source.Length];
            int arrayIndex = 0;
            bool inside = false;
            bool space = false;

            for (int i = 0; i < source.Length; i++)
            {
                char let = source[i];
                // A '<' with no later '>' hides all of the remaining text.
                if (let == '<')
                {
                    inside = true;
                    continue;
                }
                if (let == '>')
                {
                    inside = false;
                    continue;
                }
                if (inside && let == '/') { array[arrayIndex++] = ' '; space = true; continue; }
                if (!inside)
                {
                    if (space && char.IsWhiteSpace(let))
                    {
                        continue;
                    }
                    space = false;
                    array[arrayIndex++] = let;
                }
            }
            return new string(array, 0, arrayIndex);
        }
    }
}
