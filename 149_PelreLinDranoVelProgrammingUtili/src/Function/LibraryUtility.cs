namespace PelreLin.DranoVel.Programming.Utility.Function
{
    using System;
    using System.IO;

    /// <summary>
    /// The static library utility.
    /// </summary>
    public static class LibraryUtility
    {
        /// <summary>
        /// The system library.
        /// </summary>
        public static readonly string System_Library = "System Library";

        /// <summary>
        /// The user library.
        /// </summary>
        public static readonly string User_Library = "User Library";

        /// <summary>
        /// Get the library folder.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        /// <param name="IsSystemLibrary">Indicate whether the system library.</param>
        /// <param name="series">The series.</param>
        /// <returns>Library folder.</returns>
        public static string GetLibraryFolder(string folderPath, bool IsSystemLibrary, string series = "")
        {
            // Only the system library may sit directly under its root folder with no device-type
            // subfolder; user libraries always get a device-type subfolder.
            if (IsSystemLibrary)
            {
                // Only an exact empty series skips the subfolder; a null series fails in
                // GetDeviceType.
                if (series == string.Empty)
                {
                    return Path.Combine(folderPath, System_Library);
                }
                return Path.Combine(folderPath, System_Library, GetDeviceType(series));
            }
            return Path.Combine(folderPath, User_Library, GetDeviceType(series));
        }

        /// <summary>
        /// Convert series to device type.
        /// </summary>
        /// <param name="Series">The series.</param>
        /// <returns> Device type. </returns>
        public static string GetDeviceType(string Series)
        {
            // Order matters: "SOLRADEX" is tested before "AS", because every name containing "SOLRADEX" also
            // contains "AS" and would otherwise map to "AS". Matching is a substring test on the
            // upper-cased name, so "XASDY" maps to "SOLRADEX".
            if (Series.ToUpper().Contains("SOLRADEX"))
            {
                return "SOLRADEX";
            }
            else if (Series.ToUpper().Contains("QUAMEVIK"))
            {
                return "QUAMEVIK";
            }
            else if (Series.ToUpper().Contains("M300"))
            {
                return "M300";
            }
            else if (Series.ToUpper().Contains("C2000"))
            {
                return "C2000";
            }
            else if (Series.ToUpper().Contains("VFD"))
            {
                return "VFD";
            }
            else if (Series.ToUpper().Contains("AS"))
            {
                return "AS";
            }
            else if (Series.ToUpper().Contains("DTC"))
            {
                return "DTC";
            }
            else if (Series.ToUpper().Contains("DVP"))
            {
                return "DVP";
            }
            else
            {
                // Any series matching none of the listed families shares this one folder.
                return "Miscellaneous";
            }
        }
    }
}
