/*
 * Line break element; clearing isContainer makes it render as <br />.
 */
namespace AppEngine.Web.HTML.tags
{
    //BR
    public class br : htmlTag
    {
        public br() : base("br")
        {
            isContainer = false;
        }
    }
}
