using System;
using System.Linq;
using System.Text;

namespace AppEngine.Web.HTML.tags
{
    /// <summary>
    /// Fluent builder for an "a" tag. Each setter returns this Anchor so calls can be chained, and
    /// the hiding overloads keep the chain typed as Anchor instead of the base element.
    /// </summary>
    public class Anchor : htmlElement
    {      
        /// <summary>
        /// Member names are written to the target attribute verbatim through ToString, so they keep
        /// their leading underscore, e.g. _blank becomes target="_blank".
        /// </summary>
        public enum Target
        {
            /// <summary>
            /// The linked document is opened in a new window or tab
            /// </summary>
            _blank,
            /// <summary>
            /// The linked document is opened in the parent frame. 
            /// Only applicable if the current page is inside a frame
            /// </summary>
            _parent,
            /// <summary>
            /// In case the current window is inside a frame, the linked document is loaded into the same frame.
            /// This is default
            /// </summary>
            _self,
            /// <summary>
            /// In case the current window is inside a frame, the linked document will load into the full body of the window
            /// </summary>
            _top,
        }

        /// <summary>
        /// Member names become the rel value verbatim, so renaming a member changes the emitted
        /// HTML.
        /// </summary>
        public enum Rel
        {
            /// <summary>
            /// Designates substitute versions for the document in which the link occurs. When used together with the hreflang attribute, it designates a localized version.
            /// </summary>
            alternate,
            author,
            /// <summary>
            /// Provides a permanent URL to use for bookmarking
            /// </summary>
            bookmark,
            /// <summary>
            /// Designates a resource that can provide further help with the document
            /// </summary>
            help,
            /// <summary>
            /// Indicates that the main content of the document is covered by the copyright license described by the referenced document
            /// </summary>
            license,
            /// <summary>
            /// Designates the document to be loaded next. This can be used for pre-fetching
            /// </summary>
            next,
            /// <summary>
            /// No follow
            /// </summary>
            nofollow,
            noreferrer,
            /// <summary>
            /// Designates a resource that could be required by the next navigation
            /// </summary>
            prefetch,
            /// <summary>
            /// Indicates that the current document is a part of a series, and that the previous document in the series is the referenced document
            /// </summary>
            prev,
            /// <summary>
            /// Gives a link to a resource that can be used to search through the current document and its related pages
            /// </summary>
            search,
            /// <summary>
            /// Gives a tag (identified by the given address) that applies to the current document
            /// </summary>
            tag
        }

        public Anchor() : base("a") { }
        
        public Anchor href(string href)
        {
            base.Attr("href", href);
            return this;
        }

        /// <summary>
        /// Appends the arguments as name/value pairs to the query string. For example, href("page",
        /// "id", 5, "tab", "a") gives "page?id=5&amp;tab=a". Values are appended as given, with no
        /// URL encoding.
        /// </summary>
        public Anchor href(string href, params object[] arguments)
        {
            // An odd count would leave a name with no value, so it is rejected before anything is
            // built.
            if (arguments.Length % 2 != 0) throw new Exception("HREF arguments must be even. Currently is:" + arguments.Length);

            StringBuilder _href = new StringBuilder();
            _href.Append(href);
            // If the base already has a query string, the new pairs are joined to it with &
            // instead of starting a second ?.
            if (!href.Contains('?')) _href.Append("?");
            else _href.Append("&");

            // The bound n is Length - 1, so i + 1 always stays inside the array. With zero
            // arguments the loop does not run, and the href ends in a bare ? or &.
            for (int i = 0, n = arguments.Length - 1; i < n; i += 2)
            {
                // The first pair follows the separator added above, and every later pair needs its
                // own &.
                if (i > 0) _href.Append("&");
                _href.Append(arguments[i]).Append("=").Append(arguments[i + 1]);
            }

            base.Attr("href", _href.ToString());
            return this;
        }

        public Anchor href(Uri url)
        {
            base.Attr("href", url.ToString());
            return this;
        }

        public Anchor target(Target target)
        {
            // Writes the enum member name, such as "_top", as the attribute value.
            base.Attr("target", target.ToString());
            return this;
        }

        /// <summary>
        /// For a named frame or window that the Target enum does not cover.
        /// </summary>
        public Anchor target(string targetName)
        {
            base.Attr("target", targetName);
            return this;
        }

        public Anchor rel(Rel rel)
        {
            base.Attr("rel", rel.ToString());
            return this;
        }

        public Anchor rel(string customRel)
        {
            base.Attr("rel", customRel);
            return this;
        }

        public Anchor Attr(string name,bool value)
        {
            base.Attr(name, value);
            return this;
        }

        public Anchor Attr(string name,int value)
        {
            base.Attr(name, value);
            return this;
        }

        public new Anchor Attr(string name,string value)
        {
            base.Attr(name, value);
            return this;
        }

        public new Anchor Class(string clss)
        {
            base.Class(clss);
            return this;
        }

        public new Anchor OnClick(string javascriptCode)
        {
            base.OnClick(javascriptCode);
            return this;
        }

        public new Anchor Style(string style)
        {
            base.Style(style);
            return this;
        }

        public new Anchor Inner(htmlTag inner)
        {
            base.Inner(inner);
            return this;
        }

        public new Anchor Inner(htmlTag[] inner)
        {
            base.Inner(inner);
            return this;           
        }

        public new Anchor Inner(string text)
        {
            base.Inner(text);
            return this;            
        }
    }
}
