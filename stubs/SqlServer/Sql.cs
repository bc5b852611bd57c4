// Stand-in for SQL Server, for this project's runs and tests only: a T-SQL lexer, the split of a batch
// into statements, and the rewriting of the T-SQL subset this code sends into SQLite's dialect.
using System.Globalization;
using System.Text.RegularExpressions;

namespace SqlServerStub;

enum K { Word, Str, Num, Var, Sym, Ws }

readonly record struct Tok(K K, string S)
{
    /// <summary>The identifier without [brackets] or "quotes".</summary>
    public string Bare => K == K.Word && S.Length > 1 && (S[0] == '[' || S[0] == '"') ? S[1..^1] : S;
    public string Up => Bare.ToUpperInvariant();
    public bool Is(string word) => K == K.Word && string.Equals(Bare, word, StringComparison.OrdinalIgnoreCase);
    public bool IsSym(string sym) => K == K.Sym && S == sym;
    public string StrValue => S[1..^1].Replace("''", "'");
    public static Tok Word(string s) => new(K.Word, s);
    public static Tok Str(string value) => new(K.Str, "'" + value.Replace("'", "''") + "'");
    public static readonly Tok Space = new(K.Ws, " ");
}

static class Sql
{
    public static List<Tok> Lex(string s)
    {
        var t = new List<Tok>();
        int i = 0, n = s.Length;
        char At(int k) => k < n ? s[k] : '\0';
        static bool IdChar(char c) => char.IsLetterOrDigit(c) || c == '_' || c == '$' || c == '#' || c == '@';
        while (i < n)
        {
            char c = s[i];
            int st = i;
            if (char.IsWhiteSpace(c)) { while (i < n && char.IsWhiteSpace(s[i])) i++; t.Add(new(K.Ws, s[st..i])); }
            else if (c == '-' && At(i + 1) == '-') { while (i < n && s[i] != '\n') i++; t.Add(Tok.Space); }
            else if (c == '/' && At(i + 1) == '*')
            {
                int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal);
                i = e < 0 ? n : e + 2;
                t.Add(Tok.Space);
            }
            else if (c == '\'' || ((c == 'N' || c == 'n') && At(i + 1) == '\''))
            {
                if (c != '\'') st = ++i;
                i++;
                while (i < n) { if (s[i] == '\'') { if (At(i + 1) == '\'') i += 2; else { i++; break; } } else i++; }
                t.Add(new(K.Str, s[st..i]));
            }
            else if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"';
                i++;
                while (i < n && s[i] != close) i++;
                i = Math.Min(i + 1, n);
                t.Add(new(K.Word, s[st..i]));
            }
            else if (char.IsDigit(c) || (c == '.' && char.IsDigit(At(i + 1))))
            {
                if (c == '0' && (At(i + 1) == 'x' || At(i + 1) == 'X')) { i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++; }
                else
                {
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    if ((At(i) == 'e' || At(i) == 'E') && (char.IsDigit(At(i + 1)) || ((At(i + 1) == '-' || At(i + 1) == '+') && char.IsDigit(At(i + 2)))))
                    { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                }
                t.Add(new(K.Num, s[st..i]));
            }
            else if (c == '@') { i++; while (i < n && IdChar(s[i])) i++; t.Add(new(K.Var, s[st..i])); }
            else if (char.IsLetter(c) || c == '_' || c == '#') { while (i < n && IdChar(s[i])) i++; t.Add(new(K.Word, s[st..i])); }
            else
            {
                string two = s.Substring(i, Math.Min(2, n - i));
                i += two is "<=" or ">=" or "<>" or "!=" or "!<" or "!>" or "||" or "+=" or "-=" ? 2 : 1;
                t.Add(new(K.Sym, s[st..i]));
            }
        }
        return t;
    }

    public static string Emit(IEnumerable<Tok> t) => string.Concat(t.Select(x => x.S));

    public static int NextSig(List<Tok> t, int i) { i++; while (i < t.Count && t[i].K == K.Ws) i++; return i; }
    public static int PrevSig(List<Tok> t, int i) { i--; while (i >= 0 && t[i].K == K.Ws) i--; return i; }
    public static Tok SigAt(List<Tok> t, int i) => i >= 0 && i < t.Count ? t[i] : Tok.Space;

    /// <summary>Index of the ')' matching the '(' at open (or t.Count).</summary>
    public static int Close(List<Tok> t, int open)
    {
        for (int d = 0, i = open; i < t.Count; i++)
        {
            if (t[i].IsSym("(")) d++;
            else if (t[i].IsSym(")") && --d == 0) return i;
        }
        return t.Count;
    }

    /// <summary>Splits tokens by commas at parenthesis depth 0.</summary>
    public static List<List<Tok>> SplitCommas(List<Tok> t)
    {
        var parts = new List<List<Tok>> { new() };
        int d = 0;
        foreach (var x in t)
        {
            if (x.IsSym("(")) d++;
            if (x.IsSym(")")) d--;
            if (d == 0 && x.IsSym(",")) { parts.Add(new()); continue; }
            parts[^1].Add(x);
        }
        return parts;
    }

    public static List<Tok> Trim(List<Tok> t)
    {
        int a = 0, b = t.Count;
        while (a < b && t[a].K == K.Ws) a++;
        while (b > a && t[b - 1].K == K.Ws) b--;
        return t.GetRange(a, b - a);
    }

    // ---- batches and statements ----

    static readonly Regex Go = new(@"^\s*GO\s*(\d+\s*)?$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
    /// <summary>
    /// The count after GO is split off and then filtered out as a lone number, so GO 3 runs the
    /// batch once, unlike the SQL Server tools, which run the batch that many times.
    /// </summary>
    public static IEnumerable<string> GoBatches(string script) => Go.Split(script).Where(b => !string.IsNullOrWhiteSpace(b) && !Regex.IsMatch(b, @"^\d+\s*$"));

    static readonly HashSet<string> Always = new(StringComparer.OrdinalIgnoreCase)
    { "CREATE", "ALTER", "DROP", "DECLARE", "EXEC", "EXECUTE", "PRINT", "TRUNCATE", "USE", "RETURN",
      "BEGIN", "COMMIT", "ROLLBACK", "IF", "ELSE", "WHILE", "INSERT", "DELETE", "UPDATE", "SET", "SELECT", "END" };

    /// <summary>Splits one batch into statements: at ';' and where a statement keyword starts a new one.</summary>
    public static List<List<Tok>> Statements(List<Tok> t)
    {
        var all = new List<List<Tok>>();
        var cur = new List<Tok>();
        int depth = 0, cases = 0;
        string first = null, prev = null;
        bool sawSet = false, sawSelect = false;
        void Flush() { var x = Trim(cur); if (x.Count > 0) all.Add(x); cur = new(); first = prev = null; sawSet = sawSelect = false; cases = 0; }

        // CREATE PROCEDURE / VIEW / FUNCTION / TRIGGER take the whole batch.
        var sig = t.Where(x => x.K != K.Ws).Take(4).Select(x => x.Up).ToList();
        int k = sig.Count > 2 && sig[1] == "OR" ? 3 : 1;
        if (sig.Count > k && (sig[0] == "CREATE" || sig[0] == "ALTER") && sig[k] is "PROC" or "PROCEDURE" or "VIEW" or "FUNCTION" or "TRIGGER")
            return new() { Trim(t) };

        foreach (var x in t)
        {
            if (x.IsSym(";") && depth == 0) { Flush(); continue; }
            if (x.IsSym("(")) depth++;
            if (x.IsSym(")")) depth--;
            if (x.K == K.Word && depth == 0)
            {
                string u = x.Up;
                if (u == "CASE") cases++;
                bool split = first != null && Always.Contains(u) && u switch
                {
                    "END" => cases-- == 0,
                    "ELSE" => cases == 0,
                    "INSERT" or "DELETE" => prev != "ON",
                    "UPDATE" => prev != "ON" && prev != "FOR",
                    "SET" => !(first == "UPDATE" && !sawSet) && prev != "UPDATE" && prev != "DELETE",
                    "SELECT" => !(first == "INSERT" && !sawSelect) && prev is not ("UNION" or "ALL" or "EXCEPT" or "INTERSECT") && first != "WITH",
                    "DROP" or "ALTER" => first != "ALTER",
                    _ => true,
                };
                if (u == "END" && cases < 0) cases = 0;
                if (split) Flush();
                if (first == null) first = u;
                if (u == "SET") sawSet = true;
                if (u == "SELECT") sawSelect = true;
                prev = u;
            }
            else if (x.K != K.Ws) prev = x.K == K.Word ? x.Up : x.S;
            if (first == null && x.K != K.Ws) first = x.K == K.Word ? x.Up : x.S;
            cur.Add(x);
        }
        Flush();
        return all;
    }

    // ---- dates ----

    static readonly Regex DateRx = new(@"^(\d{4})(-?)(\d{2})\2(\d{2})(?:[ T](\d{1,2}):(\d{2})(?::(\d{2})(?:\.(\d{1,7}))?)?)?$");

    /// <summary>A date text in 'yyyyMMdd[ HH:mm:ss]' or 'yyyy-MM-dd[ HH:mm:ss[.fff]]' form, normalised to
    /// 'yyyy-MM-dd HH:mm:ss.fff'; null if it is no such date.</summary>
    public static string NormDate(string s)
    {
        var m = DateRx.Match(s.Trim());
        if (!m.Success) return null;
        int G(int g) => m.Groups[g].Success ? int.Parse(m.Groups[g].Value) : 0;
        try
        {
            var frac = m.Groups[8].Success ? m.Groups[8].Value.PadRight(7, '0') : "0";
            var dt = new DateTime(G(1), G(3), G(4), G(5), G(6), G(7)).AddTicks(long.Parse(frac));
            return dt.Year < 1753 ? null : Engine.DateText(dt);
        }
        catch (ArgumentException) { return null; }
    }

    // ---- rewriting ----

    static readonly HashSet<string> TableHints = new(StringComparer.OrdinalIgnoreCase)
    { "NOLOCK", "READUNCOMMITTED", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "TABLOCK", "TABLOCKX", "PAGLOCK", "XLOCK", "NOWAIT", "READCOMMITTED", "SERIALIZABLE", "REPEATABLEREAD", "INDEX" };

    /// <summary>
    /// LEN becomes SQLite length, which counts trailing blanks that SQL Server's LEN leaves out.
    /// DATALENGTH also becomes length, which counts the characters of a text rather than the bytes
    /// SQL Server gives (two per nvarchar character).
    /// </summary>
    static readonly Dictionary<string, string> Renames = new(StringComparer.OrdinalIgnoreCase)
    { ["ISNULL"] = "IFNULL", ["LEN"] = "LENGTH", ["SUBSTRING"] = "SUBSTR", ["COUNT_BIG"] = "COUNT", ["DATALENGTH"] = "LENGTH" };

    static bool IsDateType(string type) => Regex.IsMatch(type, "DATE|TIME", RegexOptions.IgnoreCase);

    /// <summary>Rewrites one T-SQL statement's tokens for SQLite.</summary>
    public static List<Tok> Rewrite(List<Tok> input)
    {
        var t = new List<Tok>(input);
        string first = t.Count > 0 ? t[0].Up : "";
        bool ddl = first is "CREATE" or "ALTER";
        PrePass(t, first);
        var o = new List<Tok>(t.Count + 8);
        var limitAt = new Dictionary<int, string>();
        for (int i = 0; i < t.Count; i++)
        {
            if (limitAt.TryGetValue(i, out var lim)) o.Add(new(K.Ws, lim));
            var x = t[i];
            int n = NextSig(t, i);
            switch (x.K)
            {
                case K.Var:
                    o.Add(new(K.Var, x.S.StartsWith("@@") ? "@__" + x.S[2..] : x.S));
                    continue;
                case K.Sym:
                    if (x.S == "+" && (SigAt(t, n).K == K.Str || o.Count > 0 && SigAt(o, PrevSig(o, o.Count)).K == K.Str))
                        o.Add(new(K.Sym, "||"));
                    else o.Add(x);
                    continue;
                case K.Word:
                    break;
                default:
                    o.Add(x);
                    continue;
            }
            string u = x.Up;
            var next = SigAt(t, n);
            if ((u == "DBO" && next.IsSym(".")) || u is "CLUSTERED" or "NONCLUSTERED")
            {
                if (u == "DBO") i = n;
                continue;
            }
            if ((u is "SYS" or "INFORMATION_SCHEMA") && next.IsSym(".") && SigAt(t, NextSig(t, n)).K == K.Word)
            {
                int w = NextSig(t, n);
                o.Add(Tok.Word((u == "SYS" ? "__sys_" : "__is_") + t[w].Bare.ToLowerInvariant()));
                i = w;
                continue;
            }
            if (u == "WITH" && next.IsSym("(") && (ddl || TableHints.Contains(SigAt(t, NextSig(t, n)).Bare)))
            {
                i = Close(t, n);
                continue;
            }
            // Any named collation, case-sensitive ones included, is replaced by SQLCI, which
            // ignores case and trailing blanks, unlike SQL Server, which compares by the collation
            // named.
            if (u == "COLLATE" && next.K == K.Word && !next.Is("SQLDATE")) { o.Add(x); o.Add(Tok.Space); o.Add(Tok.Word("SQLCI")); i = n; continue; }
            if (u == "NEXT" && next.Is("VALUE") && SigAt(t, NextSig(t, n)).Is("FOR"))
            {
                int seq = NextSig(t, NextSig(t, n));
                if (SigAt(t, seq).Is("dbo") && SigAt(t, NextSig(t, seq)).IsSym(".")) seq = NextSig(t, NextSig(t, seq));
                o.Add(Tok.Word("__nextval")); o.Add(new(K.Sym, "(")); o.Add(Tok.Str(SigAt(t, seq).Bare)); o.Add(new(K.Sym, ")"));
                i = seq;
                continue;
            }
            if (u == "TOP" && (SigAt(o, PrevSig(o, o.Count)).Is("SELECT") || SigAt(o, PrevSig(o, o.Count)).Is("DISTINCT")))
            {
                int end = n;
                string count = SigAt(t, n).S;
                if (SigAt(t, n).IsSym("(")) { end = Close(t, n); count = Emit(t.GetRange(n + 1, end - n - 1)); }
                // PERCENT is skipped, so TOP 10 PERCENT gives at most 10 rows, unlike SQL Server,
                // which gives that percentage of the rows.
                if (SigAt(t, NextSig(t, end)).Is("PERCENT")) end = NextSig(t, end);
                // LIMIT goes where this SELECT ends: its closing parenthesis, a UNION, or the statement end.
                int at = end + 1;
                for (int d = 0; at < t.Count; at++)
                {
                    if (t[at].IsSym("(")) d++;
                    else if (t[at].IsSym(")") && d-- == 0) break;
                    else if (d == 0 && (t[at].Is("UNION") || t[at].Is("EXCEPT") || t[at].Is("INTERSECT"))) break;
                }
                string limit = " LIMIT " + count + " ";
                if (at < t.Count && t[at].K == K.Word)
                {   // SQLite takes no LIMIT before a UNION: make this branch a subquery
                    int sel = PrevSig(o, o.Count);
                    if (o[sel].Is("DISTINCT")) sel = PrevSig(o, sel);
                    o.Insert(sel, new(K.Ws, "SELECT * FROM ("));
                    limit += ") ";
                }
                limitAt[at] = (limitAt.TryGetValue(at, out var prevLim) ? prevLim : "") + limit;
                i = end;
                continue;
            }
            if (u == "OFFSET" && SigAt(t, NextSig(t, n)).Bare.ToUpperInvariant() is "ROWS" or "ROW")
            {
                int rows = NextSig(t, n), fetch = NextSig(t, rows), nx = NextSig(t, fetch), cnt = NextSig(t, nx), rw = NextSig(t, cnt), only = NextSig(t, rw);
                if (SigAt(t, fetch).Is("FETCH") && SigAt(t, only).Is("ONLY"))
                {
                    o.Add(new(K.Ws, $" LIMIT {t[cnt].S} OFFSET {next.S} "));
                    i = only;
                    continue;
                }
            }
            o.Add(next.IsSym("(") && Renames.TryGetValue(u, out var to) ? Tok.Word(to) : x);
        }
        if (limitAt.TryGetValue(t.Count, out var last)) o.Add(new(K.Ws, last));
        return o;
    }

    /// <summary>Structural rewrites done in place before the token pass: CAST/CONVERT types, table-qualified
    /// columns in UPDATE SET and INSERT column lists, and CREATE TABLE/INDEX details.</summary>
    static void PrePass(List<Tok> t, string first)
    {
        for (int i = 0; i < t.Count; i++)
        {
            if (!(t[i].Is("CAST") || t[i].Is("CONVERT") || t[i].Is("TRY_CAST") || t[i].Is("TRY_CONVERT"))) continue;
            int open = NextSig(t, i);
            if (!SigAt(t, open).IsSym("(")) continue;
            int close = Close(t, open);
            if (close >= t.Count) continue;
            List<Tok> expr, type;
            if (t[i].Up.EndsWith("CAST"))
            {
                int d = 0, asAt = -1;
                for (int k = open + 1; k < close && asAt < 0; k++)
                {
                    if (t[k].IsSym("(")) d++;
                    else if (t[k].IsSym(")")) d--;
                    else if (d == 0 && t[k].Is("AS")) asAt = k;
                }
                if (asAt < 0) continue;
                expr = t.GetRange(open + 1, asAt - open - 1);
                type = t.GetRange(asAt + 1, close - asAt - 1);
            }
            else
            {
                var parts = SplitCommas(t.GetRange(open + 1, close - open - 1));
                if (parts.Count < 2) continue;
                type = parts[0]; expr = parts[1];
            }
            string tn = Emit(type).Trim();
            var repl = new List<Tok>();
            if (IsDateType(tn)) { repl.Add(Tok.Word("__dt")); repl.Add(new(K.Sym, "(")); repl.AddRange(expr); repl.Add(new(K.Sym, ")")); }
            else
            {
                // A SQLite CAST never fails: CAST('abc' AS INTEGER) gives 0. SQL Server raises a
                // conversion error for CAST and CONVERT and gives NULL for TRY_CAST and
                // TRY_CONVERT. Here a cast to bit keeps 5 rather than 1, a cast to decimal or
                // money becomes an inexact REAL, and a cast to varchar(n) is not cut to n
                // characters.
                string aff = Regex.IsMatch(tn, "INT|BIT", RegexOptions.IgnoreCase) ? "INTEGER"
                    : Regex.IsMatch(tn, "FLOAT|REAL|DEC|NUM|MONEY", RegexOptions.IgnoreCase) ? "REAL" : "TEXT";
                repl.Add(Tok.Word("CAST")); repl.Add(new(K.Sym, "(")); repl.AddRange(expr);
                repl.Add(new(K.Ws, " AS " + aff)); repl.Add(new(K.Sym, ")"));
            }
            t.RemoveRange(i, close - i + 1);
            t.InsertRange(i, repl);
        }

        if (first == "UPDATE")
        {   // UPDATE T SET T.a = ... : SQLite wants bare column names on the left of SET
            int target = NextSig(t, 0);
            if (SigAt(t, target).Is("TOP")) return;
            string name = SigAt(t, target).Bare;
            int depth = 0;
            bool inSet = false;
            for (int i = 0; i < t.Count; i++)
            {
                if (t[i].IsSym("(")) depth++;
                if (t[i].IsSym(")")) depth--;
                if (depth != 0) continue;
                if (t[i].Is("SET")) inSet = true;
                else if (t[i].Is("WHERE") || t[i].Is("FROM")) inSet = false;
                else if (inSet && t[i].K == K.Word && SigAt(t, i + 1).IsSym(".") && string.Equals(t[i].Bare, name, StringComparison.OrdinalIgnoreCase)
                         && (SigAt(t, PrevSig(t, i)).Is("SET") || SigAt(t, PrevSig(t, i)).IsSym(",")))
                    t.RemoveRange(i, 2);
            }
        }
        else if (first == "INSERT")
        {   // INSERT INTO T (T.a, T.b) ...: strip the qualifiers inside the column list
            int k = NextSig(t, 0);
            if (SigAt(t, k).Is("INTO")) k = NextSig(t, k);
            k = NextSig(t, k);
            while (SigAt(t, k).IsSym(".")) k = NextSig(t, NextSig(t, k));
            if (!SigAt(t, k).IsSym("(")) return;
            for (int i = k + 1; i < Close(t, k); i++)
                if (t[i].K == K.Word && SigAt(t, i + 1).IsSym(".") && SigAt(t, i + 2).K == K.Word) t.RemoveRange(i, 2);
        }
        else if (first == "CREATE" && t.Count > 2 && SigAt(t, NextSig(t, 0)).Is("TABLE"))
        {
            int open = t.FindIndex(x => x.IsSym("("));
            if (open < 0) return;
            int close = Close(t, open);
            if (close < t.Count) t.RemoveRange(close + 1, t.Count - close - 1); // ON [PRIMARY], TEXTIMAGE_ON ...
            var defs = SplitCommas(t.GetRange(open + 1, close - open - 1));
            var body = new List<Tok>();
            foreach (var raw in defs)
            {
                var def = Trim(raw);
                int onAt = def.FindIndex(x => x.Is("ON"));  // CONSTRAINT ... WITH (...) ON [PRIMARY]
                if (onAt > 0 && SigAt(def, NextSig(def, onAt)).Is("PRIMARY") && !SigAt(def, NextSig(def, NextSig(def, onAt))).Is("KEY"))
                    def.RemoveRange(onAt, NextSig(def, onAt) - onAt + 1);
                if (body.Count > 0) body.Add(new(K.Sym, ","));
                body.Add(Tok.Space);
                if (def.Count < 3 || def[0].Up is "CONSTRAINT" or "PRIMARY" or "UNIQUE" or "FOREIGN" or "CHECK" or "INDEX") { body.AddRange(def); continue; }
                int ty = NextSig(def, 0);
                string tn = def[ty].Bare;
                def[ty] = Tok.Word(tn);
                int end = ty;
                if (SigAt(def, NextSig(def, ty)).IsSym("("))
                {
                    end = Close(def, NextSig(def, ty));
                    for (int k = ty; k < end; k++) if (def[k].Is("MAX")) def[k] = new(K.Num, "-1");
                }
                int ident = def.FindIndex(x => x.Is("IDENTITY"));
                if (ident > 0)
                {
                    int stop = SigAt(def, NextSig(def, ident)).IsSym("(") ? Close(def, NextSig(def, ident)) : ident;
                    // IDENTITY and its (seed, increment) are removed, so the column does not start
                    // at the seed or step by the increment as it would in SQL Server.
                    def.RemoveRange(ident, stop - ident + 1);
                }
                // Strings compare like SQL Server (case and trailing blanks ignored). Dates are kept as text
                // ("datetime text" has TEXT affinity) in whatever format was written, and compare as dates.
                bool text = Regex.IsMatch(tn, "CHAR|TEXT", RegexOptions.IgnoreCase), date = IsDateType(tn) && !tn.Equals("time", StringComparison.OrdinalIgnoreCase);
                if (date) def[ty] = Tok.Word(tn + " text");
                body.AddRange(def.Take(end + 1));
                if ((text || date) && !def.Any(x => x.Is("COLLATE"))) body.Add(new(K.Ws, date ? " COLLATE SQLDATE" : " COLLATE SQLCI"));
                // A datetime before 1753 is out of SQL Server's range: refused on write.
                string c = def.First(x => x.K != K.Ws).S;
                if (date) body.Add(new(K.Ws, $" CONSTRAINT dt_{c} CHECK ({c} IS NULL OR __dt({c}) IS NOT NULL)"));
                // A string longer than its char(n), varchar(n) or nvarchar(n) column is refused on write (trailing blanks aside).
                if (text && end > ty && int.TryParse(SigAt(def, NextSig(def, NextSig(def, ty))).S, out int len) && len > 0)
                    body.Add(new(K.Ws, $" CONSTRAINT len_{c} CHECK ({c} IS NULL OR length(rtrim({c})) <= {len})"));
                body.AddRange(def.Skip(end + 1));
            }
            t.RemoveRange(open + 1, close - open - 1);
            t.InsertRange(open + 1, body);
        }
        else if (first == "CREATE" && t.Any(x => x.Is("INDEX")))
        {
            int on = t.FindIndex(x => x.Is("ON"));
            int open = on < 0 ? -1 : t.FindIndex(on, x => x.IsSym("("));
            if (open > 0 && Close(t, open) < t.Count) t.RemoveRange(Close(t, open) + 1, t.Count - Close(t, open) - 1);
        }
    }

    // ---- result column types from the select list ----

    public sealed record Item(List<Tok> Expr, bool Named);

    /// <summary>The items of a SELECT's list (null when it has a '*', so items do not map to columns).</summary>
    public static List<Item> SelectItems(List<Tok> t)
    {
        int i = NextSig(t, 0);
        while (SigAt(t, i).Is("DISTINCT") || SigAt(t, i).Is("ALL")) i = NextSig(t, i);
        if (SigAt(t, i).Is("TOP"))
        {
            i = NextSig(t, i);
            if (SigAt(t, i).IsSym("(")) i = Close(t, i);
            i = NextSig(t, i);
            if (SigAt(t, i).Is("PERCENT")) i = NextSig(t, i);
        }
        int end = i;
        for (int d = 0; end < t.Count; end++)
        {
            if (t[end].IsSym("(")) d++;
            else if (t[end].IsSym(")")) d--;
            else if (d == 0 && t[end].K == K.Word && t[end].Up is "FROM" or "INTO" or "WHERE" or "ORDER" or "GROUP" or "UNION" or "HAVING" or "EXCEPT" or "INTERSECT") break;
        }
        if (i >= end) return null;
        var items = new List<Item>();
        foreach (var part in SplitCommas(t.GetRange(i, end - i)))
        {
            var s = part.Where(x => x.K != K.Ws).ToList();
            if (s.Count == 0 || s[^1].IsSym("*")) return null;
            bool named = false;
            if (s.Count > 2 && s[^2].Is("AS")) { s.RemoveRange(s.Count - 2, 2); named = true; }
            else if (s.Count > 1 && s[^1].K is K.Word or K.Str && !s[^1].Is("END") && !s[^2].IsSym(".")
                     && (s[^2].K != K.Sym || s[^2].IsSym(")"))) { s.RemoveAt(s.Count - 1); named = true; }
            else if (s.Count > 2 && s[0].K == K.Word && s[1].IsSym("=")) { s.RemoveRange(0, 2); named = true; }
            bool colRef = s.All(x => x.K == K.Word || x.IsSym(".")) && s[0].K == K.Word;
            items.Add(new Item(s, named || colRef));
        }
        return items;
    }
}
