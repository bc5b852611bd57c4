// Stand-in for SQL Server, for this project's runs and tests only: the TDS 7.4 wire protocol as Mono's
// System.Data.SqlClient speaks it (PRELOGIN without encryption or MARS, LOGIN7, SQL batches, RPC for
// sp_executesql and stored procedures, attention). Statements are run by Engine.cs.
using System.Net.Sockets;
using System.Text;

namespace SqlServerStub;

/// <summary>One column of a result: K is i(nt), b(it), f(loat), d(atetime), n(umeric), s(tring), x(binary).
/// Len is the byte size for i/f, the character size for s (-1: max).</summary>
sealed class Col
{
    public string Name = "";
    public char K;
    public int Len;
    public byte Prec = 18, Scale;
}

/// <summary>What one statement gives back: rows (Cols set) and/or a row count for its DONE token.</summary>
sealed class Output
{
    public Col[] Cols;
    public List<object[]> Rows;
    public byte Cmd;         // DONE CurCmd: 0xC1 SELECT, 0xC3 INSERT, 0xC4 DELETE, 0xC5 UPDATE
    public long Count;
    public bool HasCount;
}

sealed class SqlError : Exception
{
    public readonly int Number;
    public readonly byte Class;
    public SqlError(int number, byte cls, string message) : base(message) { Number = number; Class = cls; }
}

