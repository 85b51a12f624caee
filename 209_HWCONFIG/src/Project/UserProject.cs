using System;
using System.Collections.Generic;
using Obledex.Diagram.ControlManager;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Station;

namespace HWCONFIG.Project {
    /// <summary>
    /// Static facade over the currently open project: every member delegates to a single
    /// UserProjectImpl, so only one project can be open at a time.
    /// </summary>
    internal sealed class UserProject {
        /// <summary>
        /// Suffixes of the older project formats that can still be read; files are saved with
        /// PROJECT_FILE_SUFFIX.
        /// </summary>
        public static readonly string LEGACY_PROJECT_FILE_SUFFIX = ".dlhw";
        public static readonly string LEGACY_PROJECT_AH_FILE_SUFFIX = ".hw";
        public static readonly string LEGACY_PROJECT_EIP_FILE_SUFFIX = ".eip";
        public static readonly string LEGACY_PROJECT_ECAT_FILE_SUFFIX = ".ecatproj";
        public static readonly string PROJECT_FILE_SUFFIX = ".hwc";

        /// <summary> For Output page, HwConfig will send new output message monitor path. </summary>
        public static event Action<string> Notify_ChangeOutputMessageMonitorPath;

        /// <summary>
        /// One shared instance backs every static member and every interface view below; all
        /// callers see the same project state.
        /// </summary>
        private static readonly UserProjectImpl Impl = new UserProjectImpl();

        public static string Name {
            get { return Impl.Name; }
        }

        public static string RootDirectory {
            get { return Impl.RootDirectory; }
        }

        public static string Remarks {
            get { return Impl.Remarks; }
        }

        public static Version Version {
            get { return Impl.Version; }
        }

        /// <summary>
        /// Io, State, Station, Node and ProjectTree all return the same object cast to different
        /// interfaces, so each caller only sees the members that concern it.
        /// </summary>
        public static IUserProjectIo Io {
            get { return Impl; }
        }

        public static IUserProjectState State {
            get { return Impl; }
        }

        public static IUserProjectStation Station {
            get { return Impl; }
        }

        public static IUserProjectNode Node {
            get { return Impl; }
        }

        public static IProjectTree ProjectTree {
            get { return Impl; }
        }

        /// <summary> Return the hw communication settings of node. Return null if node id does not exist. </summary>
        public static IHwCommunication GetHwCommunication(Guid stationId, Guid nodeId) {
            return Impl.GetHwCommunication(stationId, nodeId);
        }

        public static SolsaVel.Station.IPurchasingList GetPurchasingList(Guid stationId) {
            return Impl.GetPurchasingList(stationId);
        }

        public static SolsaVel.Station.IStationTag GetIStationTag(Guid stationId) {
            return Impl.GetStationTag(stationId);
        }

        /// <summary>
        /// Updates the stored name and folder first, then notifies the output page of the new root
        /// folder.
        /// </summary>
        public static void SetNameAndDirectory(string name, string rootDirectory) {
            Impl.SetNameAndDirectory(name, rootDirectory);
            // The event carries the directory read back after the change, not the argument passed
            // in, so subscribers get whatever Impl actually stored.
            RaiseNotify_ChangeOutputMessageMonitorPath(RootDirectory);
        }

        public static void ResetNameAndDirectory() {
            Impl.ResetNameAndDirectory();
            // Subscribers are told about the reset too, so the output page never keeps pointing at
            // the previous project's folder.
            RaiseNotify_ChangeOutputMessageMonitorPath(RootDirectory);
        }

        /// <summary> 取得所有所有已使用的模組 </summary>
        /// <returns>模組型錄清單</returns>
        public static IReadOnlyList<ModuleBase> GetModuleBaseListWhenModuleIsInUsed() {
            return Impl.GetModuleBaseListWhenModuleIsInUsed();
        }

        public static IReadOnlyList<SolsaVel.Common.Interface.DescriptionFile.IDevice> GetUniqueListWhenModuleIsInUsed() {
            return Impl.GetUniqueListWhenModuleIsInUsed();
        }

        private static void RaiseNotify_ChangeOutputMessageMonitorPath(string path) {
            // Raising with no subscribers does nothing; the null-conditional call avoids a null
            // reference when nobody listens.
            Notify_ChangeOutputMessageMonitorPath?.Invoke(path);
        }
    }

    internal interface IProjectTree {
        /// <summary>
        ///  For PLC project buffer, it restore PLC user's project tree structure.
        ///  Ex: The gui will save data when PLC user add project tree node.
        ///      When PLC user open the project buffer,
        ///      Gui need to read the data from <see cref="ProjectTreeCustomNodeList"/> and show project tree node.
        /// </summary>
        BindingListEx<ProjectTreeCustomNodeBase> ProjectTreeCustomNodeList { get; }

        Func<DiagramControlManager> GetDiagramControlManager { get; set; }

