/*
 * Handles a request that runs a query over Osiris.REPORTEPRO for issue dates between the posted
 * std and end values, using connection settings from the SOATLawReports configuration section. On
 * success it writes a plain result. On failure it writes an error code with a Base64 description
 * listing the exception chain plus the database host and SID.
 */
using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using AppEngine.Ajax.UserSession;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Data.SQLExceptions;
using AppEngine.Data;
using AppEngine.Lib;
using Galterex.Process.Data;

public class gtAdresSin : JSonRequest
{
    public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, Galterex.Process.Data.TAppUser user, AppEngine.Web.json js)
    {
        // Both bounds are parsed with Text.ToDate and written back out as ddMMyyyy, which matches
        // the DDMMYYYY mask given to to_date, so day and month cannot swap.
        string start_txt = Request.Form["std"];
        string end_txt = Request.Form["end"];

        // Filtered on the issue date range, as Policies filters REPORTEPRO.
        string query = "SELECT * FROM Osiris.REPORTEPRO WHERE fecha_emision between to_date('" + Text.ToDate(start_txt).ToString("ddMMyyyy") + "','DDMMYYYY') and to_date('" + Text.ToDate(end_txt).ToString("ddMMyyyy") + "','DDMMYYYY')";

        // Host and SID default to empty when unset, user and password come from secure
        // configuration, and the port falls back to 1521.
        string db_host = Galterex.Process.Data.TAppConfiguration.GetConfiguration("SOATLawReports", "osiris_host", string.Empty);
        string db_sid = Galterex.Process.Data.TAppConfiguration.GetConfiguration("SOATLawReports", "osiris_ssid", string.Empty);
        string db_user = Galterex.Process.Data.TAppConfiguration.GetSecureConfiguration("SOATLawReports", "osiris_user");
        string db_pwd = Galterex.Process.Data.TAppConfiguration.GetSecureConfiguration("SOATLawReports", "osiris_pwd");
        int db_port = Galterex.Process.Data.TAppConfiguration.GetConfiguration("SOATLawReports", "osiris_port", 1521);

        DBOracle db = new DBOracle(DBOracle.BuildConnectionString(db_host, db_sid, db_user, db_pwd, db_port));

        try
        {
            // The returned result is not read; only whether execution throws decides which
            // response is written.
            db.Execute(query);
        }
        catch (QueryException ex)
        {
            // The catch blocks go from specific to general: QueryException maps to 1003,
            // ConnectionException to 1004 and anything else to 1005. The general Exception block
            // must stay last.
            List<string> error_stack = new List<string>();

            error_stack.Add(ex.Message);

            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                error_stack.Add(inner.Message);
            }

            // Host and SID follow the message chain so the decoded description shows which
            // database failed.
            error_stack.Add("Host: " + db_host);
            error_stack.Add("SID: " + db_sid);

            Response.Write(js.AddError("Error en la ejecución del query de consulta de información", 1003).Add("description", Crypto.Base64Encode(string.Join("\n", error_stack))));
            // Each branch returns right after writing its error, so AddResult below runs only when
            // Execute succeeds.
            return;
        }
        catch (ConnectionException ex)
        {
            List<string> error_stack = new List<string>();

            error_stack.Add(ex.Message);

            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                error_stack.Add(inner.Message);
            }

            error_stack.Add("Host: " + db_host);
            error_stack.Add("SID: " + db_sid);

            Response.Write(js.AddError("Error en la conexión a la base de datos Oracle", 1004).Add("description", Crypto.Base64Encode(string.Join("\n", error_stack))));
            return;
        }
        catch (Exception ex)
        {
            List<string> error_stack = new List<string>();

            error_stack.Add(ex.Message);

            for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
            {
                error_stack.Add(inner.Message);
            }

            error_stack.Add("Host: " + db_host);
            error_stack.Add("SID: " + db_sid);

            Response.Write(js.AddError("Error general durante la ejecución del query de consulta de información", 1005).Add("description", Crypto.Base64Encode(string.Join("\n", error_stack))));
            return;
        }

        Response.Write(js.AddResult());
    }
}
