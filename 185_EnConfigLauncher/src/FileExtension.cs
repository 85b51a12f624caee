/*
 * Copies a file over an existing destination after clearing that destination's read-only flag,
 * since File.Copy with overwrite fails on a read-only target.
 */
using System.IO;

namespace EnConfigLauncher
{
    public static class FileExtension
    {
        public static void CopyAndSetFileNotReadOnly(string sourcePath, string destFilePath)
        {
            if (File.Exists(destFilePath))
            {
                var info = new FileInfo(destFilePath);
                if (info.IsReadOnly)
                {
                    info.IsReadOnly = false;
                }
            }

            File.Copy(sourcePath, destFilePath, true);
        }
    }
}
