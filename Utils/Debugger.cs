using System;
using System.IO;
using System.Text;

namespace Utils
{
    /// <summary>
    /// The exchange log of one operation: with DebugFlag on, the lines added between StartRecord
    /// and EndRecord are written to "DebugFileName.log" in the temporary folder.
    /// </summary>
    public static class Debugger
    {
        private static readonly StringBuilder _log = new StringBuilder();

        public static bool DebugFlag { get; set; }

        public static string DebugFileName { get; set; } = "Debug";

        public static void StartRecord()
        {
            _log.Clear();
        }

        public static void AddStringToDebugLog(string text)
        {
            if (DebugFlag)
                _log.AppendLine(text);
        }

        public static void EndRecord()
        {
            if (DebugFlag)
                File.WriteAllText(Path.Combine(Path.GetTempPath(), DebugFileName + ".log"), _log.ToString());
        }
    }
}
