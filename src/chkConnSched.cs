/*
 * Tests whether the scheduler's Oracle source can be reached by running a row count against a
 * configured table, then answers the Ajax request with JSON. Load reads the host, service id, port
 * and table from the module's plain configuration and the user and password from its secure
 * configuration. If a required setting is missing, it reports that; otherwise it opens a DBOracle
 * connection and runs the query. Both paths write the same keys, so the client always gets
 * connected, error, elapsed and the settings in one shape.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AppEngine.Web;
using Galterex.Process.Data;
using Galterex.Process.Data.Dao;
using AppEngine.Data;
using System.Collections.Generic;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Data.SQLExceptions;
using AppEngine.Lib;


public class chkConnSched : AppEngine.Ajax.UserSession.JSonRequest {

    private const string MODULE_NAME = "FasecoldaScheduler";

    private const string OSIRISHOST = "fasecolda_sched_osiris_host";
    private const string OSIRISSSID = "fasecolda_sched_osiris_ssid";
    private const string OSIRISPORT = "fasecolda_sched_osiris_port";
    private const string OSIRISUSER = "fasecolda_sched_osiris_user";
    private const string OSIRISPWD = "fasecolda_sched_osiris_pwd";
    private const string OSIRISTBL = "fasecolda_sched_osiris_table";

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js) {

        bool result = false;
        string error = string.Empty;

        // Text settings default to an empty string, which the checks below treat as missing, while
        // the port defaults to 1521.
        string OSIRIS_HOST = TAppConfiguration.GetConfiguration(MODULE_NAME, OSIRISHOST, string.Empty);
        string OSIRIS_SSID = TAppConfiguration.GetConfiguration(MODULE_NAME, OSIRISSSID, string.Empty);
        string OSIRIS_USER = TAppConfiguration.GetSecureConfiguration(MODULE_NAME, OSIRISUSER);
        string OSIRIS_PASS = TAppConfiguration.GetSecureConfiguration(MODULE_NAME, OSIRISPWD);
        string OSIRIS_TABLE= TAppConfiguration.GetConfiguration(MODULE_NAME, OSIRISTBL, string.Empty);
        int OSIRIS_PORT = TAppConfiguration.GetConfiguration(MODULE_NAME, OSIRISPORT, 1521);

        
        // The query is built before validation, but with an empty table it is never run because
        // the method returns first.
        string q = "SELECT COUNT(0) FROM " + OSIRIS_TABLE;

        // Each check overwrites error, so only the last missing setting is reported; for example,
        // an empty table and an empty password yield just the password message.
        if(string.IsNullOrEmpty(OSIRIS_TABLE)){
            error = "No se ha definido el nombre de la tabla de información";
        }
        if (string.IsNullOrEmpty(OSIRIS_HOST)){
            error = "Se requiere establecer el HOST de la base de datos";
        }
        if(string.IsNullOrEmpty(OSIRIS_SSID)){
            error = "Se requiere establecer el SSID de la base de datos";
        }
        if (string.IsNullOrEmpty(OSIRIS_USER)) {
            error = "Se requiere establecer el USUARIO de la base de datos";
        }
        if (string.IsNullOrEmpty(OSIRIS_PASS)) {
            error = "Se requiere establecer el PASSWORD de la base de datos";
        }


        // Here the plain message is Base64-encoded at write time, matching the encoding done in
        // the catch blocks, and elapsed is zero since no connection was tried.
        if (!string.IsNullOrEmpty(error)) {
            Response.Write(js
                .Add("elapsed", 0d,4)
                .Add("connected", false)
                .Add("error", Crypto.Base64Encode(error))
                .Add("host", OSIRIS_HOST)
                .Add("port", OSIRIS_PORT)
                .Add("ssid", OSIRIS_SSID)
                .Add("user", OSIRIS_USER)
                .Add("table", OSIRIS_TABLE)
                .AddResult());
            return;
        }

        DBOracle db = new DBOracle(DBOracle.BuildConnectionString(OSIRIS_HOST, OSIRIS_SSID, OSIRIS_USER, OSIRIS_PASS, OSIRIS_PORT));
        try {
            // Only success matters: the returned count is discarded, and result stays false if
            // GetString throws.
            db.GetString(q);
            result = true;
            
        } catch (QueryException qe) {
            // All three handlers collect the outer message and then each inner exception's
            // message, outermost first, joined by newlines and Base64-encoded.
            List<String> msgs = new List<String>();
            msgs.Add(qe.Message);
            Exception iqe = qe.InnerException;
            while (iqe != null) {
                msgs.Add(iqe.Message);
                iqe = iqe.InnerException;
            }
            error = Crypto.Base64Encode( String.Join("\n", msgs) );
        } catch (ConnectionException ce) {
            List<String> msgs = new List<String>();
            msgs.Add(ce.Message);
            Exception ice = ce.InnerException;
            while (ice != null) {
                msgs.Add(ice.Message);
                ice = ice.InnerException;
            }
            error = Crypto.Base64Encode(String.Join("\n", msgs));
        } catch (Exception e) {
            List<String> msgs = new List<String>();
            msgs.Add(e.Message);
            Exception ie = e.InnerException;
            while (ie != null) {
                msgs.Add(ie.Message);
                ie = ie.InnerException;
            }
            error = Crypto.Base64Encode(String.Join("\n", msgs));
        }
        

        // On success error is still the empty string set at the start.
        Response.Write(js
            .Add("elapsed", db.TimeElapsed)
            .Add("connected", result)
            .Add("error", error)
            .Add("host", OSIRIS_HOST)
            .Add("port", OSIRIS_PORT)
            .Add("ssid", OSIRIS_SSID)
            .Add("user",OSIRIS_USER)
            .Add("table", OSIRIS_TABLE)
            .AddResult());
    }
}
