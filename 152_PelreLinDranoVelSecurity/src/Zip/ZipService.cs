/*
 * Builds and reads zip archives with the DotNetZip library, using static methods that take config
 * objects. Zip first turns its config into a list of ItemInfo entries through GetFileCollection.
 * It then saves a plain or self-extracting archive, and when a password is in play it rewrites the
 * saved file through PasswordShell.pack. Unzip and UnzipOnce extract selected entries to disk: the
 * first asks a callback for passwords, and the second tries one fixed password. GetXMLs and GetXML
 * read entries into strings in memory, GetFileList lists entry names, and no state is shared
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Text;

using Ionic;
using Ionic.Zip;  // library source: http://dotnetzip.codeplex.com/releases/view/36436

using PelreLin.DranoVel.Security.Cryption;

namespace PelreLin.DranoVel.Security.Zip 
{
    /// <summary>
    /// Every member is static, and each operation opens its own ZipFile and disposes it before
    /// returning or before any post-processing of the saved file.
    /// </summary>
    public class ZipService
    {
        /// <summary>
        /// Each factory returns a new default config that the caller fills in before passing it to
        /// the matching operation.
        /// </summary>
        public static ZipConfig CreateZipConfig()
        {
            return new ZipConfig();
        }
        public static UnzipConfig CreateUnzipConfig()
        {
            return new UnzipConfig() { };
        }

        // the source-code pack of the AS download and upload (123)
        public static SevenZipConfig CreateSevenZipConfig()
        {
            return new SevenZipConfig();
        }
        public static UnsevenzipConfig CreateUnsevenzipConfig()
        {
            return new UnsevenzipConfig();
        }

        public static void Zip(ZipConfig cfg)
        {
            try
            {
                // Entries is overwritten here, so anything the caller stored there beforehand is
                // replaced by the computed collection.
                cfg.Entries = GetFileCollection(cfg);
                // tempKey carries the archive password past the using block; if it is still null
                // afterwards, the PasswordShell step is skipped.
                string tempKey = "";
                using (ZipFile zip = new ZipFile())
                {
                    zip.CompressionMethod = cfg.CompressionMethod;
                    zip.CompressionLevel = cfg.CompressionLevel;
                    zip.AlternateEncoding = Encoding.GetEncoding(cfg.Encoding);
                    zip.AlternateEncodingUsage = cfg.EncodingUsage;
                    zip.Comment = cfg.Comment;
                    zip.MaxOutputSegmentSize = cfg.MaxSegmentSize;

                    // The AES choices always end up with a password, because an empty cfg.Password
                    // falls back to KeyManager.Key3. Other algorithms get null on an empty
                    // password, which also skips the later pack step.
                    if (cfg.Encryption == EncryptionAlgorithm.WinZipAes128
                        || cfg.Encryption == EncryptionAlgorithm.WinZipAes256)
                        zip.Password = tempKey = cfg.Password != "" ? cfg.Password : KeyManager.Key3;
                    else zip.Password = tempKey = cfg.Password != "" ? cfg.Password : null;
                    // This is assigned after Password, so cfg.Encryption is the value that stays
                    // in effect for saving.
                    zip.Encryption = cfg.Encryption;

                    zip.EmitTimesInWindowsFormatWhenSaving = cfg.WindowsTimes;
                    zip.EmitTimesInUnixFormatWhenSaving = cfg.UnixTimes;
                    zip.AddDirectoryWillTraverseReparsePoints = cfg.TraverseJunctions;

                    foreach (ItemInfo itemInfo in cfg.Entries)
                    {
                        // AddItem places the item under DirectoryInArchive, and the entry keeps
                        // its local file name unless the check below renames it.
                        ZipEntry e = zip.AddItem(itemInfo.LocalFileName, itemInfo.DirectoryInArchive);
                        if (!string.IsNullOrEmpty(itemInfo.FileNameInArchive) )
                        {
                            // The entry is renamed only when a non-empty archive name differs from
                            // the local leaf name; GetFileCollection sets FileNameInArchive to an
                            // empty string, so its entries keep their names.
                            if (itemInfo.FileNameInArchive != Path.GetFileName(itemInfo.LocalFileName))
                                e.FileName = itemInfo.FileNameInArchive;
                        }
                    }

                    // The temporary file for the save is written in the target file's own
                    // directory.
                    zip.TempFileFolder = Path.GetDirectoryName(cfg.ZipName);

                    zip.UseZip64WhenSaving = cfg.Zip64;
                    // ZipFlavor 1 gives a WinForms self-extractor, 2 gives a console one, and any
                    // other value gives a plain zip.
                    if (cfg.ZipFlavor == 2 || cfg.ZipFlavor == 1)
                    {
                        // create a self-extracting zip
                        SelfExtractorSaveOptions options = new SelfExtractorSaveOptions
                        {
                            Flavor = (cfg.ZipFlavor == 1) ? SelfExtractorFlavor.WinFormsApplication : SelfExtractorFlavor.ConsoleApplication,
                            DefaultExtractDirectory = cfg.ExtractDirectory,
                            PostExtractCommandLine = cfg.ExeOnUnpack,
                            RemoveUnpackedFilesAfterExecute = cfg.RemoveFilesAfterExe,
                            ExtractExistingFile = (ExtractExistingFileAction)cfg.ExtractExistingFile
                        };
                        zip.SaveSelfExtractor(cfg.ZipName, options);
                    }
                    else
                    {
                        zip.Save(cfg.ZipName);
                    }
                }

                // pack and encrypt with PasswordShell
                if (tempKey != null)
                {
                    // After the ZipFile is disposed, the saved archive is read back whole and
                    // passed to PasswordShell.pack together with the UTF-8 bytes of the password;
                    // the result then overwrites the same path.
                    byte[] bPass = Encoding.UTF8.GetBytes(tempKey);
                    byte[] file = PasswordShell.pack(File.ReadAllBytes(cfg.ZipName), bPass);
                    File.WriteAllBytes(cfg.ZipName, file);
                }
            }
            catch (Exception ex1)
            {
                // Every failure, including one from the pack step, surfaces as a ZipException
                // whose message text holds the original message and stack trace; the original
                // exception is not attached as InnerException.
                throw new ZipException(string.Format("Exception while zipping:\n{0}\n\n{1}", ex1.Message, ex1.StackTrace.ToString()));
            }
        }

        public static void Unzip(UnzipConfig cfg)
        {
            // password persists across the entry loop, so a password accepted for one encrypted
            // entry is tried first on the later ones; an empty value means the callback is asked
            // again.
            string password = "";
            try
            {
                using (ZipFile zip = ZipFile.Read(cfg.SelectFile))
                {
                    // An empty Selection takes every entry; otherwise the DotNetZip selection
                    // criteria string filters them.
                    ICollection<ZipEntry> c = null;
                    // leave null selection to all files
                    if (string.IsNullOrEmpty(cfg.Selection))
                        c = zip.Entries;
                    else
                        c = zip.SelectEntries(cfg.Selection);
                    foreach (ZipEntry e in c)
                    {
                        if (e.Encryption == EncryptionAlgorithm.None)
                        {
                            try
                            {
                                e.Extract(cfg.ExtractLocation, cfg.ExtractExisting);
                            }
                            catch (Exception ex1)
                            {
                                throw new UnzipException(string.Format("Faisled to extract entry {0} -- {1}", e.FileName, ex1.Message.ToString()));
                            }
                        }
                        else
                        {
                            bool acceptablePassword = false;
                            while (!acceptablePassword)
                            {
                                // The callback's result is handled three ways. An empty string
                                // skips this entry without extracting it. A null is stored and
                                // then caught by the null check, which resets password and skips
                                // the entry. Any other value is tried. Without a PasswordFunc,
                                // localpass stays empty, so encrypted entries are skipped.
                                if (password == "")
                                {
                                    string localpass = "";
                                    if (cfg.PasswordFunc != null)
                                        localpass = cfg.PasswordFunc.Invoke(e.FileName);
                                    if (localpass == "")
                                    {
                                        acceptablePassword = true;
                                        break;
                                    }
                                    else password = localpass;
                                }
                                if (password == null)
                                {
                                    password = "";
                                    break;
                                }
                                try
                                {
                                    e.ExtractWithPassword(cfg.ExtractLocation, cfg.ExtractExisting, password);
                                    acceptablePassword = true;
                                }
                                catch (Exception exc)
                                {

                                    // A wrong password clears the remembered one and loops back to
                                    // the callback, so the loop ends only on success, a skip, or
                                    // some other error.
                                    if (exc is BadPasswordException)
                                    {
                                        password = "";
                                        continue;
                                    }
                                    else
                                    {
                                        throw new UnzipException(string.Format("Failed to extract the password-encrypted entry {0} -- {1}", e.FileName, exc.Message.ToString()));
                                    }
                                }

                            }
                        }
                    }
                }
                // maybe open an Explorer window to show the extracted entries
                if (cfg.OpenExplorer)
                {
                    // The Windows directory is taken as the parent of the system folder, for
                    // example C:\Windows\System32 gives C:\Windows; the literal is used only when
                    // that result is null.
                    string windir = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.System));
                    if (windir == null) windir = "c:\\windows";
                    try
                    {
                        // A failure to launch Explorer is swallowed, so it never fails an
                        // extraction that has already completed.
                        System.Diagnostics.Process.Start(Path.Combine(windir, "explorer.exe"), cfg.ExtractLocation);
                    }
                    catch
                    {
                        // ignore exceptions
                    }
                }
            }
            catch (Exception ex1)
            {
                // The UnzipExceptions thrown inside are wrapped again here, so callers see this
                // prefix followed by the inner message.
                throw new UnzipException(string.Format("There's been a problem extracting that zip file.  {0}", ex1.Message));
            }
        }


        public static void UnzipOnce(UnzipConfig cfg, string password = "")
        {
            // An empty password argument means KeyManager.Key3 is used, and the same password is
            // applied to every encrypted entry.
            string pass = password == "" ? KeyManager.Key3 : password;
            try
            {
                using (ZipFile zip = ZipFile.Read(cfg.SelectFile))
                {
                    ICollection<ZipEntry> c = null;
                    // leave null selection to all files
                    if (string.IsNullOrEmpty(cfg.Selection))
                        c = zip.Entries;
                    else
                        c = zip.SelectEntries(cfg.Selection);
                    foreach (ZipEntry e in c)
                    {
                        if (e.Encryption == EncryptionAlgorithm.None)
                        {
                            try
                            {
                                e.Extract(cfg.ExtractLocation, cfg.ExtractExisting);
                            }
                            catch (Exception ex1)
                            {
                                throw new UnzipException(string.Format("Faisled to extract entry {0} -- {1}", e.FileName, ex1.Message.ToString()));
                            }
                        }
                        else
                        {
                            try
                            {
                                e.ExtractWithPassword(cfg.ExtractLocation, cfg.ExtractExisting, pass);
                            }
                            catch (Exception)
                            {
                                // Any failure on an encrypted entry, not only a wrong password, is
                                // reported as Bad password. Entries extracted before that point
                                // remain on disk.
                                throw new UnzipException("Bad password.");
                            }
                        }
                    }
                }
                // maybe open an Explorer window to show the extracted entries
                if (cfg.OpenExplorer)
                {
                    string windir = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.System));
                    if (windir == null) windir = "c:\\windows";
                    try
                    {
                        System.Diagnostics.Process.Start(Path.Combine(windir, "explorer.exe"), cfg.ExtractLocation);
                    }
                    catch
                    {
                        // ignore exceptions
                    }
                }
            }
            catch (Exception ex1)
            {
                throw new UnzipException(string.Format("There's been a problem extracting that zip file.  {0}", ex1.Message));
            }
        }


        public static List<string> GetFileList(string zipPath)
        {
            List<string> output = new List<string>();
            // Index 0 holds the fixed -- All -- item, so entry names start at index 1, in archive
            // order.
            output.Add("-- All --");
            try
            {
                using (ZipFile zip = ZipFile.Read(zipPath))
                {
                    foreach (ZipEntry e in zip.Entries)
                    {
                        output.Add(e.FileName);
                    }
                }
                return output;
            }
            catch (Exception ex1)
            {
                throw new UnzipException(string.Format("There's been a problem extracting that zip file.  {0}", ex1.Message));
            }
        }

        /// <summary>
        /// Reads every entry into a string keyed by entry name. Unlike the extract methods, this
        /// does not wrap errors, so they propagate as thrown, and a repeated entry name would make
        /// Dictionary.Add throw.
        /// </summary>
        public static Dictionary<string, string> GetXMLs(UnzipConfig cfg)
        {
            Dictionary<string, string> output = new Dictionary<string, string>();

            using (ZipFile zip = Ionic.Zip.ZipFile.Read(cfg.SelectFile))
            {
                string password = "";
                foreach (ZipEntry e1 in zip)
                {
                    if (e1.Encryption != EncryptionAlgorithm.None)
                    {
                        // The callback is asked on the first encrypted entry, and again only while
                        // the held password is still empty; any non-empty result is reused for the
                        // later entries.
                        if (password == "" && cfg.PasswordFunc != null)
                            password = cfg.PasswordFunc.Invoke(e1.FileName);
                        e1.Password = password;
                    }
                    using (MemoryStream ms = new MemoryStream())
                    {
                        e1.Extract(ms);
                        // The stream is rewound so the reader starts at the extracted bytes;
                        // StreamReader decodes them as UTF-8 unless a byte order mark indicates
                        // another encoding.
                        ms.Position = 0;
                        var sr = new StreamReader(ms);
                        string fileContents = sr.ReadToEnd();
                        output.Add(e1.FileName, fileContents);
                    }
                }
            }
            return output;
        }

        public static KeyValuePair<string,string> GetXML(UnzipConfig cfg)
        {
            var output = new KeyValuePair<string, string>();

            using (ZipFile zip = ZipFile.Read(cfg.SelectFile))
            {
                string password = "";
                // The entry is looked up by the ExtractFile name. If no entry matches, the indexer
                // returns null and the next line throws a NullReferenceException.
                ZipEntry e = zip[cfg.ExtractFile];
                if (e.Encryption != EncryptionAlgorithm.None)
                {
                    // password is always empty at this point, so the callback is asked whenever
                    // one is set.
                    if (password == "" && cfg.PasswordFunc != null)
                        password = cfg.PasswordFunc.Invoke(e.FileName);
                    e.Password = password;
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    e.Extract(ms);
                    ms.Position = 0;
                    var sr = new StreamReader(ms);
                    string fileContents = sr.ReadToEnd();
                    output = new KeyValuePair<string, string>(e.FileName, fileContents);
                }

            }
            return (output);
        }
        /// <summary>
        /// Builds the entry list for Zip. When ZipType is Entire, it searches the Selection
        /// directory recursively; otherwise it uses the explicit ZipFiles list. In both cases,
        /// excluded files are dropped.
        /// </summary>
        private static List<ItemInfo> GetFileCollection(ZipConfig cfg)
        {
            string entrySelect = cfg.Selection;
            string baseArchiveDir = cfg.ArchiveName;
            // ExcludeFiles is a list of suffixes separated by |, for example .tmp|.log. A file is
            // skipped when its path ends with any of them, compared case-sensitively.
            string[] extensions = cfg.ExcludeFiles.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            List<ItemInfo> entryInfoCollection = new List<ItemInfo>();
            FileSelector fileSelector = new FileSelector("*.*", true);
            foreach (string filename in (cfg.ZipType == ZipType.Entire) ? fileSelector.SelectFiles(entrySelect, true) : cfg.ZipFiles.AsReadOnly())
            {
                if (extensions.Length == 0 || !extensions.Any(ext => filename.EndsWith(ext)))
                {
                    // Every occurrence of the Selection text is removed before taking the
                    // directory part. For example, Selection C:\data and file C:\data\sub\a.txt
                    // give \sub\a.txt, then \sub, which is trimmed to sub; with ArchiveName pkg,
                    // the entry goes to pkg\sub.
                    string dirInArchive = Path.GetDirectoryName(filename.Replace(entrySelect, ""));
                    // Any separator left at the start after removing cfg.Selection is removed here,
                    // whether or not cfg.Selection ends with one.
                    dirInArchive = dirInArchive.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    string updatedSubDir = Path.Combine(baseArchiveDir, dirInArchive);
                    var itemInfo = new ItemInfo();
                    itemInfo.LocalFileName = filename;
                    itemInfo.DirectoryInArchive = updatedSubDir;
                    itemInfo.FileNameInArchive = "";
                    entryInfoCollection.Add(itemInfo);
                }
            }

            return entryInfoCollection;
        }
    }
}
