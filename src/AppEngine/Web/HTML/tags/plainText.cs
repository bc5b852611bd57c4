/*
 * Emits its text verbatim, with no surrounding tag and no HTML encoding, so it serves as a raw
 * text node inside containers. GetHTML returns the stored builder itself rather than a copy;
 * containers copy its content when they append it.
 */
using System;
using System.Text;

namespace AppEngine.Web.HTML.tags
{
    /// <summary>
    /// Create a Plain HTML Tag
    /// </summary>
    public class plainText : htmlTag
    {
        private StringBuilder text;

        /// <summary>
        /// A Plain HTML from a String
        /// </summary>
        public plainText(string Text) : base("")
        {
            // The empty tag name is never rendered because GetHTML is overridden.
            text = new StringBuilder();
            text.Append(Text);
        }
        public plainText(int text_number) : base("")
        {
            text = new StringBuilder();
            text.Append(text_number);
        }
        public plainText(float text_number) : base("")
        {
            text = new StringBuilder();
            text.Append(text_number);
        }
        public plainText(bool text_boolean) : base("")
        {
            text = new StringBuilder();
            // StringBuilder.Append(bool) writes "True" or "False", capitalized.
            text.Append(text_boolean);
        }
        public plainText(params string[] Text) : base("")
        {
            text = new StringBuilder();
            for (int i = 0; Text != null && i < Text.Length; i++)
                text.Append(Text[i]);
        }
        public plainText(params object[] Text) : base("")
        {
            text = new StringBuilder();
            // Each object is appended through its ToString; null items and a null array append
            // nothing.
            for (int i = 0; Text != null && i < Text.Length; i++)
                text.Append(Text[i]);
        }

        public override StringBuilder GetHTML()
        {
            return text;
        }
        public override string ToString()
        {
            return GetHTML().ToString();
        }
    }
}
