/*
 * A console tool, driven by one command-line switch, that moves the product's user-imported device
 * description files (EDS, ESI, IODD) from one data folder to another. Main makes sure the
 * ProgramData "Data" folder exists and then dispatches on the switch. With /I, the current Data
 * tree is moved into a sibling "~Data" folder, Data is refilled from the install path's Data
 * folder, and an Import.ini is written inside ~Data that lists every user file found in the moved
 * tree. /GetImportedCountFromIni and /F read that ini, so they depend on an earlier /I run. /D
 * deletes ~Data, and the ini with it.
 */
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Project;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Define.Enum;

#pragma warning disable CA1416
namespace AutoImportDescriptionFile
{
    internal class AutoImportDescriptionFile
    {
        private static readonly string PROGRAM_DATA_DATA_PATH = System.IO.Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "Data");
        /// <summary>
        /// Holds the previous Data tree during migration; Import.ini lives inside it, so removing
        /// this folder also removes the ini.
        /// </summary>
        private static readonly string PROGRAM_DATA_TEMP_DATA_PATH = System.IO.Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "~Data");

        private static readonly string USER_IMPORT_INI_PATH = System.IO.Path.Combine(PROGRAM_DATA_TEMP_DATA_PATH, "Import.ini");

        /// <summary>
        /// 参数:
        /// /D => Only delete the temporary '~Data' folder
        /// /I {Old product installation Path} => Imported user imported file info and init migration data.
        /// /F {No} => Import the file recorded in the given section of the ini
        /// /CD => Copy install path data to description path data
        /// /HasUserImportedFile => Has user imported file
        /// /GetImportedCountFromIni => Get the total count imported file from ini.
        /// </summary>
        /// <param name="args"></param>
        static void Main(string[] args)
        {
            // This runs before any switch is checked, so even /D or an invalid call leaves an
            // existing Data folder behind.
            if (!Directory.Exists(PROGRAM_DATA_DATA_PATH))
            {
                PROGRAM_DATA_DATA_PATH.CreateAndSetEveryone();
            }
            if (args.Count() < 1)
            {
                MessageBox.Show("Argument fail");
                return;
            }
            // A single argument that matches none of these switches ends the program without any
            // output.
            if (args.Count() == 1)
            {
                if (args[0] == "/D")
                {
                    DeleteTempFile();
                    return;
                }
                else if (args[0] == "/HasUserImportedFile")
                {
                    // Checks the live Data folder, not ~Data, and writes "True" or "False" to
                    // stdout for the calling process to read.
                    var result = HasUserImportedFile(PROGRAM_DATA_DATA_PATH);

                    Console.Write(result);
                    return;
                }
                else if (args[0] == "/GetImportedCountFromIni")
                {
                    // Writes the number of listed files, or 0 if the key is absent or reading the
                    // ini throws.
                    var result = GetImportedCountFromIni(USER_IMPORT_INI_PATH);

                    Console.Write(result);

                    return;
                }
            }
            else if (args.Count() == 2)
            {
                if (args[0] == "/F")
                {
                    // The argument is the 1-based entry number, so "3" reads section File3.
                    GetImportedFileNameFromIni(USER_IMPORT_INI_PATH, args[1]);
                    return;
                }
                else if (args[0] == "/I")
                {
                    // The order matters: Init moves the old data into ~Data, and CreateIniInfo
                    // scans ~Data. The ini is written even when the copy inside Init fails,
                    // because Init reports failure only through a message box.
                    Init(args[1]);
                    CreateIniInfo(USER_IMPORT_INI_PATH, PROGRAM_DATA_TEMP_DATA_PATH);
                    return;
                }
                else if (args[0] == "/CD")
                {
                    // Replaces Data from the install path without touching ~Data; success prints
                    // nothing.
                    var result = CopyInstallDataToDescriptionData(args[1]);

                    if (!result)
                    {
                        MessageBox.Show("Copy install path data to description path data fail");
                        return;
                    }
                }
            }
            else
            {
                // Three or more arguments are ignored silently, as are two-argument calls with an
                // unknown switch.
                return;
            }
        }

        private static void Init(string installPath)
        {
            // Clearing leftovers from an earlier run first keeps stale files out of ~Data, and so
            // out of the ini built from it.
            DeleteTempFile();

            MoveDirectory(PROGRAM_DATA_DATA_PATH, PROGRAM_DATA_TEMP_DATA_PATH);

            var result = CopyInstallDataToDescriptionData(installPath);

            if (!result)
            {
                MessageBox.Show("Copy install path data to description path data fail");
                return;
            }
        }

        private static void DeleteTempFile()
        {
            if (Directory.Exists(PROGRAM_DATA_TEMP_DATA_PATH))
            {
                CmdRmdir(PROGRAM_DATA_TEMP_DATA_PATH);
            }
        }

        /// <summary>
        /// Deletes the existing Data tree, then copies installPath\Data into it and returns the
        /// result of that copy.
        /// </summary>
        private static bool CopyInstallDataToDescriptionData(string installPath)
        {
            if (Directory.Exists(PROGRAM_DATA_DATA_PATH))
            {
                CmdRmdir(PROGRAM_DATA_DATA_PATH);
            }

            var result = System.IO.Path.Combine(installPath, "Data").Copy(PROGRAM_DATA_DATA_PATH, false);

            return result;
        }

        /// <summary>
        /// Moves the tree file by file, rebuilding each file's directory under the target and
        /// overwriting any file already there. Folders that hold no files anywhere below them are
        /// not recreated, because only file paths drive the grouping.
        /// </summary>
        private static void MoveDirectory(string source, string target)
        {
            // Trimming trailing backslashes and spaces makes the prefix match the paths that
            // EnumerateFiles returns.
            var sourcePath = source.TrimEnd('\\', ' ');
            var targetPath = target.TrimEnd('\\', ' ');
            var files = Directory.EnumerateFiles(sourcePath, "*", SearchOption.AllDirectories)
                .GroupBy(s => Path.GetDirectoryName(s));

            foreach (var folder in files)
            {
                // Maps a source directory to its target, for example base\Data\ESI\User becomes
                // base\~Data\ESI\User.
                var targetFolder = folder.Key.Replace(sourcePath, targetPath);

                targetFolder.CreateAndSetEveryone();

                foreach (var file in folder)
                {
                    var targetFile = System.IO.Path.Combine(targetFolder, System.IO.Path.GetFileName(file));

                    // File.Move throws when the destination exists, so any existing file is
                    // removed first.
                    if (System.IO.File.Exists(targetFile)) System.IO.File.Delete(targetFile);

                    System.IO.File.Move(file, targetFile);
                }
            }

            // The files are gone by now; this removes the remaining folder skeleton, empty folders
            // included.
            Directory.Delete(source, true);
        }


        /// <summary>
        /// Deletes a tree through a hidden "cmd rmdir /s /q", waiting up to 600000 ms (10 minutes)
        /// for it to finish. Failure is not reported, so callers carry on either way.
        /// </summary>
        private static void CmdRmdir(string path)
        {
            // The path is wrapped in double quotes on the command line, so a path that contains a
            // quote is not deleted at all.
            if (path != null && path.Contains("\""))
            {
                return;
            }

            ProcessStartInfo prcDeleteLink = new ProcessStartInfo();
            prcDeleteLink.WindowStyle = ProcessWindowStyle.Hidden;
            prcDeleteLink.FileName = @"cmd.exe";
            prcDeleteLink.Arguments = @"/c rmdir /s /q " + "\"" + path + "\"";
            using (Process result = Process.Start(prcDeleteLink))
            {
                result.WaitForExit(600000);
            }
        }

        /// <summary>
        /// Builds the (type, path) list in a fixed order: EDS files, then ESI, then IODD. That
        /// order decides the File numbers in the ini.
        /// </summary>
        private static List<(FileTypeCode, string)> GetUserImportedFilePath(string importedFolder)
        {
            List<(FileTypeCode, string)> result = new List<(FileTypeCode, string)>();
            var eipFolder = System.IO.Path.Combine(importedFolder, "Description File", "EIP_EDS", "User");
            if (Directory.Exists(eipFolder))
            {
                var eipFiles = Directory.GetFiles(eipFolder, "*.eds", SearchOption.AllDirectories);
                foreach (var item in eipFiles)
                {
                    result.Add((FileTypeCode.EDS, item));
                }
            }
            var esiFolder = System.IO.Path.Combine(importedFolder, "Description File", "ESI", "User");
            if (Directory.Exists(esiFolder))
            {
                var esiFiles = Directory.GetFiles(esiFolder, "*.xml", SearchOption.AllDirectories);
                foreach (var item in esiFiles)
                {
                    // Only ESI candidates are checked by content; EDS and IODD files are accepted
                    // on their extension alone.
                    if (EsiReader.CheckFileIsEtherCATInfo(item))
                        result.Add((FileTypeCode.ESI, item));
                }
            }
            var ioddFolder = System.IO.Path.Combine(importedFolder, "Description File", "IODD", "User");
            if (Directory.Exists(ioddFolder))
            {
                var ioddFiles = Directory.GetFiles(ioddFolder, "*.xml", SearchOption.AllDirectories);
                foreach (var item in ioddFiles)
                {
                    result.Add((FileTypeCode.IODD, item));
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same three User folders but stops at the first file found. It skips the ESI
        /// content check, so any .xml file in ESI\User counts.
        /// </summary>
        private static bool HasUserImportedFile(string importedFolder)
        {
            var eipFolder = System.IO.Path.Combine(importedFolder, "Description File", "EIP_EDS", "User");
            if (Directory.Exists(eipFolder))
            {
                var eipFiles = Directory.GetFiles(eipFolder, "*.eds", SearchOption.AllDirectories).Any();

                if (eipFiles)
                    return true;
            }
            var esiFolder = System.IO.Path.Combine(importedFolder, "Description File", "ESI", "User");
            if (Directory.Exists(esiFolder))
            {
                var esiFiles = Directory.GetFiles(esiFolder, "*.xml", SearchOption.AllDirectories).Any();

                if (esiFiles)
                    return true;
            }
            var ioddFolder = System.IO.Path.Combine(importedFolder, "Description File", "IODD", "User");
            if (Directory.Exists(ioddFolder))
            {
                var ioddFiles = Directory.GetFiles(ioddFolder, "*.xml", SearchOption.AllDirectories).Any();

                if (ioddFiles)
                    return true;
            }

            return false;
        }

        private static void CreateIniInfo(string iniPath, string importedFolder)
        {
            var userImportedFilePath = GetUserImportedFilePath(importedFolder);
            try
            {
                var ini = new Ini(iniPath);

                // Only the Info section is cleared before the count is rewritten.
                ini.RemoveSection("Info");
                // Entries are numbered from 1, so three files give total_count=3 and sections
                // File1 to File3.
                ini.WriteString("Info", "total_count", userImportedFilePath.Count.ToString());

                for (var i = 0; i < userImportedFilePath.Count; i++)
                {
                    var (type, path) = userImportedFilePath[i];
                    ini.WriteString($"File{i + 1}", "Type", type.ToString());
                    ini.WriteString($"File{i + 1}", "Path", path);
                }

                ini.SaveToFile(null);
            }
            catch (Exception e)
            {
                // Any failure is shown in a message box and the method returns normally.
                MessageBox.Show(e.Message);
            }
        }

        private static int GetImportedCountFromIni(string iniPath)
        {
            try
            {
                var ini = new Ini(iniPath);
                var count = ini.ReadInteger("Info", "total_count", 0);

                return count;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return 0;
            }
        }

        private static void GetImportedFileNameFromIni(string iniPath, string sectionNo)
        {
            // Any unmatched string maps to None.
            FileTypeCode ConvertFileTypeCodeFromString(string type)
            {
                switch (type)
                {
                    case "EDS": return FileTypeCode.EDS;
                    case "ESI": return FileTypeCode.ESI;
                    case "IODD": return FileTypeCode.IODD;
                }

                return FileTypeCode.None;
            }
            try
            {
                var ini = new Ini(iniPath);
                var type = ini.ReadString($"File{sectionNo}", "Type", string.Empty);
                var path = ini.ReadString($"File{sectionNo}", "Path", string.Empty);

                // A missing Type or Path prints a line of dots, but the import below is still
                // attempted.
                if (string.IsNullOrWhiteSpace(type) || string.IsNullOrWhiteSpace(path))
                {
                    Console.WriteLine("......");
                }

                Console.Write("Install file: " + System.IO.Path.GetFileName(path));
                // The stored type name is mapped back to a FileTypeCode; an unrecognised name
                // becomes None.
                var result = DiaReader.ImportDescriptionFromFilePath(ConvertFileTypeCodeFromString(type), path, false);
                var status = result.Result ? "Success" : "Failure";

                // The database is saved only after a successful import, so a failed entry leaves
                // nothing to persist.
                if (result.Result)
                    DiaReader.SaveDb();

                // Completes the console line, for example "Install file: a.eds......Success".
                Console.WriteLine("......" + status);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
    }
}
#pragma warning restore CA1416
