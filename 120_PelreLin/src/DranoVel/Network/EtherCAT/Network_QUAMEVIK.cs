/*
 * Packs and unpacks this master's EtherCAT project network as an LZMA-compressed zip with two
 * entries: a metadata JSON carrying the project file version, and the serialized project text.
 * Loading writes the incoming bytes to a random temp folder and decompresses them with an external
 * LZMA tool. It then unzips the result, reads the version from the metadata, deserializes the
 * network and checks that ESI data exists for the slaves it lists. Instead of applying the project
 * at once, loading returns a deferred action that applies it. Saving serializes the current
 * network, compares it with a cached copy, and rebuilds the metadata, zip and LZMA output when
 * needed, using the generic TryReadCache and SaveCache helpers for file I/O. ENI output is
 * delegated to EniGenerator with protocol headers enabled.
 */
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using PelreLin.DranoVel.Network.EtherCAT.Eni;
using PelreLin.DranoVel.Network.EtherCAT.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    /// <summary> QUAMEVIK's nw class. </summary>
    public class Network_QUAMEVIK : Network
    {
        /// <summary>
        /// Entry names inside the zip; loading and saving must agree on them, because loading fails
        /// when either entry is missing.
        /// </summary>
        const string ECAT_ZIP_PROJECT_NAME = "j.json";
        const string ECAT_ZIP_METADATA_NAME = "m.json";

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Network_QUAMEVIK"/> class.
        /// </summary>
        /// <param name="referenceModule">The reference module.</param>
        /// <param name="networkId">The network identifier.</param>
        /// <param name="masterNodeId">The master node identifier.</param>
        public Network_QUAMEVIK(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string stationDirectoryPath, string deviceFolderPath)> getStationDirectoryPath, IIoMappingResetMessageBox ioMappingResetMessageBox)
            : base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, ioMappingResetMessageBox)
        {
        }

        #endregion Constructor

        #region Methods

        #region File

        /// <summary>
        /// Converted an object to XML file
        /// </summary>
        /// <param name="outputPath">Output path</param>
        /// <returns> Convertion result </returns>
        public override MyResult OutputEniToFile(string outputPath)
        {
            // Slaves are included in the ENI only while the master node does not disable all of
            // them.
            return EniGenerator.OutputEniFile(this, outputPath, LayoutWithProtocolHeaders, !MasterNode.IsDisableAllSlaves, false);
        }

        public override bool LayoutWithProtocolHeaders => true;

        /// <summary>
        /// On success, implementResult holds an action that applies the loaded project; on failure
        /// it is null and returnMessages holds the errors at Error level.
        /// </summary>
        public override MyResult LoadCompressedProjectNetwork(byte[] projectBytes, bool isUpload,
            out Func<MyResult> implementResult, bool useAlternativeLzma,
            out IEnumerable<(Level level, string message)> returnMessages)
        {
            // The list is handed out through returnMessages before any work starts, so messages
            // the helpers add later are visible to the caller through the same list.
            var messages = new List<(Level level, string message)>();
            returnMessages = messages;

            // Reports several messages: each is logged as an Error and all are joined with
            // newlines into one failure text, and the out action is cleared.
            MyResult ReturnWithMessages(IEnumerable<string> msgs, out Func<MyResult> implResult)
            {
                implResult = null;
                messages.AddRange(msgs.Select(msg => (Level.Error, msg)));
                return MyResult.Failure(string.Join(Environment.NewLine, msgs));
            }

            MyResult ReturnWithMessage(string msg, out Func<MyResult> implResult)
            {
                implResult = null;
                messages.Add((Level.Error, msg));
                return MyResult.Failure(msg);
            }

            // A successful load is turned into a fresh OK result, so only failures carry their
            // detail back to the caller.
            var loadResult = LoadProjectAndCheckEsi(out implementResult);
            if (loadResult.Result)
            {
                return MyResult.OK();
            }
            return loadResult;

            // Runs decompress, unzip, version detection, deserialization and the ESI check in
            // order; the first failing step returns through ReturnWithMessage(s).
            MyResult LoadProjectAndCheckEsi(out Func<MyResult> implResult)
            {
                implResult = null;

                byte[] resultBytes;
                // A uniquely named folder under the system temp path keeps concurrent loads from
                // sharing files; it is removed in the finally block on every path.
                var tempPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                try
                {
                    Directory.CreateDirectory(tempPath);
                    var zipProject = Path.Combine(tempPath, Path.GetRandomFileName());
                    var zipOutput = Path.Combine(tempPath, Path.GetRandomFileName());
                    File.WriteAllBytes(zipProject, projectBytes);
                    // The external tool works on files, so the bytes are written to disk and the
                    // output is read back; useAlternativeLzma is passed straight to it.
                    if (ThirdPartyExeUtil.DecompressWithLzma(zipProject, zipOutput, useAlternativeLzma))
                        resultBytes = File.ReadAllBytes(zipOutput);
                    else
                        return ReturnWithMessage(Message.ECAT_DecompressProjectFailed, out implResult);
                }
                catch (Exception ex1)
                {
                    return ReturnWithMessage(string.Format(Message.ECAT_DecompressProjectFailed_Format, ex1.Message),
                        out implResult);
                }
                finally
                {
                    // Cleanup errors are swallowed so that a failed delete cannot replace the
                    // result already chosen in the try or catch block.
                    try
                    {
                        Directory.Delete(tempPath, true);
                    }
                    catch (Exception)
                    {
                    }
                }


                // Unzips into a dictionary keyed by entry name, which the lookups below use.
                ZipUtility.TryUnZip(resultBytes, out var filePathToBytes);
                if (!filePathToBytes.TryGetValue(ECAT_ZIP_METADATA_NAME, out var metadataBytes))
                    return ReturnWithMessage(Message.ECAT_CannotExportProject, out implResult);

                // Trimming lets the prefix checks below match even when the metadata starts with
                // whitespace.
                var metadataString = Encoding.UTF8.GetString(metadataBytes).Trim();
                //文件为空的话，这个判断条件会不通过
                string appDataFileVersion;
                // Two older formats with an unquoted key are recognised by exact prefix; any other
                // text goes to the regex below.
                if (metadataString.StartsWith("{PROJECT_FILE_VERSION:\"0005\""))
                    appDataFileVersion = "0005";
                else if (metadataString.StartsWith("{PROJECT_FILE_VERSION:\"0006\""))
                    appDataFileVersion = "0006";
                else
                {
                    // Accepts a quoted key with an optional single space after the colon and
                    // captures hex digits, e.g. {"PROJECT_FILE_VERSION":"0008",...} gives "0008";
                    // this matches what GetProjectContent writes.
                    var match = Regex.Match(metadataString, "\"PROJECT_FILE_VERSION\": ?\"([0-9a-fA-F]+?)\"");
                    if (match == null || !match.Success)
                        return ReturnWithMessage(Message.ECAT_CannotExportProject, out implResult);
                    appDataFileVersion = match.Groups[1].Value;
                }

                // 取 project
                if (!filePathToBytes.TryGetValue(ECAT_ZIP_PROJECT_NAME, out var projectMessage))
                    return ReturnWithMessage(Message.ECAT_CannotExportProject, out implResult);

                // The detected version string selects how the project JSON is deserialized.
                var projectEcatNetwork = ProjectEcatNetwork.LoadProjectEcatNetwork(appDataFileVersion,
                    Encoding.UTF8.GetString(projectMessage));

                if (!projectEcatNetwork.Result)
                    return ReturnWithMessage(
                        string.Format(Message.ECAT_DecompressProjectFailed_Format, projectEcatNetwork.ErrorMessage),
                        out implResult);

                var targets = projectEcatNetwork.ReturnValue.GetSlavesNodeEsiInfoList();
                var returnMessage = new List<string>();
                // Each slave is checked by vendor id, product code and revision; the fourth tuple
                // item is passed as null. Missing entries are collected in returnMessage.
                if (!CheckEsiExistence(targets.Select(x => (x.VendorId, x.ProductCode, x.RevisionNo, (string)null)), ref returnMessage))
                {
                    return ReturnWithMessages(returnMessage, out implResult);
                }

                // The project is captured here and applied only when the caller invokes the
                // action, so a caller can inspect messages before committing.
                implResult = () => ImplementEcatProject(projectEcatNetwork.ReturnValue, true);
                return MyResult.OK();
            }
        }

        /// <summary>
        /// Returns the LZMA bytes for the current project, reusing the cached LZMA file when the
        /// serialized project matches the cached text.
        /// </summary>
        public override MyResult<byte[]> GetCompressedProjectNetwork(string tempPath)
        {
            void DeleteCache(string[] cacheFiles)
            {
                foreach (var cacheFile in cacheFiles)
                {
                    if (File.Exists(cacheFile))
                        File.Delete(cacheFile);
                }
            }

            // The cache lives in an ECATTEMP folder next to tempPath, not inside it.
            var tempFolder = Path.Combine(Path.GetDirectoryName(tempPath), "ECATTEMP");

            var projectPath = Path.Combine(tempFolder, "ECAT_PROJECT");
            Directory.CreateDirectory(projectPath);
            var projFile = Path.Combine(projectPath, ECAT_ZIP_PROJECT_NAME);
            var lzmaFile = Path.Combine(projectPath, "j.lzma");
            // Shared by both local functions and serialized at most once per call; whichever runs
            // first fills it.
            string serializeProjectString = null;
            
            // Runs before the try block, so an exception while serializing leaves the folder
            // created above in place.
            var isProjectChanged = IsProjectChanged(projFile);

            try
            {
                if (isProjectChanged)
                {
                    // 刪除再寫的目的不知道是要做什麼
                    DeleteCache(new[] { projFile, lzmaFile });
                    // IsProjectChanged has already filled serializeProjectString, so this stores
                    // the text just serialized.
                    SaveCache(projFile, serializeProjectString);
                }

                // 為了加速ENI上傳，把壓縮和ENI上傳用的數據做靜態緩存上一次的數據
                if (isProjectChanged || !TryReadCache(lzmaFile, out byte[] bytes))
                {
                    // Runs when the project changed or no LZMA cache could be read; the new bytes
                    // are also written to the cache.
                    var tmpResult = GetProjectContent();
                    if (!tmpResult.Result)
                        return MyResult<byte[]>.Failure(tmpResult.ErrorMessage);
                    bytes = tmpResult.ReturnValue;
                    SaveCache(lzmaFile, bytes);
                }

                return MyResult<byte[]>.OK(bytes);
            }
            finally
            {
                // 刪除緩存的目的是保證緩存都是最新的
                DeleteCache(new[] { projFile, lzmaFile });
                // 刪除資料夾的目的是讓ENI上傳數據可以保持在此資料夾下，在上傳時會清空這個資料夾，所以刪除不會影響到上傳。
                Directory.Delete(tempFolder, true);
            }

            // Returns true when no cached text exists; otherwise does a culture-sensitive string
            // comparison, so only a difference counts as a change.
            bool IsProjectChanged(string projectFilePath)
            {
                serializeProjectString = serializeProjectString ?? GetProjectEcatNetwork().GetSerializeProjectString();

                string cacheText;
                if (!TryReadCache(projectFilePath, out cacheText))
                    return true;
                return string.Compare(cacheText, serializeProjectString) != 0;
            }

            MyResult<byte[]> GetProjectContent()
            {
                serializeProjectString = serializeProjectString ?? GetProjectEcatNetwork().GetSerializeProjectString();
                // Doubled braces emit literal braces; the date is UTC in the sortable "s" pattern
                // with invariant culture, so the output does not depend on the machine's locale.
                var versionMetaText = string.Format("{{\"PROJECT_FILE_VERSION\":\"{0}\",\"gen-date\":\"{1}\"}}",
                    ProjectStructure.PROJECT_FILE_VERSION,
                    DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture));

                var projectString = serializeProjectString;
                var metabytes = Encoding.UTF8.GetBytes(versionMetaText);
                var projectBytes = Encoding.UTF8.GetBytes(projectString);

                // MSX專案 lzma 還是須加 uncompress 層
                ZipUtility.TryZip(new Dictionary<string, byte[]>
                {
                    { ECAT_ZIP_METADATA_NAME, metabytes },
                    { ECAT_ZIP_PROJECT_NAME, projectBytes }
                }, out var zipped, CompressionLevel.NoCompression);

                byte[] result;
                // A separate random folder, independent of the ECATTEMP cache folder, holds the
                // files the external LZMA tool needs.
                var tempWorkFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                // MSX專案 lzma 還是須加 uncompress 層
                try
                {
                    Directory.CreateDirectory(tempWorkFolder);
                    var tempZipFile = Path.Combine(tempWorkFolder, Path.GetRandomFileName());
                    var tempOutputLzmaFile = Path.Combine(tempWorkFolder, Path.GetRandomFileName());
                    File.WriteAllBytes(tempZipFile, zipped);
                    // A failure from the tool and an exception are both reported through the same
                    // formatted compress-failed message.
                    var lzmaResult = ThirdPartyExeUtil.CompressWithLzma(tempZipFile, tempOutputLzmaFile);
                    if (lzmaResult.Result)
                        result = File.ReadAllBytes(tempOutputLzmaFile);
                    else
                        return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressProjectFailed_Format, lzmaResult.ErrorMessage));
                }
                catch (Exception ex)
                {
                    return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressProjectFailed_Format, ex.Message));
                }
                finally
                {
                    // Cleanup errors are ignored so that the compressed bytes or the failure
                    // already chosen are still returned.
                    try
                    {
                        Directory.Delete(tempWorkFolder, true);
                    }
                    catch (Exception)
                    {
                    }
                }
                return MyResult<byte[]>.OK(result);
            }
        }

        /// <summary>
        /// Supports only byte[] (read as raw bytes) and string (read as text); for any other T, or
        /// when the file is missing, it returns false with value set to default.
        /// </summary>
        internal static bool TryReadCache<T>(string cacheFile, out T value)
        {
            if (File.Exists(cacheFile))
            {  // cache exist
                if (typeof(T) == typeof(byte[]))
                {
                    var bytes = File.ReadAllBytes(cacheFile);
                    // Convert.ChangeType only routes the value through the generic T here; the
                    // value is already of the requested type.
                    value = (T)Convert.ChangeType(bytes, typeof(T));
                    return true;
                }
                if (typeof(T) == typeof(string))
                {
                    var text = File.ReadAllText(cacheFile);
                    value = (T)Convert.ChangeType(text, typeof(T));
                    return true;
                }
            }
            value = default;
            return false;
        }

        /// <summary>
        /// Writes byte[] values as raw bytes and strings as text; values of any other type are
        /// silently not written.
        /// </summary>
        internal static void SaveCache<T>(string cacheFile, T value)
        {
            if (typeof(T) == typeof(byte[]))
            {
                File.WriteAllBytes(cacheFile, value as byte[]);
                return;
            }
            if (typeof(T) == typeof(string))
            {
                File.WriteAllText(cacheFile, value as string);
            }
        }
        #endregion File

        #endregion Methods
    }
}
