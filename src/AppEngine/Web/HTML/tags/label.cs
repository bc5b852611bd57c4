namespace AppEngine.Web.HTML.tags
{
    /// <summary>
    /// A label element. The overloads below hide the base versions so chained calls return label.
    /// </summary>
    public class label : htmlElement
    {
        /// <summary>
        /// Create a label HTML Tag
        /// </summary>
        public label() : base("label") { }

        /// <summary>
        /// Create a label with an html tag inner
        /// </summary>
        public label(htmlTag inner) : base("label")
        {
            // Children added here follow htmlElement's rules, so setting text later removes this
            // child.
            base.Inner(inner);
        }


        /// <summary>
        /// Defines the tag to which the label is attached
        /// </summary>
        public label For(string input_id)
        {
            base.Attr("for", input_id);
            return this;
        }





        /// <summary>
        /// Add a property attribute to the tag
        /// </summary>
        public new label Attr(string name, bool value)
        {
            base.Attr(name, value);
            return this;
        }

        /// <summary>
        /// Add a Int Attribute Property to the tag
        /// </summary>
        public new label Attr(string name, int value)
        {
            base.Attr(name, value);
            return this;
        }

        /// <summary>
        /// Add a Attribute Property to the tag
        /// </summary>
        public new label Attr(string name, string value)
        {
            base.Attr(name, value);
            return this;
        }


        /// <summary>
        /// Add a class attribute to the tag.
        /// </summary>
        public new label Class(string clss)
        {
            base.Class(clss);
            return this;
        }

        /// <summary>
        /// Add an OnClick property atribute to the tag
        /// </summary>
        public new label OnClick(string javascriptCode)
        {
            base.OnClick(javascriptCode);
            return this;
        }


        /// <summary>
        /// Adds a css declaration to the style attribute of the tag
        /// </summary>
        public new label Style(string style)
        {
            base.Style(style);
            return this;
        }

        /// <summary>
        /// Add an inner tag to the tag
        /// </summary>
        public new label Inner(htmlTag inner)
        {
            base.Inner(inner);
            return this;
        }

        /// <summary>
        /// Add inner tags to the tag
        /// </summary>
        public new label Inner(htmlTag[] inner)
        {
            base.Inner(inner);
            return this;
        }

        /// <summary>
        /// Add inner text to the tag
        /// </summary>
        public new label Inner(string text)
        {
            base.Inner(text);
            return this;
        }
    }
}
