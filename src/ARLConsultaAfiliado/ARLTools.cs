/*
 * Backs the affiliate and disability lookups with SQL queries against two separately configured
 * databases and stores a record of each answered query. QueryAffiliate reads through
 * GetDBConnectionAffiliates and QueryDisability through GetDBConnectionSinister, and each call
 * opens its own connection. Both queries drop rows whose company code is in a configurable
 * exclusion list. The RegisterLog overloads run after a lookup has been answered. They save the
 * caller's IP, the documents, the token owner's ID and the serialized response as one query
 * record.
 */
using System;
using System.Data;
using AppEngine.Data;
using AppEngine.Data.SqlQueryBuilder;
using SQLExceptions = AppEngine.Data.SQLExceptions;
using Galterex.Process.Data;
using AppEngine.Lib;
using Tools;
using System.ServiceModel;

namespace ARLConsultaAfiliado
{
    public static class ARLTools
    {
        /// <summary>
        /// Configuration module name. Every setting read here, including connection settings and
        /// exclusion lists, is looked up under it.
        /// </summary>
        public const string MODULE = "ARLConsultaAfiliado";

        /// <summary>
        /// Builds a new SQLServer from the settings that end in _1. User and password come from
        /// secure configuration, while host and catalog fall back to empty and the port to 1521.
        /// </summary>
        public static SQLServer GetDBConnectionAffiliates()
        {
            string host = TAppConfiguration.GetConfiguration(MODULE, "sql_host_1", string.Empty);
            string database = TAppConfiguration.GetConfiguration(MODULE, "catalog_name_1", string.Empty);
            string sql_user = TAppConfiguration.GetSecureConfiguration(MODULE, "sql_user_1");
            string sql_pass = TAppConfiguration.GetSecureConfiguration(MODULE, "sql_pwd_1");
            int sql_port = TAppConfiguration.GetConfiguration(MODULE, "sql_port_1", 1521);

            return new SQLServer(SQLServer.BuildConnectionString(host, database, sql_user, sql_pass, sql_port));
        }
        /// <summary>
        /// Same as GetDBConnectionAffiliates but reads the _2 settings, so QueryDisability uses its
        /// own database.
        /// </summary>
        public static SQLServer GetDBConnectionSinister()
        {
            string host = TAppConfiguration.GetConfiguration(MODULE, "sql_host_2", string.Empty);
            string database = TAppConfiguration.GetConfiguration(MODULE, "catalog_name_2", string.Empty);
            string sql_user = TAppConfiguration.GetSecureConfiguration(MODULE, "sql_user_2");
            string sql_pass = TAppConfiguration.GetSecureConfiguration(MODULE, "sql_pwd_2");
            int sql_port = TAppConfiguration.GetConfiguration(MODULE, "sql_port_2", 1521);

            return new SQLServer(SQLServer.BuildConnectionString(host, database, sql_user, sql_pass, sql_port));
        }

        /// <summary>
        /// Result carrier for QueryAffiliate. On success the three name fields are filled and
        /// query_error is empty. On failure only query_error is set, either to the connection error
        /// text or to NOT FOUND.
        /// </summary>
        public class AffiliateInfo
        {
            public string first_name { get; set; }
            public string last_name { get; set; }
            public string company_name { get; set; }
            public string query_error { get; set; }
        }

        /// <summary>
        /// Finds employee rows that match both the affiliate and company documents and keeps the
        /// latest by emple_fecing, with name parts trimmed, uppercased and joined by a space. Only
        /// connection exceptions are turned into a query_error; other exceptions propagate to the
        /// caller.
        /// </summary>
        public static AffiliateInfo QueryAffiliate(string aff_doc, string comp_doc)
        {
            // The setting may separate values with commas or pipes, so a,b|c yields three entries.
            // When it is unset, the built-in list joined with pipes is split the same way.
            string[] excluded = TAppConfiguration.GetConfiguration(MODULE, "excluded_values_1", string.Join("|", new string[] { "FRM_Prueba", "PRUEBA 2", "NEPRUEBA", "A088263", "9876543210" })).Split(new char[] { ',','|' });

            SQLServer db = GetDBConnectionAffiliates();

            System.Data.DataTable dtTable = null;

            try
            {
                try
                {
                    // top(1) combined with the descending order on t.emple_fecing keeps a single
                    // row when several rows match.
                    dtTable = db.Data(db.Select(
                                    "top(1)",
                                    "concat(ltrim(rtrim(upper(t.emple_pnom))), ' ', ltrim(rtrim(upper(t.emple_snom)))) 'nombres'",
                                    "concat(ltrim(rtrim(upper(t.emple_papel))), ' ', ltrim(rtrim(upper(t.emple_sapel)))) 'apellidos'",
                                    "ltrim(rtrim(upper(e.empre_razsoc))) 'empresa'")
                                .From("EMPLEADO t")
                                .InnerJoin("empresa e").On("t.empre_form", "e.empre_form").And("t.empre_id", "e.empre_id")
                                .Where("t.emple_id",db.LiteralString(aff_doc))
                                .AND("t.empre_id", db.LiteralString(comp_doc))
                                .AND("t.empre_form","NOT IN",db.LiteralStringArray(excluded))
                                .OrderBy("t.emple_fecing desc"));
                }
                catch (SQLExceptions.ConnectionException ex)
                {
                    Log.GetLog("ARLTools::QueryAffiliate", ex.Message).WriteLog(save_db: false);

                    // Returned rather than thrown so the service can report the message as an
                    // ErrorResult. dtTable is still null here, which the finally block allows for.
                    return new AffiliateInfo() { query_error = ex.Message };
                }
                if (dtTable.Rows.Count <= 0)
                {
                    // ExisteAfiliado checks for this exact text to answer 404 instead of 500.
                    return new AffiliateInfo() { query_error = "NOT FOUND" };
                }
                else
                {
                    DataRow row = dtTable.Rows[0];

                    // Columns are read by position, in select-list order: names, surnames,
                    // company. An empty query_error is what callers test as success.
                    return new AffiliateInfo() {
                        first_name = (string)row[0],
                        last_name = (string)row[1],
                        company_name = (string)row[2],
                        query_error = string.Empty
                    };

                }
            }
            finally
            {
                // Runs on every exit, including the returns above. The null check covers the
                // connection-failure path, where no table was created.
                dtTable?.Dispose();
            }
        }

