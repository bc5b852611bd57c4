/*
 * Loads the rows of Osiris.REPORTEPRO issued within a date range into ReportPro objects and maps
 * each into a ResultAdresPol record. The constructor reads the company code and runs get_data.
 * get_data counts the matching rows to size the rows and results arrays, then reads them ordered
 * by movement and policy number. An empty result or a failing row query is recorded in ErrorCode
 * and ErrorDescription rather than thrown. GetAdresReport fills results only while ErrorCode is
 * still 0, translating source codes through the get_* helpers. Each of get_data and ProcessRows
 * opens its own connection.
 */
using AppEngine.Data;
using AppEngine.Data.Dao.dbengine;
using AppEngine.Data.SQLExceptions;
using AppEngine.Lib;
using Galterex.Process.Data;
using System;
using System.Collections.Generic;
using System.Data.OracleClient;
using System.Linq;

namespace Galterex.Modules.SOATLawReports
{
	public class Policies
	{
        /// <summary>
        /// 0 until get_data records a problem. 1001 is a query error, 1002 a connection error and
        /// 1003 any other exception from the row query. 1004 means the count was zero and 1005 that
        /// the reader returned no rows.
        /// </summary>
        public int ErrorCode { get; private set; }
        public string ErrorDescription { get; private set; }

        /// <summary>
        /// Read from configuration with 1501 passed as default. It forms the "AT" prefix of every
        /// record.
        /// </summary>
        private int company_code;
        private int max_threads;
        /// <summary>
        /// rows and results are parallel arrays of length count_results, so results[j] is built
        /// from rows[j].
        /// </summary>
        private ReportPro[] rows;
        private ResultAdresPol[] results;
        private int count_results;

        /// <summary>
        /// Host and ssid default to empty and the port to 1521. User and password come from secure
        /// configuration. Every call builds a new DBOracle.
        /// </summary>
        private DBOracle create_connection()
        {
            string host = TAppConfiguration.GetConfiguration(
                "SOATLawReports",
                "osiris_host",
                string.Empty);

            string ssid = TAppConfiguration.GetConfiguration(
                "SOATLawReports",
                "osiris_ssid",
                string.Empty);

            string user = TAppConfiguration.GetSecureConfiguration(
                "SOATLawReports",
                "osiris_user");

            string password = TAppConfiguration.GetSecureConfiguration(
                "SOATLawReports",
                "osiris_pwd");

            int port = TAppConfiguration.GetConfiguration(
                "SOATLawReports",
                "osiris_port",
                1521);

            return new DBOracle(DBOracle.BuildConnectionString(
                host,
                ssid,
                user,
                password,
                port));
        }
        /// <summary>
        /// The query runs during construction. get_data's return value is discarded, so callers
        /// check ErrorCode instead.
        /// </summary>
        public Policies(
            DateTime start, 
            DateTime end,
            int threads)
        {
            company_code = TAppConfiguration.GetConfiguration(
                "SOATLawReports",
                "company_code",
                1501);

            max_threads = threads;
            get_data(start, end);

        }

        /// <summary>
        /// Covers every loaded row in one pass. After any error nothing is written and results
        /// keeps whatever get_data left.
        /// </summary>
        public void GetAdresReport()
        {
            if (ErrorCode == 0)
                ProcessRows(0, count_results);
        }

        /// <summary>
        /// Only "ANULACION" maps to N02; every other movement gives Niguna.
        /// </summary>
        private ResultAdresPol.TIPO_NOVEDAD get_novedad(
            string MOVIMIENTO,
            DBOracle db_connection)
        {
            if (MOVIMIENTO == "ANULACION")
            {
                return ResultAdresPol.TIPO_NOVEDAD.N02;
            }

            return ResultAdresPol.TIPO_NOVEDAD.Niguna;
        }
        /// <summary>
        /// Maps "2", "3", "4" and "5" to their two-letter codes. Any other value, including empty,
        /// becomes "CC".
        /// </summary>
        private string get_tipoidentificacion(string C11000024)
        {
            switch (C11000024)
            {
                case "2":
                    return "CE";

                case "3":
                    return "NI";

                case "4":
                    return "TI";

                case "5":
                    return "PA";

                default:
                    return "CC";
            }
        }

