using System;
using System.Collections.Generic;
using System.Net;
using System.Text;

namespace AppEngine.Web.HTML
{
    /// <summary>
    /// Defines the basic atributes each tags must have
    /// </summary>
    public abstract class htmlBase
    {
        /// <summary>
        /// Created on first use by any attribute setter, so elements with no attributes add no
        /// attribute text.
        /// </summary>
        private htmlAttributes attrs;
        /// <summary>
        /// Each key renders as data-key="value". Setting a key again overwrites its value.
        /// </summary>
        private Dictionary<string, string> data;        //Data Attributes extension

        #region Attributes

        /// <summary>
        /// Defines if the tag has an opening and and closing tags or is a single tag
        /// </summary>
        protected bool isContainer;


        /// <summary>
        /// Defines the tagName to initialize the tag
        /// </summary>
        public string TagName { get; protected set; }

        //This attribute is required is there is been content added, and isContainer will be forced
        //to true. Some tags (like button) may have a content by default
        public bool HasContent { get; protected set; }

        /// <summary>
        /// Defines if the inner content is Text or html content
        /// </summary>
        protected bool innerIsText;

        //The inner Text of the object
        protected string innerText;

        #endregion


        /// <summary>
        /// Constructor of the basic tag html.
        /// </summary>
        public htmlBase(string tagName)
        {
            attrs = null;
            // Every tag starts as a container. Tags that close themselves, such as img or br, turn
            // this off in their constructor.
            this.isContainer = true;
            this.TagName = tagName;
            innerIsText = false;
        }


        #region HTML Attributes

        /// <summary>
        /// Appends the given className to current class of the element
        /// </summary>
        public virtual htmlBase Class(string clss)
        {
            // Each attribute setter creates the attribute store on demand, with this element as
            // its owner.
            if (attrs == null) attrs = new htmlAttributes(this);
            attrs.Class(clss);

            return this;
        }


        /// <summary>
        /// Adds a data attribute to the tag
        /// </summary>
        public virtual htmlBase Data(string name, string value)
        {
            if (data == null) data = new Dictionary<string, string>();
            // A later value replaces an earlier one for the same key.
            if (!data.ContainsKey(name))
                data.Add(name, value);
            else
                data[name] = value;

            return this;
        }
        public virtual htmlBase Data(string name, int value) => Data(name, value.ToString());
        /// <summary>
        /// Renders as "true" or "false".
        /// </summary>
        public virtual htmlBase Data(string name, bool value) => Data(name, value.ToString().ToLower());
        public virtual htmlBase Data(string name, float value) => Data(name, value.ToString());
        public virtual htmlBase Data(string name, long value) => Data(name, value.ToString());
        /// <summary>
        /// This format includes seconds, for example "2024/03/05 14:07:09".
        /// </summary>
        public virtual htmlBase Data(string name, DateTime value) => Data(name, value.ToString("yyyy/MM/dd HH:mm:ss"));



        /// <summary>
        /// Adds an indentifier to the tag
        /// </summary>
        public virtual htmlBase ID(string id) => Attr("id", id);


        /// <summary>
        /// Adds a name to the tag
        /// </summary>
        public virtual htmlBase Name(string name) => Attr("name", name);

        /// <summary>
        /// Make the content of the tag editable
        /// </summary>
        public virtual htmlBase ContentEditable(bool value) => Attr("contenteditable", value ? "true" : "false");


        /// <summary>
        /// Stored as text, for example 3 becomes "3".
        /// </summary>
        public virtual htmlBase TabIndex(int value) => Attr("tabindex", value);


        public virtual htmlBase ToolTip(string tip) => Attr("title", tip);

        /// <summary>
        /// Adds a css declaration to the tag
        /// </summary>
        public virtual htmlBase Style(string style)
        {
            if (attrs == null) attrs = new htmlAttributes(this);
            attrs.Style(style);
            return this;
        }




        /// <summary>
        /// Add a property attribute of the tag with a value different to an id or class
        /// </summary>
        public virtual htmlBase Attr(string name)
        {
            if (attrs == null) attrs = new htmlAttributes(this);
            attrs.Attr(name);
            return this;
        }


        /// <summary>
        /// Add a property attribute of the tag with a value different to an id or class
        /// </summary>
        public virtual htmlBase Attr(string name, string value)
        {
            if (attrs == null) attrs = new htmlAttributes(this);
            attrs.Attr(name, value);
            return this;
        }

        /// <summary>
        /// Add a property attribute of the tag with an int value different to an id or class
        /// </summary>
        public virtual htmlBase Attr(string name, int value)
        {
            if (attrs == null) attrs = new htmlAttributes(this);
            attrs.Attr(name, value);
            return this;
        }

        public virtual htmlBase Attr(string name, bool value)
        {
            if (attrs == null) attrs = new htmlAttributes(this);
            attrs.Attr(name, value);
            return this;
        }

        /// <summary>
        /// Obtains the object htmlAttributes of the element
        /// </summary>
        public htmlAttributes Attrs { get { return (attrs == null) ? attrs = new htmlAttributes(this) : attrs; } }

        /// <summary>
        /// Add a OnClick Event Attribute
        /// </summary>
        public virtual htmlBase OnClick(string javascriptCode)
        {
            if (attrs == null) attrs = new htmlAttributes(this);
            attrs.OnClick(javascriptCode);
            return this;
        }


        #endregion


        /// <summary>
        /// Returns a string that represents the attributes of the htmlBase Object
        /// </summary>
        public override string ToString()
        {
            return GetHTML().ToString();
        }

        /// <summary>
        /// The base class has no children, so a container renders as an empty pair such as
        /// "&lt;div&gt;&lt;/div&gt;".
        /// </summary>
        public virtual StringBuilder GetHTML()
        {
            StringBuilder html = RenderOpenTag();
            if (!isContainer) return html;

            return html.Append("</").Append(TagName).Append(">");
        }



        /// <summary>
        /// Internal use for children elements to create Open or Single Html Tag inherited properties
        /// </summary>
        protected virtual StringBuilder RenderOpenTag()
        {
            // This also runs for self-closing tags, where it produces the whole output.
            StringBuilder html = new StringBuilder();

            html.Append("<").Append(TagName);

            if (attrs != null) html.Append(attrs.GetHTML());

            if (data != null)
            {
                foreach (string key in data.Keys)
                    html.Append(" data-").Append(key).Append("=\"").Append(WebUtility.HtmlEncode(data[key])).Append("\"");
            }

            // A non-container closes itself, for example "<br />".
            if (!isContainer) return html.Append(" />");
            return html.Append(">");
        }
    }
}
