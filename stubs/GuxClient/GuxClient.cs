// Stand-in for the usage-statistics COM client (GUXClientLib): instead of sending each logged
// action to the statistics site, it appends it to a local log file.
using System;
using System.IO;

namespace GUXClientLib
{
    /// <summary>One log record: the application, its version, and the last action with its JSON.</summary>
    public class GuxLogBaseClass
    {
        internal string AppName = "";
        internal string AppVersion = "";
        internal string Action = "";
        internal string JsonData = "";

        public void InitLog(string appName, string appVersion)
        {
            AppName = appName;
            AppVersion = appVersion;
        }

        public void LogAction(string action, string jsonData)
        {
            Action = action;
            JsonData = jsonData;
        }
    }

    /// <summary>Writes each record it is given as a tab-separated line of GuxClient.log in the temp folder.</summary>
    public class GUXClientClass
    {
        private static readonly string LogPath = Path.Combine(Path.GetTempPath(), "GuxClient.log");

        public void Log(GuxLogBaseClass log)
        {
            File.AppendAllText(LogPath, string.Join("\t", log.AppName, log.AppVersion, log.Action, log.JsonData) + Environment.NewLine);
        }
    }
}
