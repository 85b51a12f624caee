/*
 * Manages EtherNetIP data exchange rows, copy/cut/paste of nodes, and bus connections for a
 * network. The row methods resolve the scanner's and the adapter's module bases from their
 * building blocks and read limits and connections from the EDS data. They then pass the work to
 * the scanner's data exchange table for the bus. For rack-optimization rows, the result is patched
 * afterwards. Copy and cut selections live in CopyCutSourceElement and are set through
 * SetCopyNode; PasteNode checks them with CanPasteNode before acting. The connection methods add
 * to, remove from and rewrite the shared Connections list, and can drop a bus from Buses once it
 * has no connections left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using DataExchangeInfoRowTypeOptions = SolsaVel.ProjectFile.V0008.DataExchangeInfoRowTypeOptions;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Logger;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Language;





namespace SolsaVel.Network.EtherNetIP {


    public partial class Network : NetworkBusType {



        /// <summary>
        /// Clone data exchange info.
        /// </summary>
        /// <param name="busId">The bus id.</param>
        /// <param name="scannerBuildingBlock">The scanner's building block.</param>
        /// <param name="oldId">The old id to be cloned.</param>
        /// <returns>Returns the cloned id or Empty if failed.</returns>
        public Guid CloneDataExchangeInfo(Guid busId, BuildingBlock scannerBuildingBlock, Guid oldId)
        {
            // The scanner's module base supplies both the max IO connection limit from its EDS
            // capacity and the data exchange tables.
            ModuleBase moduleBase = GetModuleBaseByBuildingBlock(scannerBuildingBlock);
            int maxIOConnection = moduleBase.FieldBus.EtherNetIp.EdsInfo.Capacity.MaxIOConnections.Value;
            // Only the first table whose BusId matches is used, and the row to clone is looked up
            // inside it by Id.
            IDataExchangeTable oldDataExchangeTable = moduleBase.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList.FirstOrDefault(x => x.BusId.Equals(busId));
            IDataExchangeInfo oldDataExchangeInfo = oldDataExchangeTable.DataExchangeInfoList.FirstOrDefault(x => x.Id.Equals(oldId));
            // An unknown row id returns Guid.Empty without writing to the log, unlike a failed
            // clone below.
            if (oldDataExchangeInfo == null)
            {
                return Guid.Empty;
            }

            // The table does the cloning itself and receives the scanner's max IO connection count
            // as its limit.
            MyResult<IDataExchangeInfo> cloneResult = oldDataExchangeTable.CloneDataExchangeInfo(maxIOConnection, oldDataExchangeInfo);
            if (!cloneResult.Result)
            {
                // The table's error message is logged before the empty id is returned.
                Log.Write(Level.Error, cloneResult.ErrorMessage);
                return Guid.Empty;
            }
            return cloneResult.ReturnValue.Id;
        }



        /// <summary>
        /// Change data exchange info.
        /// </summary>
        /// <param name="busId">The bus id.</param>
        /// <param name="scannerBuildingBlock">The scanner's building block.</param>
        /// <param name="adapterBuildingBlock">The adapter's building block.</param>
        /// <param name="oldIndex">The old id.</param>
        /// <returns>Returns the changed add row's id or Empty if failed.</returns>
        public Guid ChangeDataExchangeInfo(
            Guid busId,
            BuildingBlock scannerBuildingBlock,
            BuildingBlock adapterBuildingBlock,
            Guid oldIndex)
        {
            ModuleBase scannerModuleBase = GetModuleBaseByBuildingBlock(scannerBuildingBlock);
            ModuleBase adapterModuleBase = GetModuleBaseByBuildingBlock(adapterBuildingBlock);
            // The limit here comes from EdsReader.GetMaxConnection on the scanner's EDS, whereas
            // CloneDataExchangeInfo reads Capacity.MaxIOConnections directly.
            int maxConnection = EdsReader.GetMaxConnection(scannerModuleBase.FieldBus.EtherNetIp.EdsInfo);
            List<IConnectionN> adapterConnectionNList = EdsReader.GetAllConnection(adapterModuleBase.FieldBus.EtherNetIp.EdsInfo, true);
            List<DataExchangeTag> tagList = this.GetTagList();
            // Adapters that offer only tag connections cannot be used while the project has no
            // tags. All() is true on an empty list, so an empty adapter list with no tags also
            // exits here; with tags present, it exits at the next check instead.
            if (adapterConnectionNList.All(x => EdsReader.IsTagConnection(x)) && !tagList.Any())
            {
                return Guid.Empty;
            }
            if (!adapterConnectionNList.Any())
            {
                return Guid.Empty;
            }
            // Builds the display name from the EDS product name and revision, e.g. ProdName "X"
            // with MajRev 1 and MinRev 2 gives "X (v1.2)".
            string adapterProdName = adapterModuleBase.FieldBus.EtherNetIp.EdsInfo.Device.ProdName + " (v" + adapterModuleBase.FieldBus.EtherNetIp.EdsInfo.Device.MajRev + "." + adapterModuleBase.FieldBus.EtherNetIp.EdsInfo.Device.MinRev + ")";
            string adapterUserDefineName = adapterModuleBase.FieldBus.EtherNetIp.UserDefineName;
            // The adapter port is matched by the building block's PortId, and its IpAddress
            // becomes the connection target address.
            PortEtherNetIp adapterPort = adapterModuleBase.FieldBus.EtherNetIp.PortList.FirstOrDefault(x => x.Id == adapterBuildingBlock.PortId);
            if (adapterPort == null)
            {
                return Guid.Empty;
            }
            IDataExchangeTable scannerDataExchangeTable = scannerModuleBase.FieldBus.EtherNetIp.DataExchangeBehavior.DataExchangeTableList.FirstOrDefault(x => x.BusId.Equals(busId));
            MyResult<IDataExchangeInfo> changeResult = null;
            // The adapter's first connection decides the branch. A first tag connection is used as
            // is when tags exist. Otherwise the first non-tag connection is taken, and the check
            // above guarantees one exists in that case. A first non-tag connection is used
            // directly.
            if (EdsReader.IsTagConnection(adapterConnectionNList.First()))
            {
                if (tagList.Any())
                {
                    // oldIndex is the Id of the existing row that the table rewrites for the new
                    // adapter.
                    changeResult = scannerDataExchangeTable.ChangeConnectionIpAddress(maxConnection,
                                                                   adapterBuildingBlock,
                                                                   adapterProdName,
                                                                   adapterUserDefineName,
                                                                   adapterPort.IpAddress,
                                                                   adapterModuleBase.FieldBus.EtherNetIp.EdsInfo,
                                                                   adapterConnectionNList.First(),
                                                                   oldIndex);
                    if (!changeResult.Result)
                    {
                        Log.Write(Level.Error, changeResult.ErrorMessage);
                        return Guid.Empty;
                    }
                }
                else
                {
                    // At least one non-tag connection is present here, because the earlier
                    // all-tag-and-no-tags case already returned.
                    changeResult = scannerDataExchangeTable.ChangeConnectionIpAddress(maxConnection,
                                                                   adapterBuildingBlock,
                                                                   adapterProdName,
                                                                   adapterUserDefineName,
                                                                   adapterPort.IpAddress,
                                                                   adapterModuleBase.FieldBus.EtherNetIp.EdsInfo,
                                                                   adapterConnectionNList.FirstOrDefault(x => !EdsReader.IsTagConnection(x)),
                                                                   oldIndex);
                    if (!changeResult.Result)
                    {
                        Log.Write(Level.Error, changeResult.ErrorMessage);
                        return Guid.Empty;
                    }
                }

            }
            else
            {
                // Every branch calls the same table method and differs only in which adapter
                // connection it passes.
                changeResult = scannerDataExchangeTable.ChangeConnectionIpAddress(maxConnection,
                                                               adapterBuildingBlock,
                                                               adapterProdName,
                                                               adapterUserDefineName,
                                                               adapterPort.IpAddress,
                                                               adapterModuleBase.FieldBus.EtherNetIp.EdsInfo,
                                                               adapterConnectionNList.First(),
                                                               oldIndex);
                if (!changeResult.Result)
                {
                    Log.Write(Level.Error, changeResult.ErrorMessage);
                    return Guid.Empty;
                }

            }

            #region This block is to calculate the readRange.

            // Sums the fill-size word counts of every non-main module in the adapter node, using
            // the input range for Input rows and the output range for any other row type. It
            // returns bytes, e.g. modules with 3 and 5 words give (3 + 5) * 2 = 16.
            uint GetTotalLength(NodeInfo_AS nodeInfoAs, DataExchangeInfoRowTypeOptions rowType)
            {
                uint lengthInWord = 0;
                foreach (ModuleInfo module in nodeInfoAs.GetAllModuleInfoList())
                {
                    if (module.IsMainModule)
                    {
                        // The main module is skipped because its own range only serves as the
                        // start address below.
                        continue;
                    }
                    switch (rowType)
                    {
                        case DataExchangeInfoRowTypeOptions.Input:
                            lengthInWord += module.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
                            break;
                        default:
                            lengthInWord += module.Modulebase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
                            break;
                    }
                }

                return lengthInWord * 2;
            }


            // Only rack-optimization rows get their start address and quantity recomputed; other
            // row types keep what the table produced.
            if (changeResult.ReturnValue.RemoteRowType == DataExchangeRemoteRowType.RackOptimization)
            {
                // The adapter node is looked up among the NodeInfo_EIP_AsRtu nodes by the building
                // block's NodeId, and it must exist for the rack data to be read.
                NodeInfo_EIP_AsRtu adapterNodeAsRtu = Nodes.OfType<NodeInfo_EIP_AsRtu>().FirstOrDefault(x => x.Id == adapterBuildingBlock.NodeId);
                if (adapterNodeAsRtu == null)
                {
                    return Guid.Empty;
                }


                NodeInfo_AS adapterNodeInfoAs = adapterNodeAsRtu.NodeInfoShell as NodeInfo_AS;

                foreach (IDataExchangeInfoRow row in changeResult.ReturnValue.Rows)
                {
                    // Rows that are not IDataExchangeInfoRow_AsRtu are left untouched.
                    if (!(row is IDataExchangeInfoRow_AsRtu rowAsRtu))
                    {
                        continue;
                    }

                    // Despite its name, this variable holds the connection size from the EDS, not
                    // an address.
                    decimal localStartAddressInteger;

                    if (rowAsRtu.RowType == DataExchangeInfoRowTypeOptions.Input)
                    {
                        // Input rows start at the main module's input StartValue, and their size
                        // uses the T->O (target to originator) fields of the selected connection.
                        rowAsRtu.LocalStartAddressInteger = adapterNodeInfoAs.GetMainModuleBase().FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
                        localStartAddressInteger = EdsReader.GetQuantity(
                            changeResult.ReturnValue.SelectConnection.TtoOSizeField,
                            changeResult.ReturnValue.SelectConnection.TtoOSize,
                            changeResult.ReturnValue.SelectConnection.TtoOFormatField,
                            changeResult.ReturnValue.SelectConnection.TtoOFormat,
                            out _);
                    }
                    else
                    {
                        // Output rows use the main module's output StartValue and the O->T
                        // (originator to target) size fields.
                        rowAsRtu.LocalStartAddressInteger = adapterNodeInfoAs.GetMainModuleBase().FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
                        localStartAddressInteger = EdsReader.GetQuantity(
                            changeResult.ReturnValue.SelectConnection.OtoTSizeField,
                            changeResult.ReturnValue.SelectConnection.OtoTSize,
                            changeResult.ReturnValue.SelectConnection.OtoTFormatField,
                            changeResult.ReturnValue.SelectConnection.OtoTFormat,
                            out _);
                    }

                    // Quantity is the connection size plus the module bytes, e.g. a T->O size of 4
                    // with modules of 3 and 5 input words gives 4 + 16 = 20.
                    decimal quantityInterger = localStartAddressInteger + GetTotalLength(adapterNodeInfoAs, rowAsRtu.RowType);
                    // The same figure is passed for all three arguments, so the quantity's value
                    // and its range collapse to one number.
                    rowAsRtu.Quantity.UpdateValueAndRange(quantityInterger, quantityInterger, quantityInterger);

                }

            }

            #endregion

            // The id returned is the one the table gave the changed row, which may differ from
            // oldIndex.
            return changeResult.ReturnValue.Id;
        }



        /// <summary>
        /// Judge whether a node can be copied.
        /// </summary>
        /// <param name="nodeId">The node's id.</param>
        /// <returns>Returns true if can be copied.</returns>
        public bool CopyCutEnabled(Guid nodeId)
        {
            // The default Guid means no node is selected, so nothing can be copied or cut.
            if (nodeId == default)
            {
                return false;
            }

            // The master node can never be copied or cut; CanPasteNode enforces the same rule on
            // paste.
            if (MasterNode.Id == nodeId)
            {
                return false;
            }

            return true;
        }



        /// <summary>
        /// Copy / Cut a node.
        /// </summary>
        /// <param name="isCut">Copy or cut.</param>
        /// <param name="nodeId">The node's id.</param>
        public void CopyCutNode(bool isCut, Guid nodeId)
        {
            // If an earlier cut from the exchange table is still pending, that node's status is
            // reset to No before the new selection replaces it, so that only one node shows as
            // cut.
            if (CopyCutSourceElement.DataSourceFrom == CopyCutSource.SourceFrom.ExchangeTable && CopyCutSourceElement.IsCut)
            {
                if (Nodes.FirstOrDefault(x => x.Id == CopyCutSourceElement.Element.NodeId) is NodeInfo_EIP_Base sourceNode)
                {
                    sourceNode.NodeStatus = NodeEditStatus.No;
                }
            }

            // Only NodeId is filled in, because node copy and cut work on whole nodes rather than
            // ports or modules.
            var element = new BuildingBlock() { NodeId = nodeId };
            // SetCopyNode records the selection in CopyCutSourceElement, which PasteNode and
            // CanPasteNode read later.
            SetCopyNode(isCut, element);

            if (isCut)
            {
                // The status is changed only after the selection is stored, so the cut marker
                // matches the recorded source.
                if (Nodes.FirstOrDefault(x => x.Id == nodeId) is NodeInfo_EIP_Base sourceNode)
                {
                    sourceNode.NodeStatus = NodeEditStatus.Cut;
                }
            }
        }



        /// <summary>
        /// With forReal false, this works as a dry run and returns only the CanPasteNode result.
        /// The actual paste runs only when forReal is true and the check passes, and the stored
        /// IsCut flag chooses between a move and a copy.
        /// </summary>
        public MyResult PasteNode(Guid dstNodeId, bool forReal)
        {
            MyResult checkResult = CanPasteNode(dstNodeId);
            if (!forReal || !checkResult.Result)
            {
                return checkResult;
            }
            if (CopyCutSourceElement.IsCut)
            {
                return PasteCutNode(dstNodeId, forReal);
            }
            else
            {
                return PasteCopyNode(dstNodeId, forReal);
            }

        }



        public MyResult CanPasteNode(Guid dstNodeId)
        {
            
            // A paste needs a source recorded from the exchange table with a non-empty node id.
            if (CopyCutSourceElement.DataSourceFrom != CopyCutSource.SourceFrom.ExchangeTable || CopyCutSourceElement.Element.NodeId == Guid.Empty)
            {
                return MyResult.Failure("CopyCutSource is empty");
            }

            // The master node is rejected both as the source and as the destination.
            if (dstNodeId == MasterNode.Id || CopyCutSourceElement.Element.NodeId == MasterNode.Id)
            {
                return MyResult.Failure("can not copy master node data");
            }

            // Because && binds tighter than ||, an empty dstNodeId only requires that the source
            // be in a group. Otherwise the source and the destination must both be adapters or
            // both be scanners. E.g. an adapter source with a scanner destination fails both tests
            // and returns the failure below.
            if (!AdapterNodes.Any(x => x.Id == CopyCutSourceElement.Element.NodeId) || !AdapterNodes.Any(x => x.Id == dstNodeId) && dstNodeId != Guid.Empty)
            {
                if (!ScannerNodes.Any(x => x.Id == CopyCutSourceElement.Element.NodeId) || !ScannerNodes.Any(x => x.Id == dstNodeId) && dstNodeId != Guid.Empty)
                {
                    return MyResult.Failure("can not copy to diffrent node group data");
                }
            }

            return MyResult.OK();
        }


 
        /// <summary>
        /// Add a connection to current network.
        /// </summary>
        /// <param name="busId">The bus id.</param>
        /// <param name="buildingBlock">The connecting object's building block.</param>
        /// <returns>Returns the result and the connection's id.</returns>
        public override MyResult<Guid> AddConnection(Guid busId, BuildingBlock buildingBlock)
        {
            // The false argument and busId are passed straight to CanAddConnection, which decides
            // whether the block may join the bus.
            MyResult checkResult = this.CanAddConnection(buildingBlock, false, busId);
            if (checkResult.Result)
            {
                var newConnection = new ConnectionInfo
                {
                    BusId = busId,
                    BuildingBlock = buildingBlock
                };
                // MustBeRemove is read only after the connection is in Connections. If it is set,
                // the connection is taken out again and the call fails.
                this.Connections.Add(newConnection);
                if (newConnection.MustBeRemove)
                {
                    this.Connections.Remove(newConnection);
                    return MyResult<Guid>.Failure("Must be removed", Guid.Empty);
                }

                return MyResult<Guid>.OK(newConnection.Id);
            }
            else
            {
                NodeInfo_EIP_Base networkNodeInfo = this.Nodes.FirstOrDefault(x => x.Id == buildingBlock.NodeId) as NodeInfo_EIP_Base;
                // The generic message is replaced by the checker's message only when the node and
                // its communication module are both found and that message is not blank.
                string addFailReason = "Cannot add connection, and module is undefined";
                if (networkNodeInfo is not null && networkNodeInfo.CommunicationModuleBaseList.FirstOrDefault(x => x.Id == buildingBlock.ModuleId) is not null && !String.IsNullOrWhiteSpace(checkResult.ErrorMessage))
                {
                    addFailReason = checkResult.ErrorMessage;
                }

                return MyResult<Guid>.Failure(addFailReason, Guid.Empty);
            }
        }
        /// <summary>
        /// Restores a connection saved in a project file. It keeps the stored Id and skips
        /// CanAddConnection, rejecting the connection only when its module base cannot be resolved.
        /// </summary>
        public override Guid AddConnection(ProjectConnection projectConnection)
        {
            ConnectionInfo newConnection = new ConnectionInfo
            {
                BusId = projectConnection.BusId,
                BuildingBlock = projectConnection.BuildingBlock,
                Id = projectConnection.Id
            };
            if(GetModuleBaseByBuildingBlock(newConnection.BuildingBlock) is null)
            {
                // default is Guid.Empty, which tells the caller that nothing was added.
                return default;
            }
            this.Connections.Add(newConnection);
            return newConnection.Id;
        }



        /// <summary>
        /// Add multiple building blocks to contact to a bus.
        /// </summary>
        /// <param name="busId">The bus id.</param>
        /// <param name="buildingBlockList">The building block list.</param>
        public override void AddConnectionMulti(Guid busId, IList<BuildingBlock> buildingBlockList)
        {
            // Despite its name, this list collects every accepted connection, not only the ones to
            // remove.
            List<ConnectionInfo> itemToBeRemove = new List<ConnectionInfo>();
            foreach (BuildingBlock block in buildingBlockList)
            {
                // Each block is checked against Connections before any of the batch is added, so
                // the checks do not see other blocks from the same call.
                if (CanAddConnection(block, false, busId).Result)
                {
                    ConnectionInfo newConnection = new ConnectionInfo
                    {
                        BusId = busId,
                        BuildingBlock = block
                    };

                    itemToBeRemove.Add(newConnection);
                }
            }

            // The whole batch is added at once. Entries flagged MustBeRemove are then dropped
            // without any error being reported.
            Connections.AddRange(itemToBeRemove);
            foreach (var connectionItem in itemToBeRemove)
            {
                if (connectionItem.MustBeRemove)
                {
                    this.Connections.Remove(connectionItem);
                }
            }
        }



        /// <summary>
        /// Judge whether two building block can be connected together.
        /// </summary>
        /// <param name="startPortBuildingBlock">The start port building block.</param>
        /// <param name="endPortBuildingBlock">The end port building block.</param>
        /// <returns>Returns true if can be connected together.</returns>
        public bool CanPortsConnectionTogether(BuildingBlock startPortBuildingBlock, BuildingBlock endPortBuildingBlock)
        {
            // Two ports on the same node cannot connect. A warning naming the node and module is
            // logged only when that module is found.
            if (startPortBuildingBlock.NodeId == endPortBuildingBlock.NodeId)
            {
                if (this.Nodes.FirstOrDefault(x => x.Id == startPortBuildingBlock.NodeId) is NodeInfo_EIP_Base networkNodeInfo)
                {
                    var moduleBase = networkNodeInfo.CommunicationModuleBaseList.FirstOrDefault(x => x.Id == startPortBuildingBlock.ModuleId);
                    if (moduleBase is not null)
                    {
                        Log.Write(Level.Warn, networkNodeInfo.NodeName + " (" + moduleBase.FieldBus.EtherNetIp.UserDefineName + ")" + " : " + Message.ErrorPortConnectToSameNetworkForSameModule);
                    }
                }
                return false;
            }
            return true;
        }



        /// <summary>
        /// Change the connector's network bus id.
        /// </summary>
        /// <param name="buildingBlock">The building block corresponding to the connector.</param>
        /// <param name="newNetworkBusId">The new network's bus id.</param>
        public void ChangeConnectorNetworkBusId(BuildingBlock buildingBlock, Guid newNetworkBusId)
        {
            // The connector is found by building-block equality, and its index is kept so the
            // replacement can go into the same slot.
            ConnectionInfo modifyConnector = this.Connections.FirstOrDefault(x => x.BuildingBlock.Equals(buildingBlock));
            int index = this.Connections.IndexOf(modifyConnector);

            // If another port of the same node is already on the target bus, the move is refused
            // with the same-module warning and nothing changes.
            if (this.Connections.Any(x => (x.BusId == newNetworkBusId && x.BuildingBlock.NodeId == buildingBlock.NodeId && x.BuildingBlock.PortId != buildingBlock.PortId)))
            {
                if (this.Nodes.FirstOrDefault(x => x.Id == buildingBlock.NodeId) is NodeInfo_EIP_Base networkNodeInfo)
                {
                    var moduleBase = networkNodeInfo.CommunicationModuleBaseList.FirstOrDefault(x => x.Id == buildingBlock.ModuleId);
                    if (moduleBase is not null)
                    {
                        Log.Write(Level.Warn, networkNodeInfo.NodeName + " (" + moduleBase.FieldBus.EtherNetIp.UserDefineName + ")" + " : " + Message.ErrorPortConnectToSameNetworkForSameModule);
                    }
                }
                return;
            }

            else if (!this.Connections.Any(x => x.BusId == newNetworkBusId && x.BuildingBlock.NodeId == buildingBlock.NodeId) &&
                modifyConnector.BusId != newNetworkBusId
                && !CheckIsExistSameIpInNetworkBus(newNetworkBusId, buildingBlock)
                )
            {
                // A new ConnectionInfo is built from the old one and put into the list at the same
                // index, so the connector is replaced rather than edited in place.
                ConnectionInfo newModifyConnector = new ConnectionInfo(modifyConnector);
                newModifyConnector.BusId = newNetworkBusId;
                this.Connections[index] = newModifyConnector;
                // Counting uses the old connector's BusId after the replacement. If no connection
                // is left on that bus, the bus is removed from Buses.
                int networkPortCounts = this.Connections.Count(x => x.BusId == modifyConnector.BusId);
                if (networkPortCounts == 0)
                {
                    var networkInfo = this.Buses.FirstOrDefault(x => x.Id == modifyConnector.BusId);
                    this.Buses.Remove(networkInfo);
                }
            }

        }



    }




}
