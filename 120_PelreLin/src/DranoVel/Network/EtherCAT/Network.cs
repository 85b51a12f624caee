/*
 * Edits and exports the EtherCAT topology held by this network. Removing a device rebuilds port
 * links so that surviving downstream branches are reattached to the upstream node where port types
 * allow. Stack-based walks over output ports collect the devices below a port in port order, and
 * removal, reconnect-candidate listing and export all rely on them. Links are changed only after
 * the user confirms a Yes/No dialog, and each completed removal raises OnECatTagChanged. Export
 * members hand this network to EniGenerator for ENI files, compressed files or bytes, and write
 * tag.ini files from IO mappings, either through AppendECatTagData or by walking slaves in the
 * order read back from a generated ENI file.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using PelreLin.DranoVel.Network.EtherCAT.Eni;
using PelreLin.DranoVel.UIFramework;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.ProjectFile.V0008;
using P = SolsaVel.Language.Message_EtherCAT;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public partial class Network : NetworkBase
    {
        #region Methods

        /// <summary>
        /// Removes a device and rewires around it. With forReal false it only checks that the node
        /// exists and is not a sub-device. A declined confirmation also returns OK, so callers
        /// cannot tell a cancel from a success by the result.
        /// </summary>
        public MyResult RemoveSlave(Guid nodeId, bool forReal)
        {
            var beRemovedDeviceList = new List<NodeInfo_ECAT_DeviceBase>();
            var removeSlave = Slaves.FirstOrDefault(x => x.Id == nodeId);
            if (removeSlave == null)
            {
                return MyResult.Failure(string.Format(P.ErrorCannotFindNode, nodeId));
            }
            if (removeSlave is NodeInfo_ECAT_SubDevice)
            {
                return MyResult.Failure(P.ErrorCannotRemoveSubDevice);
            }


            // Dry run: the two lookups above are the whole validation, so nothing is changed and
            // no dialog is shown.
            if (!forReal)
            {
                return MyResult.OK();
            }
            //如果是非固定式主站，并且没有连接其他节点，
            //那必须连带所有的从属装置一塊删除
            if (removeSlave.Group != null && removeSlave.Group.IsGroupMaster && removeSlave.PortA.ConnectTo == null)
            {
                // A group master with no upstream link is handed whole to RemoveNonFixedGroup,
                // which returns before any dialog here.
                return RemoveNonFixedGroup(removeSlave.Group.GroupName);
            }

            // Asks with a Yes/No box whose default button is No. It is called only once the
            // removal set is fully computed, just before any link is changed.
            bool ConfirmRemove()
            {
                return MessageBoxEx.Show($@"{P.WillRemoveDevice}[{removeSlave.Information.Name}]", UIFrameworkManager.LanguageManager.GetString("DIA_MSGBOX_QUESTION_TITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
            }

            beRemovedDeviceList.Add(removeSlave);
            // No connected output port means a leaf, so only the upstream link to this device is
            // cleared. PortA.ConnectTo is dereferenced, so this path needs the device to have an
            // upstream link.
            if (!removeSlave.Ports.Any(x => x.ConnectTo != null && !x.Input))
            {
                if (!ConfirmRemove())
                {
                    return MyResult.OK();
                }
                // Clears the upstream node's output port that points at this device, so no
                // remaining node refers to a removed one.
                removeSlave.PortA.ConnectTo.Node.Ports.FirstOrDefault(portEtherCAT => portEtherCAT.ConnectTo != null && portEtherCAT.ConnectTo.Node == removeSlave).ConnectTo = null;
                Slaves.RemoveRange(beRemovedDeviceList);
                OnECatTagChanged();
                return MyResult.OK();
            }
            //删除連線的裝置
            var slaveDevice = removeSlave as NodeInfo_ECAT_Device;
            // Sub-devices leave together with their device. The cast assumes any device with
            // connected outputs is a NodeInfo_ECAT_Device.
            beRemovedDeviceList.AddRange(slaveDevice.SubDevices);

            var reconnectedPorts = new List<PortEtherCAT>();
            // Only outputs that lead outside the device and are linked form branches that might be
            // saved.
            reconnectedPorts.AddRange(slaveDevice.GetAllExternalOutputPorts().Where(x => x.ConnectTo != null));

            //沒有可以連線的Port
            if (!reconnectedPorts.Any())
            {
                if (!ConfirmRemove())
                {
                    return MyResult.OK();
                }
                removeSlave.PortA.ConnectTo.Node.Ports.FirstOrDefault(portEtherCAT => portEtherCAT.ConnectTo != null && portEtherCAT.ConnectTo.Node == removeSlave).ConnectTo = null;
                Slaves.RemoveRange(beRemovedDeviceList);
                OnECatTagChanged();
                return MyResult.OK();
            }

            // The node feeding this device's Port A; surviving branches are attached to its output
            // ports.
            var removeSlaveMaster = removeSlave.PortA.ConnectTo.Node;

            // Candidate upstream outputs are those that are free or that point at the device being
            // removed, since that link is about to be freed.
            var availablePreviousPorts = removeSlaveMaster.Ports.Where(port => !port.Input && (port.ConnectTo == null || port.ConnectTo.Node == removeSlave)).ToList();
            var canReconnectedPorts = new Dictionary<PortEtherCAT, PortEtherCAT>();
            foreach (var availablePreviousOutputPort in availablePreviousPorts)
            {
                // Greedy match: each candidate upstream port takes the first still-unpaired
                // downstream port whose PhysicsType includes its type. Example: the upstream node
                // has outputs B (linked here) and C (free), and the device has two linked outputs
                // X and Y of matching type; B pairs with X and C with Y, so both branches survive.
                var reconnectedPort = reconnectedPorts.FirstOrDefault(x => x.PhysicsType.Includes(availablePreviousOutputPort.PhysicsType) && !canReconnectedPorts.ContainsKey(x));
                if (reconnectedPort != null)
                {
                    canReconnectedPorts.Add(reconnectedPort, availablePreviousOutputPort);
                }
            }

            // Branches left without an upstream port are removed along with everything beneath
            // them. In the example, if C were linked elsewhere, only B would be available, and Y's
            // whole branch would be deleted.
            foreach (var port in reconnectedPorts.Except(canReconnectedPorts.Select(x => x.Key)))
            {
                beRemovedDeviceList.AddRange(GetAllSlaveConnectedToSpecificPort(port));
            }

            if (!ConfirmRemove())
            {
                return MyResult.OK();
            }
            // The link from the upstream node is cut first, so the removed device is not left
            // referenced; the freed port may then be reused as a reconnection target.
            removeSlaveMaster.Ports.FirstOrDefault(portEtherCAT => portEtherCAT.ConnectTo != null && portEtherCAT.ConnectTo.Node == removeSlave).ConnectTo = null;
            // Each pair is linked both ways: the upstream port points at the branch head's Port A,
            // and that Port A points back at the upstream node and port.
            foreach (var portPair in canReconnectedPorts)
            {
                var reconnectedPort = portPair.Key;
                var usedPort = portPair.Value;
                usedPort.ConnectTo = new ConnectTo(reconnectedPort.ConnectTo.Node, Port.A);
                reconnectedPort.ConnectTo.Node.PortA.ConnectTo = new ConnectTo(removeSlaveMaster, usedPort.Port);
            }
            Slaves.RemoveRange(beRemovedDeviceList);
            OnECatTagChanged();

            return MyResult.OK();
        }

        /// <summary>
        /// 刪除NodeId 之後的所有連線設備
        /// </summary>
        /// <param name="beRemoveNodeId"></param>
        /// <returns></returns>
        public MyResult RemoveAllAfterSlaves(Guid beRemoveNodeId)
        {
            var beRemovedDeviceList = new List<NodeInfo_ECAT_DeviceBase>();
            var removeSlave = Slaves.FirstOrDefault(x => x.Id == beRemoveNodeId);
            if (removeSlave == null)
            {
                return MyResult.Failure(string.Format(P.ErrorCannotFindNode, beRemoveNodeId));
            }
            if (removeSlave is NodeInfo_ECAT_SubDevice)
            {
                return MyResult.Failure(P.ErrorCannotRemoveSubDevice);
            }


            //如果是非固定式主站，并且没有连接其他节点，
            //那必须连带所有的从属装置一塊删除
            if (removeSlave.Group != null && removeSlave.Group.IsGroupMaster && removeSlave.PortA.ConnectTo == null)
            {
                return RemoveNonFixedGroup(removeSlave.Group.GroupName);
            }
            // Finds the upstream output port linked to this device. This needs PortA.ConnectTo to
            // be set; the disconnected group-master case has already returned above.
            var connectToPort = removeSlave.PortA.ConnectTo.Node.Ports.FirstOrDefault(r => r.ConnectTo != null && r.ConnectTo.Node == removeSlave);
            // The walk starts at the device itself, so the list holds it plus every node below it
            // in port order.
            var allAfterSlaves = GetAllSlaveConnectedToSpecificPort(connectToPort);
            beRemovedDeviceList.AddRange(allAfterSlaves);

            bool ConfirmRemoveAll()
            {
                // The prompt text is fixed here rather than taken from the language resources that
                // RemoveSlave uses.
                return MessageBoxEx.Show($@"确定要移除 [ {removeSlave.Information.Name} ] 及其所有后续节点 ", UIFrameworkManager.LanguageManager.GetString("DIA_MSGBOX_QUESTION_TITLE"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes;
            }

            if (!ConfirmRemoveAll())
            {
                return MyResult.OK();
            }

            // Only the single upstream link is cut; links among the removed nodes are left as they
            // are, since all of them leave Slaves.
            connectToPort.ConnectTo = null;
            Slaves.RemoveRange(beRemovedDeviceList);
            OnECatTagChanged();

            return MyResult.OK();

        }

        /// <summary>
        /// 依port位置由上到下顺序返回
        /// </summary>
        /// <param name="portEtherCAT"></param>
        /// <param name="count">
        /// 取得的数量, 如果为0代表全部
        /// </param>
        /// <returns></returns>
        public List<NodeInfo_ECAT_DeviceBase> GetAllSlaveConnectedToSpecificPort(PortEtherCAT portEtherCAT, uint count = 0)
        {
            var output = new List<NodeInfo_ECAT_DeviceBase>();
            if (portEtherCAT.ConnectTo == null)
            {
                return output;
            }

            // Depth-first walk with an explicit stack and no visited set, so it relies on the
            // links below the port forming a tree.
            var stack = new Stack<NodeInfo_ECAT_DeviceBase>();
            stack.Push(portEtherCAT.ConnectTo.Node as NodeInfo_ECAT_DeviceBase);
            var do_count = 0;
            while (stack.Count > 0)
            {
                // Example: start node S with outputs B to X and C to Y, and X with one output to
                // Z. Y and then X are pushed, so the result is S, X, Z, Y.
                var nodeInfo = stack.Pop();
                output.Add(nodeInfo);

                // The limit is checked after adding, so count 0 means no limit, and count 2
                // returns the start node and its first child in walk order.
                do_count++;
                //取得數量到了 跳出
                if (count > 0 && do_count >= count)
                {
                    break;
                }

                //反向插入 確保取得順序和port由上到下一致
                foreach (var port in nodeInfo.Ports.Where(x => !x.Input && x.ConnectTo != null).Reverse())
                {
                    stack.Push(port.ConnectTo.Node as NodeInfo_ECAT_DeviceBase);
                }
            }
            return output;
        }

        /// <summary>
        /// 取得連接的所有從屬裝置直到主站
        /// </summary>
        /// <param name="portEtherCAT"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public List<NodeInfo_ECAT_DeviceBase> GetAllSlaveConnectedToSpecificPortUntilGroupMaster(PortEtherCAT portEtherCAT, uint count = 0)
        {
            var output = new List<NodeInfo_ECAT_DeviceBase>();
            if (portEtherCAT.ConnectTo == null)
            {
                return output;
            }

            var firstChildDevice = portEtherCAT.ConnectTo.Node as NodeInfo_ECAT_DeviceBase;
            // A group master as the first node yields an empty list.
            if (firstChildDevice.Group != null)
            {
                if (firstChildDevice.Group.IsGroupMaster)
                    return output;
            }

            var stack = new Stack<NodeInfo_ECAT_DeviceBase>();

            stack.Push(firstChildDevice);
            var do_count = 0;
            while (stack.Count > 0)
            {
                var nodeInfo = stack.Pop();
                output.Add(nodeInfo);

                do_count++;
                //取得數量到了 跳出
                if (count > 0 && do_count >= count)
                {
                    break;
                }

                //反向插入 確保取得順序和port由上到下一致
                foreach (var port in nodeInfo.Ports.Where(x => !x.Input && x.ConnectTo != null).Reverse())
                {
                    var tmpChildDevices = port.ConnectTo.Node as NodeInfo_ECAT_DeviceBase;
                    // Group masters are never pushed, so neither they nor anything below them is
                    // collected; the walk stops at each group boundary.
                    if (tmpChildDevices.Group != null && tmpChildDevices.Group.IsGroupMaster)
                    {
                        continue;
                    }

                    stack.Push(tmpChildDevices);
                }
            }

            return output;
        }

        /// <summary>
        /// 依port位置由上到下顺序返回
        /// </summary>
        /// <param name="portEtherCAT"></param>
        /// <param name="excludeSlave"></param>
        /// <returns></returns>
        public List<NodeInfo_ECAT_DeviceBase> GetAllSlaveConnectedToSpecificPortBeforeSlave(PortEtherCAT portEtherCAT, NodeInfo_ECAT_DeviceBase excludeSlave)
        {
            var output = new List<NodeInfo_ECAT_DeviceBase>();
            // If the port leads straight to excludeSlave, the result is empty.
            if (portEtherCAT.ConnectTo == null || portEtherCAT.ConnectTo.Node == excludeSlave)
            {
                return output;
            }

            var stack = new Stack<NodeInfo_ECAT_DeviceBase>();
            stack.Push(portEtherCAT.ConnectTo.Node as NodeInfo_ECAT_DeviceBase);
            // excludeSlave is filtered out before it is pushed, so its whole subtree is left out,
            // not just the node itself. This walk has no count limit.
            while (stack.Count > 0)
            {
                var nodeInfo = stack.Pop();
                output.Add(nodeInfo);

                //反向插入 確保取得順序和port由上到下一致
                foreach (var port in nodeInfo.Ports.Where(x => !x.Input && x.ConnectTo != null && x.ConnectTo.Node != excludeSlave).Reverse())
                {
                    stack.Push(port.ConnectTo.Node as NodeInfo_ECAT_DeviceBase);
                }
            }
            output.Remove(excludeSlave);
            return output;
        }
        public List<ModuleBase> GetAllModuleBases()
        {
            var output = new List<ModuleBase>();
            // Gives one entry per device node, in Nodes order; other node types in Nodes are
            // skipped.
            foreach (var item in Nodes.OfType<NodeInfo_ECAT_DeviceBase>())
            {
                output.Add(item.GetModuleBase);
            }

            return output;
        }

        /// <summary>
        /// Delegates to EniGenerator with the network's LayoutWithProtocolHeaders setting; virtual
        /// so derived networks can change the export.
        /// </summary>
        public virtual MyResult OutputEniToFile(string outputPath)
        {
            return EniGenerator.OutputEniFile(this, outputPath, LayoutWithProtocolHeaders,true, true);
        }

        public virtual MyResult OutputEniToFileDll(string outputPath, bool usingNewMethod = true)
        {
            return EniGenerator.OutputEniFileDll(this, outputPath, LayoutWithProtocolHeaders, true, usingNewMethod);
        }

        /// <summary>
        /// Unlike the other exporters, here the caller chooses the protocol-header layout and
        /// whether slaves are included; EniGenerator fills the size and checksum out values.
        /// </summary>
        public MyResult OutputEniCompressedFileWithAHEniHeader(string targetFileName, bool layoutEWithProtocolHeaders,
            bool includeSlaves, out ulong eniLzmaFileSize, out ushort eniHeaderChecksum, out uint eniDataChecksum)
        {
            return EniGenerator.OutputEniCompressedFileWithAHEniHeader(this, targetFileName, layoutEWithProtocolHeaders,
                includeSlaves, out eniLzmaFileSize, out eniHeaderChecksum,out eniDataChecksum);
        }

        public MyResult OutputEniLzmaToFile(string outputPath)
        {
            return EniGenerator.OutputEniCompressedFile(this, outputPath, LayoutWithProtocolHeaders, true);
        }

        /// <summary>
        /// Returns the ENI content in memory instead of writing a file.
        /// </summary>
        public MyResult<byte[]> OutputEniByteArray()
        {
            return EniGenerator.OutputEniByteArray(this, LayoutWithProtocolHeaders, true, true);
        }

        /// <summary>
        /// Builds tag info keyed by tag id. With checkAddressRange false, a network with no
        /// symbol-named mapping returns an empty dictionary without calling AppendECatTagData. With
        /// it true, the append always runs so that addressMax can be checked.
        /// </summary>
        public MyResult<Dictionary<int, EcatTagInfo>> GenerateEcatTagInfosBySecName(bool checkAddressRange = false)
        {
            //取得需要组态的设备
            var enableIoMappingDevices = GetECatDataFlowForArVariable();

            var dict = new Dictionary<int, EcatTagInfo>();

            if (!checkAddressRange)
            {
                //沒有需要組態的設備直接返回
                if (!enableIoMappingDevices.Any(x => x.IoMapping.IoMappings.Any(y => !String.IsNullOrWhiteSpace(y.Symbol))))
                {
                    return MyResult<Dictionary<int, EcatTagInfo>>.OK(dict);
                }
            }
            //新增Ecat Tag内容
            MyResult AddECatTagToDictionary(NodeInfo_ECAT_DeviceBase slave, IoMappingInfo ioMapping, string address, int tagId)
            {
                return MyResult.OK();
            }
            var appendTagsResult =
                AppendECatTagData(enableIoMappingDevices, AddECatTagToDictionary, out var baseAddress, out var eCatTagCount, out var addressMax);

            // A FirmwareIomappingMax of 0 or less disables the limit. The range check comes before
            // the append-result check, so an over-limit address is reported even when the append
            // also failed.
            if (checkAddressRange &&
                FirmwareIomappingMax > 0 &&
                addressMax > FirmwareIomappingMax)
            {
                return MyResult<Dictionary<int, EcatTagInfo>>.Failure(
                    string.Format(UIFrameworkManager.LanguageManager.GetString("ECAT_ERR_IOMAPPING_ADDRESS_ALLOCATE_EXCEED_LIMIT"),
                    FirmwareIomappingMax, addressMax));
            }

            if (!appendTagsResult.Result)
            {
                return MyResult<Dictionary<int, EcatTagInfo>>.Failure(appendTagsResult.ErrorMessage);
            }

            // The returned dictionary is the one built by AppendECatTagData, not the local dict.
            return MyResult<Dictionary<int,EcatTagInfo>>.OK(appendTagsResult.ReturnValue);
        }


        /// <summary>
        /// 将Tag生成跟FX5驱动需求一样的tag.ini
        /// </summary>
        /// <param name="outputPath"></param>
        /// <returns></returns>
        public virtual MyResult OutputTagToFile(string outputPath)
        {
            //取得需要组态的设备
            var enableIoMappingDevices = GetECatDataFlowForArVariable();

            //输出Tag.Ini
            var iniUtility = new Ini(outputPath);

            // UnitNameAry lists each device as DeviceName[StationAddress], comma-separated, in the
            // order GetECatDataFlowForArVariable returns them, and is empty when there are none.
            string unitNames = String.Empty;
            if (enableIoMappingDevices.Any())
            {
                unitNames = string.Join(",",
                    enableIoMappingDevices.Select(x => $@"{x.Information.DeviceName}[{x.Information.StationAddress}]"));
            }

            //新增Ecat Tag内容
            MyResult AddECatTagTotagIni(NodeInfo_ECAT_DeviceBase slave, IoMappingInfo ioMapping, string address, int tagId)
            {
                return MyResult.OK();
            }

            var appendTagsResult =
                            AppendECatTagData(enableIoMappingDevices, AddECatTagTotagIni, out var baseAddress, out var eCatTagCount, out var addressMax);
            // On failure nothing is saved, since SaveToFile is only reached at the end.
            if (!appendTagsResult.Result)
            {
                return MyResult.Failure(appendTagsResult.ErrorMessage);
            }

            // Each tag becomes its own INI section named by its tag id.
            foreach (var item in appendTagsResult.ReturnValue)
            {
                var tagId = item.Key;
                var tag = item.Value;

                iniUtility.WriteString(tagId.ToString(), "UnitName", tag.UnitName);
                iniUtility.WriteString(tagId.ToString(), "NodeID", tag.NodeID.ToString());
                iniUtility.WriteString(tagId.ToString(), "Name", tag.Name);
                iniUtility.WriteString(tagId.ToString(), "Address", tag.Address);
                iniUtility.WriteString(tagId.ToString(), "DataType", tag.DataType);
                iniUtility.WriteString(tagId.ToString(), "Variable", tag.Variable);
                iniUtility.WriteString(tagId.ToString(), "Comment", tag.Comment);
            }
            iniUtility.WriteString("IOMappingInfo", "Edited", "1");
            iniUtility.WriteString("IOMappingInfo", "UnitNameAry", unitNames);
            // IOMappingCount is the number of tag sections written.
            iniUtility.WriteString("IOMappingInfo", "IOMappingCount", appendTagsResult.ReturnValue.Count().ToString());
            iniUtility.WriteInteger("IOMappingInfo", "MasterCycleTime", (int)MasterNode.SyncCycleTime);
            // Written with Encoding.Default, so the bytes of non-ASCII names depend on the
            // runtime's default encoding.
            iniUtility.SaveToFile(encoding: System.Text.Encoding.Default);

            return MyResult.OK();
        }

        /// <summary>
        /// 将Tag生成跟FX5驱动需求一样的tag.ini
        /// </summary>
        /// <param name="outputPath"></param>
        /// <returns></returns>
        public MyResult OutputTagToFile_ENI_BUILDER(string outputPath)
        {
            // Maps station address to device; if two devices share an address, the later one wins.
            Dictionary<uint, NodeInfo_ECAT_DeviceBase> Slavemap_DranoVel = new Dictionary<uint, NodeInfo_ECAT_DeviceBase>();
            foreach (NodeInfo_ECAT_DeviceBase item in Slaves)
            {
                Slavemap_DranoVel[item.Information.StationAddress] = item;
            }

            // A temporary ENI is generated only to learn the slave order it assigns.
            string outputPath_Slave = Path.Combine(Path.Combine(SolsaVel.Define.Project.ProjectInfo.PROJECT_DATA_PATH, "ECATTEMP"), "tmp_eni.xml");
            MyResult result = OutputEniToFileDll(outputPath_Slave);
            if (!result.Result)
                return result;
            List<SlaveInfo> slave_in_eni= new List<SlaveInfo>();
            if(!EniGenerator.GetSortedSlaves(outputPath_Slave, ref slave_in_eni))
                return MyResult.Failure(P.ErrorGetSlavesFailed); 

            List<NodeInfo_ECAT_DeviceBase> NodeInfo_ECAT_DevSorted = new List<NodeInfo_ECAT_DeviceBase> { };
            //一定要按eni里的子站顺序排序
            foreach (SlaveInfo item in slave_in_eni)
            {
                // The indexer throws if the ENI holds a physical address with no matching device
                // in Slaves.
                NodeInfo_ECAT_DeviceBase item_DranoVel = Slavemap_DranoVel[(uint)item.PhysAddr];
                NodeInfo_ECAT_DevSorted.Add(item_DranoVel);
            }

            int Count = 0;
            // Tag addresses start at AR33000 and advance in 16-bit words.
            int eCatTagAddress = 33000;

            //输出Tag.Ini
            Ini iniUtility = new Ini(outputPath);

            string unitNames = String.Empty;
            if (NodeInfo_ECAT_DevSorted.Any())
            {
                unitNames = string.Join(",",
                    NodeInfo_ECAT_DevSorted.Select(x => $@"{x.Information.Name}[{x.Information.StationAddress}]"));
            }

            foreach (NodeInfo_ECAT_DeviceBase SlaveItem in NodeInfo_ECAT_DevSorted)
            {
                foreach (IoMappingInfo ioMappingName in SlaveItem.IoMappingImpl.IoMappings)
                {
                    // BOOL and BIT mappings get a bit suffix of .0, so they address bit 0 of their
                    // word.
                    string address = @"AR" + eCatTagAddress.ToString();
                    if ((ioMappingName.DataType.ToString() == @"BOOL") || (ioMappingName.DataType.ToString() == @"BIT"))
                    { address = address + "." + (0).ToString(); }
                    // The size rounds BitLen up to whole 16-bit words: 1 bit and 16 bits take 1
                    // word, while 17 and 32 bits take 2. Example: a 1-bit BOOL at AR33000 becomes
                    // AR33000.0, and the next mapping starts at AR33001.
                    if (ioMappingName.BitLen % 16 == 0) { eCatTagAddress = eCatTagAddress + ioMappingName.BitLen / 16; }
                    else { eCatTagAddress = eCatTagAddress + ioMappingName.BitLen / 16 + 1; }

                    // The address advances for every mapping, but only mappings with a Symbol get
                    // a section. Section numbers from Count are therefore consecutive, while
                    // addresses may have gaps.
                    if (!String.IsNullOrWhiteSpace(ioMappingName.Symbol))
                    {
                        iniUtility.WriteString(Count.ToString(), "UnitName", ioMappingName.DeviceName + "[" + ioMappingName.StationAddress + "]".ToString());
                        iniUtility.WriteString(Count.ToString(), "NodeID", ioMappingName.StationAddress.ToString());
                        iniUtility.WriteString(Count.ToString(), "Name", ioMappingName.Name.ToString());
                        iniUtility.WriteString(Count.ToString(), "Address", address);
                        iniUtility.WriteString(Count.ToString(), "DataType", ioMappingName.DataType.ToString());
                        iniUtility.WriteString(Count.ToString(), "Variable", ioMappingName.Symbol.ToString());
                        iniUtility.WriteString(Count.ToString(), "Comment", ioMappingName.Comment.ToString());
                        Count++; 
                    }
                }
            }
            iniUtility.WriteString("IOMappingInfo", "Edited", "1");
            iniUtility.WriteString("IOMappingInfo", "UnitNameAry", unitNames);
            // Count equals the number of tag sections written.
            iniUtility.WriteString("IOMappingInfo", "IOMappingCount", Count.ToString());
            iniUtility.WriteInteger("IOMappingInfo", "MasterCycleTime", (int)MasterNode.SyncCycleTime);
            iniUtility.SaveToFile(encoding: System.Text.Encoding.Default);

            return MyResult.OK();
        }

        #region AvailableReconnectPortList

        /// <summary>
        /// 指定從屬裝置可以連接的節點
        /// </summary>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public IEnumerable<ConnectTo> GetAvailableReconnectPortList(Guid nodeId)
        {
            List<NodeInfo_ECAT_DeviceBase> allSlaves;

            // Iterator: nothing runs until enumeration, so the result reflects the topology at
            // that time.
            var fromDevice = Slaves.FirstOrDefault(x => x.Id == nodeId);
            // Only a NodeInfo_ECAT_Device whose Port A is an input can be moved; otherwise the
            // sequence is empty.
            if (!(fromDevice is NodeInfo_ECAT_Device))
                yield break;

            var fromPort = fromDevice.Ports.FirstOrDefault(x => x.Port == Port.A);
            if (fromPort == null)
                yield break;
            if (!fromPort.Input)
                yield break;

            // Candidates start with every node reachable from the master's Port B except the
            // device and its subtree, so the device cannot be attached beneath itself.
            allSlaves = GetAllSlaveConnectedToSpecificPortBeforeSlave(MasterNode.PortB, fromDevice);

            #region 非固定式主站
            //異動過的線路最終不應該再回到原始的線路上 除非起始(B Port)
            if (fromDevice.Group != null && fromDevice.Group.IsGroupMaster && fromPort.ConnectTo == null)
            {
                //沒有連線，可以隨便接
            }
            else
            {
                //找到B分支 從這 再加上 A Port NonFixedGroup Master
                var nonFixedGroupCollect = NonFixedHotConnectMasters;
                // Unless the device is a disconnected group master, each non-fixed hot-connect
                // master and the nodes under its outputs are added, again without the device's
                // subtree.
                foreach (var nonFixedGroup in nonFixedGroupCollect)
                {
                    allSlaves.Add(nonFixedGroup);
                    nonFixedGroup.Ports.Where(x => x != null && !x.Input).ForEach(
                        x =>
                        {
                            allSlaves.AddRange(
                                GetAllSlaveConnectedToSpecificPortBeforeSlave(x, fromDevice));
                        });
                }
            }
            #endregion

            //回到原來的位置
            if (MasterNode.PortB.ConnectTo == null)
            {
                // The master's Port B is offered first when it is free.
                yield return new ConnectTo(MasterNode, Port.B);
            }

            foreach (var slave in allSlaves)
            {
                foreach (var port in slave.Ports)
                {
                    // A port qualifies when it is an output, is free, and its PhysicsType includes
                    // that of the device's Port A; each such port is yielded as a ConnectTo
                    // target.
                    if (port.Input == false && port.PhysicsType.Includes(fromPort.PhysicsType) &&
                        port.ConnectTo == null)
                    {
                        yield return new ConnectTo(slave, port.Port);
                    }
                }
            }
        }

        #endregion


        #endregion
    }
}
