/*
 * Lists the themes found as *.txt files in ~/css/thm/ and marks the one stored as the user's Theme
 * setting. Each file's lower-case name without .txt is the theme id, and its display name is that
 * id with dashes turned into spaces and passed through Text.ProperCase. Each file is read line by
 * line for its primary and secundary values. A theme is flagged current when its id matches the
 * setting, with both compared in upper case.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using AppEngine.Lib;
using AppEngine.Web;
using Galterex.Process;
using Galterex.Process.Data;
using System.IO;
using Galterex.Process.Data.Dao;

public class gtThmLst : AppEngine.Ajax.UserSession.JSonRequest
{
    public override void Load(HttpResponse Response, HttpRequest Request, HttpContext Context, Galterex.Process.Data.TAppUser user, AppEngine.Web.json js)
    {
        string pths = "/css/thm/";
        string ServerPath = Context.Server.MapPath("~" + pths);
        List<AppEngine.Web.json> themes = new List<AppEngine.Web.json>();
        // "blue" is used when the user has no Theme setting. A missing folder gives an empty list,
        // not an error.
        string current = TAppUserConfiguration.getConfiguration(user._ID, "Theme", "blue").ToUpper();

        if (Directory.Exists(ServerPath))
        {
            DirectoryInfo d = new DirectoryInfo(ServerPath);

            foreach (FileInfo file in d.GetFiles("*.txt"))
            {
                string fileID = file.Name.ToLower().Replace(".txt", string.Empty);
                string name = Text.ProperCase(fileID.Replace("-", " "));
                string primary = string.Empty;
                string secundary = string.Empty;

                using (var sr = new StreamReader(file.FullName))
                {
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine().Trim();
                        // Blank lines and lines starting with ';' are skipped. Among lines with at
                        // least two '|' columns the last one wins: "a|b" followed by "c|d" leaves
                        // primary "c" and secundary "d". A file with no such line sends two empty
                        // strings.
                        if (!Text.IsNullOrEmpty(line) && line[0] != ';')
                        {
                            string[] cols = line.Split('|');
                            if (cols.Length >= 2)
                            {
                                primary = cols[0];
                                secundary = cols[1];
                            }
                        }
                    }
                }

                themes.Add(new AppEngine.Web.json(false)
                                .Add("name", name)
                                .Add("file", fileID)
                                .Add("primary", primary)
                                .Add("secundary", secundary)
                                .Add("isCurrent", (current == fileID.ToUpper()))
                        );
            }
        }
        Response.Write(js.Add("list", themes.ToArray()).AddResult());
    }
}
