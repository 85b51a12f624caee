namespace SolsaVel.Define.Project
{
    public static partial class ProjectInfo
    {
        /// <summary>The program's file version as major.minor.build (the splash screen shows it).</summary>
        public static string FileVersion
        {
            get
            {
                System.Version version;
                return System.Version.TryParse(FullFileVersion, out version) ? version.ToString(3) : FullFileVersion;
            }
        }
    }
}

namespace SolsaVel.Define.Project
{
    public static partial class ProjectInfo
    {
        /// <summary>The configurator's name, its window title while no project is open.</summary>
        public const string SOFTWARE_NAME = "HWCONFIG";
    }
}
