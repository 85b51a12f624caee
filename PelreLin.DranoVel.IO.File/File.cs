namespace PelreLin.DranoVel.IO
{
    /// <summary>
    /// File and folder helpers of the suite.
    /// </summary>
    public static class File
    {
        /// <summary>Deletes the file (added for 117's oscilloscope).</summary>
        public static void Delete(string path)
        {
            System.IO.File.Delete(path);
        }

        /// <summary>Text encodings WriteFile writes in.</summary>
        public enum Encode
        {
            UTF8,
            Utf8NoBOM,
        }

        /// <summary>
        /// Writes the text to the file, creating its folder; UTF8 writes a byte order mark, Utf8NoBOM none.
        /// </summary>
        public static void WriteFile(string path, string content, Encode encode)
        {
            var folder = System.IO.Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
                System.IO.Directory.CreateDirectory(folder);
            System.IO.File.WriteAllText(path, content, new System.Text.UTF8Encoding(encode == Encode.UTF8));
        }

        public static void Copy(string source, string target, bool overwrite)
        {
            System.IO.File.Copy(source, target, overwrite);
        }

        /// <summary>The path with the extension (".csv") added when it does not end with it.</summary>
        public static string FileExtensionCheck(string path, string extension)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(extension))
                return path;
            return path.EndsWith(extension, System.StringComparison.OrdinalIgnoreCase) ? path : path + extension;
        }

        public static bool IsExist_File(string path)
        {
            return System.IO.File.Exists(path);
        }

        public static bool IsExist_Folder(string path)
        {
            return System.IO.Directory.Exists(path);
        }

        public static void CreateFolder(string path)
        {
            System.IO.Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Copies a folder with its sub-folders, overwriting files that exist.
        /// </summary>
        public static void CopyDir(string source, string target)
        {
            System.IO.Directory.CreateDirectory(target);
            foreach (var file in System.IO.Directory.GetFiles(source))
                System.IO.File.Copy(file, System.IO.Path.Combine(target, System.IO.Path.GetFileName(file)), true);
            foreach (var dir in System.IO.Directory.GetDirectories(source))
                CopyDir(dir, System.IO.Path.Combine(target, System.IO.Path.GetFileName(dir)));
        }
    }
}
