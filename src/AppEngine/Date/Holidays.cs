/*
 * Builds the holiday dates for one year under one of three country rule sets, picked from the
 * culture name, and keeps each year's list in a process-wide static cache keyed by culture name
 * and year. Each constructor runs one Init method. That method either copies a cached list into
 * Days or builds the list from fixed dates, dates moved forward to a Monday by GetMonday, and
 * offsets from Easter Sunday given by GetPascua, then stores it. The instance queries IsHoliday
 * and GetMonth read the cached list through culture_str and Year, so they rely on Init having run
 * in the constructor. The static helpers build a new instance per call and default to es-CO.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace AppEngine.Date
{
    /// <summary>
    /// Computes and caches public holiday dates for one year and one country. The country is chosen
    /// from the culture name: es-CO, es-PE or es-EC; any other culture gets the Colombian calendar.
    /// </summary>
    public class Holidays
    {
        /// <summary>
        /// The outer key is the culture name set by an Init method and the inner key is the year.
        /// The value is the List built on the first request for that pair and reused on every later
        /// one; entries are only added, never replaced or removed.
        /// </summary>
        static Dictionary<string, Dictionary<int, List<DateTime>>> holidays_cache = new Dictionary<string, Dictionary<int, List<DateTime>>>();

        /// <summary>
        /// Culture name set by whichever Init method ran; the instance queries use it as the outer
        /// cache key.
        /// </summary>
        string culture_str;

        public int Count { get; private set; }
        public int Year { get; private set; }
        public CultureInfo Culture { get; private set; }
        /// <summary>
        /// Always a fresh array from ToArray, so changing its elements does not alter the cached
        /// list. Count is its length: 18 for es-CO, 12 for es-PE, 11 for es-EC.
        /// </summary>
        public DateTime[] Days { get; private set; }

        /// <summary>
        /// Uses the Colombian rules without looking at any culture.
        /// </summary>
        public Holidays(int year)
        {
            Year = year;
            InitColombia();
        }

        public Holidays(int year, CultureInfo culture)
        {
            Year = year;

            // Matching is on the exact culture name, so a neutral culture such as es, or any other
            // region, falls to the default Colombian branch. The culture must not be null here;
            // the static IsHoliday sends null to the year-only constructor instead.
            switch (culture.TextInfo.CultureName)
            {
                case "es-CO":
                    InitColombia();
                    break;
                case "es-PE":
                    InitPeru();
                    break;
                case "es-EC":
                    InitEcuador();
                    break;
                default:
                    InitColombia();
                    break;
            }
        }

        /// <summary>
        /// Returns Date itself when it is a Monday, otherwise recurses one day forward, so it moves
        /// at most six days and never backward. For example, 6 January 2024 is a Saturday, so the
        /// result is 8 January 2024.
        /// </summary>
        DateTime GetMonday(DateTime Date)
        {
            if (Date.DayOfWeek == DayOfWeek.Monday)
            {
                return Date;
            }

            return GetMonday(Date.AddDays(1));
        }

        /// <summary>
        /// Computes Easter Sunday with Gauss's algorithm, where M and N are century corrections:
        /// one pair for years up to 2099, changed above 2099 and again above 2199. For 2024: a =
        /// 10, b = 0, c = 1, d = (190 + 24) % 30 = 4, e = (0 + 4 + 24 + 5) % 7 = 5. Since d + e = 9
        /// is below 10, the day is 9 + 22 = 31, giving 31 March 2024.
        /// </summary>
        DateTime GetPascua(int Year)
        {
            int M = 24;
            int N = 5;
            int a, b, c, d, e, dia;
            DateTime diaPascua = new DateTime();

            if (Year > 2099)
            {
                N = 6;
            }
            if (Year > 2199)
            {
                M = 25;
                N = 0;
            }

            try
            {
                a = Year % 19;
                b = Year % 4;
                c = Year % 7;
                d = (19 * a + M) % 30;
                e = (2 * b + 4 * c + 6 * d + N) % 7;
                if ((d + e) < 10)
                {
                    dia = d + e + 22;
                    diaPascua = new DateTime(Year, 3, dia);
                }
                else
                {
                    dia = d + e - 9;
                    // These are the algorithm's two exception rules: a computed 26 April becomes
                    // 19 April, and 25 April becomes 18 April when d, e and a meet the stated
                    // conditions.
                    if (dia == 26)
                        dia = 19;
                    if ((dia == 25) && (d == 28) && (e == 6) && (a > 10))
                        dia = 18;
                    diaPascua = new DateTime(Year, 4, dia);
                }
            }
            catch { }
            // If building the date throws, the default DateTime set at the start is returned.
            return diaPascua;
        }

        /// <summary>
        /// Compares month and day only, since every cached date for this key lies in Year. It scans
        /// the whole list linearly.
        /// </summary>
        public bool IsHoliday(int Month, int Day)
        {
            foreach (DateTime day in holidays_cache[culture_str][Year])
            {
                if (day.Month == Month && day.Day == Day)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns matches in the order the Init method added them, not sorted by day. A month with
        /// no holiday, or a number outside 1 to 12, gives an empty array.
        /// </summary>
        public DateTime[] GetMonth(int Month)
        {
            List<DateTime> Days = new List<DateTime>();

            foreach (DateTime day in holidays_cache[culture_str][Year])
            {
                if (day.Month == Month)
                {
                    Days.Add(day);
                }
            }

            if (Days.Count > 0)
            {
                return Days.ToArray();
            }

            return new DateTime[0];
        }

        /// <summary>
        /// Convenience form that always uses the Colombian rules.
        /// </summary>
        public static bool IsHoliday(DateTime date)
        {
            return IsHoliday(date, new CultureInfo("es-CO"));
        }

        /// <summary>
        /// Builds a new instance on every call; after the first call for a year and culture, the
        /// work is the cache copy into Days plus a scan of the list.
        /// </summary>
        public static bool IsHoliday(DateTime date, CultureInfo culture)
        {
            Holidays Holidays = culture == null ? new Holidays(date.Year) : new Holidays(date.Year, culture);

            return Holidays.IsHoliday(date.Month, date.Day);
        }

        public static DateTime[] GetHolidaysByMonth(int year, int month)
        {
            return GetHolidaysByMonth(year, month, new CultureInfo("es-CO"));
        }

        public static DateTime[] GetHolidaysByMonth(int year, int month, CultureInfo culture)
        {
            Holidays Holidays = new Holidays(year, culture);

            return Holidays.GetMonth(month);
        }

        public static DateTime[] GetHolidaysByYear(int year)
        {
            return GetHolidaysByYear(year, new CultureInfo("es-CO"));
        }

        /// <summary>
        /// Returns the instance's Days copy, in insertion order.
        /// </summary>
        public static DateTime[] GetHolidaysByYear(int year, CultureInfo culture)
        {
            Holidays Holidays = new Holidays(year, culture);

            return Holidays.Days;
        }

        /// <summary>
        /// On both the cached and the freshly built path, Days and Count are set before returning.
        /// </summary>
        void InitColombia()
        {
            culture_str = "es-CO";
            Culture = new CultureInfo(culture_str);

            if (holidays_cache.ContainsKey(culture_str) && holidays_cache[culture_str].ContainsKey(Year))
            {
                this.Days = holidays_cache[culture_str][Year].ToArray();
                Count = this.Days.Length;

                return;
            }

            // Six fixed dates, seven dates moved forward to a Monday unless they already fall on
            // one, and five Easter offsets: 18 entries for any year.
            List<DateTime> Days = new List<DateTime>();

            Days.Add(new DateTime(Year, 1, 1));
            Days.Add(new DateTime(Year, 12, 8));
            Days.Add(new DateTime(Year, 12, 25));
            Days.Add(new DateTime(Year, 5, 1));
            Days.Add(new DateTime(Year, 7, 20));
            Days.Add(new DateTime(Year, 8, 7));
            Days.Add(GetMonday(new DateTime(Year, 1, 6)));
            Days.Add(GetMonday(new DateTime(Year, 3, 19)));
            Days.Add(GetMonday(new DateTime(Year, 6, 29)));
            Days.Add(GetMonday(new DateTime(Year, 8, 15)));
            Days.Add(GetMonday(new DateTime(Year, 11, 1)));
            Days.Add(GetMonday(new DateTime(Year, 10, 12)));
            Days.Add(GetMonday(new DateTime(Year, 11, 11)));

            DateTime Pascua = GetPascua(Year);

            // Offsets count from Easter Sunday. -3 and -2 give the Thursday and Friday before it,
            // while 43, 64 and 71 are whole weeks plus one day, so they land on Mondays. With
            // Easter on 31 March 2024, 43 days later is Monday 13 May.
            Days.Add(Pascua.AddDays(-3));
            Days.Add(Pascua.AddDays(-2));
            Days.Add(Pascua.AddDays(43)); // Ascension
            Days.Add(Pascua.AddDays(64)); // Corpus
            Days.Add(Pascua.AddDays(71)); // Sagrado corazon

            this.Days = Days.ToArray();
            Count = this.Days.Length;

            // The year entry is written only if still absent, so an existing list for this culture
            // and year is kept.
            if (!holidays_cache.ContainsKey(culture_str))
            {
                holidays_cache[culture_str] = new Dictionary<int, List<DateTime>>();
            }

            if (!holidays_cache[culture_str].ContainsKey(Year))
            {
                holidays_cache[culture_str][Year] = Days;
            }
        }

        /// <summary>
        /// Follows the same cache-then-build flow as InitColombia, but every date stays on its
        /// calendar day with no Monday moves.
        /// </summary>
        void InitPeru()
        {
            culture_str = "es-PE";
            Culture = new CultureInfo(culture_str);

            if (holidays_cache.ContainsKey(culture_str) && holidays_cache[culture_str].ContainsKey(Year))
            {
                this.Days = holidays_cache[culture_str][Year].ToArray();
                Count = this.Days.Length;

                return;
            }

            // Ten fixed dates plus two Easter offsets, 12 entries.
            List<DateTime> Days = new List<DateTime>();

            Days.Add(new DateTime(Year, 1, 1)); // 1 enero - año nuevo
            Days.Add(new DateTime(Year, 12, 8)); // 8 diciembre - inmaculada concepcion
            Days.Add(new DateTime(Year, 12, 25)); // 25 diciembre - navidad
            Days.Add(new DateTime(Year, 6, 29)); // 29 junio - san pedro y san pablo
            Days.Add(new DateTime(Year, 8, 30)); // 30 agosto - santa rosa de lima
            Days.Add(new DateTime(Year, 11, 1)); // 1 noviembre - todos los santos
            Days.Add(new DateTime(Year, 5, 1)); // 1 Mayo - Día del trabajo
            Days.Add(new DateTime(Year, 7, 28)); // 28 julio - fiestas patrias
            Days.Add(new DateTime(Year, 7, 29)); // 29 julio - fiestas patrias
            Days.Add(new DateTime(Year, 10, 8)); // 8 oct - Combate de Angamos

            DateTime Pascua = GetPascua(Year);

            Days.Add(Pascua.AddDays(-3)); // Jueves Santo
            Days.Add(Pascua.AddDays(-2)); // Viernes Santo

            this.Days = Days.ToArray();
            Count = this.Days.Length;

            if (!holidays_cache.ContainsKey(culture_str))
            {
                holidays_cache[culture_str] = new Dictionary<int, List<DateTime>>();
            }

            if (!holidays_cache[culture_str].ContainsKey(Year))
            {
                holidays_cache[culture_str][Year] = Days;
            }
        }

        /// <summary>
        /// Follows the same cache-then-build flow as InitColombia, with fixed dates that are never
        /// moved to Mondays.
        /// </summary>
        void InitEcuador()
        {
            culture_str = "es-EC";
            Culture = new CultureInfo(culture_str);

            if (holidays_cache.ContainsKey(culture_str) && holidays_cache[culture_str].ContainsKey(Year))
            {
                this.Days = holidays_cache[culture_str][Year].ToArray();
                Count = this.Days.Length;

                return;
            }

            // Eight fixed dates plus three Easter offsets, 11 entries.
            List<DateTime> Days = new List<DateTime>();

            Days.Add(new DateTime(Year, 1, 1)); // 1 enero - año nuevo
            Days.Add(new DateTime(Year, 11, 2)); // 2 noviembre - finados
            Days.Add(new DateTime(Year, 12, 25)); // 25 diciembre - navidad
            Days.Add(new DateTime(Year, 5, 1)); // 1 Mayo - Día del trabajo
            Days.Add(new DateTime(Year, 5, 24)); // 24 Mayo - Batalla de pichincha
            Days.Add(new DateTime(Year, 8, 10)); // 10 Ago - Primer grito de independencia
            Days.Add(new DateTime(Year, 10, 11));
            Days.Add(new DateTime(Year, 11, 3)); // 3 Nov - Independencia de Cuenca

            DateTime Pascua = GetPascua(Year);

            Days.Add(Pascua.AddDays(-2)); // Viernes Santo
            // Carnival: from Easter Sunday, -48 is a Monday and -47 the Tuesday after it.
            Days.Add(Pascua.AddDays(-47));
            Days.Add(Pascua.AddDays(-48));
            // The carnival dates are added after Good Friday although they come earlier in the
            // year, so this list is not in date order.
            this.Days = Days.ToArray();
            Count = this.Days.Length;

            if (!holidays_cache.ContainsKey(culture_str))
            {
                holidays_cache[culture_str] = new Dictionary<int, List<DateTime>>();
            }

            if (!holidays_cache[culture_str].ContainsKey(Year))
            {
                holidays_cache[culture_str][Year] = Days;
            }
        }
    }
}
