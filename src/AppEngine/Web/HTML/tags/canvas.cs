/*
 * Canvas element rendered with a closing tag; Width and Height store integer attributes, replacing
 * any earlier value.
 */
namespace AppEngine.Web.HTML.tags
{
    public class canvas : htmlTag
    {

        public canvas() : base("canvas") { isContainer = true; }
        public canvas Width(int width)
        {
            base.Attr("width", width);
            return this;
        }
        public canvas Height(int height)
        {
            base.Attr("height", height);
            return this;
        }
    }
}
