/*
 * Maps the folders and files beside the running assembly and gives the engine streams and file
 * operations on them: ESI descriptions and their cached binaries, schemas, EMI files, capture
 * folders, the log, the manual and the user config. The constructor fixes every path once from
 * GetInstallDir; the interface methods then resolve relative names against those paths and open,
 * copy or delete files. Adding, replacing or deleting an ESI also deletes the binary files in
 * EsiBinPath whose names start with that ESI's file name. Most failures are logged or asserted and
 * turned into null or false instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Linq;
using DraneZa.Logger;

namespace EcEniEngine
{
    /// <summary>
    /// Default IEcDataIo backed by the local file system. Every method is virtual, so a subclass
    /// can redirect any single operation while the rest keep using the install folder layout.
    /// </summary>
    public class EcDefaultFileIo : IEcDataIo
    {
        public string EsiCacheFilename { get; set; }
        public string EsiPath { get; set; }
        public string EsiBinPath { get; set; }
        public string SchemaPath { get; set; }
        public string EmiPath { get; set; }
        public string CapturePath { get; set; }
        public string PcapPath { get; set; }
        public string LogFileName { get; set; }
        public string UserManualFileName { get; set; }
        public string UserConfigFileName { get; set; }

        /// <summary>
        /// Folder and file names relative to the install directory. The constructor joins them to
        /// it, so changing one moves that data for every method.
        /// </summary>
        public const string EsiRelativePath = "EtherCAT";
        public const string EsiBinRelativePath = "EtherCAT_bin";
        public const string SchemaRelativePath = "Schema";
        public const string EmiRelativePath = "EMI";
        public const string CaptureRelativePath = "Capture";
        public const string PcapRelativePath = "Pcap";
        public const string EsiCacheRelativeFilename = "ESICache.xml";
        
        public EcDefaultFileIo()
        {
            // Each folder path gets a trailing separator because several methods concatenate a
            // file name straight onto it (EsiPath + name) instead of using Path.Combine. For
            // example, an install dir "D:\App\" yields EsiPath "D:\App\EtherCAT\".
            string installDir = GetInstallDir();

            EsiCacheFilename = Path.Combine ( installDir, EsiCacheRelativeFilename );
            EsiPath = Path.Combine(installDir, EsiRelativePath) + Path.DirectorySeparatorChar;
            EsiBinPath = Path.Combine(installDir, EsiBinRelativePath) + Path.DirectorySeparatorChar;
            SchemaPath = Path.Combine(installDir, SchemaRelativePath) + Path.DirectorySeparatorChar;
            EmiPath = Path.Combine(installDir, EmiRelativePath) + Path.DirectorySeparatorChar;
            CapturePath = Path.Combine(installDir, CaptureRelativePath) + Path.DirectorySeparatorChar;
            PcapPath = Path.Combine(installDir, PcapRelativePath) + Path.DirectorySeparatorChar;
            LogFileName = Path.Combine(installDir, "EcCtk.log");
            UserManualFileName = Path.Combine(installDir, "UserManual.pdf");
            UserConfigFileName = Path.Combine(installDir, "User.xml");
        }

      #region IEcDataIo Implementation

        public virtual Stream GetReadEsiCacheStream()
        {
            // Returns null when the cache file does not exist yet, so callers must treat null as
            // "no cache".
            return OpenFile ( EsiCacheFilename, FileMode.Open, FileAccess.Read, FileShare.Read );
        }

        public virtual Stream GetWriteEsiCacheStream()
        {
            // FileMode.Create truncates an existing cache, and FileShare.None keeps others from
            // opening it until the stream is released.
            return OpenFile ( EsiCacheFilename, FileMode.Create, FileAccess.Write, FileShare.None );
        }

        public virtual Stream GetReadEsiBinStream(string binFileName)
        {
            // Relative names are resolved against EsiBinPath; rooted names are used unchanged. An
            // empty name or a missing file gives null without logging, and only other failures are
            // logged.
            try
            {
                if (string.IsNullOrEmpty(binFileName))
                {
                    return null;
                }
                if (!Path.IsPathRooted(binFileName))
                {
                    binFileName = Path.Combine(EsiBinPath, binFileName);
                }
                if (!File.Exists(binFileName))
                {
                    return null;
                }
                return File.Open(binFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (DirectoryNotFoundException)
            {
                return null;
            }
            catch (Exception e)
            {
                LogManager.GlobalLogger.LogException("EcDefaultFileIo.OpenFile('" + binFileName + "')", e);
                return null;
            }
        }

        public virtual Stream GetWriteEsiBinStream(string binFileName)
        {
            // Creates EsiBinPath on demand, then creates or truncates the file for exclusive
            // writing. Returns null for an empty name or any failure.
            try
            {
                if (string.IsNullOrEmpty(binFileName))
                {
                    return null;
                }
                if (!Directory.Exists(EsiBinPath))
                {
                    Directory.CreateDirectory(EsiBinPath);
                }
                if (!Path.IsPathRooted(binFileName))
                {
                    binFileName = Path.Combine(EsiBinPath, binFileName);
                }
                return File.Open(binFileName, FileMode.Create, FileAccess.Write, FileShare.None);
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (Exception e)
            {
                LogManager.GlobalLogger.LogException("EcDefaultFileIo.GetWriteEsiBinStream('" + binFileName + "')", e);
                return null;
            }
        }

        public virtual Stream GetReadEsiStream(string esiName)
        {
            // A relative ESI name is taken from EsiPath. A missing file gives null through
            // OpenFile, while other errors are logged.
            try
            {
                if (!Path.IsPathRooted(esiName))
                {
                    esiName = Path.Combine(EsiPath, esiName);
                }
                return OpenFile(esiName, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception e)
            {
                LogManager.GlobalLogger.LogException("EcDefaultFileIo.GetReadEsiStream('" + esiName + "')", e);
                return null;
            }
        }

        public virtual Stream GetReadRelativeFileStream(string reference, string referer)
        {
            // Opens a file named inside another file, such as an ESI. A rooted referer supplies
            // its own folder as the base; otherwise the reference is looked up in EsiPath.
            InternalError.AssertArgument(reference != null && referer != null, "GetReadRelativeFileStream: reference or referer is invalid!");

            try
            {
                string folder = Path.IsPathRooted(referer) ? Path.GetDirectoryName(referer) : EsiPath;
                return OpenFile(Path.Combine(folder, reference), FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception e)
            {
                InternalError.Assert(false, e.Message);
            }
            return null;
        }

        public virtual HashSet<string> GetEsiSet()
        {
            // Returns full paths of .xml and .sci files anywhere below EsiPath, or null if the
            // folder cannot be read.
            return ReadDirectory(EsiPath, ".xml" , ".sci");
        }

        public virtual bool AddEsi(string path)
        {
            // Copies an external ESI into EsiPath under its bare file name, overwriting a copy of
            // the same name. A path without a directory separator is not copied and gives false.
            try
            {
                int lastIndexOfSeparator = path.LastIndexOf(Path.DirectorySeparatorChar);

                if (lastIndexOfSeparator != -1)
                {
                    if (!Directory.Exists(EsiPath))
                    {
                        Directory.CreateDirectory(EsiPath);
                    }

                    // The read-only flag is cleared on the source file given in path, before the
                    // copy.
                    FileInfo fileInfo = new FileInfo(path);
                    if (fileInfo.IsReadOnly)
                    {
                        fileInfo.IsReadOnly = false;
                    }

                    File.Copy(path, EsiPath + path.Substring(lastIndexOfSeparator + 1), true);
                    // Deletes binaries in EsiBinPath whose names start with the ESI's file name,
                    // so none made from an older copy remain. For example, adding "X\Dev.xml"
                    // deletes any bin file whose name starts with "Dev.xml".
                    if (Directory.Exists(EsiBinPath))
                    {
                        string[] binFiles = Directory.GetFiles(EsiBinPath);
                        foreach (string binFile in binFiles)
                        {
                            if (Path.GetFileName(binFile).StartsWith(path.Substring(lastIndexOfSeparator + 1)))
                                File.Delete(binFile);
                        }
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogMsg(LogMsg.EWrnAddingEsiFileFailed, path, ex.Message);
            }

            return false;
        }

        public virtual bool AddEsiReference(string esiName, string reference)
        {
            try
            {
                // Copies a file referenced by an ESI, relative to that ESI's folder, into the same
                // relative place under EsiPath. It returns false when esiName has no separator.
                reference = EcXmlUtility.FixPlatformPath(reference);
                int lastIndexOfSeparator = esiName.LastIndexOf(Path.DirectorySeparatorChar);

                if (lastIndexOfSeparator != -1)
                {
                    // A leading ".\" (or "./") is stripped. The reference is then checked with
                    // IsInsideFolder, so names like "..\x" that resolve outside EsiPath throw, get
                    // logged and give false.
                    if (reference.StartsWith("." + Path.DirectorySeparatorChar)) reference = reference.Substring(2);
                    if (!IsInsideFolder(EsiPath, EsiPath + reference))
                    {
                        throw new UnauthorizedAccessException("Reference '" + reference + "' is outside of the ESI folder.");
                    }
                    // Only the first folder level of the reference is created. For "img\logo.bmp"
                    // that is EsiPath + "img".
                    if (reference.IndexOf(Path.DirectorySeparatorChar) != -1)
                    {
                        string tmpDir = EsiPath + reference.Substring(0, reference.IndexOf(Path.DirectorySeparatorChar));
                        if (!Directory.Exists(tmpDir))
                        {
                            Directory.CreateDirectory(tmpDir);
                        }
                    }

                    string referenceFullName = esiName.Substring(0, lastIndexOfSeparator + 1) + reference;
                    FileInfo fileInfo = new FileInfo(referenceFullName);
                    if (fileInfo.IsReadOnly)
                    {
                        fileInfo.IsReadOnly = false;
                    }

                    File.Copy(referenceFullName, EsiPath + reference, true);
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogMsg(LogMsg.EWrnAddingEsiReferenceFailed, reference, esiName, ex.Message);
            }

            return false;
        }

        public virtual bool DeleteEsi(string path)
        {
            try
            {
                // The unresolved name is kept because the bin-file cleanup compares it, and not
                // the resolved full path, against bin file names.
                string backupPath = path;
                if (!Path.IsPathRooted(path))
                {
                    path = Path.Combine(EsiPath, path);
                }
                path = EcXmlUtility.FixPlatformPath(path);
                // A missing file counts as already deleted and returns true.
                if (!File.Exists(path))
                {
                    return true;
                }
                File.Delete(path);
                if (Directory.Exists(EsiBinPath))
                {
                    string[] binFiles = Directory.GetFiles(EsiBinPath);
                    foreach (string binFile in binFiles)
                    {
                        if (Path.GetFileName(binFile).StartsWith(backupPath))
                        {
                            File.Delete(binFile);
                        }
                    }
                }
                // Removes the ESI's folder if it is now empty. This can be EsiPath itself after
                // its last file is gone; the next AddEsi then recreates it.
                int lastIndexOfSeparator = path.LastIndexOf(Path.DirectorySeparatorChar);
                if (lastIndexOfSeparator != -1)
                {
                    string directoryName = path.Substring(0, lastIndexOfSeparator + 1);
                    if (!Directory.GetDirectories(directoryName).Any() && !Directory.GetFiles(directoryName).Any())
                    {
                        Directory.Delete(directoryName);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogMsg(LogMsg.EWrnDeletingEsiFileFailed, path, ex.Message);
            }

            return false;
        }

        public virtual string FindEsi(string path)
        {
            // Looks only at the file-name part of path in EsiPath and returns the full path if
            // that file exists there. A path without a separator, or a name not present, gives
            // null.
            try
            {
                int lastIndexOfSeparator = path.LastIndexOf(Path.DirectorySeparatorChar);

                if (lastIndexOfSeparator != -1)
                {
                    string esiPath = EsiPath + path.Substring(lastIndexOfSeparator + 1);
                    return File.Exists(esiPath) ? esiPath : null;
                }
            }
            catch (Exception)
            {
                InternalError.Assert(false, "FindEsi: path is invalid!");
            }

            return null;
        }

        public virtual bool ExportEsi(string sourceFileName, string destFileName)
        {
            try
            {
                // A relative source is taken from EsiPath. The destination folder is created if
                // needed, and an existing destination is deleted first because File.Copy is called
                // without overwrite.
                if (!Path.IsPathRooted(sourceFileName))
                {
                    sourceFileName = Path.Combine(EsiPath, sourceFileName);
                }
                sourceFileName = EcXmlUtility.FixPlatformPath(sourceFileName);
                destFileName = EcXmlUtility.FixPlatformPath(destFileName);
                int lastIndexOfSeparator = destFileName.LastIndexOf(Path.DirectorySeparatorChar);

                if (lastIndexOfSeparator != -1)
                {
                    string directoryName = destFileName.Substring(0, lastIndexOfSeparator);
                    if (!Directory.Exists(directoryName))
                    {
                        Directory.CreateDirectory(directoryName);
                    }
                }

                if (File.Exists(destFileName))
                {
                    File.Delete(destFileName);
                }

                File.Copy(sourceFileName, destFileName);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogMsg(LogMsg.EWrnExportingEsiFileFailed, sourceFileName, ex.Message);
            }

            return false;
        }

        public virtual Stream GetReadSchemaStream(string schemaName)
        {
            // A null schemaName is reported through AssertArgument, and the method then returns
            // null instead of combining paths.
            if (InternalError.AssertArgument(schemaName != null, "GetReadSchemaStream(): schemaName is null!")) return null;
            return OpenFile(Path.Combine(SchemaPath, schemaName), FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public virtual bool DeleteEtherCatBinFolder()
        {
            try
            {
                // Deletes the whole binary cache folder recursively. A folder that does not exist
                // counts as success, and failures are logged only at debug level.
                if (Directory.Exists(EsiBinPath)) Directory.Delete(EsiBinPath, true);
                return true;
            }
            catch (Exception e)
            {
                LogManager.GlobalLogger.LogMsg(LogLevel.EDebug, e.Message);
            }
            return false;       
        }

        public virtual Stream GetReadEmiStream(string emiName)
        {
            // The name is opened as given and not combined with EmiPath, which matches the full
            // paths returned by GetEmiSet.
            return OpenFile(emiName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public virtual HashSet<string> GetEmiSet()
        {
            // ReadDirectory takes two extensions, so ".emi" is passed twice to match a single one.
            return ReadDirectory(EmiPath, ".emi", ".emi");
        }
        
        public virtual Stream CreateEmi(string emiName)
        {
            string fileName = emiName;

            try
            {
                // Invalid file-name characters become '_', and the first free name out of
                // "name.emi", "name_(1).emi" … "name_(99).emi" is chosen. For example, "Net:1"
                // becomes "Net_1.emi", or "Net_1_(1).emi" if that already exists.
                char[] invalidChars = Path.GetInvalidFileNameChars();
                foreach (char invalidChar in invalidChars)
                {
                    emiName = emiName.Replace(invalidChar, '_');
                }

                for (int i = 0; i < 100; i++)
                {
                    string tmpFileName = i == 0 ? EmiPath + string.Format("{0}.emi", emiName) 
                                                : EmiPath + string.Format("{0}_({1}).emi", emiName, i);
                    if (!File.Exists(tmpFileName))
                    {
                        fileName = tmpFileName;
                        break;
                    }
                }

                if (fileName == null) throw new FileNotFoundException();
                // FileMode.Create with write access. Any failure is logged and gives null.
                return File.Open(fileName, FileMode.Create, FileAccess.Write);
            }
            catch (Exception)
            {
                LogManager.GlobalLogger.LogError(string.Format("Couldn't write EMI to '{0}", fileName));
            }

            return null;
        }

        public virtual bool DeleteEmi(string path)
        {
            try
            {
                File.Delete(path);
                return true;
            }
            catch (Exception ex)
            {
                LogManager.GlobalLogger.LogMsg(LogMsg.EWrnDeletingEmiFileFailed, path, ex.Message);
            }

            return false;
        }

        public virtual void ReleaseStream(Stream stream)
        {
            // Accepts null so callers can release whatever an open method returned, including a
            // failed open.
            if (stream != null)
                stream.Close();
        }

        public virtual string GetLogFileName()
        {
            // These getters return paths fixed in the constructor, without checking that the files
            // or folders exist.
            return LogFileName;
        }

        public virtual string GetUserManualFileName()
        {
            return UserManualFileName;
        }

        public virtual string GetUserConfigFileName()
        {
            return UserConfigFileName;
        }

        public virtual string GetCapturePath()
        {
            return CapturePath;
        }

        public virtual string GetPcapPath()
        {
            return PcapPath;
        }

        public virtual string GetSchemaPath()
        {
            // Returns SchemaPath only when the folder exists and null when it is missing; if the
            // existence check throws, the path is returned unchecked.
            try
            {
                if (Directory.Exists(SchemaPath))
                {
                    return SchemaPath;
                }

                return null;
            }
            catch (Exception)
            {
                return SchemaPath;
            }

        }
       #endregion

      #region Helper functions
        /// <summary>
        /// Both paths are made absolute before the prefix test, so ".." segments are resolved
        /// first. The base gets exactly one trailing separator so that "C:\Esi2\x" does not count
        /// as inside "C:\Esi". The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string fileName)
        {
            string baseDir = string.IsNullOrEmpty(folder) ? Directory.GetCurrentDirectory() : Path.GetFullPath(folder);
            baseDir = baseDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(fileName).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A missing file gives null without logging. Other errors, including a missing directory,
        /// are logged and also give null, so callers see only a stream or null.
        /// </summary>
        private Stream OpenFile(string fileName, FileMode mode, FileAccess access, FileShare share)
        {
            try
            {
                return File.Open(fileName, mode, access, share);
            }
            catch (FileNotFoundException)
            {
                return null;
            }
            catch (Exception e)
            {
                LogManager.GlobalLogger.LogException("EcDefaultFileIo.OpenFile('" + fileName + "')", e);
                return null;
            }
        }

        /// <summary>
        /// Walks dirName and all of its subfolders and keeps the full paths of files whose
        /// extension matches either filter, ignoring case. Returns null rather than an empty set if
        /// the folder is missing or unreadable.
        /// </summary>
        private HashSet<string> ReadDirectory(string dirName, string filterExt, string filterExt2)
        {
            HashSet<string> fileNames = new HashSet<string>();

            try
            {
                var dir = new DirectoryInfo(dirName);
                var files = dir.GetFiles("*.*", SearchOption.AllDirectories);
                foreach (var f in files)
                {
                    if (!f.Extension.ToLower().Equals(filterExt.ToLower()) && !f.Extension.ToLower().Equals(filterExt2.ToLower()))
                    {
                        continue;
                    }
                    fileNames.Add(f.FullName);
                }
            }
            catch (Exception)
            {
                return null;
            }
            return fileNames;
        }
       #endregion

      #region Helper Functions
        public static string GetInstallDir()
        {
            // In PexMode a fixed folder is returned instead of the assembly location.
            if (InternalError.PexMode)
            {
                return @"C:\Temp\";
            }

            // CodeBase is a file URI. UriBuilder.Path yields its percent-encoded path, and
            // unescaping turns "%20" back into a space before the assembly file name is stripped.
            string codeBase = Assembly.GetExecutingAssembly().CodeBase;
            UriBuilder uriBuilder = new UriBuilder(codeBase);
            string unusedPath = Uri.UnescapeDataString ( uriBuilder.Path );
            string installDir = Path.GetDirectoryName ( unusedPath );

            // GetDirectoryName gives null for a root path. Otherwise exactly one trailing
            // separator is ensured, which the constructor's paths rely on.
            if ( installDir != null)
            {
                installDir = installDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            }

            return installDir;
        }

        public static string GetTempDir()
        {
            if (InternalError.PexMode)
            {
                return @"C:\Temp\";
            }

            // Outside PexMode this returns the system temp path from Path.GetTempPath.
            return Path.GetTempPath();
        }
      #endregion

    }
}
