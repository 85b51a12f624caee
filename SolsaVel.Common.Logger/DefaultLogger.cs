using System;
using System.IO;

namespace SolsaVel.Common.Logger
{
    /// <summary>Where the program's log file lies until a project names another directory.</summary>
    public static class DefaultLogger
    {
        public static readonly string DEFAULT_LOG_FILE_PATH = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
        public const string FILE_NAME = "Log.txt";
    }
}
