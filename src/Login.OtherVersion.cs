/*
 * Builds the login page on each load. A "close" URL parameter ends the current session; otherwise
 * a user who is already signed in is sent to the home URL. The rest of the markup is composed with
 * the HTML render helpers and written as a single string into the htmlBody literal. That markup
 * includes a background picture chosen from the login image folder by the current time.
 */
using AppEngine;
using AppEngine.Lib;
using AppEngine.Web;
using AppEngine.Web.HTML;
using Galterex.Process;
using Galterex.Process.Data.Dao;
using System;
using System.IO;
using static AppEngine.Lib.Text;
using static AppEngine.Web.HTML.Render;
using static Tools.Html.LoaderControls;

public class Login : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Literal htmlBody;

    public Login()
    {
        // Wires the load handler explicitly in the constructor, so it runs without relying on
        // handler naming conventions.
        this.Load += new System.EventHandler(Login_Load);
    }

    private void Login_Load(object sender, System.EventArgs e)
    {
        if (new AppEngine.Web.URLParams(Request).ExistParam("close"))
            Tools.Session.CloseCurrentSession(Context);
        else if (Tools.Session.GetCurrentSession(Context)._ID > 0)
        {
            // Response.Redirect with a single argument ends the response, so the page markup below
            // is never built for a signed-in user.
            Response.Redirect(Context.ApplicationInstance.GetHomeURL());
        }
        DateTime loTime = DateTime.UtcNow;
        string[] laPictures = Directory.GetFiles(Context.Server.MapPath("~/im/Login/"), "bk_*.jpg", SearchOption.TopDirectoryOnly);
        // Requires at least one bk_*.jpg file, otherwise the modulo divides by zero; with three
        // files and 742 ms the index is 742 % 3 = 1.
        int lr = loTime.TimeOfDay.Milliseconds % laPictures.Length;
        FileInfo loFile = new FileInfo(laPictures[lr]);

        htmlBaseContainer panel = div().ID("lgn");
        panel.Inner(
            div(
                div(
                    a(img("im/Login/logo.jpg")).href(Context.ApplicationInstance.GetHomeURL()),
                    div(
                        div(Loading()).Class("box")
                    ),
                    div(
                        span("No tengo una cuenta").Class("link lnkCrtAcc")
                    ).Class("reglnk")
                ).Class("lgbx"),
                div(
                    span("Línea Segura Nacional: 018000 <b>000000</b>"),
                    span(
                        PlainText("© "),
                        PlainText(loTime.Year),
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

        htmlBody.Text = panel.ToString();
    }
}
