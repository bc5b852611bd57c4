// Stand-in for SQL Server, for this project's runs and tests only: a TDS 7.4 server that Mono's
// unchanged System.Data.SqlClient connects to, keeping each catalog (Initial Catalog) in one SQLite file
// and rewriting the T-SQL subset this code sends (see Sql.cs) for SQLite.
//
// Build:  dotnet build stubs/SqlServer -c Release -o /tmp/sqlstub
// Start:  dotnet /tmp/sqlstub/SqlServerStub.dll --port 14330 --data /tmp/sqldata \
//             --catalog Galterex=db/schema.sql,db/seed.sql --scripts stubs/SqlServer/catalogs
//   --port N            TCP port on 127.0.0.1 (default 14330)
//   --data DIR          folder for the SQLite files, one <catalog>.db per catalog (default ./sqldata)
//   --catalog NAME=F,G  scripts that create catalog NAME on first use, run in order (repeatable)
//   --scripts D1;D2     folders where catalog X is created from X.sql and then X.seed.sql, if present
//                       (repeatable); a catalog with neither a mapping, a script nor a file is refused
//   --trace             print every batch and RPC to stderr
// A catalog whose .db file exists is opened as it is: delete the file to rebuild it from its scripts.
// It prints "listening on 127.0.0.1:PORT" once it accepts connections.
using System.Net;
using System.Net.Sockets;

namespace SqlServerStub;

static class Program
{
    static int Main(string[] args)
    {
        var server = new Server();
        int port = 14330;
        try
        {
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException("missing value for " + a);
                switch (a)
                {
                    case "--port": port = int.Parse(Next()); break;
                    case "--data": server.DataDir = Next(); break;
                    case "--trace": Server.Trace = true; break;
                    case "--scripts":
                        server.ScriptDirs.AddRange(Next().Split(';', StringSplitOptions.RemoveEmptyEntries)); break;
                    case "--catalog":
                        string m = Next(); int eq = m.IndexOf('=');
                        if (eq <= 0) throw new ArgumentException("--catalog wants NAME=file1,file2");
                        server.CatalogScripts[m[..eq]] = m[(eq + 1)..].Split(',', StringSplitOptions.RemoveEmptyEntries).ToList();
                        break;
                    default: throw new ArgumentException("unknown argument " + a);
                }
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine(e.Message);
            return 2;
        }
        Directory.CreateDirectory(server.DataDir);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"listening on 127.0.0.1:{port}");
        int spid = 50;
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            var session = new TdsSession(client, server, Interlocked.Increment(ref spid));
            new Thread(session.Run) { IsBackground = true }.Start();
        }
    }
}

/// <summary>The catalogs, opened (and created from their scripts) on first use.</summary>
sealed class Server
{
    public static bool Trace;
    public string DataDir = "sqldata";
    public readonly List<string> ScriptDirs = new();
    public readonly Dictionary<string, List<string>> CatalogScripts = new(StringComparer.OrdinalIgnoreCase);
    readonly Dictionary<string, Catalog> open = new(StringComparer.OrdinalIgnoreCase);

    public Catalog Open(string name)
    {
        lock (open)
        {
            if (open.TryGetValue(name, out var c)) return c;
            if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || name.StartsWith('.'))
                throw new SqlError(4060, 11, $"Cannot open database \"{name}\" requested by the login. The login failed.");
            string file = Path.Combine(DataDir, name + ".db");
            var scripts = FindScripts(name);
            if (!File.Exists(file) && scripts.Count == 0)
                throw new SqlError(4060, 11, $"Cannot open database \"{name}\" requested by the login. The login failed.");
            c = new Catalog(name, file, scripts);
            open[name] = c;
            return c;
        }
    }

    List<string> FindScripts(string name)
    {
        if (CatalogScripts.TryGetValue(name, out var list)) return list;
        var found = new List<string>();
        foreach (var dir in ScriptDirs.Where(Directory.Exists))
            foreach (var suffix in new[] { ".sql", ".seed.sql" })
            {
                var f = Directory.GetFiles(dir).FirstOrDefault(p =>
                    string.Equals(Path.GetFileName(p), name + suffix, StringComparison.OrdinalIgnoreCase));
                if (f != null) found.Add(f);
            }
        return found;
    }
}