        /// <summary>
        /// Characters 2 to 4 of the code, so "05001" gives "001". A non-empty string shorter than
        /// five characters makes Substring throw.
        /// </summary>
        private string get_codigociudad(string C00000060)
        {
            if (!string.IsNullOrEmpty(C00000060))
            {
                return C00000060.Substring(2, 3);
            }
            else
                return "001";
        }

        /// <summary>
        /// The first two characters of the same code, so "05001" gives "05". Empty falls back to
        /// "01".
        /// </summary>
        private string get_codigodepartamento(string C00000060)
        {
            if (!string.IsNullOrEmpty(C00000060))
            {
                return C00000060.Substring(0, 2);
            }
            else
                return "01";
        }
        /// <summary>
        /// First character of CLASE, e.g. "310" gives "3". Empty gives "1".
        /// </summary>
        private string get_tipovehiculo(string CLASE)
        {
            if (!string.IsNullOrEmpty(CLASE))
            {
                return CLASE.Substring(0, 1);
            }
            else
                return "1";
        }
        /// <summary>
        /// "3", "6" and "7" become "2", "4" becomes "7" and "5" becomes "4". Anything else, empty
        /// included, passes through unchanged, and ProcessRows parses it with 1 passed as the
        /// fallback.
        /// </summary>
        private string get_tiposervicio(string C11000003)
        {
            switch (C11000003)
            {
                case "3":
                case "6":
                case "7":
                    return "2";

                case "4":
                    return "7";

                case "5":
                    return "4";

                default:
                    return C11000003;
            }
        }
        /// <summary>
        /// Works on the half-open index range [start_index, end_index) and writes each record at
        /// the same index in results.
        /// </summary>
        private void ProcessRows(int start_index, int end_index)
        { 
            DBOracle db = create_connection();

            // With company code 1501 this is "AT1501". Policy number 123 then gives paper number
            // "AT1501123".
            string code = string.Format("AT{0}", company_code);

            for (int j = start_index; j < end_index; j++)
            {
                ReportPro row = rows[j];
                ResultAdresPol record = new ResultAdresPol();

                // "EMISION" rows are new policies with no novedad. Every other movement is an
                // existing policy whose novedad comes from get_novedad.
                bool isEmision = row.MOVIMIENTO == "EMISION";

                record.cod_aseguradora = code;

                record.num_papeleria_pol = string.Format(
                    "{0}{1}",
                    code,
                    row.NO_POLIZA);

                record.num_poliza = row.NO_POLIZA.ToString();

                record.concepto_poliza =
                    isEmision ?
                    ResultAdresPol.TIPO_CONCEPTO_POLIZA.PolizaNueva :
                    ResultAdresPol.TIPO_CONCEPTO_POLIZA.PolizaExistente;

                record.cod_novedad =
                    isEmision ?
                    ResultAdresPol.TIPO_NOVEDAD.Niguna :
                    get_novedad(row.MOVIMIENTO, db);

                record.fecha_expedicion = row.FECHA_EMISION;
                record.fecha_inicio_vigencia = row.INICIO_VIGENCIA;
                record.fecha_vencimiento_vigencia = row.FIN_VIGENCIA;

                // cod_tarifa parses the whole CLASE, while tipo_vehiculo below parses only its
                // first character.
                record.cod_tarifa = TypeTools.Parse(row.CLASE);
                record.modelo_vehiculo = TypeTools.Parse(row.C01010040);
                record.tipo_identificacion_propietario = get_tipoidentificacion(row.C11000024);
                record.num_identificaion_propietario = row.DOCUMENTO;
                record.nombre_propietario = row.DESTOMADOR;
                record.direccion_propietario = row.C11000030;
                record.codigo_ciudad = get_codigociudad(row.C00000060);
                record.codigo_departamento = get_codigodepartamento(row.C00000060);
                record.placa_vehiculo = row.C01010120;
                record.num_motor = row.C01010140;
                record.num_chasis = row.C01010150;
                record.vin_vehiculo = row.C01010151;

                record.tipo_vehiculo = TypeTools.Parse(get_tipovehiculo(row.CLASE));
                record.tipo_servicio = TypeTools.Parse(get_tiposervicio(row.C11000003), 1);

                record.cilindraje = TypeTools.Parse(row.C11000007);
                record.capacidad_toneladas = row.C11000010;
                // The long read from the row is narrowed to int.
                record.num_pasajeros = (int)row.C11000009;

                record.pais_matricula_vehiculo = row.C11000014;

                // adicional_1 carries the FECEXP date as dd/MM/yyyy only for issues. adicional_2
                // carries C11000001 only for non-issue rows coded N02. Otherwise both stay empty.
                record.adicional_1 =
                    isEmision ?
                    row.FECEXP.ToString("dd/MM/yyyy") :
                    string.Empty;

                record.adicional_2 =
                    !isEmision &&
                    record.cod_novedad == ResultAdresPol.TIPO_NOVEDAD.N02 ?
                    row.C11000001 :
                    string.Empty;

                record.adicional_3 = string.Empty;
                results[j] = record;
            }
        }

