/*
 * Builds and restores the EtherCAT network held by this partial Network class from several stored
 * forms: option and PDO records from a project, a list of legacy CANopen Builder slaves, a
 * compressed project blob, and a legacy ECAT Builder project read through a converter. The
 * compressed form is a zip holding a metadata JSON and the serialized project, passed through an
 * external LZMA tool; GetCompressedProjectNetwork produces it and LoadCompressedProjectNetwork
 * reverses it. Each restore path looks up vendor ID, product code and revision in the ESI device
 * lookup before it creates nodes, and CheckEsiExistence does the shared missing-device reporting.
 * Loading a compressed project is split in two: validation hands back a deferred action that the
 * caller must run to build the nodes.
 */
namespace PelreLin.DranoVel.Network.EtherCAT
{
    using PelreLin.DranoVel.Network.EtherCAT.Eni;
    using PelreLin.DranoVel.UIFramework;
    using SolsaVel.Common.Interface.DescriptionFile.ESI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Text;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Common.Utility.IO;
    using SolsaVel.Define.Enum;
    using SolsaVel.DescriptionFile.Manager;
    using SolsaVel.DescriptionFile.Structure.ESI;
    using SolsaVel.Language;
    using SolsaVel.Network.EtherCAT;
    using SolsaVel.Network.EtherCAT.Structure;
    using SolsaVel.Network.Structure;
    using SolsaVel.ProjectFile.V0008;
    using SolsaVel.Common.Logger;
    using System.Globalization;
    using System.Security.Cryptography;
    using PelreLin.DranoVel.Network.EtherCAT.SlaveOptions;
    using EnumConverter = PelreLin.DranoVel.Network.EtherCAT.SlaveOptions.EnumConverter;
    using static SolsaVel.Network.ProjectConverter.ECAT.EcatBuilderProjectConverter;
    using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
    using SolsaVel.Network.ProjectConverter.ECAT;

    public partial class Network : NetworkBase
    {
        #region PDO mapping and Options
        /// <summary>
        ///     將 Project 中記錄的 PDO Mapping 資訊透過可呼叫的方式寫入
        /// </summary>
        private void LoadPdoMapping(NodeInfo_ECAT_DeviceBase nodeInfo, ProjectPdoMapping project)
        {
            // The node's PDO mapping object does all the work; this method only routes the project
            // record to it.
            nodeInfo.PdoMappingImpl.LoadFrom(project);
        } 

        /// <summary>
        /// Copies every slave option from the node's options object into a new project record, so
        /// the record does not share state with the node.
        /// </summary>
        private static ProjectSlaveOptions GetProjectSlaveOptions(NodeInfo_ECAT_DeviceBase nodeInfo)
        {
            // Most fields are copied as they are; only the revision-number check type and the
            // mailbox mode go through EnumConverter, because their enum types differ between the
            // node options and the project record.
            var projectSlaveOptions = nodeInfo.OptionsImpl;
            var retProjectSlaveOption = new ProjectSlaveOptions
            {
                StartupChecking_CheckVendorId = projectSlaveOptions.StartupChecking_CheckVendorId,
                StartupChecking_CheckProductCode = projectSlaveOptions.StartupChecking_CheckProductCode,
                StartupChecking_CheckRevisionNumber = EnumConverter.ConvertRevisionNumberCheckType(projectSlaveOptions.StartupChecking_CheckRevisionNumber),
                StartupChecking_CheckSerialNumber = projectSlaveOptions.StartupChecking_CheckSerialNumber,

                IdentificationChecking_CheckIdentifiation = projectSlaveOptions.IdentificationChecking_CheckIdentification,
                IdentificationChecking_CheckIdentifiationValue = projectSlaveOptions.IdentificationChecking_CheckIdentificationValue,

                ProcessDataMode_DisableLrw = projectSlaveOptions.ProcessDataMode_DisableLrw,

                OverwriteWatchdog_SetMultiplier = projectSlaveOptions.OverwriteWatchdog_SetMultiplier,
                OverwriteWatchdog_SetPdiWatchdog = projectSlaveOptions.OverwriteWatchdog_SetPdiWatchdog,
                OverwriteWatchdog_SetSmWatchdog = projectSlaveOptions.OverwriteWatchdog_SetSmWatchdog,
                OverwriteWatchdog_SetMultiplierValue = projectSlaveOptions.OverwriteWatchdog_SetMultiplierValue,
                OverwriteWatchdog_SetPdiWatchdogValue = projectSlaveOptions.OverwriteWatchdog_SetPdiWatchdogValue,
                OverwriteWatchdog_SetSmWatchdogValue = projectSlaveOptions.OverwriteWatchdog_SetSmWatchdogValue,

                DistributedClocks_PotentialReferenceClock = projectSlaveOptions.DistributedClocks_PotentialReferenceClock,

                Timeouts_SdoAccess = projectSlaveOptions.Timeouts_SdoAccess,

                Timeouts_InitToPreOp = projectSlaveOptions.Timeouts_InitToPreOp,
                Timeouts_PreOpToSafeOp_SafeOpToOp = projectSlaveOptions.Timeouts_PreOpToSafeOp_SafeOpToOp,
                Timeouts_BackToPreOp_Init = projectSlaveOptions.Timeouts_BackToPreOp_Init,
                Timeouts_OpToSafeOp = projectSlaveOptions.Timeouts_OpToSafeOp,

                OverwriteMailboxSize_OutputSize = projectSlaveOptions.OverwriteMailboxSize_OutputSize,
                OverwriteMailboxSize_InputSize = projectSlaveOptions.OverwriteMailboxSize_InputSize,
                OverwriteMailboxSize_OutputSizeValue = projectSlaveOptions.OverwriteMailboxSize_OutputSizeValue,
                OverwriteMailboxSize_InputSizeValue = projectSlaveOptions.OverwriteMailboxSize_InputSizeValue,

                MailboxMode = EnumConverter.ConvertMailboxMode(projectSlaveOptions.MailboxMode),
                MailboxMode_CyclicPollingInterval = projectSlaveOptions.MailboxMode_CyclicPollingInterval
            };
            // The record is filled entirely from the node, so calling this again after editing the
            // options gives a new record with the new values.
            return retProjectSlaveOption;
        }

