/*
 * Text utilities used across the library: compacting code, stripping HTML, casing people's names,
 * turning delimited strings into typed arrays, parsing year-first dates, decoding hex and
 * normalizing street addresses. The name and address routines share one lazily built static state:
 * InitDirWords fills the abbreviation table DirWords and the lowercase-word list articles on first
 * use, and ProperCase and FixHomeAddress call it before reading either. AddressFixer is a separate
 * per-instance variant that keeps its own table and caches its result. Most members are extension
 * methods on string and chain into one another, for example FixUserName into ProperCase into
 * CapitalCase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace AppEngine.Lib
{
    public static class Text
    {
        /// <summary>
        /// The ASCII file, group, record and unit separator control characters (28 to 31), each
        /// also exposed as a one-character string for use with Split, Join and Replace.
        /// </summary>
        public const char SP_RECORD = (char)30;
        public static readonly string SP_RECORD_STR = SP_RECORD.ToString();

        public const char SP_UNIT = (char)31;
        public static readonly string SP_UNIT_STR = SP_UNIT.ToString();

        public const char SP_FILE = (char)28;
        public static readonly string SP_FILE_STR = SP_FILE.ToString();

        public const char SP_GROUP = (char)29;
        public static readonly string SP_GROUP_STR = SP_GROUP.ToString();

        /// <summary>
        /// Maps an uppercase, accent-free address word to its abbreviation. It stays null until
        /// InitDirWords runs, and that null is the test for whether setup has already happened.
        /// </summary>
        private static Hashtable DirWords = null;

        /// <summary>
        /// Uppercase short words that ProperCase and FixHomeAddress write in lowercase. Only
        /// InitDirWords assigns it, so any reader must call InitDirWords first.
        /// </summary>
        private static string[] articles;

        /// <summary>
        /// Splits on both '\r' and '\n', so "\r\n" produces an empty line that gets dropped. Each
        /// line is trimmed and the lines are joined with no separator: "a \r\n  b" becomes "ab".
        /// </summary>
        public static string CleanCODE(string code)
        {
            string[] lines = code.Split(new char[] { '\n', '\r' });
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < lines.Length; i++)
            {
                string linea = lines[i].Trim();
                if (!string.IsNullOrEmpty(linea)) { sb.Append(linea); }
            }
            return sb.ToString();
        }

        public static StringBuilder CleanCODE(StringBuilder code)
        {
            return new StringBuilder(CleanCODE(code.ToString()));
        }

        /// <summary>
        /// Tags are matched as "&lt;" up to the next "&gt;", and each one becomes a single space,
        /// so "a&lt;b&gt;c" turns into "a c".
        /// </summary>
        public static string RemoveHTMLTags(string expression, bool br_break_line = false, bool multi_spaces_to_one = false)
        {
            string clean_expression = expression;
            if (br_break_line)
            {
                // This has to run before the tag regex, which would otherwise turn these tags into
                // spaces. Only these four exact spellings become line breaks.
                clean_expression = clean_expression.Replace("<br>", "\r\n").Replace("<br />", "\r\n").Replace("<BR>", "\r\n").Replace("<BR />", "\r\n");
            }
            clean_expression=clean_expression.Replace("&nbsp;", " ");
            Regex clean = new Regex("<[^>]+>", RegexOptions.Compiled);
            clean_expression = clean.Replace(clean_expression, " ");

            if (multi_spaces_to_one)
            {
                // Repeats until no double space is left, because a single Replace pass turns three
                // spaces into two.
                while (clean_expression.IndexOf("  ") >= 0) { clean_expression = clean_expression.Replace("  ", " "); }
            }
            return clean_expression;
        }

        /// <summary>
        /// Returns an empty string for null as well as for empty input. Runs of spaces are
        /// collapsed before casing, so words are separated by exactly one space.
        /// </summary>
        public static string FixUserName(string UserName)
        {
            if (string.IsNullOrEmpty(UserName)) { return string.Empty; }
            UserName = UserName.Trim();

            while (UserName.Contains("  ")) { UserName = UserName.Replace("  ", " "); }

            return ProperCase(UserName);
        }

        /// <summary>
        /// Lowercases first because ToTitleCase leaves all-uppercase words alone. Then any word
        /// found in articles is lowercased again: "JUAN DE LA CRUZ" gives "Juan De La Cruz" and
        /// then "Juan de la Cruz".
        /// </summary>
        public static string ProperCase(this string expression)
        {
            if (string.IsNullOrEmpty(expression)) { return expression; }
            // Fills articles if it has not been filled yet. Without this call the Contains check
            // below would run on a null array.
            InitDirWords();

            expression = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(expression.ToLower());

            string[] words = expression.Split(new char[] { ' ' });
            StringBuilder sb = new StringBuilder();
            foreach (string w in words)
            {
                sb.Append(" ");

                if (articles.Contains(w.ToUpper()))
                {
                    sb.Append(w.ToLower());
                }
                else
                {
                    sb.Append(w);
                }
            }

            // Drops the space added before the first word, then uppercases the first character so
            // a name that starts with an article still begins with a capital ("el paso" gives "El
            // paso").
            return sb.ToString().Substring(1).CapitalCase(true);
        }

        /// <summary>
        /// Does not lowercase first, so all-caps words keep their case: "JUAN perez" gives "JUAN
        /// Perez".
        /// </summary>
        public static string StrictProperCase(this string expression)
        {
            if (string.IsNullOrEmpty(expression)) { return expression; }
            return CultureInfo.InvariantCulture.TextInfo.ToTitleCase(expression);
        }

        /// <summary>
        /// Reads expression[0], so the string must have at least one character. With OnlyUpperFirst
        /// set, the rest of the string keeps its casing; otherwise it is lowercased.
        /// </summary>
        public static string CapitalCase(this string expression, bool OnlyUpperFirst = false)
        {
            if (OnlyUpperFirst)
            {
                return char.ToUpper(expression[0]) + expression.Substring(1);
            }
            else
            {
                return char.ToUpper(expression[0]) + expression.Substring(1).ToLower();
            }
        }

        public static string RemoveTildes(this string expression)
        {
            // FormD splits accented letters into a base letter followed by a combining mark. The
            // marks are then dropped, so "á" becomes a bare "a".
            return new string(expression.Normalize(System.Text.NormalizationForm.FormD).Where(c => CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark).ToArray());
        }

        /// <summary>
        /// Divides by 1024 until the value is no longer above the next unit, stopping at the last
        /// unit name. 1536 gives divisor 1024 and "1.5KB"; exactly 1024 stays "1024Bytes" because
        /// the comparison is strict.
        /// </summary>
        public static string GetFileSize(long bytes, int decimals = 2, bool shortNames = true)
        {
            string[] names = new string[] { "bytes", "Kilobytes", "Megabytes", "Gigabytes", "Terabytes", "Petabytes" };
            if (shortNames)
            {
                names = new string[] { "Bytes", "KB", "MB", "GB", "TB", "PB" };
            }
            long divisor = 1;
            int name_pos = 0;
            while (bytes > 1024 * divisor && name_pos < names.Length - 1)
            {
                divisor *= 1024;
                name_pos++;
            }

            // The number is followed directly by the unit with no space, and the decimal separator
            // comes from the current culture.
            return Math.Round((double)bytes / divisor, decimals).ToString() + names[name_pos];
        }

        public static int[] ToIntArray(this string expression, char separator)
        {
            return expression.ToIntArray(new char[] { separator });
        }

        /// <summary>
        /// Empty input gives an empty array. Any part that int.Parse rejects, including an empty
        /// part, becomes 0 and keeps its position: "1,,x,4" gives [1,0,0,4].
        /// </summary>
        public static int[] ToIntArray(this string expression, char[] separators)
        {
            if (string.IsNullOrEmpty(expression)) { return new int[] { }; }
            string[] parts = expression.Split(separators);
            int l = parts.Length;
            int[] values = new int[l];
            for (int i = 0; i < l; i++)
            {
                try
                {
                    values[i] = int.Parse(parts[i]);
                }
                catch
                {
                    values[i] = 0;
                }
            }
            return values;
        }

        public static string[] ToStringArray(this string expression, char separator)
        {
            return expression.ToStringArray(new char[] { separator });
        }

        /// <summary>
        /// Null or empty input gives an empty array instead of the one-element [""] that Split
        /// would return.
        /// </summary>
        public static string[] ToStringArray(this string expression, char[] separators)
        {
            if (string.IsNullOrEmpty(expression)) { return new string[] { }; }
            return expression.Split(separators);
        }

        public static bool[] ToBoolArray(this string expression, char separator)
        {
            return expression.ToBoolArray(new char[] { separator });
        }

        /// <summary>
        /// bool.Parse accepts only "true" or "false" in any letter case, so "1", "yes" or an empty
        /// part become false.
        /// </summary>
        public static bool[] ToBoolArray(this string expression, char[] separators)
        {
            if (string.IsNullOrEmpty(expression)) { return new bool[] { }; }
            string[] parts = expression.Split(separators);
            int l = parts.Length;
            bool[] values = new bool[l];
            for (int i = 0; i < l; i++)
            {
                try
                {
                    values[i] = bool.Parse(parts[i]);
                }
                catch
                {
                    values[i] = false;
                }
            }
            return values;
        }

        /// <summary>
        /// Expects year, month and day in that order, separated by '/', '-' or '.'. "2020-05-17"
        /// gives [2020,5,17]. Any further parts, such as a time, are ignored.
        /// </summary>
        public static DateTime ToDate(this string expression)
        {
            if (expression.IsNullOrEmpty()) { return DateTime.MinValue; }

            int[] parts = expression.ToIntArray(new char[] { '/', '-', '.' });
            // This only checks ranges, so a day such as 31 in a 30-day month passes here and is
            // rejected by the DateTime constructor below.
            if (parts.Length < 3 ||
                 parts[0] < 1900 ||
                 parts[1] < 1 || parts[1] > 12 ||
                 parts[2] < 1 || parts[2] > 31)
            { return DateTime.MinValue; }

            DateTime d;
            // Impossible dates such as 2021-02-30 throw here, and the method then returns
            // MinValue, the same value it uses for every other rejected input.
            try { d = new DateTime(parts[0], parts[1], parts[2]); }
            catch { return DateTime.MinValue; }

            return d;
        }

        /// <summary>
        /// Expects "yyyy-MM-dd HH:mm:ss" with any of the listed separators. Each empty part from
        /// two adjacent separators counts as 0 and pushes later fields along: two spaces before
        /// "08:30:00" give hour 0, minute 8, second 30.
        /// </summary>
        public static DateTime ToDateTime(this string expression)
        {
            if (expression.IsNullOrEmpty()) { return DateTime.MinValue; }

            int[] parts = expression.ToIntArray(new char[] { '/', '-', '.', ':', ' ' });
            if (parts.Length < 6 ||
                 parts[0] < 1900 ||
                 parts[1] < 1 || parts[1] > 12 ||
                 parts[2] < 1 || parts[2] > 31 ||
                 parts[3] < 0 || parts[3] > 23 ||
                 parts[4] < 0 || parts[4] > 59 ||
                 parts[5] < 0 || parts[5] > 59)
            { return DateTime.MinValue; }

            DateTime d;
            try { d = new DateTime(parts[0], parts[1], parts[2], parts[3], parts[4], parts[5]); }
            catch { return DateTime.MinValue; }

            return d;
        }

        /// <summary>
        /// Words are uppercased and stripped of accents before lookup, so "Calle 45 No. 12-30"
        /// gives CL, 45, #, 12-30. Punctuation becomes spaces and empty words are skipped.
        /// Abbreviations stay uppercase, articles become lowercase, and every other word is
        /// capitalized.
        /// </summary>
        public static string FixHomeAddress(string dir)
        {
            if (string.IsNullOrEmpty(dir)) { return dir; }
            InitDirWords();
            string[] dirWords = dir.ToLower().RemoveTildes().Replace('.', ' ').Replace(',', ' ').Replace(':', ' ').ToUpper().Split(new char[] { ' ' });

            List<string> list = new List<string>();
            string str;
            foreach (string w in dirWords)
            {
                if (!string.IsNullOrEmpty(w))
                {
                    // Hashtable returns null for a missing key, and casting that null to string
                    // gives null, which leads to the fallback branch.
                    str = (string)DirWords[w];
                    if (string.IsNullOrEmpty(str))
                    {
                        str = w;
                        if (articles.Contains(str))
                        {
                            str = str.ToLower();
                        }
                        else
                        {
                            str = char.ToUpper(str[0]) + str.Substring(1).ToLower();
                        }
                    }
                    list.Add(str);
                }
            }
            // Attaches the number sign to the following token: "CL 45 # 12-30" becomes "CL 45
            // #12-30".
            return string.Join(" ", list).Replace("# ", "#");
        }

        /// <summary>
        /// Runs its setup once, on the first call. Every later call returns early because DirWords
        /// is already non-null.
        /// </summary>
        private static void InitDirWords()
        {
            if (DirWords != null) { return; }

            // Stored in uppercase so it can be matched against words that were uppercased before
            // the check.
            articles = ("el la los las de un uno una unos unas lo al del a y o u e").ToUpper().Split(new char[] { ' ' });

            DirWords = new Hashtable();

            DirWords.Add("CALLE", "CL");
            DirWords.Add("CLLE", "CL");
            DirWords.Add("CLL", "CL");

            DirWords.Add("CARRERA", "CR");
            DirWords.Add("CRA", "CR");
            DirWords.Add("KRA", "CR");
            DirWords.Add("KR", "CR");

            DirWords.Add("MANZANA", "MZ");
            DirWords.Add("MANZ", "MZ");
            DirWords.Add("MZN", "MZ");

            DirWords.Add("URBANIZACION", "URB");
            DirWords.Add("URBAN", "URB");
            DirWords.Add("URBNZ", "URB");

            DirWords.Add("NO", "#");
            DirWords.Add("Nº", "#");
            DirWords.Add("N°", "#");
            DirWords.Add("NUM", "#");
            DirWords.Add("NUMERO", "#");

            DirWords.Add("TRANSVERSAL", "TR");
            DirWords.Add("TRANS", "TR");
            DirWords.Add("TRASVERSAL", "TR");
            DirWords.Add("TRV", "TR");

            DirWords.Add("DIAGONAL", "DG");
            DirWords.Add("DIAG", "DG");
            DirWords.Add("DGNAL", "DG");

            DirWords.Add("INTERIOR", "INT");
            DirWords.Add("INTER", "INT");
            DirWords.Add("APARTAMENTO", "APTO");
            DirWords.Add("AP", "APTO");
            DirWords.Add("APT", "APTO");
            DirWords.Add("BLOQUE", "BL");
            DirWords.Add("BLOQ", "BL");
            DirWords.Add("CONJUNTO", "CJ");
            DirWords.Add("CONJ", "CJ");
            DirWords.Add("EDIFICIO", "ED");
            DirWords.Add("EDIF", "ED");

            DirWords.Add("AVENIDA", "AV");
            DirWords.Add("AVED", "AV");
            DirWords.Add("AVE", "AV");
            DirWords.Add("AUTOPISTA", "AUTOP");
            DirWords.Add("BARRIO", "BR");
            DirWords.Add("ETAPA", "ET");

            DirWords.Add("KILOMETRO", "KM");
            DirWords.Add("KL", "KM");
            DirWords.Add("KILOM", "KM");
        }

        public static string ReverseString(this string expression)
        {
            return string.Join("", expression.ToCharArray().Reverse());
        }

        public static bool IsNullOrEmpty(this string expression)
        {
            return string.IsNullOrEmpty(expression);
        }

        /// <summary>
        /// Expects an even number of characters, each 0-9 or A-F after uppercasing. Each pair fills
        /// one byte with the high nibble first.
        /// </summary>
        public static byte[] HexToByte(this string hexString)
        {
            hexString = hexString.ToUpper();

            byte[] returnBytes = new byte[hexString.Length / 2];
            int ucode = (int)'0';
            int pval, nval;
            for (int i = 0, j = 0; i < hexString.Length; i += 2, j++)
            {
                pval = hexString[i] - ucode;
                // Letters sit 7 code points past '9' + 1, so 'F' (22 above '0') maps to 15. "1F"
                // gives 1 << 4 | 15 = 31.
                if (pval > 9) pval -= 7;
                nval = (pval << 4);
                pval = hexString[i + 1] - ucode;
                if (pval > 9) pval -= 7;
                nval |= pval;
                returnBytes[j] = (byte)nval;
            }
            return returnBytes;
        }

        public static string GetString(byte[] expression)
        {
            return Encoding.UTF8.GetString(expression);
        }

        /// <summary>
        /// Per-instance address normalizer. Its table matches DirWords except that it has no
        /// "TRASVERSAL" entry. It also removes only the five acute vowels and leaves unmatched
        /// words in uppercase.
        /// </summary>
        public class AddressFixer
        {
            private Hashtable DirWords;
            private string dir;
            private string fixed_dir;

            public AddressFixer(string addressInfo)
            {
                dir = addressInfo;
                fixed_dir = string.Empty;
                DirWords = new Hashtable();

                DirWords.Add("CALLE", "CL");
                DirWords.Add("CLLE", "CL");
                DirWords.Add("CLL", "CL");

                DirWords.Add("CARRERA", "CR");
                DirWords.Add("CRA", "CR");
                DirWords.Add("KRA", "CR");
                DirWords.Add("KR", "CR");

                DirWords.Add("MANZANA", "MZ");
                DirWords.Add("MANZ", "MZ");
                DirWords.Add("MZN", "MZ");

                DirWords.Add("URBANIZACION", "URB");
                DirWords.Add("URBAN", "URB");
                DirWords.Add("URBNZ", "URB");

                DirWords.Add("NO", "#");
                DirWords.Add("Nº", "#");
                DirWords.Add("N°", "#");
                DirWords.Add("NUM", "#");
                DirWords.Add("NUMERO", "#");

                DirWords.Add("TRANSVERSAL", "TR");
                DirWords.Add("TRANS", "TR");
                DirWords.Add("TRV", "TR");

                DirWords.Add("DIAGONAL", "DG");
                DirWords.Add("DIAG", "DG");
                DirWords.Add("DGNAL", "DG");

                DirWords.Add("INTERIOR", "INT");
                DirWords.Add("INTER", "INT");
                DirWords.Add("APARTAMENTO", "APTO");
                DirWords.Add("AP", "APTO");
                DirWords.Add("APT", "APTO");
                DirWords.Add("BLOQUE", "BL");
                DirWords.Add("BLOQ", "BL");
                DirWords.Add("CONJUNTO", "CJ");
                DirWords.Add("CONJ", "CJ");
                DirWords.Add("EDIFICIO", "ED");
                DirWords.Add("EDIF", "ED");

                DirWords.Add("BARRIO", "BR");
                DirWords.Add("AVENIDA", "AV");
                DirWords.Add("AVED", "AV");
                DirWords.Add("AVE", "AV");
                DirWords.Add("AUTOPISTA", "AUTOP");
                DirWords.Add("ETAPA", "ET");

                DirWords.Add("KILOMETRO", "KM");
                DirWords.Add("KL", "KM");
                DirWords.Add("KILOM", "KM");
            }

            public string FixAddress
            {
                get
                {
                    if (string.IsNullOrEmpty(dir)) { return dir; }
                    // The result is cached in fixed_dir. An input whose result is empty is
                    // recomputed on every read, because an empty string also means "not computed".
                    if (string.IsNullOrEmpty(fixed_dir))
                    {
                        // Accents are replaced after ToLower, so uppercase accented vowels are
                        // covered as well. Other marks such as "ñ" or "ü" are kept.
                        string[] dirWords = dir.ToLower().Replace('á', 'a').Replace('é', 'e').Replace('í', 'i').Replace('ó', 'o').Replace('ú', 'u').Replace('.', ' ').Replace(',', ' ').Replace(':', ' ').ToUpper().Split(new char[] { ' ' });

                        List<string> list = new List<string>();
                        string str;
                        foreach (string w in dirWords)
                        {
                            if (!string.IsNullOrEmpty(w))
                            {
                                str = (string)DirWords[w];
                                if (string.IsNullOrEmpty(str))
                                {
                                    str = w;
                                }
                                list.Add(str);
                            }
                        }
                        fixed_dir = string.Join(" ", list).Replace("# ", "#");
                    }
                    return fixed_dir;
                }
            }

            public string OriginalAddress { get { return dir; } }
        }
    }
}
