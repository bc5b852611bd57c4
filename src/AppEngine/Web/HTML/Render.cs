/*
 * Static factories for HTML tag objects. Each call returns a new instance already holding its tag
 * name and content, so chained modifiers change only that object. The overloads accept plain text,
 * nested tags, or image source and size.
 */
using AppEngine.Web.HTML.tags;

namespace AppEngine.Web.HTML
{
    /// <summary>
    /// Atajos para crear las etiquetas HTML de las páginas (se importa con "using static").
    /// </summary>
    public static class Render
    {
        public static htmlBaseContainer div() => new htmlBaseContainer("div");
        /// <summary>
        /// A new div is created, then the given tags are added as its content.
        /// </summary>
        public static htmlBaseContainer div(params htmlBase[] inner) => div().Inner(inner);
        public static htmlBaseContainer span(string text) => new htmlBaseContainer("span").Inner(text);
        public static htmlBaseContainer span(params htmlBase[] inner) => new htmlBaseContainer("span").Inner(inner);
        public static htmlBaseContainer h1(string text) => new htmlBaseContainer("h1").Inner(text);
        public static htmlBaseContainer b(string text) => new htmlBaseContainer("b").Inner(text);
        public static Anchor a(string text) => new Anchor().Inner(text);
        public static Anchor a(htmlTag inner) => new Anchor().Inner(inner);
        public static img img(string src) => new img().src(src);
        /// <summary>
        /// Width and Height are chained onto the img created by img(src).
        /// </summary>
        public static img img(string src, int width, int height) => img(src).Width(width).Height(height);
        public static inputPassword password() => new inputPassword();
        public static inputHidden hidden(string value, string id) => new inputHidden(value, id);
        public static plainText PlainText(string text) => new plainText(text);
        public static plainText PlainText(int number) => new plainText(number);
        /// <summary>
        /// This returns text holding the non-breaking space entity.
        /// </summary>
        public static plainText space() => new plainText("&nbsp;");
    }
}
