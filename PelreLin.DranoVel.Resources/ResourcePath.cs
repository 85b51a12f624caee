namespace PelreLin.DranoVel.Resources
{
    /// <summary>
    /// Where the suite's shared data lies: the registry key and value that name the common folder
    /// (64-bit view first, then the 32-bit view).
    /// </summary>
    public static class ResourcePath
    {
        public const string REGISTRY_DEVICEDATA_PATH_64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\PelreLin\DIAStudio";
        public const string REGISTRY_DEVICEDATA_PATH_32 = @"HKEY_LOCAL_MACHINE\SOFTWARE\PelreLin\DIAStudio";
        public const string DIASTUDIO_COMMON_PATH_REG_KEY = "CommonPath";

        /// <summary>
        /// The folder of the help manuals, beside the program; the names below are the manuals'
        /// file name stems (see <see cref="PelreLin.DranoVel.Resources.Manual"/>).
        /// </summary>
        public static readonly string ApplicationLocation = System.AppDomain.CurrentDomain.BaseDirectory;

        public static readonly string Manual = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "Manual");
        public const string InstructionManual = "InstructionManual";
        public const string DfbUserManual = "DfbUserManual";
        // the software's own manual, opened from the shell's help menu (182)
        public const string SoftwareManual = "SoftwareManual";
    }
}