/// <summary>Builds one response message out of tokens, then sends it in packets.</summary>
sealed class TdsWriter
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    readonly MemoryStream ms = new();

    public TdsWriter U8(int v) { ms.WriteByte((byte)v); return this; }
    public TdsWriter U16(int v) => U8(v).U8(v >> 8);
    public TdsWriter U32(long v) => U16((int)v).U16((int)(v >> 16));
    public TdsWriter U64(long v) => U32(v).U32(v >> 32);
    public TdsWriter Bytes(byte[] b) { ms.Write(b); return this; }
    public TdsWriter BVar(string s) => U8(s.Length).Bytes(Encoding.Unicode.GetBytes(s));
    public TdsWriter UsVar(string s) => U16(s.Length).Bytes(Encoding.Unicode.GetBytes(s));

    /// <summary>Writes a token whose body is preceded by its USHORT length.</summary>
    public TdsWriter Token(byte type, Action<TdsWriter> body)
    {
        U8(type);
        int at = (int)ms.Position;
        U16(0);
        body(this);
        int n = (int)ms.Position - at - 2;
        var buf = ms.GetBuffer();
        buf[at] = (byte)n; buf[at + 1] = (byte)(n >> 8);
        return this;
    }

    public TdsWriter EnvChange(int type, string now, string before) => Token(0xE3, w => w.U8(type).BVar(now).BVar(before));
    public TdsWriter Done(byte token, int status, int cmd, long count) => U8(token).U16(status).U16(cmd).U64(count);

    public TdsWriter Error(SqlError e, int spidLine = 1) => Token(0xAA, w =>
        w.U32(e.Number).U8(1).U8(e.Class).UsVar(e.Message).BVar("SQLSTUB").BVar("").U32(spidLine));

    public TdsWriter LoginAck() => Token(0xAD, w =>
        w.U8(1).U8(0x74).U8(0).U8(0).U8(4).BVar("Microsoft SQL Server").U8(12).U8(0).U8(0x0F).U8(0xA0));

    public TdsWriter CollationChange() => Token(0xE3, w => w.U8(7).U8(5).Bytes(Collation).U8(0));

    public TdsWriter ColMetadata(Col[] cols)
    {
        U8(0x81).U16(cols.Length);
        foreach (var c in cols)
        {
            U32(0).U16(0x0001); // user type, flags: nullable
            switch (c.K)
            {
                case 'i': U8(0x26).U8(c.Len); break;
                case 'b': U8(0x68).U8(1); break;
                case 'f': U8(0x6D).U8(c.Len); break;
                case 'd': U8(0x6F).U8(8); break;
                case 'n': U8(0x6A).U8(17).U8(c.Prec).U8(c.Scale); break;
                case 'x': U8(0xA5).U16(0xFFFF); break;
                default: U8(0xE7).U16(c.Len < 0 ? 0xFFFF : c.Len * 2).Bytes(Collation); break;
            }
            BVar(c.Name);
        }
        return this;
    }

    public TdsWriter Row(Col[] cols, object[] row)
    {
        U8(0xD1);
        for (int i = 0; i < cols.Length; i++)
        {
            var c = cols[i];
            object v = row[i];
            if (v == null)
            {
                if (c.K == 'x' || (c.K == 's' && c.Len < 0)) U64(-1);
                else if (c.K == 's') U16(0xFFFF);
                else U8(0);
                continue;
            }
            switch (c.K)
            {
                case 'i':
                    U8(c.Len);
                    long l = (long)v;
                    for (int k = 0; k < c.Len; k++) U8((int)(l >> (8 * k)));
                    break;
                case 'b': U8(1).U8((bool)v ? 1 : 0); break;
                case 'f':
                    if (c.Len == 4) U8(4).Bytes(BitConverter.GetBytes((float)(double)v));
                    else U8(8).Bytes(BitConverter.GetBytes((double)v));
                    break;
                case 'd':
                    var dt = (DateTime)v;
                    long ticks = (long)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3);
                    int days = (dt.Date - new DateTime(1900, 1, 1)).Days;
                    if (ticks >= 300L * 86400) { ticks = 0; days++; }
                    U8(8).U32(days).U32(ticks);
                    break;
                case 'n':
                    decimal d = Math.Round((decimal)v, c.Scale);
                    int[] bits = decimal.GetBits(decimal.Truncate(Math.Abs(d) * (decimal)Math.Pow(10, c.Scale)));
                    U8(17).U8(d < 0 ? 0 : 1).U32(bits[0]).U32(bits[1]).U32(bits[2]).U32(0);
                    break;
                case 'x': Plp((byte[])v); break;
                default:
                    var b = Encoding.Unicode.GetBytes((string)v);
                    if (c.Len < 0) Plp(b); else U16(b.Length).Bytes(b);
                    break;
            }
        }
        return this;
    }

    void Plp(byte[] b)
    {
        U64(b.Length);
        if (b.Length > 0) U32(b.Length).Bytes(b);
        U32(0);
    }

    public void Send(Stream s, int packetSize, int spid)
    {
        var data = ms.GetBuffer();
        int len = (int)ms.Length, at = 0, id = 1, chunk = packetSize - 8;
        var packet = new byte[packetSize];
        do
        {
            int n = Math.Min(chunk, len - at);
            packet[0] = 0x04;
            packet[1] = (byte)(at + n >= len ? 1 : 0);
            packet[2] = (byte)((n + 8) >> 8); packet[3] = (byte)(n + 8);
            packet[4] = (byte)(spid >> 8); packet[5] = (byte)spid;
            packet[6] = (byte)id++; packet[7] = 0;
            Buffer.BlockCopy(data, at, packet, 8, n);
            s.Write(packet, 0, n + 8);
            at += n;
        } while (at < len);
        s.Flush();
    }
}

/// <summary>One client connection, served on its own thread.</summary>
sealed class TdsSession
{
    readonly TcpClient client;
    readonly Stream s;
    readonly Server server;
    public readonly int Spid;
    public int PacketSize = 4096;
    public string AppName = "";
    Catalog catalog;

    public TdsSession(TcpClient client, Server server, int spid)
    {
        this.client = client; this.server = server; Spid = spid; s = client.GetStream();
    }

    public void Run()
    {
        try
        {
            while (ReadMessage(out int type, out byte[] msg))
                if (!Handle(type, msg)) break;
        }
        catch (IOException) { }
        catch (SocketException) { }
        catch (ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine($"spid {Spid}: {e}"); }
        finally { client.Dispose(); }
    }

    bool ReadMessage(out int type, out byte[] msg)
    {
        var body = new MemoryStream();
        var h = new byte[8];
        type = 0; msg = null;
        while (true)
        {
            if (!ReadFull(h)) return false;
            type = h[0];
            var b = new byte[((h[2] << 8) | h[3]) - 8];
            if (!ReadFull(b)) return false;
            body.Write(b);
            if ((h[1] & 1) != 0) break;
        }
        msg = body.ToArray();
        return true;
    }

