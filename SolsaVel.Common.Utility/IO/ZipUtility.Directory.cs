using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;

namespace SolsaVel.Common.Utility.IO
{
    public static partial class ZipUtility
    {
        /// <summary>
        /// Zips every file under the directory (paths kept relative to it) into zipPath, leaving out
        /// files whose name matches one of nameExcludes and directories whose name matches one of
        /// directoryExcludes. A password is not supported: only an empty one is accepted.
        /// </summary>
        public static void ZipDirectory(string directory, string zipPath, IEnumerable<Regex> nameExcludes, IEnumerable<Regex> directoryExcludes, string password)
        {
            if (!string.IsNullOrEmpty(password))
                throw new System.NotSupportedException("Password-protected zip files are not supported.");

            var files = Directory.GetFiles(directory, "*", SearchOption.AllDirectories)
                .Where(f => Path.GetFullPath(f) != Path.GetFullPath(zipPath))
                .Where(f => nameExcludes == null || !nameExcludes.Any(r => r.IsMatch(Path.GetFileName(f))))
                .Where(f => directoryExcludes == null || !directoryExcludes.Any(r => r.IsMatch(Path.GetFileName(Path.GetDirectoryName(f)))))
                .ToList();

            if (File.Exists(zipPath))
                File.Delete(zipPath);
            using (var archive = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            {
                foreach (var file in files)
                    archive.CreateEntryFromFile(file, file.Substring(directory.TrimEnd('/', '\\').Length + 1).Replace('\\', '/'));
            }
        }
    }
}
