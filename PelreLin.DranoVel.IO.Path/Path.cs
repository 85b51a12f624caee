using System;

namespace PelreLin.DranoVel.IO
{
    /// <summary>
    /// Paths of a project's files kept relative to the project (or solution) directory.
    /// </summary>
    public static class Path
    {
        /// <summary>
        /// The path of <paramref name="path"/> seen from the directory <paramref name="basePath"/>;
        /// the directory itself gives an empty string.
        /// </summary>
        public static string GetRelativePath(string basePath, string path)
        {
            string baseFull = System.IO.Path.GetFullPath(basePath);
            if (!baseFull.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += System.IO.Path.DirectorySeparatorChar;
            }
            Uri relative = new Uri(baseFull).MakeRelativeUri(new Uri(System.IO.Path.GetFullPath(path)));
            return Uri.UnescapeDataString(relative.ToString()).Replace('/', System.IO.Path.DirectorySeparatorChar);
        }

        /// <summary>The full path of <paramref name="relativePath"/> under the directory <paramref name="basePath"/>.</summary>
        public static string GetAbsolutePath(string basePath, string relativePath)
        {
            return System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, relativePath ?? string.Empty));
        }

        /// <summary>True when the path names an existing directory.</summary>
        public static bool IsDirectory(string path)
        {
            return System.IO.Directory.Exists(path);
        }
    }
}
