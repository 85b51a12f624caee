using System.IO;

namespace PelreLin.DranoVel.Common.Utility
{
    /// <summary>
    /// Folder operations of the project files.
    /// </summary>
    public static class DirectoryUtility
    {
        /// <summary>
        /// Deletes the folder with all it holds; read-only files are made writable first so they go too.
        /// </summary>
        public static void Delete(string path)
        {
            foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }

            Directory.Delete(path, true);
        }
    }
}
