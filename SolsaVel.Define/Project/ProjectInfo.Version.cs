using System.Diagnostics;
using System.Reflection;

namespace SolsaVel.Define.Project
{
    public static partial class ProjectInfo
    {
        /// <summary>
        /// The file version of the program (the entry assembly, else this library), as the
        /// hardware files record it ("SwVer").
        /// </summary>
        public static string FullFileVersion => ProgramFileVersion.FileVersion ?? "0.0.0.0";

        /// <summary>
        /// True for a test build of the program: one whose product version is marked "test".
        /// </summary>
        public static bool IsTestVersion => (ProgramFileVersion.ProductVersion ?? string.Empty).ToLowerInvariant().Contains("test");

        private static FileVersionInfo ProgramFileVersion
        {
            get
            {
                var assembly = Assembly.GetEntryAssembly() ?? typeof(ProjectInfo).Assembly;
                return FileVersionInfo.GetVersionInfo(assembly.Location);
            }
        }
    }
}
