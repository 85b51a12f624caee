namespace SolsaVel.Define.Project
{
    /// <summary>
    /// Values that a host program sets before ProjectInfo is first used, in place of its default
    /// data folders and database version.
    /// </summary>
    public static class ProjectInfoInitParameters
    {
        public static string ProjectDataPath { get; private set; }
        public static string ProjectDataPathUser { get; private set; }
        public static string DatabaseVersion { get; private set; }

        public static void OverrideProjectDataPath(string path)
        {
            ProjectDataPath = path;
        }

        public static void OverrideProjectDataPath(string path, string userPath)
        {
            ProjectDataPath = path;
            ProjectDataPathUser = userPath;
        }

        public static void OverrideDatabaseVersion(string version)
        {
            DatabaseVersion = version;
        }
    }
}
