/*
 * Validates a password-restore link from the query string and renders either an error message or
 * the new-password form. The user ID arrives encrypted, the email in Base64, the creation time as
 * ticks, and a hash alongside them. Three checks run in sequence and write to the same message
 * variable, and the form is emitted only when none of them fails. The update button carries the
 * user ID, the time and a link-specific hash as data attributes for client code.
 */
using AppEngine;
using AppEngine.Lib;
using AppEngine.Web;
using AppEngine.Web.HTML;
using Galterex.Core;
using Galterex.Core.VM;
using Galterex.Process;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using static AppEngine.Lib.Crypto;
using static AppEngine.Lib.Text;
using static AppEngine.Lib.TypeTools;
using static AppEngine.Web.HTML.Render;
using static Tools.Session;
using static Tools.Text;
using static Tools.User;

public partial class RestorePwd : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Literal htmlRestorePwdBody;

    public RestorePwd()
    {
        this.Load += new System.EventHandler(RestorePwd_Load);
    }
    protected void RestorePwd_Load(object sender, EventArgs e)
    {
        string lcuid = Request.QueryString["u"];
        string lcemail = Request.QueryString["m"];
        string lctime = Request.QueryString["t"];
        string lchash = Request.QueryString["h"];

        lcuid = Decrypt(lcuid);
        lcemail = Base64Decode(lcemail);
        string lcErrorMsg = string.Empty;

        htmlBaseContainer loDivBoxMsg = div().Class("msg");
        // The key is derived from the link hash, so each distinct link gets its own configuration
        // key.
        string lcGUID = "LNK_" + GetGUID(lchash);
        DateTime ldNow = DateTime.UtcNow;
        // The t parameter is read as DateTime ticks and compared against UTC now, so it is
        // expected to be a UTC time.
        DateTime loCreationTime = new DateTime(Parse(lctime, 0L));
        TAppUser loUser = Tools.User.Get(Parse(lcuid, 0));

        // The hash must match one recomputed from the user ID, the decoded email and the raw time
        // string, so altering any parameter invalidates the link.
        if (GetDefaultHash(loUser._ID, lcemail, lctime) != lchash)
            lcErrorMsg = "El vínculo no es válido";

        // A link stays valid for one day: one created at 10:00 UTC expires after 10:00 UTC the
        // next day. Later checks overwrite earlier messages, so reuse outranks expiry, which
        // outranks an invalid hash.
        if (loCreationTime.AddDays(1d) < ldNow)
            lcErrorMsg = "El vínculo ha expirado";

        if (TAppUserConfiguration.getConfiguration(loUser._ID, lcGUID, false)) // si ya se ha reinicializado con este link
            lcErrorMsg = "No es posible reutilizar un vínculo";

        if (!lcErrorMsg.IsNullOrEmpty())
            loDivBoxMsg.Inner(lcErrorMsg).Class("show");

        string[] laPictures = System.IO.Directory.GetFiles(Context.Server.MapPath("~/im/Login/"), "bk_*.jpg", System.IO.SearchOption.TopDirectoryOnly);
        // Uses the same time-based background pick as the login page and needs at least one
        // bk_*.jpg file, or the modulo divides by zero.
        int lr = ldNow.TimeOfDay.Milliseconds % laPictures.Length;
        System.IO.FileInfo loFile = new System.IO.FileInfo(laPictures[lr]);
        htmlBaseContainer panel = div().ID("pwd");
        // When any check failed, the form slot is null, so the box holds only the visible message.
        // The email is HTML-encoded because it comes from the query string. The button's uhs data
        // joins the link time and a hash over user ID, link key and time with a tilde.
        panel.Inner(
            div(
                div(
                    a(img("im/Login/logo.jpg")).href("/"),
                    div(
                        div(
                            loDivBoxMsg,
                            lcErrorMsg.IsNullOrEmpty() ?
                            div(
                                    h1("Actualiza tu contraseña"),
                                    div(span(HttpUtility.HtmlEncode(lcemail))).Class("fld eml"),
                                    div(
                                        div(span(password().placeholder("Contraseña").maxlength(32).ID(""))).Class("fld"),
                                        div(span(password().placeholder("Confirmar").maxlength(32).ID(""))).Class("fld"),
                                        div(
                                            b("Actualizar").Class("btn btnBlue btnBig").Data("uid", loUser._ID).Data("uhs", lctime + "~" + GetDefaultHash(loUser._ID, lcGUID, lctime)).Data("gui", lcGUID).ID("btnupdate")
                                        ).Class("act")
                                    ).Class("tohde")
                            ).Class("lgnflds")
                            : null
                        ).Class("box")
                    ),
                     div(
                        a("Iniciar sesión").href("Login"),
                        PlainText("&nbsp;&nbsp;♦&nbsp;&nbsp;"),
                        a("Problemas para ingresar...?").href("mailto:" +  Platform.SupportMail())
                    ).Class("reglnk")
                ).Class("lgbx"),
                div(
                    span("Línea Segura Nacional: 018000 <b>000000</b>"),
                    span(
                        PlainText("© "),
                        PlainText(ldNow.Year),
                        space(),
                        a("www.insurer.example").href("https://www.insurer.example").target(AppEngine.Web.HTML.tags.a.Target._blank),
                        PlainText("Todos los derechos reservados")
                    )
                ).Class("foot")
            ).Class("cl"),
            div(
                div().Style("background-image:url(im/Login/" + loFile.Name + "?" + Platform.CacheSequence() + ")").Class("imgc")
            ).Class("cl")
        );
        htmlRestorePwdBody.Text = panel.ToString();
    }
}