    bool ReadFull(byte[] b)
    {
        for (int at = 0; at < b.Length;)
        {
            int n = s.Read(b, at, b.Length - at);
            if (n <= 0) return false;
            at += n;
        }
        return true;
    }

    bool Handle(int type, byte[] msg)
    {
        var w = new TdsWriter();
        switch (type)
        {
            case 0x12: // PRELOGIN: version, encryption not supported, instance ok, no MARS
                w.U8(0).U8(0).U8(21).U8(0).U8(6)
                 .U8(1).U8(0).U8(27).U8(0).U8(1)
                 .U8(2).U8(0).U8(28).U8(0).U8(1)
                 .U8(4).U8(0).U8(29).U8(0).U8(1)
                 .U8(0xFF)
                 .U8(12).U8(0).U8(0x0F).U8(0xA0).U8(0).U8(0)
                 .U8(2).U8(0).U8(0);
                break;
            case 0x10:
                return Login(msg, w);
            case 0x01:
                {
                    string sql = Encoding.Unicode.GetString(msg, HeadersLength(msg), msg.Length - HeadersLength(msg));
                    if (Server.Trace) Console.Error.WriteLine($"[{Spid} {catalog?.Name}] batch: {sql}");
                    var outs = new List<Output>();
                    var err = Execute(() => catalog.RunBatch(sql, this, outs));
                    WriteOutputs(w, outs, err, false);
                    break;
                }
            case 0x03:
                Rpc(msg, w);
                break;
            case 0x0E: // transaction manager request: begin (5) gets a descriptor, commit (7) and rollback (8) end it;
                       // the work is not undone (as for BEGIN TRAN in a batch)
                {
                    int req = msg[HeadersLength(msg)] | msg[HeadersLength(msg) + 1] << 8;
                    if (Server.Trace) Console.Error.WriteLine($"[{Spid} {catalog?.Name}] transaction request {req}");
                    byte[] xact = BitConverter.GetBytes((long)Spid);
                    if (req == 5) w.Token(0xE3, t => t.U8(8).U8(8).Bytes(xact).U8(0));
                    else if (req == 7 || req == 8) w.Token(0xE3, t => t.U8(req == 7 ? 9 : 10).U8(0).U8(8).Bytes(xact));
                    w.Done(0xFD, 0, 0, 0);
                    break;
                }
            case 0x06: // attention: everything already answered, acknowledge
                w.Done(0xFD, 0x20, 0, 0);
                break;
            default:
                w.Error(new SqlError(50000, 16, $"TDS message type {type} is not supported by the SQL Server stand-in"))
                 .Done(0xFD, 2, 0, 0);
                break;
        }
        w.Send(s, PacketSize, Spid);
        return true;
    }

    static int HeadersLength(byte[] msg)
    {
        int n = msg.Length >= 4 ? BitConverter.ToInt32(msg, 0) : 0;
        return n >= 4 && n <= msg.Length ? n : 0;
    }

    bool Login(byte[] msg, TdsWriter w)
    {
        string Str(int at)
        {
            int off = msg[at] | msg[at + 1] << 8, n = msg[at + 2] | msg[at + 3] << 8;
            return Encoding.Unicode.GetString(msg, off, n * 2);
        }
        // Only the application and database names are read from LOGIN7. The user name and password
        // are never checked, so any login is accepted if its database opens, unlike SQL Server,
        // which authenticates the login.
        AppName = Str(48);
        string db = Str(68);
        if (db == "") db = "master";
        try
        {
            catalog = server.Open(db);
        }
        catch (Exception e)
        {
            var err = e as SqlError ?? new SqlError(4060, 11, $"Cannot open database \"{db}\": {e.Message}");
            Console.Error.WriteLine($"login to {db} refused: {e.Message}");
            w.Error(err).Done(0xFD, 2, 0, 0).Send(s, PacketSize, Spid);
            return false;
        }
        int size = BitConverter.ToInt32(msg, 8);
        size = size == 0 ? 4096 : Math.Clamp(size, 512, 32767);
        w.EnvChange(1, catalog.Name, "master").CollationChange().EnvChange(2, "us_english", "")
         .EnvChange(4, size.ToString(), PacketSize.ToString()).LoginAck().Done(0xFD, 0, 0, 0);
        w.Send(s, PacketSize, Spid);
        PacketSize = size;
        return true;
    }

