/*
 * Loads a legacy .eip network through EipXmlReader and exposes its nodes, buses, connections,
 * data-exchange packets and per-node parameter tables, so a converter can build a project that
 * identifies nodes and buses by Guid. The constructor loads the network, then decodes the master
 * CPU's packets from a .dmp file and reads .para1 tables, all found in folders named after each
 * module's CreateTime beside the .eip file. Callers register Guid-to-legacy-id pairs with the two
 * Set methods before the Guid-based lookups can resolve anything. Most queries assume the load
 * succeeded, which IsConversionSuccess reports.
 */
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Communication.AsSeries;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Define.Protocol.Communication;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace SolsaVel.Network.ProjectConverter.EIP
{
    public class EipBuilderProjectConverter
    {
        #region Member variable

        /// <summary>
        /// Filled once by the constructor; an empty list, not null, when the network, the master
        /// node or a readable .dmp file is absent.
        /// </summary>
        public List<DataExFwPacketAS> DataExFwPacketList;

        private readonly string _eipFilePath;
        private readonly Network _legacyNetworkStruct;
        /// <summary>
        /// New Guid node ids mapped to legacy int ids, filled only by SetNodeIdMappingTable; the
        /// first pair registered for a Guid is kept.
        /// </summary>
        private readonly Dictionary<Guid, int> _nodeIdMappingTable;
        private readonly Dictionary<Guid, int> _networkBusIdMappingTable;
        /// <summary>
        /// Cache filled by GetAllAsRtuDirPath and kept across calls, so entries added earlier are
        /// never replaced.
        /// </summary>
        private readonly Dictionary<Guid, string> _asRtuDirPathTable;
        /// <summary>
        /// Keyed by legacy int node id, holding the tables read from each node's .para1 file.
        /// </summary>
        private readonly Dictionary<int, Dictionary<uint, EdsParaItem>> _para1MappingTable;

        #endregion Member variable

        public EipBuilderProjectConverter(string eipFilePath)
        {
            _nodeIdMappingTable = new Dictionary<Guid, int>();
            _networkBusIdMappingTable = new Dictionary<Guid, int>();
            _eipFilePath = eipFilePath;
            // The load result may be null, which IsConversionSuccess reports;
            // GetDataExFwPacketList and LoadAllPara1 read this field and the path set just above,
            // so both must run after this line.
            _legacyNetworkStruct = EipXmlReader.LoadNetwork(eipFilePath);
            DataExFwPacketList = GetDataExFwPacketList();
            _asRtuDirPathTable = new Dictionary<Guid, string>();
            // LoadAllPara1 returns an empty table when the network failed to load.
            _para1MappingTable = LoadAllPara1();
        }

        #region Interface

        /// <summary>
        /// Empty when the .eip file is missing, which makes the paths combined from it relative to
        /// the current directory.
        /// </summary>
        public string EipFileFolderPath
        {
            get
            {
                if (File.Exists(_eipFilePath))
                {
                    return Directory.GetParent(_eipFilePath).FullName;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public bool IsConversionSuccess => _legacyNetworkStruct != null;

        /// <summary>
        /// Treats the first node whose IsDrag is false as the master and returns the five parts
        /// parsed from its descriptor file name plus its legacy id; throws ArgumentNullException
        /// when the network did not load or no such node exists.
        /// </summary>
        public (ushort, ushort, ushort, byte, byte, int) GetMasterNodeEdsUniqueId()
        {
            if (_legacyNetworkStruct != null)
            {
                var node = _legacyNetworkStruct.Nodes.FirstOrDefault(x => !x.IsDrag);
                if (node == null)
                {
                    throw new ArgumentNullException("Master Node is unknown device");
                }

                var edsUniqueId = Path.GetFileNameWithoutExtension(node.CpuModule.DescFilePath);
                var uId = EdsUniqueIdConvert(edsUniqueId);

                return (uId.Item1, uId.Item2, uId.Item3, uId.Item4, uId.Item5, node.Id);
            }

            throw new ArgumentNullException("Convert .eip file failed!");
        }

        /// <summary>
        /// Sets the node identifier mapping table. Attention: In new project file, the type of node id is Guid instead of Int.
        /// </summary>
        /// <param name="nodeId">The node guid.</param>
        /// <param name="legacyNodeId">The legacy node identifier.</param>
        public void SetNodeIdMappingTable(Guid nodeId, int legacyNodeId)
        {
            // A Guid already present is ignored rather than overwritten, so repeated calls cannot
            // throw on a duplicate key.
            if (!_nodeIdMappingTable.Any(x => x.Key == nodeId))
            {
                _nodeIdMappingTable.Add(nodeId, legacyNodeId);
            }
        }

        /// <summary>
        /// Sets the network bus identifier mapping table. Attention: In new project file, the type of network bus id is Guid instead of Int.
        /// </summary>
        /// <param name="networkBusId">The network bus identifier.</param>
        /// <param name="legacyNetworkBusId">The legacy network bus identifier.</param>
        public void SetNetworkBusIdMappingTable(Guid networkBusId, int legacyNetworkBusId)
        {
            if (!_networkBusIdMappingTable.Any(x => x.Key == networkBusId))
            {
                _networkBusIdMappingTable.Add(networkBusId, legacyNetworkBusId);
            }
        }

        /// <summary>
        /// Reverse lookup by value: if several Guids share one legacy id, the first enumerated
        /// wins; Guid.Empty means none is registered.
        /// </summary>
        public Guid GetGuidNetworkBusId(int legacyNetworkBusId)
        {
            if (_networkBusIdMappingTable.Any(x => x.Value == legacyNetworkBusId))
            {
                return _networkBusIdMappingTable.FirstOrDefault(x => x.Value == legacyNetworkBusId).Key;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Same reverse lookup as GetGuidNodeId's bus counterpart, returning Guid.Empty for an
        /// unregistered legacy node id.
        /// </summary>
        public Guid GetGuidNodeId(int nodeId)
        {
            if (_nodeIdMappingTable.Any(x => x.Value == nodeId))
            {
                return _nodeIdMappingTable.FirstOrDefault(x => x.Value == nodeId).Key;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// An unregistered Guid yields a default pair whose Value is 0, so the node lookup then
        /// matches a legacy node with id 0 if one exists. Each port's list position becomes its
        /// PortID.
        /// </summary>
        public (/* Remark */ string Node_Comment, /* Device Name */ string Device_Name, IList<(int PortID, uint IPAddr)> CIP_Output_1) GetNodeBasicInfo(Guid nodeId)
        {
            var legacyNodeKeyPair = _nodeIdMappingTable.FirstOrDefault(x => x.Key == nodeId);
            var node = _legacyNetworkStruct.Nodes.FirstOrDefault(x => x.Id == legacyNodeKeyPair.Value);

            List<(int, uint)> ipAddressList = new List<(int, uint)>();
            for (int i = 0; i < node.CpuModule.PortList.Count; i++)
            {
                ipAddressList.Add((i, node.CpuModule.PortList[i].IPAddr));
            }
            return (node.Remark, node.CpuModule.Name, ipAddressList);
        }

        /// <summary>
        /// One (Id, Name) pair per legacy bus line, in the network's order.
        /// </summary>
        public IList<(int, string)> GetNetworkBusList()
        {
            var result = new List<(int, string)>();
            foreach (var line in _legacyNetworkStruct.Lines)
            {
                result.Add((line.Id, line.Name));
            }
            return result;
        }

        /// <summary>
        /// Tuples are (LineId, NodeId, PortIdx, SlotIdx), one per legacy connection.
        /// </summary>
        public IList<(int, int, int, int)> GetNetworkConnectionList()
        {
            var result = new List<(int, int, int, int)>();
            foreach (var conn in _legacyNetworkStruct.Connections)
            {
                result.Add((conn.LineId, conn.NodeId, conn.PortIdx, conn.SlotIdx));
            }
            return result;
        }

        /// <summary>
        /// Slaves are the nodes with IsDrag set; an empty list is returned when there are none, and
        /// ArgumentNullException is thrown only when the network did not load.
        /// </summary>
        public IList<(ushort, ushort, ushort, byte, byte, int)> GetSlaveNodeEdsUniqueIdList()
        {
            List<(ushort, ushort, ushort, byte, byte, int)> result = new List<(ushort, ushort, ushort, byte, byte, int)>();

            if (_legacyNetworkStruct != null)
            {
                var nodeList = _legacyNetworkStruct.Nodes.Where(x => x.IsDrag);
                if (nodeList != null)
                {
                    foreach (var node in nodeList)
                    {
                        var edsUniqueId = Path.GetFileNameWithoutExtension(node.CpuModule.DescFilePath);
                        var uId = EdsUniqueIdConvert(edsUniqueId);

                        result.Add((uId.Item1, uId.Item2, uId.Item3, uId.Item4, uId.Item5, node.Id));
                    }

                    return result;
                }
            }

            throw new ArgumentNullException("Convert .eip file failed!");
        }

        public Dictionary<Guid, string> GetAllAsRtuDirPath()
        {
            foreach (var node in _legacyNetworkStruct.Nodes)
            {
                // Only the first 12 characters of the descriptor file name decide whether the node
                // is an As rtu; a shorter name throws ArgumentOutOfRangeException.
                var edsUniqueId = Path.GetFileNameWithoutExtension(node.CpuModule.DescFilePath).Substring(0, 12);
                if (MapEds.IsAsRtu(edsUniqueId))
                {
                    // Combine the directory folder of As rtu
                    var asRtuProjectDirPath = Path.Combine(EipFileFolderPath, node.CpuModule.CreateTime);

                    // Attention: In New project file, the type of node id is Guid instead of Int
                    var nodeGuid = GetGuidNodeId(node.Id);

                    // A node with no registered Guid maps to Guid.Empty, so only the first such
                    // node gets an entry under that key.
                    if (!_asRtuDirPathTable.Any(x => x.Key == nodeGuid))
                    {
                        _asRtuDirPathTable.Add(nodeGuid, asRtuProjectDirPath);
                    }
                }
            }

            return _asRtuDirPathTable;
        }

        /// <summary>
        /// Resolves in two steps, Guid to legacy id and legacy id to its .para1 table, returning
        /// null when either step finds nothing.
        /// </summary>
        public Dictionary<uint, EdsParaItem> GetPara1(Guid nodeId)
        {
            if (!_nodeIdMappingTable.Any(x => x.Key == nodeId))
            {
                return null;
            }

            var legacyNode = _nodeIdMappingTable.FirstOrDefault(x => x.Key == nodeId).Value;
            if (_para1MappingTable.Any(x => x.Key == legacyNode))
            {
                return _para1MappingTable.FirstOrDefault(x => x.Key == legacyNode).Value;
            }
            else
            {
                return null;
            }
        }

        #endregion Interface

        #region Private method

        /// <summary>
        /// Reads hex fields at characters 0-3, 4-7 and 8-11 as ushorts and 14-15 and 18-19 as
        /// bytes, skipping 12-13 and 16-17, so at least 20 characters are needed. Example:
        /// "000100020003000A000B" gives (1, 2, 3, 10, 11).
        /// </summary>
        private (ushort, ushort, ushort, byte, byte) EdsUniqueIdConvert(string edsUniqueId)
        {
            ushort temp1 = Convert.ToUInt16(edsUniqueId.Substring(0, 4), 16);
            ushort temp2 = Convert.ToUInt16(edsUniqueId.Substring(4, 4), 16);
            ushort temp3 = Convert.ToUInt16(edsUniqueId.Substring(8, 4), 16);
            byte temp4 = Convert.ToByte(edsUniqueId.Substring(14, 2), 16);
            byte temp5 = Convert.ToByte(edsUniqueId.Substring(18, 2), 16);
            return (temp1, temp2, temp3, temp4, temp5);
        }

        private List<DataExFwPacketAS> GetDataExFwPacketList()
        {
            if (_legacyNetworkStruct == null)
            {
                return new List<DataExFwPacketAS>();
            }

            var legacyCpu = _legacyNetworkStruct.Nodes.FirstOrDefault(x => !x.IsDrag);
            if (legacyCpu == null)
            {
                return new List<DataExFwPacketAS>();
            }

            // The master module's CreateTime names both the folder and the .dmp file prefix, e.g.
            // folder X holds X_P0.dmp, X_P1.dmp.
            var dmpFolderName = legacyCpu.CpuModule.CreateTime;
            // Ports are tried in order and the first existing .dmp file is the only one decoded;
            // later ports are not read.
            for (int i = 0; i < legacyCpu.CpuModule.PortList.Count; i++)
            {
                var dmpFilePath = Path.Combine(EipFileFolderPath, dmpFolderName,
                    $"{dmpFolderName}_P{i}.dmp");
                if (File.Exists(dmpFilePath))
                {
                    var dmpIni = new Ini(dmpFilePath);
                    // With MAP_DATACnt missing or 0 the buffer is empty, and
                    // ConvertDataBufferToStruct returns an empty list for it.
                    int mapDataCnt = dmpIni.ReadInteger("IO_CONN", "MAP_DATACnt", 0);

                    StringBuilder dataBuffer = new StringBuilder();
                    // The hex text is split across keys MAP_DATA_0 to MAP_DATA_{count-1},
                    // concatenated in that order before conversion to bytes.
                    for (int k = 0; k < mapDataCnt; k++)
                    {
                        var dataLine = dmpIni.ReadString("IO_CONN", $"MAP_DATA_{k}", string.Empty);
                        dataBuffer.Append(dataLine);
                    }

                    var buf = dataBuffer.ToString().ConvertHexStringToBytes();

                    return ConvertDataBufferToStruct(buf);
                }
            }

            return new List<DataExFwPacketAS>();
        }

        private List<DataExFwPacketAS> ConvertDataBufferToStruct(byte[] buf)
        {
            var result = new List<DataExFwPacketAS>();

            // The layout is chosen by length alone: a multiple of 546 bytes means the new layout,
            // of 510 the old. Example: 1092 bytes gives two new-layout structs, 1020 gives two old
            // ones. A length that is a multiple of both, such as 0, is read as new.
            var isNewVersion = (buf.Length % GetCpuEipDataExchangeTableLength(true).Item2 == 0);
            var isOldVersion = (buf.Length % GetCpuEipDataExchangeTableLength(false).Item2 == 0);

            if (!(isNewVersion || isOldVersion))
            {
                return result;
            }

            var (configDataLen, totalStructLen, _) =
                GetCpuEipDataExchangeTableLength(isNewVersion);

            // Division is exact because the length was checked as a multiple of the struct size.
            var structCount = buf.Length / totalStructLen;
            if (structCount == 0)
            {
                return result;
            }

            // Fields are read in fixed order, and each multi-byte value passes through
            // ReverseBytes after BinaryReader's little-endian read. The old layout totals 408
            // bytes through ConfigData, 494 through LabelName and 510 with the trailing check
            // value.
            using (var stream = new MemoryStream(buf))
            {
                using (var reader = new BinaryReader(stream))
                {
                    for (int i = 0; i < structCount; i++)
                    {
                        var tmp = new DataExFwPacketAS();
                        tmp.TableStatus = reader.ReadByte();
                        tmp.ConnectionTableIndex = reader.ReadByte();
                        tmp.VerifyCode = reader.ReadUInt32().ReverseBytes();
                        tmp.ConnectionTableLength = reader.ReadUInt16().ReverseBytes();
                        tmp.ConfigData = new byte[configDataLen];
                        reader.Read(tmp.ConfigData, 0, configDataLen);
                        tmp.Enable = reader.ReadUInt16().ReverseBytes();
                        tmp.HostIp = reader.ReadUInt32().ReverseBytes();
                        tmp.O2tInst = reader.ReadUInt16().ReverseBytes();
                        tmp.O2tSize = reader.ReadUInt16().ReverseBytes();
                        tmp.O2tRpiUsec = reader.ReadUInt32().ReverseBytes();
                        tmp.O2tRunIdle32Used = reader.ReadUInt16().ReverseBytes();
                        tmp.O2tPriority = reader.ReadUInt16().ReverseBytes();
                        tmp.O2tOwner = reader.ReadUInt16().ReverseBytes();
                        tmp.T2oInst = reader.ReadUInt16().ReverseBytes();
                        tmp.T2oSize = reader.ReadUInt16().ReverseBytes();
                        tmp.T2oRpiUsec = reader.ReadUInt32().ReverseBytes();
                        tmp.T2oRunIdle32Used = reader.ReadUInt16().ReverseBytes();
                        tmp.T2oCnxnType = reader.ReadUInt16().ReverseBytes();
                        tmp.T2oPriority = reader.ReadUInt16().ReverseBytes();
                        tmp.T2oOwner = reader.ReadUInt16().ReverseBytes();
                        tmp.Vendor = reader.ReadUInt16().ReverseBytes();
                        tmp.DeviceType = reader.ReadUInt16().ReverseBytes();
                        tmp.ProductCode = reader.ReadUInt16().ReverseBytes();
                        tmp.MajorVersion = reader.ReadUInt16().ReverseBytes();
                        tmp.MinorVersion = reader.ReadUInt16().ReverseBytes();
                        tmp.ConfigInst = reader.ReadUInt16().ReverseBytes();
                        tmp.ConfigSize = reader.ReadUInt16().ReverseBytes();
                        tmp.PortUsed = reader.ReadUInt16().ReverseBytes();
                        tmp.PortPort = reader.ReadUInt16().ReverseBytes();
                        tmp.PortAddress = reader.ReadUInt16().ReverseBytes();
                        tmp.RpiTimeout = reader.ReadUInt16().ReverseBytes();
                        tmp.TriggerMode = reader.ReadUInt16().ReverseBytes();
                        tmp.FaultState = reader.ReadUInt16().ReverseBytes();
                        tmp.O2tMasterDevice = reader.ReadUInt16().ReverseBytes();
                        tmp.O2tMasterInstOther = reader.ReadUInt16().ReverseBytes();
                        tmp.T2oMasterDevice = reader.ReadUInt16().ReverseBytes();
                        tmp.T2oMasterInstOther = reader.ReadUInt16().ReverseBytes();

                        var labelName = new byte[16];
                        reader.Read(labelName, 0, 16);
                        tmp.LabelName = Encoding.Default.GetString(labelName, 0, labelName.Length).Trim();

                        tmp.RtuIndex = reader.ReadUInt16().ReverseBytes();

                        // The new layout inserts ConnectionMode, ElectronicKey and a 40-byte
                        // TagName and shrinks Reserved from 10 to 4 bytes, adding 36 bytes: 510
                        // becomes 546.
                        if (isNewVersion)
                        {
                            tmp.ConnectionMode = reader.ReadByte();
                            tmp.ElectronicKey = reader.ReadByte();
                            tmp.TagName = new byte[40];
                            reader.Read(tmp.TagName, 0, 40);
                            tmp.TransportType = reader.ReadByte();
                            tmp.RtuOptimizeConnection = reader.ReadByte();
                            tmp.Reserved = new byte[4];
                            reader.Read(tmp.Reserved, 0, 4);
                        }
                        else
                        {
                            tmp.TransportType = reader.ReadByte();
                            tmp.RtuOptimizeConnection = reader.ReadByte();
                            tmp.Reserved = new byte[10];
                            reader.Read(tmp.Reserved, 0, 10);
                        }

                        // Read last in both layouts, so every struct ends exactly on its size
                        // boundary and the next one starts aligned.
                        tmp.ConnectionTablelCheck = reader.ReadUInt16().ReverseBytes();

                        result.Add(tmp);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns (config data length, full struct length, third value); only the first two are
        /// read by ConvertDataBufferToStruct, and the 400-byte config block is the same in both
        /// layouts.
        /// </summary>
        private (int, int, ushort) GetCpuEipDataExchangeTableLength(bool isNewVersion)
        {
            if (!isNewVersion)
            {
                return (400, 510, 502);
            }
            else
            {
                return (400, 546, 538);
            }
        }

        /// <summary>
        /// Each node's table comes from CreateTime/CreateTime.para1 under the .eip folder; nodes
        /// without that file, or whose load returns null, get no entry, and two nodes with the same
        /// legacy id make Dictionary.Add throw.
        /// </summary>
        private Dictionary<int, Dictionary<uint, EdsParaItem>> LoadAllPara1()
        {
            var result = new Dictionary<int, Dictionary<uint, EdsParaItem>>();
            if (_legacyNetworkStruct == null)
            {
                return result;
            }

            foreach (var node in _legacyNetworkStruct.Nodes)
            {
                var para1Folder = Path.Combine(EipFileFolderPath,
                node.CpuModule.CreateTime,
                node.CpuModule.CreateTime + ".para1");
                if (File.Exists(para1Folder))
                {
                    var para1Items = EipXmlReader.LoadPara1(para1Folder);
                    if (para1Items != null)
                    {
                        result.Add(node.Id, para1Items);
                    }
                }
            }

            return result;
        }

        #endregion Private method
    }
}
