/*
 * Reports, as JSON, whether the ArriendoSeguroClients SQL Server settings are usable. Load reads
 * the host, catalog, port, credentials and stored procedure name from module configuration. If a
 * required value is empty it answers at once with an error. Otherwise it asks the connection from
 * ArriendoSeguroClients.Tools whether the named stored procedure exists in sys.objects. Exceptions
 * become a Base64 text of the message chain, and both kinds of reply echo the host, port and user
 * that were read.
 */
using System;
using System.Collections.Generic;
using System.Web;
using AppEngine.Ajax.UserSession;
using AppEngine.Data;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Data.SQLExceptions;
using AppEngine.Lib;
using AppEngine.Web;
using Galterex.Process.Data;
using AppEngine.Ajax;

/// <summary>
/// Load writes a single JSON object to the response and reads no request fields.
/// </summary>
public class chkConnArriendo : JSonRequest
{

    /// <summary>
    /// All six configuration keys below are looked up under this section name.
    /// </summary>
    private const string MODULE_NAME = "ArriendoSeguroClients";

    private const string SQLS_HOST = "arriendoseguro_sqlserver_host";
    private const string SQLS_CATALOG = "arriendoseguro_sqlserver_catalog";
    private const string SQLS_PORT = "arriendoseguro_sqlserver_port";
    private const string SQLS_USER = "arriendoseguro_sqlserver_user";
    private const string SQLS_PWD = "arriendoseguro_sqlserver_pwd";
    private const string SQLS_SP = "arriendoseguro_sqlserver_sp";

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {
        bool stcon = false;
        string e = string.Empty;
        string host = TAppConfiguration.GetConfiguration(MODULE_NAME, SQLS_HOST, string.Empty);        
        string catl = TAppConfiguration.GetConfiguration(MODULE_NAME, SQLS_CATALOG, string.Empty);
        // User and password are read through the secure configuration call, not through the plain
        // call with a default.
        string user_name = TAppConfiguration.GetSecureConfiguration(MODULE_NAME, SQLS_USER);
        string user_pwd = TAppConfiguration.GetSecureConfiguration(MODULE_NAME, SQLS_PWD);
        string store_proc = TAppConfiguration.GetConfiguration(MODULE_NAME, SQLS_SP, string.Empty);
        // The port defaults to 1521 when unset and is only echoed in the reply.
        int port = TAppConfiguration.GetConfiguration(MODULE_NAME, SQLS_PORT, 1521);

        // validar que el procedimiento almacenado existe
        string sql_check_sp = "SELECT Count(0) FROM sys.objects WHERE NAME LIKE '" + (store_proc ?? string.Empty).Replace("'", "''") + "' AND type_desc LIKE 'SQL_STORED_PROCEDURE'";


        // Each check overwrites e, so when several values are missing only the last failing check
        // is reported; with host and password both empty, the password message is sent.
        if (string.IsNullOrEmpty(store_proc))
            e = "No se ha definido el nombre del ProcedimientoAlmacenado";
        if (string.IsNullOrEmpty(host))
            e = "Se requiere establecer el HOST de la base de datos";
        if (string.IsNullOrEmpty(catl))
            e = "Se requiere establecer el NOMBRE de la base de datos";
        if (string.IsNullOrEmpty(user_name))
            e = "Se requiere establecer el USUARIO de la base de datos";
        if (string.IsNullOrEmpty(user_pwd))
            e = "Se requiere establecer el PASSWORD de la base de datos";
        // The early reply reports zero elapsed time and connected false, and Base64-encodes the
        // message as the exception path does.
        if (!string.IsNullOrEmpty(e)) {
            Response.Write(js.Add("elapsed", 0.0, 4).Add("connected", false).Add("error", e.Base64Encode()).Add("host", host).Add("port", port).Add("catl", catl).Add("user", user_name).Add("sp", store_proc).AddResult());
            return;
        }


        // The connection object comes from ArriendoSeguroClients.Tools, and none of the values
        // read above are passed to it.
        SQLServer conn = ArriendoSeguroClients.Tools.GetConnection();
        bool exists = false;


        try
        {
            // The query counts stored procedures in sys.objects whose name matches store_proc,
            // with single quotes doubled so that a name such as O'X stays one literal; a count
            // above zero sets exists.
            exists = conn.GetInt(sql_check_sp) > 0;

            // connected is set only after the query returns, so any exception leaves both
            // connected and exists false.
            stcon = true;
        }        
        catch (QueryException qex)
        {
            // Each handler collects the exception's message and then the message of every inner
            // exception, outermost first; an error A wrapping B yields the text A, a newline, then
            // B, before Base64 encoding.
            List<string> err_pile = new List<string>();
            err_pile.Add(qex.Message);
            for (Exception cex = qex.InnerException; cex != null; cex = cex.InnerException)
                err_pile.Add(cex.Message);

            e = string.Join("\n", err_pile).Base64Encode();
        }
        catch (ConnectionException cex)
        {
            List<string> err_pile = new List<string>();
            err_pile.Add(cex.Message);
            for (Exception iex = cex.InnerException; iex != null; iex = iex.InnerException)
                err_pile.Add(iex.Message);

            e = string.Join("\n", err_pile).Base64Encode();
        }
        catch (Exception ex)
        {
            List<string> err_pile = new List<string>();
            err_pile.Add(ex.Message);
            for (Exception iex = ex.InnerException; iex != null; iex = iex.InnerException)
                err_pile.Add(iex.Message);

            e = string.Join("\n", err_pile).Base64Encode();
        }



        // elapsed comes from the connection's own timer, and e holds either an empty string or the
        // encoded message chain.
        Response.Write(js.Add("elapsed", conn.TimeElapsed)
                        .Add("connected", stcon)
                        .Add("error", e)
                        .Add("host", host)
                        .Add("port", port)
                        .Add("name", catl)
                        .Add("user", user_name)
                        .Add("stpr", store_proc)
                        .Add("exist", exists)
                        .AddResult());

    }

}
