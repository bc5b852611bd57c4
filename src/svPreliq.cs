/*
 * Inserts one row into an Oracle table from field-value pairs sent by the client. nfo,
 * Base64-decoded, holds records split by SP_RECORD, each a field name and a value split by
 * SP_UNIT. Every field must be a key of hValidator, whose type decides how the value is written
 * into the SQL text. The statement joins the field names and rendered values and runs on a
 * DBOracle connection built from the CreateSOATPayments configuration. Failures are sorted into
 * query (1003), connection (1004) and other (1005) errors, each with a Base64 trace.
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
using System.Globalization;
using System.Web;
using System.Web.UI;

public class svPreliq : JSonRequest
{

    /*******************************************************************
	 * preliquidacion/save.aspx
	 * 
	 * Crea un nuevo registro en la tabla preliquidacionsiniestrosoat
	 * 
	 * ********************************************************************/

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {
        string sDataIn = Request.Form["nfo"];

        // A missing or empty nfo is rejected with 1001 before anything is parsed or any connection
        // is made.
        if (string.IsNullOrEmpty(sDataIn))
        {
            Response.Write(js.AddError("Se require ARRAY de información", 1001));
            return;
        }

        // hValidator maps each accepted column name to NUMBER, DATE or VARCHAR2; it is the full
        // set of columns a request may set.
        Dictionary<string, string> hValidator = new Dictionary<string, string>();

        hValidator.Add("PARALIQUIDAR", "NUMBER");
        hValidator.Add("ERROR", "NUMBER");
        hValidator.Add("ENCUARENTENA", "NUMBER");
        hValidator.Add("FECHAMODIFICACION", "DATE");
        hValidator.Add("USUARIO", "VARCHAR2");
        hValidator.Add("SINIESTRO", "VARCHAR2");
        hValidator.Add("FECHAPAGO", "DATE");
        hValidator.Add("CODIGOAMPARO", "VARCHAR2");
        hValidator.Add("CODIGOCAUSA", "VARCHAR2");
        hValidator.Add("MODIFICACIONRESERVA", "NUMBER");
        hValidator.Add("VALNETO", "NUMBER");
        hValidator.Add("CODIGOTRANSACCION", "VARCHAR2");
        hValidator.Add("RAMO", "VARCHAR2");
        hValidator.Add("IDTERCERO", "VARCHAR2");
        hValidator.Add("NITTERCERO", "VARCHAR2");
        hValidator.Add("V_FECDOC", "DATE");
        hValidator.Add("V_FECVEN", "DATE");
        hValidator.Add("V_FECCAM", "DATE");
        hValidator.Add("V_FECCON", "DATE");
        hValidator.Add("COMENTARIO", "VARCHAR2");
        hValidator.Add("P_NUMERO_SINIESTRO", "VARCHAR2");
        hValidator.Add("CONSECUTIVO", "VARCHAR2");

        List<string> hFields = new List<string>();
        List<string> hValues = new List<string>();

        string[] hIData = Crypto.Base64Decode(sDataIn).Split(new char[] { Text.SP_RECORD });

        foreach (string pair in hIData)
        {
            string[] nfo = pair.Split(new char[] { Text.SP_UNIT });
            string field = nfo[0];
            string value = nfo[1];
            // The indexer throws KeyNotFoundException for a field that is not in hValidator. This
            // happens before the try block, so none of this method's error codes is written.
            string type = hValidator[field];

            // Names and rendered values are appended in step, so position k of hFields pairs with
            // position k of hValues when both are joined into the statement.
            hFields.Add(field);

            switch (type)
            {
                case "NUMBER":
                    decimal nvalue;
                    // A value that parses as an invariant-culture decimal, such as 1.5e3 or
                    // -12.75, is written bare in its original text. Anything else, such as
                    // "1,000", is quoted as a string instead.
                    if (decimal.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out nvalue))
                        hValues.Add(value);
                    else
                        hValues.Add("'" + value.Replace("'", "''") + "'");
                    break;
                case "DATE":
                    DateTime vdate = Text.ToDate(value);

                    // DateTime.MinValue from Text.ToDate is treated as an unreadable date. The
                    // request stops with 1002 naming the field and value, before anything reaches
                    // the database.
                    if (vdate == DateTime.MinValue)
                    {
                        Response.Write(js.AddError("No se reconoce formato de fecha", 1002)
                                          .Add("description", Crypto.Base64Encode("Field: " + field + "\nValue: " + value)));
                        return;
                    }

                    // Only year, month and day are kept; any time of day in the input is dropped.
                    hValues.Add("TO_DATE('" + vdate.ToString("yyyy-MM-dd") + "', 'YYYY-MM-DD')");
                    break;
                default:
                    hValues.Add("'" + value.Replace("'", "''") + "'");
                    break;
            }
        }

        // A field sent twice appears twice in the column list, with its two values in matching
        // places.
        string squery = "INSERT INTO osiris.preliquidacionsiniestrosoat(" + string.Join(", ", hFields.ToArray()) + ") VALUES(" + string.Join(", ", hValues.ToArray()) + ")";

        // Connection settings are read on every request. User and password come from the secure
        // store and the rest from plain configuration, with port 1521 when none is set.
        string host = TAppConfiguration.GetConfiguration("CreateSOATPayments", "osiris_host", String.Empty);
        string ssid = TAppConfiguration.GetConfiguration("CreateSOATPayments", "osiris_ssid", String.Empty);
        string user_sec = TAppConfiguration.GetSecureConfiguration("CreateSOATPayments", "osiris_user");
        string pwd_sec = TAppConfiguration.GetSecureConfiguration("CreateSOATPayments", "osiris_pwd");
        int port = TAppConfiguration.GetConfiguration("CreateSOATPayments", "osiris_port", 1521);

        AppEngine.Data.DBOracle db = new AppEngine.Data.DBOracle(AppEngine.Data.DBOracle.BuildConnectionString(host, ssid, user_sec, pwd_sec, port));

        try
        {
			db.Execute(squery);
		}
        catch (QueryException ex)
        {
            List<string> hTrace = new List<string>();
            
            hTrace.Add(ex.Message);
            
            // InnerException is followed until null, so the trace lists the outer message first,
            // then each cause in turn, then host and SID, one per line.
            for (Exception cex = ex.InnerException; cex != null; cex = cex.InnerException)
            {
                hTrace.Add(cex.Message);
            }

            hTrace.Add("Host: " + host);
            hTrace.Add("SID: " + ssid);

            Response.Write(js.AddError("Error en la ejecución del query de inserción de información", 1003)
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

            Response.Write(js.AddError("Error en la conexión a la base de datos Oracle", 1004)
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

            Response.Write(js.AddError("Error general durante la ejecución del query de inserción de información", 1005)
                            .Add("description", Crypto.Base64Encode(String.Join("\n", hTrace.ToArray()))));
            return;
        }

        // elapsed is read from db.TimeElapsed only after Execute has returned without an
        // exception.
        Response.Write(
            js.Add("elapsed", db.TimeElapsed)
            .AddResult()
        );
    }

}