        /// <summary>
        /// 將 Project 中記錄的 Slave Options 資訊透過可呼叫的方式寫入
        /// </summary>
        private void LoadOptions(NodeInfo_ECAT_DeviceBase nodeInfo, ProjectSlaveOptions project)
        {
            // The reverse of GetProjectSlaveOptions: the node's options object reads the project
            // record back in.
            nodeInfo.OptionsImpl.LoadFrom(project);
        }
        #endregion

        #region ENI-Builder related
        /// <summary>
        /// Rebuilds the network as a single chain of slaves from legacy CANopen Builder slave
        /// entries. It returns false and adds one or more messages to results when an ESI is
        /// missing, a device cannot be created or a device has sub-devices; the network has already
        /// been cleared by then.
        /// </summary>
        public bool ConvertMotionNetworkToECATBuilderNetwork(IEnumerable<CANopenBuilderSlaveInfo> motionSlaveInfos, ref List<string> results)
        {
            // Stays true throughout, so the consistency check further down depends only on the two
            // per-node checks.
            bool isConvertOkay = true;

            // Callers may pass a null list; it is replaced so that failure messages always have
            // somewhere to go.
            if (results == null)
            {
                results = new List<string>();
            }

            // The existing network is cleared before any validation, so a failed conversion leaves
            // an empty network rather than the old one.
            this.Clear();

            // Created slaves are collected here and only added to Slaves after every entry has
            // succeeded, so an early return adds none of them.
            var lastConnectCANopenSlaveNodes = new List<NodeInfo_ECAT_DeviceBase>();

            // The chain starts at the master: each new slave's port A is wired to the previous
            // node's port B.
            NodeInfo_ECAT_Base connectTo = MasterNode;

            // First pass checks only: it collects every distinct identification missing from the
            // ESI lookup, so one message can name all of them instead of stopping at the first.
            var wrongEsiDevices = new List<EsiDevice>();
            foreach (CANopenBuilderSlaveInfo slaveInfo in motionSlaveInfos.OrderBy(x => x.SerNum))
            {
                EsiDevice esiDevice = new EsiDevice
                {
                    VendorId = slaveInfo.VendorId,
                    ProductCode = slaveInfo.ProductCode,
                    RevisionNo = slaveInfo.RevisionNo
                };

                // Exact lookup by vendor, product and revision; the second pass uses the
                // most-compatible lookup instead.
                if (!DiaReader.GetDiaDeviceIdByIDevice(SolsaVel.Define.Enum.FileTypeCode.ESI, esiDevice).Result)
                {
                    // The same identification used by several slaves is listed once.
                    if (!wrongEsiDevices.Any(x => x.Equals(esiDevice)))
                    {
                        wrongEsiDevices.Add(esiDevice);
                    }
                }
            }
            // Any missing ESI fails the whole conversion before a single device is created.
            if (wrongEsiDevices.Any())
            {
                string wrongMsg = $"{Message.CannotRestoreECAT}";
                string preMsg = string.Empty;
                foreach (EsiDevice esiDevice in wrongEsiDevices)
                {
                    // Each missing device adds a new line with its IDs in uppercase hex without
                    // padding; for example a vendor ID of 26 is shown as 0x1A.
                    preMsg += string.Format(Environment.NewLine + Message.ESIIdentifications,
                        $"0x{esiDevice.VendorId:X}",
                        $"0x{esiDevice.ProductCode:X}",
                        $"0x{esiDevice.RevisionNo:X}");
                }
                wrongMsg += preMsg;
                results.Add(wrongMsg);
                return false;
            }
            // Second pass, in the same SerNum order as the first, so the chain order follows the
            // serial numbers and not the input order.
            foreach (CANopenBuilderSlaveInfo slaveInfo in motionSlaveInfos.OrderBy(x => x.SerNum))
            {
                // Picks the most compatible ESI device, which can match a revision other than the
                // requested one.
                MyResult<int> getDevIdResult = EsiReader.GetMostCompatibleDiaDeviceIdByEsiDevice(new EsiDevice
                {
                    VendorId = slaveInfo.VendorId,
                    ProductCode = slaveInfo.ProductCode,
                    RevisionNo = slaveInfo.RevisionNo
                });

                if (!getDevIdResult.Result)
                {
                    results.Add(getDevIdResult.ErrorMessage);
                    return false;
                }
                else
                {
                    MyResult<NodeInfo_ECAT_Device> createSlaveResult = this.CreateDevice(getDevIdResult.ReturnValue);
                    if (createSlaveResult.Result)
                    {
                        NodeInfo_ECAT_Device currentNode = createSlaveResult.ReturnValue;

                        // The legacy address becomes the slave's station address.
                        currentNode.Information.StationAddress = slaveInfo.Address;
                        // Both directions of the link are set so that either node can find its
                        // neighbour.
                        connectTo.PortB.ConnectTo = new ConnectTo(currentNode, Port.A);
                        currentNode.PortA.ConnectTo = new ConnectTo(connectTo, Port.B);
                        // The next slave is hung behind this one, giving a straight line with no
                        // branches.
                        connectTo = currentNode;

                        // A device with sub-devices would need branches, which this linear chain
                        // cannot express, so it fails the conversion.
                        if (currentNode.SubDevices.Count() > 0)
                        {
                            results.Add($"Expecting all old CANopen Builder EtherCAT slave is not junction device.");
                            return false;
                        }

                        lastConnectCANopenSlaveNodes.Add(currentNode);
                    }
                    else
                    {
                        results.Add(createSlaveResult.ErrorMessage);
                        return false;
                    }
                }
            }
            // Reached only when every entry produced a device.
            this.Slaves.AddRange(lastConnectCANopenSlaveNodes);
            foreach (NodeInfo_ECAT_DeviceBase item in lastConnectCANopenSlaveNodes)
            {
                // Subscribes the network to IO mapping changes of each new slave; the handlers are
                // defined elsewhere in the Network class.
                item.IoMapping.IoMappings.CollectionChanged += IoMappings_CollectionChanged;
                item.IoMapping.EveryIoMappingInfoPropertyChanged += IoMapping_EveryIoMappingInfoPropertyChanged;
            }
            // Runs after all slaves exist and are wired, the same point at which
            // ImplementEcatProject calls it.
            OverwriteManager?.AfterProjectImplemented();

            this.OnECatTagChanged();
            // Each slave is checked against its origin PDO and init-command data; the
            // non-short-circuit & makes both checks run, and a mismatch only logs a warning
            // without failing the conversion.
            foreach (NodeInfo_ECAT_DeviceBase node in this.Slaves)
            {
                if (!(isConvertOkay &
                      node.CheckOriginPdoConsistensy() &
                      node.CheckOriginInitCmdConsistensy()))
                {
                    SolsaVel.Common.Logger.Log.Write(Level.Warning,
                    $"{string.Format(SolsaVel.Language.Message_EtherCAT.WarningEsiInconsistency, node.Information.Name)}");
                }
            }

            return true;
        }
        #endregion

