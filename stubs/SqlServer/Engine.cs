// Stand-in for SQL Server, for this project's runs and tests only: one SQLite file per catalog, the
// execution of T-SQL batches, procedures and sequences over it, and SQL Server typing of the results.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStub;

sealed class Var
{
    public object Value; // long, double, string, byte[] or null: what SQLite binds
    public string Type;
}

/// <summary>A catalog: its SQLite connection (used under this object's lock) and its column types.</summary>
sealed class Catalog
{
    public readonly string Name;
    readonly SqliteConnection conn;
    readonly sqlite3 db;
    Dictionary<string, Dictionary<string, string>> columns = new(StringComparer.OrdinalIgnoreCase);

    public Catalog(string name, string file, List<string> scripts)
    {
        Name = name;
        bool fresh = !File.Exists(file);
        conn = new SqliteConnection($"Data Source={file};Pooling=False");
        conn.Open();
        db = conn.Handle;
        Functions();
        X("PRAGMA synchronous=OFF");
        if (fresh)
        {
            try
            {
                string cat = name.Replace("'", "''");
                X("BEGIN");
                X(@"CREATE TABLE __sys_sequences(name varchar(128) COLLATE SQLCI PRIMARY KEY, current_value int, start_value int, increment int, used int, type varchar(30))");
                X(@"CREATE TABLE __sys_tables(name varchar(128) COLLATE SQLCI PRIMARY KEY, create_date datetime, modify_date datetime, type char(2) DEFAULT 'U', type_desc varchar(60) DEFAULT 'USER_TABLE')");
                X(@"CREATE TABLE __sys_procs(name varchar(128) COLLATE SQLCI PRIMARY KEY, params text, body text, create_date datetime, modify_date datetime)");
                X(@"CREATE VIEW __sys_objects AS SELECT name, rowid AS object_id, type, type_desc, create_date, modify_date FROM __sys_tables
                    UNION ALL SELECT name, rowid + 1000000, 'P', 'SQL_STORED_PROCEDURE', create_date, modify_date FROM __sys_procs");
                X(@"CREATE VIEW __sys_procedures AS SELECT * FROM __sys_objects WHERE type = 'P'");
                X($@"CREATE VIEW __is_tables AS SELECT '{cat}' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, name AS TABLE_NAME, 'BASE TABLE' AS TABLE_TYPE FROM __sys_tables");
                X($@"CREATE VIEW __is_columns AS SELECT '{cat}' AS TABLE_CATALOG, 'dbo' AS TABLE_SCHEMA, t.name AS TABLE_NAME, c.name AS COLUMN_NAME,
                    c.cid + 1 AS ORDINAL_POSITION, c.dflt_value AS COLUMN_DEFAULT, CASE WHEN c.""notnull"" THEN 'NO' ELSE 'YES' END AS IS_NULLABLE,
                    replace(lower(CASE WHEN instr(c.type, '(') > 0 THEN substr(c.type, 1, instr(c.type, '(') - 1) ELSE c.type END), ' text', '') AS DATA_TYPE,
                    CASE WHEN c.type LIKE '%char%' OR (c.type LIKE '%text%' AND c.type NOT LIKE '%date%') OR c.type LIKE '%binary%' THEN
                      CASE WHEN instr(c.type, '(') > 0 THEN CAST(substr(c.type, instr(c.type, '(') + 1) AS INTEGER) WHEN c.type LIKE '%text%' THEN 2147483647 ELSE 1 END END AS CHARACTER_MAXIMUM_LENGTH,
                    NULL AS CHARACTER_OCTET_LENGTH, NULL AS NUMERIC_PRECISION, NULL AS NUMERIC_PRECISION_RADIX, NULL AS NUMERIC_SCALE, NULL AS DATETIME_PRECISION,
                    NULL AS CHARACTER_SET_CATALOG, NULL AS CHARACTER_SET_SCHEMA, NULL AS CHARACTER_SET_NAME, NULL AS COLLATION_CATALOG
                    FROM __sys_tables t JOIN pragma_table_info(t.name) c");
                foreach (var script in scripts)
                {
                    try { new Exec(this, null, new List<Output>()).Batch(File.ReadAllText(script)); }
                    catch (SqlError e) { throw new SqlError(e.Number, e.Class, $"{script}: {e.Message}"); }
                }
                X("COMMIT");
            }
            catch
            {
                conn.Dispose();
                File.Delete(file);
                throw;
            }
        }
        RefreshMeta();
        Console.WriteLine($"catalog {name}: {file}" + (fresh ? " created from " + string.Join(", ", scripts) : ""));
    }

    // ---- SQLite helpers ----

    public sqlite3 Db => db;

    /// <summary>Runs internal SQL with ?-parameters; returns the rows.</summary>
    public List<object[]> X(string sql, params object[] args)
    {
        if (raw.sqlite3_prepare_v2(db, sql, out sqlite3_stmt st, out _) != raw.SQLITE_OK) throw Error();
        using (st)
        {
            for (int i = 0; i < args.Length; i++) Bind(st, i + 1, args[i]);
            return Step(st);
        }
    }

    public List<object[]> Step(sqlite3_stmt st)
    {
        var rows = new List<object[]>();
        int n = raw.sqlite3_column_count(st), rc;
        while ((rc = raw.sqlite3_step(st)) == raw.SQLITE_ROW)
        {
            var row = new object[n];
            for (int i = 0; i < n; i++)
                row[i] = raw.sqlite3_column_type(st, i) switch
                {
                    raw.SQLITE_INTEGER => raw.sqlite3_column_int64(st, i),
                    raw.SQLITE_FLOAT => raw.sqlite3_column_double(st, i),
                    raw.SQLITE_TEXT => raw.sqlite3_column_text(st, i).utf8_to_string(),
                    raw.SQLITE_BLOB => raw.sqlite3_column_blob(st, i).ToArray(),
                    _ => null,
                };
            rows.Add(row);
        }
        if (rc != raw.SQLITE_DONE) throw Error();
        return rows;
    }

    public static void Bind(sqlite3_stmt st, int i, object v)
    {
        switch (v)
        {
            case null: raw.sqlite3_bind_null(st, i); break;
            case long l: raw.sqlite3_bind_int64(st, i, l); break;
            case int n: raw.sqlite3_bind_int64(st, i, n); break;
            case bool b: raw.sqlite3_bind_int64(st, i, b ? 1 : 0); break;
            case double d: raw.sqlite3_bind_double(st, i, d); break;
            case byte[] b: raw.sqlite3_bind_blob(st, i, b); break;
            default: raw.sqlite3_bind_text(st, i, v.ToString()); break;
        }
    }

    /// <summary>The last SQLite error as the SQL Server error the code expects.</summary>
    public SqlError Error()
    {
        int ext = raw.sqlite3_extended_errcode(db);
        string msg = raw.sqlite3_errmsg(db).utf8_to_string();
        var m = Regex.Match(msg, @"failed: (\w+)\.(\w+)");
        string table = m.Success ? m.Groups[1].Value : "?", column = m.Success ? m.Groups[2].Value : "?";
        // Constraint names in these messages are made from the table name as PK_table, not read
        // from the schema as in SQL Server's messages, and SQLite errors with no match here become
        // error 50000.
        return ext switch
        {
            1555 => new SqlError(2627, 14, $"Violation of PRIMARY KEY constraint 'PK_{table}'. Cannot insert duplicate key in object 'dbo.{table}'."),
            2067 => new SqlError(2601, 14, $"Cannot insert duplicate key row in object 'dbo.{table}' with unique index ({msg})."),
            1299 => new SqlError(515, 16, $"Cannot insert the value NULL into column '{column}', table '{Name}.dbo.{table}'; column does not allow nulls."),
            275 when msg.Contains(": len_") => new SqlError(8152, 16, "String or binary data would be truncated."),
            275 when msg.Contains("dt_") => new SqlError(242, 16, "The conversion of a varchar data type to a datetime data type resulted in an out-of-range value."),
            787 => new SqlError(547, 16, "The statement conflicted with a FOREIGN KEY constraint: " + msg),
            _ when msg.StartsWith("no such table: ") => new SqlError(208, 16, $"Invalid object name '{msg[15..]}'."),
            _ when msg.StartsWith("no such column: ") => new SqlError(207, 16, $"Invalid column name '{msg[16..]}'."),
            _ when msg.StartsWith("Invalid object name") => new SqlError(208, 16, msg),
            _ when msg.Contains("syntax error") => new SqlError(102, 16, "Incorrect syntax: " + msg),
            _ => new SqlError(50000, 16, msg),
        };
    }

    // ---- catalog of declared types ----

    /// <summary>Keeps sys.tables in step with the SQLite schema and reloads the declared column types.</summary>
    public void RefreshMeta()
    {
        const string user = "type = 'table' AND name NOT LIKE '\\_\\_%' ESCAPE '\\' AND name NOT LIKE 'sqlite%'";
        X($"INSERT INTO __sys_tables(name, create_date, modify_date) SELECT name, getdate(), getdate() FROM sqlite_master WHERE {user} AND name NOT IN (SELECT name FROM __sys_tables)");
        X($"DELETE FROM __sys_tables WHERE name NOT IN (SELECT name FROM sqlite_master WHERE {user})");
        var cols = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
        foreach (var r in X("SELECT m.name, c.name, c.type FROM sqlite_master m JOIN pragma_table_info(m.name) c WHERE m.type IN ('table', 'view')"))
        {
            string t = (string)r[0], c = (string)r[1], type = (string)r[2] ?? "";
            if (!cols.TryGetValue(t, out var d)) cols[t] = d = new(StringComparer.OrdinalIgnoreCase);
            d[c] = type;
        }
        columns = cols;
    }

    public string ColumnType(string table, string column)
    {
        if (table != null && columns.TryGetValue(table, out var t) && t.TryGetValue(column, out var type)) return type;
        foreach (var kv in columns)
            if (!kv.Key.StartsWith("__") && kv.Value.TryGetValue(column, out type)) return type;
        return null;
    }

    // ---- functions SQLite lacks ----

    void Functions()
    {
        conn.CreateCollation("SQLCI", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
        conn.CreateCollation("SQLDATE", (a, b) => string.CompareOrdinal(DateKey(a), DateKey(b)));
        static string DateKey(string s) => s.Length == 23 && s[4] == '-' && s[10] == ' ' ? s : Sql.NormDate(s) ?? s;
        conn.CreateFunction("getdate", () => Engine.DateText(DateTime.Now), false);
        conn.CreateFunction("sysdatetime", () => Engine.DateText(DateTime.Now), false);
        conn.CreateFunction("getutcdate", () => Engine.DateText(DateTime.UtcNow), false);
        conn.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        conn.CreateFunction("__nextval", (string seq) => NextValue(seq), false);
        conn.CreateFunction("__dt", (object v) => v is string s && Engine.ParseDate(s) is DateTime d ? Engine.DateText(d) : null, true);
        conn.CreateFunction("left", (string s, long n) => s?[..(int)Math.Min(n, s.Length)], true);
        conn.CreateFunction("right", (string s, long n) => s?[^(int)Math.Min(n, s.Length)..], true);
        conn.CreateFunction("charindex", (object[] a) =>
            a[0] is null || a[1] is null ? (long?)null
            : (a[1].ToString() ?? "").IndexOf(a[0].ToString(), a.Length > 2 ? (int)Math.Max(0, Convert.ToInt64(a[2]) - 1) : 0, StringComparison.OrdinalIgnoreCase) + 1, true);
        conn.CreateFunction("year", (object d) => Date(d)?.Year, true);
        conn.CreateFunction("month", (object d) => Date(d)?.Month, true);
        conn.CreateFunction("day", (object d) => Date(d)?.Day, true);
        static DateTime? Date(object d) => d is string s ? Engine.ParseDate(s) : null;
    }

    /// <summary>NEXT VALUE FOR: like SQL Server, the first value is the start value itself.</summary>
    long NextValue(string seq)
    {
        var r = X("SELECT current_value, increment, used FROM __sys_sequences WHERE name = ?", seq);
        if (r.Count == 0) throw new SqlError(208, 16, $"Invalid object name '{seq}'.");
        long value = (long)r[0][2] != 0 ? (long)r[0][0] + (long)r[0][1] : (long)r[0][0];
        X("UPDATE __sys_sequences SET current_value = ?, used = 1 WHERE name = ?", value, seq);
        return value;
    }

    // ---- entry points (one request at a time per catalog) ----

    public void RunBatch(string sql, TdsSession session, List<Output> outs)
    {
        lock (this) new Exec(this, session, outs).Batch(sql);
    }

    public void RunRpc(string proc, List<Arg> args, TdsSession session, List<Output> outs)
    {
        lock (this) new Exec(this, session, outs).Call(proc, args);
    }
}

/// <summary>Runs the statements of one batch, procedure body or sp_executesql text, with its variables.</summary>
sealed class Exec
{
    readonly Catalog c;
    readonly TdsSession session;
    readonly List<Output> outs;
    readonly Dictionary<string, Var> vars = new(StringComparer.OrdinalIgnoreCase);
    bool noCount, fmtOnly;

    public Exec(Catalog c, TdsSession session, List<Output> outs)
    {
        this.c = c; this.session = session; this.outs = outs;
        void G(string n, object v, string t) => vars["__" + n] = new Var { Value = v, Type = t };
        G("SPID", (long)(session?.Spid ?? 0), "smallint"); // as in SQL Server
        // These globals hold fixed values. @@TRANCOUNT and @@ERROR stay 0 because nothing in this
        // class changes them, unlike SQL Server, which tracks open transactions and the last
        // statement's error.
        G("VERSION", "Microsoft SQL Server 2014 - 12.0.4100.1 (X64) (SQL Server stand-in over SQLite)", "nvarchar");
        G("SERVERNAME", "SQLSTUB", "nvarchar");
        G("SERVICENAME", "MSSQLSERVER", "nvarchar");
        G("MAX_CONNECTIONS", 32767L, "int");
        G("TEXTSIZE", 2147483647L, "int");
        G("ROWCOUNT", 0L, "int");
        G("TRANCOUNT", 0L, "int");
        G("ERROR", 0L, "int");
        G("IDENTITY", null, "numeric(38,0)");
        G("LANGUAGE", "us_english", "nvarchar");
    }

    public void Batch(string text)
    {
        // Variables declared before a GO stay set after it, since all parts share this object's
        // vars, whereas in SQL Server they end with their batch.
        foreach (var batch in Sql.GoBatches(text))
            foreach (var st in Sql.Statements(Sql.Lex(batch)))
                Statement(st);
    }

    void Statement(List<Tok> t)
    {
        string f = t[0].K == K.Word ? t[0].Up : t[0].S;
        int n1 = Sql.NextSig(t, 0);
        switch (f)
        {
            case "SET":
                if (Sql.SigAt(t, n1).K == K.Var)
                {
                    int eq = Sql.NextSig(t, n1);
                    if (!Sql.SigAt(t, eq).IsSym("=")) throw new SqlError(50000, 16, "Only SET @variable = expression is supported by the SQL Server stand-in");
                    Store(t[n1].S, Eval(t.GetRange(eq + 1, t.Count - eq - 1)));
                    return;
                }
                var opt = Sql.SigAt(t, n1).Up;
                bool on = Sql.SigAt(t, Sql.NextSig(t, n1)).Is("ON");
                if (opt == "NOCOUNT") noCount = on;
                if (opt == "FMTONLY") fmtOnly = on;
                return; // other options are accepted and ignored
            case "DECLARE":
                foreach (var part in Sql.SplitCommas(t.GetRange(n1, t.Count - n1)))
                {
                    var d = Sql.Trim(part);
                    if (d.Count == 0 || d[0].K != K.Var) throw new SqlError(102, 16, "Incorrect syntax near DECLARE.");
                    int eq = d.FindIndex(x => x.IsSym("="));
                    var type = d.GetRange(1, (eq < 0 ? d.Count : eq) - 1).Where(x => x.K != K.Ws && !x.Is("AS")).ToList();
                    if (type.Count > 0 && type[0].Is("TABLE")) throw new SqlError(50000, 16, "Table variables are not supported by the SQL Server stand-in");
                    // Declaring a name twice replaces the variable here, where SQL Server raises
                    // an error for a duplicate declaration.
                    vars[d[0].S[1..]] = new Var { Type = Sql.Emit(type) };
                    if (eq > 0) Store(d[0].S, Eval(d.GetRange(eq + 1, d.Count - eq - 1)));
                }
                return;
            // BEGIN, COMMIT and ROLLBACK do nothing, so each statement takes effect at once and
            // ROLLBACK undoes nothing, unlike SQL Server. PRINT sends no message, and RETURN does
            // not stop the batch or procedure, so later statements still run.
            case "BEGIN" or "END" or "COMMIT" or "ROLLBACK" or "PRINT" or "USE" or "RETURN" or "GO" or "CHECKPOINT":
                return;
            case "IF" or "ELSE" or "WHILE" or "MERGE" or "WITH" or "TRY" or "RAISERROR" or "THROW":
                throw new SqlError(50000, 16, $"'{f}' statements are not supported by the SQL Server stand-in");
            case "EXEC" or "EXECUTE":
                ExecStatement(t, n1);
                return;
            case "TRUNCATE":
                // TRUNCATE TABLE runs as DELETE FROM and so reports a DELETE row count, which SQL
                // Server's TRUNCATE does not.
                t = Sql.Lex("DELETE FROM " + Sql.Emit(t.Skip(Sql.NextSig(t, n1))));
                f = "DELETE";
                break;
            case "CREATE" or "ALTER" or "DROP":
                if (Ddl(t)) return;
                break;
            case "SELECT":
                if (Sql.SigAt(t, n1).K == K.Var && Sql.SigAt(t, Sql.NextSig(t, n1)).IsSym("=")) { AssignSelect(t); return; }
                break;
        }
        if (fmtOnly && f != "SELECT") return;
        var (cols, rows, changes) = Query(t, f);
        if (cols != null)
        {
            foreach (var r in rows)
                for (int i = 0; i < cols.Length; i++) r[i] = Engine.Coerce(r[i], cols[i]);
            Engine.FitStrings(cols, rows);
            if (fmtOnly) rows.Clear();
            outs.Add(new Output { Cols = cols, Rows = rows, Cmd = 0xC1, Count = rows.Count, HasCount = !noCount });
            vars["__ROWCOUNT"].Value = (long)rows.Count;
            return;
        }
        byte cmd = f switch { "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
        outs.Add(new Output { Cmd = cmd, Count = changes, HasCount = cmd != 0 && !noCount });
        vars["__ROWCOUNT"].Value = cmd != 0 ? changes : 0L;
        // @@IDENTITY takes SQLite's last inserted rowid after every INSERT, so it holds a value
        // even for a table with no IDENTITY column, where SQL Server gives NULL.
        if (f == "INSERT") vars["__IDENTITY"].Value = raw.sqlite3_last_insert_rowid(c.Db);
    }

    /// <summary>Runs one statement in SQLite: the typed columns and raw rows of a query, else the changed row count.</summary>
    (Col[], List<object[]>, long) Query(List<Tok> t, string f)
    {
        string sql = Sql.Emit(Sql.Rewrite(t));
        if (Server.Trace) Console.Error.WriteLine("  sqlite: " + sql);
        if (raw.sqlite3_prepare_v2(c.Db, sql, out sqlite3_stmt st, out _) != raw.SQLITE_OK) throw c.Error();
        using (st)
        {
            int np = raw.sqlite3_bind_parameter_count(st);
            for (int k = 1; k <= np; k++)
            {
                string name = raw.sqlite3_bind_parameter_name(st, k).utf8_to_string() ?? "?";
                if (!vars.TryGetValue(name[1..], out var v))
                    throw new SqlError(137, 16, $"Must declare the scalar variable \"{name.Replace("@__", "@@")}\".");
                Catalog.Bind(st, k, v.Value);
            }
            var rows = c.Step(st);
            int n = raw.sqlite3_column_count(st);
            if (n == 0) return (null, null, raw.sqlite3_changes(c.Db));
            var items = f == "SELECT" ? Sql.SelectItems(t) : null;
            if (items != null && items.Count != n) items = null;
            var cols = new Col[n];
            for (int i = 0; i < n; i++)
            {
                string decl = raw.sqlite3_column_decltype(st, i).utf8_to_string();
                string hint = decl ?? (items != null ? Hint(items[i].Expr) : null);
                cols[i] = hint != null ? Engine.Type(hint) : Engine.Infer(rows, i);
                cols[i].Name = items != null && !items[i].Named ? "" : raw.sqlite3_column_name(st, i).utf8_to_string();
            }
            return (cols, rows, rows.Count);
        }
    }

    object Eval(List<Tok> expr)
    {
        var t = new List<Tok> { Tok.Word("SELECT"), Tok.Space };
        t.AddRange(expr);
        var (_, rows, _) = Query(t, "");
        return rows.Count > 0 ? rows[0][0] : null;
    }

    void Store(string name, object value)
    {
        if (!vars.TryGetValue(name.TrimStart('@'), out var v))
            throw new SqlError(137, 16, $"Must declare the scalar variable \"{name}\".");
        v.Value = Engine.Bindable(Engine.Coerce(value, Engine.Type(v.Type)));
    }

    /// <summary>SELECT @a = x, @b = y FROM ...: the values of the last row, if any, go to the variables.</summary>
    void AssignSelect(List<Tok> t)
    {
        var targets = new List<string>();
        var q = new List<Tok>();
        int depth = 0;
        for (int i = 0; i < t.Count; i++)
        {
            if (t[i].IsSym("(")) depth++;
            if (t[i].IsSym(")")) depth--;
            var prev = Sql.SigAt(t, Sql.PrevSig(t, i));
            if (depth == 0 && t[i].K == K.Var && (prev.Is("SELECT") || prev.IsSym(",")) && Sql.SigAt(t, Sql.NextSig(t, i)).IsSym("="))
            {
                targets.Add(t[i].S);
                i = Sql.NextSig(t, i);
                continue;
            }
            q.Add(t[i]);
        }
        var (_, rows, _) = Query(q, "SELECT");
        if (rows.Count == 0) return;
        for (int k = 0; k < targets.Count; k++) Store(targets[k], rows[^1][k]);
    }

    /// <summary>The T-SQL type of a select item without a declared column type (null if unknown).</summary>
    string Hint(List<Tok> e)
    {
        if (e.Count == 0) return null;
        var x = e[0];
        if (e.Count == 1)
            return x.K switch
            {
                K.Var => vars.TryGetValue(x.S.StartsWith("@@") ? "__" + x.S[2..] : x.S[1..], out var v) ? v.Type : null,
                K.Str => "nvarchar",
                K.Num => x.S.Contains('.') || x.S.Contains('e') || x.S.Contains('E') ? "float" : long.TryParse(x.S, out var l) && l <= int.MaxValue ? "int" : "bigint",
                K.Word => x.Is("NULL") ? null : c.ColumnType(null, x.Bare),
                _ => null,
            };
        if (e.Count == 3 && x.K == K.Word && e[1].IsSym(".") && e[2].K == K.Word) return c.ColumnType(x.Bare, e[2].Bare);
        if (x.IsSym("(") && Sql.Close(e, 0) == e.Count - 1)
        {
            var inner = e.GetRange(1, e.Count - 2);
            if (inner.Count > 0 && inner[0].Is("SELECT")) { var items = Sql.SelectItems(inner); return items?.Count == 1 ? Hint(items[0].Expr) : null; }
            return Hint(inner);
        }
        if (x.Is("NEXT")) return "int";
        if (x.K == K.Word && e.Count > 2 && e[1].IsSym("(") && Sql.Close(e, 1) == e.Count - 1)
        {
            var args = Sql.SplitCommas(e.GetRange(2, e.Count - 3));
            var a0 = args[0].Where(y => !y.Is("DISTINCT")).ToList();
            switch (x.Up)
            {
                case "CAST" or "TRY_CAST":
                    int asAt = args[0].FindIndex(y => y.Is("AS"));
                    return asAt < 0 ? null : Sql.Emit(args[0].Skip(asAt + 1));
                case "CONVERT" or "TRY_CONVERT": return Sql.Emit(args[0]);
                case "GETDATE" or "GETUTCDATE" or "SYSDATETIME": return "datetime";
                case "COUNT" or "LEN" or "CHARINDEX" or "YEAR" or "MONTH" or "DAY" or "DATALENGTH": return "int";
                case "COUNT_BIG": return "bigint";
                case "MAX" or "MIN" or "SUM" or "AVG" or "ISNULL" or "COALESCE" or "ABS" or "ROUND" or "FLOOR" or "CEILING":
                    var h = Hint(a0);
                    return x.Up is "SUM" or "AVG" && h != null && Regex.IsMatch(h, "^(bit|tinyint|smallint)", RegexOptions.IgnoreCase) ? "int" : h;
                case "IIF": return args.Count > 1 ? Hint(args[1]) : null;
                case "CONCAT" or "LTRIM" or "RTRIM" or "TRIM" or "UPPER" or "LOWER" or "SUBSTRING" or "REPLACE" or "LEFT" or "RIGHT" or "NEWID": return "nvarchar";
            }
        }
        if (e.Any(y => y.K == K.Str) && e.Any(y => y.IsSym("+"))) return "nvarchar";
        return null;
    }

    // ---- DDL the stand-in keeps itself: sequences and procedures ----

    bool Ddl(List<Tok> t)
    {
        var w = t.Where(x => x.K != K.Ws).ToList();
        int k = w.Count > 2 && w[1].Is("OR") && w[2].Is("ALTER") ? 3 : 1;
        if (w.Count <= k) return false;
        string verb = w[0].Up, what = w[k].Up;
        int nameAt = k + 1;
        if (nameAt + 2 < w.Count && w[nameAt].Is("dbo") && w[nameAt + 1].IsSym(".")) nameAt += 2;
        string name = nameAt < w.Count ? w[nameAt].Bare : "";
        long Num(string after, string after2, long dflt)
        {
            int i = w.FindIndex(y => y.Is(after));
            if (i < 0 || i + 2 >= w.Count || !w[i + 1].Is(after2)) return dflt;
            bool neg = w[i + 2].IsSym("-");
            return long.Parse(w[neg ? i + 3 : i + 2].S) * (neg ? -1 : 1);
        }
        switch (what)
        {
            case "SEQUENCE":
                if (verb == "DROP") c.X("DELETE FROM __sys_sequences WHERE name = ?", name);
                else if (verb == "CREATE")
                {
                    int asAt = w.FindIndex(y => y.Is("AS"));
                    long start = Num("START", "WITH", 1);
                    c.X("INSERT INTO __sys_sequences VALUES(?, ?, ?, ?, 0, ?)", name, start, start, Num("INCREMENT", "BY", 1), asAt > 0 ? w[asAt + 1].Bare : "bigint");
                }
                else
                {
                    var r = c.X("SELECT start_value, increment FROM __sys_sequences WHERE name = ?", name);
                    if (r.Count == 0) throw new SqlError(208, 16, $"Invalid object name '{name}'.");
                    long inc = Num("INCREMENT", "BY", (long)r[0][1]);
                    int restart = w.FindIndex(y => y.Is("RESTART"));
                    if (restart > 0)
                        c.X("UPDATE __sys_sequences SET current_value = ?, used = 0, increment = ? WHERE name = ?", Num("RESTART", "WITH", (long)r[0][0]), inc, name);
                    else c.X("UPDATE __sys_sequences SET increment = ? WHERE name = ?", inc, name);
                }
                outs.Add(new Output());
                return true;
            case "PROC" or "PROCEDURE":
                if (verb == "DROP")
                {
                    c.X("DELETE FROM __sys_procs WHERE name = ?", name);
                    return true;
                }
                int at = t.IndexOf(w[nameAt]) + 1, bodyAt = -1;
                for (int i = at, d = 0; i < t.Count && bodyAt < 0; i++)
                {
                    if (t[i].IsSym("(")) d++;
                    else if (t[i].IsSym(")")) d--;
                    else if (d == 0 && t[i].Is("AS") && Sql.SigAt(t, Sql.PrevSig(t, i)).K != K.Var) bodyAt = i;
                }
                if (bodyAt < 0) throw new SqlError(102, 16, "Incorrect syntax near CREATE PROCEDURE: AS expected.");
                var head = Sql.Trim(t.GetRange(at, bodyAt - at));
                int with = head.FindIndex(y => y.Is("WITH"));
                if (with >= 0) head = Sql.Trim(head.GetRange(0, with));
                if (head.Count > 1 && head[0].IsSym("(") && Sql.Close(head, 0) == head.Count - 1) head = head.GetRange(1, head.Count - 2);
                c.X("INSERT OR REPLACE INTO __sys_procs VALUES(?, ?, ?, getdate(), getdate())", name, Sql.Emit(head), Sql.Emit(t.Skip(bodyAt + 1)));
                outs.Add(new Output());
                return true;
            case "TABLE" or "VIEW" or "INDEX" or "UNIQUE":
                if (verb == "ALTER" && w.Any(y => y.Is("CONSTRAINT") || y.Is("NOCHECK"))) return true; // constraints added later are not kept
                var (_, _, _) = Query(t, verb);
                outs.Add(new Output());
                c.RefreshMeta();
                if (verb == "ALTER") c.X("UPDATE __sys_tables SET modify_date = getdate() WHERE name = ?", name);
                return true;
            // These objects are neither created nor dropped and no Output is added, whereas SQL
            // Server acts on them.
            case "DATABASE" or "SCHEMA" or "LOGIN" or "USER" or "STATISTICS" or "ROLE":
                return true;
        }
        return false;
    }

    // ---- procedures ----

    void ExecStatement(List<Tok> t, int i)
    {
        if (Sql.SigAt(t, i).K == K.Var && Sql.SigAt(t, Sql.NextSig(t, i)).IsSym("=")) i = Sql.NextSig(t, Sql.NextSig(t, i));
        int end = i;
        while (Sql.SigAt(t, Sql.NextSig(t, end)).IsSym(".")) end = Sql.NextSig(t, Sql.NextSig(t, end));
        string name = Sql.Emit(t.GetRange(i, end - i + 1));
        var args = new List<Arg>();
        if (end + 1 < t.Count)
            foreach (var part in Sql.SplitCommas(t.GetRange(end + 1, t.Count - end - 1)))
            {
                var a = Sql.Trim(part);
                if (a.Count == 0) continue;
                // OUTPUT and OUT are dropped. The procedure gets a copy of the value, and its
                // changes to the parameter never reach the caller's variable, unlike SQL Server.
                if (a[^1].Is("OUTPUT") || a[^1].Is("OUT")) a = Sql.Trim(a.GetRange(0, a.Count - 1));
                int eq = a.Count > 2 && a[0].K == K.Var ? Sql.NextSig(a, 0) : -1;
                if (eq > 0 && a[eq].IsSym("=")) args.Add(new Arg(a[0].S, Eval(a.GetRange(eq + 1, a.Count - eq - 1)), null));
                else args.Add(new Arg("", Eval(a), a.Count == 1 && a[0].K == K.Var && vars.TryGetValue(a[0].S[1..], out var v) ? v.Type : null));
            }
        Call(name, args);
    }

    /// <summary>Runs sp_executesql or a stored procedure kept by CREATE PROCEDURE, binding its parameters.</summary>
    public void Call(string proc, List<Arg> args)
    {
        string name = proc.Split('.')[^1].Trim('[', ']', '"');
        var sub = new Exec(c, session, outs);
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            if (args.Count == 0 || args[0].Value is not string stmt) throw new SqlError(201, 16, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
            // The second argument, the parameter definition string, is skipped without any check.
            // Each later argument becomes a variable with the caller's value and type as given,
            // whereas SQL Server declares the parameters from that string and converts the values
            // to them.
            foreach (var a in args.Skip(2)) sub.vars[a.Name.TrimStart('@')] = new Var { Value = a.Value, Type = a.Type };
            sub.Batch(stmt);
            return;
        }
        var r = c.X("SELECT params, body FROM __sys_procs WHERE name = ?", name);
        if (r.Count == 0 && name.Equals("sp_columns_managed", StringComparison.OrdinalIgnoreCase)) // SqlClient's GetSchema("Columns")
            r.Add(new object[] { "@Catalog sysname = NULL, @Owner sysname = NULL, @Table sysname = NULL, @Column sysname = NULL, @SchemaType sysname = NULL",
                "SELECT * FROM INFORMATION_SCHEMA.COLUMNS WHERE (@Table IS NULL OR TABLE_NAME = @Table) AND (@Column IS NULL OR COLUMN_NAME = @Column) ORDER BY TABLE_NAME, ORDINAL_POSITION" });
        if (r.Count == 0) throw new SqlError(2812, 16, $"Could not find stored procedure '{name}'.");
        var decls = Sql.SplitCommas(Sql.Lex((string)r[0][0] ?? "")).Select(Sql.Trim).Where(d => d.Count > 0).ToList();
        foreach (var a in args.Where(a => a.Name != ""))
            if (!decls.Any(d => d[0].S.Equals(a.Name, StringComparison.OrdinalIgnoreCase)))
                throw new SqlError(8145, 16, $"{a.Name} is not a parameter for procedure {name}.");
        for (int k = 0; k < decls.Count; k++)
        {
            var d = decls[k];
            string pname = d[0].S;
            int eq = d.FindIndex(x => x.IsSym("="));
            var type = d.GetRange(1, (eq < 0 ? d.Count : eq) - 1).Where(x => x.K != K.Ws && !x.Is("AS") && !x.Is("OUTPUT") && !x.Is("OUT") && !x.Is("READONLY"));
            sub.vars[pname[1..]] = new Var { Type = Sql.Emit(type) };
            var arg = args.FirstOrDefault(a => a.Name.Equals(pname, StringComparison.OrdinalIgnoreCase)) ?? (k < args.Count && args[k].Name == "" ? args[k] : null);
            if (arg != null) sub.Store(pname, arg.Value);
            else if (eq > 0) sub.Store(pname, sub.Eval(d.GetRange(eq + 1, d.Count - eq - 1).Where(x => !x.Is("OUTPUT") && !x.Is("OUT")).ToList()));
            else throw new SqlError(201, 16, $"Procedure or function '{name}' expects parameter '{pname}', which was not supplied.");
        }
        sub.Batch((string)r[0][1]);
    }
}

/// <summary>SQL Server types: declared type names to TDS columns, and values to those types.</summary>
static class Engine
{
    /// <summary>
    /// Any millisecond is kept, whereas a SQL Server datetime rounds to steps of .000, .003 and
    /// .007 seconds.
    /// </summary>
    public static string DateText(DateTime d) => d.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

    public static DateTime? ParseDate(string s)
    {
        if (Sql.NormDate(s) is string n) return DateTime.ParseExact(n, "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
    }

    public static Col Type(string type)
    {
        string u = type.ToUpperInvariant();
        var args = Regex.Matches(u, @"-?\d+").Select(m => int.Parse(m.Value)).ToList();
        if (u.Contains("BIGINT")) return new Col { K = 'i', Len = 8 };
        if (u.Contains("SMALLINT")) return new Col { K = 'i', Len = 2 };
        if (u.Contains("TINYINT")) return new Col { K = 'i', Len = 1 };
        if (u.Contains("INT")) return new Col { K = 'i', Len = 4 };
        if (u.StartsWith("BIT")) return new Col { K = 'b', Len = 1 };
        if (u.Contains("DATE")) return new Col { K = 'd', Len = 8 };
        if (u.Contains("FLOAT") || u.Contains("DOUBLE")) return new Col { K = 'f', Len = 8 };
        if (u.StartsWith("REAL")) return new Col { K = 'f', Len = 4 };
        if (u.Contains("MONEY")) return new Col { K = 'n', Prec = 19, Scale = 4 };
        if (u.Contains("DEC") || u.Contains("NUMERIC"))
            return new Col { K = 'n', Prec = (byte)Math.Min(args.Count > 0 ? args[0] : 18, 28), Scale = (byte)(args.Count > 1 ? args[1] : 0) };
        if (u.Contains("BINARY") || u.Contains("IMAGE") || u.Contains("BLOB")) return new Col { K = 'x', Len = -1 };
        return new Col { K = 's', Len = args.Count > 0 ? args[0] : -1 };
    }

    static readonly Regex DateText_ = new(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$");

    /// <summary>The type of a computed column from its values: int unless a value needs bigint, float, dates, strings.</summary>
    public static Col Infer(List<object[]> rows, int i)
    {
        var vals = rows.Select(r => r[i]).Where(v => v != null).ToList();
        if (vals.All(v => v is long)) return new Col { K = 'i', Len = vals.All(v => (long)v is >= int.MinValue and <= int.MaxValue) ? 4 : 8 };
        if (vals.All(v => v is long or double)) return new Col { K = 'f', Len = 8 };
        if (vals.All(v => v is byte[])) return new Col { K = 'x', Len = -1 };
        if (vals.All(v => v is string s && DateText_.IsMatch(s))) return new Col { K = 'd', Len = 8 };
        return new Col { K = 's', Len = -1 };
    }

    public static object Coerce(object v, Col c)
    {
        if (v == null) return null;
        var inv = CultureInfo.InvariantCulture;
        string s = v as string;
        try
        {
            switch (c.K)
            {
                case 'i':
                    return v switch { long l => l, double d => (long)d, _ => s != null && decimal.TryParse(s.Trim(), NumberStyles.Float, inv, out var m) ? (long)m : throw Fail() };
                case 'b':
                    return v switch { long l => l != 0, double d => d != 0, _ => s?.Trim().ToUpperInvariant() switch { "1" or "TRUE" => true, "0" or "FALSE" => false, _ => throw Fail() } };
                case 'f':
                    return v switch { long l => (double)l, double d => d, _ => s != null ? double.Parse(s.Trim(), inv) : throw Fail() };
                case 'n':
                    return v switch { long l => (decimal)l, double d => (decimal)d, _ => s != null ? decimal.Parse(s.Trim(), NumberStyles.Float, inv) : throw Fail() };
                case 'd':
                    return s != null && ParseDate(s) is DateTime dt ? dt : throw Fail();
                case 'x':
                    return v as byte[] ?? System.Text.Encoding.UTF8.GetBytes(v.ToString());
                default:
                    return v switch
                    {
                        double d => d.ToString("R", inv),
                        long l => l.ToString(inv),
                        byte[] b => "0x" + Convert.ToHexString(b),
                        _ => v.ToString(),
                    };
            }
        }
        catch (FormatException) { throw Fail(); }
        catch (OverflowException) { throw Fail(); }
        // Every failed conversion gives error 245 with this one message, whatever the target type,
        // whereas SQL Server varies the error with the types involved.
        SqlError Fail() => new(245, 16, $"Conversion failed when converting the value '{v}' to the column's type.");
    }

    /// <summary>A value as SQLite binds it (dates as normalised text, bits as 0/1).</summary>
    public static object Bindable(object typed) => typed switch
    {
        bool b => b ? 1L : 0L,
        DateTime d => DateText(d),
        decimal m => (double)m,
        _ => typed,
    };

    /// <summary>String columns go out as nvarchar(declared size) when the values fit, else nvarchar(4000) or (max).</summary>
    public static void FitStrings(Col[] cols, List<object[]> rows)
    {
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].K != 's') continue;
            int longest = rows.Select(r => r[i] is string s ? s.Length : 0).DefaultIfEmpty(0).Max();
            // The reported length comes from this result's values when the declared one is
            // missing, over 4000 or too short. The same column can therefore be described as 4000
            // in one result and max in another, unlike SQL Server, which describes it by its
            // declared type.
            if (cols[i].Len <= 0 || cols[i].Len > 4000 || longest > cols[i].Len) cols[i].Len = longest <= 4000 ? 4000 : -1;
        }
    }
}
