/*
 * Returns one server log file as JSON entries for the client, reading either the file named by the
 * Base64 "log" form field or the log for the current UTC day. Each trimmed, non-empty line is
 * parsed in one pass: tab-separated header lines start entries, brace-delimited lines become an
 * entry's "details", and "-- Start"/"-- End" blocks become named lists. Line text is sent
 * Base64-encoded. While "details" is set, lines are gathered rather than parsed as headers, and an
 * entry is added to the result only once its details block closes.
 */
using AppEngine.Lib;
using AppEngine.Web;
using Galterex.Process.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;

public sealed class asyncmp : AppEngine.Ajax.UserSession.JSonRequest {
    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, TAppUser user, json js) {

        string logday = Request.Form["log"];
        // With no field, the name is "Log" plus the UTC date as yyyyMMdd; otherwise the field is
        // Base64-decoded into a bare file name without extension.
        logday = string.IsNullOrEmpty(logday) ? "Log" + DateTime.UtcNow.ToString("yyyyMMdd") : Crypto.Base64Decode(logday);

        string logPath = "/logs/" + logday + ".txt";
        string logsDir = Path.GetFullPath(Context.Server.MapPath("~/logs")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(Context.Server.MapPath("~/" + logPath));
        // The mapped path must resolve inside the logs directory and exist, so a name such as
        // "../x" lands outside and is rejected; the reply then holds only the result with no
        // "list".
        if (!fullPath.StartsWith(logsDir, StringComparison.OrdinalIgnoreCase) || !File.Exists(fullPath)) {
            Response.Write(js.AddResult());
            return;
        }

        List<json> result = new List<json>();
        using (StreamReader sr = new StreamReader(fullPath)) {
            bool details = false;
            json tmp = new json(false);
            List<string> soapin = new List<string>();
            List<string> soaprt = new List<string>(); 

            string Data_date = string.Empty;

            int soapnum = 1;
            bool isNew = false;
            while (!sr.EndOfStream) {
                string line = sr.ReadLine().Trim();
                if (string.IsNullOrEmpty(line)) continue;

                if (line.StartsWith("-- Start")) {
                    var idx = line.IndexOf("--", 5);
                    // For "-- Start Foo --", idx is 13 and ncar is 13 - 10 = 3, the name "Foo" (without
                    // the closing dashes the name runs to the line's end); a name-less marker falls back
                    // to "Data1", "Data2" and so on.
                    var ncar = (idx < 0 ? line.Length + 1 : idx) - 10;
                    // Each named block is stored in the current entry under its lower-cased name,
                    // so a repeated name within one entry is added again under the same key.
                    string soap = ncar <= 0 ? "Data" + (soapnum++) : line.Substring(9, ncar);
                    soapin.Clear();
                    while (!sr.EndOfStream) {
                        line = sr.ReadLine().Trim();
                        if (string.IsNullOrEmpty(line)) continue;
                        if (line.StartsWith("-- End")) break;
                        soapin.Add(Crypto.Base64Encode(line));
                    }
                    // A block with no preceding header in the same entry takes the date of the
                    // last header read and the type "Information".
                    if (!isNew) {
                        tmp.Add("date", Data_date)
                        .Add("type", "Information");
                        isNew = true;
                    }
                    tmp.Add(soap.ToLower(), new json(false)
                        .Add("name", soap)
                        .Add("list", soapin.ToArray())
                        );
                }


                // After a block's inner loop the current line is its "-- End" marker, which closes
                // the entry here unless a details section is open.
                if (line.StartsWith("-- End") && !details) {
                    result.Add(tmp);
                    tmp = new json(false);
                    isNew = false;
                    soapnum = 1;
                    continue;
                }

                if (!details) {
                    // A header needs a tab and a space in its second field, otherwise indexing
                    // throws.
                    string[] parts = line.Split('\t');

                    Data_date = parts[0];
                    tmp.Add("date", Data_date);
                    isNew = true;

                    string dateInfo = parts[1];
                    var idx = dateInfo.IndexOf(' ');
                    string icon = dateInfo.Substring(0, idx);
                    string message = dateInfo.Substring(idx);

                    tmp.Add("type", icon);
                    idx = message.IndexOf('[');
                    var ncar = message.IndexOf(']') - idx;
                    // For " call [Timeout] x", '[' is at 6 and ']' at 14, so ncar is 8 and the
                    // message becomes "Timeout".
                    if (idx > 0)
                        message = message.Substring(idx + 1, ncar - 1);

                    tmp.Add("message", Crypto.Base64Encode(message));
                }
                else {
                    if (line != "}" && !string.IsNullOrEmpty(line))
                        soaprt.Add(Crypto.Base64Encode(line.Trim()));
                }


                // This runs after the header parse, so a header ending in "{" both starts the
                // entry and opens its details.
                if (line.Contains("{")) {
                    details = true;
                    soaprt.Clear();
                }

                if (line.Contains("}")) {
                    details = false;
                    if (soaprt.Count > 0)
                        tmp.Add("details", soaprt.ToArray());
                }

                if (!details) {
                    // Outside details each header line becomes its own entry immediately.
                    result.Add(tmp);
                    tmp = new json(false);
                    isNew = false;
                    soapnum = 1;
                }
            }
        }
        Response.Write(
              js.Add("log", logday + ".txt")
               .Add("list", result.ToArray())
               .AddResult()
            );

    }
}
