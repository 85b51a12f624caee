/*
 * Resolves the folders and files an EtherCAT engine needs (ESI files, their binary cache, schemas,
 * EMI, logs) under the install directory, and opens them as streams. The constructor builds every
 * path once from GetInstallDir, and the public path properties are read on each call, so setting
 * one later redirects the calls that follow. Open methods return null instead of throwing when a
 * file is missing or cannot be opened, and most other failures are logged. Streams they return are
 * meant to be closed through ReleaseStream. Engine features for editing ESI or EMI sets throw
 * NotSupportedException.
 */
using EcEniEngine;
using DraneZa.Logger;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public class DeltaEsiFileIo : IEcDataIo
    {
        /// <summary>
        /// Fixed at construction; duplicate names in the input collapse to one entry.
        /// </summary>
        private readonly HashSet<string> _esiFiles;
        public string EsiCacheFilename { get; set; }
        public const string EsiRelativePath = "EtherCAT";
        public const string EsiBinRelativePath = "EtherCAT_bin";
        public const string SchemaRelativePath = "Schema";
        public const string EmiRelativePath = "EMI";
        public const string CaptureRelativePath = "Capture";
        public const string PcapRelativePath = "Pcap";
        public const string EsiCacheRelativeFilename = "ESICache.xml";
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
        /// 預設的ESI檔輸出輸入路徑
        /// </summary>
        public DeltaEsiFileIo(IEnumerable<string> esiFiles)
        {
            // A null collection makes the HashSet constructor throw, so construction fails.
            _esiFiles = new HashSet<string>(esiFiles);
            // exeDir ends in one separator, so each folder below becomes e.g. "<dir>\EtherCAT\"
            // with a trailing separator; a null exeDir would make Path.Combine throw.
            var exeDir = GetInstallDir();
            EsiCacheFilename = Path.Combine(exeDir, EsiCacheRelativeFilename);
            EsiPath = Path.Combine(exeDir, EsiRelativePath) + Path.DirectorySeparatorChar;
            EsiBinPath = Path.Combine(exeDir, EsiBinRelativePath) + Path.DirectorySeparatorChar;
            SchemaPath = Path.Combine(exeDir, SchemaRelativePath) + Path.DirectorySeparatorChar;
            EmiPath = Path.Combine(exeDir, EmiRelativePath) + Path.DirectorySeparatorChar;
            CapturePath = Path.Combine(exeDir, CaptureRelativePath) + Path.DirectorySeparatorChar;
            PcapPath = Path.Combine(exeDir, PcapRelativePath) + Path.DirectorySeparatorChar;
            LogFileName = Path.Combine(exeDir, "EcCtk.log");
            UserManualFileName = Path.Combine(exeDir, "UserManual.pdf");
            UserConfigFileName = Path.Combine(exeDir, "User.xml");
        }
        public virtual Stream GetReadEsiCacheStream()
        {
            return OpenFile(EsiCacheFilename, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public virtual Stream GetWriteEsiCacheStream()
        {
            // FileMode.Create truncates an existing cache, and FileShare.None keeps other readers
            // out until the stream is released.
            return OpenFile(EsiCacheFilename, FileMode.Create, FileAccess.Write, FileShare.None);
        }

        public virtual Stream GetReadEsiBinStream(string binFileName)
        {
            try
            {
                if (string.IsNullOrEmpty(binFileName))
                {
                    return null;
                }
                // A bare name such as "a.bin" becomes EsiBinPath + "a.bin"; rooted paths are used
                // unchanged.
                if (!Path.IsPathRooted(binFileName))
                {
                    binFileName = Path.Combine(EsiBinPath, binFileName);
                }
                // The existence check turns the common missing-cache case into a silent null; the
                // catches below still cover files removed between the check and the open.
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
            try
            {
                if (string.IsNullOrEmpty(binFileName))
                {
                    return null;
                }

                // Only EsiBinPath is created, so a rooted name in some other missing folder fails
                // in File.Open and is logged, returning null.
                if (!Directory.Exists(EsiBinPath))
                {
                    Directory.CreateDirectory(EsiBinPath);
                }
                if (!Path.IsPathRooted(binFileName))
                {
                    binFileName = Path.Combine(EsiBinPath, binFileName);
                }
                // Create overwrites any existing binary file of the same name.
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
            try
            {
                if (!Path.IsPathRooted(esiName))
                {
                    esiName = Path.Combine(EsiPath, esiName);
                }
                // OpenFile already handles open errors, so this catch sees failures from resolving
                // the name, such as a null or malformed esiName.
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
            InternalError.AssertArgument(reference != null && referer != null, "GetReadRelativeFileStream: reference or referer is invalid!");
            try
            {
                // A rooted referer anchors the reference to its own folder: referer "C:\Esi\a.xml"
                // with reference "b.xml" opens "C:\Esi\b.xml"; otherwise the reference is taken
                // from EsiPath.
                string dirName = Path.IsPathRooted(referer) ? Path.GetDirectoryName(referer) : EsiPath;
                return OpenFile(Path.Combine(dirName, reference), FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception e)
            {
                // Failure is reported through the assertion helper and then falls through to
                // return null.
                InternalError.Assert(false, e.Message);
            }
            return null;
        }

        public virtual HashSet<string> GetEsiSet()
        {
            // Returns the same set instance, so changes a caller makes are seen by later calls.
            return _esiFiles;
        }

        public virtual bool AddEsi(string path)
        {
            throw new NotSupportedException("AddEsi");
        }

        public virtual bool AddEsiReference(string esiName, string reference)
        {
            throw new NotSupportedException("AddEsiReference");
        }

        public virtual bool DeleteEsi(string path)
        {
            throw new NotSupportedException("DeleteEsi");
        }

        public virtual string FindEsi(string path)
        {
            throw new NotSupportedException("FindEsi");
        }

        public virtual bool ExportEsi(string sourceFileName, string destFileName)
        {
            throw new NotSupportedException("ExportEsi");
        }

        public virtual Stream GetReadSchemaStream(string schemaName)
        {
            // When the assertion helper returns true for the null check, no file is opened and
            // null is returned.
            if (InternalError.AssertArgument(schemaName != null, "GetReadSchemaStream(): schemaName is null!"))
            {
                return null;
            }
            return OpenFile(Path.Combine(SchemaPath, schemaName), FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        /// <summary>
        /// Removes the whole binary cache folder recursively; returns true when the folder is gone
        /// or was never there, false (with a debug log) when deletion fails. GetWriteEsiBinStream
        /// recreates the folder on its next call.
        /// </summary>
        public virtual bool DeleteEtherCatBinFolder()
        {
            try
            {
                if (Directory.Exists(EsiBinPath))
                {
                    Directory.Delete(EsiBinPath, true);
                }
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
            // The name is passed unchanged, so a relative name resolves against the process
            // working directory, not EmiPath.
            return OpenFile(emiName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public virtual HashSet<string> GetEmiSet()
        {
            throw new NotSupportedException("FindEsi");
        }

        public virtual Stream CreateEmi(string emiName)
        {
            throw new NotSupportedException("CreateEmi");
        }
        public virtual bool DeleteEmi(string path)
        {
            throw new NotSupportedException("DeleteEmi");
        }
        public virtual void ReleaseStream(Stream stream)
        {
            // Accepts null so the result of any open method here can be passed straight back.
            if (stream != null)
            {
                stream.Close();
            }
        }

        public virtual string GetLogFileName()
        {
            return LogFileName;
        }

        public virtual string GetUserManualFileName()
        {
            throw new NotSupportedException("GetUserManualFileName");
        }

        public virtual string GetUserConfigFileName()
        {
            throw new NotSupportedException("GetUserManualFileName");
        }

        public virtual string GetCapturePath()
        {
            throw new NotSupportedException("GetUserManualFileName");
        }

        public virtual string GetPcapPath()
        {
            throw new NotSupportedException("GetUserManualFileName");
        }
        public virtual string GetSchemaPath()
        {
            try
            {
                // Returns null when the folder is absent, so callers can tell a missing schema
                // folder apart from a usable path.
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

        /// <summary>
        /// Common open helper: a missing file yields null without logging; any other error is
        /// logged with the file name and also yields null.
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
        /// Walks dirName and all subfolders, keeping full paths of files whose extension matches
        /// either filter case-insensitively; FileInfo.Extension includes the dot, so filters must
        /// be given as ".xml" and not "xml". Returns an empty set when nothing matches and null
        /// when the directory cannot be read.
        /// </summary>
        private HashSet<string> ReadDirectory(string dirName, string filterExt, string filterExt2)
        {

            HashSet<string> files = new HashSet<string>();
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dirName);
                FileInfo[] fileInfos = dirInfo.GetFiles("*.*", SearchOption.AllDirectories);
                foreach (FileInfo fileInfo in fileInfos)
                {
                    if ((fileInfo.Extension.ToLower().Equals(filterExt.ToLower()))
                        || (fileInfo.Extension.ToLower().Equals(filterExt2.ToLower())))
                        files.Add(fileInfo.FullName);
                }
            }
            catch (Exception)
            {
                return null;
            }
            return files;
        }
        public static string GetInstallDir()
        {
            // In PexMode a fixed folder is used instead of the assembly location.
            if (InternalError.PexMode)
            {
                return @"C:\Temp\";
            }
            // CodeBase is a URI, so its path is unescaped first, e.g. "%20" becomes a space,
            // before the folder part is taken.
            string dir = Path.GetDirectoryName(Uri.UnescapeDataString(new UriBuilder(Assembly.GetExecutingAssembly().CodeBase).Path));
            // Trimming then appending guarantees exactly one trailing separator whether or not the
            // folder path already had one.
            return dir != null ? dir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar : null;
        }
        public static string GetTempDir()
        {
            // Outside PexMode this is the system temp folder from Path.GetTempPath.
            return InternalError.PexMode ? @"C:\Temp\" : Path.GetTempPath();
        }

    }

}
