/*
 * Imports the user's description files into the database by first staging them in a temporary
 * folder. Main returns early unless the user data folder holds at least one ESI XML file.
 * Otherwise it clears the staging folder, copies the shared data folder into it, then moves the
 * user folder's files into it and deletes the user folder. It gathers EDS, ESI and IODD files from
 * the staged "User" subfolders and imports each through DiaReader. A finally block saves the
 * database and removes the staging folder.
 */
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using PelreLin.DranoVel.EtherCATComponentAdapter.Database;
using PelreLin.DranoVel.EtherCATComponentAdapter.Database.Project;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace PelreLin.DranoVel.Network.EtherCAT.AutoImportDescriptionFile
{
    internal class AutoImportDescriptionFile
    {
        /// <summary>
        /// Staging folder that is cleared before each run and removed again afterwards, so files
        /// from a previous run cannot leak into this import.
        /// </summary>
        private static readonly string PROGRAM_DATA_TEMP_DATA_PATH = Path.Combine(@"C:\ProgramData\Delta Industrial Automation\DeviceData\EsiLib", @"~Data");

        /// <summary>
        /// Returns 0 both on the early exit and after importing; a failed import only breaks into
        /// an attached debugger.
        /// </summary>
        private static int Main()
        {
            var programDataPath = ProjectInfo.DATA_PATH;
            var programDataUserPath = ProjectInfo.DATA_PATH_USER;

            // Only ESI XML files are checked here, so a user folder holding just EDS or IODD files
            // skips the whole import.
            if (!HasUserImportedFile(programDataUserPath))
            {
                return 0;
            }

            // 檔案需要搬移，以解決 DB 和資料夾不同步的問題（資料夾被刪除）
            DeleteTempFile();
            // The copy must come before the move: when a user file has the same relative path as a
            // copied data file, MoveDirectory deletes the copy first, so the user's version is the
            // one imported.
            CopyDirectory(programDataPath, PROGRAM_DATA_TEMP_DATA_PATH);
            MoveDirectory(programDataUserPath, PROGRAM_DATA_TEMP_DATA_PATH);
            // Failures in the staging steps above happen before this try, so in that case SaveDb
            // and the final cleanup do not run.
            try
            {
                // Note: 確保暫時檔案來源不會被刪除，還可以讓兩邊的檔名不會相同（於 MoveDirectory 時）
                var filesPathAndType = GetUserImportedFilePath(PROGRAM_DATA_TEMP_DATA_PATH);

                // Create folder if not exist to match database(import failed if folder is not exist, but db still remain info)
                if (DatabaseEnvironmentManager.IsInitializationComplete && !Directory.Exists(programDataPath))
                {
                    programDataPath.CreateAndSetEveryone();
                }

                foreach (var (fileType, filePath) in filesPathAndType)
                {
                    // The return value is used only to trigger a break; later files are still
                    // imported after one fails.
                    if (!DiaReader.ImportDescriptionFromFilePath(fileType, filePath, false) && Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                }
            }
            finally
            {
                // Runs even if an import throws, so the database is saved and the staging folder
                // removed in every path that reaches the try.
                DiaReader.SaveDb();
                DeleteTempFile();
            }

            return 0;
        }

        private static void DeleteTempFile()
        {
            if (Directory.Exists(PROGRAM_DATA_TEMP_DATA_PATH))
            {
                CmdRmdir(PROGRAM_DATA_TEMP_DATA_PATH);
            }
        }

        private static void CopyDirectory(string source, string target)
        {
            // ref: https://stackoverflow.com/a/58779/10355406
            string sourcePath = source.TrimEnd('\\', ' ');
            // Trailing separators are trimmed because GetDirectoryName returns keys without one;
            // this keeps the prefix Replace below matching.
            string targetPath = target.TrimEnd('\\', ' ');

            // Grouping by containing directory lets each target directory be created once before
            // its files are copied; source directories with no files are not recreated.
            foreach (var g in Directory.EnumerateFiles(sourcePath, "*", SearchOption.AllDirectories).GroupBy(s => Path.GetDirectoryName(s)))
            {
                // Create folder
                string dest = g.Key.Replace(sourcePath, targetPath);
                // Example: with source C:\Data and target C:\Tmp, the key C:\Data\ESI\User becomes
                // C:\Tmp\ESI\User.
                dest.CreateAndSetEveryone();

                foreach (var file in g)
                {
                    string targetFilePath = Path.Combine(dest, Path.GetFileName(file));
                    if (File.Exists(targetFilePath)) // Replace file
                    {
                        File.Delete(targetFilePath);
                    }
                    File.Copy(file, targetFilePath);
                }
            }
        }

        private static void MoveDirectory(string source, string target)
        {
            // ref: https://stackoverflow.com/a/58779/10355406
            string sourcePath = source.TrimEnd('\\', ' ');
            string targetPath = target.TrimEnd('\\', ' ');

            foreach (var g in Directory.EnumerateFiles(sourcePath, "*", SearchOption.AllDirectories).GroupBy(s => Path.GetDirectoryName(s)))
            {
                // Create folder
                string dest = g.Key.Replace(sourcePath, targetPath);
                dest.CreateAndSetEveryone();

                foreach (var file in g)
                {
                    string targetFilePath = Path.Combine(dest, Path.GetFileName(file));
                    if (File.Exists(targetFilePath)) // Replace file
                    {
                        File.Delete(targetFilePath);
                    }
                    // Same layout mapping as CopyDirectory, but the files leave the source.
                    File.Move(file, targetFilePath);
                }
            }

            // Uses the untrimmed source path and removes the now-empty directory tree that the
            // moves left behind.
            Directory.Delete(source, recursive: true);
        }
        private static void CmdRmdir(string path)
        {
            // 解決無法刪除的問題，以 CMD 為主，解決完後再回來，兼具效能
            // 問題：在 .NET 下判斷檔案可讀寫後仍然無法刪除，並有其他 Process 正在使用
            // Handle.exe 沒用
            var safePath = (path ?? string.Empty).Replace("\"", string.Empty);
            var startInfo = new ProcessStartInfo();
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            startInfo.FileName = "cmd.exe";
            // Quotes were stripped from the path so it cannot end the quoted argument early; /s
            // removes the whole tree and /q skips the confirmation prompt.
            startInfo.Arguments = $@"/c rmdir /s /q ""{safePath}""";
            using (var exeProcess = Process.Start(startInfo))
            {
                // Returns once the process exits or after ten minutes, whichever comes first; the
                // exit code is not read.
                exeProcess.WaitForExit(600000); // 60 * 10 * 1000 = 600_000 = 10 min
            }
        }

        /// <summary>
        /// 取得使用者透過 DIA Studio 匯入的檔案，若未匯入則回傳空值
        /// </summary>
        /// <param name="importedFolder">被匯入檔案的資料夾路徑</param>
        /// <returns>若未匯入則回傳空值</returns>
        private static List<(FileTypeCode code, string path)> GetUserImportedFilePath(string importedFolder)
        {
            // Entries are added in a fixed order (EDS, then ESI, then IODD), which is the order
            // Main imports them in.
            var paths = new List<(FileTypeCode code, string path)>();

            var parentEdsUserPath = Path.Combine(importedFolder, "Description File", "EIP_EDS", "User");
            if (Directory.Exists(parentEdsUserPath))
            {
                string[] edsCompiledFiles = Directory.GetFiles(parentEdsUserPath, "*.eds", SearchOption.AllDirectories);
                foreach (var file in edsCompiledFiles)
                {
                    // EDS files are added by extension alone, without a content check.
                    paths.Add((FileTypeCode.EtherNetIPEdsOwn, file));
                }
            }

            var esiUserPath = Path.Combine(importedFolder, "Description File", "ESI", "User");
            if (Directory.Exists(esiUserPath))
            {
                string[] esiFiles = Directory.GetFiles(esiUserPath, "*.xml", SearchOption.AllDirectories);
                foreach (var file in esiFiles)
                {
                    // check 是否為 EtherCAT 檔案，以 ESI 為主
                    if (EsiReader.CheckFileIsEtherCATInfo(file))
                    {
                        paths.Add((FileTypeCode.ESI, file));
                    }
                }
            }

            var parentIoddUserPath = Path.Combine(importedFolder, "Description File", "IODD", "User");
            if (Directory.Exists(parentIoddUserPath))
            {
                string[] ioddFiles = Directory.GetFiles(parentIoddUserPath, "*.xml", SearchOption.AllDirectories);
                foreach (var file in ioddFiles)
                {
                    // IODD files are taken by extension alone, unlike ESI files, which must pass
                    // the EtherCAT check.
                    paths.Add((FileTypeCode.IODD, file));
                }
            }

            return paths;
        }

        /// <summary>
        /// Returns true as soon as any .xml exists anywhere under the ESI User folder, including
        /// its subfolders, and false if that folder is missing.
        /// </summary>
        private static bool HasUserImportedFile(string importedFolder)
        {
            var esiUserPath = Path.Combine(importedFolder, "Description File", "ESI", "User");
            if (Directory.Exists(esiUserPath))
            {
                string[] esiFiles = Directory.GetFiles(esiUserPath, "*.xml", SearchOption.AllDirectories);
                if (esiFiles.Any())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
