using System.IO;

namespace SolsaVel.Common.Utility.Extension
{
    public static class FileExtension
    {
        /// <summary>
        /// Copies the file (creating the target folder) and clears the read-only flag of the copy,
        /// so that it can be replaced or deleted later.
        /// </summary>
        public static bool CopyAndSetFileNotReadOnly(this string sourceFileName, string destFileName, bool overwrite)
        {
            if (!File.Exists(sourceFileName))
            {
                return false;
            }
            Path.GetDirectoryName(destFileName).CreateAndSetEveryone();
            File.Copy(sourceFileName, destFileName, overwrite);
            File.SetAttributes(destFileName, File.GetAttributes(destFileName) & ~FileAttributes.ReadOnly);
            return true;
        }
    }
}
