/*
 * Adapts the limited-master EtherCAT network to a master whose cycle times, device limits and
 * per-type station address pools come from OverwriteManager. It also moves projects to and from
 * the device as LZMA-compressed archives. On export, the project is serialized once, cached beside
 * the given temp path, zipped uncompressed with a small JSON metadata entry, then LZMA-compressed
 * through files in a random temp folder. On import the steps run in reverse: decompress, unzip,
 * read the version from the metadata, load the project, and reject it if any slave has no ESI
 * description locally. Device types come from matching restriction groups against slave vendor and
 * product codes.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using static SolsaVel.Common.Utility.RangeUtility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Enum;
using SolsaVel.Network.EtherCAT.DistributedClock;
using SolsaVel.Network.Interface;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SolsaVel.Network.EtherCAT
{
    public sealed class Network_ASFECAT : Network_LimitedMaster
    {
        /// <summary>
        /// Entry names inside the zip; export writes both, and import refuses an archive lacking
        /// either, so both sides must use the same names.
        /// </summary>
        private const string ECAT_ZIP_PROJECT_NAME = "j.json";
        private const string ECAT_ZIP_METADATA_NAME = "m.json";
        private const int FIRMWARE_IOMAPPING_OFFSET = 0;

        /// <summary>
        /// Member names must equal the restriction group names, because GetDeviceType compares
        /// Key.ToString() with each group key; a group spelled differently never matches.
        /// </summary>
        private enum DeviceType
        {
            [Display(Name = "RTU")]
            RTU,
            [Display(Name = "VFD")]
            VFD,
            [Display(Name = "Server")]
            Server,
            [Display(Name = "Unknown")]
            Unknown,
        }

        /// <summary>
        /// Stays zero unless InitialDeviceAddrList copies the restriction minimum into it.
        /// </summary>
        private int _minDeviceCount = default;

        /// <summary>
        /// Per-type address pools: Server and VFD 1 to 16, and RTU 17 to 24 from Range(17, 8). The
        /// constructor calls InitialDeviceAddrList, which clears this dictionary, so these defaults
        /// do not survive construction; only Unknown with an empty pool plus any restriction groups
        /// remain.
        /// </summary>
        private readonly Dictionary<DeviceType, List<uint>> DeviceAddrList = new Dictionary<DeviceType, List<uint>>
        {
            { DeviceType.Server, Enumerable.Range(1, 16).Select(i => (uint)i).ToList() },
            { DeviceType.VFD, Enumerable.Range(1, 16).Select(i => (uint)i).ToList() },
            { DeviceType.RTU, Enumerable.Range(17, 8).Select(i => (uint)i).ToList() },
            { DeviceType.Unknown, new List<uint>() },
        };

        /// <summary>
        /// Upper device limit kept when no restriction exists; replaced by the restriction maximum
        /// otherwise.
        /// </summary>
        private int _maxDeviceCount = 24;

        public Network_ASFECAT(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string StartDirectory, string InitialDirectory)> getStationDirectoryPath, bool allowTriggerSlaveDetailedChanged)
            : base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, "01.00.00", "0x00000200010B", allowTriggerSlaveDetailedChanged)
        {
            MasterNode.DcMode = MasterDcMode.MasterShift;
            // ToArray copies the overwrite cycle times, so later changes to that source do not
            // alter this read-only list; it must be filled before SyncCycleTime is picked below.
            CycleTimes = Array.AsReadOnly(OverwriteManager.CycleTimes.ToArray());
            InitialDeviceAddrList();
            // The first listed cycle time becomes the default sync cycle; with an empty list
            // SyncCycleTime keeps whatever value it already had.
            if (CycleTimes.Any())
            {
                MasterNode.SyncCycleTime = CycleTimes.First();
            }
        }
        public override bool LayoutWithProtocolHeaders => true;

        protected override int FirmwareIomappingOffset
        {
            get
            {
                return FIRMWARE_IOMAPPING_OFFSET;
            }
        }

        /// <summary>
        /// Built afresh on each get as the union of every type's pool, deduplicated and sorted
        /// ascending; pools 1–16, 1–16 and 17–24 yield 1 through 24 once each.
        /// </summary>
        private List<uint> StationAddressList
        {
            get
            {
                List<uint> addressList = new List<uint>();
                foreach (var pair in DeviceAddrList)
                {
                    addressList.AddRange(pair.Value);
                }
                addressList = addressList.Distinct().ToList();
                addressList.Sort();
                return addressList;
            }
        }

        public override MyResult SetDeviceStationAddress(Guid nodeId, uint stationAddress)
        {
            return base.SetDeviceStationAddress(nodeId, stationAddress);
        }

        /// <summary>
        /// Returns the LZMA-compressed archive of the current project. Working files sit in
        /// ECATTEMP next to tempPath, and the outer finally removes that folder on every exit,
        /// including failure returns.
        /// </summary>
        public override MyResult<byte[]> GetCompressedProjectNetwork(string tempPath)
        {
            void DeleteCache(string[] cacheFile)
            {
                foreach (var file in cacheFile)
                {
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }
                }
            }

            string tempFolder = Path.Combine(Path.GetDirectoryName(tempPath), "ECATTEMP");
            string cacheFolder = Path.Combine(tempFolder, "ECAT_PROJECT");
            Directory.CreateDirectory(cacheFolder);
            string projectFile = Path.Combine(cacheFolder, ECAT_ZIP_PROJECT_NAME);
            string cacheFile = Path.Combine(cacheFolder, "j.lzma");

            string serializeProjectString = null;

            // Serializes the project at most once per call by keeping the string in
            // serializeProjectString, which GetProjectContent reuses. Returns true when no cached
            // j.json exists or its text differs from the new serialization.
            bool IsProjectChanged(string projectFilePath)
            {
                serializeProjectString = serializeProjectString ?? GetProjectEcatNetwork().GetSerializeProjectString();
                if (!TryGetCacheValue(projectFilePath, out string fileContent))
                {
                    return true;
                }
                return string.Compare(fileContent, serializeProjectString) != 0;
            }

            MyResult<byte[]> GetProjectContent()
            {
                serializeProjectString = serializeProjectString ?? GetProjectEcatNetwork().GetSerializeProjectString();
                // Metadata is hand-built JSON with a sortable UTC timestamp in the "s" pattern
                // (yyyy-MM-ddTHH:mm:ss). LoadCompressedProjectNetwork reads PROJECT_FILE_VERSION
                // back with a regex, so this key spelling must stay in step with that pattern.
                string metadata = $"{{\"PROJECT_FILE_VERSION\":\"{ProjectFile.V0008.ProjectStructure.PROJECT_FILE_VERSION}\",\"gen-date\":\"{DateTime.UtcNow.ToString("s", System.Globalization.CultureInfo.InvariantCulture)}\"}}";
                var metadataBytes = Encoding.UTF8.GetBytes(metadata);
                var contentBytes = Encoding.UTF8.GetBytes(serializeProjectString);
                // Entries are stored uncompressed; the size reduction comes from the LZMA step
                // below, which works on files rather than byte arrays.
                ZipUtility.TryZip(new Dictionary<string, byte[]> { { ECAT_ZIP_METADATA_NAME, metadataBytes }, { ECAT_ZIP_PROJECT_NAME, contentBytes } }, out byte[] bytes, CompressionLevel.NoCompression);
                byte[] compressedBytes;
                // A random folder gives each call its own source and dest files. The finally block
                // deletes it and swallows any error there, so a cleanup failure never replaces the
                // returned result.
                string tempFolderForCompress = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                try
                {
                    Directory.CreateDirectory(tempFolderForCompress);
                    string source = Path.Combine(tempFolderForCompress, Path.GetRandomFileName());
                    string dest = Path.Combine(tempFolderForCompress, Path.GetRandomFileName());
                    //將生成的ZIP(內容物：伺服器給上位儲存的「檔案內容」與內容的「Metadata」) 存於SOURCE 後壓縮至DEST
                    File.WriteAllBytes(source, bytes);   //後續 CompressWithLzma 需以檔行傳入
                    MyResult compressResult = ThirdPartyExeUtil.CompressWithLzma(source, dest);
                    if (compressResult.Result)
                    {
                        compressedBytes = File.ReadAllBytes(dest);
                    }
                    else
                    {
                        return MyResult<byte[]>.Failure(string.Format(Language.Message.ECAT_CompressProjectFailed_Format, compressResult.ErrorMessage));
                    }
                }
                catch (Exception ex)
                {
                    return MyResult<byte[]>.Failure(string.Format(Language.Message.ECAT_CompressProjectFailed_Format, ex.Message));
                }
                finally
                {
                    try 
                    {    
                      //將tempFile壓縮會自己生成的項目刪除
                      Directory.Delete(tempFolderForCompress, true);
                    }
                    catch(Exception)
                    {

                    }

                }
                return MyResult<byte[]>.OK(compressedBytes);
            }

            // Holds IsProjectChanged's answer: true means the cached serialization is missing or
            // stale, so both cache files are discarded and the new text is stored.
            bool cacheValid = IsProjectChanged(projectFile);

            try
            {
                if (cacheValid)
                {
                    DeleteCache(new string[] { projectFile, cacheFile });
                    SetCacheValue(projectFile, serializeProjectString);
                }

                // Compression runs when the project changed or j.lzma is absent; otherwise the
                // cached compressed bytes are returned as they are.
                if (cacheValid || !TryGetCacheValue(cacheFile, out byte[] compressContent))
                {
                    var result = GetProjectContent();
                    if (!result.Result)
                    {
                        return MyResult<byte[]>.Failure(result.ErrorMessage);
                    }
                    compressContent = result.ReturnValue;
                    SetCacheValue(cacheFile, compressContent);
                }
                return MyResult<byte[]>.OK(compressContent);
            }
            finally
            {
                // Runs on every exit path, including the early failure return inside the try.
                DeleteCache(new string[] { projectFile, cacheFile });
                Directory.Delete(tempFolder, true);
            }
        }

        /// <summary>
        /// Decompresses and validates an exported project but does not apply it. On success
        /// implementResult is a delegate the caller must invoke to apply the project; on every
        /// failure it is null, set through Failure.
        /// </summary>
        public override MyResult LoadCompressedProjectNetwork(byte[] projectBytes, out Func<MyResult> implementResult, bool useAlternativeLzma)
        {
            byte[] content;

            string tempFolderForDecompress = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            try
            {
                Directory.CreateDirectory(tempFolderForDecompress);
                string source = Path.Combine(tempFolderForDecompress, Path.GetRandomFileName());
                string dest = Path.Combine(tempFolderForDecompress, Path.GetRandomFileName());

                //取得上位傳Network壓縮後的檔案「存於Source內」，針對Source檔解壓縮後存於DEST內，依物件取得檔案內容「將回傳給伺服器的ZIP xml內容」
                File.WriteAllBytes(source, projectBytes);   //後續 CompressWithLzma 需以檔行傳入

                // useAlternativeLzma is passed straight to DecompressWithLzma; a false result
                // turns into the plain decompress-failure message.
                if (ThirdPartyExeUtil.DecompressWithLzma(source, dest, useAlternativeLzma))
                {
                    content = File.ReadAllBytes(dest);
                   
                }
                else
                {
                    return Failure(Language.Message.ECAT_DecompressProjectFailed, out implementResult);
                }

                //第二層開始，將資料存入ProjectEcatNetwork
            }
            catch (Exception ex)
            {
                return Failure(string.Format(Language.Message.ECAT_DecompressProjectFailed_Format,ex.Message), out implementResult);
            
            }
            finally 
            {
                try
                {
                //將tempFile解壓縮會自己生成的項目刪除
                Directory.Delete(tempFolderForDecompress, true);
                }
                catch (Exception)
                {


                }
            }

            //取得ZIP取出的檔案
            ZipUtility.TryUnZip(content, out var contents);
            // The metadata entry, a matching version and the project entry are all required; a
            // missing one gives ECAT_CannotExportProject.
            if (!contents.TryGetValue(ECAT_ZIP_METADATA_NAME, out byte[] metadataBytes))
            {
                return Failure(Language.Message.ECAT_CannotExportProject, out implementResult);
            }
            // Allows one optional space after the colon and captures only hex-digit characters up
            // to the first closing quote. For {"PROJECT_FILE_VERSION":"0008"} the group is "0008";
            // a value containing a dot or letters past f does not match, so the import fails.
            Match version = Regex.Match(Encoding.UTF8.GetString(metadataBytes).Trim(), "\"PROJECT_FILE_VERSION\": ?\"([0-9a-fA-F]+?)\"");
            if (version == null || !version.Success)
            {
                return Failure(Language.Message.ECAT_CannotExportProject, out implementResult);
            }
            string ver = version.Groups[1].Value;

            if (!contents.TryGetValue(ECAT_ZIP_PROJECT_NAME, out byte[] contentBytes))
            {
                return Failure(Language.Message.ECAT_CannotExportProject, out implementResult);
            }

            //拿出ZIP實際內容物(ProjectEcatNetwork 傳入伺服器實際儲存的內容)
            var projectEcatNetwork = ProjectEcatNetwork.LoadProjectEcatNetwork(ver, Encoding.UTF8.GetString(contentBytes));
            // Load errors are wrapped in the decompress-failure format together with the loader's
            // own message.
            if (!projectEcatNetwork.Result)
            {
                return Failure(string.Format(Language.Message.ECAT_DecompressProjectFailed_Format, projectEcatNetwork.ErrorMessage), out implementResult);
            }
           
            // Each slave's vendor, product and revision triple is checked against the local ESI
            // library. If any is missing, the project is rejected before anything is applied, with
            // one message listing every missing triple.
            var slaves = projectEcatNetwork.ReturnValue.GetSlavesNodeEsiInfoList();
            List<string> errMsgs = new List<string>();
            OutputMissingESIMessage(slaves, ref errMsgs);
            if (errMsgs.Any())
            {
                return Failure(string.Join(Environment.NewLine, errMsgs), out implementResult);
            }
           

            //取得ZIP目前全部的檔案(Network資料)，準備實作到當前網路
            implementResult = () => ImplementEcatProject(projectEcatNetwork.ReturnValue, true);

            // Applying is deferred: ImplementEcatProject with true runs only when the caller
            // invokes implementResult.
            return MyResult.OK();
        }

        /// <summary>
        /// Returns the slaves reached through MasterNode.PortB. Those with no Group come first, and
        /// those with a Group follow; A (no group), B (group), C (no group) gives A, C, B. Except
        /// also removes duplicate entries from the first part.
        /// </summary>
        protected override List<NodeInfo_ECAT_DeviceBase> GetECatDataFlow()
        {
            List<NodeInfo_ECAT_DeviceBase> notRedundancySlaves = GetAllSlaveConnectedToSpecificPort(MasterNode.PortB);
            List<NodeInfo_ECAT_DeviceBase> notRedundancySlavesWithoutRedundancySlave = notRedundancySlaves.Where(x => x.Group != null).ToList();
            List<NodeInfo_ECAT_DeviceBase> slaves = notRedundancySlaves.Except(notRedundancySlavesWithoutRedundancySlave).ToList().ToList();
            if (notRedundancySlavesWithoutRedundancySlave.Any())
            {
                slaves.AddRange(notRedundancySlavesWithoutRedundancySlave);
            }
            return slaves;
        }

        /// <summary>
        /// No project parameters are produced for any node on this master, so callers always get an
        /// empty list.
        /// </summary>
        protected override List<ProjectParameter> GetProjectParameters(NodeInfo_ECAT_DeviceBase nodeInfo)
        {
            return new List<ProjectParameter>();
        }

        /// <summary>
        /// Rebuilds DeviceAddrList from OverwriteManager.Restriction. Without a restriction only
        /// Unknown remains, with an empty pool, and both device limits keep their earlier values.
        /// </summary>
        private void InitialDeviceAddrList()
        {
            DeviceAddrList.Clear();
            DeviceAddrList.Add(DeviceType.Unknown, new List<uint>());
            IRestriction restriction = OverwriteManager.Restriction;
            if (restriction != null)
            {
                _minDeviceCount = restriction.NumberRestriction.Min;
                _maxDeviceCount = restriction.NumberRestriction.Max;
                foreach (var kpl in restriction.NumberRestriction.NumberRestrictionsGroupByDeviceGroupName)
                {
                    DeviceType deviceType = kpl.Key.ChangeToEnum<DeviceType>();

                    // A type already present is skipped, so the first group converting to a type
                    // wins. A group converting to Unknown never replaces its empty pool.
                    if (!DeviceAddrList.ContainsKey(deviceType))
                    {
                        List<uint> deviceAddrs = new List<uint>();
                        foreach (Section section in kpl.Value.IdIntevals)
                        {
                            // Each interval expands to Length consecutive addresses starting at
                            // StartValue; StartValue 17 with Length 8 gives 17 to 24. Range throws
                            // when Length is negative.
                            deviceAddrs.AddRange(Enumerable.Range((int)section.StartValue, (int)section.Length).Select(i => (uint)i).ToList());
                        }
                        // Sorting before Distinct leaves a sorted, duplicate-free pool;
                        // overlapping intervals 1–4 and 3–6 give 1 to 6 once each.
                        deviceAddrs.Sort();
                        DeviceAddrList.Add(deviceType, deviceAddrs.Distinct().ToList());
                    }
                }
            }
        }

        /// <summary>
        /// Finds the first restriction group, in group order, whose name equals a type key in
        /// DeviceAddrList and that lists a device with the same vendor ID and product code.
        /// Revision is not compared. Returns Unknown when nothing matches, and needs Restriction to
        /// be non-null.
        /// </summary>
        private DeviceType GetDeviceType(Common.Interface.DescriptionFile.ESI.IDevice esiInfo)
        {
            foreach (KeyValuePair<string, IEnumerable<ISlaveDevice>> kp in OverwriteManager.Restriction.SlaveDevicesGroups)
            {
                if (DeviceAddrList.Any(x => x.Key.ToString() == kp.Key))
                {
                    if (kp.Value.Any(x => x.ProductCode == esiInfo.EsiDevice.ProductCode && x.VendorId == esiInfo.EsiDevice.VendorId))
                    {
                        return kp.Key.ChangeToEnum<DeviceType>();
                    }
                }
            }
            return DeviceType.Unknown;
        }

        /// <summary>
        /// Reads a cache file as bytes or text. For any other T, or a missing file, it returns
        /// false with default. Convert.ChangeType only passes the value through, since it already
        /// has type T.
        /// </summary>
        private static bool TryGetCacheValue<T>(string cacheFile, out T value)
        {
            if (File.Exists(cacheFile))
            {
                if (typeof(T) == typeof(byte[]))
                {
                    var content = File.ReadAllBytes(cacheFile);
                    value = (T)Convert.ChangeType(content, typeof(T));
                    return true;
                }
                if (typeof(T) == typeof(string))
                {
                    var content = File.ReadAllText(cacheFile);
                    value = (T)Convert.ChangeType(content, typeof(T));
                    return true;
                }
            }
            value = default;
            return false;
        }
        /// <summary>
        /// Counterpart of TryGetCacheValue for the same two types; any other T writes nothing and
        /// raises no error.
        /// </summary>
        private static void SetCacheValue<T>(string cacheFile, T value)
        {
            if (typeof(T) == typeof(byte[]))
            {
                File.WriteAllBytes(cacheFile, value as byte[]);
                return;
            }
            if (typeof(T) == typeof(string))
            {
                File.WriteAllText(cacheFile, value as string);
                return;
            }
        }
        /// <summary>
        /// Sets the out delegate to null so every early return of LoadCompressedProjectNetwork
        /// leaves it assigned.
        /// </summary>
        private static MyResult Failure(string msg, out Func<MyResult> implementResult)
        {
            implementResult = null;
            return MyResult.Failure(msg);
        }
        /// <summary>
        /// Leaves errMsgs untouched when the list is empty or every device is found. Distinct on
        /// the tuples compares values, so an identity shared by several slaves is reported once.
        /// </summary>
        private static void OutputMissingESIMessage(IEnumerable<(uint VendorId, uint ProductCode, uint RevisionNo)> identifications, ref List<string> errMsgs)
        {
            if(!identifications.Any())
            {
                return;
            }
            identifications = identifications.Distinct();
            string errMsg = string.Empty;
            foreach (var identification in identifications)
            {
                uint venorId = identification.VendorId;
                uint productCode = identification.ProductCode;
                uint revisionNo = identification.RevisionNo;
                if (!DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new DescriptionFile.Structure.ESI.EsiDevice() { VendorId = venorId, ProductCode = productCode, RevisionNo = revisionNo }).Result)
                {
                    // IDs print in uppercase hex without padding, so vendor 2 shows as 0x2 and
                    // product 26 as 0x1A.
                    errMsg += Environment.NewLine + string.Format(Language.Message.ESIIdentifications, $"0x{venorId:X}", $"0x{productCode:X}", $"0x{revisionNo:X}");
                }
            }
            if (!string.IsNullOrEmpty(errMsg))
            {
                // All missing identities go into a single entry headed by the retry message, with
                // a trailing newline.
                errMsgs.Add(Language.Message.CannotRestoreECATAndRetryCommunication + errMsg + Environment.NewLine);
            }
        }
    }
}
