/*
 * Answers a JSON request with the number of rows in osiris.preliquidacionsiniestrosoat whose
 * CONSECUTIVO equals the form field val. It builds an Oracle connection from the
 * CreateSOATPayments configuration section and runs a COUNT query. On success it writes the count
 * and the elapsed time; on failure it writes a numbered error with a Base64 trace.
 */
using AppEngine.Ajax.UserSession;
using AppEngine.Data;
using AppEngine.Data.Dao;
using AppEngine.Data.SQLExceptions;
using AppEngine.Lib;
using AppEngine.Web;
using Galterex.Process.Data;
using System;
using System.Collections.Generic;
using System.Web;

public class chkCntv : JSonRequest
{

    /*******************************************************************
	 * preliquidacion/chkCntv.aspx
	 * 
	 * Cuenta los registros que tienen el consecutivo indicado
	 * 
	 * ********************************************************************/

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {

        string consecutivo = Request.Form["val"];

        // A value that does not parse as a positive number, such as val=0, ends the request with a
        // bare result and no value field.
        if (TypeTools.Parse(consecutivo) <= 0)
        {
            Response.Write(
                js.AddResult()
            );
            return;
        }

        // The raw string, not the parsed number, goes into the query, with single quotes doubled
        // for the SQL literal. So val=007 passes the check as 7 but is matched against the text
        // '007'.
        string squery = "SELECT COUNT(0) FROM osiris.preliquidacionsiniestrosoat WHERE CONSECUTIVO = '" + consecutivo.Replace("'", "''") + "'";

        int nResult = 0;

        string host = TAppConfiguration.GetConfiguration("CreateSOATPayments", "osiris_host", String.Empty);
        string ssid = TAppConfiguration.GetConfiguration("CreateSOATPayments", "osiris_ssid", String.Empty);
        // User and password come from the secure configuration store. Host, SID and port come from
        // plain settings, with port defaulting to 1521.
        string user_sec = TAppConfiguration.GetSecureConfiguration("CreateSOATPayments", "osiris_user");
        string pwd_sec = TAppConfiguration.GetSecureConfiguration("CreateSOATPayments", "osiris_pwd");
        int port = TAppConfiguration.GetConfiguration("CreateSOATPayments", "osiris_port", 1521);

        AppEngine.Data.DBOracle db = new AppEngine.Data.DBOracle(AppEngine.Data.DBOracle.BuildConnectionString(host, ssid, user_sec, pwd_sec, port));

        try
        {
			// COUNT comes back as a decimal, so it is read with GetValue<decimal> and then cast to
			// int.
			nResult = (int)db.GetValue<decimal>(squery);
		}
        catch (QueryException ex)
        {
            // Every catch builds the same trace: the exception message, then each inner message
            // outermost first, then the host and SID. The trace is joined with newlines and sent
            // Base64-encoded under description. Only the text and code differ: 1003 for a query
            // error, 1004 for a connection failure, 1005 for anything else.
            List<string> hTrace = new List<string>();
            
            hTrace.Add(ex.Message);
            
            for (Exception cex = ex.InnerException; cex != null; cex = cex.InnerException)
            {
                hTrace.Add(cex.Message);
            }

            hTrace.Add("Host: " + host);
            hTrace.Add("SID: " + ssid);

            Response.Write(js.AddError("Error en la consulta de información", 1003)
                            .Add("description", Crypto.Base64Encode(String.Join("\n", hTrace.ToArray()))));
            return;
        }
        catch (ConnectionException ex)
        {
            List<string> hTrace = new List<string>();
            
            hTrace.Add(ex.Message);
            
            for (Exception cex = ex.InnerException; cex != null; cex = cex.InnerException)
            {
                hTrace.Add(cex.Message);
            }

            hTrace.Add("Host: " + host);
            hTrace.Add("SID: " + ssid);

            Response.Write(js.AddError("No fue posible conectarse a la base de datos Oracle", 1004)
                            .Add("description", Crypto.Base64Encode(String.Join("\n", hTrace.ToArray()))));
            return;
        }
        catch (Exception ex)
        {
            List<string> hTrace = new List<string>();
            
            hTrace.Add(ex.Message);
            
            for (Exception cex = ex.InnerException; cex != null; cex = cex.InnerException)
            {
                hTrace.Add(cex.Message);
            }

            hTrace.Add("Host: " + host);
            hTrace.Add("SID: " + ssid);

            Response.Write(js.AddError("Error general en la consulta de información", 1005)
                            .Add("description", Crypto.Base64Encode(String.Join("\n", hTrace.ToArray()))));
            return;
        }

        // The success reply carries the query time from db.TimeElapsed and the count under value.
        Response.Write(
            js.Add("elapsed", db.TimeElapsed)
            .Add("value", nResult)
            .AddResult()
        );
    }
}
