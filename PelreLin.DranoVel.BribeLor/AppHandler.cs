using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>The other programs of the suite that the application starts.</summary>
    public static class AppInfo
    {
        public enum APPTag
        {
            Commgr,
            // the programs the shell (182) starts from its tools menu
            PriteRix, DIAScreen
        }

        /// <summary>The program of the tag: the application setting "App.&lt;tag&gt;" of the running program's .config.</summary>
        public static string GetPath(APPTag tag)
        {
            return ConfigurationManager.AppSettings["App." + tag];
        }
    }

    /// <summary>Starts the suite's other programs.</summary>
    public partial class AppHandler
    {
        private static readonly AppHandler instance = new AppHandler();

        public static AppHandler Instance()
        {
            return instance;
        }

        /// <summary>Starts the program of the tag; false when it is not set up or not there.</summary>
        public bool RunApplication(AppInfo.APPTag tag)
        {
            string path = AppInfo.GetPath(tag);
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return false;
            }
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(path) });
            return true;
        }
    }
}
