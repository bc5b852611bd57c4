/*
 * Re-declares htmlBase's fluent setters with htmlTag return types, so chains on tag classes keep
 * the htmlTag type. Each member forwards to the htmlBase method and casts the result; the cast
 * succeeds because those base methods return this. These members hide rather than override the
 * base ones, so which one runs depends on the static type of the reference.
 */
using System;

namespace AppEngine.Web.HTML
{
    public abstract class htmlTag : htmlBase
    {
        public htmlTag(string tagName) : base(tagName) { }

        public virtual htmlTag Attr(string name) => (htmlTag)base.Attr(name);
        public virtual htmlTag Attr(string name, bool value) => (htmlTag)base.Attr(name, value);
        public virtual htmlTag Attr(string name, int value) => (htmlTag)base.Attr(name, value);
        public virtual htmlTag Attr(string name, string value) => (htmlTag)base.Attr(name, value);

        public virtual htmlTag Data(string name, string value) => (htmlTag)base.Data(name, value);
        public virtual htmlTag Data(string name, int value) => (htmlTag)base.Data(name, value);
        public virtual htmlTag Data(string name, bool value) => (htmlTag)base.Data(name, value);
        public virtual htmlTag Data(string name, float value) => (htmlTag)base.Data(name, value);
        public virtual htmlTag Data(string name, long value) => (htmlTag)base.Data(name, value);
        public virtual htmlTag Data(string name, DateTime value) => (htmlTag)base.Data(name, value);

        /// <summary>
        /// Class and Style keep htmlAttributes' merge rules, so a repeated class is skipped.
        /// </summary>
        public virtual htmlTag Class(string clss) => (htmlTag)base.Class(clss);
        public virtual htmlTag Style(string style) => (htmlTag)base.Style(style);

        public virtual htmlTag OnClick(string javascriptCode) => (htmlTag)base.OnClick(javascriptCode);

        public virtual htmlTag ID(string id) => (htmlTag)base.ID(id);

        public virtual htmlTag ToolTip(string tip) => (htmlTag)base.ToolTip(tip);
    }
}
