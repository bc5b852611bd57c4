/*
 * Renders the login page. On load it does one of two things: if the URL carries a close parameter
 * it ends the current session, otherwise it redirects an already signed-in user to the site root.
 * It then picks a background image from im/Login and writes the whole page as one HTML string into
 * a Literal. The login box holds only a loading control and a "create account" link; no form
 * fields are built here.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Profile;
using System.Web.SessionState;

public class Login : System.Web.UI.Page, IRequiresSessionState {
    
    /// <summary>
    /// Receives the complete page markup as text in Login_Load. It is the only server control this
    /// page fills.
    /// </summary>
    protected global::System.Web.UI.WebControls.Literal htmlBody;
    
    protected global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    
    public Login() {
        // Hooks Login_Load to the page's Load event. Without this line the Literal stays empty.
        this.Load += new global::System.EventHandler(this.Login_Load);
    }
    
    private void Login_Load(object sender, System.EventArgs e) {
        // When close is present, the session is closed and the login page is rendered again rather
        // than redirected.
        if ((new AppEngine.Web.URLParams(Request).ExistParam("close") == true)) {
            Tools.Session.CloseCurrentSession(Context);
        } else {
            // An _ID above zero means a signed-in session. Such users are sent to the root, and
            // the return skips all page rendering.
            if ((Tools.Session.GetCurrentSession(Context)._ID > 0)) {
                Response.Redirect("/");
                return;
            }
        }

        DateTime now = DateTime.UtcNow;

        string[] files = System.IO.Directory.GetFiles(Context.Server.MapPath("~/im/Login/"), "bk_*.jpg", System.IO.SearchOption.TopDirectoryOnly);

        // TimeOfDay.Milliseconds is 0 to 999, so the index is that value modulo the image count.
        // For example, 437 ms with 5 images picks index 2. If no bk_*.jpg exists, Length is zero
        // and the modulo throws DivideByZeroException.
        int city = (now.TimeOfDay.Milliseconds % files.Length);

        System.IO.FileInfo fi = new System.IO.FileInfo(files[city]);

        AppEngine.Web.HTML.htmlBaseContainer MainContainer = AppEngine.Web.HTML.Render.div().ID("lgn");

        MainContainer.Inner(AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.a(AppEngine.Web.HTML.Render.img("im/Login/logo.jpg")).href("/"), AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.div(Tools.Html.LoaderControls.Loading()).Class("box")), AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.span("No tengo una cuenta").Class("link lnkCrtAcc")).Class("reglnk")).Class("lgbx"), AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.span("Línea Segura Nacional: 018000 <b>000000</b>"), AppEngine.Web.HTML.Render.span(AppEngine.Web.HTML.Render.PlainText("© "), AppEngine.Web.HTML.Render.PlainText(now.Year), AppEngine.Web.HTML.Render.space(), AppEngine.Web.HTML.Render.a("www.insurer.example").href("https://www.insurer.example").target(AppEngine.Web.HTML.tags.Anchor.Target._self), AppEngine.Web.HTML.Render.PlainText("Todos los derechos reservados"))).Class("foot")).Class("cl"), AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.div().Style("background-image:url(im/Login/" + fi.Name + "?" + Platform.CacheSequence() + ")").Class("imgc")).Class("cl"));

        this.htmlBody.Text = MainContainer.ToString();
    }
}
