using System.Diagnostics;
using System.Globalization;
using System.IO;

namespace PelreLin.DranoVel.Resources
{
    /// <summary>
    /// Finds and opens the compiled help manuals that ship in a resource folder. A manual is the
    /// file "&lt;filename&gt;&lt;culture&gt;.chm"; when the current culture has none, the English one is taken.
    /// </summary>
    public static class Manual
    {
        private const string DefaultCulture = "en-US";

        public static string GetCombineExistManualPath(string resourcePath, string filename, CultureInfo culture)
        {
            var path = Path.Combine(resourcePath, filename + culture.Name + ".chm");
            if (!File.Exists(path))
            {
                path = Path.Combine(resourcePath, filename + DefaultCulture + ".chm");
            }
            return path;
        }

        public static void OpenManul(string resourcePath, string filename, string keyword, CultureInfo culture)
        {
            var path = GetCombineExistManualPath(resourcePath, filename, culture);
            if (File.Exists(path))
            {
                Process.Start(path);
            }
        }

        /// <summary>The topic of a manual that is not a programming manual (the shell's help, 182).</summary>
        public static void OpenManulByTopic(string resourcePath, string filename, string keyword, CultureInfo culture)
        {
            OpenManulByTopic(resourcePath, filename, keyword, culture, false);
        }

        public static void OpenManulByTopic(string resourcePath, string filename, string keyword, CultureInfo culture, bool isPrograming)
        {
            var path = GetCombineExistManualPath(resourcePath, filename, culture);
            if (File.Exists(path))
            {
                Process.Start("hh.exe", "ms-its:" + path + "::/" + keyword + ".htm");
            }
        }

        public static string GetManualWebbrowserPathByTopic(string resourcePath, string filename, string productSuffixName, string keyword, CultureInfo culture)
        {
            if (!string.IsNullOrEmpty(productSuffixName))
            {
                filename += productSuffixName + "_";
            }
            return "ms-its:" + GetCombineExistManualPath(resourcePath, filename, culture) + "::/" + keyword + ".htm";
        }
    }
}
