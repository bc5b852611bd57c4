/*
 * Returns report data as JSON. Load reads a report type and a start and end date from the posted
 * form and fetches a DataTable through ArriendoSeguroClients.Tools.GetData. It then converts the
 * table into a list of column descriptions and a list of rows whose values are all strings.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Collections.Generic;
using AppEngine.Ajax.UserSession;
using AppEngine.Data;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Data.SQLExceptions;
using AppEngine.Lib;
using AppEngine.Web;
using Galterex.Process.Data;

public class gtRptData : JSonRequest
{

    private const string MODULE_NAME = "ArriendoSeguroClients";

    private const string SQLS_HOST = "arriendoseguro_sqlserver_host";
    private const string SQLS_CATALOG = "arriendoseguro_sqlserver_catalog";
    private const string SQLS_PORT = "arriendoseguro_sqlserver_port";
    private const string SQLS_USER = "arriendoseguro_sqlserver_user";
    private const string SQLS_PWD = "arriendoseguro_sqlserver_pwd";
    private const string SQLS_SP = "arriendoseguro_sqlserver_sp";
    private const string SQLS_SPARG_TYPE = "arriendoseguro_spparam_type";
    private const string SQLS_SPARG_STARTDATE = "arriendoseguro_spparam_startdate";
    private const string SQLS_SPARG_ENDDATE = "arriendoseguro_spparam_enddate";

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js)
    {
        string arg_type = Request.Form["type"];
        string arg_dtst = Request.Form["dtst"];
        string arg_dten = Request.Form["dten"];

        // Both dates are converted from the raw form text with Tools.Text.ToDate before being
        // passed on.
        DateTime arg_date_start = Tools.Text.ToDate(arg_dtst);
        DateTime arg_date_end = Tools.Text.ToDate(arg_dten);

        List<json> rows = new List<json>();
        List < json> cols = new List<json>();

        // The type field goes through Parse with 0 as its argument, and the using block disposes
        // the table once it has been copied into json objects.
        using (DataTable dt = ArriendoSeguroClients.Tools.GetData(arg_type.Parse(0), arg_date_start, arg_date_end))
        {
            foreach (DataColumn dc in dt.Columns)
                cols.Add(new json(false).Add("name", dc.ColumnName).Add("caption", dc.Caption).Add("type",dc.DataType.Name));
            foreach (DataRow dr in dt.Rows)
                rows.Add(new json(false).Add("values", dr.ItemArray.Select((vl) => vl.ToString()).ToArray()));

        }
        // cols and rows are written together, so a client pairs each row's values with cols by
        // position.
        Response.Write(js.Add("cols", cols.ToArray()).Add("rows", rows.ToArray()).AddResult());
    }

}
