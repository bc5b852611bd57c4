/*
 * Declares string constants that name scheduler settings, covering timing, retries, service URLs
 * and credentials, paging, date handling and a database connection, plus a helper that converts
 * UTC times to a fixed local zone.
 */
using System;

namespace ConsultaFasecolda
{
    public static class Configurations
    {
        /// <summary>
        /// These are const fields, so other assemblies compile the literal text in and must be
        /// rebuilt if a value changes.
        /// </summary>
        public const String Interval = "fasecolda_sched_interval";
        public const String MaxMonths = "fasecolda_sched_maxmonths";
        public const String TokenRetries = "fasecolda_sched_token_retries";
        public const String TokenWaitTime = "fasecolda_sched_token_retries_time";
        public const String ClearWithDropTable = "fasecolda_sched_clear_with_droptable";
        public const String Urltoken = "fasecolda_sched_urltoken";
        public const String Grantype = "fasecolda_sched_grantype";
        public const String Username = "fasecolda_sched_username";
        public const String Password = "fasecolda_sched_password";
        public const String UrlDomain = "fasecolda_sched_urldomain";
        public const String UrlConsultas = "fasecolda_sched_urlconsultas";
        public const String DateFormat = "fasecolda_sched_dateformat";
        public const String Pagesize = "fasecolda_sched_pagesize";
        public const String MaxRange = "fasecolda_sched_dateranges";
        public const String GetDataRetries = "fasecolda_sched_getdata_retries";
        public const String GetDataTimeToRetries = "fasecolda_sched_getdata_time_retries";
        public const String OsirisHost = "fasecolda_sched_osiris_host";
        public const String OsirisSSID = "fasecolda_sched_osiris_ssid";
        public const String OsirisPort = "fasecolda_sched_osiris_port";
        public const String OsirisUser = "fasecolda_sched_osiris_user";
        public const String OsirisPwd = "fasecolda_sched_osiris_pwd";
        public const String OsirisTable = "fasecolda_sched_osiris_table";

        public static DateTime getLocalDate(DateTime utcDate)
        {
            // The zone is looked up by its Windows ID on every call; the lookup throws
            // TimeZoneNotFoundException when the system lacks that ID.
            TimeZoneInfo tz = TimeZoneInfo.FindSystemTimeZoneById("SA Pacific Standard Time");
            // A Kind of Local throws ArgumentException, while Unspecified is treated as UTC; at
            // the zone's UTC-5 offset, 12:00 UTC becomes 07:00.
            return TimeZoneInfo.ConvertTimeFromUtc(utcDate, tz);

        }
    }
}
