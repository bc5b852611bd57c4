/*
 * Sends the configured query types as JSON: each code keyed to its label, plus a types array of
 * the codes in configured order.
 */
using System;
using System.Web;

using System.Collections.Generic;



using AppEngine.Lib;
using AppEngine.Web;

using Galterex.Process.Data;

public class gtRptTypes : AppEngine.Ajax.UserSession.JSonRequest {
    private const string MODULE_NAME = "ArriendoSeguroClients";

	public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context,
		TAppUser user, json js) {
        List<int> lst = new List<int>();
        // Entries are split on comma, semicolon or pipe; for example 1:A;2:B gives codes 1 and 2.
        foreach (string itm in TAppConfiguration.GetConfiguration(MODULE_NAME, "arriendoseguro_query_type", string.Empty).Split(new char[] { ',', ';', '|' })) {
            string[] lbl = itm.Split(new char[] { ':' });
            // Entries without a colon, such as an empty setting, are skipped.
            if (lbl.Length < 2)
                continue;
            int code = TypeTools.Parse(lbl[0], 0);
            string name = lbl[1].Trim();
            js.Add(code.ToString(), name);
            lst.Add(code);
        }
        Response.Write(js.Add("types", lst.ToArray()).AddResult());
	}
}