    static SqlError Execute(Action a)
    {
        try { a(); return null; }
        catch (SqlError e) { return e; }
        catch (Exception e) { return new SqlError(50000, 16, e.Message); }
    }

    static void WriteOutputs(TdsWriter w, List<Output> outs, SqlError err, bool rpc)
    {
        byte done = (byte)(rpc ? 0xFF : 0xFD);
        for (int i = 0; i < outs.Count; i++)
        {
            var o = outs[i];
            if (o.Cols != null)
            {
                w.ColMetadata(o.Cols);
                foreach (var r in o.Rows) w.Row(o.Cols, r);
            }
            bool more = rpc || err != null || i < outs.Count - 1;
            w.Done(done, (more ? 1 : 0) | (o.HasCount ? 0x10 : 0), o.Cmd, o.Count);
        }
        if (err != null)
        {
            w.Error(err);
            if (!rpc) w.Done(0xFD, 2, 0, 0);
        }
        else if (outs.Count == 0 && !rpc) w.Done(0xFD, 0, 0, 0);
        // The return status is always 0, or -6 after an error, whatever a procedure's RETURN
        // gives, unlike SQL Server, which sends that value back.
        if (rpc) w.U8(0x79).U32(err == null ? 0 : -6).Done(0xFE, err == null ? 0 : 2, 0, 0); // RETURNSTATUS, DONEPROC
    }

    // ---- RPC: sp_executesql (ProcID 10) or a stored procedure by name; several may be batched ----
    void Rpc(byte[] m, TdsWriter w)
    {
        int p = HeadersLength(m);
        while (p < m.Length)
        {
            string proc;
            int nameLen = m[p] | m[p + 1] << 8; p += 2;
            if (nameLen == 0xFFFF) { int id = m[p] | m[p + 1] << 8; p += 2; proc = id == 10 ? "sp_executesql" : "#" + id; }
            else { proc = Encoding.Unicode.GetString(m, p, nameLen * 2); p += nameLen * 2; }
            p += 2; // option flags
            var args = new List<Arg>();
            while (p < m.Length && m[p] != 0xFF)
            {
                int n = m[p++];
                string name = Encoding.Unicode.GetString(m, p, n * 2); p += n * 2;
                int status = m[p++]; // status flags (output parameters are not returned)
                var (value, typeName) = ReadValue(m, ref p);
                if ((status & 0x02) == 0) args.Add(new Arg(name, value, typeName)); // 0x02: the default value, as not supplied
            }
            if (Server.Trace)
                Console.Error.WriteLine($"[{Spid} {catalog?.Name}] rpc {proc}: " +
                    string.Join(" | ", args.Select(a => $"{a.Name}={a.Value ?? "NULL"}")));
            var outs = new List<Output>();
            var err = Execute(() => catalog.RunRpc(proc, args, this, outs));
            WriteOutputs(w, outs, err, true);
            if (p < m.Length && m[p] == 0xFF) p++;
        }
    }