        IExternalSoftwareHelper ExternalSoftwareHelper { get; set; }

        /// <summary> Redraw project tree. </summary>
        void RedrawProjectTree();
    }

    internal interface IUserProjectBus {
        Guid GetBusId(BuildingBlock buildingBlock);

        BusInfo GetBusInfo(Guid busId);
    }

    internal interface IUserProjectConnection {
        IEnumerable<BuildingBlock> GetConnectPortList(Guid busId);
    }

    internal interface IUserProjectIo {
        /// <summary>
        /// When onlyReadLegacyProject is set, only the legacy project is read; beforeReadMore is
        /// called with a message before further reading continues.
        /// </summary>
        MyResult<Guid> LoadFromIspSoftProjectFolder(
            string iniPath,
            bool onlyReadLegacyProject,
            Action<string> beforeReadMore);

        /// <summary>
        /// projectFileVersion reports the version read from the file, so the caller can react to
        /// older formats.
        /// </summary>
        MyResult<Guid> LoadHwc(string hwcPath, SolsaVel.Common.Interface.ProjectConverter.IspSoftIniInfo ispSoftIniInfo,
            out string projectFileVersion);

        /// <summary>
        /// When askSaveDirectory is true the user may pick a folder; beforeSavingStart runs before
        /// any writing begins.
        /// </summary>
        MyResult<bool> SaveToFile(bool askSaveDirectory, Action beforeSavingStart);
    }

    internal interface IUserProjectNode {
        NodeOperator GetNodeOperator(Guid nodeId);
        NodeOperatorAS GetNodeOperatorAS(Guid nodeId);
        NodeOperatorAH GetNodeOperatorAH(Guid nodeId);
        NodeOperatorIFD GetNodeOperatorIFD(Guid nodeId);

        /// <summary>
        /// Get dedicated station folder for node, AH Ex: [Path of ih project folder]/StationDedicated_AH/Node_(guid)
        /// </summary>
        string GetDedicatedStationDirectoryForNode(Guid nodeId, out string nameOfDedicatedProject);

        /// <summary>
        /// Get station id which the node belongs.
        /// </summary>
        Guid GetStationIdOfNode(Guid nodeId);

        Guid GetStationIdOfNetwork(Guid networkId);
    }

    internal interface IUserProjectState {
        bool CanChangeConnectionSetting { get; }
        bool HasProjectLoaded { get; }

        bool NeedToSaveProject();

        bool ProjectFileExists();
    }

    public interface IUserProjectStation {
        /// <summary>
        /// Passing default Guids means new ids are created; non-empty ids from a loaded file keep
        /// the station and master node identities unchanged.
        /// </summary>
        Guid AddStation(int deviceId, Guid stationIdFromFile = new Guid(), Guid masterNodeIdFromFile = new Guid());
        void RemoveStation(Guid stationId);

        List<Guid> GetAllStationId();

        string GetStationName(Guid stationId);

        Guid GetMasterNodeId(Guid stationId);

        /// <summary>
        /// Get station id which the node belongs.
        /// </summary>
        Guid GetStationIdOfNode(Guid nodeId);

        Guid GetStationIdOfNetwork(Guid networkId);

        List<Guid> GetAllMasterNodeId();

        void ClearAll();

        IStationNotify GetStationNotify(Guid stationId);

        IEnumerable<Guid> GetAllNetworkIdUnderStation(Guid stationId);
        IEnumerable<Guid> GetAllNodeIdUnderStation(Guid stationId);

        IEnumerable<Guid> GetAllNodeId();

        /// <summary>
        ///     <para>編譯 Hardware Configuration. 在編譯過程，如果遇到Exception，則此Function會回傳false.</para>
        ///     <para>【編譯流程】</para>
        ///     <para>1) 將 DataExchangeTable 寫回 Network, 確保編譯的DataExchangeTable 與 Network上的Description Id一致</para>
        ///     <para>2) 檢查 Node , 檢查項目依照下列</para>
        ///     <para>a)檢查 Communication </para>
        ///     <para>b)檢查 Communication </para>
        ///     <para>c)檢查 Node是否在連線狀態.  </para>
        /// </summary>
        MyResult CompileHardwareConfiguration(Guid stationId);

        MyResult CompileDataExchangeTable(Guid stationId);

        /// <summary>
        /// 將此Station下的所有Module Command exec by Force ON/OFF 設定為NO.
        /// </summary>
        bool CleanAllModuleForceOnOffRestriction(Guid stationId);

        NetworkBase AddNetwork(Guid stationId, BuildingBlock buildingBlock, ProtocolType protocolType);

        NetworkBase GetNetwork(Guid networkId);

        bool HasAnyNetwork(Guid stationId, BuildingBlock block, ProtocolType protocolType);

        void RemoveNetwork(Guid stationId, Guid networkId);

        ObservableCollectionEx<StationBase> GetStationBases();

        bool ExistedForceDevice(Guid stationId);
    }
}
