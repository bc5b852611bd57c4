using System;

namespace AppEngine.Web.HTML.tags
{
    //<img src="" width="" height="" />
    public class img : htmlTag
    {
        /// <summary>
        /// Create a Image HTML Tag
        /// </summary>
        public img() : base("img")
        {
            isContainer = false;
        }

        public img src(string src)
        {
            base.Attr("src", src);
            return this;
        }


        public img Width(int width)
        {
            // A plain number with no unit, unlike iframe.
            base.Attr("width", width);
            return this;
        }

        public img Height(int height)
        {
            base.Attr("height", height);
            return this;
        }


        public img Alt(string alt)
        {
            base.Attr("alt", alt);
            return this;
        }


        //Extension of the HTMLTag

        #region HTML Attributes



        /// <summary>
        /// Add a property attribute to the tag
        /// </summary>
        public new img Attr(string name, bool value)
        {
            base.Attr(name, value);
            return this;
        }

        /// <summary>
        /// Add a Int Attribute Property to the tag
        /// </summary>
        public new img Attr(string name, int value)
        {
            base.Attr(name, value);
            return this;
        }

        /// <summary>
        /// Add a Attribute Property to the tag
        /// </summary>
        public new img Attr(string name, string value)
        {
            base.Attr(name, value);
            return this;
        }


        /// <summary>
        /// Add a class attribute to the tag.
        /// </summary>
        public new img Class(string clss)
        {
            base.Class(clss);
            return this;
        }

        /// <summary>
        /// Add an OnClick property atribute to the tag
        /// </summary>
        public new img OnClick(string javascriptCode)
        {
            base.OnClick(javascriptCode);
            return this;
        }


        /// <summary>
        /// Adds a css declaration to the style attribute of the tag
        /// </summary>
        public new img Style(string style)
        {
            base.Style(style);
            return this;
        }

        #endregion
    }
}
