using System.IO;

namespace SolsaVel.Common.Utility.Extension
{
    public static partial class DirectoryExtension
    {
        /// <summary>Whether a file or a directory stands at the path.</summary>
        public static bool FileOrDirectoryExists(string path) => File.Exists(path) || Directory.Exists(path);
    }
}
