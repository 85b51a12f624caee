using System.Diagnostics;

namespace PelreLin.DranoVel.WinOS
{
    /// <summary>Calls into the operating system.</summary>
    public static class WinApi
    {
        /// <summary>Writes an error entry of the source into the Windows application event log.</summary>
        public static void WriteToWindowsEvent(string source, string message)
        {
            EventLog.WriteEntry(source, message, EventLogEntryType.Error);
        }
    }
}
