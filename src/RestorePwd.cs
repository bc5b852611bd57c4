/*
 * Renders the password reset page for a link whose query string carries four values: an encrypted
 * user id (u), a Base64 mail address (m), a tick stamp (t) and a hash (h). The page recomputes the
 * hash from the user id, mail and stamp, and it rejects links older than one day or whose one-time
 * key is already stored in the user's configuration. It shows either an error message or a form to
 * set a new password. The form's button carries the user id, the stamp and a new hash over the
 * one-time key for client code to submit.
 */
using System;
using System.Diagnostics;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Profile;
using System.Web.SessionState;

public class RestorePwd : System.Web.UI.Page, IRequiresSessionState {
    
    protected global::System.Web.UI.WebControls.Literal htmlRestorePwdBody;
    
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
    
    public RestorePwd() {
        this.Load += new global::System.EventHandler(this.RestorePwd_Load);
    }
    
    protected void RestorePwd_Load(object sender, System.EventArgs e) {
        string uid = Request.QueryString["u"];

        string mail = Request.QueryString["m"];

        string stamp = Request.QueryString["t"];

        string hash = Request.QueryString["h"];

        // Both decodings run before any validation, so every check below works on the decoded
        // values.
        uid = AppEngine.Lib.Crypto.Decrypt(uid);

        mail = AppEngine.Lib.Crypto.Base64Decode(mail);

        string msgerr = string.Empty;

        AppEngine.Web.HTML.htmlEmptyContainer ctrl = new AppEngine.Web.HTML.htmlEmptyContainer();

        AppEngine.Web.HTML.htmlBaseContainer msg = AppEngine.Web.HTML.Render.div().Class("msg");

        // The one-time key is derived from the incoming hash. An entry under this key in the
        // user's configuration marks the link as already used, and that entry is checked below.
        string confirmkey = "LNK_" + Tools.Text.GetGUID(hash);

        DateTime now = DateTime.UtcNow;

        // The stamp is read as DateTime ticks, with 0L passed as the fallback.
        DateTime creation = new DateTime(AppEngine.Lib.TypeTools.Parse(stamp, 0L));

        Galterex.Process.Data.TAppUser recipient = Tools.User.Get(AppEngine.Lib.TypeTools.Parse(uid, 0));

        // Each failing check overwrites msgerr, so the last failure wins. A reused link that has
        // also expired reports reuse, not expiry.
        if (Tools.Text.GetDefaultHash(recipient._ID, mail, stamp) != hash) {
            msgerr = "El vínculo no es válido";
        }

        // The link is valid for 24 hours after creation, compared against UTC now. For example, a
        // stamp at 10:00 UTC on one day stays valid until 10:00 UTC the next day.
        if (creation.AddDays(1) < now) {
            msgerr = "El vínculo ha expirado";
        }

        // This page only reads the used-link flag; nothing here writes it.
        if (Galterex.Process.Data.TAppUserConfiguration.getConfiguration(recipient._ID, confirmkey, false)) {
            msgerr = "No es posible reutilizar un vínculo";
        }

        if (!AppEngine.Lib.Text.IsNullOrEmpty(msgerr)) {
            // The msg div is always rendered. The show class is added only when there is an error.
            msg.Inner(msgerr).Class("show");
        }

        string[] files = System.IO.Directory.GetFiles(Context.Server.MapPath("~/im/Login/"), "bk_*.jpg", System.IO.SearchOption.TopDirectoryOnly);

        // Uses the same image pick as the login page: current millisecond modulo image count, and
        // an empty folder throws DivideByZeroException.
        int city = (now.TimeOfDay.Milliseconds % files.Length);

        System.IO.FileInfo fi = new System.IO.FileInfo(files[city]);

        AppEngine.Web.HTML.htmlBaseContainer MainContainer = AppEngine.Web.HTML.Render.div().ID("pwd");

        // When msgerr is empty the form is built; otherwise null takes its place and only the
        // message box appears. The button's uhs value is the stamp, then ~, then a hash of (user
        // id, confirmkey, stamp). This ties the submit to this key and stamp rather than to the
        // mail address.
        MainContainer.Inner(AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.a(AppEngine.Web.HTML.Render.img("im/Login/logo.jpg")).href("/"), AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.div(msg, AppEngine.Lib.Text.IsNullOrEmpty(msgerr) ? AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.h1("Actualiza tu contraseña"), AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.span(mail)).Class("fld eml"), AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.span(AppEngine.Web.HTML.Render.password().placeholder("Contraseña").maxlength(32).ID(""))).Class("fld"), AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.span(AppEngine.Web.HTML.Render.password().placeholder("Confirmar").maxlength(32).ID(""))).Class("fld"), AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.b("Actualizar").Class("btn btnBlue btnBig").Data("uid", recipient._ID).Data("uhs", stamp + "~" + Tools.Text.GetDefaultHash(recipient._ID, confirmkey, stamp)).Data("gui", confirmkey).ID("btnupdate")).Class("act")).Class("tohde")).Class("lgnflds") : null).Class("box")), AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.a("Iniciar sesión").href("Login"), AppEngine.Web.HTML.Render.PlainText("&nbsp;&nbsp;♦&nbsp;&nbsp;"), AppEngine.Web.HTML.Render.a("Problemas para ingresar...?").href("mailto:" + Platform.SupportMail())).Class("reglnk")).Class("lgbx"), AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.span("Línea Segura Nacional: 018000 <b>000000</b>"), AppEngine.Web.HTML.Render.span(AppEngine.Web.HTML.Render.PlainText("© "), AppEngine.Web.HTML.Render.PlainText(now.Year), AppEngine.Web.HTML.Render.space(), AppEngine.Web.HTML.Render.a("www.insurer.example").href("https://www.insurer.example").target(AppEngine.Web.HTML.tags.Anchor.Target._self), AppEngine.Web.HTML.Render.PlainText("Todos los derechos reservados"))).Class("foot")).Class("cl"), AppEngine.Web.HTML.Render.div(AppEngine.Web.HTML.Render.div().Style("background-image:url(im/Login/" + fi.Name + "?" + Platform.CacheSequence() + ")").Class("imgc")).Class("cl"));

        this.htmlRestorePwdBody.Text = MainContainer.ToString();
    }
}