    /// <summary>Reads one parameter TYPE_INFO and value; returns long, double, string, byte[] or null.</summary>
    static (object, string) ReadValue(byte[] m, ref int p)
    {
        int type = m[p++];
        int U16(ref int q) { int v = m[q] | m[q + 1] << 8; q += 2; return v; }
        long Int(int at, int n) { long v = 0; for (int k = n - 1; k >= 0; k--) v = (v << 8) | m[at + k]; return v; }
        long SInt(int at, int n) { long v = Int(at, n); int sh = 64 - 8 * n; return (v << sh) >> sh; }
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24:
                {
                    p++; // max length
                    int n = m[p++];
                    var v = n == 0 ? (null, TypeName(type, 0)) : Fixed(type, p, n);
                    p += n;
                    return v;
                }
            case 0x6A: case 0x6C:
                {
                    p++; int prec = m[p++], scale = m[p++], n = m[p++];
                    if (n == 0) return (null, $"decimal({prec},{scale})");
                    decimal d = 0;
                    for (int k = n - 1; k >= 1; k--) d = d * 256 + m[p + k];
                    d /= (decimal)Math.Pow(10, scale);
                    if (m[p] == 0) d = -d;
                    p += n;
                    // A decimal or numeric parameter arrives as a double, so digits beyond double
                    // precision are lost, unlike SQL Server, which keeps the exact value.
                    return ((double)d, $"decimal({prec},{scale})");
                }
            case 0x28: case 0x2A: case 0x2B: // date, datetime2, datetimeoffset (its offset is ignored)
                {
                    int scale = type == 0x28 ? 0 : m[p++], n = m[p++], timeLen = type == 0x28 ? 0 : scale <= 2 ? 3 : scale <= 4 ? 4 : 5;
                    if (n == 0) return (null, "datetime");
                    var dt = new DateTime(1, 1, 1).AddDays(Int(p + timeLen, 3)).AddTicks(timeLen == 0 ? 0 : Int(p, timeLen) * (long)Math.Pow(10, 7 - scale));
                    p += n;
                    return (Engine.DateText(dt), "datetime");
                }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xA5: case 0xAD:
                {
                    int max = U16(ref p);
                    bool text = type != 0xA5 && type != 0xAD;
                    if (text) p += 5; // collation
                    byte[] data;
                    if (max == 0xFFFF) data = ReadPlp(m, ref p);
                    else { int n = U16(ref p); data = n == 0xFFFF ? null : m[p..(p + n)]; if (data != null) p += n; }
                    string tn = TypeName(type, max);
                    if (data == null) return (null, tn);
                    if (!text) return (data, tn);
                    // varchar and char bytes are decoded as Latin-1 whatever the collation, while
                    // SQL Server uses the collation's code page (1252 for the default). The two
                    // differ for bytes 0x80 to 0x9F.
                    return (type == 0xE7 || type == 0xEF ? Encoding.Unicode.GetString(data) : Encoding.Latin1.GetString(data), tn);
                }
            default:
                throw new SqlError(50000, 16, $"parameter type 0x{type:X2} is not supported by the SQL Server stand-in");
        }

        (object, string) Fixed(int t, int at, int n)
        {
            switch (t)
            {
                case 0x26: return (n == 1 ? m[at] : SInt(at, n), n switch { 1 => "tinyint", 2 => "smallint", 8 => "bigint", _ => "int" });
                case 0x68: return ((long)m[at], "bit");
                case 0x6D: return (n == 4 ? BitConverter.ToSingle(m, at) : BitConverter.ToDouble(m, at), "float");
                case 0x6E:
                    long money = n == 4 ? SInt(at, 4) : (SInt(at, 4) << 32) | Int(at + 4, 4);
                    return (money / 10000.0, "money");
                case 0x24: return (new Guid(m.AsSpan(at, 16)).ToString().ToUpperInvariant(), "uniqueidentifier");
                default: // datetime, smalldatetime
                    var dt = n == 4 ? new DateTime(1900, 1, 1).AddDays(Int(at, 2)).AddMinutes(Int(at + 2, 2))
                        : new DateTime(1900, 1, 1).AddDays(SInt(at, 4)).AddMilliseconds(Math.Round(Int(at + 4, 4) / 0.3));
                    return (Engine.DateText(dt), "datetime");
            }
        }
    }

    static string TypeName(int type, int max) => type switch
    {
        0x26 => "int", 0x68 => "bit", 0x6D => "float", 0x6F => "datetime", 0x6E => "money", 0x24 => "uniqueidentifier",
        0xA5 or 0xAD => "varbinary(max)",
        _ => max == 0xFFFF ? "nvarchar(max)" : $"nvarchar({(type == 0xE7 || type == 0xEF ? max / 2 : max)})",
    };

    static byte[] ReadPlp(byte[] m, ref int p)
    {
        if (BitConverter.ToUInt64(m, p) == ulong.MaxValue) { p += 8; return null; }
        p += 8;
        var ms = new MemoryStream();
        while (true)
        {
            int n = BitConverter.ToInt32(m, p); p += 4;
            if (n == 0) break;
            ms.Write(m, p, n); p += n;
        }
        return ms.ToArray();
    }
}

/// <summary>An RPC or EXEC argument: name (may be empty), value and the T-SQL type it came with.</summary>
sealed record Arg(string Name, object Value, string Type);
