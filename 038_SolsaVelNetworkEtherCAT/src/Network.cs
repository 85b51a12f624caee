/*
 * Turns the in-memory EtherCAT network into a serializable project model and packs it into
 * LZMA-compressed bytes, and reads such bytes back through GetDecompressedBytes.
 * GetCompressedProjectNetwork serializes the model from GetProjectEcatNetwork once and compares
 * the text with a value looked up by the project cache path. If the text is new or no compressed
 * bytes are cached, it zips the JSON with a metadata entry and runs an external LZMA tool in a
 * random temp folder. It then stores the bytes for the next call. The ECATTEMP working folder is
 * removed on the way out whatever the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.Network.EtherCAT.Eni;
using SolsaVel.Network.EtherCAT.Structure;
using SolsaVel.Network.ProjectConverter;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.EtherCAT
{
    public partial class Network : NetworkBase
    {
        #region Interface Method

        public virtual void SetEniBUilderExePath(string path)
        {
            // Only forwards the path, so the ENI builder is configured before any ENI generation
            // that relies on it.
            EniGenerator.SetEniBuilderExePath(path);
        }

        public virtual MyResult LoadCompressedProjectNetwork(byte[] projectBytes,out Func<MyResult> implementResult, bool useAlternativeLzma=false)
        {
            // implementResult comes back exactly as GetDecompressedBytes sets it, so the caller
            // gets it whether decompression succeeded or not.
            var result =GetDecompressedBytes(projectBytes, useAlternativeLzma, out implementResult);
            
            // On success only a plain OK is returned and any payload of the inner result is
            // dropped; on failure the inner result, with its message, is returned unchanged.
            if (result.Result) return MyResult.OK();
            return result;
        }


        public virtual MyResult<byte[]> GetCompressedProjectNetwork(string tempPath)
        {
            // Skips paths that do not exist, so it can be called on a cold cache or twice in a
            // row.
            Action<string[]> DeleteCache = cacheFile => { foreach (var item in cacheFile) { if (File.Exists(item)) { File.Delete(item); } } };
            // The working folder sits beside tempPath, not inside it: for tempPath C:\w\a.tmp the
            // project folder is C:\w\ECATTEMP\ECAT_PROJECT.
            string rootPath = Path.Combine(Path.GetDirectoryName(tempPath), "ECATTEMP");
            string projectPath = Path.Combine(rootPath, "ECAT_PROJECT");
            Directory.CreateDirectory(projectPath);
            string serializeProjectPath = Path.Combine(projectPath, ECAT_ZIP_PROJECT_NAME);
            string lzmaPath = Path.Combine(projectPath, "j.lzma");
            // Shared by both local functions, so the network is serialized at most once per call
            // no matter which runs first.
            string serializeProjectString=null;
            // Returns true when nothing is cached under the path or the cached text differs from
            // the current serialization under string.Compare.
            bool IsProjectChanged(string projectFilePath)
            {
                serializeProjectString =serializeProjectString??GetProjectEcatNetwork().GetSerializeProjectString();
                if (!TryGetCacheValue(projectFilePath, out string serializeText)) return true;
                return string.Compare(serializeText, serializeProjectString) != 0;
            }
            MyResult<byte[]> GetProjectContent()
            {
                serializeProjectString = serializeProjectString ?? GetProjectEcatNetwork().GetSerializeProjectString();
                // The metadata JSON is written by hand with the project file version and the UTC
                // generation time in the sortable "s" format under the invariant culture, e.g.
                // 2020-01-02T03:04:05.
                string metaDataText = $@"{{""PROJECT_FILE_VERSION"":""{ProjectStructure.PROJECT_FILE_VERSION}"",""gen-date"":""{DateTime.UtcNow.ToString("s", System.Globalization.CultureInfo.InvariantCulture)}""}}";
                var metaDataBytes = Encoding.UTF8.GetBytes(metaDataText);
                var projectBytes = Encoding.UTF8.GetBytes(serializeProjectString);
                var items = new Dictionary<string, byte[]>
                {
                    {ECAT_ZIP_METADATA_NAME, metaDataBytes},
                    {ECAT_ZIP_PROJECT_NAME, projectBytes},
                };
                // Both entries are stored without compression; the size reduction comes from the
                // LZMA pass that follows.
                var isZIpSuccess = ZipUtility.TryZip(items, out var bytes, CompressionLevel.NoCompression);
                byte[] lzmaBytes;
                // A random folder under the system temp path keeps the external tool's input and
                // output apart from other calls and from the ECATTEMP cache folder.
                var folderName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                try
                {
                    Directory.CreateDirectory(folderName);
                    var saveTempPath = Path.Combine(folderName, Path.GetRandomFileName());
                    var lzmaTempPath = Path.Combine(folderName, Path.GetRandomFileName());
                    File.WriteAllBytes(saveTempPath, bytes);
                    // The LZMA tool reads the zip file and writes its result to lzmaTempPath; a
                    // failure is reported through the ECAT_CompressProjectFailed_Format message
                    // with the tool's error text.
                    var result = ThirdPartyExeUtil.CompressWithLzma(saveTempPath, lzmaTempPath);
                    if (result.Result) { lzmaBytes = File.ReadAllBytes(lzmaTempPath); } else { return MyResult<byte[]>.Failure(string.Format(Language.Message.ECAT_CompressProjectFailed_Format, result.ErrorMessage)); }
                }
                catch (Exception ex)
                {
                  
                    // Any exception from folder creation, file I/O or the tool becomes a failed
                    // result instead of propagating.
                    return MyResult<byte[]>.Failure(string.Format(Language.Message.ECAT_CompressProjectFailed_Format, ex.Message));
                }
                finally
                {
                    try
                    {
                        // Recursive delete removes both temp files along with the folder.
                        Directory.Delete(folderName, true);
                    }
                    catch (Exception)
                    {

                        // Unauthorized Access Exception(Windows 服務、虛擬 PLC、模擬器等可能使用到檔案而無法刪除)
                        // => do nothing
                    }
                }
                // Reached only when the tool succeeded, because every other path inside the try
                // has already returned.
                return MyResult<byte[]>.OK(lzmaBytes);
            }
          
            // Evaluated before the try, so the first serialization happens before the cleanup in
            // the finally block can run.
            var isProjectChanged = IsProjectChanged(serializeProjectPath);
            try
            {
                if (isProjectChanged)
                {
                    // Stale files from an earlier project state are removed before the new
                    // serialized text is stored for the next comparison.
                    DeleteCache(new[] { serializeProjectPath, lzmaPath });
                    SetCacheValue(serializeProjectPath, serializeProjectString);
                }
                byte[] fileBytes;
                // Recompresses when the project changed or no compressed bytes are cached;
                // otherwise the cached bytes are returned without running the external tool.
                if (isProjectChanged || !TryGetCacheValue(lzmaPath, out fileBytes))
                {
                    var projectContentResult = GetProjectContent();
                    if (!projectContentResult.Result) return MyResult<byte[]>.Failure(projectContentResult.ErrorMessage);
                    fileBytes = projectContentResult.ReturnValue;
                    // Only a successful compression is stored, so a failed run leaves nothing
                    // under lzmaPath for the next call to pick up.
                    SetCacheValue(lzmaPath, fileBytes);
                }
                return MyResult<byte[]>.OK(fileBytes);
            }
            finally
            {
                // Runs on success, failure and exception alike, so the working files and the
                // ECATTEMP folder do not outlive the call.
                DeleteCache(new[] { serializeProjectPath, lzmaPath });
                Directory.Delete(rootPath, true);
            }
        }

        #endregion Interface Method

        #region Constant

        /// <summary>
        /// Names of the two zip entries; the project name is also the file name used as the cache
        /// path under ECAT_PROJECT.
        /// </summary>
        private const string ECAT_ZIP_PROJECT_NAME = "j.json";
        private const string ECAT_ZIP_METADATA_NAME = "m.json";

        #endregion Constant

        #region Field

        protected Dictionary<int, EcatTagInfo> _ecatTagInfosBySecName = null;

        /// <summary>
        /// 65535 is the largest value an unsigned 16-bit number can hold.
        /// </summary>
        protected const int MAX_DEVICES = 65535;
        
        readonly bool _allowTriggerSlaveDetailedChanged = false;

        /// <summary>
        /// Observable list of slave nodes; it is the collection that GetProjectEcatNetwork walks.
        /// </summary>
        readonly ObservableCollectionExEx<NodeInfo_ECAT_DeviceBase> _slaves = new ObservableCollectionExEx<NodeInfo_ECAT_DeviceBase>();
        readonly List<NodeInfo_ECAT_DeviceBase> _nonFixedHotConnectMasters = new List<NodeInfo_ECAT_DeviceBase>();

        /// <summary>
        /// Initialized to null here; being readonly, it can only change in a constructor.
        /// </summary>
        readonly CycleTime[] _cycleTimes = default;

        #endregion Field

        #region Compress , Decompress project

  

        /// <summary>
        /// Builds the project model in two passes: the first copies the master and each top-level
        /// device, and the second finds each copied device again by Id and appends its sub-devices.
        /// </summary>
        public ProjectEcatNetwork GetProjectEcatNetwork()
        {
            var projectEcatNetwork = new ProjectEcatNetwork(this.Id);
            // A live connection is flattened to the peer node's Id and the port, so the project
            // refers to neighbours by Id and not by object reference.
            ProjectConnectTo GetDeviceProjectConnectTo(ConnectTo connectTo)
            {
                var projectConnectTo =new ProjectConnectTo()
                {
                    ConnectToGuid = connectTo.Node.Id,
                    Port = connectTo.Port
                };
                return projectConnectTo;
            }

            // The master's module identity comes from ReferenceModule, so MasterNode and its
            // ReferenceModule must both be set before this runs.
            projectEcatNetwork.Master.Id = this.MasterNode.Id;
            projectEcatNetwork.Master.ModuleId = this.MasterNode.ReferenceModule.ModuleId;
            projectEcatNetwork.Master.UserDefinedName = this.MasterNode.UserDefinedName;
            projectEcatNetwork.Master.Comment = this.MasterNode.Comment;
            projectEcatNetwork.Master.SyncCycleTime = this.MasterNode.SyncCycleTime;
            projectEcatNetwork.Master.IsDisableAllSlaves = this.MasterNode.IsDisableAllSlaves;
            projectEcatNetwork.Master.IsMasterModuleExisted = this.MasterNode.IsMasterModuleExists;
            // Only PortB is recorded for the master; its connection is copied only when present
            // and otherwise left as the default.
            projectEcatNetwork.Master.PortB.PhysicsType= this.MasterNode.PortB.PhysicsType;
            if (this.MasterNode.PortB.ConnectTo != null)
            projectEcatNetwork.Master.PortB.ConnectTo = GetDeviceProjectConnectTo(this.MasterNode.PortB.ConnectTo);
            foreach (var device in this.Slaves)
            {
                // Only NodeInfo_ECAT_Device slaves are written; any other slave type in Slaves is
                // left out of the project.
                if (device is NodeInfo_ECAT_Device)
                {
                    ProjectNodeInfo_ECAT_Device projectDevice = new ProjectNodeInfo_ECAT_Device();

                    projectDevice.ProjectInformation.VendorId = device.Information.VendorId;
                    projectDevice.ProjectInformation.ProductCode = device.Information.ProductCode;
                    projectDevice.ProjectInformation.RevisionNo = device.Information.RevisionNo;
                    projectDevice.ProjectInformation.StationAddress = device.Information.StationAddress;

                    projectDevice.Id = device.Id;
                    projectDevice.UserDefinedName = device.UserDefinedName;
                    projectDevice.Comment = device.Comment;
                  
                    projectDevice.PortA.PhysicsType = device.PortA.PhysicsType;
                    // Each of the four ports keeps its physics type, and a connection only when
                    // one exists, so an unconnected port stays at the project default.
                    if (device.PortA.ConnectTo != null)
                        projectDevice.PortA.ConnectTo= GetDeviceProjectConnectTo(device.PortA.ConnectTo);

                    projectDevice.PortB.PhysicsType = device.PortB.PhysicsType ;
                    if (device.PortB.ConnectTo != null)
                        projectDevice.PortB.ConnectTo = GetDeviceProjectConnectTo(device.PortB.ConnectTo);

                    projectDevice.PortC.PhysicsType = device.PortC.PhysicsType;
                    if (device.PortC.ConnectTo != null)
                        projectDevice.PortC.ConnectTo = GetDeviceProjectConnectTo(device.PortC.ConnectTo);

                    projectDevice.PortD.PhysicsType = device.PortD.PhysicsType;
                    if (device.PortD.ConnectTo != null)
                        projectDevice.PortD.ConnectTo = GetDeviceProjectConnectTo(device.PortD.ConnectTo);

                    // Every slot is written, and an empty one gets a null ident and id, so slot
                    // positions survive the round trip even when modules are missing.
                    foreach (var item in device.Slots.SlotInfoList)
                    {
                        if (item.Module == null)
                        {
                            ProjectEcatSlot slots = new ProjectEcatSlot();
                            slots.Index = item.Index;
                            slots.ModuleIdent = null;
                            slots.ModuleId = null;
                            projectDevice.Slots.Add(slots);
                        }
                        else
                        {
                            ProjectEcatSlot slots = new ProjectEcatSlot();
                            slots.Index = item.Index;
                            slots.ModuleIdent = item.Module.Ident;
                            slots.ModuleId = item.Module.Id;
                            projectDevice.Slots.Add(slots);
                        }
                    }
                    // Options, PDO mapping, init commands, parameters, distributed clock, IO
                    // mapping and group are each copied by their own helper, and the same helpers
                    // serve sub-devices.
                    projectDevice.ProjectOptions = GetProjectSlaveOptions(device);
                    projectDevice.ProjectPdoMapping= GetProjectPdoMapping(device) ;
                    projectDevice.ProjectInitCommands= GetProjectInitCommand(device);
                    projectDevice.ProjectParameters = GetProjectParameters(device);
                    projectDevice.ProjectDistributedClock = GetProjectDistributedClock(device);
                    projectDevice.ProjectIoMapping = GetProjectIoMapping(device);
                    projectDevice.ProjectGroup = GetProjectGroup(device);
                    projectEcatNetwork.Slaves.Add(projectDevice);
                }
            }

            foreach (var projectDevice in projectEcatNetwork.Slaves)
            {
                // Looks up the live device by Id; a project entry with no match gets no
                // sub-devices.
                var device = this.Slaves.ToList().FirstOrDefault(x => x.Id.Equals(projectDevice.Id));
                if (device != null)
                {
                    // The first pass only adds NodeInfo_ECAT_Device entries, so this cast succeeds
                    // for every device found.
                    var ecatDevice = device as NodeInfo_ECAT_Device;
                    if (ecatDevice != null)
                    {
                        // Each sub-device is copied field by field like a top-level device and
                        // nested under its parent's project entry, not added to the top-level
                        // Slaves list.
                        foreach (var subDevice in ecatDevice.SubDevices)
                        {
                            ProjectNodeInfo_ECAT_SubDevice projectSubDevice = new ProjectNodeInfo_ECAT_SubDevice();

                            projectSubDevice.ProjectInformation.VendorId = subDevice.Information.VendorId;
                            projectSubDevice.ProjectInformation.ProductCode = subDevice.Information.ProductCode;
                            projectSubDevice.ProjectInformation.RevisionNo = subDevice.Information.RevisionNo;
                            projectSubDevice.ProjectInformation.StationAddress = subDevice.Information.StationAddress;

                            projectSubDevice.Id = subDevice.Id;
                            projectSubDevice.UserDefinedName = subDevice.UserDefinedName;
                            projectSubDevice.Comment = subDevice.Comment;

                            projectSubDevice.PortA.PhysicsType = subDevice.PortA.PhysicsType;
                            if (subDevice.PortA.ConnectTo != null)
                                projectSubDevice.PortA.ConnectTo = GetDeviceProjectConnectTo(subDevice.PortA.ConnectTo);

                            projectSubDevice.PortB.PhysicsType = subDevice.PortB.PhysicsType;
                            if (subDevice.PortB.ConnectTo != null)
                                projectSubDevice.PortB.ConnectTo = GetDeviceProjectConnectTo(subDevice.PortB.ConnectTo);

                            projectSubDevice.PortC.PhysicsType = subDevice.PortC.PhysicsType;
                            if (subDevice.PortC.ConnectTo != null)
                                projectSubDevice.PortC.ConnectTo = GetDeviceProjectConnectTo(subDevice.PortC.ConnectTo);

                            projectSubDevice.PortD.PhysicsType = subDevice.PortD.PhysicsType;
                            if (subDevice.PortD.ConnectTo != null)
                                projectSubDevice.PortD.ConnectTo = GetDeviceProjectConnectTo(subDevice.PortD.ConnectTo);
                            // Empty slots again keep their index with null ident and id, matching
                            // the rule used for top-level devices.
                            foreach (var item in subDevice.Slots.SlotInfoList)
                            {
                                if (item.Module == null)
                                {
                                    ProjectEcatSlot slots = new ProjectEcatSlot();
                                    slots.Index = item.Index;
                                    slots.ModuleIdent = null;
                                    slots.ModuleId = null;
                                    projectSubDevice.Slots.Add(slots);
                                }
                                else
                                {
                                    ProjectEcatSlot slots = new ProjectEcatSlot();
                                    slots.Index = item.Index;
                                    slots.ModuleIdent = item.Module.Ident;
                                    slots.ModuleId = item.Module.Id;
                                    projectSubDevice.Slots.Add(slots);
                                }
                            }
                            projectSubDevice.ProjectOptions = GetProjectSlaveOptions(subDevice);
                            projectSubDevice.ProjectPdoMapping = GetProjectPdoMapping(subDevice);
                            projectSubDevice.ProjectInitCommands = GetProjectInitCommand(subDevice);
                            projectSubDevice.ProjectParameters = GetProjectParameters(subDevice);
                            projectSubDevice.ProjectDistributedClock = GetProjectDistributedClock(subDevice);
                            projectSubDevice.ProjectIoMapping = GetProjectIoMapping(subDevice);
                            projectSubDevice.ProjectGroup = GetProjectGroup(subDevice);
                            projectDevice.ProjectNodeInfo_ECAT_SubDevices.Add(projectSubDevice);
                        }
                    }
                }
            }
            return projectEcatNetwork;
        }
        #endregion Compress , Decompress project
    }
}