        private bool get_data(DateTime start, DateTime end)
        {
            OracleDataReader dr;
            DBOracle db = create_connection();
            int index = 0;

            // Both queries filter on the same inclusive range, with dates written as ddMMyyyy and
            // read back by to_date. The count sizes the arrays, so it runs first and outside the
            // try block.
            count_results = (int)db.GetValue<decimal>($@"
				SELECT COUNT(0) 
				FROM Osiris.REPORTEPRO 
				WHERE fecha_emision between 
						to_date('{start.ToString("ddMMyyyy")}','DDMMYYYY') 
					AND to_date('{end.ToString("ddMMyyyy")}', 'DDMMYYYY')
				");

            // With no rows the arrays stay null and GetAdresReport does nothing, because ErrorCode
            // is nonzero.
            if (count_results <= 0)
            {
                ErrorDescription = "No hay resultados en la consulta";
                ErrorCode = 1004;
                return false;
            }

            // Sized from the count. The reader loop relies on the second query returning the same
            // number of rows.
            rows = new ReportPro[count_results];
            results = new ResultAdresPol[count_results];

            try
            {
                // Only this reader call is inside the try. Failures while reading rows below are
                // not caught here.
                dr = (OracleDataReader)db.Reader($@"
					SELECT * 
					FROM Osiris.REPORTEPRO 
					WHERE fecha_emision between 
							to_date('{start.ToString("ddMMyyyy")}','DDMMYYYY') 
						and to_date('{end.ToString("ddMMyyyy")}','DDMMYYYY') 
					ORDER BY 
						  movimiento
						, no_poliza asc
					");
            }
            catch (QueryException ex)
            {
                List<string> error_log = new List<string>();
                error_log.Add("Error en la ejecución del query de consulta de información");
                error_log.Add(ex.Message);

                // Walks the inner-exception chain so every nested message appears, one per line,
                // in ErrorDescription.
                for (var e = ex.InnerException; e != null; e = e.InnerException)
                    error_log.Add(e.Message);

                ErrorCode = 1001;
                ErrorDescription = string.Join("\n", error_log);

                return false;
            }
            catch (ConnectionException ex)
            {
                List<string> error_log = new List<string>();
                error_log.Add("Error en la conexión a la base de datos Oracle");
                error_log.Add(ex.Message);

                for (var e = ex.InnerException; e != null; e = e.InnerException)
                    error_log.Add(e.Message);

                ErrorCode = 1002;
                ErrorDescription = string.Join("\n", error_log);

                return false;
            }
            catch (Exception ex)
            {
                List<string> error_log = new List<string>();
                error_log.Add("Error general durante la ejecución del query de consulta de información");
                error_log.Add(ex.Message);

                for (var e = ex.InnerException; e != null; e = e.InnerException)
                    error_log.Add(e.Message);

                ErrorCode = 1003;
                ErrorDescription = string.Join("\n", error_log);

                return false;
            }

            // The reader is closed before returning so the result set is released.
            if (!dr.HasRows)
            {
                dr.Close();
                ErrorDescription = "No hay resultados en la consulta";
                ErrorCode = 1005;
                return false;
            }

            // Columns are read by ordinal position from SELECT *, so indices 0 to 40 depend on the
            // table's column order. NUMBER columns arrive as decimal and are narrowed to long.
            while (dr.Read())
            {
                ReportPro r = new ReportPro();
                r.POLIZA = GetValue<string>(dr, 0, string.Empty);
                r.NO_POLIZA = (long)GetValue<decimal>(dr, 1, 0);
                r.MOVIMIENTO = GetValue<string>(dr, 2, string.Empty);
                r.CERTIF = GetValue<string>(dr, 3, string.Empty);
                r.PRIMA = (long)GetValue<decimal>(dr, 4, 0);
                r.CONTRIBUCION = (long)GetValue<decimal>(dr, 5, 0);
                r.RUNT = (long)GetValue<decimal>(dr, 6, 0);
                r.DESTOMADOR = GetValue<string>(dr, 7, string.Empty);
                r.FECHA_EMISION = GetValue<DateTime>(dr, 8, DateTime.MinValue);
                r.INICIO_VIGENCIA = GetValue<DateTime>(dr, 9, DateTime.MinValue);
                r.FIN_VIGENCIA = GetValue<DateTime>(dr, 10, DateTime.MinValue);
                r.FECEXP = GetValue<DateTime>(dr, 11, DateTime.MinValue);
                r.DOCUMENTO = GetValue<string>(dr, 12, string.Empty);
                r.SUCURSAL = GetValue<string>(dr, 13, string.Empty);
                r.IDAGENTE = GetValue<string>(dr, 14, string.Empty);
                r.DESAGENTE = GetValue<string>(dr, 15, string.Empty);
                r.COMISIONINTERMEDIARIO = (long)GetValue<decimal>(dr, 16, 0);
                r.S = GetValue<string>(dr, 17, string.Empty);
                r.S1 = GetValue<string>(dr, 18, string.Empty);
                r.S2 = GetValue<string>(dr, 19, string.Empty);
                r.S3 = GetValue<string>(dr, 20, string.Empty);
                r.CLASE = GetValue<string>(dr, 21, string.Empty);
                r.FONSAT = (long)GetValue<decimal>(dr, 22, 0);
                r.FONVIAL = (long)GetValue<decimal>(dr, 23, 0);
                r.P_ANTERIOR = (long)GetValue<decimal>(dr, 24, 0);
                r.C01010040 = GetValue<string>(dr, 25, string.Empty);
                r.C11000024 = GetValue<string>(dr, 26, string.Empty);
                r.C11000030 = GetValue<string>(dr, 27, string.Empty);
                r.C00000060 = GetValue<string>(dr, 28, string.Empty);
                r.C01010120 = GetValue<string>(dr, 29, string.Empty);
                r.C01010140 = GetValue<string>(dr, 30, string.Empty);
                r.C01010150 = GetValue<string>(dr, 31, string.Empty);
                r.C01010151 = GetValue<string>(dr, 32, string.Empty);
                r.C11000003 = GetValue<string>(dr, 33, string.Empty);
                r.C11000007 = GetValue<string>(dr, 34, string.Empty);
                r.C11000010 = (long)GetValue<decimal>(dr, 35, 0);
                r.C11000009 = (long)GetValue<decimal>(dr, 36, 0);
                r.C11000014 = GetValue<string>(dr, 37, string.Empty);
                r.C11000001 = GetValue<string>(dr, 38, string.Empty);
                r.C01010007 = GetValue<string>(dr, 39, string.Empty);
                r.C01011171 = GetValue<string>(dr, 40, string.Empty);
                rows[index++] = r;
            }
            dr.Close();

            return true;
        }

        /// <summary>
        /// Returns default_value for a DB null. Otherwise the boxed value is cast directly, so T
        /// must be the exact provider type; asking for long on a decimal column throws
        /// InvalidCastException.
        /// </summary>
        private T GetValue<T>(OracleDataReader reader, int col_index, T default_value)
        {
            if (reader.IsDBNull(col_index))
                return default_value;

            return (T)reader.GetValue(col_index);
        }
    }

    /// <summary>
    /// One REPORTEPRO row. Fields are listed in the column order get_data reads them.
    /// </summary>
    public class ReportPro
    {
        public string POLIZA;
        public long NO_POLIZA;
        public string MOVIMIENTO;
        public string CERTIF;
        public long PRIMA;
        public long CONTRIBUCION;
        public long RUNT;
        public string DESTOMADOR;
        public DateTime FECHA_EMISION;
        public DateTime INICIO_VIGENCIA;
        public DateTime FIN_VIGENCIA;
        public DateTime FECEXP;
        public string DOCUMENTO;
        public string SUCURSAL;
        public string IDAGENTE;
        public string DESAGENTE;
        public long COMISIONINTERMEDIARIO;
        public string S;
        public string S1;
        public string S2;
        public string S3;
        public string CLASE;
        public long FONSAT;
        public long FONVIAL;
        public long P_ANTERIOR;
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
        public long C11000010;
        public long C11000009;
        public string C11000014;
        public string C11000001;
        public string C01010007;
        public string C01011171;
    }
}
