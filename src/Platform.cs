/*
 * Static access to platform-wide values. Name and version are fixed strings, while domain, cache
 * sequence, debug flag and support mail come from application configuration with built-in
 * fallbacks. IsDebug returns the setting as text, "0" by default, not as a bool.
 */
using System;
using System.Web;

/// <summary>
/// Descripción breve de Platform
/// </summary>
public static class Platform
{
    public static string Name()
    {
        return "EquiProcesos";
    }

    public static string GetCurrentDomain(HttpContext Context)
    {
        return AppEngine.Settings.ConfigurationManager.GetString("appdomain", "http://localhost:54721/");
    }
    public static string CacheSequence()
    {
        return AppEngine.Settings.ConfigurationManager.GetString("cachesequence", "0");
    }
    public static string IsDebug()
    {
        return AppEngine.Settings.ConfigurationManager.GetString("IsDebug", "0");
    }
    public static string SupportMail()
    {
        return AppEngine.Settings.ConfigurationManager.GetConfiguration("SupportMail", "support@provider.example");
    }
    public static string Version()
    {
        return "v.1.2.0 Update:May2023";
    }
}
