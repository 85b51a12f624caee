using System.IO;

namespace SolsaVel.Common.Utility.Extension
{
    public static class FileExtension
    {
        /// <summary>
        /// Copies the file (creating the target folder) and clears the read-only flag of the copy,
        /// so that it can be replaced or deleted later.
        /// </summary>
        public static MyResult CopyAndSetFileNotReadOnly(this string sourceFileName, string destFileName, bool overwrite)
        {
            if (!File.Exists(sourceFileName))
            {
                return MyResult.Failure("File not found: " + sourceFileName);
            }
            // Without overwrite an existing target is kept (the IODD import copies its file twice).
            if (!overwrite && File.Exists(destFileName))
            {
                return MyResult.OK();
            }
            Path.GetDirectoryName(destFileName).CreateAndSetEveryone();
            File.Copy(sourceFileName, destFileName, overwrite);
            File.SetAttributes(destFileName, File.GetAttributes(destFileName) & ~FileAttributes.ReadOnly);
            return MyResult.OK();
        }

        /// <summary>
        /// Deletes the file, read-only or not; a missing file is no error.
        /// </summary>
        public static void SetFileNotReadOnlyAndDeleteFile(this string filePath)
        {
            if (File.Exists(filePath))
            {
                File.SetAttributes(filePath, FileAttributes.Normal);
                File.Delete(filePath);
            }
        }
    }
}
