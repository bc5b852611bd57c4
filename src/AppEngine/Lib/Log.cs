/*
 * Every RegisterEvent overload and LogBuilder.WriteLog end in Write. Write flattens the message,
 * indents the detail lines and appends one entry to the file under a lock. AppName and LogPath are
 * static settings that must be set before events are recorded. Without a LogPath nothing is
 * written. File errors are swallowed, so logging never throws to its caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace AppEngine.Lib
{
    /// <summary>
    /// Registro de eventos de la aplicación. Cada evento se agrega al archivo <see cref="LogPath"/> como
    /// una línea "fecha&lt;TAB&gt;Tipo App [mensaje]", seguida, si tiene detalles, de " {", una línea por
    /// detalle y "}" (el formato que lee el visor de log).
    /// </summary>
    public static class Log
    {
        /// <summary>
        /// Write prints the first letter as it is and lowercases the rest, so both ERROR and Error
        /// appear as "Error".
        /// </summary>
        public enum RegisterEventType { Information, Error, Critical, Load, ERROR, INFORMATION, WARN }

        public static string AppName { get; set; }
        public static string LogPath { get; set; }

        /// <summary>
        /// This lock serializes appends from all threads in the process.
        /// </summary>
        private static readonly object locker = new object();

        public static void RegisterEvent(string msg)
        {
            RegisterEvent(msg, null, RegisterEventType.Information, null, null);
        }

        public static void RegisterEvent(string msg, RegisterEventType type)
        {
            RegisterEvent(msg, null, type, null, null);
        }

        public static void RegisterEvent(string msg, Exception ex, RegisterEventType type)
        {
            RegisterEvent(msg, ex, type, null, null);
        }

        public static void RegisterEvent(string msg, RegisterEventType type, string[] details, string extra)
        {
            RegisterEvent(msg, null, type, details, extra);
        }

        /// <summary>
        /// Detail lines are written in a fixed order: the details array, then extra, then the
        /// exception chain.
        /// </summary>
        public static void RegisterEvent(string msg, Exception ex, RegisterEventType type, string[] details, string extra)
        {
            List<string> lines = new List<string>();
            if (details != null) lines.AddRange(details);
            if (!String.IsNullOrEmpty(extra)) lines.Add(extra);
            if (ex != null) lines.AddRange(ExceptionLines(ex));
            Write(type, msg, lines);
        }

        public static LogBuilder GetLog(string source, string msg)
        {
            return new LogBuilder(source, msg, RegisterEventType.Error);
        }

        public static LogBuilder GetLog(string source, string msg, RegisterEventType type)
        {
            return new LogBuilder(source, msg, type);
        }

        private static IEnumerable<string> ExceptionLines(Exception ex)
        {
            // The chain is walked from the outer exception inward. Each exception gives a header
            // line followed by its stack trace lines.
            for (; ex != null; ex = ex.InnerException)
            {
                yield return "Exception: " + ex.GetType().Name + ": " + ex.Message;
                if (ex.StackTrace != null)
                    foreach (string l in ex.StackTrace.Split('\n')) yield return l;
            }
        }

        private static void Write(RegisterEventType type, string msg, List<string> details)
        {
            string path = LogPath;
            // With no LogPath configured, the event is dropped without any error.
            if (String.IsNullOrEmpty(path)) return;
            string name = type.ToString();
            StringBuilder sb = new StringBuilder()
                .Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append('\t')
                .Append(name.Substring(0, 1) + name.Substring(1).ToLowerInvariant())
                .Append(' ').Append(AppName).Append(" [").Append(OneLine(msg)).Append(']');
            // The braces and the indented lines appear only when there is at least one detail
            // line. Otherwise the entry is a single line.
            if (details.Count > 0)
            {
                sb.AppendLine(" {");
                // Each detail is split on newlines, trimmed, stripped of blank lines and
                // tab-indented. Braces become parentheses so that only the closing "}" ends the
                // block.
                foreach (string d in details)
                    foreach (string l in (d ?? "").Split('\n'))
                        if (l.Trim().Length > 0) sb.Append('\t').AppendLine(l.Trim().Replace("{", "(").Replace("}", ")"));
                sb.Append('}');
            }
            sb.AppendLine();
            lock (locker)
            {
                try
                {
                    // The folder is created when it is missing. Any failure to create it or to
                    // write is ignored.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    File.AppendAllText(path, sb.ToString());
                }
                catch { }
            }
        }

        private static string OneLine(string msg)
        {
            // Example: "a[1]\r\nb" becomes "a(1) b". This keeps the message from breaking the
            // bracketed field.
            return (msg ?? "").Replace("\r", "").Replace('\n', ' ').Replace("[", "(").Replace("]", ")").Replace("{", "(").Replace("}", ")");
        }

        /// <summary>
        /// Arma un evento con información adicional antes de registrarlo.
        /// </summary>
        public class LogBuilder
        {
            private readonly string source, msg;
            private readonly RegisterEventType type;
            private readonly List<string> info = new List<string>();
            /// <summary>
            /// Entries from AddEnd go here and are always written after the info lines.
            /// </summary>
            private readonly List<string> end = new List<string>();

            public LogBuilder(string source, string msg, RegisterEventType type)
            {
                this.source = source;
                this.msg = msg;
                this.type = type;
            }

            public LogBuilder AddInfo(string name, object value)
            {
                // The value is concatenated as text, so a null value gives "name: ".
                info.Add(name + ": " + value);
                return this;
            }

            /// <summary>Información que se escribe al final del evento.</summary>
            public LogBuilder AddEnd(string name, string value)
            {
                end.Add(name + ": " + value);
                return this;
            }

            public LogBuilder AddException(Exception ex)
            {
                // Exception lines join the info list. They therefore come before every AddEnd
                // entry, whatever order the calls were made in.
                info.AddRange(ExceptionLines(ex));
                return this;
            }

            /// <summary>
            /// Escribe el evento en el archivo de log.
            /// </summary>
            public void WriteLog(bool save_db = true)
            {
                // "Source:" is always the first detail line, followed by info and then end.
                List<string> lines = new List<string> { "Source: " + source };
                lines.AddRange(info);
                lines.AddRange(end);
                Write(type, msg, lines);
            }
        }
    }
}
