/*
 * Builds an HTML textarea element through chained calls that each set one attribute or child on
 * the base element and return the same textarea. The id, maxlength and placeholder helpers go
 * through the Attr wrappers below. The remaining wrappers forward to the base members and keep the
 * textarea return type so chains stay typed.
 */
namespace AppEngine.Web.HTML.tags
{
    public class textarea : htmlElement
    {   
        public textarea():base("textarea")
        {
                        
        }

        public textarea id(string ID)
        {
            Attr("id", ID);
            return this;
        }

        /// <summary>
        /// Goes through the int overload of Attr, so the limit is passed as a number rather than
        /// text.
        /// </summary>
        public textarea maxlength(int maxlength)
        {
            Attr("maxlength", maxlength);
            return this;
        }

        public textarea placeholder(string value)
        {
            Attr("placeholder", value);
            return this;
        }

        /// <summary>
        /// Forwards the same name and value to the base and returns this, so a chain stays typed as
        /// textarea.
        /// </summary>
        public textarea Attr(string name,bool value)
        {
            base.Attr(name, value);
            return this;
        }

        public textarea Attr(string name,int value)
        {
            base.Attr(name, value);
            return this;
        }

        public new textarea Attr(string name,string value)
        {
            base.Attr(name, value);
            return this;
        }

        public new textarea Class(string clss)
        {
            base.Class(clss);
            return this;
        }

        public new textarea OnClick(string javascriptCode)
        {
            base.OnClick(javascriptCode);
            return this;
        }

        public new textarea Style(string style)
        {
            base.Style(style);
            return this;
        }

        public new textarea Inner(htmlTag inner)
        {
            base.Inner(inner);
            return this;
        }

        public new textarea Inner(htmlTag[] inner)
        {
            base.Inner(inner);
            return this;
        }

        public new textarea Inner(string text)
        {
            base.Inner(text);
            return this;
        }
    }
}
