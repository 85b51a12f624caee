using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.IO;
using RegInfo = PelreLin.DIAStudio.RegInfo;

namespace PelreLin.DranoVel.Programming.Compilation
{
    /// <summary>
    /// The static class for providing the information for compile.
    /// </summary>
    public static class GunCdefinition
    {
        /// <summary>
        /// Gets the native C path.
        /// </summary>
        public static string NativeCPath { get { return System.Windows.Forms.Application.StartupPath + "\\Programming\\NativeC\\"; } }

        /// <summary>
        /// Gets the native C source path.
        /// </summary>
        public static string NativeCSourcePath
        {
            // The property rebuilds the path from the registry-derived directory on every read, so
            // a change to that directory is picked up without restarting the tool.
            get
            {
                // The trailing separator lets callers append a file name directly. Unlike
                // NativeCPath, this folder sits under the versioned designer directory rather than
                // the application startup folder.
                return RegInfo.RegitryInfo.GetDeltaDesignerDirPathWithVersion() + "\\Programming\\C_Source_Tmp\\";

            }
        }

        /// <summary>
        /// Gets the native C output path.
        /// </summary>
        public static string NativeCOutputPath
        {
            // The folder name already ends with a separator, so the result can be joined straight
            // to a file name without adding another one.
            get { return RegInfo.RegitryInfo.GetDeltaDesignerDirPathWithVersion() + "\\Programming\\" + NativeCOutputFolderName; }
        }

        /// <summary>
        /// Gets the name of the native C output folder.
        /// </summary>
        public static string NativeCOutputFolderName { get { return "C_Output\\"; } }
    }
}
