/*
 * Tests the Oracle connection configured under CreateSOATPayments and reports the outcome as JSON.
 * First it checks that host, SID, user and password are all set. If any is missing, it replies at
 * once without connecting. Otherwise it runs a trivial query against DUAL and replies with whether
 * it succeeded, the elapsed time, any Base64 error trace, and the host, port, SID and user it
 * used. The password is never included in either reply.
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
using System.Data;
using System.Web;

public class chkConnOsiris : JSonRequest
{

    /*******************************************************************
	 * preliquidacion/chkConn.aspx
	 * 
	 * Revisa la conexion a la base de datos Oracle
	 * 
	 * ********************************************************************/

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {

        string squery = "SELECT * FROM DUAL";
        bool isConnected = false;
        string errors = string.Empty;

        string host = TAppConfiguration.GetConfiguration("CreateSOATPayments", "osiris_host", String.Empty);
        string ssid = TAppConfiguration.GetConfiguration("CreateSOATPayments", "osiris_ssid", String.Empty);
        string user_sec = TAppConfiguration.GetSecureConfiguration("CreateSOATPayments", "osiris_user");
        string pwd_sec = TAppConfiguration.GetSecureConfiguration("CreateSOATPayments", "osiris_pwd");
        int port = TAppConfiguration.GetConfiguration("CreateSOATPayments", "osiris_port", 1521);

        // The checks run in order and each one overwrites errors, so only the last missing setting
        // is reported. With both host and password empty, the message names the password.
        if (String.IsNullOrEmpty(host))
        {
            errors = "Se requiere establecer el HOST de la base de datos";
        }

        if (String.IsNullOrEmpty(ssid))
        {
            errors = "Se requiere establecer el SSID de la base de datos";
        }

        if (String.IsNullOrEmpty(user_sec))
        {
            errors = "Se requiere establecer el USUARIO de la base de datos";
        }

        if (String.IsNullOrEmpty(pwd_sec))
        {
            errors = "Se requiere establecer el PASSWORD de la base de datos";
        }

        if (!String.IsNullOrEmpty(errors))
        {
            // No connection was attempted, so connected is false and elapsed is a fixed 0.0. The
            // error text is Base64-encoded like the traces below.
            Response.Write(
                js.Add("elapsed", 0.0, 4)
                    .Add("connected", false)
                    .Add("error", Crypto.Base64Encode(errors))
                    .Add("host", host)
                    .Add("port", port)
                    .Add("ssid", ssid)
                    .Add("user", user_sec)
                .AddResult()
            );
            return;
        }

        AppEngine.Data.DBOracle db = new AppEngine.Data.DBOracle(AppEngine.Data.DBOracle.BuildConnectionString(host, ssid, user_sec, pwd_sec, port));

        try
        {
            // The returned string is discarded. Reaching the next line is what proves the
            // connection and query worked.
            db.GetString(squery);
            isConnected = true;
        }
        catch (QueryException ex)
        {
            // All three catches build the same trace: the message, then each inner message in
            // turn, joined by newlines and Base64-encoded. Unlike chkCntv, host and SID are not
            // appended because they are already separate reply fields.
            List<string> hTrace = new List<string>();
            hTrace.Add(ex.Message);
            for (Exception cex = ex.InnerException; cex != null; cex = cex.InnerException)
                hTrace.Add(cex.Message);

            errors = Crypto.Base64Encode(String.Join("\n", hTrace.ToArray()));
        }
        catch (ConnectionException ex)
        {
            List<string> hTrace = new List<string>();
            hTrace.Add(ex.Message);
            for (Exception cex = ex.InnerException; cex != null; cex = cex.InnerException)
                hTrace.Add(cex.Message);

            errors = Crypto.Base64Encode(String.Join("\n", hTrace.ToArray()));
        }
        catch (Exception ex)
        {
            List<string> hTrace = new List<string>();
            hTrace.Add(ex.Message);
            for (Exception cex = ex.InnerException; cex != null; cex = cex.InnerException)
                hTrace.Add(cex.Message);

            errors = Crypto.Base64Encode(String.Join("\n", hTrace.ToArray()));
        }

        // The connection details are always included. On success errors is still empty, so error
        // is sent as an empty string.
        Response.Write(
            js.Add("elapsed", db.TimeElapsed)
                .Add("connected", isConnected)
                .Add("error", errors)
                .Add("host", host)
                .Add("port", port)
                .Add("ssid", ssid)
                .Add("user", user_sec)
            .AddResult()
        );
    }
}
