/*
 * Recursively copies a folder tree into a target folder. Each target folder is created if needed
 * and given a full-control rule for the world SID before anything is copied into it. Copy recurses
 * into subfolders and hands each file to FileExtension.CopyAndSetFileNotReadOnly, so read-only
 * destination files are still overwritten. Any exception ends the copy with false, and entries
 * already copied stay in place.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

namespace EnConfigLauncher
{
    internal static class DirectoryExtension
    {
        /// <summary>
        /// Returns false when the source is missing or any step throws. A failed subfolder copy
        /// stops the loop at once, so later entries are not copied.
        /// </summary>
        public static bool Copy(string sourcePath, string targetPath)
        {
            try
            {
                if (!Directory.Exists(sourcePath))
                    return false;
                CreateAndSetEveryone(targetPath);

                // Appending the separator lets entry names be joined by plain concatenation; for
                // example, target C:\Data plus file a.txt gives C:\Data\a.txt.
                if (targetPath.Last() != Path.DirectorySeparatorChar)
                    targetPath += Path.DirectorySeparatorChar;

                foreach (var item in Directory.GetFileSystemEntries(sourcePath))
                {
                    if (Directory.Exists(item))
                    {
                        if (!Copy(item, targetPath + Path.GetFileName(item)))
                            return false;
                    }
                    else
                        FileExtension.CopyAndSetFileNotReadOnly(item, targetPath + Path.GetFileName(item));
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public static void CreateAndSetEveryone(string folderPath)
        {
            if (!Directory.Exists(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
            SetRoleEveryone(folderPath);
        }
        public static bool FileOrDirectoryExists(string file)
        {
            return Directory.Exists(file) || File.Exists(file);
        }

        public static void WriteTextWheneverDirectoryExistsOrNot(string path, string content)
        {
            CreateAndSetEveryone(System.IO.Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        /// <summary>
        /// Applies a new security descriptor holding one full-control allow rule for the world SID,
        /// which subfolders and files inherit. Errors are swallowed, so the caller continues even
        /// when permissions cannot be set.
        /// </summary>
        private static void SetRoleEveryone(string folderPath)
        {
            try
            {
                DirectorySecurity dSecurity = new DirectorySecurity();

                var sidEveryone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                dSecurity.AddAccessRule(new FileSystemAccessRule(
                       sidEveryone,
                       FileSystemRights.FullControl,
                       InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                       PropagationFlags.None,
                       AccessControlType.Allow));
                Directory.SetAccessControl(folderPath, dSecurity);
            }
            catch (Exception)
            {
            }
        }
    }
}
