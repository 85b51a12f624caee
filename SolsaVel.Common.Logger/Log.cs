using System;
using System.Diagnostics;
using System.IO;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Logger
{
    /// <summary>
    /// Writes log entries, each with its time and level, to the trace listeners of the program
    /// and, once a directory is given, to the file Log.txt in it.
    /// </summary>
    public static class Log
    {
        private static string _directory;

        private static ILogProvider _provider;

        /// <summary>
        /// A host that takes the entries as well (a component shows them in its own list); null stops that.
        /// </summary>
        public static void SetProvider(ILogProvider provider)
        {
            _provider = provider;
        }

        public static void Write(Level level, string message)
        {
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}";
            Trace.WriteLine(line);
            _provider?.Write(level, message);
            if (!string.IsNullOrEmpty(_directory))
                File.AppendAllText(Path.Combine(_directory, "Log.txt"), line + Environment.NewLine);
        }

        /// <summary>
        /// The directory the entries are written to from now on (created when missing).
        /// </summary>
        public static void ChangeDirectory(string path)
        {
            if (!string.IsNullOrEmpty(path))
                Directory.CreateDirectory(path);
            _directory = path;
        }

        public static void Debug(string message) => Write(Level.Debug, message);

        public static void Error(string message) => Write(Level.Error, message);

        public static void Warn(string message) => Write(Level.Warn, message);
    }

    /// <summary>
    /// Takes the log entries of the program besides the trace and the file.
    /// </summary>
    public interface ILogProvider
    {
        void Write(Level level, string message);
    }
}
