using System.Collections.Generic;
using Ionic.Zip;
using Ionic.Zlib;

namespace PelreLin.DranoVel.Security.Zip
{
    /// <summary>
    /// Entire zips every file under Selection; the other kinds zip the files listed in ZipFiles.
    /// </summary>
    public enum ZipType
    {
        Entire,
        File,
        Flat,
        ZipFile,
        Zip,
        Encrypt
    }

    /// <summary>
    /// One file to add: its local path, the folder it goes to in the archive and, when not empty,
    /// its name there.
    /// </summary>
    public class ItemInfo
    {
        public string LocalFileName { get; set; }
        public string DirectoryInArchive { get; set; }
        public string FileNameInArchive { get; set; }
    }

    /// <summary>
    /// Settings of ZipService.Zip; the defaults make a plain, unencrypted zip of the folder in
    /// Selection.
    /// </summary>
    public class ZipConfig
    {
        public string ZipName { get; set; } = "";
        public string Selection { get; set; } = "";
        public string ArchiveName { get; set; } = "";
        public string ExcludeFiles { get; set; } = "";
        public ZipType ZipType { get; set; } = ZipType.Entire;
        public List<string> ZipFiles { get; set; } = new List<string>();
        public List<ItemInfo> Entries { get; set; } = new List<ItemInfo>();

        public string Password { get; set; } = "";
        public EncryptionAlgorithm Encryption { get; set; } = EncryptionAlgorithm.None;
        public CompressionMethod CompressionMethod { get; set; } = CompressionMethod.Deflate;
        public CompressionLevel CompressionLevel { get; set; } = CompressionLevel.Default;
        public string Encoding { get; set; } = "utf-8";
        public ZipOption EncodingUsage { get; set; } = ZipOption.AsNecessary;
        public string Comment { get; set; } = "";
        public int MaxSegmentSize { get; set; }
        public bool WindowsTimes { get; set; } = true;
        public bool UnixTimes { get; set; }
        public bool TraverseJunctions { get; set; }
        public Zip64Option Zip64 { get; set; } = Zip64Option.AsNecessary;

        public int ZipFlavor { get; set; }
        public string ExtractDirectory { get; set; } = "";
        public string ExeOnUnpack { get; set; } = "";
        public bool RemoveFilesAfterExe { get; set; }
        public int ExtractExistingFile { get; set; }
    }

    /// <summary>
    /// Settings of the ZipService extract and read methods. PasswordFunc is asked, with the entry
    /// name, for the password of an encrypted entry.
    /// </summary>
    public class UnzipConfig
    {
        public string SelectFile { get; set; } = "";
        public string Selection { get; set; } = "";
        public string ExtractFile { get; set; } = "";
        public string ExtractLocation { get; set; } = "";
        public ExtractExistingFileAction ExtractExisting { get; set; } = ExtractExistingFileAction.Throw;
        public System.Func<string, string> PasswordFunc { get; set; }
        public bool OpenExplorer { get; set; }
    }
}
