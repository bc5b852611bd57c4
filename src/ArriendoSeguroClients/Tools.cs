/*
 * Reads a stored procedure name, its parameter names and SQL Server connection settings from
 * module configuration, then runs that procedure for a type and a date range and returns the
 * result as a DataTable. GetData calls GetConnection on every query, so each call reads the
 * settings afresh.
 */
using System;
using System.Data;
using Galterex.Process.Data;

namespace ArriendoSeguroClients
{
    public class Tools
    {
        //Const
        public const string MODULE_NAME = "ArriendoSeguroClients";
        /// <summary>
        /// Configuration keys looked up under MODULE_NAME; the procedure's parameter names come
        /// from these settings, not from code.
        /// </summary>
        private const string SQLS_HOST = "arriendoseguro_sqlserver_host";
        private const string SQLS_CATALOG = "arriendoseguro_sqlserver_catalog";
        private const string SQLS_PORT = "arriendoseguro_sqlserver_port";
        private const string SQLS_USER = "arriendoseguro_sqlserver_user";
        private const string SQLS_PWD = "arriendoseguro_sqlserver_pwd";
        private const string SQLS_SP = "arriendoseguro_sqlserver_sp";
        private const string SQLS_SPARG_TYPE = "arriendoseguro_spparam_type";
        private const string SQLS_SPARG_STARTDATE = "arriendoseguro_spparam_startdate";
        private const string SQLS_SPARG_ENDDATE = "arriendoseguro_spparam_enddate";

        public static AppEngine.Data.SQLServer GetConnection()
        {
            string host = TAppConfiguration.GetConfiguration(MODULE_NAME, SQLS_HOST, string.Empty);
            string catalog = TAppConfiguration.GetConfiguration(MODULE_NAME, SQLS_CATALOG, string.Empty);
            // Credentials come through the secure configuration call, while host and catalog
            // default to empty.
            string user = TAppConfiguration.GetSecureConfiguration(MODULE_NAME, SQLS_USER);
            string pwd = TAppConfiguration.GetSecureConfiguration(MODULE_NAME, SQLS_PWD);
            // 1521 is passed as the fallback value for the port.
            int port = TAppConfiguration.GetConfiguration(MODULE_NAME, SQLS_PORT, 1521);
            return new AppEngine.Data.SQLServer(AppEngine.Data.SQLServer.BuildConnectionString(host, catalog, user, pwd, port));
        }

        public static DataTable GetData(int type, DateTime start, DateTime end)
        {
            string sp = TAppConfiguration.GetConfiguration(MODULE_NAME, SQLS_SP, string.Empty);
            string spType = TAppConfiguration.GetConfiguration(MODULE_NAME, SQLS_SPARG_TYPE, string.Empty);
            string spStart = TAppConfiguration.GetConfiguration(MODULE_NAME, SQLS_SPARG_STARTDATE, string.Empty);
            string spEnd = TAppConfiguration.GetConfiguration(MODULE_NAME, SQLS_SPARG_ENDDATE, string.Empty);
            AppEngine.Data.SQLServer sqlServer = GetConnection();
            AppEngine.Data.SPCall spCall = new AppEngine.Data.SPCall(sp);
            spCall.AddParam(spType, type);
            // The time of day is dropped: the start date gets " 00:00:00" after its yyyyMMdd
            // digits and the end date gets " 23:59:59", so the range covers whole days at both
            // ends. The ':' is the culture's time separator.
            spCall.AddParam(spStart, start.ToString("yyyyMMdd 00:00:00"));
            spCall.AddParam(spEnd, end.ToString("yyyyMMdd 23:59:59"));
            return sqlServer.Data(spCall);
        }
    }
}
