/*
 * Packs the EtherCAT network into a compressed project blob, restores a network from such a blob,
 * and writes ENI output through EniGenerator. Export serializes the network once, zips that JSON
 * with a metadata entry carrying the project file version, then LZMA-compresses the archive
 * through a temporary directory. Import reverses those steps, reads the version from the metadata,
 * rebuilds the network model and checks each slave's ESI identification. It then hands back a
 * deferred action that applies the project. Static helpers build failure results, report missing
 * ESI files and read or write string and byte cache files.
 */
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Network.Interface;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Network.EtherCAT.Eni;
using SolsaVel.Define.Enum;
using System.Net.NetworkInformation;
using SolsaVel.Language;

namespace SolsaVel.Network.EtherCAT
{
    public class Network_QUAMEVIK : Network
    {
        /// <summary>
        /// Entry names inside the zip archive for the serialized network and the version metadata.
        /// Export and import both use them, so renaming either stops blobs already written from
        /// loading.
        /// </summary>
        private const string ECAT_ZIP_PROJECT_NAME = "j.json";
        private const string ECAT_ZIP_METADATA_NAME = "m.json";
        public Network_QUAMEVIK(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string DescriptionFilePath, string PictureFilePath)> getStationDirectoryPath, bool allowTriggerSlaveDetailedChanged)
            : base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, allowTriggerSlaveDetailedChanged)
        {

        }

        #region Overrides
        public override bool LayoutWithProtocolHeaders => true;
        public override MyResult OutputEniToFile(string outputPath)
        {
            // The last argument is true unless the master node reports that all slaves are
            // disabled.
            return EniGenerator.OutputEniFile(this, outputPath, this.LayoutWithProtocolHeaders, !MasterNode.IsDisableAllSlaves);
        }
        /// <summary>
        /// Validates and decodes the blob now but applies nothing. On success, implementResult
        /// holds a closure that calls ImplementEcatProject with the parsed network; on any failure
        /// it is null and the result carries the message. useAlternativeLzma is forwarded to the
        /// external decompressor.
        /// </summary>
        public override MyResult LoadCompressedProjectNetwork(byte[] projectBytes, out Func<MyResult> implementResult, bool useAlternativeLzma)
        {
            var decompressResult = DecompressProject(out implementResult);
            if (decompressResult.Result)
            {
                return MyResult.OK();
            }
            return decompressResult;

            #region local function
            MyResult DecompressProject(out Func<MyResult> implResult)
            {
                // A fresh random directory under the system temp path holds both the compressed
                // input and the decompressed output, so separate loads never share files.
                string decompressFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                byte[] unzipProjectContent;
                try
                {
                    Directory.CreateDirectory(decompressFile);
                    string tmpInputFile = Path.Combine(decompressFile, Path.GetRandomFileName());
                    string tmpOutputFile = Path.Combine(decompressFile, Path.GetRandomFileName());
                    File.WriteAllBytes(tmpInputFile, projectBytes);
                    if (ThirdPartyExeUtil.DecompressWithLzma(tmpInputFile, tmpOutputFile, useAlternativeLzma))
                    {
                        unzipProjectContent = File.ReadAllBytes(tmpOutputFile);
                    }
                    else
                    {
                        return CreateErrImplFunc(Message.ECAT_DecompressProjectFailed, out implResult);
                    }
                }
                catch (Exception ex)
                {
                    return CreateErrImplFunc(string.Format(Message.ECAT_DecompressProjectFailed_Format, ex.Message), out implResult);
                }
                finally
                {
                    try
                    {
                        // Cleanup errors are swallowed so that a directory that cannot be deleted
                        // does not replace the real result or exception message.
                        Directory.Delete(decompressFile, true);
                    }
                    catch (Exception)
                    {
                    }
                }

                ZipUtility.TryUnZip(unzipProjectContent, out var projectContentDic);
                if (!projectContentDic.TryGetValue(ECAT_ZIP_METADATA_NAME, out var metadataBytes))
                {
                    return CreateErrImplFunc(Message.ECAT_CannotExportProject, out implResult);
                }
                string metadataText = System.Text.Encoding.UTF8.GetString(metadataBytes).Trim();
                string versionCode;
                // Two literal prefixes with an unquoted key are checked first and map straight to
                // versions 0005 and 0006.
                if (metadataText.StartsWith("{PROJECT_FILE_VERSION:\"0005\""))
                {
                    versionCode = "0005";
                }
                else if (metadataText.StartsWith("{PROJECT_FILE_VERSION:\"0006\""))
                {
                    versionCode = "0006";
                }
                else
                {
                    // Any other metadata must contain the quoted key, and the lazy hex group takes
                    // its value. For example, {"PROJECT_FILE_VERSION":"0008","gen-date":...}, the
                    // form GetProjectContent writes, yields 0008. No match means the load fails.
                    var versionInfoMatch = Regex.Match(metadataText, "\"PROJECT_FILE_VERSION\": ?\"([0-9a-fA-F]+?)\"");
                    if (versionInfoMatch == null || !versionInfoMatch.Success)
                    {
                        return CreateErrImplFunc(Message.ECAT_CannotExportProject, out implResult);
                    }
                    versionCode = versionInfoMatch.Groups[1].Value;
                }
                if (!projectContentDic.TryGetValue(ECAT_ZIP_PROJECT_NAME, out var projectContentBytes))
                {
                    return CreateErrImplFunc(Message.ECAT_CannotExportProject, out implResult);
                }
                // The version code is passed along with the JSON text so that the text is parsed
                // for that project file version.
                var projectEcatNetwork = ProjectEcatNetwork.LoadProjectEcatNetwork(versionCode, System.Text.Encoding.UTF8.GetString(projectContentBytes));
                if (!projectEcatNetwork.Result)
                {
                    return CreateErrImplFunc(string.Format(Message.ECAT_DecompressProjectFailed_Format, projectEcatNetwork.ErrorMessage), out implResult);
                }
                // Every slave's vendor, product and revision must have a known ESI description
                // before the project can be applied. One combined message lists all the missing
                // ones.
                var esiInfoList = projectEcatNetwork.ReturnValue.GetSlavesNodeEsiInfoList();
                List<string> errMsgs = new List<string>();
                CheckESIIdentificationsNotExist(esiInfoList, ref errMsgs);
                if (errMsgs.Any())
                {
                    return CreateErrImplFunc(string.Join(Environment.NewLine, errMsgs), out implResult);
                }
                
                // The closure captures the parsed network, so it still works after the temp
                // directory is gone.
                implResult = () => this.ImplementEcatProject(projectEcatNetwork.ReturnValue, true);
                return MyResult.OK();
            }
            #endregion
        }

        /// <summary>
        /// Returns the LZMA-compressed zip of the current network. Only the directory of tempPath
        /// is used; under it, an ECATTEMP/ECAT_PROJECT folder holds j.json (the serialized text)
        /// and j.lzma (the compressed blob) as cache files.
        /// </summary>
        public override MyResult<byte[]> GetCompressedProjectNetwork(string tempPath)
        {
            string tempSubPath = Path.Combine(Path.GetDirectoryName(tempPath), "ECATTEMP");
            string zipProjectDir = Path.Combine(tempSubPath, "ECAT_PROJECT");
            Directory.CreateDirectory(zipProjectDir);
            string zipProjectFile = Path.Combine(zipProjectDir, ECAT_ZIP_PROJECT_NAME);
            string zipLzmaCache = Path.Combine(zipProjectDir, "j.lzma");
            string serializeProjectString = null;
            //檢查目前輸出的ECAT網路是不是最後一次輸出的緩存
            bool IsProjectChanged(string projectFilePath)
            {
                // The serialized text is computed at most once per call and shared with
                // GetProjectContent. IsProjectChanged runs first, so the StoreFileContent call in
                // the main body relies on it having filled this variable.
                serializeProjectString = serializeProjectString ?? GetProjectEcatNetwork().GetSerializeProjectString();
                if (!RestoreFileContent<string>(projectFilePath, out var cacheSerializeProjectString))
                {
                    return true;
                }

                return string.Compare(cacheSerializeProjectString, serializeProjectString) != 0;
            }

            MyResult<byte[]> GetProjectContent()
            {
                serializeProjectString = serializeProjectString ?? GetProjectEcatNetwork().GetSerializeProjectString();
                // The metadata records ProjectStructure.PROJECT_FILE_VERSION and a UTC timestamp
                // in sortable "s" format under the invariant culture. The doubled braces are
                // literal JSON braces in the format string.
                string metadata = string.Format(@"{{""PROJECT_FILE_VERSION"":""{0}"",""gen-date"":""{1}""}}", 
                    ProjectStructure.PROJECT_FILE_VERSION, DateTime.UtcNow.ToString("s",CultureInfo.InvariantCulture));
                var metadataBytes = System.Text.Encoding.UTF8.GetBytes(metadata);
                var serializeProjectBytes = System.Text.Encoding.UTF8.GetBytes(serializeProjectString);
                // Both entries are stored uncompressed, and the whole archive then goes through
                // the external LZMA compressor. This is the inverse of the decompression in
                // LoadCompressedProjectNetwork.
                ZipUtility.TryZip(new Dictionary<string, byte[]>()
                {
                    [ECAT_ZIP_METADATA_NAME] = metadataBytes,
                    [ECAT_ZIP_PROJECT_NAME] = serializeProjectBytes,
                }, out var zipProjectContent, CompressionLevel.NoCompression);
                byte[] compressProjectContent;
                string compressFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                try
                {
                    Directory.CreateDirectory(compressFile);
                    string tmpInputFile = Path.Combine(compressFile, Path.GetRandomFileName());
                    string tmpOutputFile = Path.Combine(compressFile, Path.GetRandomFileName());
                    File.WriteAllBytes(tmpInputFile, zipProjectContent);
                    var compressResult = ThirdPartyExeUtil.CompressWithLzma(tmpInputFile, tmpOutputFile);
                    if (compressResult.Result)
                    {
                        compressProjectContent = File.ReadAllBytes(tmpOutputFile);
                    }
                    else
                    {
                        return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressProjectFailed_Format, compressResult.ErrorMessage));
                    }
                }
                catch (Exception ex)
                {
                    return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressProjectFailed_Format, ex.Message));
                }
                finally
                {
                    try
                    {
                        Directory.Delete(compressFile, true);
                    }
                    catch (Exception)
                    {
                    }
                }
                return MyResult<byte[]>.OK(compressProjectContent);
            }
            #region Main Function
            // When the serialized network differs from j.json, or j.json is missing, both cache
            // files are dropped and j.json is rewritten before recompressing.
            bool projectStructureChanged = IsProjectChanged(zipProjectFile);
            try
            {
                if (projectStructureChanged)
                {
                    DeleteCache(new[] { zipProjectFile, zipLzmaCache });
                    StoreFileContent(zipProjectFile, serializeProjectString);
                }
                byte[] projectContent;
                // Recompresses when the network changed or j.lzma cannot be read; otherwise the
                // cached bytes are returned as they are. Only a successful compression is written
                // back to j.lzma.
                if (projectStructureChanged || !RestoreFileContent<byte[]>(zipLzmaCache, out projectContent))
                {
                    var zipProjectContent = GetProjectContent();
                    if (!zipProjectContent.Result)
                    {
                        return MyResult<byte[]>.Failure(zipProjectContent.ErrorMessage);
                    }
                    projectContent = zipProjectContent.ReturnValue;
                    StoreFileContent(zipLzmaCache, projectContent);
                }
                return MyResult<byte[]>.OK(projectContent);
            }
            finally
            {
                // Both cache files and the whole ECATTEMP directory are removed on every exit
                // path, including failures. Exceptions from this Directory.Delete are not caught
                // here.
                DeleteCache(new[] { zipProjectFile, zipLzmaCache });
                Directory.Delete(tempSubPath, true);
            }
            #endregion
        }
        #endregion

        #region local function

        /// <summary>
        /// Deletes only the listed files that exist, so a missing cache file is not an error.
        /// </summary>
        private void DeleteCache(string[] cacheFile)
        {
            foreach (var file in cacheFile)
            {
                if (File.Exists(file))
                {
                    File.Delete(file);
                }
            }
        }
        /// <summary>
        /// Clears the out delegate and wraps the message as a failure, so each error path in the
        /// load returns in one statement.
        /// </summary>
        internal static MyResult CreateErrImplFunc(string msg, out Func<MyResult> implResult)
        {
            implResult = null;
            return MyResult.Failure(msg);
        }

        /// <summary>
        /// Collects the distinct identification tuples that DiaReader cannot map to an ESI device.
        /// If any are missing, it appends one message to errMsgs: a fixed header followed by one
        /// line per tuple. An empty sequence adds nothing.
        /// </summary>
        internal static void CheckESIIdentificationsNotExist(IEnumerable<(uint VendorId, uint ProductCode, uint RevisionNo)> identifications, ref List<string> errMsgs)
        {
            if (!identifications.Any())
            {
                return;
            }
            // Tuples compare by all three fields, so slaves sharing a device type are checked and
            // reported once.
            identifications = identifications.Distinct();
            string missingESIInfo = string.Empty;
            foreach (var slaveIdent in identifications)
            {
                uint vendorId = slaveIdent.VendorId;
                uint productCode = slaveIdent.ProductCode;
                uint revisionNo = slaveIdent.RevisionNo;
                //Check ESI File
                if (!DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice { VendorId = vendorId, ProductCode = productCode, RevisionNo = revisionNo }).Result)
                {
                    // Values print as uppercase hex without padding; for example, vendor 2 and
                    // product 6699 become 0x2 and 0x1A2B.
                    missingESIInfo += $"{Environment.NewLine}{string.Format(Message.ESIIdentifications, "0x" + vendorId.ToString("X"), "0x" + productCode.ToString("X"), "0x" + revisionNo.ToString("X"))}";
                }
            }
            if (!string.IsNullOrEmpty(missingESIInfo))
            {
                errMsgs.Add(Message.CannotRestoreECATAndRetryCommunication + missingESIInfo + Environment.NewLine);
            }
        }
        //快取檔案
        internal static bool RestoreFileContent<T>(string cacheFile, out T value)
        {
            // Only byte[] and string are read. For any other T, or when the file is absent, value
            // is default and the result is false.
            if (File.Exists(cacheFile))
            {
                if (typeof(T) == typeof(byte[]))
                {
                    var bytes = File.ReadAllBytes(cacheFile);
                    value = (T)Convert.ChangeType(bytes, typeof(T));
                    return true;
                }
                if (typeof(T) == typeof(string))
                {
                    string content = File.ReadAllText(cacheFile);
                    value = (T)Convert.ChangeType(content, typeof(T));
                    return true;
                }
            }
            value = default;
            return false;
        }
        /// <summary>
        /// Writes byte[] as raw bytes and string as text; any other T writes nothing.
        /// </summary>
        internal static void StoreFileContent<T>(string cacheFile, T value)
        {
            if (typeof(T) == typeof(byte[]))
            {
                File.WriteAllBytes(cacheFile, value as byte[]);
            }
            else if (typeof(T) == typeof(string))
            {
                File.WriteAllText(cacheFile, value as string);
            }
        }
        #endregion
    }
}
