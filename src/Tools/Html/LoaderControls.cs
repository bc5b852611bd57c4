/*
 * Loading indicators: a small image-based one, and a 32-size div whose CSS classes supply the
 * look.
 */
using System.Web;
using AppEngine.Web.HTML;

namespace Tools.Html
{
    public static class LoaderControls {
        public static htmlTag Loading() {
            return Render.img("im/loading_flat_gray.gif", 17, 10);
        }

        public static htmlBaseContainer Loading32() {
            return Render.div().Class("loader s32");
        }
    }
}
