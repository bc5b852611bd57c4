using System;
using System.Collections.Generic;
using System.Text;

namespace AppEngine.Web.HTML
{
    /// <summary>
    /// Distinct templating of an htmlElement that takes as inner content htmlBase instead
    /// of htmlTag
    /// </summary>
    public class htmlBaseContainer : htmlBase
    {
        private List<htmlBase> innerContent;


        public htmlBaseContainer(string tagName) : base(tagName)
        {
            innerContent = new List<htmlBase>();
        }

        /// <summary>
        /// Add an inner tag to the tag
        /// </summary>
        public htmlBaseContainer Inner(htmlBase tag)
        {
            // Once text has been set, adding child tags throws.
            if (innerIsText) throw new HTMLException(this, "Inner tags not supported on text nodes");

            innerContent.Add(tag);
            HasContent = true;
            isContainer = true;
            return this;
        }

        /// <summary>
        /// Add inner tags to the tag
        /// </summary>
        public htmlBaseContainer Inner(params htmlBase[] tags)
        {
            if (innerIsText) throw new HTMLException(this, "Inner tags not supported on text nodes");

            innerContent.AddRange(tags);
            HasContent = true;
            isContainer = true;
            return this;
        }


        /// <summary>
        /// Add inner text to the tag
        /// </summary>
        public htmlBaseContainer Inner(string text)
        {
            // Setting text replaces any children added earlier.
            innerIsText = true;
            innerText = text;
            innerContent.Clear();
            HasContent = true;
            isContainer = true;
            return this;
        }






        /// <summary>
        /// Add a property attribute to the tag
        /// </summary>
        public htmlBaseContainer Attr(string name)
        {
            base.Attr(name);
            return this;
        }

        /// <summary>
        /// Add a property attribute to the tag
        /// </summary>
        public htmlBaseContainer Attr(string name, string value)
        {
            base.Attr(name, value);
            return this;
        }

        /// <summary>
        /// Add a Bool property attribute to the tag
        /// </summary>
        public htmlBaseContainer Attr(string name, bool value) => Attr(name, value.ToString());

        /// <summary>
        /// Add a Int Attribute Property to the tag
        /// </summary>
        public htmlBaseContainer Attr(string name, int value) => Attr(name, value.ToString());






        /// <summary>
        /// Add a data attribute to the tag
        /// </summary>
        public htmlBaseContainer Data(string name, string value)
        {
            base.Data(name, value);
            return this;
        }

        /// <summary>
        /// Add a data attribute to the tag
        /// </summary>
        public htmlBaseContainer Data(string name, int value) => Data(name, value.ToString());

        /// <summary>
        /// Add a data attribute to the tag
        /// </summary>
        public htmlBaseContainer Data(string name, bool value) => Data(name, value.ToString().ToLower());

        /// <summary>
        /// Add a data attribute to the tag
        /// </summary>
        public htmlBaseContainer Data(string name, float value) => Data(name, value.ToString());

        /// <summary>
        /// Add a data attribute to the tag
        /// </summary>
        public htmlBaseContainer Data(string name, long value) => Data(name, value.ToString());

        /// <summary>
        /// Add a data attribute to the tag
        /// </summary>
        public htmlBaseContainer Data(string name, DateTime value) => Data(name, value.ToString("yyyy/MM/dd HH:mm:ss"));







        /// <summary>
        /// Add a class attribute to the tag.
        /// </summary>
        public htmlBaseContainer Class(string clss) => (htmlBaseContainer)base.Class(clss);



        /// <summary>
        /// Adds a css declaration to the style attribute of the tag
        /// </summary>
        public htmlBaseContainer Style(string style) => (htmlBaseContainer)base.Style(style);


        /// <summary>
        /// Add an OnClick property atribute to the tag
        /// </summary>
        public virtual htmlBaseContainer OnClick(string javascriptCode) => (htmlBaseContainer)base.OnClick(javascriptCode);


        public htmlBaseContainer TabIndex(int value) => (htmlBaseContainer)base.TabIndex(value);

        /// <summary>
        /// Añade un Title a la etiqueta, que saldrá al situar el color sobre el elemento una temporada
        /// </summary>
        public htmlBaseContainer ToolTip(string tip) => Attr("title", tip);


        /// <summary>
        /// Add a ID attribute to the htmlTag
        /// </summary>
        public htmlBaseContainer ID(string id) => Attr("id", id);

        public override string ToString()
        {
            return GetHTML().ToString();
        }

        public override StringBuilder GetHTML()
        {
            if (!isContainer) return base.GetHTML();

            StringBuilder html = RenderOpenTag();
            if (innerIsText)
            {
                // The inner text is written without HTML encoding.
                html.Append(innerText).Append("</").Append(TagName).Append(">");
                return html;
            }

            if (innerContent != null)
                for (int i = 0, j = innerContent.Count; i < j; i++)
                    if (innerContent[i] != null)
                        html.Append(innerContent[i].GetHTML());

            return html.Append("</").Append(TagName).Append(">");
        }


    }
}
