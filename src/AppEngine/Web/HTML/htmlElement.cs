using System;
using System.Collections.Generic;
using System.Text;

namespace AppEngine.Web.HTML
{
    /// <summary>
    /// A tag whose children can be other tags or a single text value. Once text is set, children
    /// cannot be added until the text is replaced.
    /// </summary>
    public class htmlElement : htmlTag
    {
        private List<htmlTag> innerContent;



        #region Basic Constructors


        public htmlElement(string tagName) : base(tagName)
        {
            innerContent = new List<htmlTag>();
        }



        #endregion


        #region Inner


        /// <summary>
        /// Add an inner tag to the tag
        /// </summary>
        public virtual htmlElement Inner(htmlTag tag)
        {
            // After Inner(string) the element only holds text, so adding a child tag throws.
            if (innerIsText) throw new HTMLException(this, "Inner tags not supported on text nodes");

            // Null entries are accepted here and skipped when the element renders.
            innerContent.Add(tag);
            isContainer = true;
            HasContent = true;
            return this;
        }

        /// <summary>
        /// Add inner tags to the tag
        /// </summary>
        public virtual htmlElement Inner(params htmlTag[] tags)
        {
            if (innerIsText) throw new HTMLException(this, "Inner tags not supported on text nodes");

            innerContent.AddRange(tags);
            isContainer = true;
            HasContent = true;
            return this;
        }


        /// <summary>
        /// Add inner text to the tag
        /// </summary>
        public virtual htmlElement Inner(string text)
        {
            // Setting text removes any child tags added earlier. Calling it again replaces the
            // text.
            innerIsText = true;
            innerText = text;
            innerContent.Clear();
            isContainer = true;
            HasContent = true;
            return this;
        }

        /// <summary>
        /// Add an inner int value to the tag
        /// </summary>
        public virtual htmlElement Inner(int value) => Inner(value.ToString());

        /// <summary>
        /// Add an inner float value to the tag
        /// </summary>
        public virtual htmlElement Inner(float value) => Inner(value.ToString());

        /// <summary>
        /// Add an inner boolean value to the tag
        /// </summary>
        public virtual htmlElement Inner(bool value) => Inner(value.ToString());

        /// <summary>
        /// Add an inner double value to the tag
        /// </summary>
        public virtual htmlElement Inner(double value) => Inner(value.ToString());

        /// <summary>
        /// Add an inner long value to the tag
        /// </summary>
        public virtual htmlElement Inner(long value) => Inner(value.ToString());
        #endregion


        #region HTML Attributes



        /// <summary>
        /// Add a property attribute to the tag
        /// </summary>
        public htmlElement Attr(string name)
        {
            base.Attr(name);
            return this;
        }

        /// <summary>
        /// Add a property attribute to the tag
        /// </summary>
        public htmlElement Attr(string name, string value)
        {
            base.Attr(name, value);
            return this;
        }

        /// <summary>
        /// Add a Bool property attribute to the tag
        /// </summary>
        public htmlElement Attr(string name, bool value) => Attr(name, value.ToString());

        /// <summary>
        /// Add a Int Attribute Property to the tag
        /// </summary>
        public htmlElement Attr(string name, int value) => Attr(name, value.ToString());


        /// <summary>
        /// Add a data attribute to the tag
        /// </summary>
        public htmlElement Data(string name, string value)
        {
            base.Data(name, value);
            return this;
        }

        /// <summary>
        /// Add a data attribute to the tag
        /// </summary>
        public htmlElement Data(string name, int value) => Data(name, value.ToString());

        /// <summary>
        /// Add a data attribute to the tag
        /// </summary>
        public htmlElement Data(string name, bool value) => Data(name, value.ToString().ToLower());

        /// <summary>
        /// Add a data attribute to the tag
        /// </summary>
        public htmlElement Data(string name, float value) => Data(name, value.ToString());

        /// <summary>
        /// Add a data attribute to the tag
        /// </summary>
        public htmlElement Data(string name, long value) => Data(name, value.ToString());

        /// <summary>
        /// Add a data attribute to the tag
        /// </summary>
        public htmlElement Data(string name, DateTime value) => Data(name, value.ToString("yyyy/MM/dd HH:mm:ss"));




        /// <summary>
        /// Add a class attribute to the tag.
        /// </summary>
        public htmlElement Class(string clss) => (htmlElement)base.Class(clss);



        /// <summary>
        /// Adds a css declaration to the style attribute of the tag
        /// </summary>
        public htmlElement Style(string style) => (htmlElement)base.Style(style);


        /// <summary>
        /// Add an OnClick property atribute to the tag
        /// </summary>
        public virtual htmlElement OnClick(string javascriptCode) => (htmlElement)base.OnClick(javascriptCode);


        public htmlElement TabIndex(int value) => (htmlElement)base.TabIndex(value);

        /// <summary>
        /// Añade un Title a la etiqueta, que saldrá al situar el color sobre el elemento una temporada
        /// </summary>
        public htmlElement ToolTip(string tip) => Attr("title", tip);


        /// <summary>
        /// Add a ID attribute to the htmlTag
        /// </summary>
        public htmlElement ID(string id) => Attr("id", id);
        #endregion


        public override StringBuilder GetHTML()
        {
            // A tag that is not a container never renders children or text.
            if (!isContainer) return base.GetHTML();


            StringBuilder html = RenderOpenTag();
            if (innerIsText)
            {
                // The text is written without HTML encoding, so callers must encode it themselves
                // if it may contain markup characters.
                return html.Append(innerText).Append("</").Append(TagName).Append(">");
            }

            if (innerContent != null)
                for (int i = 0, j = innerContent.Count; i < j; i++)
                    if (innerContent[i] != null)
                        html.Append(innerContent[i].GetHTML());

            return html.Append("</").Append(TagName).Append(">");
        }
        public override string ToString()
        {
            return this.GetHTML().ToString();
        }
    }
}
