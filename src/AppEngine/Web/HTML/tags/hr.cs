/*
 * Horizontal rule; clearing isContainer makes it render as <hr />.
 */
namespace AppEngine.Web.HTML.tags
{
    public class hr : htmlTag
    {
        public hr() : base("hr") { isContainer = false; }
    }
}