        #region ESI Info
        /// <summary>
        /// Reports which identifications have no ESI device. An empty input returns true at once;
        /// otherwise every identification is checked and each missing one adds an entry to
        /// missingDevice, which must be non-null because entries are added to it directly.
        /// </summary>
        public static bool CheckEsiExistence(IEnumerable<(uint venderId, uint productCode, uint reversion, string deviceName)> identifications, ref List<string> missingDevice)
        {
            if (!identifications.Any())
            {
                return true;
            }

            // Distinct compares all four tuple fields, so the same IDs with different device names
            // are still checked and reported twice.
            identifications = identifications.Distinct();

            var unExistContent = string.Empty;
            var esiCheckResult = true;

            foreach (var identification in identifications)
            {
                uint vendorId = identification.venderId;
                uint productCode = identification.productCode;
                uint reversion = identification.reversion;
                string deviceName = identification.deviceName;
                var esiDevice = new EsiDevice
                {
                    VendorId = vendorId,
                    ProductCode = productCode,
                    RevisionNo = reversion
                };

                // Same exact vendor/product/revision lookup used by
                // ConvertMotionNetworkToECATBuilderNetwork.
                if (!DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, esiDevice).Result)
                {
                    string message;
                    // A null or empty name, as passed by LoadCompressedProjectNetwork, is replaced
                    // with the localized unknown-device text.
                    if (string.IsNullOrEmpty(deviceName))
                    {
                        message = $"{UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_UI_UNKNOWN_DEVICE")}";
                    }
                    else
                    {
                        message = $"{deviceName}";
                    }

