/*
 * For a signed-in user, emits a hidden field tagged hSsn holding the Base64 of the session user ID
 * and user name joined by Lib.Text.SP_UNIT_STR. When the session ID is not above zero, the literal
 * is left empty.
 */
using AppEngine;
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Galterex.Core.VM;
using Galterex.Process;
using Galterex.Process.Data;
using Tools;
using static AppEngine.Web.HTML.Render;

public class _Default : Page
{
    protected System.Web.UI.WebControls.Literal htmlData;

    protected void Page_Load(object sender, EventArgs e)
    {
        TAppUser loCurrentSession = Tools.Session.GetCurrentSession(Context);
        htmlData.Text = loCurrentSession._ID > 0 ? hidden(Lib.Crypto.Base64Encode(string.Join(Lib.Text.SP_UNIT_STR, new string[] { loCurrentSession._ID.ToString(), loCurrentSession._UserName })), "hSsn").ToString() : string.Empty;
    }
}