        /// <summary>
        /// Returns true when the count of matching incapacity records is above zero. The document
        /// is trimmed and uppercased so it compares equal to m.numdocum, which the query normalizes
        /// the same way.
        /// </summary>
        public static bool QueryDisability(string aff_doc, string comp_doc, DateTime start, DateTime end)
        {
            aff_doc = aff_doc.Trim().ToUpper();
            comp_doc = comp_doc.Trim().ToUpper();

            // Parsed like the affiliate exclusion list, but from excluded_values_2 and matched
            // against m.empresa.
            string[] excluded = TAppConfiguration.GetConfiguration(MODULE, "excluded_values_2", string.Join("|", new string[] { "1239478", "98765432", "66666666", "999999998", "9876543210" })).Split(new char[] { ',', '|' });

            SQLServer db = GetDBConnectionSinister();
                        bool exist = false;
            try
            {
                // The date group tests whether a record's start date or its end date falls between
                // start and end. A nested group tests for a record that begins before start and
                // ends after end. All dates are formatted as yyyyMMdd.
                exist = db.GetInt(db.Select("COUNT(0)")
                            .From("incapacidades i with(nolock)")
                            .InnerJoin("movindiv m with(nolock)").On("i.numunico", "m.numunico")
                            .Where("ltrim(rtrim(upper(m.numdocum)))",db.LiteralString(aff_doc))
                            .AND("m.empresa", "NOT IN",db.LiteralStringArray(excluded))
                            .AND_StartGroup()
                            .AND_Between("i.fechainicial", start, end, "yyyyMMdd")
                            .OR_Between("i.fechafinal", start, end, "yyyyMMdd")
                            .StartGroup(false)
                            .AND("i.fechainicial", "<", start, "yyyyMMdd")
                            .AND("i.fechafinal", ">", end, "yyyyMMdd")
                            .CloseGroup()
                            .CloseGroup()) > 0;
            }
            catch(Exception ex)
            {
                // Errors are logged and passed on, so the caller answers a failure, not "no disability".
                Log.GetLog("ARLTools::QueryDisability", ex.Message).WriteLog(save_db: false);
                throw;
            }

            return exist;
        }


        /// <summary>
        /// Records an affiliate lookup. The token is resolved to its owning user, so the row stores
        /// that user's ID. With no date window, both disability date fields get the current UTC
        /// time.
        /// </summary>
        [ServiceKnownType(typeof(AfiliadoInfoResult))]
        [ServiceKnownType(typeof(ErrorResult))]
        [ServiceKnownType(typeof(IncapacidadInfoResult))]
        public static void RegisterLog(string ip, string aff_doc, string comp_doc, string token, string result)
        {
            TTokenizerUser tokenusuario_usado = TTokenizerToken.GetByToken(token);
            TARLQuery regLog = new TARLQuery();
            regLog._AffiliateCompany = comp_doc;
            regLog._AffiliateDoc = aff_doc;
            regLog._DisabilitStartDate = DateTime.UtcNow;
            regLog._DisabilityEndDate = DateTime.UtcNow;
            regLog._DQuery = DateTime.UtcNow;
            regLog._IPAddress = ip;
            regLog._TokenUserUsed = tokenusuario_usado._ID;
            regLog._Response = result;
            regLog.Save();

        }
       
        /// <summary>
        /// Records a disability lookup the same way, but stores the requested start and end.
        /// _DQuery is still the current UTC time.
        /// </summary>
        public static void RegisterLog(string ip, string aff_doc, string comp_doc,DateTime start, DateTime end, string token, string result)
        {
            TTokenizerUser tokenusuario_usado = TTokenizerToken.GetByToken(token);
            TARLQuery regLog = new TARLQuery();
            regLog._AffiliateCompany = comp_doc;
            regLog._AffiliateDoc = aff_doc;
            regLog._DisabilitStartDate = start;
            regLog._DisabilityEndDate = end;
            regLog._DQuery = DateTime.UtcNow;
            regLog._IPAddress = ip;
            regLog._TokenUserUsed = tokenusuario_usado._ID;
            regLog._Response = result;
            regLog.Save();

        }

    }
}
