// Stand-in for the Bugly crash-report SDK's BuglyAgent and LogSeverity (reports nothing; keeps what it was told).
using System.Collections.Generic;

/// <summary>
/// Only LogError exists here; Bugly's enum also has other levels such as LogWarning.
/// </summary>
public enum LogSeverity
{
    LogError
}

public static class BuglyAgent
{
    // "Method|args", e.g. "ConfigDefault|<channel>,<version>,,0".
    public static List<string> Events = new List<string>();

    public static void ConfigDebugMode(bool enable) { Events.Add("ConfigDebugMode|" + enable); }

    public static void ConfigDefault(string channel, string version, string user, long delay)
    {
        Events.Add("ConfigDefault|" + string.Join(",", channel, version, user, delay.ToString()));
    }

    public static void ConfigAutoReportLogLevel(LogSeverity level) { Events.Add("ConfigAutoReportLogLevel|" + level); }

    public static void ConfigAutoQuitApplication(bool autoQuit) { Events.Add("ConfigAutoQuitApplication|" + autoQuit); }

    public static void InitWithAppId(string appId) { Events.Add("InitWithAppId|" + appId); }

    public static void EnableExceptionHandler() { Events.Add("EnableExceptionHandler|"); }
}
