/*
 * Sets a browser-compatibility header, then puts into htmlData a blank on first load, "OK" on
 * postback, or the exception's message and stack trace.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using EqCore;



public partial class _Default : System.Web.UI.Page
{

	protected void Page_Load(object sender, EventArgs e)
	{
		String html;
		try
		{
			Response.AddHeader("x-ua-compatible", "IE=edge,chrome=1");

			if (!Page.IsPostBack)
			{
				html = " ";

			}
			else
			{
				html = "OK";
			}
		}
		catch (Exception ex)
		{
			html = "<b>ERROR</b><br/>" + ex.Message + "<br/><br/>" + ex.StackTrace + "<br/><br/>";
		}
		// This runs after the try/catch, so html is assigned whether the body finished or threw.
		htmlData.Text = html;
	}
}
