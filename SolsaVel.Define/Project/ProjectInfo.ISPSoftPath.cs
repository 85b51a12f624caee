namespace SolsaVel.Define.Project
{
    public static partial class ProjectInfo
    {
        /// <summary>
        /// The install folder of the PLC programming software (its App Paths entry in the registry,
        /// else the 32-bit view's); null when it is not installed.
        /// </summary>
        public static string GetISPSoftPath()
        {
            const string name = "Path";
            var path = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\MicroSoft\Windows\CurrentVersion\App Paths\NewISPSoft.exe", name, null);
            if (string.IsNullOrWhiteSpace(path))
                path = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\Wow6432Node\Microsoft\Windows\CurrentVersion\APP Paths\NewISPSoft.exe", name, null);
            return path;
        }
    }
}