                    // For vendor 26, product 4 and revision 1 this gives "vendor:0x1A, product
                    // code:0x4, revision:0x1".
                    string id =
                        $"vendor:0x{vendorId.ToString("X")}, product code:0x{productCode.ToString("X")}, revision:0x{reversion.ToString("X")}";
                    missingDevice.Add($"{Message.CannotRestoreECAT} {message} ({id})");
                    unExistContent += $"{Environment.NewLine}{string.Format(Message.ESIIdentifications, $"0x{vendorId.ToString("X")}", $"0x{productCode.ToString("X")}", $"0x{reversion.ToString("X")}")}";
                    // The loop keeps going after a miss, so missingDevice ends up with every
                    // missing device, not just the first.
                    esiCheckResult = false;
                }
            }

            return esiCheckResult;
        }
        #endregion

        #region 讀取，回復，啟用／停用
        public virtual void SetEniBUilderExePath(string path)
        {
            // Only forwards the path to EniGenerator; this class keeps no copy of it.
            EniGenerator.SetEniBuilderExePath(path);
        }


        /// <summary>
        /// 讀取PROJECT 內容並, set into Network
        /// 讀取 SCREEN 內容並, set into Network
        /// </summary>
        public virtual MyResult LoadCompressedProjectNetwork(byte[] projectBytes, bool isUpload, out Func<MyResult> implementResult, bool useAlternativeLzma, out IEnumerable<(Level level, string message)> returnMessages)
        {
            // Nothing in this method adds to the list, so callers always get an empty message
            // sequence back.
            var messages = new List<(Level level, string message)>();
            returnMessages = messages;
            var result = LoadCompressedProject_ImplNetwork(out implementResult);
            // On success a fresh OK result is returned; on failure the local function's failure
            // result is passed on as it is.
            if (result.Result)
            {
                return MyResult.OK();
            }
            return result;
            MyResult LoadCompressedProject_ImplNetwork(out Func<MyResult> implement)
            {
                // Stays default, so it is null for every failure; only the success path at the end
                // assigns a real action.
                implement = default;

                // 轉換 ProjectFile 成功後清空舊網路，並從 ProjectFile redo.
                this.Clear();
                // Undoes GetCompressedProjectNetwork: LZMA, then the zip of metadata and project.
                byte[] content;
                // A random folder under the system temp path keeps concurrent loads from sharing
                // files; it is removed in the finally block.
                var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                try
                {
                    Directory.CreateDirectory(folder);
                    var source = Path.Combine(folder, Path.GetRandomFileName());
                    var dest = Path.Combine(folder, Path.GetRandomFileName());
                    File.WriteAllBytes(source, projectBytes);
                    // The external decompressor works on files, which is why the bytes go through
                    // the temp folder.
                    if (!ThirdPartyExeUtil.DecompressWithLzma(source, dest, useAlternativeLzma))
                    {
                        return MyResult.Failure(Message.ECAT_DecompressProjectFailed);
                    }
                    content = File.ReadAllBytes(dest);
                }
                catch (Exception e)
                {
                    return MyResult.Failure(string.Format(Message.ECAT_DecompressProjectFailed_Format, e.Message));
                }
                finally
                {
                    // Cleanup errors are swallowed so that they cannot replace the real result of
                    // the load.
                    try { Directory.Delete(folder, true); } catch (Exception) { }
                }
                // The decompressed bytes must be a zip holding both the metadata and the project
                // entry; a missing entry fails the load.
                if (!ZipUtility.TryUnZip(content, out var files)
                    || !files.TryGetValue(ECAT_ZIP_METADATA_NAME, out var metadata)
                    || !files.TryGetValue(ECAT_ZIP_PROJECT_NAME, out var projectFile))
                {
                    return MyResult.Failure(Message.ECAT_CannotExportProject);
                }
                // Pulls the hex version value out of the metadata JSON, allowing one optional
                // space after the colon; for example "PROJECT_FILE_VERSION": "00A1" gives "00A1"
                // in group 1.
                var version = System.Text.RegularExpressions.Regex.Match(Encoding.UTF8.GetString(metadata), "\"PROJECT_FILE_VERSION\": ?\"([0-9a-fA-F]+?)\"");
                // Metadata without a readable version falls back to the current project file
                // version.
                var project = ProjectEcatNetwork.LoadProjectEcatNetwork(version.Success ? version.Groups[1].Value : ProjectStructure.PROJECT_FILE_VERSION, Encoding.UTF8.GetString(projectFile));
                if (!project.Result)
                {
                    return MyResult.Failure(string.Format(Message.ECAT_DecompressProjectFailed_Format, project.ErrorMessage));
                }
                // A slave whose ESI is missing fails the load; every missing one is named.
                var failReasons = new List<string>();
                // Names are passed as null, so CheckEsiExistence shows the unknown-device text in
                // front of each ID.
                if (!CheckEsiExistence(project.ReturnValue.GetSlavesNodeEsiInfoList().Select(x => (x.VendorId, x.ProductCode, x.RevisionNo, (string)null)), ref failReasons))
                {
                    return MyResult.Failure(string.Join(Environment.NewLine, failReasons));
                }
                // ImplementEcatProject creates the slaves, applies their settings and then runs
                // OverwriteManager.AfterProjectImplemented.
                implement = () => ImplementEcatProject(project.ReturnValue, isUpload);
                // Nothing has been created yet; the caller decides when to run the returned
                // action.
                return MyResult.OK();
            }
        }

        /// <summary>
        /// 把 Network 透過已訂義好的方式來存成 source file 可讀的樣子 <br/>
        ///  for file saving request by ECAT.
        /// </summary>
        /// <param name="tempPath"></param>
        /// <returns></returns>
        public virtual MyResult<byte[]> GetCompressedProjectNetwork(string tempPath)
        {
            // 設定完暫存檔的檔名及路徑
            var path = Path.GetDirectoryName(tempPath);
            // The cache folders sit next to tempPath; the whole ECATTEMP tree is removed again in
            // the final finally block.
            var ecatTempPath = Path.Combine(path, "ECATTEMP");
            var projectTempPath = Path.Combine(ecatTempPath, "ECAT_PROJECT");
            Directory.CreateDirectory(projectTempPath);
            var projectTempFile = Path.Combine(projectTempPath, ECAT_ZIP_PROJECT_NAME);
            // These two paths are the cache keys: one for the serialized project string and one
            // for the LZMA bytes.
            var projectTempLzma = Path.Combine(projectTempPath, "j.lzma");

            // Removes only files that exist, so calling it with keys that were never written is
            // harmless.
            void DeleteCache(string[] cacheFile)
            {
                foreach (string binFile in cacheFile)
                {
                    if (File.Exists(binFile))
                    {
                        File.Delete(binFile);
                    }
                }

            }

            #region Local functions

            // Shared by both local functions: the network is serialized at most once per call, by
            // whichever function runs first.
            string serializeProjectString = null;

            // A path with no cached string counts as changed, so the first call after startup
            // always rebuilds.
            bool IsProjectChanged(string projectFilePath)
            {
                serializeProjectString = serializeProjectString ?? GetProjectEcatNetwork().GetSerializeProjectString();
                {
                    // 新 cache code -- 常駐記憶體
                    if (TryGetFileCache(projectFilePath, out string cachedStringContent))
                    {
                        // An ordinal-style compare against the cached string; any difference, even
                        // whitespace, marks the project as changed.
                        return string.Compare(cachedStringContent, serializeProjectString) != 0;
                    }
                    return true;
                }
            }

            MyResult<byte[]> GetProjectContent()
            {
                // Normally already set by IsProjectChanged, which the main body calls first.
                serializeProjectString = serializeProjectString ?? GetProjectEcatNetwork().GetSerializeProjectString();
                // Metadata JSON with the project file version, which LoadCompressedProjectNetwork
                // reads back with a regex, and the UTC time in the invariant sortable "s" format
                // (yyyy-MM-ddTHH:mm:ss).
                var m = $"{{\"PROJECT_FILE_VERSION\":\"{ProjectStructure.PROJECT_FILE_VERSION}\",\"gen-date\":\"{DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture)}\"}}";
                var metadataBytes = Encoding.UTF8.GetBytes(m);
                var serializedProjectBytes = Encoding.UTF8.GetBytes(serializeProjectString);

                // The zip stores entries without compression; the size reduction comes from the
                // LZMA step that follows.
                ZipUtility.TryZip(
                    new Dictionary<string, byte[]> {
                        { ECAT_ZIP_METADATA_NAME, metadataBytes },
                        { ECAT_ZIP_PROJECT_NAME, serializedProjectBytes }, },
                    out var zippedProject,
                    System.IO.Compression.CompressionLevel.NoCompression);

                byte[] projectLzma;
                // A separate random temp folder, since the external compressor reads and writes
                // files.
                var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                try
                {
                    Directory.CreateDirectory(dir);
                    var zippedPath = Path.Combine(dir, Path.GetRandomFileName());
                    var lzmaPath = Path.Combine(dir, Path.GetRandomFileName());
                    File.WriteAllBytes(zippedPath, zippedProject);
                    // A failed compression returns its error message inside the localized
                    // compress-failed text.
                    var result = ThirdPartyExeUtil.CompressWithLzma(zippedPath, lzmaPath);
                    if (result.Result)
                    {
                        projectLzma = File.ReadAllBytes(lzmaPath);
                    }
                    else
                    {
                        return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressProjectFailed_Format, result.ErrorMessage));
                    }
                }
                catch (Exception e)
                {
                    return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressProjectFailed_Format, e.Message));
                }
                finally
                {
                    // Cleanup errors are swallowed so that they do not hide the compression
                    // result.
                    try
                    {
                        Directory.Delete(dir, true);
                    }
                    catch (Exception)
                    {
                    }
                }
                return MyResult<byte[]>.OK(projectLzma);
            }


            #endregion

            // 已存在 cache 的 file path && 正常的，
            var isChanged = IsProjectChanged(projectTempFile);
            // 轉出 project 的 byte
            byte[] projectBytes;
            try
            {
                // On a change both cache entries are cleared and the new project string is cached
                // under the project key for the next comparison.
                if (isChanged)
                {
                    DeleteCache(new[] { projectTempFile, projectTempLzma });
                    WriteFileCache(projectTempFile, serializeProjectString);
                }
                // When the project is unchanged and compressed bytes are cached, those bytes are
                // returned as they are, including the metadata time from when they were built.
                if (isChanged || !TryGetFileCache(projectTempLzma, out projectBytes))
                {
                    {
                        var result = GetProjectContent();
                        if (!result.Result) return MyResult<byte[]>.Failure(result.ErrorMessage);
                        projectBytes = result.ReturnValue;
                    }
                    // project 寫出處理完成的檔案
                    WriteFileCache(projectTempLzma, projectBytes);
                }
                return MyResult<byte[]>.OK(projectBytes);
            }
            finally
            {
                // Runs on success and on failure alike, so no temp files stay on disk after the
                // call.
                DeleteCache(new[] { projectTempFile, projectTempLzma });
                Directory.Delete(ecatTempPath, true);
            }
        }

        /// <summary>
        /// Imports a legacy ECAT Builder project into this network through the converter, which
        /// maps legacy (nodeId, moduleId) pairs to the new node IDs. The steps are ordered: create
        /// devices, connect them, apply general settings, set station addresses, then load modules,
        /// op mode, PDO mapping, init commands and IO mappings per device. It always returns OK;
        /// devices that cannot be resolved are skipped silently.
        /// </summary>
        public MyResult LoadEcatBuilderProject(EcatBuilderProjectConverter converter)
        {
            List<NodeInfo_ECAT_Base> nodeInfoList = new List<NodeInfo_ECAT_Base>();
            // The master is registered as legacy node 0 with module -1, so connections that name
            // it resolve to MasterNode.
            converter.SetNodeIdMappingTable(MasterNode.Id, 0, -1);
            nodeInfoList.Add(MasterNode);
            ////--------------------Create a temp all devices list-----------------------

            foreach ((uint venderId, uint productCode, uint reversion, int nodeId, int moduleId) slaveNodeEsiInfo in converter.GetSlavesNodeEsiInfoList())
            {
                int nodeId = slaveNodeEsiInfo.nodeId;
                int moduleId = slaveNodeEsiInfo.moduleId;
                Ini iniData = converter.GetNodeIniData(nodeId, moduleId);
                // The IDs are read again from the node's INI data rather than taken from the
                // tuple; missing product code and revision default to 0.
                uint productCode = (uint)iniData.ReadInteger("Device", "ProductCode", 0);
                uint revision = (uint)iniData.ReadInteger("Device", "RevisionNo", 0);
                // A missing vendor ID defaults to -1, which becomes 0xFFFFFFFF after the cast to
                // uint.
                uint venderId = (uint)iniData.ReadInteger("Vendor", "Id", -1);
                // Exact ESI lookup; a device whose identification is not found is left out of the
                // network.
                MyResult<int> getDevIdResult = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, new EsiDevice
                {
                    VendorId = venderId,
                    ProductCode = productCode,
                    RevisionNo = revision
                });
                if (getDevIdResult.Result)
                {
                    var createDeviceresult = this.CreateDevice(getDevIdResult.ReturnValue);
                    if (createDeviceresult.Result)
                    {
                        // Records the mapping from the legacy pair to the new node ID, which every
                        // later lookup through GetGuidNodeId relies on.
                        converter.SetNodeIdMappingTable(createDeviceresult.ReturnValue.Id, nodeId, moduleId);
                        nodeInfoList.Add(createDeviceresult.ReturnValue);
                    }
                }
            }
            //--------------------Connect temp slave with the other node-----------------------

            foreach ((int previousNodeId, int previousModuleId, int currentNodeId, int currentModuleId, int currentPortNo) nodeConnection in converter.GetNodeConnectionRelationShipList())
            {
                int previousNodeId = nodeConnection.previousNodeId;
                int previousModuleId = nodeConnection.previousModuleId;
                int currentNodeId = nodeConnection.currentNodeId;
                int currentModuleId = nodeConnection.currentModuleId;
                int currentPortNo = nodeConnection.currentPortNo;
                // Both ends are found through the mapping table; a node that was skipped during
                // creation gives null here.
                var currentNode = nodeInfoList.FirstOrDefault(x => x.Id == converter.GetGuidNodeId(currentNodeId, currentModuleId));
                var previousNode = nodeInfoList.FirstOrDefault(x => x.Id == converter.GetGuidNodeId(previousNodeId, previousModuleId));

                Port connectPort = Port.B;
                // Legacy port numbers start at 1: port 1 becomes (Port)0 and port 2 becomes
                // (Port)1, while 0 or a negative number keeps the default Port.B.
                if (currentPortNo > 0)
                {
                    connectPort = (Port)(currentPortNo- 1);
                }
                var result = InsertSlave((currentNode as NodeInfo_ECAT_Device), previousNode, connectPort).Result;
            }
            

            //--------------------Set the general settings-----------------------

            //Cycle time
            MasterNode.SyncCycleTime = converter.GetMasterNodeCycleTime();
            // Copies the converter's flag for disabling all devices while downloading onto the
            // master.
            MasterNode.IsDisableAllSlaves = converter.GetFlagIsDisableAllDeviceWhileDownloading();

            //Set the comment
            foreach ((int lagacyNodeId, int lagacyModuleId, string comment) comment in converter.GetNodeCommentList())
            {
                int lagacyNodeId = comment.lagacyNodeId;
                int lagacyModuleId = comment.lagacyModuleId;
                string comment1 = comment.comment;
                var node = nodeInfoList.FirstOrDefault(x => x.Id == converter.GetGuidNodeId(lagacyNodeId, lagacyModuleId));
                // Comments for legacy nodes that were not created are dropped.
                if (node != null) node.Comment = comment1;
            }

            //Set DeviceStationAdress
            foreach ((int lagacyNodeId, int lagacyModuleId, uint stationAddress) stationAddress in converter.GetSlaveNodeStationAddressList())
            {
                int lagacyNodeId = stationAddress.lagacyNodeId;
                int lagacyModuleId = stationAddress.lagacyModuleId;
                uint stationAddress1 = stationAddress.stationAddress;
                // The as-cast limits station addresses to device nodes, so an entry that maps to
                // the master is ignored.
                var slaveDev = (nodeInfoList.FirstOrDefault(x => x.Id == converter.GetGuidNodeId(lagacyNodeId, lagacyModuleId))) as NodeInfo_ECAT_DeviceBase;
                if (slaveDev != null) slaveDev.Information.StationAddress = stationAddress1;
            }

            //StartupChecking
            foreach ((int lagacyNodeId, int lagacyModuleId, bool checkVendorId, bool checkProductCode, int checkRevisionNumber) startupChecking in converter.GetSlaveNodeStartupCheckingList())
            {
                int lagacyNodeId = startupChecking.lagacyNodeId;
                int lagacyModuleId = startupChecking.lagacyModuleId;
                bool checkVendorId = startupChecking.checkVendorId;
                bool checkProductCode = startupChecking.checkProductCode;
                int checkRevisionNumber = startupChecking.checkRevisionNumber;
                var slaveDev = (nodeInfoList.FirstOrDefault(x => x.Id == converter.GetGuidNodeId(lagacyNodeId, lagacyModuleId))) as NodeInfo_ECAT_DeviceBase;
                if(slaveDev != null)
                {
                    slaveDev.Options.StartupChecking_CheckProductCode = checkProductCode;
                    slaveDev.Options.StartupChecking_CheckVendorId = checkVendorId;
                    // The legacy integer is cast straight to RevisionNumberCheckType, so it must
                    // already hold a value of that enum.
                    slaveDev.Options.StartupChecking_CheckRevisionNumber = (RevisionNumberCheckType)checkRevisionNumber;
                    // Serial-number checking is always turned off for imported slaves, whatever
                    // the node had before.
                    slaveDev.Options.StartupChecking_CheckSerialNumber = false;
                }
            }

            //--------------------Delete some rtu module if possible-----------------------

            foreach (var node in nodeInfoList)
            {
                // Only device nodes take part; the master in the list is skipped by this cast.
                var slaveDev = node as NodeInfo_ECAT_DeviceBase;
                if (slaveDev != null)
                {
                    (int nodeId, int moduleId) lagacyNodeId = converter.GetLegacyNodeId(node.Id);

                    // Modules are placed only on devices that have slot information; the legacy
                    // module list is ignored for others.
                    if (slaveDev.HasSlotsInfo)
                    {
                        foreach (var (modulePlaceId, moduleConfigId) in converter.GetRtuModuleList(lagacyNodeId.nodeId, lagacyNodeId.moduleId))
                        {
                            slaveDev.AddModuleToSlot(modulePlaceId, moduleConfigId,false);
                        }
                    }

                    //set the opMode, check if the device has opMode
                    var iniData = converter.GetNodeIniData(lagacyNodeId.nodeId, lagacyNodeId.moduleId);
                    // The op mode is applied only when the device supports distributed clocks, INI
                    // data exists and its OpMode section has a non-empty SelectDesc.
                    if (slaveDev.DistributedClock.IsSupportDistributedClock && iniData is object && iniData.HasKeyUnderSection("OpMode", "SelectDesc"))
                    {
                        var opModeDes = iniData.ReadString("OpMode", "SelectDesc", string.Empty);
                        if(opModeDes != string.Empty)
                        {
                            slaveDev.DistributedClock.SetOpMode(opModeDes);
                        }
                    }

                    // PDO mapping is loaded before the IO mappings below, which refer to PDO index
                    // and sub-index values.
                    LoadLegacyPdoMapping(slaveDev, iniData);

                    // Init commands are replaced only when the INI lists init command sections;
                    // see LoadLegacyInitCmd.
                    LoadLegacyInitCmd(slaveDev, iniData);
                    //--------------------Get the copied pdo mappings by station address-----------------------
                    var ioMappings = converter.GetIoMappingByStationAddress(slaveDev.Information.StationAddress);
                    if (ioMappings != null)
                    {
                        // When IO mappings are found, the existing ones are cleared first, so the
                        // device ends up with only the legacy ones.
                        slaveDev.IoMappingImpl.IoMappings.Clear();
                        foreach ((string name, int bitLen, string dataType, string type, int pdoIndex, int pdoSubIndex, int pdoSubEndDirection, (string symbleStr, string comment) metaData) mapping in ioMappings)
                        {
                            // Entries with zero bit length or sub-index 0 are not imported.
                            if (mapping.bitLen > 0 && mapping.pdoSubIndex > 0)
                            {
                                IoMappingInfo ioMappingInfo;
                                // Both branches build the same entry; only editable mappings keep
                                // the legacy symbol, others get an empty one.
                                if (slaveDev.IoMapping.IsEditable)
                                {
                                    ioMappingInfo = new IoMappingInfo(Guid.NewGuid(), (uint)mapping.pdoIndex, (uint)mapping.pdoSubIndex, (uint)mapping.pdoSubEndDirection, slaveDev.IoMappingImpl)
                                    {
                                        DataType = mapping.dataType,
                                        BitLen = mapping.bitLen,
                                        Symbol = mapping.metaData.symbleStr,
                                        Comment = mapping.metaData.comment,
                                    };
                                }
                                else
                                {
                                    ioMappingInfo = new IoMappingInfo(Guid.NewGuid(), (uint)mapping.pdoIndex, (uint)mapping.pdoSubIndex, (uint)mapping.pdoSubEndDirection, slaveDev.IoMappingImpl)
                                    {
                                        DataType = mapping.dataType,
                                        BitLen = mapping.bitLen,
                                        Symbol = string.Empty,
                                        Comment = mapping.metaData.comment,
                                    };
                                }

                                slaveDev.IoMappingImpl.IoMappings.Add(ioMappingInfo);
                            }
                        }
                        slaveDev.IoMappingImpl.ResetToDefault(); //It only affects the device with pdo mapping function
                    }
                }
            }
            // Skipped devices, failed connections and unmatched entries never turn into a failure
            // result.
            return MyResult.OK();
        }

        /// <summary>
        /// Rebuilds a device's init commands from legacy INI sections. Without INI data or without
        /// a Device/InitCmdSections key the existing commands are left as they are.
        /// </summary>
        private void LoadLegacyInitCmd(NodeInfo_ECAT_DeviceBase deviceBase, Ini nodeIniData)
        {
            if (nodeIniData is null || !nodeIniData.HasKeyUnderSection("Device", "InitCmdSections"))
            {
                return;
            }

            // Once the key exists, all current commands are removed, even if the list of sections
            // turns out empty.
            deviceBase.InitCommandBehavior.InitCommands.Clear();
            // The key holds comma-separated section names, so "Cmd1,Cmd2," gives the sections Cmd1
            // and Cmd2, and the trailing blank entry is skipped.
            foreach (string sectionIndexStr in nodeIniData.ReadString("Device", "InitCmdSections", string.Empty)
                    .Split(','))
            {
                if (!string.IsNullOrWhiteSpace(sectionIndexStr))
                {
                    string symbolStr = nodeIniData.ReadString(sectionIndexStr, "Symbol", string.Empty);
                    // Checked in the order Remove, Edit, Add, so a symbol containing both "Remove"
                    // and "Add" is taken as Remove; a symbol with none of them stays None.
                    ModifySymbol modifySymbol = ModifySymbol.None;
                    if (symbolStr.Contains("Remove"))
                    {
                        modifySymbol = ModifySymbol.Remove;
                    }
                    else if (symbolStr.Contains("Edit"))
                    {
                        modifySymbol = ModifySymbol.Edit;
                    }
                    else if (symbolStr.Contains("Add"))
                    {
                        modifySymbol = ModifySymbol.Add;
                    }

                    string transition = nodeIniData.ReadString(sectionIndexStr, "Transition", string.Empty);
                    // Several transitions can be given, separated by commas; blank items are
                    // skipped.
                    string[] transitions = transition.Split(',');
                    List<Transition> transitionList = new List<Transition>();
                    foreach (string transitionStr in transitions)
                    {
                        if (!string.IsNullOrWhiteSpace(transitionStr))
                        {
                            // A keyword that matches no Transition throws, ending the whole load,
                            // rather than taking the enum's first value.
                            Transition tran = EnumExtension.GetEnumList<Transition>()
                                .First(x => x.GetEniGeneratorKeyword().Equals(transitionStr));
                            transitionList.Add(tran);
                        }
                    }

                    // Index and sub-index default to 0 and are read as 64-bit values before the
                    // cast to uint.
                    long index = nodeIniData.ReadInteger64(sectionIndexStr, "Index", 0);
                    long subIndex = nodeIniData.ReadInteger64(sectionIndexStr, "SubIndex", 0);
                    // A missing Type is treated as SINT when the Data text is converted.
                    string typeStr = nodeIniData.ReadString(sectionIndexStr, "Type", "SINT");
                    string dataStr = nodeIniData.ReadString(sectionIndexStr, "Data", string.Empty);
                    // The Data text is converted according to its type and then turned back into a
                    // string for the init command.
                    object dataValue = GetValueFromDataType(typeStr, dataStr);
                    string comment = nodeIniData.ReadString(sectionIndexStr, "Comment", string.Empty);
                    uint? slot = null;
                    // Slot stays null unless the section has a Slot key, so a stored slot of 0 is
                    // still passed on as 0.
                    if (nodeIniData.HasKeyUnderSection(sectionIndexStr, "Slot"))
                    {
                        slot = (uint)nodeIniData.ReadInteger(sectionIndexStr, "Slot", 0);
                    }

                    // Each section adds one init command with the parsed symbol, transitions,
                    // index, sub-index, data, comment and slot.
                    deviceBase.InitCommandBehavior.CreateInitCmdImplementLoad(
                        modifySymbol, false,
                        transitionList,
                        (uint)index,
                        (uint)subIndex,
                        dataValue.ToString(),
                        comment,
                        slot);
                }
            }
        }
        #endregion
    }
}
