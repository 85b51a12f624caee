/*
 * Rebuilds the network topology designer from uploaded device data. The master node is either the
 * CPU itself or a node resolved through the upload key, and its port gets an existing or new
 * network line. Slave nodes are then registered on that line, and the uploaded IP or station
 * values are written into their port connection data, diagram port shapes and table rows. A second
 * pass draws the diagram connectors. It looks lines up through the connection recorded on the
 * master port, so it expects the first pass to have run. Further methods re-attach a redundant PLC
 * slave to a previous line and match EtherNet/IP RTU modules to uploaded addresses, both after
 * upload and after download. The methods share NetworkDevices, NetworkLines, the diagram Items and
 * the dictionaries keyed by device.
 */
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Core;
using DevExpress.Utils;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using DevExpress.Xpf.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Media;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : PelreLin.DranoVel.Configuration.NetworkTopology.Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, INotifyPropertyChanged
    {
        #region Upload Functions

        /// <summary>
        /// Finds the master node and the line on its master port, then registers every slave from
        /// slaveDevModelDict on that line. It returns silently, without raising
        /// CreateTreeNodeEvent, when the master node cannot be found or has no network info for
        /// MasterPortId.
        /// </summary>
        public void RecoverTopologyAfterUploadSuccessed(string cpuMasterDevId, PelreLin.DranoVel.Configuration.NetworkTopology.Model.UploadKeyModel masterPairKey, Dictionary<UploadSlaveDevModel, NetworkNodeInfo> slaveDevModelDict)
        {
            NetworkNodeInfo targetNetworkNode = null;
            NetworkLineInfo nwLineModel = null;
            string targetNetworkNodeId = string.Empty;
            // When the upload key marks a CPU or NIO master, the node is looked up directly by
            // cpuMasterDevId. Otherwise Find_NIO_NetwworkNodeInfosFromUploadModel supplies both
            // the node and its id.
            if (masterPairKey.isCPUorNIO)
            {
                targetNetworkNode = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == cpuMasterDevId);
                targetNetworkNodeId = cpuMasterDevId;
            }
            else
            {
                Find_NIO_NetwworkNodeInfosFromUploadModel(cpuMasterDevId, masterPairKey, out targetNetworkNode, out _, out targetNetworkNodeId);
            }
            if (targetNetworkNode == null || !targetNetworkNode.NetworkInfoCollectionDict.ContainsKey(masterPairKey.MasterPortId))
            {
                return;
            }
            // An existing connection on the master port means a line already exists, and it is
            // found through the connection ID. This keeps repeated recovery from creating a second
            // line on the same port.
            if (targetNetworkNode.ConnectionStatus.Connections.Any(conn => conn.PortID == masterPairKey.MasterPortId))
            {
                IConnectionInfo connInfo = targetNetworkNode.ConnectionStatus.Connections.FirstOrDefault(conn => conn.PortID == masterPairKey.MasterPortId);
                nwLineModel = NetworkLines.FirstOrDefault(line => line.NetworkLineID == connInfo.ID);
            }
            else
            {
                // A new line starts with only the master in its device index, mapped to its port
                // id. SetConnectionStatus records the connection on the master node, and the
                // connection lookups in this file depend on that record.
                Dictionary<string, int> masterDevIndexDict = new Dictionary<string, int>();
                masterDevIndexDict.Add(targetNetworkNodeId, masterPairKey.MasterPortId);
                nwLineModel = SetHorizontalNWLineModel(masterPairKey.FieldbusType, masterDevIndexDict, InterfaceType.DXCAT_UBITE_10);
                NetworkDataAPI.SetConnectionStatus(masterPairKey.MasterPortId, nwLineModel, targetNetworkNode);

                // 打开流程下考虑漏单局部重新搜索，新增也需要检查
                nwLineModel.IsNeedCheckBaudRateSetting = true;
            }

            // This is set in both branches, so a reused line also takes the current master id and
            // port.
            nwLineModel.MasterDevicePort = new KeyValuePair<string, int>(targetNetworkNodeId, masterPairKey.MasterPortId);

            foreach (KeyValuePair<UploadSlaveDevModel, NetworkNodeInfo> item in slaveDevModelDict)
            {
                UploadSlaveDevModel model = item.Key;
                NetworkNodeInfo slaveDevModel = item.Value;
                // Converts the uploaded port index into a real port id. portId starts at 0. On
                // failure it falls back to the first port of the fieldbus type, unless 0 is
                // already a valid key. Example: index lookup fails and the node's ports are {3,
                // 4}; 0 is missing, so portId becomes 3.
                MyResult<int> ret = NetworkDataAPI.GetPortIdByPortIndex(slaveDevModel, model.ConnectedPortId, model.FieldbusType.Value);
                int portId = 0;
                if (ret.Result)
                {
                    portId = ret.ReturnValue;
                }
                else
                {
                    // 在ret =false情况下, 首轮已经把对应的IPAddress更改到ConnectedPortInfoTableRow,
                    // 此次ConnectedPortId会无法找到对应的PortId, model.ConnectedPortId为索引顺序，需处理，故设为第一个端口ID.
                    if (!slaveDevModel.NetworkInfoCollectionDict.ContainsKey(portId))
                    {
                        portId = slaveDevModel.GetNetworkInfoList(model.FieldbusType.Value).FirstOrDefault().Item1;
                    }
                }                
                // From here on, ConnectedPortId holds the resolved port id, not the uploaded
                // index.
                model.ConnectedPortId = portId;
                if (NetworkModelMappedIDeviceDic.ContainsKey(slaveDevModel))
                {
                    // Only devices mapped to a parameter device are handled here. For the
                    // SOLRADEX_B3 series with a MODBUS interface parameter, its buffer value is
                    // set to "1".
                    DeviceParameterInfo dpinfo = NetworkParameterItemHelper.GetNWNeedParameter(NetworkModelMappedIDeviceDic[slaveDevModel], model.ConnectedPortId.ToString());
                    if (dpinfo.MODBUSInterface != null && slaveDevModel.DeviceDescription.Product.ProdSeries == EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_B3))
                    {
                        dpinfo.MODBUSInterface.BufferValueText = "1";
                    }
                }

                // A slave already on the line is skipped completely, with no status, network info,
                // shape or table update. A duplicate therefore registers only once.
                if (!nwLineModel.DeviceIndexDictionary.ContainsKey(slaveDevModel.DeviceId))
                {
                     nwLineModel.DeviceIndexDictionary.Add(slaveDevModel.DeviceId, model.ConnectedPortId);
                     NetworkDataAPI.SetConnectionStatus(model.ConnectedPortId, nwLineModel, slaveDevModel);

                    // Devices with a VFD comm card are still registered on the line above, but
                    // their port network values, shapes and table rows are left unchanged.
                    if (!slaveDevModel.HasVfdCommCard)
                    {
                        // The connection for this port was recorded by the SetConnectionStatus
                        // call just above.
                        foreach (NetworkInfo info in slaveDevModel.ConnectionStatus.Connections.FirstOrDefault(conn => conn.PortID == model.ConnectedPortId).ConnectedPortInfoCollection)
                        {
                            // A dot after the first character marks the uploaded value as an IP
                            // address. A plain number such as "3" has no dot, so it is stored as
                            // station info.
                            if (model.NetworkInfo.IndexOf('.') > 0)
                            {
                                info.IPAddress = model.NetworkInfo;
                            }
                            else
                            {
                                info.StationInfo = model.NetworkInfo;
                            }
                        }
                        // The device's container is matched by Uid, then each child shape whose
                        // Uid contains the device id, SLASH and port id gets the uploaded value.
                        DiagramItemCollection items= base.Items.OfType<DiagramContainer>().FirstOrDefault(x => x.Uid == slaveDevModel.DeviceId)?.Items;
                        if(items!=null)
                        {
                            foreach (DiagramItem diagramItem in items)
                            {
                                if (diagramItem.Uid.Contains($"{slaveDevModel.DeviceId}{SLASH}{model.ConnectedPortId}"))
                                {
                                    // upload 参数为准
                                    this.UpdatePortUIAndParaSetting(diagramItem as DiagramShape, model.NetworkInfo);
                                }
                            }
                        }

                        // Refreshes the device table so it shows the port values written above.
                        UpdateNetworkDeviceTableRowDatas(slaveDevModel);
                    }
                }
            }

            // 创建Tree节点并触发事件
            CreateTreeNodeEvent?.Invoke(nwLineModel);
        }

        /// <summary>
        /// Draws connector links for one master port and its slaves. It works only if the master
        /// port has a connection, its line exists and the diagram holds a connector with the line's
        /// id. Any exception, including failed lookups, is written to the file log rather than
        /// thrown.
        /// </summary>
        public void RecoverTopologyConnectionAfterUploadSuccessed(string cpuMasterDevId, KeyValuePair<PelreLin.DranoVel.Configuration.NetworkTopology.Model.UploadKeyModel, PelreLin.DranoVel.Configuration.NetworkTopology.Model.UploadInfoModel> masterPair)
        {
            try
            {
                bool isConnected = false;  // 主站端口的连线是否创建成功
                NetworkNodeInfo targetNetworkNode = null;
                NetworkLineInfo nwLineModel = null;
                DiagramConnector diagramConn = null;
                string targetNetworkNodeId = string.Empty;
                // upload or 打开流程
                if (masterPair.Key.isCPUorNIO)
                {
                    targetNetworkNode = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == cpuMasterDevId);
                    targetNetworkNodeId = cpuMasterDevId;
                }
                else
                {
                    Find_NIO_NetwworkNodeInfosFromUploadModel(cpuMasterDevId, masterPair.Key, out targetNetworkNode, out _, out targetNetworkNodeId);
                }

                // The connection on the master port ties this pass to the line built by the first
                // recovery method.
                IConnectionInfo connInfo = targetNetworkNode.ConnectionStatus.Connections.FirstOrDefault(conn => conn.PortID == masterPair.Key.MasterPortId); ;
                if (connInfo != null)
                {
                    nwLineModel = NetworkLines.FirstOrDefault(line => line.NetworkLineID == connInfo.ID);

                    if (nwLineModel != null)
                    {
                        diagramConn = Items.OfType<DiagramConnector>().FirstOrDefault(conn => conn.Uid == nwLineModel.NetworkLineID);

                        if (diagramConn != null)
                        {
                            // A connector that still has the default line colour is restyled from
                            // the line model before it is connected.
                            if (diagramConn.Stroke == NetworkDataAPI.GetDefaultNetworkLineColor())
                            {
                                SetNetworkLineConnectorByModel(nwLineModel);
                            }

                            // The master is connected with an explicit null fourth argument.
                            // Slaves below use the three-argument call.
                            ConnectVerticalLineWithPortId(diagramConn, targetNetworkNode, nwLineModel, null);
                            isConnected = true;
                        }
                        else
                        {
                            NWMessageLog.WriteToFileLog($"Diagram connector id : {nwLineModel.NetworkLineID} not found !");
                            isConnected = false;
                        }
                    }
                    else
                    {
                        NWMessageLog.WriteToFileLog($"Network Line id : {connInfo.ID} not found !");
                        isConnected = false;
                    }
                }
                else
                {
                    NWMessageLog.WriteToFileLog($"Port {masterPair.Key.MasterPortId} connInfo of {targetNetworkNode.DeviceName} is null !");
                    isConnected = false;
                }

                // 需要连接上级联奇诺线才连接其下面的子级连线
                if (isConnected)
                {
                    for (int i = 0; i < masterPair.Value.UploadSlaveDevModels.Count; ++i)
                    {
                        UploadSlaveDevModel slaveDevModel = masterPair.Value.UploadSlaveDevModels[i];
                        // Each slave is resolved against this master and line. Slaves that are not
                        // found, or that lack network info for their ConnectedPortId, are skipped
                        // without logging.
                        NetworkNodeInfo targetSlaveDevModel = GetMatchedSlaveDevice(targetNetworkNodeId, slaveDevModel, nwLineModel);
                        if (targetSlaveDevModel != null  && targetSlaveDevModel.NetworkInfoCollectionDict.ContainsKey(slaveDevModel.ConnectedPortId))
                        {
                            ConnectVerticalLineWithPortId(diagramConn, targetSlaveDevModel, nwLineModel);
                        }
                    }
                }
                else
                {
                    // When nothing could be connected, the master port, fieldbus type and each
                    // slave's QIP code and network value are logged for diagnosis, and no
                    // connector is drawn.
                    NWMessageLog.WriteToFileLog($"Port {masterPair.Key.MasterPortId} of Master: {targetNetworkNode.DeviceName}, FieldbusType: {masterPair.Key.FieldbusType}.");
                    for (int i = 0; i < masterPair.Value.UploadSlaveDevModels.Count; ++i)
                    {
                        UploadSlaveDevModel slaveDevModel = masterPair.Value.UploadSlaveDevModels[i];
                        NWMessageLog.WriteToFileLog($"Slave QIP Code: {slaveDevModel.SlaveQIPCode}, Station Id/IP Address: {slaveDevModel.NetworkInfo}.");
                    }
                }
            }
            catch (Exception ex)
            {
                NWMessageLog.WriteToFileLog("RecoverTopologyConnectionAfterUploadSuccessed", ex);
            }
        }

        /// <summary>
        /// Re-attaches devModel to the line of an old connection and copies that connection's
        /// network value onto it. If the device lacks the old port, nothing is attached, but the
        /// tree event is still raised. If the device is already on the line, the method returns
        /// before raising it.
        /// </summary>
        public void RecoverRedundantPLCSlaveDuringUpload(NetworkNodeInfo devModel, IConnectionInfo oldConnInfo)
        {
            NetworkLineInfo nwLineModel = NetworkLines.FirstOrDefault(line => line.NetworkLineID == oldConnInfo.ID);
            if (devModel.NetworkInfoCollectionDict.ContainsKey(oldConnInfo.PortID))
            {
                if (nwLineModel.DeviceIndexDictionary.ContainsKey(devModel.DeviceId))
                {
                    return;
                }

                nwLineModel.DeviceIndexDictionary.Add(devModel.DeviceId, oldConnInfo.PortID);
                NetworkDataAPI.SetConnectionStatus(oldConnInfo.PortID, nwLineModel, devModel);

                NetworkInfo oldNwInfo = oldConnInfo.ConnectedPortInfoCollection.FirstOrDefault();
                // The first old network info decides what is copied. A non-null IP address is
                // copied to every info of the new connection; otherwise the station info is
                // copied.
                bool isIPAddrInfoExist = oldNwInfo.IPAddress != null;

                IConnectionInfo newConnInfo = devModel.ConnectionStatus.Connections.FirstOrDefault(conn => conn.PortID == oldConnInfo.PortID);
                foreach (NetworkInfo info in newConnInfo.ConnectedPortInfoCollection)
                {
                    if (isIPAddrInfoExist)
                    {
                        info.IPAddress = oldNwInfo.IPAddress;
                    }
                    else
                    {
                        info.StationInfo = oldNwInfo.StationInfo;
                    }
                }


                // find diagram connection model and connect all
                DiagramConnector diagramConnector = Items.OfType<DiagramConnector>().FirstOrDefault(conn => conn.Uid == nwLineModel.NetworkLineID);
                // Connects the device to the line's diagram connector, which is found by the line
                // id.
                ConnectVerticalLineWithPortId(diagramConnector, devModel, nwLineModel);


                // Find Device Port UI Rectangle and Update
                DiagramItemCollection items = base.Items.OfType<DiagramContainer>().FirstOrDefault(x => x.Uid == devModel.DeviceId)?.Items;
                if (items != null)
                {
                    foreach (DiagramItem diagramItem in items)
                    {
                        if (diagramItem.Uid.Contains(string.Format("{0}{1}{2}", devModel.DeviceId, SLASH, oldConnInfo.PortID)))
                        {
                            // upload 参数为准
                            this.UpdatePortUIAndParaSetting(diagramItem as DiagramShape, isIPAddrInfoExist ? oldNwInfo.IPAddress : oldNwInfo.StationInfo);
                        }
                    }
                }

                // Update Port related data displayed to the control table
                UpdateNetworkDeviceTableRowDatas(devModel);
                // Raised after the UI and table updates, passing the new connection, the device,
                // the line and CANopenNetworkInfos to subscribers.
                SyncAddDataExchangeEvent?.Invoke(newConnInfo, devModel, nwLineModel, CANopenNetworkInfos);
            }

            // 创建Tree节点并触发事件
            CreateTreeNodeEvent?.Invoke(nwLineModel);
        }

        /// <summary>
        /// Pairs uploaded RTU slave entries with RTU module nodes of this master by order. The list
        /// position stands in for the matching key.
        /// </summary>
        public void RecoverEIPRTUAfterUploadSucceed(string masterDevId, IReadOnlyList<UploadSlaveDevModel> eipRTUSlaveList)
        {
            if (eipRTUSlaveList == null || !eipRTUSlaveList.Any())
            {
                return;
            }

            // Keeps nodes whose RTUMasterRelationDict entry equals masterDevId and whose EDS file
            // name identifies the AS00SCM RTU module. The filter is lazy and runs during the
            // foreach below.
            IEnumerable<NetworkNodeInfo> networkDevices = NetworkDevices.Where(networkDevice =>
            {
                if (!RTUMasterRelationDict.TryGetValue(networkDevice.DeviceId, out string mstDevId))
                {
                    return false;
                }

                if (mstDevId != masterDevId)
                {
                    return false;
                }

                if (!NetworkDataAPI.IsAS00SCM_RTU_Module(networkDevice.FieldbusConfigInfoModel?.EIPConfigInfos?.EdsFileName))
                {
                    return false;
                }

                return true;
            });

            // index advances only for nodes that have TCP/IP network info, and the method returns
            // once every list entry is used. Example: three matching nodes and two entries means
            // the third node is left unchanged.
            int index = 0;
            foreach (NetworkNodeInfo networkNode in networkDevices)
            {
                (int portId, NetworkInfo networkInfo) = networkNode.GetNetworkInfoList(FieldbusType.TCPIP).FirstOrDefault();
                // FirstOrDefault on the tuple list yields (0, null) when the node has no TCP/IP
                // info, so such nodes are skipped without using an entry.
                if (networkInfo != null)
                {
                    UploadSlaveDevModel slaveDevModel = eipRTUSlaveList[index];
                    PortListTableRowModel portModel = GetPortRowModel(networkNode.DeviceId, portId.ToString(), FieldbusType.TCPIP);
                    if (portModel != null)
                    {
                        portModel.IPAddress = slaveDevModel.NetworkInfo;
                    }

                    // The EDS node info comes from the slave's QIP code. The EIP table rows are
                    // then refreshed to show it.
                    networkNode.EDSNetworkNodeInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(slaveDevModel.SlaveQIPCode);
                    UpdateNetworkDeviceEIPTableRowDatas(networkNode);

                    ++index;
                    if (index > eipRTUSlaveList.Count - 1)
                    {
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// After a download, copies the controller's EIP IP parameter into the TCP/IP port row of
        /// its node. This happens only when the refresh-mode combobox maps its current buffer text
        /// to a value whose string is "0". A null controller throws, and an unknown node or
        /// unmapped text returns with no change.
        /// </summary>
        public void UpdateEIPRTUAfterDownloadSucceed(IControllerModuleBase controllerModule)
        {
            if (controllerModule == null)
            {
                throw new ArgumentNullException(nameof(controllerModule));
            }

            NetworkNodeInfo networkNode = NetworkDevices.FirstOrDefault(devModel => devModel.DeviceId == controllerModule.ID.ToString());
            if (networkNode == null)
            {
                return;
            }

            IParametersUnit rtuParameterUnit = GetRTUParameterUnitByModel(networkNode);
            IParameterItem parameterItem = NetworkParameterItemHelper.GetNetworkParameter(rtuParameterUnit, NwRelatedParasAddress.EtnRefreshMode);
            object enumData;
            if (!parameterItem.ComboboxItem.TryGetValue(parameterItem.BufferValueText, out enumData))
            {
                return;
            }

            if (enumData.ToString() != "0")
            {
                return;
            }

            // parameterItem is reused here; from now on it holds the IP parameter instead of the
            // refresh mode.
            parameterItem = NetworkParameterItemHelper.GetNetworkParameter(rtuParameterUnit, NwRelatedParasAddress.EtnEIPIp);
            (int portId, NetworkInfo networkInfo) = networkNode.GetNetworkInfoList(FieldbusType.TCPIP).FirstOrDefault();
            if (networkInfo == null)
            {
                return;
            }

            // The row is looked up by device id, port id and TCP/IP. A missing row is skipped
            // quietly.
            PortListTableRowModel portModel = GetPortRowModel(networkNode.DeviceId, portId.ToString(), FieldbusType.TCPIP);
            if (portModel != null)
            {
                portModel.IPAddress = parameterItem.BufferValueText;
            }
        }
        #endregion
    }
}
