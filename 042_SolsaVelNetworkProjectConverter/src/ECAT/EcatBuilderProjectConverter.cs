/*
 * Loads a packaged network project and exposes its node and module data as plain tuples keyed by
 * legacy node and module ids. Both public constructors take the project, either as a path or as
 * bytes. They strip a 32-byte header and extract the remaining archive into a temporary directory.
 * From there they read the network XML, the tag XML and one ini file per module, then delete the
 * directory. Every getter reads the state built during construction, so callers should check
 * IsConversionSuccess first. The Guid-to-legacy-id table starts empty and is filled only by
 * callers through SetNodeIdMappingTable.
 */
using SolsaVel.Network.ProjectConverter.ECAT.Struct;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolsaVel.Network.ProjectConverter.ECAT
{
    public class EcatBuilderProjectConverter
    {
        /// <summary>
        /// Set only by the path constructor; it stays null when the byte-array constructor is used.
        /// </summary>
        private readonly string _ecatFilePath;

        /// <summary>
        /// key: guid of device, value: master Node ID, module ID
        /// </summary>
        private readonly Dictionary<Guid, (int, int)> _nodeIdMappingTable;

        /// <summary>
        /// key: master Node ID, module ID, value: ini file's data content
        /// </summary>
        private readonly Dictionary<(int, int), SolsaVel.Common.Utility.IO.Ini> _nodeIdMappingIniDataTable;

        /// <summary>
        /// Stays null until LoadSaveFiles runs, and also when the network XML cannot be read;
        /// IsConversionSuccess tests exactly this field.
        /// </summary>
        private Struct.Network _legacyNetworkStruct;
        /// <summary>
        /// Tag entries grouped by station address; each tuple holds (Name, BitLen, DataType, Type
        /// as text, PdoIndex, EntryIndex, EntrySubIndex, (Symbol, Comment)).
        /// </summary>
        private Dictionary<uint, IEnumerable<(string, int, string, string, int, int, int, (string, string))>> _legacyIOMappingInfoStruct;

        public EcatBuilderProjectConverter(string ecatFilePath)
            : this()
        {
            // The path must be stored before Init, because Init reads the file through this field.
            _ecatFilePath = ecatFilePath;

            Init();
        }

        public EcatBuilderProjectConverter(byte[] ecatByteArray)
            : this()
        {
            Init(ecatByteArray);
        }

        /// <summary>
        /// Both public constructors chain here, so both dictionaries exist before Init starts
        /// filling the ini table.
        /// </summary>
        private EcatBuilderProjectConverter()
        {
            _nodeIdMappingTable = new Dictionary<Guid, (int, int)>();
            _nodeIdMappingIniDataTable = new Dictionary<(int, int), SolsaVel.Common.Utility.IO.Ini>();
        }

        /// <summary>
        /// 判斷是否載入正常
        /// </summary>
        public bool IsConversionSuccess
        {
            get { return _legacyNetworkStruct != null; }
        }

        /// <summary>
        /// The first mapping for a Guid wins, and a later call with the same Guid is ignored rather
        /// than overwriting it. Several Guids may still map to the same legacy pair.
        /// </summary>
        public void SetNodeIdMappingTable(Guid nodeId, int legacyNodeId, int legacyModuleId)
        {
            // ECAT 要下載時，才會有 Network.Id 可判斷是哪個 Node 要被下載。
            if (!_nodeIdMappingTable.Any(x => x.Key == nodeId))
            {
                _nodeIdMappingTable.Add(nodeId, (legacyNodeId, legacyModuleId));
            }
        }

        /// <summary>
        /// (VendorId, ProductCode, RevisionNo, NodeId, ModuleId) 
        /// VendorId(uint32), ProductCode(uint32), RevisionNo(uint32), NodeId(int32), ModuleId(int32)
        /// </summary>
        /// <returns></returns>
        public IList<(uint, uint, uint, int, int)> GetSlavesNodeEsiInfoList()
        {
            var result = new List<(uint, uint, uint, int, int)>();

            // Index 0 is treated as the master and skipped. Each slave node adds its CPU module
            // with module id -1, then one entry per further module with that module's own id. For
            // example, slave node 3 with modules 5 and 6 yields rows ending (3,-1), (3,5) and
            // (3,6).
            for (int i = 1; i < _legacyNetworkStruct.Nodes.Count; i++)
            {
                var moduleEcat = (_legacyNetworkStruct.Nodes[i].CpuModule.ModuleBase as ModuleECAT);
                result.Add((moduleEcat.Vendor.Id, moduleEcat.Device.ProductCode, moduleEcat.Device.RevisionNo, _legacyNetworkStruct.Nodes[i].Id, -1));

                var moduleList = _legacyNetworkStruct.Nodes[i].GetAllModuleList(false);
                foreach (var modInfo in moduleList)
                {
                    var modEcat = (modInfo.ModuleBase as ModuleECAT);
                    result.Add((modEcat.Vendor.Id, modEcat.Device.ProductCode, modEcat.Device.RevisionNo, _legacyNetworkStruct.Nodes[i].Id, modInfo.Id));
                }
            }

            return result;
        }

        public Guid GetGuidNodeId(int legacyNodeId, int legacyModuleId)
        {
            // When several Guids map to the same pair, the first one met in dictionary enumeration
            // order is returned; Guid.Empty means no Guid maps to the pair.
            if (_nodeIdMappingTable.Any(x => x.Value.Item1 == legacyNodeId && x.Value.Item2 == legacyModuleId))
            {
                return _nodeIdMappingTable.FirstOrDefault(x => x.Value.Item1 == legacyNodeId && x.Value.Item2 == legacyModuleId).Key;
            }

            return Guid.Empty;
        }

        public SolsaVel.Common.Utility.IO.Ini GetNodeIniData(int legacyNodeId, int legacyModuleId)
        {
            // Returns null both for an unknown node id and for a module whose ini file did not
            // load. FirstOrDefault on the dictionary then yields a default pair whose Value is
            // null.
            if (_legacyNetworkStruct.Nodes.FirstOrDefault(x => x.Id == legacyNodeId) != null)
            {
                var temp = _nodeIdMappingIniDataTable.FirstOrDefault(x => x.Key.Item1 == legacyNodeId && x.Key.Item2 == legacyModuleId);
                if (temp.Value != null)
                {
                    return temp.Value;
                }
            }
            return null;
        }

        public (int, int) GetLegacyNodeId(Guid nodeId)
        {
            // A Guid that was never registered through SetNodeIdMappingTable gives (-1, -1).
            if (_nodeIdMappingTable.Any(x => x.Key == nodeId))
            {
                return _nodeIdMappingTable.FirstOrDefault(x => x.Key == nodeId).Value;
            }

            return (-1, -1);
        }

        /// <summary>
        /// (nodeId, moduleId, comment) int, int, string
        /// </summary>
        /// <returns></returns>
        public IList<(int, int, string)> GetNodeCommentList()
        {
            var result = new List<(int, int, string)>();

            // Unlike the slave lists, this includes the master at index 0 and reports only each
            // node's CPU module, not its further modules.
            foreach (NodeInfo nodeInfo in _legacyNetworkStruct.Nodes)
            {
                result.Add((nodeInfo.Id, nodeInfo.CpuModule.Id, nodeInfo.Remark));
            }

            return result;
        }

        /// <summary>
        /// (nodeId, moduleId, stationAddress)
        /// int, int, uint32
        /// </summary>
        /// <returns></returns>
        public IList<(int, int, uint)> GetSlaveNodeStationAddressList()
        {
            var result = new List<(int, int, uint)>();

            // Same walk as GetSlavesNodeEsiInfoList, but here the CPU module is reported with its
            // real module id instead of -1.
            for (int nodeIdx = 1; nodeIdx < _legacyNetworkStruct.Nodes.Count; nodeIdx++)
            {
                var moduleEcat = (_legacyNetworkStruct.Nodes[nodeIdx].CpuModule.ModuleBase as ModuleECAT);
                result.Add((_legacyNetworkStruct.Nodes[nodeIdx].Id, _legacyNetworkStruct.Nodes[nodeIdx].CpuModule.Id, moduleEcat.StationAddress.Value));

                var moduleList = _legacyNetworkStruct.Nodes[nodeIdx].GetAllModuleList(false);
                foreach (var modInfo in moduleList)
                {
                    var modEcat = (modInfo.ModuleBase as ModuleECAT);
                    result.Add((_legacyNetworkStruct.Nodes[nodeIdx].Id, modInfo.Id, modEcat.StationAddress.Value));
                }
            }

            return result;
        }

        /// <summary>
        /// (nodeId, moduleId, VID, PC, RN)
        /// int, int, bool, bool, int
        /// </summary>
        /// <returns></returns>
        public IList<(int, int, bool, bool, int)> GetSlaveNodeStartupCheckingList()
        {
            var result = new List<(int, int, bool, bool, int)>();

            for (int nodeIdx = 1; nodeIdx < _legacyNetworkStruct.Nodes.Count; nodeIdx++)
            {
                var moduleEcat = (_legacyNetworkStruct.Nodes[nodeIdx].CpuModule.ModuleBase as ModuleECAT);
                // The revision check value is cast to int to fit the tuple; the vendor and product
                // checks stay bool.
                result.Add((_legacyNetworkStruct.Nodes[nodeIdx].Id, _legacyNetworkStruct.Nodes[nodeIdx].CpuModule.Id, moduleEcat.StartupChecking.CheckVendorId, moduleEcat.StartupChecking.CheckProductCode, (int)moduleEcat.StartupChecking.CheckRevisionNo));

                var moduleList = _legacyNetworkStruct.Nodes[nodeIdx].GetAllModuleList(false);
                foreach (var modInfo in moduleList)
                {
                    var modEcat = (modInfo.ModuleBase as ModuleECAT);
                    result.Add((_legacyNetworkStruct.Nodes[nodeIdx].Id, modInfo.Id, modEcat.StartupChecking.CheckVendorId, modEcat.StartupChecking.CheckProductCode, (int)modEcat.StartupChecking.CheckRevisionNo));
                }
            }

            return result;
        }

        public IList<(uint, uint)> GetRtuModuleList(int legacyNodeId, int legacyModuleId)
        {
            var result = new List<(uint, uint)>();
            // An unknown node id skips both branches and yields an empty list.
            var nodeInfo = _legacyNetworkStruct.Nodes.FirstOrDefault(x => x.Id == legacyNodeId);

            if (nodeInfo != null)
            {
                // A module id equal to the CPU module's id selects the CPU module's slots; any
                // other id is looked up among the node's further modules.
                if (nodeInfo.CpuModule.Id == legacyModuleId)
                {
                    var slots = (nodeInfo.CpuModule.ModuleBase as ModuleECAT).Slots;

                    foreach (var slot in slots.SlotList)
                    {
                        // Empty slots are left out, so the result holds one (SlotIndex,
                        // ModuleIdent) pair per occupied slot.
                        if (!slot.Empty)
                        {
                            result.Add((slot.SlotIndex, slot.ModuleIdent.Value));
                        }
                    }
                }
                else
                {
                    var slots = (nodeInfo.GetAllModuleList(false).FirstOrDefault(x => x.Id == legacyModuleId).ModuleBase as ModuleECAT).Slots;

                    foreach (var slot in slots.SlotList)
                    {
                        if (!slot.Empty)
                        {
                            result.Add((slot.SlotIndex, slot.ModuleIdent.Value));
                        }
                    }
                }
            }

            return result;
        }

        public IList<(int, int, int, int, int)> GetNodeConnectionRelationShipList()
        {
            var result = new List<(int, int, int, int, int)>();

            foreach (NodeInfo nodeInfo in _legacyNetworkStruct.Nodes)
            {
                var nodeModuleEcat = (nodeInfo.CpuModule.ModuleBase as ModuleECAT);
                // A CPU module without PreviousInfo adds no row, while every further module adds
                // one. Each row is (previous node id, previous module id, node id, module id,
                // port).
                if (nodeModuleEcat.PreviousInfo != null)
                {
                    result.Add((nodeModuleEcat.PreviousInfo.NodeId, nodeModuleEcat.PreviousInfo.ModuleId, nodeInfo.Id, nodeInfo.CpuModule.Id, (int)nodeModuleEcat.PreviousInfo.Port));
                }

                var moduleList = nodeInfo.GetAllModuleList(false);
                foreach (var modInfo in moduleList)
                {
                    var modEcat = (modInfo.ModuleBase as ModuleECAT);

                    result.Add((modEcat.PreviousInfo.NodeId, modEcat.PreviousInfo.ModuleId, nodeInfo.Id, modInfo.Id, (int)modEcat.PreviousInfo.Port));
                }
            }

            return result;
        }

        public uint GetMasterNodeCycleTime()
        {
            // Reads the value from the master at index 0, the same node the slave lists skip.
            return (_legacyNetworkStruct.Nodes[0].NodeBase as NodeECAT).CycleTimeUs;
        }

        /// <summary>
        /// 下載前是否停止所有裝置
        /// </summary>
        /// <returns></returns>
        public bool GetFlagIsDisableAllDeviceWhileDownloading()
        {
            return _legacyNetworkStruct.IsDisableAllStation;
        }

        public IEnumerable<(string, int, string, string, int, int, int, (string, string))> GetIoMappingByStationAddress(uint stationAddress)
        {
            // An address with no tag entries gives null, not an empty sequence.
            if (!_legacyIOMappingInfoStruct.TryGetValue(stationAddress, out var result))
            {
                return null;
            }

            return result;
        }

        private void Init()
        {
            byte[] projectData = File.ReadAllBytes(_ecatFilePath);
            Init(projectData);
        }

        private void Init(byte[] projectData)
        {
            // Drops a fixed 32-byte header and treats the rest as the archive; the input must be
            // at least 32 bytes long.
            byte[] realData = new byte[projectData.Length - 32];
            Array.Copy(projectData, 32, realData, 0, projectData.Length - 32);

            // 創建一個唯一的對象作為個案的存放檔案的目錄路徑
            var tmpDirPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // A random subdirectory keeps separate loads from sharing extracted files.
            Directory.CreateDirectory(tmpDirPath);

            // 壓縮檔存放路徑
            var tmpZipPath = Path.Combine(tmpDirPath, Path.GetRandomFileName());
            // The archive file is written inside the directory it is extracted into, so the later
            // recursive delete removes both.
            File.WriteAllBytes(tmpZipPath, realData);

            // 解壓縮成功的話，繼續進行對專案檔的判斷和解析
            if (Compression.Decompress7z(tmpZipPath, tmpDirPath))
            {
                // If extraction reports failure, nothing is loaded and IsConversionSuccess stays
                // false.
                try
                {
                    LoadSaveFiles(tmpDirPath);
                }
                finally
                {
                    // An IOException during deletion is swallowed. This lets an exception from
                    // LoadSaveFiles propagate unchanged, and a cleanup problem does not fail a
                    // load that succeeded.
                    try
                    {
                        if (Directory.Exists(tmpDirPath))
                        {
                            Directory.Delete(tmpDirPath, true);
                        }
                    }
                    catch (IOException)
                    { }
                }
            }
        }

        private void LoadSaveFiles(string dirPath)
        {
            // ecat.nwk， EcatBuilder's NetworkIo(.nwk xml) file, DeviceParam
            var ecatFilePath = Path.Combine(dirPath, "ecat.nwk");
            // The network must be loaded first, because the ini loop below walks its node list.
            _legacyNetworkStruct = EcatXmlReader.LoadNetwork(ecatFilePath);

            var tagFilePath = Path.Combine(dirPath, "ecat.tag");
            var outputTag = EcatXmlReader.LoadTag(tagFilePath);

            // The inner Select is deferred, so each station's tuple sequence is rebuilt from its
            // group every time a caller enumerates it.
            _legacyIOMappingInfoStruct = outputTag.Select(x => x.Value)
                .GroupBy(x => x.StationAddress)
                .ToDictionary(x => x.Key, x => x.Select(x =>
                {
                    return (x.Name, x.BitLen, x.DataType, x.Type.ToString(), x.PdoIndex, x.EntryIndex, x.EntrySubIndex, (x.Symbol, x.Comment));
                }));

            foreach (NodeInfo nodeInfo in _legacyNetworkStruct.Nodes)
            {
                // Each ini file is named after its module's CreateTime, and files that fail to
                // load are not registered. Add throws if two modules produce the same (node id,
                // module id) key.
                var ini = new SolsaVel.Common.Utility.IO.Ini(Path.Combine(dirPath, $"{nodeInfo.CpuModule.CreateTime}.ini"));

                if (ini.IsFileLoaded)
                {
                    _nodeIdMappingIniDataTable.Add((nodeInfo.Id, nodeInfo.CpuModule.Id), ini);
                }

                var list = nodeInfo.GetAllModuleList(false);
                foreach (var modInfo in list)
                {
                    ini = new SolsaVel.Common.Utility.IO.Ini(Path.Combine(dirPath, $"{modInfo.CreateTime}.ini"));
                    if (ini.IsFileLoaded)
                    {
                        _nodeIdMappingIniDataTable.Add((nodeInfo.Id, modInfo.Id), ini);
                    }
                }
            }
        }
    }
}
