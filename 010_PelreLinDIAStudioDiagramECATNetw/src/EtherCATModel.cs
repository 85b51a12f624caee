/*
 * Builds and owns the editing model for one EtherCAT master: a mock station, a network of the
 * right subtype, a project tree manager, an event manager, a communication object and UI flags,
 * all chosen in the constructor from the resource's master module type. Save writes the network's
 * compressed project bytes to the path plus the project suffix. Load reads that file back into the
 * same network while the event manager is flagged as loading. IsProjectModified unpacks the saved
 * file and compares its serialized JSON with the current network's serialization. Other members
 * read from or write to the network's slaves: I/O mapping symbols, ESI folders in use, and device
 * order.
 */
namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter
{
    using Obledex.Diagram.IControlManager;
    using Obledex.Diagram.Shared;
    using SolsaVel.Common.Communication.Connector;
    using SolsaVel.Common.Communication.ConnectorSource;
    using SolsaVel.Common.Logger;
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.IO;
    using SolsaVel.Define.Enum;
    using SolsaVel.Define.Project;
    using static SolsaVel.DescriptionFile.Repository.TableWrite.DB;
    using SolsaVel.IProjectTreeManager;
    using System;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.Adapter;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using PelreLin.DIAStudio.NetworkView.EcatProjectTreeManager;
    using PelreLin.DranoVel.NetworkView.EcatProjectTreeManager;
    using PelreLin.DranoVel.Diagram.ECAT.NetworkView;
    using PelreLin.DIAStudio.Station;
    using PelreLin.DranoVel.Station;
    using PelreLin.DIAStudio.Network.EtherCAT;
    using PelreLin.DranoVel.Network.EtherCAT;
    using Network = PelreLin.DranoVel.Network.EtherCAT.Network;
    using PelreLin.DranoVel.Network.EtherCAT.IoMapping;
    using PelreLin.DranoVel.Network.EtherCAT.Communication;
    using DeviceInfo = PelreLin.DranoVel.EtherCATComponentAdapter.DeviceInfo;
    using EtherCATMasterModuleType = PelreLin.DranoVel.EtherCATComponentAdapter.EtherCATMasterModuleType;
    using PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Communication;
    using PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Events;
    using SolsaVel.Network.Structure;
    using SolsaVel.DescriptionFile.Repository.TableWrite;

    internal sealed class EtherCATModel
    {
        /// <summary>
        /// Appended by GetProjectFilePath to every path Save, Load and IsProjectModified use, so
        /// "Proj" becomes "Proj.ecatproj".
        /// </summary>
        public static readonly string PROJECT_ECAT_FILE_SUFFIX = ".ecatproj";

        /// <summary>
        /// Fixed ids used only by the AS, FECAT and DVP-TEC branch of the constructor, so the
        /// module, station and network ids match on every construction of that branch.
        /// </summary>
        private static readonly string MASTER_MODULE_ID = "00000000-0000-0000-0000-000000000001";

        private static readonly string STATION_ID = "00000000-0000-0000-0000-000000000002";

        private static readonly string NETWORK_ID = "00000000-0000-0000-0000-000000000003";

        /// <summary>
        /// Raised when the AS designer communication uploads CoE data; with no subscriber the relay
        /// lambda hands back null.
        /// </summary>
        public event Func<CoECommunicationInfos, CoECommunicationInfos> UploadCoE;
        /// <summary>
        /// Raised when the AS designer communication downloads CoE data; only the AS-type branch
        /// wires it up.
        /// </summary>
        public event Action<CoECommunicationInfos> DownloadCoE;

        /// <summary>
        /// Can be null here only for the null checks in Save and the product-code fallback; the
        /// constructor, IsProjectModified and the switch also read its members directly.
        /// </summary>
        private readonly IEtherCATResource _resource;
        private readonly EventManager _eventManager;
        private readonly EtherCATCommunication _ecatComm;

        /// <summary>
        /// Assigned only in the AS-type branch; the QUAMEVIK branch leaves it null.
        /// </summary>
        private readonly SolsaVel.Common.Communication.ConnectorSource.ConnectorSetting _connectorSetting;
        private readonly StationBase _staion;

        /// <summary>
        /// the content of the ProjectTree that we create <br/>
        /// it is binding to other things, like NetworkView's project tree 
        /// </summary>
        private readonly BindingListEx<ProjectTreeCustomNodeBase> _projectTreeList;

        /// <summary>
        /// Set once per master type in the constructor and exposed through UiParameters.
        /// </summary>
        private readonly UiParameters _uiParameters;

        /// <summary>
        /// EtherCAT，COSIM專案所有在ESI_W_Device內的ESI, SII(從repro來)
        /// </summary>
        private static List<ESI_W_Device> ESI_W_Device
        {
            // Read from Database on each access, so ESI lookups see the database's current list.
            get => Database.ESI_W_Devices;
        }

        public EtherCATModel(IEtherCATResource resource)
        {
            _resource = resource;
            // The literal product code is used only when the resource or its DevProductCode is
            // null, and only the QUAMEVIK branch passes it on.
            var devProductCode = resource?.DevProductCode ?? "0x000005110010";

            // Must exist before CreateECatProjectTreeManager runs, because that method adds the
            // station node to this list.
            this._projectTreeList = new BindingListEx<ProjectTreeCustomNodeBase>();
            var ecatProjectStyleParameters = new StyleParameters();

            switch (resource.EtherCATMasterModuleType)
            {
                case EtherCATMasterModuleType.RESTRICTED_QUAMEVIK:
                    {
                        // The QUAMEVIK module takes product code and firmware version from the
                        // resource, unlike the AS branch, which fixes both.
                        var moduleReference = new ECATMasterModuleInfoForDesigner(resource.UserDefineName, resource.DeviceName, devProductCode, resource.FWVer, Guid.NewGuid());
                        // The QUAMEVIK station id is a literal equal to NETWORK_ID, while the QUAMEVIK
                        // module id and network id are new GUIDs on every construction.
                        this._staion = new MockEcatNetworksStation((stationBase) => new HWTagManager_AS(stationBase), Guid.Parse("00000000-0000-0000-0000-000000000003"));

                        // Called after _staion is assigned, because the tree manager and its
                        // station node both take the station.
                        this.CreateECatProjectTreeManager(
                           ecatProjectStyleParameters,
                           moduleReference);

                        this.Network = new Network_QUAMEVIK(
                            moduleReference,
                            Guid.NewGuid(),
                            this._staion.MasterNodeId,
                            SolsaVel.Common.CustomUI.MessageBoxService.Instance,
                            null,
                            PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms.IoMappingResetMessageBox.Instance);

                        // The network is registered with the station only after it is built,
                        // because it needs the station's MasterNodeId.
                        this._staion.AddMockNetwork(this.Network);

                        // Both the event manager and _ecatComm wrap the same Network instance, so
                        // they see the same slaves.
                        this._eventManager = new EventManager(this.Network);
                        this._ecatComm = new EtherCATCommunication(this.Network);

                        // EtherCATCommunication_QUAMEVIK wraps _ecatComm, so _ecatComm must be created
                        // before this assignment.
                        this.Network.EtherCATCommunication = new PelreLin.DranoVel.Network.EtherCAT.Communication.EtherCATCommunication_QUAMEVIK(this.Network, this._ecatComm);

                        this._uiParameters = new UiParameters
                        {
                            CanEditAreaFloating = false,
                            ShowHardwareConfigurationLink = false, // EtherCAT不需要做鏈結
                            ShowIoMapping = false,
                            ShowCoEDictionary = true,
                            ShowQuamevikCustomizedScanButton = true,
                            SDO_ShowIndeterminateProgress = true,
                            DefaultZoomPercentage = 66, // 比照數位電路default顯示大小為66%
                            CanEditMasterNodeName = false, // 5.2.1前不擴充VM功能, MSX會鎖master名稱 Issue56d & 56e
                            ShowEditAreaMasterCycleTime = false,
                            CanRevisionNumberWayChanged = false,
                        };
                        return;
                    }
                case EtherCATMasterModuleType.AS_EtherCAT_LowClass:
                case EtherCATMasterModuleType.RESTRICTED_AS_FECAT:
                case EtherCATMasterModuleType.RESTRICTED_DVP_TEC:
                    {
                        // All three AS-family types share one fixed product code, firmware version
                        // and module id, whatever the resource says.
                        var moduleReference = new ECATMasterModuleInfoForDesigner(resource.UserDefineName, resource.DeviceName, "0x00000200010B", "01.00.00", new Guid(MASTER_MODULE_ID));

                        this._staion = new MockEcatNetworksStation((stationBase) => new HWTagManager_AS(stationBase), new Guid(STATION_ID));

                        this.CreateECatProjectTreeManager(
                           ecatProjectStyleParameters,
                           moduleReference);

                        // Only RESTRICTED_DVP_TEC gets Network_DVPTEC; AS_EtherCAT_LowClass and
                        // RESTRICTED_AS_FECAT both get Network_ASFECAT, with the same constructor
                        // arguments.
                        var network = resource.EtherCATMasterModuleType == EtherCATMasterModuleType.RESTRICTED_DVP_TEC ? new Network_DVPTEC(moduleReference, new Guid(NETWORK_ID), this._staion.MasterNodeId, SolsaVel.Common.CustomUI.MessageBoxService.Instance, null, PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms.IoMappingResetMessageBox.Instance) : new Network_ASFECAT(moduleReference, new Guid(NETWORK_ID), this._staion.MasterNodeId, SolsaVel.Common.CustomUI.MessageBoxService.Instance, null, PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms.IoMappingResetMessageBox.Instance);
                        this.Network = network;
                        this._staion.AddMockNetwork(this.Network);

                        this._eventManager = new EventManager(this.Network);
                        this._ecatComm = new EtherCATCommunication(this.Network);

                        // A TCP connector source is attached before the AS designer communication
                        // is built, because that communication reads SlaveID and the connector
                        // from this setting.
                        this._connectorSetting = new ConnectorSetting();
                        this._connectorSetting.DataSource = new TcpConnectorSource();

                        // SlaveID is read once here, but the connector getter and the validity
                        // check are delegates, so they run against the setting's state at call
                        // time.
                        var ecatCommunication = new EtherCATCommunication_AS_Designer((short)_connectorSetting.SlaveID, this._connectorSetting.GetConnector, network, () => this._connectorSetting.IsSettingValid().Item1);

                        // These handlers relay the designer's CoE traffic to this model's own
                        // events, so subscribers attach to the model rather than to the network's
                        // communication.
                        ecatCommunication.DownloadCoE += (downloadData) => this.DownloadCoE?.Invoke(downloadData);
                        ecatCommunication.UploadCoE += (uploadData) => this.UploadCoE?.Invoke(uploadData);
                        this.Network.EtherCATCommunication = ecatCommunication;

                        this._uiParameters = new UiParameters
                        {
                            CanEditAreaFloating = false,
                            ShowHardwareConfigurationLink = false,
                            ShowIoMapping = false,
                            ShowCoEDictionary = false,
                            ShowQuamevikCustomizedScanButton = false,
                            SDO_ShowIndeterminateProgress = true,
                            DefaultZoomPercentage = 66, // 比照數位電路default顯示大小為66%
                            CanEditMasterNodeName = false, // 5.2.1前不擴充VM功能, MSX會鎖master名稱 Issue56d & 56e
                            ShowEditAreaMasterCycleTime = true,
                            CanRevisionNumberWayChanged = false,
                        };
                        return;
                    }
                case EtherCATMasterModuleType.Cosim_EtherCAT:
                    // Cosim returns without building a station, network or communication, so those
                    // fields and properties stay null.
                    return;
            }

            // Reached for any master module type not listed above.
            throw new System.NotSupportedException();
        }


        /// <summary>
        /// 在設定更改後, 通知此Communication剩下有哪些ESI
        /// </summary>
        internal IEnumerable<(string, string)> GetUniqueListWhenModuleIsInUsed()
        {
            (DescriptionFileStatus status, string folderName) getESIInfo((uint vendorId, uint productCode, uint version) esi)
            {
                // Matches an ESI by vendor id, product code and revision together; the first match
                // in the database list wins.
                var targetESI = ESI_W_Device.FirstOrDefault(x =>
                    x.VendorId == esi.vendorId &&
                    x.ProductCode == esi.productCode &&
                    x.RevisionNo == esi.version);

                if (targetESI is null)
                    return default((DescriptionFileStatus status, string folderName));

                return (targetESI.FileStatus, targetESI.FolderName);
            }

            // The HashSet drops duplicates, so three slaves of one device type give a single
            // lookup.
            var nowUsingESIs = this.Network.Slaves.Select(x => x.DeviceInfo.EsiDevice).ToHashSet();

            var nowUsingESIFolders = new HashSet<(DescriptionFileStatus status, string folderName)>();
            var usingSet = new HashSet<string>();
            // 找到目前在用的ESI所對應的folder
            foreach (var esi in nowUsingESIs)
            {
                var statusName = getESIInfo((esi.VendorId, esi.ProductCode, esi.RevisionNo));
                // Slaves whose ESI is not in the database add no folder and no files.
                if (statusName == default((DescriptionFileStatus, string)))
                    continue;
                nowUsingESIFolders.Add((statusName.status, statusName.folderName));
                usingSet.Add(Path.Combine(ProjectInfo.GetDescriptionPathEsi(statusName.status), statusName.folderName));
            }

            var result = new HashSet<(string, string)>();
            // 找到目前在用的folder中的所有ESI檔
            foreach (var (status, folderName) in nowUsingESIFolders)
            {
                // Lists every file in the folder and its subfolders, whatever the extension, and
                // pairs each full path with its folder name.
                var files = Directory.GetFiles(Path.Combine(ProjectInfo.GetDescriptionPathEsi(status), folderName), "*", SearchOption.AllDirectories);
                result.UnionWith(files.Select(x => (x, folderName)));
            }

            return result;
        }

        internal void Dispose()
        {
            // Only the EtherCATCommunication wrapper is disposed; the network, station and tree
            // manager are not touched here.
            this._ecatComm.Dispose();
        }

        internal (MyResult, bool) CheckTopologyIsInorderAndAskReorder()
        {
            // Only networks that are Network_ASFECAT or derive from it run the topology check and
            // may ask to reorder; every other network returns OK and true.
            if (this.Network is Network_ASFECAT network)
                return network.CheckTopologyIsInorderAndAskReorder();

            return (MyResult.OK(), true);
        }

        /// <summary>
        /// in the order of Device Stream topology  
        /// </summary>
        internal IEnumerable<DeviceInfo> GetDeivceStreamInOrder()
        {
            var infos = new List<DeviceInfo>();
            // Follows the slaves reachable from the master's PortB, in the order that method
            // returns them; each DeviceInfo carries only the Id.
            foreach (var device in this.Network.GetAllSlaveConnectedToSpecificPort(this.Network.MasterNode.PortB))
            {
                infos.Add(new DeviceInfo
                {
                    Id = device.Id,
                });
            }
            return infos;
        }

        internal bool Save(string fullPath)
        {

            var ecatFilePath = GetProjectFilePath(fullPath);

            // A set AttachDescriptionFilesOnSaving preference makes Save log and return false
            // before anything is written.
            if (this._resource?.Preferences?.AttachDescriptionFilesOnSaving != null &&
                this._resource.Preferences.AttachDescriptionFilesOnSaving.Value == true)
            {
                Log.Write(Level.Fatal, $"AttachDescriptionFilesOnSaving is yet implemented");
                return false; // 錯誤是否要停止, 讓user知道
            }

            // The network itself builds and compresses the project bytes; on failure nothing is
            // written, so an existing project file stays as it was.
            var projectbyte = this.Network.GetCompressedProjectNetwork(fullPath);

            if (projectbyte.Result != true)
            {
                Log.Write(Level.Fatal, projectbyte.ErrorMessage);
                return false; // 錯誤是否要停止, 讓user知道
            }

            // Overwrites any existing file at the suffixed path.
            File.WriteAllBytes(ecatFilePath, projectbyte.ReturnValue);

            return true;
        }

        /// <summary>
        /// Load a new project network
        /// </summary>
        /// <param name="useAlternativeLzma">[upload only] use LZMA that does not conatin cache data</param>
        internal bool Load(string fullPath, bool isUpload = true, bool useAlternativeLzma = false)
        {
            // The loading flag stays set for the whole load, and the finally block clears it on
            // every exit, including early returns and exceptions.
            this._eventManager.SetLoadingProject(true);
            try
            {
                var ecatFilePath = GetProjectFilePath(fullPath);

                // A missing file returns false before the network is cleared, so the current
                // network stays unchanged.
                if (!File.Exists(ecatFilePath))
                {
                    Log.Debug(string.Format("No such file or directory: {0}", ecatFilePath));
                    return false;
                }

                var ecatProjectByte = File.ReadAllBytes(ecatFilePath);
                Func<MyResult> backToUINetwrk = null;
                MyResult result = null;
                // The network is cleared before the type switch, so a failed or unsupported load
                // leaves it empty rather than restored.
                this.Network.Clear();

                IEnumerable<(Level level, string message)> statusInfos;
                switch (this.Network)
                {
                    case Network_QUAMEVIK network:
                        result = network.LoadCompressedProjectNetwork(ecatProjectByte, isUpload, out backToUINetwrk, useAlternativeLzma, out statusInfos);
                        break;
                    case Network_ASFECAT networkAS_Future:
                        // Only the QUAMEVIK and ASFECAT network types can load a project; any other
                        // network returns false here, and the finally block still clears the
                        // loading flag.
                        result = networkAS_Future.LoadCompressedProjectNetwork(ecatProjectByte, isUpload, out backToUINetwrk, useAlternativeLzma, out statusInfos);
                        break;

                    default:
                        return false;
                }

                // On success the callback from the network pushes any kernel-side changes back to
                // the UI; status messages are logged only on failure.
                if(result.Result)
                {
                    // If Network has changed such as QUAMEVIK AutoScan 
                    // FWKernel will update, then let FWClient update the UI
                    backToUINetwrk?.Invoke();
                }
                else
                {
                    foreach (var (level, message) in statusInfos)
                    {
                        Log.Write(level, message);
                    }
                }

                return result.Result;
            }
            finally
            {
                this._eventManager.SetLoadingProject(false);
            }
        }

        /// <summary>
        /// from <see cref="IEtherCATModuleAdapter.IsProjectModified"/>
        /// </summary>
        internal bool IsProjectModified()
        {
            // An unsaved project, one with no ProjectPath, always counts as modified.
            if (string.IsNullOrWhiteSpace(this._resource.ProjectPath))
            {
                return true;
            }
            // The saved file is looked up as ProjectPath/UserDefineName plus the suffix, which is
            // the same scheme Save uses through GetProjectFilePath.
            var ecatFullPath = Path.Combine(this._resource.ProjectPath, this._resource.UserDefineName);

            var ecatFilePath = GetProjectFilePath(ecatFullPath);
            if (!File.Exists(ecatFilePath))
            {
                return true;
            }

            byte[] zipedEcatProject = null;
            // 讀已存檔的ecat的原始檔
            try
            {
                zipedEcatProject = File.ReadAllBytes(ecatFilePath);
            }
            catch (IOException)
            {
                // Any read failure is treated as modified, as are every other failure path below.
                return true;
            }

            byte[] ecatProject;
            // A random temp folder holds both the copied LZMA file and its decompressed output, so
            // the finally block can remove them together.
            var tmpPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            try
            {
                // 用ecat檔生成一個暫存zip檔
                Directory.CreateDirectory(tmpPath);
           
                var ecatTempPath = Path.Combine(tmpPath, Path.GetRandomFileName());
                var outputTempPath = Path.Combine(tmpPath, Path.GetRandomFileName());
                File.WriteAllBytes(ecatTempPath, zipedEcatProject);

                // 把ecat檔丟解壓, 得到j.data裡的內容去對現在的ecat內容
                if (ThirdPartyExeUtil.DecompressWithLzma(ecatTempPath, outputTempPath, false))
                {
                    ecatProject = File.ReadAllBytes(outputTempPath);
                }                
                else
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return true;
            }
            finally
            {
                // 刪除zip檔
                try
                {
                    // Cleanup errors are swallowed so that they cannot change the method's result.
                    Directory.Delete(tmpPath, true);
                }
                catch (Exception)
                {
                }
            }

            // The decompressed bytes are a zip whose "j.json" entry holds the saved network
            // serialization.
            ZipUtility.TryUnZip(ecatProject, out var myCollections);
            if (!myCollections.TryGetValue("j.json", out var serilaizedString))
            {
                return true;
            }

            // 比較已存檔的與目前的這兩個專案是否相同
            var ecatString = Encoding.UTF8.GetString(serilaizedString).Trim();
            var currentNetwork = this.Network.GetProjectEcatNetwork().GetSerializeProjectString();

            return String.Compare(ecatString, currentNetwork) != 0; // True is that it has been modified
        }

        internal void SaveIoMapping(Dictionary<Guid, List<(ulong, ulong, uint, string, string)>> ioMappings)
        {
            // Each dictionary entry maps a slave Id to tuples of PDO index, entry index, subindex,
            // symbol and comment.
            foreach (var oneDevice in ioMappings)
            {
                var device = this.Network.Slaves.FirstOrDefault(x => x.Id == oneDevice.Key);

                // Ids with no matching slave are skipped silently.
                if (device is null)
                    continue;

                foreach (var item in oneDevice.Value)
                {
                    // An entry is located by PDO index, entry index and subindex together; tuples
                    // with no matching entry are ignored, and matches get their symbol and comment
                    // overwritten.
                    var target = device.IoMappingImpl.IoMappings.FirstOrDefault(x =>
                    x.PdoIndex == item.Item1 &&
                    x.PdoEntryIndex == item.Item2 &&
                    x.PdoEntrySubIndex == item.Item3);

                    if (target != null)
                    {
                        target.Symbol = item.Item4;
                        target.Comment = item.Item5;
                    }
                }
            }
        }

        internal void LoadIoMapping(ref Dictionary<Guid, List<(ulong, ulong, uint, string, string)>> ioMappings)
        {
            // Slaves without an IoMappingImpl add nothing, and dictionary entries for Ids not in
            // the network are left as they are.
            foreach (var device in this.Network.Slaves)
            {
                if (device.IoMappingImpl != null)
                {
                    var infos = new List<(ulong, ulong, uint, string, string)>();

                    foreach (var mapping in device.IoMappingImpl.IoMappings)
                    {
                        // Only entries with a non-blank symbol are exported, so a slave with none
                        // still gets an empty list.
                        if (!string.IsNullOrWhiteSpace(mapping.Symbol))
                        {
                            infos.Add((mapping.PdoIndex, mapping.PdoEntryIndex, mapping.PdoEntrySubIndex, mapping.Symbol, mapping.Comment));
                        }
                    }

                    // A slave's existing entry is replaced, not merged, with the newly built list.
                    if (ioMappings.ContainsKey(device.Id))
                        ioMappings[device.Id] = infos;
                    else
                        ioMappings.Add(device.Id, infos);
                }
            }
        }

        /// <summary>
        /// <see cref="EcatProjectTreeManager"/> is reference counted, so recurrent reference is not allowed.
        /// </summary>
        private void CreateECatProjectTreeManager(StyleParameters ecatProjectStyleParameters, ECATMasterModuleInfoForDesigner moduleReference)
        {
            // Station => Network => [Master + Slaves]
            // Station <= Master/Slave

            var ecatStation = new PseudoStationProjectTreeCustomNode(default(Guid), "Station", this._staion, moduleReference.ModuleId);
            // The station node is added before the manager is created, so the manager starts with
            // the node already in the bound list.
            this._projectTreeList.Add(ecatStation);

            this.EcatProjectTreeManager = new EcatProjectTreeManager(
                this._staion,
                this._projectTreeList,
                () => (this.GetDiagramControlManager is null) ? null : this.GetDiagramControlManager.Invoke(),
                (IExternalSoftwareHelper)null,
                styleParameters: ecatProjectStyleParameters);
        }

        private string GetProjectFilePath(string fullPath)
        {
            return (fullPath + PROJECT_ECAT_FILE_SUFFIX);
        }

        internal UiParameters UiParameters => this._uiParameters;

        internal EtherCATCommunication Communication => this._ecatComm;

        internal EventManager EventManager => this._eventManager;

        internal StationBase Staion => this._staion;

        internal Network Network { get; }
        /// <summary>
        /// Throws if Staion is null, as it is for the Cosim type.
        /// </summary>
        internal Guid StationId => this.Staion.Id;

        /// <summary>
        /// Assigned by CreateECatProjectTreeManager during construction, and left unset for the
        /// Cosim type.
        /// </summary>
        internal EcatProjectTreeManager EcatProjectTreeManager { get; set; }

        /// <summary>
        /// Reads the master node's IsDisableAllSlaves flag at call time.
        /// </summary>
        internal bool HasDisableAllSlaveWhileDownloading => this.Network.MasterNode.IsDisableAllSlaves;

        /// <summary>
        /// Set by the owner after construction; the tree manager reads it through the lambda given
        /// in CreateECatProjectTreeManager.
        /// </summary>
        internal Func<IDiagramControlManager> GetDiagramControlManager { get; set; }
    }
}
