/*
 * On load, reads the current session user. For an ID above zero it writes a hidden field named
 * "hSsn" holding the Base64 of the ID and user name joined by SP_UNIT_STR; otherwise the Literal
 * is left empty.
 */
using System;
using System.Diagnostics;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.Profile;
using System.Web.SessionState;

/// <summary>
/// IRequiresSessionState gives this page read-write session access.
/// </summary>
public class _Default : System.Web.UI.Page, IRequiresSessionState {
    
    protected global::System.Web.UI.WebControls.Literal htmlData;
    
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
    
    protected void Page_Load(object sender, System.EventArgs e) {
        Galterex.Process.Data.TAppUser user = Tools.Session.GetCurrentSession(Context);

        // With ID 42 and user name "ann", the joined text is "42", the separator, then "ann", and
        // that text is Base64-encoded before it goes to Render.hidden.
        this.htmlData.Text = user._ID > 0
            ? AppEngine.Web.HTML.Render.hidden(AppEngine.Lib.Crypto.Base64Encode(string.Join(AppEngine.Lib.Text.SP_UNIT_STR, new string[] { user._ID.ToString(), user._UserName })), "hSsn").ToString()
            : string.Empty;
    }
}
