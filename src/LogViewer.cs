/*
 * Page code-behind declaring the htmlContent Literal for output; its empty Page_Load handler
 * writes nothing to it.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class LogViewer : System.Web.UI.Page
{
    protected System.Web.UI.WebControls.Literal htmlContent;

    protected void Page_Load(object sender, EventArgs e)
    {
    }
}
