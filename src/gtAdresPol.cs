/*
 * Serves a request that reads the std and end form dates into instance fields, passes that range
 * to Policies.GetAdresReport and then writes a plain result. Two nested record classes map Oracle
 * rows by column position. The private helpers classify a movement by comparing TARIFA with
 * TARIFA_ANT, and each tariff is read with a single-value query. get_tarifa filters on date_start
 * and date_end, so those fields must be assigned before it runs. Error details are packed into a
 * Base64 description tagged with the database host and SID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Linq;
using System.Web;
using AppEngine.Ajax.UserSession;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Data.SQLExceptions;
using AppEngine.Data;
using AppEngine.Lib;
using AppEngine.Web;

public class gtAdresPol : JSonRequest
{
    /// <summary>
    /// Oracle connection queried by get_tarifa and get_tarifa_ant; it must be assigned before
    /// either of them runs.
    /// </summary>
    private DBOracle DBConnection;
    /// <summary>
    /// Host and SID are appended to error descriptions by GetErrorJSon.
    /// </summary>
    private string db_host;
    private string db_sid;
    private string db_user;
    private string db_pwd;
    private int db_port;

    private int company_code;
    private DateTime date_start;
    private DateTime date_end;

    /// <summary>
    /// Holds one report row read by ordinal position; the field order mirrors columns 0 to 40 of
    /// whatever query feeds the reader.
    /// </summary>
    private class reg_reportepro
    {
        public string POLIZA;
        public int NO_POLIZA;
        public string MOVIMIENTO;
        public string CERTIF;
        public int PRIMA;
        public int CONTRIBUCION;
        public int RUNT;
        public string DESTOMADOR;
        public DateTime FECHA_EMISION;
        public DateTime INICIO_VIGENCIA;
        public DateTime FIN_VIGENCIA;
        public DateTime FECEXP;
        public string DOCUMENTO;
        public string SUCURSAL;
        public string IDAGENTE;
        public string DESAGENTE;
        public int COMISIONINTERMEDIARIO;
        public string S;
        public string S1;
        public string S2;
        public string S3;
        public string CLASE;
        public int FONSAT;
        public int FONVIAL;
        public int P_ANTERIOR;
        public string C01010040;
        public string C11000024;
        public string C11000030;
        public string C00000060;
        public string C01010120;
        public string C01010140;
        public string C01010150;
        public string C01010151;
        public string C11000003;
        public string C11000007;
        public int C11000010;
        public int C11000009;
        public string C11000014;
        public string C11000001;
        public string C01010007;
        public string C01011171;

        /// <summary>
        /// int.MinValue marks a tariff that is not yet loaded. get_tipomodificacion loads TARIFA on
        /// first need and keeps it, so later calls on the same record skip the query.
        /// </summary>
        public int TARIFA = int.MinValue;
        public int TARIFA_ANT = int.MinValue;

        /// <summary>
        /// Every column must be non-null and of the expected type, since no IsDBNull check is made.
        /// Numeric columns arrive as decimal and the int cast drops any fraction, so 1234.9 becomes
        /// 1234.
        /// </summary>
        public void ReadRegister(OracleDataReader reader)
        {
            this.POLIZA = reader.GetString(0);
            this.NO_POLIZA = (int)reader.GetDecimal(1);
            // Upper-casing lets the exact string comparisons in get_tipomodificacion match however
            // the value is stored, so Anulacion becomes ANULACION.
            this.MOVIMIENTO = reader.GetString(2).ToUpper(); //Ajuste para los movimientos añadidos
            this.CERTIF = reader.GetString(3);
            this.PRIMA = (int)reader.GetDecimal(4);
            this.CONTRIBUCION = (int)reader.GetDecimal(5);
            this.RUNT = (int)reader.GetDecimal(6);
            this.DESTOMADOR = reader.GetString(7);
            this.FECHA_EMISION = reader.GetDateTime(8);
            this.INICIO_VIGENCIA = reader.GetDateTime(9);
            this.FIN_VIGENCIA = reader.GetDateTime(10);
            this.FECEXP = reader.GetDateTime(11);
            this.DOCUMENTO = reader.GetString(12);
            this.SUCURSAL = reader.GetString(13);
            this.IDAGENTE = reader.GetString(14);
            this.DESAGENTE = reader.GetString(15);
            this.COMISIONINTERMEDIARIO = (int)reader.GetDecimal(16);
            this.S = reader.GetString(17);
            this.S1 = reader.GetString(18);
            this.S2 = reader.GetString(19);
            this.S3 = reader.GetString(20);
            this.CLASE = reader.GetString(21);
            this.FONSAT = (int)reader.GetDecimal(22);
            this.FONVIAL = (int)reader.GetDecimal(23);
            this.P_ANTERIOR = (int)reader.GetDecimal(24);
            this.C01010040 = reader.GetString(25);
            this.C11000024 = reader.GetString(26);
            this.C11000030 = reader.GetString(27);
            this.C00000060 = reader.GetString(28);
            this.C01010120 = reader.GetString(29);
            this.C01010140 = reader.GetString(30);
            this.C01010150 = reader.GetString(31);
            this.C01010151 = reader.GetString(32);
            this.C11000003 = reader.GetString(33);
            this.C11000007 = reader.GetString(34);
            this.C11000010 = (int)reader.GetDecimal(35);
            this.C11000009 = (int)reader.GetDecimal(36);
            this.C11000014 = reader.GetString(37);
            this.C11000001 = reader.GetString(38);
            this.C01010007 = reader.GetString(39);
            this.C01011171 = reader.GetString(40);
        }
    }

    /// <summary>
    /// Holds the first matching S03020 row for a branch, policy and certificate under plan code
    /// 0201.
    /// </summary>
    private class poliza_inicial
    {
        public string SUCUR;
        public string TOMADOR;
        public string POLIZA;
        public string NUMDOC;
        public string CERTIF;
        public int VPRIMA;
        public string TIPCER;
        public DateTime FECINI;
        public DateTime FECMOD;
        public DateTime FECTER;
        public string ANTCERTIF;

        /// <summary>
        /// Each argument is passed through sql_literal before it goes inside a quoted literal. When
        /// no row matches, the method returns and every field keeps its default: null strings,
        /// DateTime.MinValue and zero. Rows after the first are ignored.
        /// </summary>
        public void ReadRegister(string sucursal, string poliza, string certificacion, DBOracle connection)
        {
            string query = string.Format(
                 @"
				SELECT a.sucur
					, a.tomador
					, a.poliza
					, a.numdoc
					, a.certif
					, a.vprima
					, a.TIPCER
					, a.fecini
					, a.fecmod
					, a.FECTER
					, a.ANTCERTIF
				from osiris.S03020 a 
				where a.codpla='0201'  
					and a.sucur='{0}' 
					and a.Poliza = '{1}' 
				    and certif ='{2}' 
				", sql_literal(sucursal), sql_literal(poliza), sql_literal(certificacion));

            using (System.Data.DataTable table = connection.Data(query))
            {
                if (table.Rows.Count <= 0)
                    return;

                System.Data.DataRow row = table.Rows[0];

                this.SUCUR = (string)row[0];
                this.TOMADOR = (string)row[1];
                this.POLIZA = (string)row[2];
                this.NUMDOC = (string)row[3];
                this.CERTIF = (string)row[4];
                // The column comes back boxed as decimal, so it is unboxed to decimal first and
                // then truncated to int; casting the box straight to int would throw
                // InvalidCastException.
                this.VPRIMA = (int)(decimal)row[5];
                this.TIPCER = (string)row[6];
                this.FECINI = (DateTime)row[7];
                this.FECMOD = (DateTime)row[8];
                this.FECTER = (DateTime)row[9];
                this.ANTCERTIF = (string)row[10];
            }
        }
    }

    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, Galterex.Process.Data.TAppUser user, AppEngine.Web.json js)
    {
        // Both bounds arrive as form fields. Text.ToDate turns them into dates that get_tarifa
        // later formats for its DATE literals.
        string dtxt_std = Request.Form["std"];
        string dtxt_end = Request.Form["end"];

        //
        // Variables globales para el proceso de construcción del reporte
        this.date_start = Text.ToDate(dtxt_std);
        this.date_end = Text.ToDate(dtxt_end);

        // Report generation runs synchronously and any exception from it is not caught here, so
        // the result below is written only after it returns.
        new Galterex.Modules.SOATLawReports.Policies(this.date_start, this.date_end, 1).GetAdresReport();

        //
        // Respuesta del proceso
        //
        Response.Write(js.AddResult());
        return;
    }

    /// <summary>
    /// Doubles each single quote so the value can sit inside a quoted SQL literal, so O'NEIL
    /// becomes O''NEIL. Null passes through, and string.Format renders it as an empty string.
    /// </summary>
    private static string sql_literal(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Maps a movement to a modification code. EMISION gives an empty string and ANULACION gives
    /// N02. Any other movement gives N01 when TARIFA equals TARIFA_ANT and N05 otherwise, so
    /// tariffs 350000 and 350000 yield N01, while 350000 and 400000 yield N05.
    /// </summary>
    private string get_tipomodificacion(reg_reportepro register)
    {
        if (register.MOVIMIENTO == "EMISION")
        {
            return string.Empty;
        }
        if (register.MOVIMIENTO == "ANULACION")
        {
            return "N02";
        }

        if (register.TARIFA == int.MinValue)
        {
            register.TARIFA = this.get_tarifa(register);
        }

        if (register.TARIFA == register.TARIFA_ANT)
        {
            return "N01";
        }

        return "N05";
    }

    /// <summary>
    /// Reads the TSAOT001 detail value for the register's certificate, limited to REPORTEPRO rows
    /// issued between date_start and date_end. Dates are written as yyyy-MM-dd because Oracle DATE
    /// literals take that form. The value is fetched as decimal and truncated to int.
    /// </summary>
    private int get_tarifa(reg_reportepro register)
    {
        string query = string.Format(@"
			SELECT X.VALSTRING
			FROM OSIRIS.S03035 X
			LEFT JOIN OSIRIS.REPORTEPRO R ON X.SUCUR = R.SUCURSAL AND X.CERTIF = R.CERTIF
			LEFT JOIN OSIRIS.S03020 Y ON Y.CODPLA = X.CODPLA AND X.SUCUR = Y.SUCUR AND X.CERTIF = Y.CERTIF
			WHERE     X.CODPLA = '0201'
				  AND X.CODDET = 'TSAOT001'
				  AND R.FECHA_EMISION BETWEEN DATE'{0}' AND DATE'{1}'
				  AND R.CERTIF = '{2}'
			", this.date_start.ToString("yyyy-MM-dd"), this.date_end.ToString("yyyy-MM-dd"), sql_literal(register.CERTIF));

        return (int)this.DBConnection.GetValue<decimal>(query);
    }

    /// <summary>
    /// Runs the same detail lookup for another certificate, with no date filter. The join also
    /// matches ORDEN, so the value comes from the S03020 row with the same order.
    /// </summary>
    private int get_tarifa_ant(string certif_ant)
    {
        string query = string.Format(@"
			SELECT X.VALSTRING
			FROM OSIRIS.S03035 X
			LEFT JOIN OSIRIS.S03020 Y ON 
					 X.SUCUR = Y.SUCUR 
				 AND X.CODPLA = Y.CODPLA 
				 AND X.CERTIF = Y.CERTIF
				 AND X.ORDEN = Y.ORDEN
			WHERE X.CODDET = 'TSAOT001'
				 AND Y.CERTIF = '{0}'
				 AND Y.CODPLA = '0201'
			", sql_literal(certif_ant));

        return (int)this.DBConnection.GetValue<decimal>(query);
    }

    /// <summary>
    /// Builds an error response whose description lists the exception message, then each inner
    /// message from outermost to innermost, then host and SID. The lines are joined by newlines and
    /// Base64 encoded, so an exception A wrapping B decodes to A, B, Host and SID on four lines.
    /// </summary>
    private json GetErrorJSon(Exception ex, string message, int code)
    {
        List<string> error_stack = new List<string>();

        error_stack.Add(ex.Message);

        for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
        {
            error_stack.Add(inner.Message);
        }

        error_stack.Add("Host: " + this.db_host);
        error_stack.Add("SID: " + this.db_sid);

        return new json().AddError(message, code).Add("description", Crypto.Base64Encode(string.Join("\n", error_stack)));
    }
}
