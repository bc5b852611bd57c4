/*
 * Builds an HTML button element whose disabled state and value are kept in fields and only turned
 * into attributes when the markup is rendered. The setters return the same instance so calls can
 * be chained. The Attr, Class, OnClick, Style and Inner wrappers forward to the base and return
 * button instead of htmlElement.
 */
using System.Text;

namespace AppEngine.Web.HTML.tags
{
    public class button : htmlElement
    {
        /// <summary>
        /// Both are applied in GetHTML, so changing them at any time before rendering changes the
        /// output.
        /// </summary>
        bool isDisabled;
        string _value;

        public button() : base("button")
        {
            isDisabled = false;
            _value = string.Empty;
        }

        public button(string caption) : base("button")
        {
            isDisabled = false;
            _value = caption;
        }

        /// <summary>
        /// The id becomes an attribute at once, unlike the caption, which waits for rendering.
        /// </summary>
        public button(string caption,string id):base("button")
        {
            isDisabled = false;
            _value = caption;
            Attr("id", id);  
        }

        public button disabled(bool toDisabled)
        {
            isDisabled = toDisabled;
            return this;
        }

        public button value(string Value)
        {
            _value = Value;
            return this;
        }

        public button id(string ID)
        {
            Attr("id", ID);
            return this;
        }

        public override string ToString()
        {
            return GetHTML().ToString();
        }

        /// <summary>
        /// Runs on every render, ToString included; the value attribute is written even when empty,
        /// and disabled only when isDisabled is true.
        /// </summary>
        public override StringBuilder GetHTML()
        {
            if (isDisabled) Attr("disabled", "disabled");
            Attr("value", _value);
                         
            return base.GetHTML();
        }

        public button Attr(string name, bool value)
        {
            base.Attr(name, value);
            return this;
        }

        public button Attr(string name, int value)
        {
            base.Attr(name, value);
            return this;
        }

        public new button Attr(string name, string value)
        {
            base.Attr(name, value);
            return this;
        }

        public new button Class(string clss)
        {
            base.Class(clss);
            return this;
        }

        public new button OnClick(string javascriptCode)
        {
            base.OnClick(javascriptCode);
            return this;
        }

        public new button Style(string style)
        {
            base.Style(style);
            return this;
        }

        public new button Inner(htmlTag inner)
        {
            base.Inner(inner);
            return this;
        }

        public new button Inner(htmlTag[] inner)
        {
            base.Inner(inner);
            return this;
        }

        public new button Inner(string text)
        {
            base.Inner(text);
            return this;            
        }
    }
}
