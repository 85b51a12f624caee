using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace SolsaVel.Common.Utility.Extension
{
    public static partial class DirectoryExtension
    {
        /// <summary>
        /// Writes the text to the file, creating the file's folder first when it does not exist.
        /// </summary>
        public static void WriteTextWheneverDirectoryExistsOrNot(this string path, string content)
        {
            var directory = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }

            File.WriteAllText(path, content);
        }

        /// <summary>
        /// Creates the folder (and its parents) and, on Windows, gives Everyone full control of it
        /// so that every user of the machine can write the shared data.
        /// </summary>
        public static void CreateAndSetEveryone(this string path)
        {
            var directory = Directory.CreateDirectory(path);
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                var security = directory.GetAccessControl();
                security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                    FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow));
                directory.SetAccessControl(security);
            }
        }

        /// <summary>
        /// Copies the folder with all it holds; an existing file is replaced only when overwrite is
        /// set. False when the source folder does not exist or a file cannot be copied.
        /// </summary>
        public static bool Copy(this string sourceDirectory, string destinationDirectory, bool overwrite)
        {
            if (!Directory.Exists(sourceDirectory))
            {
                return false;
            }
            try
            {
                destinationDirectory.CreateAndSetEveryone();
                foreach (var file in Directory.GetFiles(sourceDirectory))
                {
                    var target = Path.Combine(destinationDirectory, Path.GetFileName(file));
                    if (overwrite || !File.Exists(target))
                    {
                        File.Copy(file, target, overwrite);
                    }
                }
                foreach (var folder in Directory.GetDirectories(sourceDirectory))
                {
                    if (!folder.Copy(Path.Combine(destinationDirectory, Path.GetFileName(folder)), overwrite))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Brings the destination folder level with the source as robocopy does: files missing there
        /// or differing in size or time are copied. ReturnValue tells whether any file was copied.
        /// </summary>
        public static MyResult<bool> RoboCopy(this string sourceDirectory, string destinationDirectory)
        {
            try
            {
                var copied = false;
                foreach (var file in Directory.GetFiles(sourceDirectory, "*", SearchOption.AllDirectories))
                {
                    var target = new FileInfo(Path.Combine(destinationDirectory, file.Substring(sourceDirectory.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)));
                    var source = new FileInfo(file);
                    if (target.Exists && target.Length == source.Length && target.LastWriteTimeUtc == source.LastWriteTimeUtc)
                    {
                        continue;
                    }
                    Directory.CreateDirectory(target.DirectoryName);
                    source.CopyTo(target.FullName, true);
                    copied = true;
                }
                return MyResult<bool>.OK(copied);
            }
            catch (Exception err)
            {
                return MyResult<bool>.Failure(err.Message);
            }
        }

        /// <summary>
        /// Deletes the folder with all it holds, read-only files too.
        /// </summary>
        public static void Delete(this string path)
        {
            foreach (var file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
            {
                File.SetAttributes(file, FileAttributes.Normal);
            }
            Directory.Delete(path, true);
        }
    }
}
